/*
 * Drives the channel, channel-group and access-point handlers through form posts, checking results
 * in the returned JSON and HTML and directly in the database. NewOp and NewAp pick ids above the
 * current maximum, so each test works on fresh rows. Channels are named 通道&id, so list assertions
 * also check HTML-encoding. Refusals are read as the message string of the returned element, with
 * ok set to false.
 */
using System;
using System.Linq;
using System.Text.Json;
using Xunit;

public class ChannelTests
{
    readonly Client c = new Client();

    JsonElement Op(bool ok, params string[] f) => c.Expect(ok, "GwOpHandler.ashx", f);
    JsonElement Group(bool ok, params string[] f) => c.Expect(ok, "GwOpGroupHandler.ashx", f);
    JsonElement Ap(bool ok, params string[] f) => c.Expect(ok, "GwApHandler.ashx", f);

    int NewOp()
    {
        // Takes one above the larger of the highest OP_ID and 700000, with COALESCE covering an
        // empty table, which keeps new ids inside the 600000–999999 range the handler demands; a
        // maximum of 700123 gives 700124, and an empty table gives 700001.
        int id = Convert.ToInt32(Site.Scalar("SELECT GREATEST(COALESCE(MAX(OP_ID), 0), 700000) + 1 FROM GW_OP"));
        // The price is sent as 0.035 and stored in thousandths.
        Op(true, "action", "add", "opID", id.ToString(), "opName", "通道&" + id, "serverIp", "10.0.0.1", "spID", "9001", "password", "pw", "className", "CMPP20", "price", "0.035");
        return id;
    }

    JsonElement GetOp(int id) => Op(true, "action", "getOp", "opid", id.ToString());

    [Fact]
    public void Add_stores_the_channel_enabled_with_price_in_thousandths()
    {
        var op = GetOp(NewOp());
        // 0.035 × 1000 = 35.
        Assert.Equal(35, op.GetProperty("Price").GetInt32());
        Assert.Equal(1, op.GetProperty("OpStatus").GetInt32());
        Assert.Equal("CMPP20", op.GetProperty("ClassName").GetString());
    }

    [Fact]
    public void Add_refuses_an_OPID_out_of_range_or_taken_and_a_taken_name()
    {
        int id = NewOp();
        // Every field except the OPID and the name is filler, so each call tests a single rule.
        string Add(string opID, string name) => Op(false, "action", "add", "opID", opID, "opName", name, "serverIp", "a", "spID", "1", "password", "p", "className", "HTTP").GetString();
        // 599999 is one below the lower bound of 600000.
        Assert.Equal("通道编号不能为空，且必须在600000-999999之间", Add("599999", "x" + Site.Uid()));
        Assert.Equal("通道OPID已经存在，请重新输入！", Add(id.ToString(), "x" + Site.Uid()));
        // NewOp takes the maximum plus one, so id + 1 is free and only the name clash can cause
        // this refusal.
        Assert.Equal("通道名称已经存在，请重新输入！", Add((id + 1).ToString(), "通道&" + id));
    }

    [Fact]
    public void Update_changes_the_channel()
    {
        int id = NewOp();
        Op(true, "action", "update", "opID", id.ToString(), "opName", "改" + id, "serverIp", "10.0.0.2", "spID", "9002", "password", "pw2", "className", "SGIP12", "price", "0.05");
        var op = GetOp(id);
        Assert.Equal("改" + id, op.GetProperty("OpName").GetString());
        // 0.05 is stored as 50 thousandths.
        Assert.Equal(50, op.GetProperty("Price").GetInt32());
        Assert.Equal("10.0.0.2", op.GetProperty("ServerIp").GetString());
    }

    [Fact]
    public void Status_moves_a_channel_between_the_two_lists()
    {
        int id = NewOp();
        // Each list request filters by this channel's opID, so a page shows either its row or the
        // empty marker.
        string List(string action, string status) => Op(true, "action", action, "opID", id.ToString(), "opstatus", status).GetProperty("html").GetString();
        Assert.Contains($"<td>通道&amp;{id}</td>", List("loadToGwOpPageList", "1"));
        // The class name CMPP20 is shown as CMPP2.0 in the list.
        Assert.Contains("CMPP2.0", List("loadToGwOpPageList", "1"));
        Assert.Contains("暂无信息", List("loadToGwOpPageListStop", "0"));
        // Status 0 stops the channel. Afterwards it shows in the stop list, and in the main list
        // only when that list is asked for status 0.
        Op(true, "action", "status", "id", id.ToString(), "status", "0");
        Assert.Contains("已停用", List("loadToGwOpPageListStop", "0"));
        Assert.Contains("暂无信息", List("loadToGwOpPageList", "1"));
        Assert.Contains("已停用", List("loadToGwOpPageList", "0"));
    }

