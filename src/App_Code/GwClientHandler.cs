/*
 * Serves the client-management page: the "action" request value picks one method, and each method
 * returns a JsonPageResult. The paged listing and the account dropdown are sent back as ready-made
 * HTML strings. The other actions read, save or delete client records and their white and black
 * lists through the shared DAO fields. Save and Update check their inputs first and write only
 * when every check passes. Delete first checks through the account DAO that the client has no
 * accounts left.
 */
using System;
using System.Configuration;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Data;

using Model;
using Dao;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Common;

public class GwClientHandler : PageHandler<SysUser>
{
    /// <summary>
    /// Shared by the white/black list, Get, Delete, Update and Save actions. The listing and
    /// dropdown methods open their own DAO inside a using block instead.
    /// </summary>
    private GwClientDao _Dao = new GwClientDao();

    /// <summary>
    /// Used only by Delete, to count the accounts that still belong to a client before that client
    /// is removed.
    /// </summary>
    private GwSpDao _GwSpDao = new GwSpDao();

    public override JsonPageResult ProcessRequestInternal(PageContext<SysUser> context)
    {

        // Matched case-sensitively against the case labels below, so "Save" does not reach the
        // "save" case.
        string action = context.GetString("action");

        switch (action)
        {
            case "clientSpList": return GetGwspList(context);//个性推送账户客户关系表
            case "loadGwClientPageList": return LoadGwClientPageList(context);//加载分页
            case "save": return Save(context);//添加保存
            case "delete": return Delete(context);//删除
            case "update": return Update(context);//修改
            case "get": return Get(context);//获取客户信息
            case "getWhite": return GetWhite(context);//获取客户白名单
            case "getBlack": return GetBlack(context);//获取客户黑名单            
            case "updateWhite": return UpdateWhite(context);//保存白名单
            case "updateBlack": return UpdateBlack(context);//保存黑名单
        };
        // Any action not listed above ends here, including a missing one, which gives the message
        // "Invalid Action=" with nothing after it.
        throw new Exception("Invalid Action=" + action);
    }
    #region 列表
    private JsonPageResult LoadGwClientPageList(PageContext<SysUser> context)
    {
        // All four filters are passed through to the DAO unchanged. pageIndex defaults to 1 and
        // pageSize to 20 when they are absent.
        string clientID = context.GetString("ClientID");
        string clientName = context.GetString("ClientName");
        string telephone = context.GetString("Telephone");
        int pageIndex = context.GetInt("pageIndex", 1);
        string agent = context.GetString("Agent");
        int totalCount = 0; int pagesize = context.GetInt("pageSize", 20);

        // These two settings give the host and port of the per-row login link. If a setting is
        // missing, that part of the URL is empty.
        string serverIp = ConfigurationManager.AppSettings["serverIp"];
        string clientPort = ConfigurationManager.AppSettings["clientPort"];

        string html = "";
        using (GwClientDao dao = new GwClientDao())
        {
            // The DAO fills totalCount through the out parameter, so the pager gets the full count
            // even though only one page of rows comes back.
            var list = dao.LoadInfoList(out totalCount, pageIndex, pagesize, clientID, clientName, telephone, agent);
            if (list != null && list.Count > 0)
            {
                foreach (var item in list)
                {

                    // Text fields are HTML-encoded before they are placed in the cells.
                    // TotalAmount and Balance are divided by 1000 and shown with the 元 unit, so a
                    // stored 25000 is shown as 25元.
                    html += "<tr >" +
                     "<td>" + HttpUtility.HtmlEncode(item.ClientID) + "</td>" +
                     "<td>" + HttpUtility.HtmlEncode(item.ClientName) + "</td>" +
                     "<td>" + HttpUtility.HtmlEncode(item.Telephone) + "</td>" +
                     "<td>" + item.TotalAmount / 1000 + "元/" + item.Balance / 1000 + "元</td>" +//充值额度
                     "<td>" + HttpUtility.HtmlEncode(item.Agent) + "</td>" +//代理商
                     "<td>" + HttpUtility.HtmlEncode(item.Remark) + "</td>" +//备注

                     "<td>";
                    // The link takes the row's Account and Password as query values. The whole URL
                    // is then HTML-encoded once, for the href attribute, in the next line.
                    string startUrl = "http://" + serverIp + ":" + clientPort + "/Attachedlogin.aspx?action=Attachedlogin&account=" + item.Account + "&password=" + item.Password + "";
                    html += string.Format("<a class=\"action-modal-login btn btn-success btn-xs \" href=\"{0}\" data-id=\"{1}\" target=\"_blank\">", HttpUtility.HtmlEncode(startUrl), HttpUtility.HtmlEncode(item.ClientID));
                    html += "&nbsp;登录</a>&nbsp;";

                    // The edit, white list, black list and delete buttons differ only in CSS class
                    // and label. Each one carries the encoded ClientID in data-id and has a
                    // javascript:; href, so it does nothing unless page script handles it.
                    html += string.Format("<a class=\"action-modal-edit btn btn-xs btn-primary\" href=\"javascript:;\" data-id=\"{0}\">", HttpUtility.HtmlEncode(item.ClientID));
                    html += "编辑";
                    html += "</a>&nbsp;";

                    html += string.Format("<a class=\"action-modal-white btn btn-xs btn-primary\" href=\"javascript:;\" data-id=\"{0}\">", HttpUtility.HtmlEncode(item.ClientID));
                    html += "白名单";
                    html += "</a>&nbsp;";

                    html += string.Format("<a class=\"action-modal-black btn btn-xs btn-primary\" href=\"javascript:;\" data-id=\"{0}\">", HttpUtility.HtmlEncode(item.ClientID));
                    html += "黑名单";
                    html += "</a>&nbsp;";

                    html += string.Format("<a class=\"action-delete btn btn-xs btn-default\" href=\"javascript:;\" data-id=\"{0}\">", HttpUtility.HtmlEncode(item.ClientID));
                    html += "删除";
                    html += "</a>";

                    html += "</td>";
                    html += "</tr>";
                }
            }
            else
            {
                // When no rows come back, a single placeholder row is sent instead, so the table
                // body is never empty.
                html += "<tr><td colspan=\"8\">暂无信息</td></tr>";
            }
        }
        // The HTML rows and the total are returned as one object, and totalCount is still included
        // when there are no rows.
        return new JsonPageResult(true, new { dataList = html, totalCount = totalCount });
    }
    #endregion
    //客户账号
    #region 客户账号
    //客户账号
    private JsonPageResult GetGwspList(PageContext<SysUser> context)
    {
        // Builds the <option> list of the accounts under one client, and also returns the client
        // record itself for the form.
        string clientID = context.GetString("clientID");
        // Read through a separate DAO instance that is not disposed here. The result goes out
        // unchanged as clientObj, and is null if the DAO finds no such client.
        GwClient client = new GwClientDao().Get(clientID);
        StringBuilder sbHtml = new StringBuilder();
        using (GwSpDao dao = new GwSpDao())
        {
            var list = dao.LoadSpList(clientID);
            // When the client has no accounts, selectHtml is an empty string, without even the
            // placeholder option.
            if (list.Count != 0)
            {
                // The placeholder option has value 0 and is marked selected, so the select starts
                // on it.
                sbHtml.AppendFormat("<option value=\"{0}\" selected>{1}</option>", 0, "请选择账号");
                foreach (var item in list)
                {

                    // An account whose SpID equals this literal is written with the selected
                    // attribute as well.
                    if ("980001" == item.SpID)
                    {
                        // The option text has the form ClientID-SpID, for example client C1 with
                        // account 10 shows as "C1-10".
                        sbHtml.AppendFormat("<option value=\"{0}\" selected>{1}-{2}</option>", item.SpID, HttpUtility.HtmlEncode(item.ClientID), item.SpID);
                    }
                    else
                    {
                        sbHtml.AppendFormat("<option value=\"{0}\">{1}-{2}</option>", item.SpID, HttpUtility.HtmlEncode(item.ClientID), item.SpID);
                    }

                }
            }
        }

        return new JsonPageResult(true, new { selectHtml = sbHtml.ToString(), clientObj = client });
    }
    #endregion

