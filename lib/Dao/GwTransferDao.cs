/*
 * Manages ported mobile numbers in GW_TRANSFER through a paged substring search, an exact-match
 * existence check, an insert and a delete by ID.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Dao
{
    /// <summary>
    /// 终端转移号码（GW_TRANSFER）
    /// </summary>
    public class GwTransferDao : DaoBase
    {
        /// <summary>
        /// 分页列表，mobile 模糊匹配
        /// </summary>
        public List<Model.GwTransfer> LoadInfoList(string mobile, out int total, int pageIndex, int pageSize)
        {
            List<Model.GwTransfer> list = new List<Model.GwTransfer>();
            // The number is placed between % signs for a substring match. A null number becomes
            // empty, which matches every row. Rows are paged in ID order.
            foreach (DataRow r in QueryPage("SELECT ID, MOBILE, OPERATOR FROM GW_TRANSFER WHERE MOBILE LIKE '%' || @p0 || '%'", "ID", pageSize, pageIndex, out total, mobile ?? "").Rows)
                list.Add(new Model.GwTransfer { Id = (int)r["ID"], Mobile = r["MOBILE"] as string, Operator = r["OPERATOR"] as string });
            return list;
        }

        public bool IsMobileExists(string mobile)
        {
            // Convert.ToInt64 accepts the count whatever integer type the provider returns.
            return Convert.ToInt64(Scalar("SELECT COUNT(*) FROM GW_TRANSFER WHERE MOBILE = @p0", mobile)) > 0;
        }

        public void Add(Model.GwTransfer transfer)
        {
            Execute("INSERT INTO GW_TRANSFER (MOBILE, OPERATOR) VALUES (@p0, @p1)", transfer.Mobile, transfer.Operator);
        }

        public void Delete(int id)
        {
            Execute("DELETE FROM GW_TRANSFER WHERE ID = @p0", id);
        }
    }
}
