/*
 * Manages SMS diverting strategies, each a named list of rules that choose an operator channel per
 * carrier by keyword, length, segment or province. The dispatcher routes the list, delete and save
 * actions, and delete and save first check a right code. Save produces two forms of the rules. A
 * trimmed JSON copy, with keywords, segments and provinces blanked, is stored as the strategy's
 * Content. The full rules, with filtered segments, are handed to the DAO. The list view renders
 * the stored Content back as a readable summary and looks up operator names through GwOpDao for
 * each carrier.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Common;
using Model;
using System.Text;
using Newtonsoft.Json;
using Dao;
using com.seldevan.smgw.common;
public class gwdiverterHandler : PageHandler<SysUser>
{
    GwDiverterDao _Dao = new GwDiverterDao();

    /// <summary>
    /// Reassigned on every GetOpName call, so it only ever holds the most recently loaded list.
    /// </summary>
    private List<GwOp> OpList;

    public override JsonPageResult ProcessRequestInternal(PageContext<SysUser> context)
    {
        string action = context.GetString("action");
        switch (action)
        {
            case "loadGwDiverter":
                return LoadGwDiverter(context);
            
            case "delete":
                return Delete(context);
            case "editDeal":
                return Update(context);
        }
        throw new Exception("Invalid Action=" + action);
    }
  
    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private JsonPageResult Delete(PageContext<SysUser> context)
    {
        // A user lacking this right is stopped before the id is read; saving checks a different
        // right code.
        context.CheckRight("1064", FailedOperation.NoRightOfUpdate);
        string id = context.GetString("did");
        if (string.IsNullOrEmpty(id))
        {
            throw new ArgumentException("参数异常");
        }
        _Dao.Delete(id);
        return new JsonPageResult(true, "删除成功");
    }


    /// <summary>
    /// 保存
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private JsonPageResult Update(PageContext<SysUser> context)
    {
        context.CheckRight("1062", FailedOperation.NoRightOfUpdate);
        //导流规则表示
        int DiverterID = context.GetInt("DiverterID");
        //导流规则名字
        string DiverterName = context.GetString("DiverterName");
        //导流规则内容
        string Content = context.GetString("Content");

        if (string.IsNullOrEmpty(DiverterName))
        {
            throw new ArgumentException("策略名称不能为空");
        }
        GwDiverter model = new GwDiverter();
        model.DiverterID = DiverterID;
        model.DiverterName = DiverterName;
        //反序列化，得到导流规则
        List<GwDiverterItem> list = JsonConvert.DeserializeObject<List<GwDiverterItem>>(Content);
        if (list == null)
        {
            throw new ArgumentException("策略数据异常，请重试");
        }
        //创建列表，实际导流规则
        List<GwDiverterItem> actualItems = new List<GwDiverterItem>();
        //临时导流规则，用于被序列化
        List<GwDiverterItem> contentItems = new List<GwDiverterItem>();
        //统一设定
        foreach (var item in list)
        {
            //用于保存的数据，清空关键字、号段和省份
            GwDiverterItem contentItem = new GwDiverterItem() 
            { 
            Mode = item.Mode, 
            Keywords = "",
            SmMaxLength =item.SmMaxLength, SmMinLength = item.SmMinLength,
            Segments = "", ExtNoMode = item.ExtNoMode, Province = "", 
            CMOPID = item.CMOPID, CUOPID = item.CUOPID, CTOPID = item.CTOPID, 
            CMExtNo = item.CMExtNo, CUExtNo = item.CUExtNo, CTExtNo = item.CTExtNo, 
            CMExtParams = item.CMExtParams, CTExtParams = item.CTExtParams, CUExtParams=item.CUExtParams

                              
            };
            //实际导流规则，进行号段的过滤
            GwDiverterItem actualItem = new GwDiverterItem()
            {
                Mode = item.Mode,
                Keywords = item.Keywords,
                SmMaxLength = item.SmMaxLength,
                SmMinLength = item.SmMinLength,
                Segments = SegmentHelper.Filter(item.Segments),

                Province = item.Province,
                ExtNoMode = item.ExtNoMode,

                CMOPID = item.CMOPID, CUOPID = item.CUOPID, CTOPID = item.CTOPID,

                CMExtNo = item.CMExtNo, CUExtNo = item.CUExtNo, CTExtNo = item.CTExtNo,
                CMExtParams = item.CMExtParams, CTExtParams = item.CTExtParams, CUExtParams=item.CUExtParams
            };
            
            // Both lists grow in step, so actualItems[i] and contentItems[i] describe the same
            // rule.
            contentItems.Add(contentItem);
            actualItems.Add(actualItem);
        }
        #region 导流规则长度

        // The 5000-character limit applies to the trimmed JSON, so long keyword or segment lists
        // do not count toward it.
        string content = JsonConvert.SerializeObject(contentItems);
        if(content.Length>5000)
        {
            throw new ArgumentException("导流规则不能超过5000字符");
        }
        #endregion
        model.Content = content;
        //是否已经存在
        if (_Dao.Exists(model.DiverterID, model.DiverterName))
        {
            throw new ArgumentException("该策略名称已经存在");
        }
        // The model carries the trimmed Content while actualItems carries the full rules;
        // UpdateInfo receives both.
        _Dao.UpdateInfo(model, actualItems);
        return new JsonPageResult(true, "导流策略保存成功");
    }

   
    /// <summary>
    /// 得到所有的规则列表
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private JsonPageResult LoadGwDiverter(PageContext<SysUser> context)
    {
        List<GwDiverter> list = _Dao.LoadList();
        string html = "";
        if (list != null && list.Count > 0)
        {
            foreach (var item in list)
            {
                // Each row has four cells, matching the colspan of the empty-list row. The data-id
                // attributes carry the strategy ID on the edit and delete links.
                html += "<tr>" + "<td>" + item.DiverterID + "</td>";
                html += "<td>" + HttpUtility.HtmlEncode(item.DiverterName) + "</td>";
                // Content is the trimmed JSON saved by Update, so the summary can show modes and
                // channels but not keywords, segments or provinces.
                html += "<td>" + FormatContent(item.Content) + "</td>";
                html += "<td nowrap=\"true\">";
                html += "<a href='javascript:;' data-id='" + item.DiverterID + "' class='action-edit btn btn-xs btn-success operator'><i class=\"fa fa-edit\"></i>&nbsp;编辑</a>&nbsp;";
                html += "<a href='javascript:;' data-id='" + item.DiverterID + "' class='action-delete btn btn-xs btn-default operator'><i class=\"fa fa-trash\"></i>&nbsp;删除</a>";
                html += "</td>";
                html += "</tr>";
            }
        }
        else
        {
            html += "<tr><td colspan=\"4\" style=\"padding-left:5px; text-align: center;\">暂无信息</td></tr>";
        }
        return new JsonPageResult(true, new { HTML = html });
    }
    /// <summary>
    /// 格式化导流规则内容
    /// </summary>
    /// <param name="content"></param>
    /// <returns></returns>
    private string FormatContent(string content)
    {
        StringBuilder sb = new StringBuilder();
        //先反序列化为导流规则
        try
        {
            // Any failure in the loop is logged and the text built so far is still returned, so a
            // bad Content shows a partial or empty cell instead of failing the whole list. This
            // includes a null list, which throws on foreach.
            List<GwDiverterItem> items = JsonConvert.DeserializeObject<List<GwDiverterItem>>(content);
            foreach (var item in items)
            {

                sb.AppendFormat("<div class=\"m-b\">");
                //设定模式
                sb.AppendFormat("{0}", ModeStr(item.Mode));
                // CMOPID, CUOPID and CTOPID fill the 移动, 联通 and 电信 labels, in that order.
                sb.AppendFormat("短信将从 移动  <span class=\"label label-success\">{0}</span>  联通 <span class=\"label label-primary\">{1}</span>  电信 <span class=\"label label-warning\"> {2} </span>导流。", GetOpName(item.CMOPID), GetOpName(item.CUOPID), GetOpName(item.CTOPID));

                sb.AppendLine("</div>");

            }
            
        }
        catch (Exception e)
        {
            LogHelper.Error(e);

        }
        return sb.ToString();


    }

    /// <summary>
    /// 拼接导流规则格式
    /// </summary>
    public string ModeStr(int mode)
    {
        // Modes 1 to 4 give keyword, length, segment or province wording; any other mode gives an
        // empty prefix.
        switch (mode)
        {
            case 1:
                return "当短信内容匹配【关键字】时，";

            case 2:
                return "当短信内容匹配 “字数” 时,";
            case 3:
                return "当短信号码匹配 “号段” 时，";
            case 4:
                return "当短信号码匹配 “省份” 时，";
            default:
                return "";
          }
    }
       
    
    /// <summary>
    /// 得到通道名称
    /// </summary>
    /// <param name="opID"></param>
    /// <returns></returns>
    private string GetOpName(int opID)
    {
        using (var opdao = new GwOpDao())
        {
            // The operator list is reloaded on every call. FormatContent calls this three times
            // per rule, so a strategy with two rules loads it six times.
            OpList = opdao.LoadInfoList(); 
        }
        if (OpList == null)
        {
            return string.Empty;
        }
        // When no operator has the ID, the label reads 未设置通道. The name of a found operator is
        // HTML-encoded before it goes into the label.
        var op = OpList.Find(c => { return c.OpID == opID; });

        if (op != null)
        {
            return string.Format("{0}-{1}", op.OpID, HttpUtility.HtmlEncode(op.OpName));
        }
        return "未设置通道";
    }

}