    #region 保存、更新、删除 handler
    /// <summary>
    /// Passes the raw mobileData string to the DAO with no checks here, so the DAO decides its
    /// format and how it is stored. UpdateBlack below does the same for the black list.
    /// </summary>
    private JsonPageResult UpdateWhite(PageContext<SysUser> context)
    {

        string clientID = context.GetString("clientID");
        string mobileList = context.GetString("mobileData");

        _Dao.UpdateWhiteList(clientID, mobileList);

        return new JsonPageResult(true, "客户白名单保存成功！");
    }
    private JsonPageResult UpdateBlack(PageContext<SysUser> context)
    {

        string clientID = context.GetString("clientID");
        string mobileList = context.GetString("mobileData");

        _Dao.UpdateBlackList(clientID, mobileList);

        return new JsonPageResult(true, "客户黑名单保存成功！");
    }

    /// <summary>
    /// Sends back whatever the DAO returns as the result data. GetBlack and Get follow the same
    /// pattern.
    /// </summary>
    private JsonPageResult GetWhite(PageContext<SysUser> context)
    {

        string clientID = context.GetString("clientID");

        return new JsonPageResult(true, _Dao.GetWhiteList(clientID));
    }
    private JsonPageResult GetBlack(PageContext<SysUser> context)
    {

        string clientID = context.GetString("clientID");

        return new JsonPageResult(true, _Dao.GetBlackList(clientID));
    }

