/*
 * Exercises the client and account handlers end to end as a logged-in admin. Helpers create a
 * uniquely named client and a six-digit account on a fresh channel. Each test drives handler
 * actions and then checks stored values, rendered HTML or error text. Some tests query or seed the
 * database directly through Site.
 */
using System;
using System.Linq;
using System.Text.Json;
using Xunit;

public class AccountTests
{
    const string C = "GwClientHandler.ashx", S = "GwSpHandler.ashx";
    /// <summary>
    /// xUnit builds a new instance per test, so each test logs in its own admin session.
    /// </summary>
    readonly Client admin = Site.Login();

    string NewClient()
    {
        // Site.Uid keeps client IDs distinct, so tests do not collide on the existing-client
        // check.
        string id = "c" + Site.Uid();
        admin.Expect(true, C, "action", "save", "clientID", id, "password", "pw1234", "clientName", "客户&" + id, "telephone", "13800000000", "agent", "代理", "permissionData", "1,2");
        return id;
    }

    /// <summary>
    /// Takes the highest six-digit SP_ID, at least 500000, and adds one. With none present it gives
    /// 500001; with 500123 present it gives 500124.
    /// </summary>
    static string NextSpID() => Convert.ToString(Site.Scalar("SELECT GREATEST(COALESCE(MAX(SP_ID::int), 0), 500000) + 1 FROM GW_SP WHERE SP_ID ~ '^[0-9]{6}$'"));

    /// <summary>
    /// Name/value pairs for MCPM1 to MCPM9. Only 4, 5 and 9 are non-zero, which the limit-text
    /// assertions depend on.
    /// </summary>
    static readonly string[] Limits = { "MCPM1", "0", "MCPM2", "0", "MCPM3", "0", "MCPM4", "10", "MCPM5", "20", "MCPM6", "0", "MCPM7", "0", "MCPM8", "0", "MCPM9", "480" };

    /// <summary>
    /// Sends the base account fields, then the limits, then any extra pairs. Price 0.05 is read
    /// back as 50 in the tests.
    /// </summary>
    JsonElement Sp(bool ok, string action, string spID, string clientID, params string[] more) =>
        admin.Expect(ok, S, new[] { "action", action, "SpID", spID, "ClientID", clientID, "Password", "123456", "AccessCode", "1001", "Price", "0.05" }.Concat(Limits).Concat(more).ToArray());

    string NewSp(string clientID, out int op)
    {
        string sp = NextSpID();
        // Each account gets a fresh channel from Site.NewOp, handed back so tests can assert
        // routing.
        op = Site.NewOp();
        Sp(true, "add", sp, clientID, "RouterType", "1", "CMOPID", op.ToString(), "enabled", "1", "patternContent", "验证码");
        return sp;
    }

    /// <summary>
    /// Returns the account detail, whose Item1 is the account and Item2 the limits in words.
    /// </summary>
    JsonElement Get(string sp) => admin.Expect(true, S, "action", "getGwspDetailed", "spID", sp);

    [Fact]
    public void Client_is_saved_listed_with_its_login_link_updated_and_its_lists_kept()
    {
        string id = NewClient();
        // Saving the same client ID twice must fail with the already-exists message.
        Assert.Equal("客户账号已经存在！", admin.Expect(false, C, "action", "save", "clientID", id, "password", "pw1234", "clientName", "x").GetString());
        var client = admin.Expect(true, C, "action", "get", "clientID", id);
        Assert.Equal("admin", client.GetProperty("ParentId").GetString());
        string list = admin.Expect(true, C, "action", "loadGwClientPageList", "ClientID", id).GetProperty("dataList").GetString();
        // The list HTML carries the login link with its query separators encoded as &amp;.
        Assert.Contains($"http://127.0.0.1:8080/Attachedlogin.aspx?action=Attachedlogin&amp;account={id}&amp;password=pw1234", list);
        // The & in the client name is HTML-encoded in the list cell.
        Assert.Contains($"<td>{id}</td><td>客户&amp;{id}</td>", list);
        admin.Expect(true, C, "action", "update", "id", client.GetProperty("Id").ToString(), "clientID", id, "password", "pw5678", "clientName", "改名", "telephone", "139");
        Assert.Equal("改名", admin.Expect(true, C, "action", "get", "clientID", id).GetProperty("ClientName").GetString());
        // White and black lists are newline-separated and read back unchanged.
        admin.Expect(true, C, "action", "updateWhite", "clientID", id, "mobileData", "13800000001\n13800000002");
        admin.Expect(true, C, "action", "updateBlack", "clientID", id, "mobileData", "13900000009");
        Assert.Equal("13800000001\n13800000002", admin.Expect(true, C, "action", "getWhite", "clientID", id).GetString());
        Assert.Equal("13900000009", admin.Expect(true, C, "action", "getBlack", "clientID", id).GetString());
    }

