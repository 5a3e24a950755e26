/*
 * Answers alarm-log requests. The "action" parameter selects one of three readers. Two readers
 * return rows from the shared GwAlarmDao field as they are. LoadAlarmLogList opens its own dao in
 * a using block and builds paged HTML table rows. Every result is a JsonPageResult with success
 * set to true, and an unknown action throws. Divide is a standalone helper that shares no state
 * with the request path.
 */
using Common;
using Dao;
using Model;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;
using System.Text;

public class AlarmLogHandler : PageHandler<SysUser>
{
    /// <summary>
    /// Shared dao used by GetUnrestoredAlarmList and GetTopAlarmList. LoadAlarmLogList does not
    /// touch it and creates its own.
    /// </summary>
    private GwAlarmDao _Dao = new GwAlarmDao();

    public AlarmLogHandler()
    {
    }
    public override JsonPageResult ProcessRequestInternal(PageContext<SysUser> context)
    {
        string action = context.GetString("action");
        // Matching is exact and case-sensitive. A missing or unknown action falls to the default
        // branch and throws with the received value in the message.
        switch (action)
        {
            case "getTopAlarmList":
                return GetTopAlarmList(context);
            case "getUnrestoredAlarmList":
                return GetUnrestoredAlarmList(context);
            case "loadAlarmLogList":
                return LoadAlarmLogList(context);
            default:
                throw new Exception("Invalid Action=" + action);
        }
    }
    private JsonPageResult LoadAlarmLogList(PageContext<SysUser> context)
    {
        int count = 0;
        // The page size defaults to 20 and the page index to 1 (one-based) when the client sends
        // neither.
        int pageRows = context.GetInt("pageSize", 20);
        int pageIndex = context.GetInt("pageIndex", 1);
        using (GwAlarmDao dao = new GwAlarmDao())
        {
            StringBuilder builder = new StringBuilder();
            // The dao fills count through the out parameter. It is returned next to the markup so
            // the client can draw its pager.
            DataTable dt = dao.GetTopAlarmLog(1000, out count, pageIndex, pageRows);
            foreach (DataRow row in dt.Rows)
            {
                DataRowReader reader = new DataRowReader(row);
                builder.Append("<tr>");
                builder.AppendFormat("<td>{0}</td>", reader.GetString("ALARM_ID"));
                builder.AppendFormat("<td>{0}</td>", reader.GetString("ALARM_TYPE"));
                builder.AppendFormat("<td>{0}</td>", reader.GetString("ALARM_CONTENT"));
                builder.AppendFormat("<td>{0}</td>", reader.GetDateTime("ALARM_TIME").ToString("yy-MM-dd HH:mm:ss"));
                // A restored alarm fills three cells: status, restore time and restore content.
                // Otherwise a single cell with colspan 3 keeps the row at seven columns, so the
                // table stays aligned.
                if (reader.GetInt("RESTORE_FLAG") == 1)
                {
                    builder.AppendFormat("<td>{0}</td>", "<span class='label label-primary'>已经恢复</span>");
                    builder.AppendFormat("<td>{0}</td>", reader.GetDateTime("RESTORE_TIME").ToString("yy-MM-dd HH:mm:ss"));
                    builder.AppendFormat("<td>{0}</td>", reader.GetString("RESTORE_CONTENT"));
                }
                else
                {
                    builder.AppendFormat("<td colspan=\"3\"><span class='label label-warning'>未恢复</span></td>");
                }
                builder.Append("</tr>");
            }
            // The tuple pairs the concatenated row markup with the total count from the dao.
            return new JsonPageResult(true, new Tuple<string, int>(builder.ToString(), count));
        }
    }

    private JsonPageResult GetUnrestoredAlarmList(PageContext<SysUser> context)
    {
        return new JsonPageResult(true, _Dao.GetUnrestoredAlarmLog());
    }

    private JsonPageResult GetTopAlarmList(PageContext<SysUser> context)
    {
        return new JsonPageResult(true, _Dao.GetTopAlarmLog(50));
    }

    /// <summary>
    /// Returns v / total rounded to two decimals, and 0 instead of a DivideByZeroException when
    /// total is zero. Example: 1 / 3 gives 0.33. Math.Round on decimal rounds half to even, so
    /// 0.125 becomes 0.12.
    /// </summary>
    public decimal Divide(decimal v, decimal total)
    {
        if (total == 0)
            return 0;
        return Math.Round((v / total), 2);
    }
}
