/*
 * Handles system users and their menu rights. Every user query selects the same Columns list and
 * maps it with Fill. CheckLogin verifies a password through DataHelper and logs the login. The
 * menu methods read, replace or walk the SYS_MENU tree. User lookups return null or false when no
 * row exists rather than throwing.
 */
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
        /// <summary>
        /// Fill reads each of these names, so removing one here makes Fill throw on the missing
        /// column.
        /// </summary>
        private const string Columns = "USER_ID, ACCOUNT, PASSWORD, EMAIL, MOBILE, EMAIL_FLAG, MOBILE_FLAG, IS_VERIFICATION, CLIENT_IP, IS_ENCRYPTION, CREATE_TIME";

        /// <summary>
        /// Writes into the given object instead of creating one, so CheckLogin can fill the
        /// caller's instance. Convert.ToInt32 accepts any numeric column type but throws on NULL in
        /// the flag columns.
        /// </summary>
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
            // Only the first row is used; null means no such account.
            return dt.Rows.Count == 0 ? null : Fill(dt.Rows[0], new SysUser());
        }

        public SysUser GetUserInfo(int userId)
        {
            DataTable dt = Query("SELECT " + Columns + " FROM SYS_USER WHERE USER_ID = @p0", userId);
            return dt.Rows.Count == 0 ? null : Fill(dt.Rows[0], new SysUser());
        }

        /// <summary>
        /// 校验账号密码（IS_ENCRYPTION=2 存加盐散列，1 存 MD5，否则明文），成功时填充 user 并记录登录日志
        /// </summary>
        public bool CheckLogin(string account, string password, SysUser user)
        {
            DataTable dt = Query("SELECT " + Columns + " FROM SYS_USER WHERE ACCOUNT = @p0", account);
            if (dt.Rows.Count == 0) return false;
            // The user is filled before the password check, so after a wrong password the caller's
            // object already holds the account's row.
            Fill(dt.Rows[0], user);
            if (!DataHelper.CheckPassword(password, user.Password, user.IsEncryption))
                return false;
            // The login is logged only after a successful check. Outside an HTTP request
            // HttpContext.Current is null, and an empty IP is stored.
            Execute("INSERT INTO SYS_OPERATION_LOG (USER_ID, USER_NAME, REF_ID, MENU_ID, RAMARK, IP, CREATE_TIME) VALUES (@p0, @p1, 10001, 10001, @p2, @p3, now())",
                user.UserID, user.Account, "用户登录成功", HttpContext.Current == null ? "" : HttpContext.Current.Request.UserHostAddress);
            return true;
        }

        /// <summary>
        /// 原密码相符时更新密码（存加盐散列）
        /// </summary>
        public bool UpdatePassword(int userId, string oldPassword, string newPassword)
        {
            // Returns true only when a row matched both the user ID and the given old password
            // text.
            return Execute("UPDATE SYS_USER SET PASSWORD = @p2, IS_ENCRYPTION = 2 WHERE USER_ID = @p0 AND PASSWORD = @p1", userId, oldPassword, newPassword) > 0;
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

        /// <summary>
        /// 用户分页列表，按编号排序，pageIndex 从 1 开始
        /// </summary>
        public List<SysUser> LoadInfoList(out int total, int pageSize, int pageIndex)
        {
            List<SysUser> list = new List<SysUser>();
            foreach (DataRow row in QueryPage("SELECT " + Columns + " FROM SYS_USER", "USER_ID", pageSize, pageIndex, out total).Rows)
                list.Add(Fill(row, new SysUser()));
            return list;
        }

        public void Add(SysUser user)
        {
            Execute("INSERT INTO SYS_USER (ACCOUNT, PASSWORD, EMAIL, MOBILE, EMAIL_FLAG, MOBILE_FLAG, IS_VERIFICATION, CLIENT_IP, IS_ENCRYPTION, CREATE_TIME) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                user.Account, user.Password, user.Email, user.Mobile, user.EmailFlag, user.MobileFlag, user.IsVerification, user.ClientIp, user.IsEncryption, user.CreateTime);
        }

        /// <summary>
        /// 修改用户（创建时间不变）
        /// </summary>
        public void Update(SysUser user)
        {
            Execute("UPDATE SYS_USER SET ACCOUNT = @p1, PASSWORD = @p2, EMAIL = @p3, MOBILE = @p4, EMAIL_FLAG = @p5, MOBILE_FLAG = @p6, IS_VERIFICATION = @p7, CLIENT_IP = @p8, IS_ENCRYPTION = @p9 WHERE USER_ID = @p0",
                user.UserID, user.Account, user.Password, user.Email, user.Mobile, user.EmailFlag, user.MobileFlag, user.IsVerification, user.ClientIp, user.IsEncryption);
        }

        /// <summary>
        /// 删除用户（其权限随之删除）
        /// </summary>
        public void Delete(int userId)
        {
            Execute("DELETE FROM SYS_USER WHERE USER_ID = @p0", userId);
        }

        public bool Exists(string account)
        {
            // Scalar yields null when no row matches, hence the null test.
            return Scalar("SELECT 1 FROM SYS_USER WHERE ACCOUNT = @p0", account) != null;
        }

        /// <summary>
        /// 用户的权限改为恰好这些菜单编号
        /// </summary>
        public void UpdatePermission(int userId, string[] menuIDs)
        {
            // Old rights are deleted and new ones inserted in one command. DISTINCT drops repeated
            // IDs, and an empty array leaves the user with no rights. int.Parse throws on a
            // non-numeric ID before anything is sent.
            Execute("DELETE FROM SYS_USER_MENU WHERE USER_ID = @p0; INSERT INTO SYS_USER_MENU (USER_ID, MENU_ID) SELECT DISTINCT @p0, unnest(@p1)",
                userId, Array.ConvertAll(menuIDs, int.Parse));
        }

        /// <summary>
        /// 按编号取菜单；没有该菜单时名称为空串
        /// </summary>
        public SysMenu GetMenu(int menuId)
        {
            // A missing menu or a NULL name gives an empty name, not null.
            return new SysMenu { MenuID = menuId, MenuName = Scalar("SELECT MENU_NAME FROM SYS_MENU WHERE MENU_ID = @p0", menuId) as string ?? "" };
        }

        /// <summary>
        /// parentId 之下 levels 层内的菜单，按编号排序
        /// </summary>
        public List<SysMenu> LoadSysMenuList(int parentId, int levels)
        {
            List<SysMenu> list = new List<SysMenu>();
            // The anchor takes direct children as level 1, and each recursion adds a level while
            // LV < levels. So levels 2 returns children and grandchildren, and levels 0 or 1 still
            // returns the direct children.
            foreach (DataRow row in Query("WITH RECURSIVE m AS (SELECT MENU_ID, MENU_NAME, 1 AS LV FROM SYS_MENU WHERE PARENT_ID = @p0"
                + " UNION ALL SELECT s.MENU_ID, s.MENU_NAME, m.LV + 1 FROM SYS_MENU s JOIN m ON s.PARENT_ID = m.MENU_ID WHERE m.LV < @p1)"
                + " SELECT MENU_ID, MENU_NAME FROM m ORDER BY MENU_ID", parentId, levels).Rows)
                list.Add(new SysMenu { MenuID = Convert.ToInt32(row["MENU_ID"]), MenuName = row["MENU_NAME"] as string });
            return list;
        }
    }
}
