/*
 * Data access for accounts. One shared column list drives reads, inserts and updates, and ToList
 * maps rows into GwSp through DataRowReader. Other queries cover signatures, content patterns,
 * channel usage counts and the next numeric access code. Columns and Values must list the same
 * fields in the same order, because Add and Update bind parameters purely by position. BALANCE is
 * read but never written here, and Delete removes an account's pattern row before the account row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Common;
using Model;

namespace Dao
{
    /// <summary>
    /// 账号（GW_SP），其免审内容（GW_SP_CTPATTERN）与签名
    /// </summary>
    public class GwSpDao : DaoBase
    {
        private const string Columns = "SP_ID, AP_ID, COMBINATION_MODE, CLIENT_ID, STRATEGY_ID, CHANNEL_TYPE, PASSWORD, CLIENT_IP, CLIENT_PORT, ACCESS_CODE, PRIORITY, PRICE, CHARGE_TYPE,"
            + " THRESHOLD, MAX_CONN_COUNT, REMARK, TIME_PERMITTING, DEFISHING_TIMEOUT, DEFISHING_THRESHOLD, REJECT_IF_FORBIDDEN, REJECT_IF_NO_SIGNATURE, REFUND_IF_UNDELIVERED,"
            + " SIGNATURE_MODE, SIGNATURES, AUDITING_MODE, DEDUCT_PERCENT, CM_OPID, CT_OPID, UN_OPID, DEFISHING_OPID, ROUTER_TYPE, CM_GROUP_ID, CU_GROUP_ID, CT_GROUP_ID,"
            + " CM_EXT_PARAMS, CU_EXT_PARAMS, CT_EXT_PARAMS, STATUS, ACCESS_CODE_MODE, EXTNO_EXTENSION_MODE, FEE_SHORT_LENGTH, FEE_LONG_LENGTH, BLACK_MODE, MCPM, MC_EXPRESSION,"
            + " DIVERTER_ID, FORCE_SIGN_FLAG, FORCE_SIGN, VER_CODE_MODE, PROVINCIAL_NETWORK_MODE, BALANCE_THRESHOLD, ALARM_MOBILE";

        /// <summary>
        /// BALANCE is added only for reads; keeping it out of Columns keeps it out of every insert
        /// and update.
        /// </summary>
        private const string Select = "SELECT " + Columns + ", BALANCE FROM GW_SP";

        private static List<GwSp> ToList(DataTable dt)
        {
            List<GwSp> list = new List<GwSp>();
            foreach (DataRow row in dt.Rows)
            {
                DataRowReader r = new DataRowReader(row);
                // COMBINATION_MODE is the only field that stays null on DBNull. BALANCE goes
                // through Convert.ToInt64 and throws on DBNull. Every other field falls back to 0
                // or an empty string.
                list.Add(new GwSp
                {
                    SpID = r.GetString("SP_ID"), ApID = r.GetInt("AP_ID"), CombinationMode = row.IsNull("COMBINATION_MODE") ? (int?)null : r.GetInt("COMBINATION_MODE"),
                    ClientID = r.GetString("CLIENT_ID"), StrategyID = r.GetInt("STRATEGY_ID"), ChannelType = r.GetString("CHANNEL_TYPE"), Password = r.GetString("PASSWORD"),
                    ClientIp = r.GetString("CLIENT_IP"), ClientPort = r.GetInt("CLIENT_PORT"), AccessCode = r.GetString("ACCESS_CODE"), Priority = r.GetInt("PRIORITY"),
                    Price = r.GetInt("PRICE"), ChargeType = r.GetInt("CHARGE_TYPE"), Balance = Convert.ToInt64(row["BALANCE"]), Threshold = r.GetInt("THRESHOLD"),
                    MaxConnCount = r.GetInt("MAX_CONN_COUNT"), Remark = r.GetString("REMARK"), TimePermitting = r.GetString("TIME_PERMITTING"),
                    DefishingTimeout = r.GetInt("DEFISHING_TIMEOUT"), DefishingThreshold = r.GetInt("DEFISHING_THRESHOLD"), RejectIfForbidden = r.GetInt("REJECT_IF_FORBIDDEN"),
                    RejectIfNoSignature = r.GetInt("REJECT_IF_NO_SIGNATURE"), RefundIfUndelivered = r.GetInt("REFUND_IF_UNDELIVERED"), SignatureMode = r.GetInt("SIGNATURE_MODE"),
                    Signatures = r.GetString("SIGNATURES"), AuditingMode = r.GetInt("AUDITING_MODE"), DeductPercent = r.GetInt("DEDUCT_PERCENT"),
                    CMOPID = r.GetInt("CM_OPID"), CTOPID = r.GetInt("CT_OPID"), UNOPID = r.GetInt("UN_OPID"), DefishingOPID = r.GetInt("DEFISHING_OPID"),
                    RouterType = r.GetInt("ROUTER_TYPE"), CMGroupID = r.GetInt("CM_GROUP_ID"), CUGroupID = r.GetInt("CU_GROUP_ID"), CTGroupID = r.GetInt("CT_GROUP_ID"),
                    CMextparms = r.GetString("CM_EXT_PARAMS"), CUextparams = r.GetString("CU_EXT_PARAMS"), CTextparams = r.GetString("CT_EXT_PARAMS"),
                    Status = r.GetInt("STATUS"), AccessCodeMode = r.GetInt("ACCESS_CODE_MODE"), ExtnoExtensionMode = r.GetInt("EXTNO_EXTENSION_MODE"),
                    FeeShortLength = r.GetInt("FEE_SHORT_LENGTH"), FeeLongLength = r.GetInt("FEE_LONG_LENGTH"), BlackMode = r.GetInt("BLACK_MODE"), MCPM = r.GetInt("MCPM"),
                    McExpression = r.GetString("MC_EXPRESSION"), DiverterID = r.GetInt("DIVERTER_ID"), ForceSignFlag = r.GetInt("FORCE_SIGN_FLAG"),
                    ForceSign = r.GetString("FORCE_SIGN"), VerCodeMode = r.GetInt("VER_CODE_MODE"), ProvincialNetworkMode = r.GetInt("PROVINCIAL_NETWORK_MODE"),
                    BalanceThreshold = r.GetInt("BALANCE_THRESHOLD"), AlarmMobile = r.GetString("ALARM_MOBILE")
                });
            }
            return list;
        }

        /// <summary>
        /// 使用该通道（移动、电信、联通或防钓鱼通道）的账号数
        /// </summary>
        public int GwOpCount(int opID)
        {
            // One query checks all four channel columns, and an account that uses the channel in
            // several of them is still counted once.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM GW_SP WHERE @p0 IN (CM_OPID, CT_OPID, UN_OPID, DEFISHING_OPID)", opID));
        }

        /// <summary>
        /// 客户名下的账号数
        /// </summary>
        public int ClientCount(string clientID)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM GW_SP WHERE CLIENT_ID = @p0", clientID));
        }

        public GwSp Get(string spID)
        {
            // Null when no row has this SP_ID.
            List<GwSp> list = ToList(Query(Select + " WHERE SP_ID = @p0", spID));
            return list.Count == 0 ? null : list[0];
        }

        public bool IsSpIDExists(string spID)
        {
            return Convert.ToInt64(Scalar("SELECT COUNT(*) FROM GW_SP WHERE SP_ID = @p0", spID)) > 0;
        }

        /// <summary>
        /// 客户的账号（clientID 为空时所有账号）
        /// </summary>
        public List<GwSp> LoadSpList(string clientID)
        {
            // A null clientID becomes an empty string, which the SQL treats as no filter, so every
            // account is listed in SP_ID order.
            return ToList(Query(Select + " WHERE (@p0 = '' OR CLIENT_ID = @p0) ORDER BY SP_ID", clientID ?? ""));
        }

        /// <summary>
        /// 按账号、接入点、客户过滤（空串不过滤）
        /// </summary>
        public List<GwSp> LoadInfoList(string spID, string apID, string clientID)
        {
            // apID is compared as text, and both '' and '0' mean any access point. Unlike the
            // paged overload, spID must match exactly here.
            return ToList(Query(Select + " WHERE (@p0 = '' OR SP_ID = @p0) AND (@p1 IN ('', '0') OR AP_ID::text = @p1) AND (@p2 = '' OR CLIENT_ID = @p2) ORDER BY SP_ID",
                spID ?? "", apID ?? "", clientID ?? ""));
        }

        /// <summary>
        /// 分页查询：账号模糊；apID "0"、clientID 空串、routerType 0、chargeType 0 不过滤；
        /// opID 为点路由的通道或组路由的通道组
        /// </summary>
        public List<GwSp> LoadInfoList(string spID, string apID, string clientID, int routerType, string opID, int chargeType, int pageIndex, int pageSize, out int total)
        {
            // Each condition turns itself off on an empty or non-positive argument. When opID is
            // set, an account with ROUTER_TYPE 1 matches on its three carrier channels and one
            // with ROUTER_TYPE 3 on its three group ids; any other router type is excluded. For
            // example, opID "7" matches a type-1 account whose CT_OPID is 7. Parameter numbers
            // follow the argument order below, so @p4 is opID and @p5 is chargeType.
            string sql = Select + " WHERE (@p0 = '' OR SP_ID LIKE '%' || @p0 || '%') AND (@p1 IN ('', '0') OR AP_ID::text = @p1) AND (@p2 = '' OR CLIENT_ID = @p2)"
                + " AND (@p3 <= 0 OR ROUTER_TYPE = @p3) AND (@p5 <= 0 OR CHARGE_TYPE = @p5)"
                + " AND (@p4 = '' OR (ROUTER_TYPE = 1 AND @p4 IN (CM_OPID::text, CT_OPID::text, UN_OPID::text))"
                + " OR (ROUTER_TYPE = 3 AND @p4 IN (CM_GROUP_ID::text, CU_GROUP_ID::text, CT_GROUP_ID::text)))";
            // QueryPage takes pageSize before pageIndex, the reverse of this method's parameters,
            // and sorts by SP_ID.
            return ToList(QueryPage(sql, "SP_ID", pageSize, pageIndex, out total, spID ?? "", apID ?? "", clientID ?? "", routerType, opID ?? "", chargeType));
        }

        /// <summary>
        /// 下一个扩展号：已用的数字扩展号中最大者加一
        /// </summary>
        public string GetNextAccessCode()
        {
            // Only access codes of 1 to 18 digits count, which keeps the bigint cast from failing.
            // With none, the result is 1001; with codes 1005 and 88, it is 1006. Scalar's result
            // is converted to a string.
            return Convert.ToString(Scalar("SELECT COALESCE(MAX(ACCESS_CODE::bigint), 1000) + 1 FROM GW_SP WHERE ACCESS_CODE ~ '^[0-9]{1,18}$'"));
        }

        private static object[] Values(GwSp sp)
        {
            // Exactly 52 values, in the order of Columns. SpID must stay first, because Update
            // binds it as @p0.
            return new object[] { sp.SpID, sp.ApID, sp.CombinationMode, sp.ClientID, sp.StrategyID, sp.ChannelType, sp.Password, sp.ClientIp, sp.ClientPort, sp.AccessCode,
                sp.Priority, sp.Price, sp.ChargeType, sp.Threshold, sp.MaxConnCount, sp.Remark, sp.TimePermitting, sp.DefishingTimeout, sp.DefishingThreshold,
                sp.RejectIfForbidden, sp.RejectIfNoSignature, sp.RefundIfUndelivered, sp.SignatureMode, sp.Signatures, sp.AuditingMode, sp.DeductPercent,
                sp.CMOPID, sp.CTOPID, sp.UNOPID, sp.DefishingOPID, sp.RouterType, sp.CMGroupID, sp.CUGroupID, sp.CTGroupID, sp.CMextparms, sp.CUextparams,
                sp.CTextparams, sp.Status, sp.AccessCodeMode, sp.ExtnoExtensionMode, sp.FeeShortLength, sp.FeeLongLength, sp.BlackMode, sp.MCPM, sp.McExpression,
                sp.DiverterID, sp.ForceSignFlag, sp.ForceSign, sp.VerCodeMode, sp.ProvincialNetworkMode, sp.BalanceThreshold, sp.AlarmMobile };
        }

        private static string Parameters(int count, int from)
        {
            string[] names = new string[count];
            // Builds a comma-separated list of placeholders; for example, Parameters(3, 0) gives
            // "@p0, @p1, @p2".
            for (int i = 0; i < count; i++) names[i] = "@p" + (from + i);
            return string.Join(", ", names);
        }

        /// <summary>
        /// 新账号，余额为 0
        /// </summary>
        public void Add(GwSp sp)
        {
            // Placeholders run from @p0 to @p51, one for each value. BALANCE is not in the insert
            // list.
            Execute("INSERT INTO GW_SP (" + Columns + ") VALUES (" + Parameters(Values(sp).Length, 0) + ")", Values(sp));
        }

        /// <summary>
        /// 修改账号（余额只由网关改变）
        /// </summary>
        public void Update(GwSp sp)
        {
            // Splitting Columns on commas gives 52 names with surrounding spaces, hence the Trim.
            // Entry 0 is SP_ID, which is skipped and becomes the WHERE key, so SP_ID cannot be
            // changed here. Entry i is set from @pi, for example AP_ID = @p1 and ALARM_MOBILE =
            // @p51.
            string[] columns = Columns.Split(',');
            string[] sets = new string[columns.Length - 1];
            for (int i = 1; i < columns.Length; i++) sets[i - 1] = columns[i].Trim() + " = @p" + i;
            Execute("UPDATE GW_SP SET " + string.Join(", ", sets) + " WHERE SP_ID = @p0", Values(sp));
        }

        public void Delete(string spID)
        {
            // The pattern row is removed before the account row, so no pattern is left for the
            // deleted SP_ID.
            Execute("DELETE FROM GW_SP_CTPATTERN WHERE SP_ID = @p0", spID);
            Execute("DELETE FROM GW_SP WHERE SP_ID = @p0", spID);
        }

        public bool UpdateSpStatus(string spID, int status)
        {
            // True when at least one row was updated; false for an unknown spID.
            return Execute("UPDATE GW_SP SET STATUS = @p1 WHERE SP_ID = @p0", spID, status) > 0;
        }

        /// <summary>
        /// 修改账号的通道（点路由）与通道组（组路由）
        /// </summary>
        public void UpdateSingleOP(string spID, int cmOpID, int ctOpID, int unOpID, int cmGroupID, int cuGroupID, int ctGroupID)
        {
            // All six routing fields are set at once, whatever ROUTER_TYPE the account has. Pass
            // the current value for any field that should not change.
            Execute("UPDATE GW_SP SET CM_OPID = @p1, CT_OPID = @p2, UN_OPID = @p3, CM_GROUP_ID = @p4, CU_GROUP_ID = @p5, CT_GROUP_ID = @p6 WHERE SP_ID = @p0",
                spID, cmOpID, ctOpID, unOpID, cmGroupID, cuGroupID, ctGroupID);
        }

        public SpSignatureInfo GetSignature(string spID)
        {
            DataTable dt = Query("SELECT SP_ID, CLIENT_ID, SIGNATURE_MODE, SIGNATURES FROM GW_SP WHERE SP_ID = @p0", spID);
            // Null when spID is unknown; mode and signatures read as 0 and an empty string when
            // null.
            return dt.Rows.Count == 0 ? null : ToSignature(dt.Rows[0]);
        }

        private static SpSignatureInfo ToSignature(DataRow row)
        {
            DataRowReader r = new DataRowReader(row);
            return new SpSignatureInfo { SpID = r.GetString("SP_ID"), ClientID = r.GetString("CLIENT_ID"), SignatureMode = r.GetInt("SIGNATURE_MODE"), Signatures = r.GetString("SIGNATURES") };
        }

        /// <summary>
        /// 各账号的签名设置，按客户、账号过滤（空串不过滤）
        /// </summary>
        public List<SpSignatureInfo> GetSignatureInfoList(string clientID, string spID, out int total, int pageIndex, int pageSize)
        {
            List<SpSignatureInfo> list = new List<SpSignatureInfo>();
            // Both filters are exact matches and are turned off by empty or null arguments; rows
            // come in SP_ID order.
            foreach (DataRow row in QueryPage("SELECT SP_ID, CLIENT_ID, SIGNATURE_MODE, SIGNATURES FROM GW_SP WHERE (@p0 = '' OR CLIENT_ID = @p0) AND (@p1 = '' OR SP_ID = @p1)",
                "SP_ID", pageSize, pageIndex, out total, clientID ?? "", spID ?? "").Rows)
                list.Add(ToSignature(row));
            return list;
        }

        public void UpdateSignature(SpSignatureInfo info)
        {
            // Only the signature mode and list change, with SP_ID as the key.
            Execute("UPDATE GW_SP SET SIGNATURE_MODE = @p1, SIGNATURES = @p2 WHERE SP_ID = @p0", info.SpID, info.SignatureMode, info.Signatures);
        }

        private static List<SpCTPatternInfo> ToPatternList(DataTable dt)
        {
            List<SpCTPatternInfo> list = new List<SpCTPatternInfo>();
            foreach (DataRow row in dt.Rows)
            {
                DataRowReader r = new DataRowReader(row);
                list.Add(new SpCTPatternInfo { SpID = r.GetString("SP_ID"), Enabled = r.GetInt("ENABLED"), Pattern = r.GetString("PATTERN") });
            }
            return list;
        }

        /// <summary>
        /// 账号的免审内容，没有时为 null
        /// </summary>
        public SpCTPatternInfo GetPattern(string spID)
        {
            List<SpCTPatternInfo> list = ToPatternList(Query("SELECT SP_ID, ENABLED, PATTERN FROM GW_SP_CTPATTERN WHERE SP_ID = @p0", spID));
            // Null when the account has no pattern row. ON CONFLICT (SP_ID) in UpdatePattern
            // requires SP_ID to be unique in this table, so at most one row matches.
            return list.Count == 0 ? null : list[0];
        }

        public List<SpCTPatternInfo> GetPatternList()
        {
            return ToPatternList(Query("SELECT SP_ID, ENABLED, PATTERN FROM GW_SP_CTPATTERN ORDER BY SP_ID"));
        }

        /// <summary>
        /// 保存账号的免审内容（没有时新建）
        /// </summary>
        public void UpdatePattern(string spID, int enabled, string pattern, string operatorID)
        {
            // Upsert: a missing row is inserted and an existing one is overwritten, both stamped
            // with the database's now() and the operator. Calling it twice with the same values
            // only refreshes UPDATE_TIME.
            Execute("INSERT INTO GW_SP_CTPATTERN (SP_ID, ENABLED, PATTERN, OPERATOR_ID, UPDATE_TIME) VALUES (@p0, @p1, @p2, @p3, now())"
                + " ON CONFLICT (SP_ID) DO UPDATE SET ENABLED = @p1, PATTERN = @p2, OPERATOR_ID = @p3, UPDATE_TIME = now()", spID, enabled, pattern, operatorID);
        }

        public void UpdatePattern(SpCTPatternInfo info, string operatorID)
        {
            // Forwards the info fields, with info.SpID selecting the row.
            UpdatePattern(info.SpID, info.Enabled, info.Pattern, operatorID);
        }
    }
}
