/*
 * Pages resend-queue entries joined to their reports, limited to reports submitted on one calendar
 * day, newest queue entry first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Model;

namespace Dao
{
    /// <summary>
    /// 重推队列（GW_RM_RESEND）中等待网关重新推送的报告
    /// </summary>
    public class GwRmResendDao : DaoBase
    {
        /// <summary>
        /// 报告提交日期为 queryDate 的重推记录，分页
        /// </summary>
        public List<GwRm> LoadGwRmResendList(string queryDate, out int totalCount, int pageSize, int pageIndex)
        {
            // .Date drops any time part, so the window runs from midnight to the next midnight,
            // exclusive.
            DateTime day = DateTime.Parse(queryDate).Date;
            List<GwRm> list = new List<GwRm>();
            foreach (DataRow row in QueryPage("SELECT r.*, q.RESEND_ID FROM GW_RM_RESEND q JOIN GW_RM r ON r.RM_ID = q.RM_ID WHERE r.SUBMIT_TIME >= @p0 AND r.SUBMIT_TIME < @p1",
                "RESEND_ID DESC", pageSize, pageIndex, out totalCount, day, day.AddDays(1)).Rows)
                list.Add(GwRmDao.Fill(row));
            return list;
        }
    }
}
