/*
 * Renders the code-mapping list as an HTML form. After a rights check, each code row gets a
 * checkbox for batch deletion plus edit and delete links. The finished markup is stored in
 * ViewState under "list".
 */
using System;
using System.Text;
using System.Web;
using Dao;

/// <summary>
/// GwRptCode 透传码号列表
/// </summary>
public partial class GwRptCode : PageBase<Model.SysUser>
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // The rights check runs first, before any codes are loaded.
        CheckRight("103", Common.FailedOperation.WarnAndStop);
        StringBuilder sb = new StringBuilder();
        sb.Append("<form method='post' action='GwRptCodeUpdate.aspx'><input type='hidden' name='action' value='delSelect' />");
        sb.Append("<table><tr><th></th><th>旧代码</th><th>新代码</th><th>备注</th><th>操作</th></tr>");
        using (GwRptCodeDao dao = new GwRptCodeDao())
        {
            foreach (RptCode code in dao.LoadCodeList())
            {
                // The old code is HTML-encoded for the cell and checkbox text and URL-encoded
                // separately for the query string, so special characters survive in both places.
                string old = HttpUtility.HtmlEncode(code.OldCode), url = HttpUtility.UrlEncode(code.OldCode);
                sb.AppendFormat("<tr><td><input type='checkbox' name='OldCode' value='{0}' /></td><td>{0}</td><td>{1}</td><td>{2}</td>", old, HttpUtility.HtmlEncode(code.NewCode), HttpUtility.HtmlEncode(code.Remark));
                sb.AppendFormat("<td><a href='GwRptCodeUpdate.aspx?action=edit&amp;OldCode={0}'>修改</a> <a href='GwRptCodeUpdate.aspx?action=del&amp;OldCode={0}'>删除</a></td></tr>", url);
            }
        }
        sb.Append("</table><a href='GwRptCodeUpdate.aspx'>添加</a> <button type='submit'>删除所选</button></form>");
        ViewState["list"] = sb.ToString();
    }
}