    private JsonPageResult Get(PageContext<SysUser> context)
    {
        string clientID = context.GetString("clientID");

        return new JsonPageResult(true, _Dao.Get(clientID));
    }

    private JsonPageResult Delete(PageContext<SysUser> context)
    {
        string clientID = context.GetString("clientID");
        // An empty or missing ID is rejected before any database call is made.
        if (string.IsNullOrEmpty(clientID))
        { throw new ArgumentException("你的账号信息获取失败！"); }
        // The client is deleted only when the account DAO counts no accounts under it. Otherwise
        // the user is told to delete those accounts first.
        if (_GwSpDao.ClientCount(clientID) > 0)
        { throw new ArgumentException("你删除的客户下有账号正在使用,请先删除此客户下正在使用的账号！"); }

        _Dao.Delete(clientID);

        return new JsonPageResult(true, "删除客户资料成功！");
    }
    private JsonPageResult Update(PageContext<SysUser> context)
    {
        // int.Parse throws on a missing or non-numeric id before any validation runs, so that
        // request fails with a parse error instead of one of the messages below.
        int id = int.Parse(context.GetString("id"));
        string clientID = context.GetString("clientID");
        string password = context.GetString("password");
        string clientName = context.GetString("clientName");
        string address = context.GetString("address");
        string telephone = context.GetString("telephone");
        string remark = context.GetString("remark");
        string agent = context.GetString("agent");
        // The comma-separated permission IDs are turned into a JSON array string, so "a,b" becomes
        // ["a","b"] and an empty value becomes [""].
        string permissionData = JsonConvert.SerializeObject(context.GetString("permissionData").Split(','));

        if (string.IsNullOrEmpty(clientID))
        {
            throw new ArgumentException("客户账号不能为空，且必须为公司名称！");
        }
        // The password must be 4 to 10 ASCII letters or digits. "abc" fails for being too short,
        // and "abc_1" fails because of the underscore.
        if (string.IsNullOrEmpty(password) || (Regex.IsMatch(password, "^[a-zA-Z0-9]{4,10}$")) == false)
        {
            throw new ArgumentException("客户密码不能为空，且必须为4-10位英文或数字字符组合！");
        }
        // Update also requires a telephone, while Save only requires the client name.
        if (string.IsNullOrEmpty(clientName)||string.IsNullOrEmpty(telephone) )
        {
            throw new ArgumentException("联系人/联系电话，不能为空！");
        } 

        #region 修改
        // Every editable field is set from the request, so a field left blank in the form
        // overwrites the stored value with an empty one.
        var item = new GwClient();
        item.Id = id;
        item.ClientID = clientID;
        item.Password = password;
        item.ClientName = clientName;
        item.Address = address;
        item.Remark = remark;
        item.Telephone = telephone; 
        item.Agent = agent;
        item.PermissionData = permissionData;
        _Dao.Update(item); 
        #endregion

        return new JsonPageResult(true, "修改客户资料成功！");
    }
   
    private JsonPageResult Save(PageContext<SysUser> context)
    { 
        string clientID = context.GetString("clientID");
        string password = context.GetString("password");
        string clientName = context.GetString("clientName");
        string address = context.GetString("address");
        string telephone = context.GetString("telephone");
        string remark = context.GetString("remark");
        string agent = context.GetString("agent");
        string permissionData = JsonConvert.SerializeObject(context.GetString("permissionData").Split(','));

        if (string.IsNullOrEmpty(clientID))
        {
            throw new ArgumentException("客户账号不能为空，且必须为公司名称！");
        }
        if (string.IsNullOrEmpty(password) || (Regex.IsMatch(password, "^[a-zA-Z0-9]{4,10}$")) == false)
        {
            throw new ArgumentException("客户密码不能为空，且必须为4-10位英文或数字字符组合！");
        }
        if (string.IsNullOrEmpty(clientName))
        {
            throw new ArgumentException("客户名称不能为空！");
        }
        // The duplicate-ID check runs only after the field checks pass, so a bad request never
        // reaches the database.
        if (_Dao.IsIDExists(clientID))
        {
            throw new ArgumentException("客户账号已经存在！");
        }
        var item = new GwClient();
        item.ClientID = clientID;
        item.Password = password;
        item.ClientName = clientName;
        item.Address = address;
        item.Remark = remark;
        item.Telephone = telephone; 
        item.Agent = agent;
        item.PermissionData = permissionData;
        // The new client is tied to the operator who created it, through ParentId.
        item.ParentId = context.OperatorID;//父记录

        _Dao.Add(item);

        return new JsonPageResult(true, "创建客户成功！");
    }
    #endregion
}
