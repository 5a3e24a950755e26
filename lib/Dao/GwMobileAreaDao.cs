/*
 * Reads the gateway's number-segment table: a filtered, paged list of segment rows, and the
 * provinces appearing in it.
 */
using System.Collections.Generic;
using System.Data;
using Common;
using Model;

namespace Dao
{
    /// <summary>
    /// 号段（GW_MOBILE_AREA），网关的基础数据
    /// </summary>
    public class GwMobileAreaDao : DaoBase
    {
        /// <summary>
        /// 分页查询：号段按前缀，城市、省份、卡类型按包含匹配，为空时不过滤
        /// </summary>
        public List<GwMobileArea> MobileAreaPageList(string segment, string city, string province, string cardType, out int total, int pageSize, int pageIndex)
        {
            // The segment filter is a prefix match with no empty-string shortcut: "138" finds
            // "1380000", and "" matches every non-NULL segment. The other three match anywhere and
            // are skipped when empty.
            string sql = "SELECT ID, MOBILE_SEGMENT, PROVINCE, CITY, CARD_TYPE FROM GW_MOBILE_AREA WHERE MOBILE_SEGMENT LIKE @p0 || '%'"
                + " AND (@p1 = '' OR CITY LIKE '%' || @p1 || '%') AND (@p2 = '' OR PROVINCE LIKE '%' || @p2 || '%') AND (@p3 = '' OR CARD_TYPE LIKE '%' || @p3 || '%')";
            List<GwMobileArea> list = new List<GwMobileArea>();
            // Rows are ordered by segment, then ID, so pages stay stable when segments repeat.
            foreach (DataRow row in QueryPage(sql, "MOBILE_SEGMENT, ID", pageSize, pageIndex, out total, segment ?? "", city ?? "", province ?? "", cardType ?? "").Rows)
            {
                DataRowReader r = new DataRowReader(row);
                list.Add(new GwMobileArea { ID = r.GetInt("ID"), MobileSegment = r.GetString("MOBILE_SEGMENT"), Province = r.GetString("PROVINCE"), City = r.GetString("CITY"), CardType = r.GetString("CARD_TYPE") });
            }
            return list;
        }

        /// <summary>
        /// 号段中出现的省份，每省一项
        /// </summary>
        public List<GwMobileArea> GetMobileAreaList()
        {
            List<GwMobileArea> list = new List<GwMobileArea>();
            // Only Province is filled; a NULL province gives one item with a null Province.
            foreach (DataRow row in Query("SELECT PROVINCE FROM GW_MOBILE_AREA GROUP BY PROVINCE ORDER BY PROVINCE").Rows)
                list.Add(new GwMobileArea { Province = row["PROVINCE"] as string });
            return list;
        }
    }
}
