using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Common;
using Model;

namespace Dao
{
    /// <summary>
    /// 系统用户（SYS_USER）与其菜单权限（SYS_USER_MENU）
    /// </summary>
    public class UserDao : DaoBase
    {
        private const string Columns = "USER_ID, ACCOUNT, PASSWORD, EMAIL, MOBILE, EMAIL_FLAG, MOBILE_FLAG, IS_VERIFICATION, CLIENT_IP, IS_ENCRYPTION, CREATE_TIME";

        private static SysUser Fill(DataRow row, SysUser user)
        {
            user.UserID = Convert.ToInt32(row["USER_ID"]);
            user.Account = row["ACCOUNT"] as string;
            user.Password = row["PASSWORD"] as string;
            user.Email = row["EMAIL"] as string;
            user.Mobile = row["MOBILE"] as string;
            user.EmailFlag = Convert.ToInt32(row["EMAIL_FLAG"]);
            user.MobileFlag = Convert.ToInt32(row["MOBILE_FLAG"]);
            user.IsVerification = Convert.ToInt32(row["IS_VERIFICATION"]);
            user.ClientIp = row["CLIENT_IP"] as string;
            user.IsEncryption = Convert.ToInt32(row["IS_ENCRYPTION"]);
            user.CreateTime = Convert.ToDateTime(row["CREATE_TIME"]);
            return user;
        }

        public SysUser GetUser(string account)
        {
            DataTable dt = Query("SELECT " + Columns + " FROM SYS_USER WHERE ACCOUNT = @p0", account);
            return dt.Rows.Count == 0 ? null : Fill(dt.Rows[0], new SysUser());
        }

        public SysUser GetUserInfo(int userId)
        {
            DataTable dt = Query("SELECT " + Columns + " FROM SYS_USER WHERE USER_ID = @p0", userId);
            return dt.Rows.Count == 0 ? null : Fill(dt.Rows[0], new SysUser());
        }

        /// <summary>
        /// 校验账号密码（IS_ENCRYPTION=1 存 MD5，否则明文），成功时填充 user 并记录登录日志
        /// </summary>
        public bool CheckLogin(string account, string password, SysUser user)
        {
            DataTable dt = Query("SELECT " + Columns + " FROM SYS_USER WHERE ACCOUNT = @p0", account);
            if (dt.Rows.Count == 0) return false;
            Fill(dt.Rows[0], user);
            if (user.Password != (user.IsEncryption == 1 ? DataHelper.MD5Hex(password) : password))
                return false;
            Execute("INSERT INTO SYS_OPERATION_LOG (USER_ID, USER_NAME, REF_ID, MENU_ID, RAMARK, IP, CREATE_TIME) VALUES (@p0, @p1, 10001, 10001, @p2, @p3, now())",
                user.UserID, user.Account, "用户登录成功", HttpContext.Current == null ? "" : HttpContext.Current.Request.UserHostAddress);
            return true;
        }

        /// <summary>
        /// 原密码相符时更新密码（存 MD5）
        /// </summary>
        public bool UpdatePassword(int userId, string oldPassword, string newPassword)
        {
            return Execute("UPDATE SYS_USER SET PASSWORD = @p2, IS_ENCRYPTION = 1 WHERE USER_ID = @p0 AND PASSWORD = @p1", userId, oldPassword, newPassword) > 0;
        }

        /// <summary>
        /// 用户持有的菜单权限：菜单编号 → 菜单名称
        /// </summary>
        public Dictionary<string, string> LoadUserMenuList(int userId)
        {
            Dictionary<string, string> menus = new Dictionary<string, string>();
            foreach (DataRow row in Query("SELECT m.MENU_ID, m.MENU_NAME FROM SYS_USER_MENU u JOIN SYS_MENU m ON m.MENU_ID = u.MENU_ID WHERE u.USER_ID = @p0 ORDER BY m.MENU_ID", userId).Rows)
                menus[row["MENU_ID"].ToString()] = row["MENU_NAME"] as string;
            return menus;
        }
    }
}
