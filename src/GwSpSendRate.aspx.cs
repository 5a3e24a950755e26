/*
 * Checks right 305 when the page loads and renders radio inputs for choosing a signature mode.
 */
using System;
using System.Text;
using Common;
using Model;
using Dao;
using System.Security.AccessControl;

public partial class GwSpPrePattern : PageBase<SysUser>, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
        base.CheckRight("305", FailedOperation.End);
    }

    /// <summary>
    /// 生成短信签名选项
    /// </summary>
    /// <returns></returns>
    protected string GenerateSignatureOptions()
    {
        StringBuilder html = new StringBuilder();
        // Emits four radios with values 0 to 3 that share the name signatureMode, so only one can
        // be chosen. The labels come from SpSignatureInfo.GetSignatureModeText.
        for (int i = 0; i < 4; i++)
        {
            //显示各个签名方式
            html.AppendFormat("<input type=\"radio\" class=\"icheck-me\" name=\"signatureMode\" value=\"{0}\">{1}&nbsp;&nbsp;", i, SpSignatureInfo.GetSignatureModeText(i));
        }
        return html.ToString();
    }
}