    [Fact]
    public void Alarm_setting_is_saved_read_and_listed()
    {
        int id = NewOp();
        // A channel with no saved alarm setting reads back with threshold 0.
        Assert.Equal(0, Op(true, "action", "getAlarmSetting", "opID", id.ToString()).GetProperty("opOutThreshold").GetInt32());
        Op(true, "action", "saveAlarmSetting", "opid", id.ToString(), "opOutThreshold", "100", "opReportRatioThreshold", "80", "opSuccessRatioThreshold", "0");
        Assert.Equal(80, Op(true, "action", "getAlarmSetting", "opID", id.ToString()).GetProperty("opReportRatioThreshold").GetInt32());
        // The list shows the outbound threshold as a count per five minutes.
        Assert.Contains("100条/5分钟", Op(true, "action", "loadToGwOpPageList", "opID", id.ToString()).GetProperty("html").GetString());
    }

    [Fact]
    public void Test_puts_the_message_in_the_gateway_table_for_client_230001()
    {
        int id = NewOp();
        string content = "测试" + Site.Uid();
        Op(true, "action", "test", "opID", id.ToString(), "mobile", "13800138000", "content", content);
        // The test message is found in GW_AUDIT_CACHE under client 230001, matched by channel,
        // mobile and the unique content.
        Assert.Equal("230001", Site.Scalar("SELECT CLIENT_ID FROM GW_AUDIT_CACHE WHERE OP_ID = @p0 AND MOBILE = '13800138000' AND CONTENT = @p1", id, content));
    }

    [Fact]
    public void GetList_and_GetOpRate_give_every_channel_and_its_recorded_rate()
    {
        int id = NewOp();
        // CURRENT_RATE is set directly, so the rate can be checked; getOpRate returns an object
        // keyed by channel id.
        Site.Exec("UPDATE GW_OP SET CURRENT_RATE = 42 WHERE OP_ID = @p0", id);
        Assert.Contains(Op(true, "action", "getList").EnumerateArray(), o => o.GetProperty("OpID").GetInt32() == id);
        Assert.Equal(42, Op(true, "action", "getOpRate").GetProperty(id.ToString()).GetInt32());
    }

    [Fact]
    public void Delete_is_refused_while_an_account_or_a_group_uses_the_channel()
    {
        int id = NewOp(), other = NewOp();
        string sp = "t" + Site.Uid();
        // A minimal GW_SP row whose UN_OPID points at the channel blocks deletion. The row is
        // removed before the group check, so only the group blocks the second attempt.
        Site.Exec("INSERT INTO GW_SP (SP_ID, UN_OPID) VALUES (@p0, @p1)", sp, id);
        Assert.Equal("通道信息正在被客户账号使用中,无法删除！", Op(false, "action", "delete", "id", id.ToString()).GetString());
        Site.Exec("DELETE FROM GW_SP WHERE SP_ID = @p0", sp);
        // groupID 0 creates a group, and the doubled braces escape JSON braces in the interpolated
        // string. Weight 3 on id keeps the weights from being all zero.
        Group(true, "action", "save", "groupID", "0", "groupName", "组" + Site.Uid(), "groupData", $"[{{\"opID\":{other},\"weight\":0}},{{\"opID\":{id},\"weight\":3}}]");
        Assert.Equal("当前通道正在通道组中使用,无法删除！", Op(false, "action", "delete", "id", id.ToString()).GetString());
        // A fresh channel used by no account or group deletes successfully.
        Op(true, "action", "delete", "id", NewOp().ToString());
    }

