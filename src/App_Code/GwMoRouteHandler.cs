/*
 * Handles the route admin page over JSON. ProcessRequestInternal reads the "action" value and
 * hands off to one private method, and each method returns a JsonPageResult. The list action
 * renders table rows as an HTML string along with a total count for paging. Save, Update and
 * Delete validate their inputs, call CheckRight with a code, and then write through the shared
 * _Dao field. The remaining actions return one route, return one account via _SpDao, or trigger
 * the DAO's LoadRefresh.
 */
using System;
using Common;
using Dao;
using Model;


public class GwMoRouteHandler : PageHandler<SysUser>
{
    /// <summary>
    /// Each case returns the chosen method's result directly. A missing or unknown action throws an
    /// Exception whose message includes the received value.
    /// </summary>
    public override JsonPageResult ProcessRequestInternal(PageContext<SysUser> context)
    {
        string action = context.GetString("action");
        switch (action)
        {
            case "loadGwMoRoutePageList":
                return LoadGwMoRoutePageList(context);
            case "save":
                return Save(context);
            case "update":
                return Update(context);
            case "delete":
                return Delete(context);
            case "getGwMoRoute":
                return GetGwMoRoute(context);
            case "getGwSp":
                return GetGwSp(context);
            case "loadRefresh":
                return LoadRefresh(context);
            default:
                throw new Exception("Invalid Action=" + action);
        }
    }

    /// <summary>
    /// Used by Save, Update, Delete, GetGwMoRoute and LoadRefresh for the handler object's
    /// lifetime; the list action opens its own disposable GwMoRouteDao instead.
    /// </summary>
    GwMoRouteDao _Dao = new GwMoRouteDao();
    GwSpDao _SpDao = new GwSpDao();

    private JsonPageResult LoadGwMoRoutePageList(PageContext<SysUser> context)
    {
        // The three filters go straight to LoadInfoList, so the DAO decides how an unset opID or
        // an empty string narrows the query.
        int opID = context.GetInt("opID");
        string spID = context.GetString("spID");
        string accessCode = context.GetString("accessCode");

        int count = 0;
        // Paging defaults to the first page of 20 rows when the client sends no values.
        int pageIndex = context.GetInt("pageIndex", 1);
        int pageSize = context.GetInt("pageSize", 20);

        string strHtml = "";
        using (GwMoRouteDao dao = new GwMoRouteDao())
        {
            // count is filled with the total number of matching rows, not the page length, so the
            // client can size its pager.
            var list = dao.LoadInfoList(opID, spID, accessCode, out count, pageIndex, pageSize);
            if (list != null && list.Count > 0)
            {
                foreach (GwMoRoute item in list)
                {
                    // AccessCode and SpID are HTML-encoded before being concatenated into the
                    // markup.
                    strHtml += "<tr ><td>" + item.OpID + "</td><td>" + System.Web.HttpUtility.HtmlEncode(item.AccessCode) + "</td><td>" + item.PriorityName + "</td><td>" + System.Web.HttpUtility.HtmlEncode(item.SpID) + "</td>";
                    strHtml += "<td>";
                    // Only rows whose IsManual equals 1 get edit and delete links, each carrying
                    // RouteID in data-id; any other value renders a read-only label instead.
                    if (item.IsManual == 1)
                    {
                        strHtml += string.Format("<a class=\"action-modal-edit btn btn-success btn-xs \" href=\"javascript:;\" data-id=\"{0}\">", item.RouteID);
                        strHtml += "<i class='fa fa-edit'></i>&nbsp;编辑";
                        strHtml += "</a>&nbsp;";
                        strHtml += string.Format("<a class=\"action-delete btnbtn btn btn-default btn-xs\" href=\"javascript:;\" data-id=\"{0}\">", item.RouteID);
                        strHtml += "<i class='fa fa-trash'></i>&nbsp;删除";
                        strHtml += "</a>";
                    }
                    else
                    {
                        strHtml += "<span class=\"text-mute\">系统生成，无法更改</span>";
                    }
                    strHtml += "</td>";
                    strHtml += "</tr>";
                }
            }
            else
            {
                // A null or empty list yields one placeholder row spanning the five columns, and
                // count keeps whatever value the DAO set.
                strHtml += "<tr><td colspan=\"5\" style=\"text-align: center;\">暂无信息</td></tr>";
            }
        }
        // An anonymous object lets the client receive both the markup and the total count in one
        // JSON payload.
        return new JsonPageResult(true, new
        {
            Html = strHtml,
            Count = count
        });
    }

    private JsonPageResult Save(PageContext<SysUser> context)
    {
        // priority falls back to 0 when absent and is not range-checked here.
        int priority = context.GetInt("priority", 0);
        int opID = context.GetInt("opID");
        string spID = context.GetString("spID");
        string accessCode = context.GetString("accessCode");
        // Validation runs in a fixed order (channel, then access code, then account), and the
        // first failure throws ArgumentException with its message before any write.
        if (opID <= 0)
            throw new ArgumentException("请选择通道！");
        if (string.IsNullOrEmpty(accessCode))
            throw new ArgumentException("上行接入号不能为空！");
        if (string.IsNullOrEmpty(spID))
            throw new ArgumentException("请选择帐号！");
        GwMoRoute model = new GwMoRoute();
        model.Priority = priority;
        model.OpID = opID;
        model.AccessCode = accessCode;
        model.SpID = spID;
        context.CheckRight("3061");
        _Dao.Add(model);
        return new JsonPageResult(true, "创建上行路由成功！");
    }

    private JsonPageResult Update(PageContext<SysUser> context)
    {
        int routeID = context.GetInt("routeID");
        int priority = context.GetInt("priority", 0);
        int opID = context.GetInt("opID");
        string spID = context.GetString("spID");
        string accessCode = context.GetString("accessCode");

        if (opID <= 0)
            throw new ArgumentException("请选择通道！");
        if (string.IsNullOrEmpty(accessCode))
            throw new ArgumentException("上行接入号不能为空！");
        if (string.IsNullOrEmpty(spID))
            throw new ArgumentException("请选择帐号！");
        // As in Save, the rights check follows the field checks; the record is rebuilt from
        // request values alone, with RouteID telling the DAO which route to change.
        context.CheckRight("3062");
        _Dao.Update(new GwMoRoute() { RouteID = routeID, Priority = priority, OpID = opID, AccessCode = accessCode, SpID = spID });
        return new JsonPageResult(true, "修改上行路由成功！");
    }

    private JsonPageResult Delete(PageContext<SysUser> context)
    {
        // The rights check runs before routeID is read from the request.
        context.CheckRight("3063");
        _Dao.Delete(context.GetInt("routeID"));
        return new JsonPageResult(true, "删除上行路由成功！");
    }

    private JsonPageResult GetGwMoRoute(PageContext<SysUser> context)
    {
        return new JsonPageResult(true, _Dao.GetGwMoRoute(context.GetInt("routeID")));
    }
    private JsonPageResult GetGwSp(PageContext<SysUser> context)
    {
        return new JsonPageResult(true, _SpDao.Get(context.GetString("spID")));
    }
    private JsonPageResult LoadRefresh(PageContext<SysUser> context)
    {
        // All work is delegated to the DAO; the success message is returned once LoadRefresh
        // completes without throwing.
        _Dao.LoadRefresh();
        return new JsonPageResult(true, "同步上行路由成功！");
    }
}
