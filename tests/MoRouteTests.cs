/*
 * Exercises the route handler and its page against the running site and database, through an admin
 * client. Helpers seed channels, accounts and routes straight into the tables, save routes through
 * the handler, then read their ids back with SQL. Random digits and ids keep each test's access
 * codes and accounts apart from other tests and runs, since most routes made here stay in the
 * table. The tests cover save, get, the filtered HTML list, update, delete, refresh from accounts,
 * input checks and the refusals for users lacking a right.
 */
using System;
using System.Linq;
using System.Text.Json;
using Xunit;

public class MoRouteTests
{
    const string H = "GwMoRouteHandler.ashx";
    /// <summary>
    /// xUnit makes a new instance for each test, so every test logs in afresh as the default admin
    /// account.
    /// </summary>
    readonly Client c = Site.Login();

    /// <summary>
    /// Gives eight zero-padded digits from a random hash modulo 100000000; a hash of 123 or -123
    /// both give "00000123".
    /// </summary>
    static string Digits() => (Math.Abs(Guid.NewGuid().GetHashCode()) % 100000000).ToString("D8");

    /// <summary>An account row (db/06_accounts.sql) on the given mobile channel.</summary>
    static string NewSp(string accessCode, int cmOpID)
    {
        // Six digits plus eight hex characters make a fourteen-character account id that is
        // unlikely to repeat between runs.
        string sp = Digits().Substring(0, 6) + Site.Uid();
        Site.Exec("INSERT INTO GW_SP (SP_ID, ACCESS_CODE, CM_OPID) VALUES (@p0, @p1, @p2)", sp, accessCode, cmOpID);
        return sp;
    }

    /// <summary>
    /// Assumes one route per channel and access code. With no matching row the null scalar converts
    /// to 0.
    /// </summary>
    static int RouteID(int op, string code) => Convert.ToInt32(Site.Scalar("SELECT ROUTE_ID FROM GW_MO_ROUTE WHERE OP_ID = @p0 AND ACCESS_CODE = @p1", op, code));

    int Save(int op, string sp, string code, string priority = "0")
    {
        // The handler answers only a message, so the new id is read back from the table by channel
        // and code.
        Assert.Equal("创建上行路由成功！", c.Expect(true, H, "action", "save", "opID", op.ToString(), "spID", sp, "accessCode", code, "priority", priority).GetString());
        return RouteID(op, code);
    }

    // A route that refresh generated (IS_MANUAL = 0): update and delete change it all the same.
    static int SystemRoute(int op) => Convert.ToInt32(Site.Scalar("INSERT INTO GW_MO_ROUTE (OP_ID, ACCESS_CODE, SP_ID, IS_MANUAL) VALUES (@p0, @p1, @p2, 0) RETURNING ROUTE_ID", op, Digits(), "S" + Site.Uid()));

    /// <summary>
    /// Answers the route's Data object. The delete test relies on this being JSON null once the
    /// route is gone.
    /// </summary>
    JsonElement Get(int id) => c.Expect(true, H, "action", "getGwMoRoute", "routeID", id.ToString());

    /// <summary>
    /// Empty account and access code filters list every route of the channel.
    /// </summary>
    string List(int op) => c.Expect(true, H, "action", "loadGwMoRoutePageList", "opID", op.ToString(), "spID", "", "accessCode", "").GetProperty("Html").GetString();

    [Fact]
    public void Save_stores_a_manual_route_that_get_returns()
    {
        int op = Site.NewOp();
        string code = Digits();
        var r = Get(Save(op, "S" + Site.Uid(), code, "2"));
        Assert.Equal(op, r.GetProperty("OpID").GetInt32());
        Assert.Equal(1, r.GetProperty("IsManual").GetInt32());
        // A saved route has IsManual 1, and priority 2 comes back as the label followed by 2.
        Assert.Equal("优先级2", r.GetProperty("PriorityName").GetString());
    }

    [Fact]
    public void List_filters_and_marks_system_routes_uneditable()
    {
        int op = Site.NewOp();
        // The ampersand in the account id checks that the list HTML-escapes it.
        string code = Digits(), sp = "S&" + Site.Uid();
        int id = Save(op, sp, code);
        SystemRoute(op);
        string html = List(op);
        // Priority 0 shows the plain label in the third cell.
        Assert.Contains($"<tr ><td>{op}</td><td>{code}</td><td>普通</td><td>{sp.Replace("&", "&amp;")}</td>", html);
        Assert.Contains($"data-id=\"{id}\"", html);
        // The system route made above is marked with the uneditable text.
        Assert.Contains("系统生成，无法更改", html);
        // This account and the first four digits of the code still match the manual route. The
        // system route holds another account, so the count is one.
        var data = c.Expect(true, H, "action", "loadGwMoRoutePageList", "opID", op.ToString(), "spID", sp, "accessCode", code.Substring(0, 4));
        Assert.Equal(1, data.GetProperty("Count").GetInt32());
        // An access code that no route holds gives the empty-list text instead of rows.
        Assert.Contains("暂无信息", c.Expect(true, H, "action", "loadGwMoRoutePageList", "opID", op.ToString(), "accessCode", "x").GetProperty("Html").GetString());
    }

