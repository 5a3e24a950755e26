/*
 * Exercises the user handler end to end as a logged-in client: each test posts action fields,
 * passes whether success is expected, and checks the returned JSON or refusal text. Database rows
 * are read directly through Site.Scalar to get IDs and stored passwords that the handler does not
 * return. Accounts get a random suffix from Site.Uid, so repeated runs do not meet the
 * duplicate-account check.
 */
using System;
using System.Linq;
using System.Text.Json;
using Xunit;

public class SysUserTests
{
    const string H = "SysUserHandler.ashx";

    /// <summary>
    /// Creates a user through saveUser, then reads its USER_ID back from the table, since the save
    /// response is not used for the ID.
    /// </summary>
    static int Add(Client admin, string account)
    {
        admin.Expect(true, H, "action", "saveUser", "account", account, "password", "first123");
        return Convert.ToInt32(Site.Scalar("SELECT USER_ID FROM SYS_USER WHERE ACCOUNT = @p0", account));
    }

    /// <summary>
    /// Returns the user's menu IDs as strings, in the order the handler lists them, for exact array
    /// comparison.
    /// </summary>
    static string[] Menus(Client admin, int id) =>
        admin.Expect(true, H, "action", "loadUserMenuList", "userid", id.ToString()).EnumerateArray().Select(m => m.GetString()).ToArray();

    [Fact]
    public void Users_are_added_listed_loaded_given_rights_and_deleted()
    {
        var admin = Site.Login();
        string account = "n" + Site.Uid();
        admin.Expect(true, H, "action", "saveUser", "account", account, "password", "first123", "email", "a@b.com", "mobile", "13800000001");
        var list = admin.Expect(true, H, "action", "loadUserList", "pageSize", "1000", "pageIndex", "1");
        // Single throws if the new account is missing or listed twice; a page size of 1000 keeps
        // it on the first page.
        var row = list.GetProperty("dataList").EnumerateArray().Single(u => u.GetProperty("Account").GetString() == account);
        // The list blanks every password rather than exposing the stored value.
        Assert.Equal("", row.GetProperty("Password").GetString());
        string id = row.GetProperty("UserID").GetInt32().ToString();
        var info = admin.Expect(true, H, "action", "loadUserInfo", "userid", id);
        Assert.Equal("13800000001", info.GetProperty("Mobile").GetString());
        admin.Expect(true, H, "action", "updatePermission", "userid", id, "menuIDArray", "[\"104\",\"1041\"]");
        Assert.Equal(new[] { "104", "1041" }, Menus(admin, int.Parse(id)));
        // Logging in as the new account happens before deleteUser, while the row still exists.
        Site.Login(account, "first123");
        admin.Expect(true, H, "action", "deleteUser", "userid", id);
        Assert.Null(Site.Scalar("SELECT 1 FROM SYS_USER WHERE ACCOUNT = @p0", account));
    }

    [Fact]
    public void A_missing_right_refuses()
    {
        // This client can list and add users, yet every edit, delete, rights change and log
        // listing below returns the refusal text.
        var client = Site.Login(Site.User(104, 1041), "secret1");
        client.Expect(true, H, "action", "loadUserList");
        string account = "m" + Site.Uid();
        int id = Add(client, account);
        foreach (var fields in new[] {
            new[] { "action", "saveUser", "userid", id.ToString(), "account", account, "password", "other123" },
            new[] { "action", "deleteUser", "userid", id.ToString() },
            new[] { "action", "updatePermission", "userid", id.ToString(), "menuIDArray", "[\"104\"]" },
        })
            Assert.Equal("您没有该操作权限！", client.Expect(false, H, fields).GetString());
        Assert.Equal("您没有该操作权限！", client.Expect(false, "SysOperationLogHandler.ashx", "action", "loadLogPageList").GetString());
    }

    [Fact]
    public void User_1_and_duplicate_accounts_are_refused()
    {
        var admin = Site.Login();
        Assert.Equal("系统默认账户不能删除！", admin.Expect(false, H, "action", "deleteUser", "userid", "1").GetString());
        // An existing account name is refused on a new save, since no userid is sent.
        Assert.Equal("账户已经存在，请重新输入！", admin.Expect(false, H, "action", "saveUser", "account", "admin", "password", "abcdef").GetString());
    }

    [Fact]
    public void An_unchanged_password_is_kept_and_a_new_one_hashed()
    {
        var admin = Site.Login();
        string account = "p" + Site.Uid();
        string id = Add(admin, account).ToString();
        object stored = Site.Scalar("SELECT PASSWORD FROM SYS_USER WHERE USER_ID = @p0", int.Parse(id));
        // The stored value is not a plain md5 of the password.
        Assert.NotEqual(Site.Scalar("SELECT md5('first123')"), stored);
        Assert.Equal("", admin.Expect(true, H, "action", "loadUserInfo", "userid", id).GetProperty("Password").GetString());
        // An empty password on update keeps the stored hash, as the next assertion and the login
        // with the first password show.
        admin.Expect(true, H, "action", "saveUser", "userid", id, "account", account, "password", "", "mobile", "13800000002");
        Assert.Equal(stored, Site.Scalar("SELECT PASSWORD FROM SYS_USER WHERE USER_ID = @p0", int.Parse(id)));
        Site.Login(account, "first123");
        admin.Expect(true, H, "action", "saveUser", "userid", id, "account", account, "password", "second123");
        Site.Login(account, "second123");
    }

    [Fact]
    public void UpdatePermission_replaces_the_rights()
    {
        var admin = Site.Login();
        int id = Add(admin, "r" + Site.Uid());
        admin.Expect(true, H, "action", "updatePermission", "userid", id.ToString(), "menuIDArray", "[\"104\",\"1041\"]");
        // The second call replaces the earlier rights instead of adding to them.
        admin.Expect(true, H, "action", "updatePermission", "userid", id.ToString(), "menuIDArray", "[\"404\"]");
        Assert.Equal(new[] { "404" }, Menus(admin, id));
    }
}