    [Fact]
    public void Group_is_created_read_updated_and_deleted()
    {
        string name = "组" + Site.Uid();
        // The group data names channel ids that this test does not create; the stored data is
        // checked only as text.
        Group(true, "action", "save", "groupID", "0", "groupName", name, "groupData", "[{\"opID\":600001,\"weight\":5}]");
        int gid = Convert.ToInt32(Site.Scalar("SELECT GROUP_ID FROM GW_OP_GROUP WHERE GROUP_NAME = @p0", name));
        // Saving with the existing GROUP_ID updates the group instead of creating a new one.
        Group(true, "action", "save", "groupID", gid.ToString(), "groupName", name + "改", "groupData", "[{\"opID\":600002,\"weight\":2}]");
        var g = Group(true, "action", "getGroup", "groupid", gid.ToString());
        Assert.Equal(name + "改", g.GetProperty("GroupName").GetString());
        Assert.Contains("600002", g.GetProperty("GroupData").GetString());
        Group(true, "action", "delete", "groupID", gid.ToString());
        // After deletion, getGroup returns JSON null.
        Assert.Equal(JsonValueKind.Null, Group(true, "action", "getGroup", "groupid", gid.ToString()).ValueKind);
    }

    [Fact]
    public void Group_refuses_weights_out_of_range_or_all_zero_and_a_taken_name()
    {
        string name = "组" + Site.Uid();
        string Save(string data) => Group(false, "action", "save", "groupID", "0", "groupName", name, "groupData", data).GetString();
        // 11 is one above the 0–10 weight range.
        Assert.Equal("每个通道权重范围必须在0-10之间！", Save("[{\"opID\":600001,\"weight\":11}]"));
        // A single weight may be zero, but not every weight in the group.
        Assert.Equal("通道权重不能全部为0！", Save("[{\"opID\":600001,\"weight\":0},{\"opID\":600002,\"weight\":0}]"));
        Group(true, "action", "save", "groupID", "0", "groupName", name, "groupData", "[{\"opID\":600001,\"weight\":1}]");
        // The same valid data is now refused only because the name exists.
        Assert.Equal("通道组名称重复，请重新输入！", Save("[{\"opID\":600001,\"weight\":1}]"));
    }

    int NewAp()
    {
        // No COALESCE is needed here, because PostgreSQL's GREATEST skips NULL; an empty table
        // gives 239001.
        int id = Convert.ToInt32(Site.Scalar("SELECT GREATEST(MAX(AP_ID), 239000) + 1 FROM GW_AP"));
        // The port is id − 200000 (239001 gives 39001), so each new access point has a distinct
        // port that tests can compute.
        Site.Exec("INSERT INTO GW_AP (AP_ID, AP_NAME, AP_PORT) VALUES (@p0, @p1, @p0 - 200000)", id, "接入点" + id);
        return id;
    }

    [Fact]
    public void Ap_save_edits_the_access_point_and_the_list_shows_its_alarm()
    {
        int id = NewAp();
        // The port moves to id − 190000, and the three carrier segment fields are set; cuSegments
        // is read back as UNSegments.
        Ap(true, "action", "save", "apid", id.ToString(), "apName", "改" + id, "apPort", (id - 190000).ToString(), "accessCode", "1069",
            "cmSegments", "134", "cuSegments", "130", "ctSegments", "133", "apInThreshold", "50", "apPendingThreshold", "0");
        var ap = Ap(true, "action", "getAp", "apid", id.ToString());
        Assert.Equal("改" + id, ap.GetProperty("ApName").GetString());
        Assert.Equal(id - 190000, ap.GetProperty("ApPort").GetInt32());
        Assert.Equal("130", ap.GetProperty("UNSegments").GetString());
        string html = Ap(true, "action", "loadToGwApPageList", "pageSize", "1000").GetProperty("html").GetString();
        // The input-threshold alarm text sits directly before this access point's action link,
        // which ties it to this row; pageSize 1000 fits up to 1000 rows on one page.
        Assert.Contains("当入口流量小于 <span class='label label-success'>50条/5分钟</span> 时告警；</div></td><td> <a href=\"javascript:;\" data-id=\"" + id, html);
    }

    [Fact]
    public void Ap_save_refuses_a_name_or_port_of_another_access_point()
    {
        int a = NewAp(), b = NewAp();
        // b takes a's name and is refused for the name.
        Assert.Equal("接入点名称重复，请重新输入！", Ap(false, "action", "save", "apid", b.ToString(), "apName", "接入点" + a, "apPort", "1").GetString());
        // b keeps its own name but takes a's port, a − 200000, so only the port clashes.
        Assert.Equal("接入点监听端口重复，请重新输入！", Ap(false, "action", "save", "apid", b.ToString(), "apName", "接入点" + b, "apPort", (a - 200000).ToString()).GetString());
    }
}
