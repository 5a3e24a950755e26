/*
 * Maintains uplink routes, each pairing a channel and access code with an account. Manual routes
 * (IS_MANUAL 1) are added, edited and deleted one at a time. System routes (IS_MANUAL 0) are
 * rebuilt in bulk from account and channel settings by LoadRefresh. Reads share the Select column
 * list and the ToList mapper.
 */
using System.Collections.Generic;
using System.Data;
using Model;

namespace Dao
{
    /// <summary>
    /// 上行路由（GW_MO_ROUTE）
    /// </summary>
    public class GwMoRouteDao : DaoBase
    {
        private const string Select = "SELECT ROUTE_ID, OP_ID, ACCESS_CODE, PRIORITY, SP_ID, IS_MANUAL FROM GW_MO_ROUTE";

        private static List<GwMoRoute> ToList(DataTable dt)
        {
            List<GwMoRoute> list = new List<GwMoRoute>();
            // Every integer column is cast directly, so a DBNull in any of them throws
            // InvalidCastException.
            foreach (DataRow r in dt.Rows)
                list.Add(new GwMoRoute
                {
                    RouteID = (int)r["ROUTE_ID"], OpID = (int)r["OP_ID"], AccessCode = r["ACCESS_CODE"] as string,
                    Priority = (int)r["PRIORITY"], SpID = r["SP_ID"] as string, IsManual = (int)r["IS_MANUAL"]
                });
            return list;
        }

        /// <summary>
        /// 分页查询：opID 大于 0 时按通道、spID 非空时按账号过滤，accessCode 按接入号前缀匹配
        /// </summary>
        public List<GwMoRoute> LoadInfoList(int opID, string spID, string accessCode, out int total, int pageIndex, int pageSize)
        {
            // The access-code filter is a prefix LIKE, so an empty or null accessCode matches
            // every row. This method takes pageIndex before pageSize, but QueryPage receives
            // pageSize first.
            return ToList(QueryPage(Select + " WHERE (@p0 <= 0 OR OP_ID = @p0) AND (@p1 = '' OR SP_ID = @p1) AND ACCESS_CODE LIKE @p2 || '%'",
                "OP_ID, ACCESS_CODE, ROUTE_ID", pageSize, pageIndex, out total, opID, spID ?? "", accessCode ?? ""));
        }

        public GwMoRoute GetGwMoRoute(int routeID)
        {
            List<GwMoRoute> list = ToList(Query(Select + " WHERE ROUTE_ID = @p0", routeID));
            return list.Count == 0 ? null : list[0];
        }

        /// <summary>
        /// 添加手工路由
        /// </summary>
        public void Add(GwMoRoute route)
        {
            // IS_MANUAL is fixed at 1, which keeps the route out of LoadRefresh's delete.
            Execute("INSERT INTO GW_MO_ROUTE (OP_ID, ACCESS_CODE, PRIORITY, SP_ID, IS_MANUAL) VALUES (@p0, @p1, @p2, @p3, 1)",
                route.OpID, route.AccessCode, route.Priority, route.SpID);
        }

        /// <summary>
        /// 修改上行路由
        /// </summary>
        public void Update(GwMoRoute route)
        {
            // IS_MANUAL is left unchanged, so an edited system route stays a system route and
            // LoadRefresh will still replace it.
            Execute("UPDATE GW_MO_ROUTE SET OP_ID = @p1, ACCESS_CODE = @p2, PRIORITY = @p3, SP_ID = @p4 WHERE ROUTE_ID = @p0",
                route.RouteID, route.OpID, route.AccessCode, route.Priority, route.SpID);
        }

        /// <summary>
        /// 删除上行路由
        /// </summary>
        public void Delete(int routeID)
        {
            Execute("DELETE FROM GW_MO_ROUTE WHERE ROUTE_ID = @p0", routeID);
        }

        /// <summary>
        /// 同步：按账号的接入号和账号的移动、电信、联通通道重建系统路由（上行接入号为通道接入号加账号接入号），手工路由不变
        /// </summary>
        public void LoadRefresh()
        {
            // All system routes are deleted. Then one row is inserted for each distinct pairing of
            // an account that has a non-empty access code with each of its three carrier channels
            // found in GW_OP. The route code is the channel's code (empty if null) followed by the
            // account's code; for example, channel "100" and account "25" give "10025" at priority
            // 0.
            Execute("DELETE FROM GW_MO_ROUTE WHERE IS_MANUAL = 0;"
                + " INSERT INTO GW_MO_ROUTE (OP_ID, ACCESS_CODE, PRIORITY, SP_ID, IS_MANUAL)"
                + " SELECT DISTINCT o.OP_ID, COALESCE(o.ACCESS_CODE, '') || s.ACCESS_CODE, 0, s.SP_ID, 0"
                + " FROM GW_SP s JOIN GW_OP o ON o.OP_ID IN (s.CM_OPID, s.CT_OPID, s.UN_OPID) WHERE COALESCE(s.ACCESS_CODE, '') <> ''");
        }
    }
}
