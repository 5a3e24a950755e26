/*
 * Tests whether a sample SMS text contains any keyword from a user-supplied list and reports the
 * first hit with the time taken. ProcessRequest reads srcContent and wordList and has
 * ToWordExpressions split the list into words. Each word becomes a regular expression: special
 * characters are escaped and runs of asterisks become bounded wildcards. MatchContent then tries
 * these expressions in list order. PatternStruct keeps each expression beside its source word, so
 * the reply can name the keyword as typed. The result is written as JSON, and Success is set to
 * true whether or not anything matched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using System.Diagnostics;

/// <summary>
/// 关键词策略匹配测试
/// </summary>
public class GwStrategyTestHandler : IHttpHandler
{
    #region - Nest Class -
    /// <summary>
    /// 转换后的正则表达式
    /// </summary>
    private class PatternStruct
    {
        /// <summary>
        /// 匹配字符串
        /// </summary>
        public string Pattern { get; private set; }
        /// <summary>
        /// 单次输入字符串
        /// </summary>
        public string Src { get; private set; }
        /// <summary>
        /// 默认构造函数
        /// </summary>
        /// <param name="pattern"></param>
        /// <param name="src"></param>
        public PatternStruct(string pattern, string src)
        {
            this.Pattern = pattern;
            this.Src = src;
        }
    } 
    #endregion

    #region  - Privates -
    /// <summary>
    /// 忽略匹配模式的类示例
    /// </summary>
    private static readonly MatchEvaluator MATCH_EVALUATOR = m => "[\\w\\W]{0,"
                                                                    + m.Groups[1].Value.Length * 10
                                                                    + "}?";

    #endregion


    public void ProcessRequest(HttpContext context){
        //短信内容
        string srcContent = ToString(context.Request["srcContent"]);
        //关键词内容
        string wordList = ToString(context.Request["wordList"]);
        //转换关键词内容
        var patterns = ToWordExpressions(wordList);
        //定义输出
        PatternStruct pattern = null;

        string resultStr = "没有找到匹配内容";

        //计时
        Stopwatch sw = new Stopwatch();
        // Timing starts after the words are converted, so the reported milliseconds cover only the
        // matching loop.
        sw.Start();

        if(MatchContent(srcContent, patterns, out pattern)){
            resultStr = "匹配关键词：" + pattern.Src;
        }

        sw.Stop();
        resultStr += "；耗时" + sw.ElapsedMilliseconds + "ms";

        context.Response.ContentType = "application/json";
        context.Response.Write(JsonConvert.SerializeObject(new {
            Success = true,
            Result = resultStr
        }));
    }

    /// <summary>
    /// 判断是否可以重用
    /// </summary>
    public bool IsReusable{
        get{
            // Returning false tells ASP.NET not to reuse an instance across requests.
            return false;
        }
    }
    #region - Privates -
    /// <summary>
    /// 检测字符串是否为Null 如果为Null则返回String.Empty
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public string ToString(string s){
        // Null becomes empty so that Split and Regex.IsMatch always receive a string. An empty
        // wordList therefore yields no patterns, and the result stays not-found.
        if (s == null)
        {
            return string.Empty;
        }
        return s;
    }
    /// <summary>
    /// 匹配目标字符串
    /// </summary>
    /// <param name="srcContent"></param>
    /// <param name="patternList"></param>
    /// <param name="pattern"></param>
    /// <returns></returns>
    static bool MatchContent(string srcContent, IEnumerable<PatternStruct> patternList, out PatternStruct pattern)
    {
        // Patterns are tried in the order the words were entered, and the loop stops at the first
        // match. Only one keyword is reported even when several appear in the text.
        foreach (PatternStruct item in patternList)
        {
            if (Regex.IsMatch(srcContent, item.Pattern))
            {
                pattern = item;
                return true;
            }
        }
        pattern = null;
        return false;
    }
    /// <summary>
    /// 转换Word表达式
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    private IEnumerable<PatternStruct> ToWordExpressions(string source)
    {
        List<PatternStruct> result = new List<PatternStruct>();
        // Words are separated by ASCII or full-width semicolons and commas, or by line breaks.
        // Empty pieces left by doubled separators are dropped.
        string[] words = source.Split(";,；，\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        foreach (string word in words)
        {
            string pattern = word;
            // Backslashes are doubled first so that the backslashes added by the later
            // replacements are not doubled again. The asterisk is left unescaped because it is the
            // wildcard handled below.
            pattern = pattern.Replace("\\", "\\\\");
            pattern = pattern.Replace("|", "\\|");
            pattern = pattern.Replace("^", "\\^");
            pattern = pattern.Replace("$", "\\$");
            pattern = pattern.Replace("{", "\\{");
            pattern = pattern.Replace("}", "\\}");
            pattern = pattern.Replace("(", "\\(");
            pattern = pattern.Replace(")", "\\)");
            pattern = pattern.Replace("[", "\\[");
            pattern = pattern.Replace("]", "\\]");
            pattern = pattern.Replace(":", "\\:");
            pattern = pattern.Replace(".", "\\.");
            pattern = pattern.Replace("?", "\\?");
            pattern = pattern.Replace("-", "\\-");
            pattern = pattern.Replace(",", "\\,");
            pattern = pattern.Replace("+", "\\+");
            // Outside the asterisks the word must appear literally. With no asterisk the
            // expression is just the escaped word, which amounts to a plain substring search.
            string wordExpression = Regex.Replace(pattern, "(\\*+)", MATCH_EVALUATOR);
            result.Add(new PatternStruct(wordExpression, word));
        }
        return result;
    } 
    #endregion
}
