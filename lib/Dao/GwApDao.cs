/*
 * Reads and updates access points in GW_AP, mapping every row through ToList. The int columns are
 * cast directly, so they must not be NULL. Filters take strings and compare against AP_ID and
 * AP_PORT as text, and an empty string turns a filter off. Name and port checks leave out the
 * point being edited, and general fields and carrier segments are written by separate statements.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Model;

namespace Dao
{
    /// <summary>
    /// 接入点（GW_AP）
    /// </summary>
    public class GwApDao : DaoBase
    {
        private const string Select = "SELECT AP_ID, AP_NAME, AP_PORT, ACCESS_CODE, CM_SEGMENTS, UN_SEGMENTS, CT_SEGMENTS, ALARM_DATA FROM GW_AP";

        private static List<GwAp> ToList(DataTable dt)
        {
            List<GwAp> list = new List<GwAp>();
            foreach (DataRow r in dt.Rows)
                list.Add(new GwAp
                {
                    ApID = (int)r["AP_ID"], ApName = r["AP_NAME"] as string, ApPort = (int)r["AP_PORT"], AccessCode = r["ACCESS_CODE"] as string,
                    CMSegments = r["CM_SEGMENTS"] as string, UNSegments = r["UN_SEGMENTS"] as string, CTSegments = r["CT_SEGMENTS"] as string,
                    AlarmData = r["ALARM_DATA"] as string
                });
            return list;
        }

        public List<GwAp> LoadInfoList()
        {
            return ToList(Query(Select + " ORDER BY AP_ID"));
        }

        public List<GwAp> LoadInfoList(out int total, int pageSize, int pageIndex)
        {
            return LoadInfoList("", "", "", out total, pageSize, pageIndex);
        }

        /// <summary>
        /// 分页查询，按编号、名称（模糊）、监听端口过滤，空串不过滤
        /// </summary>
        public List<GwAp> LoadInfoList(string apID, string apName, string apPort, out int total, int pageSize, int pageIndex)
        {
            // Example: apPort "7890" matches port 7890 exactly, while apName "gw" matches any name
            // containing it; an ID with a leading zero such as "07" matches nothing.
            return ToList(QueryPage(Select + " WHERE (@p0 = '' OR AP_ID::text = @p0) AND (@p1 = '' OR AP_NAME LIKE '%' || @p1 || '%') AND (@p2 = '' OR AP_PORT::text = @p2)",
                "AP_ID", pageSize, pageIndex, out total, apID ?? "", apName ?? "", apPort ?? ""));
        }

        public GwAp Get(string apID)
        {
            // A non-numeric apID matches no row, so null is returned rather than a parse error.
            List<GwAp> list = ToList(Query(Select + " WHERE AP_ID::text = @p0", apID));
            return list.Count == 0 ? null : list[0];
        }

        /// <summary>
        /// 名称是否已被其他接入点使用
        /// </summary>
        public bool IsNameExists(string apName, int apID)
        {
            // Pass the edited point's own ID so its current name is not counted; for a new point
            // pass an ID no row has.
            return Convert.ToInt64(Scalar("SELECT COUNT(*) FROM GW_AP WHERE AP_NAME = @p0 AND AP_ID <> @p1", apName, apID)) > 0;
        }

        /// <summary>
        /// 监听端口是否已被其他接入点使用
        /// </summary>
        public bool IsPortExists(int apPort, int apID)
        {
            return Convert.ToInt64(Scalar("SELECT COUNT(*) FROM GW_AP WHERE AP_PORT = @p0 AND AP_ID <> @p1", apPort, apID)) > 0;
        }

        public void Update(GwAp ap)
        {
            // Segment columns are left unchanged here; UpdateSegments writes them.
            Execute("UPDATE GW_AP SET AP_NAME = @p1, AP_PORT = @p2, ACCESS_CODE = @p3, ALARM_DATA = @p4 WHERE AP_ID = @p0", ap.ApID, ap.ApName, ap.ApPort, ap.AccessCode, ap.AlarmData);
        }

        /// <summary>
        /// 更新移动、联通、电信号段
        /// </summary>
        public void UpdateSegments(GwAp ap)
        {
            Execute("UPDATE GW_AP SET CM_SEGMENTS = @p1, UN_SEGMENTS = @p2, CT_SEGMENTS = @p3 WHERE AP_ID = @p0", ap.ApID, ap.CMSegments, ap.UNSegments, ap.CTSegments);
        }
    }
}
