/*
 * Client records in GW_CLIENT with their totals. Every read uses Select, whose two correlated
 * subqueries add up the client's GW_CHARGE_LOG amounts with FLAG = 1 and the BALANCE of its GW_SP
 * rows, with COALESCE giving 0 when there are none. List and page share the four optional LIKE
 * filters in Where, bound as @p0–@p3. Inserts set every column including PARENT_ID, updates are
 * keyed by ID, and the white and black lists are separate text columns read and written by client
 * ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Common;
using Model;

namespace Dao
{
    /// <summary>
    /// 客户（GW_CLIENT）；充值总额取已到账的充值记录，余额取其账号余额之和
    /// </summary>
    public class GwClientDao : DaoBase
    {
        private const string Select = "SELECT c.ID, c.CLIENT_ID, c.PASSWORD, c.CLIENT_NAME, c.ADDRESS, c.TELEPHONE, c.REMARK, c.AGENT, c.PERMISSION_DATA, c.PARENT_ID,"
            + " (SELECT COALESCE(SUM(AMOUNT), 0) FROM GW_CHARGE_LOG l WHERE l.CLIENT_ID = c.CLIENT_ID AND l.FLAG = 1) AS TOTAL_AMOUNT,"
            + " (SELECT COALESCE(SUM(BALANCE), 0) FROM GW_SP s WHERE s.CLIENT_ID = c.CLIENT_ID) AS BALANCE FROM GW_CLIENT c";

        /// <summary>
        /// An empty argument disables its filter; otherwise it matches anywhere in the column, so
        /// telephone "888" finds any number containing it.
        /// </summary>
        private const string Where = " WHERE (@p0 = '' OR c.CLIENT_ID LIKE '%' || @p0 || '%') AND (@p1 = '' OR c.CLIENT_NAME LIKE '%' || @p1 || '%')"
            + " AND (@p2 = '' OR c.TELEPHONE LIKE '%' || @p2 || '%') AND (@p3 = '' OR c.AGENT LIKE '%' || @p3 || '%')";

        private static List<GwClient> ToList(DataTable dt)
        {
            List<GwClient> list = new List<GwClient>();
            foreach (DataRow row in dt.Rows)
            {
                DataRowReader r = new DataRowReader(row);
                // Convert.ToInt64 is used for the sums because PostgreSQL's SUM returns a wider
                // type than the summed column (bigint or numeric), which a direct cast to long
                // would reject for numeric.
                list.Add(new GwClient
                {
                    Id = r.GetInt("ID"), ClientID = r.GetString("CLIENT_ID"), Password = r.GetString("PASSWORD"), ClientName = r.GetString("CLIENT_NAME"),
                    Address = r.GetString("ADDRESS"), Telephone = r.GetString("TELEPHONE"), Remark = r.GetString("REMARK"), Agent = r.GetString("AGENT"),
                    PermissionData = r.GetString("PERMISSION_DATA"), ParentId = r.GetString("PARENT_ID"),
                    TotalAmount = Convert.ToInt64(row["TOTAL_AMOUNT"]), Balance = Convert.ToInt64(row["BALANCE"])
                });
            }
            return list;
        }

        private static GwClient First(List<GwClient> list)
        {
            return list.Count == 0 ? null : list[0];
        }

        /// <summary>
        /// 按客户账号、名称、电话、代理商（模糊，空串不过滤）查询
        /// </summary>
        public List<GwClient> LoadInfoList(string clientID, string clientName, string telephone, string agent)
        {
            return ToList(Query(Select + Where + " ORDER BY c.CLIENT_ID", clientID ?? "", clientName ?? "", telephone ?? "", agent ?? ""));
        }

        public List<GwClient> LoadInfoList(out int total, int pageIndex, int pageSize, string clientID, string clientName, string telephone, string agent)
        {
            // The page is ordered newest ID first, unlike the unpaged list, which orders by
            // CLIENT_ID.
            return ToList(QueryPage(Select + Where, "c.ID DESC", pageSize, pageIndex, out total, clientID ?? "", clientName ?? "", telephone ?? "", agent ?? ""));
        }

        public GwClient Get(string clientID)
        {
            return First(ToList(Query(Select + " WHERE c.CLIENT_ID = @p0", clientID)));
        }

        /// <summary>
        /// 按客户名称取客户，没有时为 null
        /// </summary>
        public GwClient GetClientByName(string clientName)
        {
            // When several clients share the name, the one with the smallest ID is returned.
            return First(ToList(Query(Select + " WHERE c.CLIENT_NAME = @p0 ORDER BY c.ID", clientName)));
        }

        public bool IsIDExists(string clientID)
        {
            return Convert.ToInt64(Scalar("SELECT COUNT(*) FROM GW_CLIENT WHERE CLIENT_ID = @p0", clientID)) > 0;
        }

        public void Add(GwClient item)
        {
            Execute("INSERT INTO GW_CLIENT (CLIENT_ID, PASSWORD, CLIENT_NAME, ADDRESS, TELEPHONE, REMARK, AGENT, PERMISSION_DATA, PARENT_ID) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)",
                item.ClientID, item.Password, item.ClientName, item.Address, item.Telephone, item.Remark, item.Agent, item.PermissionData, item.ParentId);
        }

        /// <summary>
        /// 按 Id 修改客户资料（客户账号不变，其账号仍以它关联）
        /// </summary>
        public void Update(GwClient item)
        {
            // Keyed by ID; CLIENT_ID and PARENT_ID are not in the SET list and keep their inserted
            // values.
            Execute("UPDATE GW_CLIENT SET PASSWORD = @p1, CLIENT_NAME = @p2, ADDRESS = @p3, TELEPHONE = @p4, REMARK = @p5, AGENT = @p6, PERMISSION_DATA = @p7 WHERE ID = @p0",
                item.Id, item.Password, item.ClientName, item.Address, item.Telephone, item.Remark, item.Agent, item.PermissionData);
        }

        public void Delete(string clientID)
        {
            Execute("DELETE FROM GW_CLIENT WHERE CLIENT_ID = @p0", clientID);
        }

        public string GetWhiteList(string clientID)
        {
            // A missing client and a NULL list both give an empty string.
            return Scalar("SELECT WHITE_LIST FROM GW_CLIENT WHERE CLIENT_ID = @p0", clientID) as string ?? "";
        }

        public string GetBlackList(string clientID)
        {
            return Scalar("SELECT BLACK_LIST FROM GW_CLIENT WHERE CLIENT_ID = @p0", clientID) as string ?? "";
        }

        public void UpdateWhiteList(string clientID, string mobileList)
        {
            Execute("UPDATE GW_CLIENT SET WHITE_LIST = @p1 WHERE CLIENT_ID = @p0", clientID, mobileList);
        }

        public void UpdateBlackList(string clientID, string mobileList)
        {
            Execute("UPDATE GW_CLIENT SET BLACK_LIST = @p1 WHERE CLIENT_ID = @p0", clientID, mobileList);
        }
    }
}