    [Fact]
    public void A_client_with_accounts_is_not_deleted()
    {
        string id = NewClient(), sp = NewSp(id, out _);
        Assert.Contains($"{id}-{sp}", admin.Expect(true, C, "action", "clientSpList", "clientID", id).GetProperty("selectHtml").GetString());
        // Deleting a client that still owns an account is refused. Once the account is deleted,
        // the client delete succeeds and get returns JSON null.
        Assert.StartsWith("你删除的客户下有账号正在使用", admin.Expect(false, C, "action", "delete", "clientID", id).GetString());
        admin.Expect(true, S, "action", "delete", "spid", sp);
        admin.Expect(true, C, "action", "delete", "clientID", id);
        Assert.Equal(JsonValueKind.Null, admin.Expect(true, C, "action", "get", "clientID", id).ValueKind);
    }

    [Fact]
    public void Account_is_added_with_its_pattern_and_its_limits_read_in_words()
    {
        string sp = NewSp(NewClient(), out int op);
        var d = Get(sp);
        // Limits 10, 20 and 480 from MCPM4, MCPM5 and MCPM9 become half-hour, one-hour and 24-hour
        // words, and zero limits are left out.
        Assert.Equal("10条/半小时;20条/1小时;480条/24小时;", d.GetProperty("Item2").GetString());
        Assert.Equal(op, d.GetProperty("Item1").GetProperty("CMOPID").GetInt32());
        // Price 0.05 is stored as 50, a factor of 1000.
        Assert.Equal(50, d.GetProperty("Item1").GetProperty("Price").GetInt32());
        Assert.Equal("验证码", admin.Expect(true, S, "action", "getPatternInfo", "spid", sp).GetProperty("Pattern").GetString());
    }

    [Fact]
    public void Add_keeps_empty_limits_as_0_and_the_alarm_and_access_modes()
    {
        string sp = NextSpID();
        // No Limits pairs are sent here, so every other limit is empty and, like zeros, is left
        // out of the words.
        admin.Expect(true, S, "action", "add", "SpID", sp, "ClientID", NewClient(), "Password", "123456", "CMOPID", Site.NewOp().ToString(), "MCPM4", "10",
            "AlarmMobile", "13800000000", "BalanceThreshold", "5", "accessCodeMode", "1", "extnoExtensionMode", "1");
        var d = Get(sp);
        Assert.Equal("10条/半小时;", d.GetProperty("Item2").GetString());
        var i = d.GetProperty("Item1");
        // BalanceThreshold 5 comes back as 5000, the same thousand-fold scaling as Price.
        Assert.Equal(("13800000000", 5000, 1, 1), (i.GetProperty("AlarmMobile").GetString(), i.GetProperty("BalanceThreshold").GetInt32(), i.GetProperty("AccessCodeMode").GetInt32(), i.GetProperty("ExtnoExtensionMode").GetInt32()));
    }

    [Fact]
    public void Add_and_update_refuse_a_bad_SpID_a_missing_channel_and_a_taken_SpID()
    {
        string client = NewClient(), sp = NewSp(client, out int op);
        // The add message lacks the final ！ that the update message carries, so both exact texts
        // are checked.
        Assert.Equal("账号必须为6位数字", Sp(false, "add", "12345", client, "CMOPID", op.ToString()).GetString());
        Assert.Equal("账号必须为6位数字！", Sp(false, "update", "1234567", client, "CMOPID", op.ToString()).GetString());
        Assert.Equal("至少为账号指定一个通道！", Sp(false, "add", NextSpID(), client, "RouterType", "1").GetString());
        // RouterType 3 needs a channel group, so a plain CMOPID is not enough.
        Assert.Equal("至少为账号指定一个通道组！", Sp(false, "update", sp, client, "RouterType", "3", "CMOPID", op.ToString()).GetString());
        Assert.Equal("SPID已经存在，请重新填写！", Sp(false, "add", sp, client, "CMOPID", op.ToString()).GetString());
        Assert.Equal("告警号码格式不正确！", Sp(false, "add", NextSpID(), client, "CMOPID", op.ToString(), "AlarmMobile", "12345").GetString());
    }

