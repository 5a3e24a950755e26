/*
 * Stores channel groups, whose members and weights are kept as JSON text in GROUP_DATA. The class
 * lists, fetches, renames and writes groups, checks group names, and uses OpItemCount to look
 * inside the JSON for groups that reference a given channel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Model;

namespace Dao
{
    /// <summary>
    /// 通道组（GW_OP_GROUP），GROUP_DATA 为 [{"opID":…,"weight":…}, …]
    /// </summary>
    public class GwOpGroupDao : DaoBase
    {
        private static List<GwOpGroup> ToList(DataTable dt)
        {
            List<GwOpGroup> list = new List<GwOpGroup>();
            // GROUP_ID is cast directly and must not be null; GROUP_DATA stays as raw JSON text.
            foreach (DataRow r in dt.Rows)
                list.Add(new GwOpGroup { GroupID = (int)r["GROUP_ID"], GroupName = r["GROUP_NAME"] as string, GroupData = r["GROUP_DATA"] as string });
            return list;
        }

        public List<GwOpGroup> GetGroupList()
        {
            return ToList(Query("SELECT GROUP_ID, GROUP_NAME, GROUP_DATA FROM GW_OP_GROUP ORDER BY GROUP_ID"));
        }

        public GwOpGroup GetGroup(int groupID)
        {
            List<GwOpGroup> list = ToList(Query("SELECT GROUP_ID, GROUP_NAME, GROUP_DATA FROM GW_OP_GROUP WHERE GROUP_ID = @p0", groupID));
            return list.Count == 0 ? null : list[0];
        }

        public GwOpGroup GetGroupInfo(int groupID)
        {
            // Returns exactly what GetGroup returns.
            return GetGroup(groupID);
        }

        /// <summary>
        /// 名称是否已被其他通道组使用
        /// </summary>
        public bool IsGroupNameExists(int groupID, string groupName)
        {
            // Excluding groupID lets a group keep its own name when it is edited; a new group can
            // pass 0.
            return Convert.ToInt64(Scalar("SELECT COUNT(*) FROM GW_OP_GROUP WHERE GROUP_NAME = @p0 AND GROUP_ID <> @p1", groupName, groupID)) > 0;
        }

        /// <summary>
        /// 含有该通道的通道组数
        /// </summary>
        public int OpItemCount(int opID)
        {
            // GROUP_DATA is cast to jsonb, so every row must hold valid JSON or the count fails.
            // Each element's opID is compared as text, so both 5 and "5" in the JSON match opID 5.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM GW_OP_GROUP g WHERE EXISTS (SELECT 1 FROM jsonb_array_elements(g.GROUP_DATA::jsonb) e WHERE e->>'opID' = @p0::text)", opID));
        }

        public void Add(string groupName, string groupData)
        {
            Execute("INSERT INTO GW_OP_GROUP (GROUP_NAME, GROUP_DATA) VALUES (@p0, @p1)", groupName, groupData);
        }

        public void Update(int groupID, string groupName, string groupData)
        {
            Execute("UPDATE GW_OP_GROUP SET GROUP_NAME = @p1, GROUP_DATA = @p2 WHERE GROUP_ID = @p0", groupID, groupName, groupData);
        }

        public void Delete(int groupID)
        {
            Execute("DELETE FROM GW_OP_GROUP WHERE GROUP_ID = @p0", groupID);
        }
    }
}