    [Fact]
    public void Update_changes_the_route_it_is_given()
    {
        int op = Site.NewOp(), other = Site.NewOp();
        // Starting from a generated route shows that update accepts IS_MANUAL = 0 rows and can
        // move a route to another channel.
        int id = SystemRoute(op);
        string code = Digits(), sp = "S" + Site.Uid();
        Assert.Equal("修改上行路由成功！", c.Expect(true, H, "action", "update", "routeID", id.ToString(), "opID", other.ToString(), "spID", sp, "accessCode", code, "priority", "1").GetString());
        var r = Get(id);
        Assert.Equal(other, r.GetProperty("OpID").GetInt32());
        Assert.Equal(sp, r.GetProperty("SpID").GetString());
        Assert.Equal(code, r.GetProperty("AccessCode").GetString());
    }

    [Fact]
    public void Delete_removes_the_route_it_is_given()
    {
        int id = SystemRoute(Site.NewOp());
        Assert.Equal("删除上行路由成功！", c.Expect(true, H, "action", "delete", "routeID", id.ToString()).GetString());
        Assert.Equal(JsonValueKind.Null, Get(id).ValueKind);
    }

    [Fact]
    public void GetGwSp_gives_the_account()
    {
        string code = Digits();
        string sp = NewSp(code, Site.NewOp());
        var a = c.Expect(true, H, "action", "getGwSp", "spID", sp);
        Assert.Equal(sp, a.GetProperty("SpID").GetString());
        Assert.Equal(code, a.GetProperty("AccessCode").GetString());
    }

    [Fact]
    public void Refresh_rebuilds_system_routes_from_the_accounts_and_keeps_manual_ones()
    {
        // The channel's access code becomes the prefix of every route that refresh generates for
        // its accounts.
        int op = Site.NewOp(accessCode: "10690");
        string code = Digits().Substring(0, 5), sp = NewSp(code, op);
        int manual = Save(op, sp, "777" + code);
        // A generated row with no matching account; refresh must drop it.
        Site.Exec("INSERT INTO GW_MO_ROUTE (OP_ID, ACCESS_CODE, SP_ID, IS_MANUAL) VALUES (@p0, 'stale', @p1, 0)", op, sp);
        Assert.Equal("同步上行路由成功！", c.Expect(true, H, "action", "loadRefresh").GetString());
        Assert.Equal(0L, Site.Scalar("SELECT COUNT(*) FROM GW_MO_ROUTE WHERE ACCESS_CODE = 'stale'"));
        // The rebuilt route joins the channel code and the five-digit account code: 10690 and
        // 12345 give 1069012345.
        Assert.Equal(sp, Site.Scalar("SELECT SP_ID FROM GW_MO_ROUTE WHERE OP_ID = @p0 AND ACCESS_CODE = @p1 AND IS_MANUAL = 0", op, "10690" + code));
        Assert.Equal(1, Get(manual).GetProperty("IsManual").GetInt32());
        // Removes the account so that later refreshes do not rebuild a route for it.
        Site.Exec("DELETE FROM GW_SP WHERE SP_ID = @p0", sp);
    }

    [Fact]
    public void Save_and_update_refuse_a_missing_channel_access_code_or_account()
    {
        string op = Site.NewOp().ToString();
        foreach (string action in new[] { "save", "update" })
        {
            // Each call blanks one field (channel, access code or account), and each blank field
            // gets its own message.
            Assert.Equal("请选择通道！", c.Expect(false, H, "action", action, "opID", "", "spID", "S1", "accessCode", "1").GetString());
            Assert.Equal("上行接入号不能为空！", c.Expect(false, H, "action", action, "opID", op, "spID", "S1", "accessCode", "").GetString());
            Assert.Equal("请选择帐号！", c.Expect(false, H, "action", action, "opID", op, "spID", "", "accessCode", "1").GetString());
        }
    }

    [Fact]
    public void Save_update_and_delete_need_their_rights()
    {
        int op = Site.NewOp();
        int id = Save(op, "S" + Site.Uid(), Digits());
        // This user holds only right 306 and is refused save, update and delete.
        var u = Site.Login(Site.User(306), "secret1");
        // One field set is posted to all three actions.
        string[] f = { "routeID", id.ToString(), "opID", op.ToString(), "spID", "S1", "accessCode", Digits() };
        foreach (string action in new[] { "save", "update", "delete" })
            Assert.Equal("您没有该操作权限！", u.Expect(false, H, new[] { "action", action }.Concat(f).ToArray()).GetString());
        // The route still exists and is still manual, so the refused calls changed nothing.
        Assert.Equal(1, Get(id).GetProperty("IsManual").GetInt32());
    }

    [Fact]
    public void Page_lists_channels_and_accounts_and_needs_right_306()
    {
        int op = Site.NewOp();
        string sp = NewSp(Digits(), op);
        string page = c.Get("GwMoRoute.aspx");
        // NewOp names the channel with the prefix and its id, so the option text reads id-name.
        Assert.Contains($"<option value=\"{op}\" >{op}-通道{op}</option>", page);
        Assert.Contains($"<option value=\"{sp}\" >", page);
        Assert.Contains("GwMoRouteHandler.ashx", page);
        // Right 3061 alone gets the refusal alert, and the page leaves out the handler address.
        string denied = Site.Login(Site.User(3061), "secret1").Get("GwMoRoute.aspx");
        Assert.Contains("alert('您没有该操作权限！')", denied);
        Assert.DoesNotContain("GwMoRouteHandler.ashx", denied);
        Site.Exec("DELETE FROM GW_SP WHERE SP_ID = @p0", sp);
    }
}