    [Fact]
    public void Update_status_batch_channels_and_delete_change_the_account()
    {
        string client = NewClient(), sp = NewSp(client, out int op);
        int op2 = Site.NewOp();
        // Only UNOPID is sent on update, so CMOPID is cleared to 0, as the next assertion checks.
        Sp(true, "update", sp, client, "RouterType", "1", "UNOPID", op2.ToString(), "Remark", "改过", "enabled", "0", "patternContent", "新内容");
        var d = Get(sp).GetProperty("Item1");
        Assert.Equal((0, op2, "改过"), (d.GetProperty("CMOPID").GetInt32(), d.GetProperty("UNOPID").GetInt32(), d.GetProperty("Remark").GetString()));
        Assert.Equal("新内容", admin.Expect(true, S, "action", "getPatternInfo", "spid", sp).GetProperty("Pattern").GetString());
        admin.Expect(true, S, "action", "updateSpStatus", "spid", sp, "status", "0");
        Assert.Equal(0, Get(sp).GetProperty("Item1").GetProperty("Status").GetInt32());
        // batchUpdateOp sets all three channels at once, including 0 for UNOPID.
        admin.Expect(true, S, "action", "batchUpdateOp", "idArray", $"[\"{sp}\"]", "cmopID", op.ToString(), "unopID", "0", "ctopID", op2.ToString());
        d = Get(sp).GetProperty("Item1");
        Assert.Equal((op, 0, op2), (d.GetProperty("CMOPID").GetInt32(), d.GetProperty("UNOPID").GetInt32(), d.GetProperty("CTOPID").GetInt32()));
        admin.Expect(true, S, "action", "delete", "spid", sp);
        Assert.Null(Site.Scalar("SELECT 1 FROM GW_SP WHERE SP_ID = @p0", sp));
    }

    [Fact]
    public void Account_list_filters_by_routing_and_shows_buttons_by_right()
    {
        string client = NewClient(), sp = NewSp(client, out int op);
        Site.Exec("INSERT INTO GW_STRATEGY (STRATEGY_NAME) VALUES ('关键词" + sp + "')");
        int strategy = Convert.ToInt32(Site.Scalar("SELECT MAX(STRATEGY_ID) FROM GW_STRATEGY"));
        // A balance of 100000 at price 50 is shown below as 2000 messages for 100 yuan.
        Site.Exec("UPDATE GW_SP SET BALANCE = 100000, STRATEGY_ID = @p1 WHERE SP_ID = @p0", sp, strategy);
        string List(Client c, params string[] f) => c.Expect(true, S, new[] { "action", "loadGwSpAccountPageList", "clientID", client }.Concat(f).ToArray()).GetProperty("Item1").GetString();
        // Filtering by the account's channel with routing type 1 finds the account. Routing type 3
        // finds nothing, and an opID without routerType is rejected.
        string all = List(admin, "opID", op.ToString(), "routerType", "1");
        Assert.Contains("点路由", all);
        Assert.Contains("2000条/100元", all);
        Assert.Contains("【关键词" + sp + "】拦截策略", all);
        Assert.Contains("action-modal-charge", all);
        Assert.Contains("action-delete", all);
        Assert.Contains("暂无信息", List(admin, "opID", op.ToString(), "routerType", "3"));
        Assert.Equal("请选择通道组路由模式", admin.Expect(false, S, "action", "loadGwSpAccountPageList", "opID", "1").GetString());
        // The user from Site.User(3023) sees the edit button but neither the charge nor the delete
        // action.
        string only = List(Site.Login(Site.User(3023), "secret1"));
        Assert.Contains("action-modal-edit", only);
        Assert.DoesNotContain("action-modal-charge", only);
        Assert.DoesNotContain("action-delete", only);
    }

    [Fact]
    public void A_charge_leaves_the_balance_alone_and_lists_as_pending()
    {
        string client = NewClient(), sp = NewSp(client, out _);
        admin.Expect(true, S, "action", "charge", "spid", sp, "amount", "12.5", "remark", "首充");
        // A charge only logs a pending request. The balance stays 0, and the amount 12.5 is logged
        // as 12500 with Flag 0 by admin.
        Assert.Equal(0L, Get(sp).GetProperty("Item1").GetProperty("Balance").GetInt64());
        var log = admin.Expect(true, S, "action", "loadChargeLog", "spid", sp).GetProperty("Item1")[0];
        Assert.Equal((12500L, 0, "admin"), (log.GetProperty("Amount").GetInt64(), log.GetProperty("Flag").GetInt32(), log.GetProperty("OperatorID").GetString()));
        string html = admin.Expect(true, S, "action", "loadChargeLogPageList", "SpID", sp).GetProperty("Item1").GetString();
        Assert.Contains("12.5元", html);
        Assert.Contains("待处理", html);
        // A pay log is seeded directly with status 1 to check that payMentDetails reads it back.
        int pay = Convert.ToInt32(Site.Scalar("INSERT INTO GW_CLIENT_PAY_LOG (CLIENT_ID, SP_ID, AMOUNT, PAY_STATUS) VALUES (@p0, @p1, 5000, 1) RETURNING PAY_LOG_ID", client, sp));
        Assert.Equal(1, admin.Expect(true, S, "action", "payMentDetails", "payID", pay.ToString()).GetProperty("PAY_STATUS").GetInt32());
    }

