/*
 * Plain data holder for one system user row. The flag and Is fields are plain ints, and nothing
 * here limits which values they may hold.
 */
using System;

namespace Model
{
    /// <summary>
    /// 系统用户（SYS_USER）
    /// </summary>
    public class SysUser
    {
        public int UserID { get; set; }
        public string Account { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public int EmailFlag { get; set; }
        public int MobileFlag { get; set; }
        public int IsVerification { get; set; }
        public string ClientIp { get; set; }
        public int IsEncryption { get; set; }
        public DateTime CreateTime { get; set; }
    }
}
