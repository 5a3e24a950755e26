/*
 * Builds statistics responses: getRealtimeStatis5m returns two raw five-minute datasets, and
 * loadStatisV3 queries rows for a time range and filters and renders them as HTML table rows.
 * LoadStatisV3 first loads the full op, client and ap lists so the lookup helpers can turn IDs
 * into "ID-Name" labels. StatisOption flags decide which identity columns appear, and the header
 * and each row test the same flags in the same order so cells line up. Divide keeps the percentage
 * columns from failing on a zero total.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using Dao;
using Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Common;

public class GwStatisV3 : PageHandler<SysUser>
{
    GwStatisV3Dao _Dao = new GwStatisV3Dao();
    public override JsonPageResult ProcessRequestInternal(PageContext<SysUser> context)
    {
        string action = context.GetString("action");
        switch (action)
        {
            case "loadStatisV3":
                return LoadStatisV3(context);
            case "getRealtimeStatis5m":
                return GetRealtimeStatis5m(context);
            default:
                throw new Exception("Invalid Action=" + action);
        }
    }
    private JsonPageResult GetRealtimeStatis5m(PageContext<SysUser> context)
    {
        var statis_outdatas = _Dao.GetRealtimeStatis5mOut();
        var statis_indatas = _Dao.GetRealtimeStatis5mIn();
        // Both lists go back unchanged; the JSON property names come from the variable names.
        var result = new
        {
            statis_indatas,
            statis_outdatas
        };
        return new JsonPageResult(true, result);
    }
    /// <summary>
    /// Returns "ApID-ApName", e.g. "3-North" for ApID 3, or an empty string for a null list or no
    /// match.
    /// </summary>
    private string GetApName(List<GwAp> aplist, int apID)
    {
        if (aplist == null)
        {
            return string.Empty;
        }
        var item = aplist.Find((GwAp ap) => { return ap.ApID == apID; });
        if (item != null)
        {
            return string.Format("{0}-{1}",item.ApID,item.ApName);
        }
        return string.Empty;
    }
    private string GetOpName(List<GwOp> oplist, int opID)
    {
        if (oplist == null)
        {
            return string.Empty;
        }
        var item = oplist.Find((GwOp op) => { return op.OpID == opID; });
        if (item != null)
        {
            return string.Format("{0}-{1}",item.OpID,item.OpName);
        }
        return string.Empty;
    }
    /// <summary>
    /// Unlike the ap and op lookups, an unmatched client shows the bare ID rather than an empty
    /// string.
    /// </summary>
    private string GetClientName(List<GwClient> clientlist, string clientID)
    {
        if (clientlist == null)
        {
            return string.Empty;
        }
        var item = clientlist.Find((GwClient client) => { return client.ClientID == clientID; });
        if (item != null)
        {
            return string.Format("{0}-{1}",item.ClientID,item.ClientName);
        }
        return string.Format("{0}", clientID);
    }
    private JsonPageResult LoadStatisV3(PageContext<SysUser> context)
    {
        DateTime begintime = context.GetDateTime("begintime");
        DateTime endtime = context.GetDateTime("endtime");
        string clientid = context.GetString("clientid");
        string spid = context.GetString("spid");
        string apid = context.GetString("apid");
        string opid = context.GetString("opid");
        string statistype = context.GetString("statistype");
        StatisOption statisoption = (StatisOption)context.GetInt("statisoption");

        List<GwOp> oplist;
        using (GwOpDao opDao = new GwOpDao())
        {
            oplist = opDao.LoadInfoList();
        }

        List<GwClient> clientlist;
        using (GwClientDao clientDao = new GwClientDao())
        {
            clientlist = clientDao.LoadInfoList("","","","");
        }

        int totalItem = 0;
        List<GwAp> aplist;
        using (GwApDao apDao=new GwApDao())
        {
            aplist = apDao.LoadInfoList(string.Empty,string.Empty,string.Empty,out totalItem,99999,1);
        }

        List<GwStatisV3Item> items = _Dao.Query(begintime,endtime,clientid,spid,apid,opid,statistype,statisoption);

        StringBuilder html = new StringBuilder();
        html.Append("<tr class=\"header\">");
        html.Append("<th >时间</th>");
        // With FilterByAPID and FilterByClientID set, the header is time, ap, client, then the
        // twelve fixed count columns.
        if ((statisoption & StatisOption.FilterByAPID) == StatisOption.FilterByAPID)
        {
            html.Append("<th >接入点</th>");
        }
        if ((statisoption & StatisOption.FilterByOPID) == StatisOption.FilterByOPID)
        {
            html.Append("<th >通道</th>");
        }
        if ((statisoption & StatisOption.FilterBySpID) == StatisOption.FilterBySpID)
        {
            html.Append("<th >账户</th>");
        }
        if ((statisoption & StatisOption.FilterByClientID) == StatisOption.FilterByClientID)
        {
            html.Append("<th >客户</th>");
        }
        html.Append("<th >AP接收总量</th>");
        html.Append("<th >AP客户提交失败</th>");
        html.Append("<th >AP未转发</th>");
        html.Append("<th >AP失败</th>");
        html.Append("<th >AP未知</th>");
        html.Append("<th >AP需返还量</th>");
        html.Append("<th >OP提交总量</th>");
        html.Append("<th >OP失败</th>");
        html.Append("<th >OP未知</th>");
        html.Append("<th >OP成功</th>");
        html.Append("<th >OP成功率</th>");
        html.Append("<th >OP报告率</th>");
        html.Append("</tr>");

        foreach (var item in items)
        {
            html.AppendFormat("<tr>");
            // Text cells are HTML-encoded; the count cells below are written as plain integers.
            html.AppendFormat("<td>{0}</td>", HttpUtility.HtmlEncode(item.Title));
            if ((statisoption & StatisOption.FilterByAPID) == StatisOption.FilterByAPID)
            {
                html.AppendFormat("<td>{0}</td>", HttpUtility.HtmlEncode(GetApName(aplist, item.APID)));
            }
            if ((statisoption & StatisOption.FilterByOPID) == StatisOption.FilterByOPID)
            {
                html.AppendFormat("<td>{0}</td>", HttpUtility.HtmlEncode(GetOpName(oplist, item.OPID)));
            }
            if ((statisoption & StatisOption.FilterBySpID) == StatisOption.FilterBySpID)
            {
                html.AppendFormat("<td>{0}</td>", HttpUtility.HtmlEncode(item.SpID));
            }
            if ((statisoption & StatisOption.FilterByClientID) == StatisOption.FilterByClientID)
            {
                html.AppendFormat("<td>{0}</td>", HttpUtility.HtmlEncode(GetClientName(clientlist, item.ClientID)));
            }
            // opsum is the denominator of both percentage columns.
            int opsum = item.OPStatus0 + item.OPStatus1 + item.OPStatus2 + item.OPStatus3 + item.OPStatus4 + item.OPStatus5;
            int apsum = item.APStatus0 + item.APStatus1 + item.APStatus2 + item.APStatus3 + item.APStatus4 + item.APStatus5;

            // Fixed columns in order: AP total, APStatus1, APStatus0, APStatus3+APStatus5,
            // APStatus2, APStatus3+APStatus2+APStatus5+APStatus0, OP total, OPStatus5, OPStatus2,
            // OPStatus4.
            html.AppendFormat("<td>{0}</td><td>{1}</td><td>{2}</td>",apsum,item.APStatus1,item.APStatus0);
            html.AppendFormat("<td>{0}</td>",item.APStatus3+item.APStatus5);
            html.AppendFormat("<td>{0}</td>",item.APStatus2);
            html.AppendFormat("<td>{0}</td>",item.APStatus3+item.APStatus2+item.APStatus5+item.APStatus0);
            html.AppendFormat("<td>{0}</td>",opsum);
            html.AppendFormat("<td>{0}</td><td>{1}</td><td>{2}</td>",item.OPStatus5,item.OPStatus2,item.OPStatus4);
            // OPStatus4 = 37 and opsum = 120 gives Divide(3700, 120) = 30.83, shown as "30.83%".
            html.AppendFormat("<td>{0}%</td>", Divide(item.OPStatus4*100,opsum));
            // OPStatus2 = 24 of 120 gives 100 - 20 = 80%; with opsum 0 this column shows 100% and
            // the previous one 0%.
            html.AppendFormat("<td>{0}%</td>",100-Divide(item.OPStatus2*100,opsum));
            html.AppendFormat("</tr>");
        }
        return new JsonPageResult(true, html.ToString());
    }
    /// <summary>
    /// Rounds to two decimals with Math.Round's default to-even midpoint rule, and returns 0 for a
    /// zero total instead of throwing DivideByZeroException.
    /// </summary>
    public decimal Divide(decimal v, decimal total)
    {
        if (total == 0)
        {
            return 0;
        }
        return Math.Round(v / total, 2);
    }
}