    [Fact]
    public void Signature_and_pattern_are_saved_and_listed()
    {
        string client = NewClient(), sp = NewSp(client, out _);
        // Signature mode 2 and an enabled pattern must both appear in the account list afterwards.
        admin.Expect(true, S, "action", "updateSignature", "spid", sp, "signatureMode", "2", "signatures", "【测试】");
        admin.Expect(true, S, "action", "updatePattern", "spid", sp, "enabled", "1", "pattern", "您的验证码");
        Assert.Equal(2, admin.Expect(true, S, "action", "getSignatureInfo", "spid", sp).GetProperty("SignatureMode").GetInt32());
        string html = admin.Expect(true, S, "action", "loadGwSpPageList", "SelectedClientID", client).GetProperty("Item1").GetString();
        Assert.Contains("【测试】", html);
        Assert.Contains("您的验证码", html);
        Assert.Contains("免审内容启用", html);
    }

    [Fact]
    public void An_approved_filing_lands_in_the_pattern_and_a_refused_one_does_not()
    {
        string client = NewClient(), sp = NewSp(client, out _);
        string Filing(string text) => Convert.ToString(Site.Scalar("INSERT INTO GW_SP_PREPATTERN (CLIENT_ID, SP_ID, PATTERN_CONTENT) VALUES (@p0, @p1, @p2) RETURNING PATTERN_ID", client, sp, text));
        // The refused filing contains < and > to check that the pending list HTML-encodes it.
        string yes = Filing("通过的报备"), no = Filing("拒绝<的>报备");
        string pending = admin.Expect(true, S, "action", "loadPrePatternList", "spID", sp).GetProperty("Item1").GetString();
        Assert.Contains("待审核</span></td>   <td></td>", pending);
        Assert.Contains("<td>拒绝&lt;的&gt;报备</td>", pending);
        admin.Expect(true, S, "action", "updatePrePatternStatus", "idArray", $"[\"{yes}\"]", "auditStatus", "1", "auditRemark", "好");
        admin.Expect(true, S, "action", "updatePrePatternStatus", "idArray", $"[\"{no}\"]", "auditStatus", "2", "auditRemark", "不行");
        // Only the approved filing is appended to the existing pattern, on a new line after CRLF.
        Assert.Equal("验证码\r\n通过的报备", admin.Expect(true, S, "action", "getPatternInfo", "spid", sp).GetProperty("Pattern").GetString());
        // Once audited, the list shows a date-time in the cell that was empty while the filing was
        // pending.
        Assert.Matches(@"已通过</span></td>   <td>\d{4}/\d{1,2}/\d{1,2} \d{1,2}:\d{2}:\d{2}</td>", admin.Expect(true, S, "action", "loadPrePatternList", "spID", sp).GetProperty("Item1").GetString());
        var refused = admin.Expect(true, S, "action", "getPrePattern", "patternID", no);
        // The refused filing keeps status 2 and records admin as the auditor.
        Assert.Equal((2, "admin"), (refused.GetProperty("AuditStatus").GetInt32(), refused.GetProperty("OperateAccount").GetString()));
    }

    [Fact]
    public void Account_form_and_signature_page_render()
    {
        string client = NewClient(), sp = NewSp(client, out _);
        Assert.Contains("创建新账户", admin.Get("GwSpUpdate.aspx"));
        string edit = admin.Get("GwSpUpdate.aspx?spid=" + sp);
        // Editing shows the SP ID read-only and preselects the owning client.
        Assert.Contains($"value=\"{sp}\" readonly", edit);
        Assert.Contains($"<option value=\"{client}\" selected>", edit);
        Assert.Contains("name=\"signatureMode\"", admin.Get("GwSpSendRate.aspx"));
        var editor = Site.Login(Site.User(3023), "secret1");
        // The user from Site.User(3023) gets the signature page without the signature mode field,
        // yet can still open the new-account form.
        Assert.DoesNotContain("signatureMode", editor.Get("GwSpSendRate.aspx"));
        Assert.Contains("创建新账户", editor.Get("GwSpUpdate.aspx"));
        // The user from Site.User(305) is refused with an alert, and the page must not contain the
        // account ID.
        string refused = Site.Login(Site.User(305), "secret1").Get("GwSpUpdate.aspx?spid=" + sp);
        Assert.Contains("alert('您没有该操作权限！')", refused);
        Assert.DoesNotContain(sp, refused);
    }
}
