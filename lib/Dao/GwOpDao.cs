/*
 * Maintains the channels in GW_OP. Every read selects Columns and maps rows through ToList, which
 * casts int columns directly and so needs them non-NULL. Add and Update both take their parameters
 * from Values, whose array order is the @p0–@p24 order of both statements, so a new column must go
 * in at the same position in all three. CURRENT_RATE, OP_STATUS, OP_ERROR, REMARK and
 * ALARM_SETTING are not written by Add or Update; status and alarm setting have their own update
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Model;

namespace Dao
{
    /// <summary>
    /// 通道（GW_OP）
    /// </summary>
    public class GwOpDao : DaoBase
    {
        private const string Columns = "OP_ID, OP_NAME, THRESHOLD, CURRENT_RATE, CLASS_NAME, ACCESS_CODE, SERVER_IP, SERVER_PORT, SP_ID, PASSWORD, LOCAL_PORT, FEE_SHORT_LENGTH, FEE_LONG_LENGTH, SPLIT_LENGTH, EXT_PARAMS, USER_NAME, PRIORITY, WHITE_SEGMENTS, BLACK_SEGMENTS, UDHI_MODE, MSG_FORMAT, MAX_CONN, CLEAR_FIX_MODE, SPLIT_MODE, PRICE, BLACKPOOL_ID, OP_STATUS, OP_ERROR, REMARK, ALARM_SETTING";

        private static List<GwOp> ToList(DataTable dt)
        {
            List<GwOp> list = new List<GwOp>();
            foreach (DataRow r in dt.Rows)
                list.Add(new GwOp
                {
                    OpID = (int)r["OP_ID"], OpName = r["OP_NAME"] as string, Threshold = (int)r["THRESHOLD"], CurrentRate = (int)r["CURRENT_RATE"],
                    ClassName = r["CLASS_NAME"] as string, AccessCode = r["ACCESS_CODE"] as string, ServerIp = r["SERVER_IP"] as string,
                    ServerPort = (int)r["SERVER_PORT"], SpID = r["SP_ID"] as string, Password = r["PASSWORD"] as string, LocalPort = (int)r["LOCAL_PORT"],
                    FeeShortLength = (int)r["FEE_SHORT_LENGTH"], FeeLongLength = (int)r["FEE_LONG_LENGTH"], SplitLength = (int)r["SPLIT_LENGTH"],
                    ExtParams = r["EXT_PARAMS"] as string, UserName = r["USER_NAME"] as string, Priority = (int)r["PRIORITY"],
                    WhiteSegments = r["WHITE_SEGMENTS"] as string, BlackSegments = r["BLACK_SEGMENTS"] as string, UdhiMode = (int)r["UDHI_MODE"],
                    MsgFormat = (int)r["MSG_FORMAT"], MaxConn = (int)r["MAX_CONN"], ClearFixMode = (int)r["CLEAR_FIX_MODE"], SplitMode = (int)r["SPLIT_MODE"],
                    Price = (int)r["PRICE"], BlackPoolID = (int)r["BLACKPOOL_ID"], OpStatus = (int)r["OP_STATUS"], OpError = (int)r["OP_ERROR"],
                    Remark = r["REMARK"] as string, AlarmSetting = r["ALARM_SETTING"] as string
                });
            return list;
        }

        /// <summary>
        /// 分页查询：opID 为空或 "0" 时不按编号过滤，opName 模糊匹配；stopped 时只列停用的通道，否则 opStatus 大于 0 时只列该状态
        /// </summary>
        private List<GwOp> LoadPage(bool stopped, string opID, string opName, int opStatus, int pageSize, int pageIndex, out int total)
        {
            // With stopped, the status test is the literal value of opSetEnum.disable and @p2 goes
            // unused; otherwise an opStatus of 0 or below lists every status. Example: opID "" or
            // "0" disables the ID filter, while "12" matches OP_ID 12 compared as text.
            string sql = "SELECT " + Columns + " FROM GW_OP WHERE " + (stopped ? "OP_STATUS = " + (int)opSetEnum.disable : "(@p2 <= 0 OR OP_STATUS = @p2)")
                + " AND (@p0 IN ('', '0') OR OP_ID::text = @p0) AND (@p1 = '' OR OP_NAME LIKE '%' || @p1 || '%')";
            // opStatus is bound as @p2 in both variants, though only the non-stopped query refers
            // to it.
            return ToList(QueryPage(sql, "OP_ID", pageSize, pageIndex, out total, opID ?? "", opName ?? "", opStatus));
        }

        public List<GwOp> LoadInfoList(string opID, string opName, int opStatus, int pageSize, int pageIndex, out int total)
        {
            return LoadPage(false, opID, opName, opStatus, pageSize, pageIndex, out total);
        }

        /// <summary>
        /// 已停用的通道列表
        /// </summary>
        public List<GwOp> LoadInfoListStop(string opID, string opName, int opStatus, int pageSize, int pageIndex, out int total)
        {
            // opStatus has no effect here, since the stopped query fixes the status.
            return LoadPage(true, opID, opName, opStatus, pageSize, pageIndex, out total);
        }

        public List<GwOp> LoadInfoList()
        {
            return ToList(Query("SELECT " + Columns + " FROM GW_OP ORDER BY OP_ID"));
        }

        public GwOp GetOP(int opID)
        {
            List<GwOp> list = ToList(Query("SELECT " + Columns + " FROM GW_OP WHERE OP_ID = @p0", opID));
            return list.Count == 0 ? null : list[0];
        }

        /// <summary>
        /// 各通道当前速度：通道编号 → 速度
        /// </summary>
        public Dictionary<int, int> GetOpRateList()
        {
            Dictionary<int, int> rates = new Dictionary<int, int>();
            // Assigning through the indexer keeps the last value if an OP_ID appeared twice,
            // instead of throwing as Add would.
            foreach (DataRow r in Query("SELECT OP_ID, CURRENT_RATE FROM GW_OP ORDER BY OP_ID").Rows)
                rates[(int)r["OP_ID"]] = (int)r["CURRENT_RATE"];
            return rates;
        }

        public string GetAlarmSetting(int opID)
        {
            // Null both when no channel has that ID and when its setting is NULL.
            return Scalar("SELECT ALARM_SETTING FROM GW_OP WHERE OP_ID = @p0", opID) as string;
        }

        public void UpdateAlarmSetting(int opID, string setting)
        {
            Execute("UPDATE GW_OP SET ALARM_SETTING = @p1 WHERE OP_ID = @p0", opID, setting);
        }

        public void UpdateOpStatus(int opID, int status)
        {
            Execute("UPDATE GW_OP SET OP_STATUS = @p1 WHERE OP_ID = @p0", opID, status);
        }

        public void Delete(int opID)
        {
            Execute("DELETE FROM GW_OP WHERE OP_ID = @p0", opID);
        }

        public bool IsIDExists(int opID)
        {
            return Convert.ToInt64(Scalar("SELECT COUNT(*) FROM GW_OP WHERE OP_ID = @p0", opID)) > 0;
        }

        /// <summary>
        /// 名称是否已被其他通道使用
        /// </summary>
        public bool IsNameExists(string opName, int opID)
        {
            // Pass the edited channel's own ID so it can keep its current name.
            return Convert.ToInt64(Scalar("SELECT COUNT(*) FROM GW_OP WHERE OP_NAME = @p0 AND OP_ID <> @p1", opName, opID)) > 0;
        }

        private static object[] Values(GwOp op)
        {
            // Element 0 is OpID, the INSERT's first column and Update's WHERE key; elements 1 to
            // 24 follow the column order of both statements.
            return new object[] { op.OpID, op.OpName, op.Threshold, op.ClassName, op.AccessCode, op.ServerIp, op.ServerPort, op.SpID, op.Password, op.LocalPort,
                op.FeeShortLength, op.FeeLongLength, op.SplitLength, op.ExtParams, op.UserName, op.Priority, op.WhiteSegments, op.BlackSegments,
                op.UdhiMode, op.MsgFormat, op.MaxConn, op.ClearFixMode, op.SplitMode, op.Price, op.BlackPoolID };
        }

        public void Add(GwOp op)
        {
            // OP_ID is supplied by the caller in the insert, not left to the database.
            Execute("INSERT INTO GW_OP (OP_ID, OP_NAME, THRESHOLD, CLASS_NAME, ACCESS_CODE, SERVER_IP, SERVER_PORT, SP_ID, PASSWORD, LOCAL_PORT, FEE_SHORT_LENGTH, FEE_LONG_LENGTH, SPLIT_LENGTH, EXT_PARAMS, USER_NAME, PRIORITY, WHITE_SEGMENTS, BLACK_SEGMENTS, UDHI_MODE, MSG_FORMAT, MAX_CONN, CLEAR_FIX_MODE, SPLIT_MODE, PRICE, BLACKPOOL_ID)"
                + " VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, @p20, @p21, @p22, @p23, @p24)", Values(op));
        }

        public void Update(GwOp op)
        {
            // All 24 editable columns are overwritten from op, so callers must pass a fully loaded
            // GwOp, not just the changed fields.
            Execute("UPDATE GW_OP SET OP_NAME = @p1, THRESHOLD = @p2, CLASS_NAME = @p3, ACCESS_CODE = @p4, SERVER_IP = @p5, SERVER_PORT = @p6, SP_ID = @p7, PASSWORD = @p8, LOCAL_PORT = @p9,"
                + " FEE_SHORT_LENGTH = @p10, FEE_LONG_LENGTH = @p11, SPLIT_LENGTH = @p12, EXT_PARAMS = @p13, USER_NAME = @p14, PRIORITY = @p15, WHITE_SEGMENTS = @p16, BLACK_SEGMENTS = @p17,"
                + " UDHI_MODE = @p18, MSG_FORMAT = @p19, MAX_CONN = @p20, CLEAR_FIX_MODE = @p21, SPLIT_MODE = @p22, PRICE = @p23, BLACKPOOL_ID = @p24 WHERE OP_ID = @p0", Values(op));
        }
    }
}
