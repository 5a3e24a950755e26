/*
 * Persists diversion rules and their items. Rules are listed or fetched by id, and items are read
 * in ITEM_ID order through DataRowReader. UpdateInfo saves a rule and then rewrites its whole item
 * set. The lookup methods take rule ids as strings and compare them as text in SQL, while saving
 * uses the integer id. UpdateInfo does no name check of its own; Exists is a separate query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Common;

namespace Dao
{
    /// <summary>
    /// 导流规则（GW_DIVERTER）与规则项（GW_DIVERTER_ITEM）
    /// </summary>
    public class GwDiverterDao : DaoBase
    {
        private static List<GwDiverter> ToList(DataTable dt)
        {
            List<GwDiverter> list = new List<GwDiverter>();
            foreach (DataRow r in dt.Rows)
                list.Add(new GwDiverter { DiverterID = (int)r["DIVERTER_ID"], DiverterName = r["DIVERTER_NAME"] as string, Content = r["CONTENT"] as string });
            return list;
        }

        public List<GwDiverter> LoadList()
        {
            return ToList(Query("SELECT DIVERTER_ID, DIVERTER_NAME, CONTENT FROM GW_DIVERTER ORDER BY DIVERTER_ID"));
        }

        public GwDiverter GetEntity(string diverterID)
        {
            // Comparing DIVERTER_ID::text means a non-numeric or null id matches nothing instead
            // of raising a cast error.
            List<GwDiverter> list = ToList(Query("SELECT DIVERTER_ID, DIVERTER_NAME, CONTENT FROM GW_DIVERTER WHERE DIVERTER_ID::text = @p0", diverterID ?? ""));
            return list.Count == 0 ? null : list[0];
        }

        /// <summary>
        /// 规则的完整规则项（含关键字、号段、省份），空值读作空串
        /// </summary>
        public List<GwDiverterItem> LoadItemList(string diverterID)
        {
            List<GwDiverterItem> list = new List<GwDiverterItem>();
            // SELECT * is read by column name, so extra columns are ignored, but a missing column
            // named below makes DataRowReader throw.
            foreach (DataRow row in Query("SELECT * FROM GW_DIVERTER_ITEM WHERE DIVERTER_ID::text = @p0 ORDER BY ITEM_ID", diverterID ?? "").Rows)
            {
                DataRowReader r = new DataRowReader(row);
                list.Add(new GwDiverterItem
                {
                    Mode = r.GetInt("MODE"), Keywords = r.GetString("KEYWORDS"), SmMinLength = r.GetInt("SM_MIN_LENGTH"), SmMaxLength = r.GetInt("SM_MAX_LENGTH"),
                    Segments = r.GetString("SEGMENTS"), Province = r.GetString("PROVINCE"), ExtNoMode = r.GetInt("EXT_NO_MODE"),
                    CMOPID = r.GetInt("CM_OPID"), CUOPID = r.GetInt("CU_OPID"), CTOPID = r.GetInt("CT_OPID"),
                    CMExtNo = r.GetString("CM_EXT_NO"), CUExtNo = r.GetString("CU_EXT_NO"), CTExtNo = r.GetString("CT_EXT_NO"),
                    CMExtParams = r.GetString("CM_EXT_PARAMS"), CUExtParams = r.GetString("CU_EXT_PARAMS"), CTExtParams = r.GetString("CT_EXT_PARAMS")
                });
            }
            return list;
        }

        /// <summary>
        /// 名称是否已被其他规则使用
        /// </summary>
        public bool Exists(int diverterID, string diverterName)
        {
            // Excluding diverterID lets the rule being edited keep its own name without a
            // conflict. A new rule passes 0, so it is compared with every row whose id is not 0.
            return Convert.ToInt64(Scalar("SELECT COUNT(*) FROM GW_DIVERTER WHERE DIVERTER_NAME = @p0 AND DIVERTER_ID <> @p1", diverterName, diverterID)) > 0;
        }

        /// <summary>
        /// 保存规则（DiverterID 为 0 时新建）并以 items 替换其规则项
        /// </summary>
        public void UpdateInfo(GwDiverter model, List<GwDiverterItem> items)
        {
            // RETURNING gives back the generated id of a new rule, and the id is written into
            // model. This lets the item inserts below, and the caller, use it.
            if (model.DiverterID == 0)
                model.DiverterID = Convert.ToInt32(Scalar("INSERT INTO GW_DIVERTER (DIVERTER_NAME, CONTENT) VALUES (@p0, @p1) RETURNING DIVERTER_ID", model.DiverterName, model.Content));
            else
                Execute("UPDATE GW_DIVERTER SET DIVERTER_NAME = @p1, CONTENT = @p2 WHERE DIVERTER_ID = @p0", model.DiverterID, model.DiverterName, model.Content);
            // Items are replaced wholesale: all old items are deleted, then the given list is
            // inserted in order. An empty list leaves the rule with no items.
            Execute("DELETE FROM GW_DIVERTER_ITEM WHERE DIVERTER_ID = @p0", model.DiverterID);
            // Parameter order follows the column list exactly: @p0 is the rule id, followed by the
            // sixteen item fields.
            foreach (GwDiverterItem i in items)
                Execute("INSERT INTO GW_DIVERTER_ITEM (DIVERTER_ID, MODE, KEYWORDS, SM_MIN_LENGTH, SM_MAX_LENGTH, SEGMENTS, PROVINCE, EXT_NO_MODE, CM_OPID, CU_OPID, CT_OPID,"
                    + " CM_EXT_NO, CU_EXT_NO, CT_EXT_NO, CM_EXT_PARAMS, CU_EXT_PARAMS, CT_EXT_PARAMS) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16)",
                    model.DiverterID, i.Mode, i.Keywords, i.SmMinLength, i.SmMaxLength, i.Segments, i.Province, i.ExtNoMode, i.CMOPID, i.CUOPID, i.CTOPID,
                    i.CMExtNo, i.CUExtNo, i.CTExtNo, i.CMExtParams, i.CUExtParams, i.CTExtParams);
        }

        /// <summary>
        /// 删除规则及其规则项
        /// </summary>
        public void Delete(string diverterID)
        {
            // The id is compared as text, the same way GetEntity and LoadItemList take it.
            Execute("DELETE FROM GW_DIVERTER WHERE DIVERTER_ID::text = @p0", diverterID);
        }
    }
}
