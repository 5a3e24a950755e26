using System;

namespace Dao
{
    /// <summary>
    /// 账号（GW_SP）
    /// </summary>
    public class GwSpDao : DaoBase
    {
        /// <summary>
        /// 使用该通道（移动、电信、联通或防钓鱼通道）的账号数
        /// </summary>
        public int GwOpCount(int opID)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM GW_SP WHERE @p0 IN (CM_OPID, CT_OPID, UN_OPID, DEFISHING_OPID)", opID));
        }
    }
}
