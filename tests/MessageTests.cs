/*
 * Tests the gateway's message record screens by writing submit, deliver and report rows directly
 * and reading them through the GwSm, GwDm and GwRm handlers. Each test tags its rows with a unique
 * SP id from Tag, and most put them on a day of their own from Day, so counts and page positions
 * depend only on that test's rows. Sm and Rm fill fixed columns with constants and take as
 * parameters the fields a test varies. Html asserts a list's count and returns its markup, and
 * Groups turns a grouped report table into comparable strings.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Submit (GW_SM), deliver (GW_DM) and report (GW_RM) records, written by the gateway, and the report re-push.</summary>
public class MessageTests
{
    static string Tag() => "t" + Site.Uid();
    // A day of its own (numbered by a sequence of the database), so that a day's list holds only this test's rows.
    static DateTime Day() => new DateTime(1900, 1, 1).AddDays(Convert.ToInt64(Site.Scalar("SELECT nextval('gw_rm_rm_id_seq')")));
    /// <summary>
    /// Dates are sent as yyyy-MM-dd.
    /// </summary>
    static string D(DateTime day) => day.ToString("yyyy-MM-dd");

    /// <summary>
    /// ap and op fill AP_RESULT and OP_RESULT; left at 0, they let stat decide the label. stat may
    /// be null, and tstatus fills T_STATUS.
    /// </summary>
    static void Sm(string apmid, string sp, DateTime time, long ap = 0, long op = 0, string stat = "DELIVRD", string mobile = "13800000000", string content = "你好", int tstatus = 0) =>
        Site.Exec("INSERT INTO GW_SM (AP_MID, OP_MID, CLIENT_ID, SP_ID, AP_ID, OP_NAME, ACCESS_CODE, EXT_NO, MOBILE, MSG_CONTENT, AP_RESULT, OP_RESULT, STAT, T_STATUS, SUBMIT_TIME) " +
            "VALUES (@p0, 'OM', 'C1', @p1, 230001, '移动通道', '10690123', '123', @p2, @p3, @p4, @p5, @p6, @p7, @p8)", apmid, sp, mobile, content, ap, op, stat, tstatus, time);

    /// <summary>
    /// Here ap and op are access-point and channel ids, not result codes, and DONE_TIME is set
    /// equal to SUBMIT_TIME.
    /// </summary>
    static void Rm(string apmid, string sp, DateTime time, int ap = 230001, int op = 11, string stat = "DELIVRD", string mobile = "13800000000") =>
        Site.Exec("INSERT INTO GW_RM (AP_MID, OP_MID, CLIENT_ID, SP_ID, AP_ID, OP_ID, ACCESS_CODE, MOBILE, STAT, SUBMIT_TIME, DONE_TIME) " +
            "VALUES (@p0, 'OM', 'C1', @p1, @p2, @p3, '10690', @p4, @p5, @p6, @p6)", apmid, sp, ap, op, mobile, stat, time);

    static JsonElement Data(string path, params string[] fields) => new Client().Expect(true, path, fields);
    /// <summary>
    /// count and name are JSON property names, which differ by handler: Count/Html,
    /// totalCount/htmlContent and count/html.
    /// </summary>
    static string Html(JsonElement data, string name, string count, int expected) { Assert.Equal(expected, data.GetProperty(count).GetInt32()); return data.GetProperty(name).GetString(); }

    /// <summary>The rows of a grouped report table: the cells before the push link, joined by '|'.</summary>
    static string[] Groups(string html) => Regex.Matches(html, "<tr>(.*?)<td><a ").Select(m =>
        string.Join("|", Regex.Matches(m.Groups[1].Value, "<td>(.*?)</td>").Select(c => c.Groups[1].Value))).ToArray();

    [Fact]
    public void Submit_records_of_a_day_are_filtered_and_paged()
    {
        string sp = Tag(); var day = Day();
        Sm(sp + "a", sp, day.AddHours(9), mobile: "13900000001", content: "验证码1234");
        Sm(sp + "b", sp, day.AddHours(10), mobile: "13900000001", content: "其他", tstatus: 1);
        Sm(sp + "c", sp, day.AddHours(11), mobile: "13900000002", content: "验证码<5678>");
        // Fixes the SP, the day and the end of day; f adds filters or paging, and count is the
        // expected total.
        string Page(int count, string begin, params string[] f) => Html(Data("GwSm.ashx", new[] { "action", "loadGwSmPageList", "SelectedSpID", sp, "SelectedDate", D(day), "BeginTime", begin, "EndTime", "23:59:59" }.Concat(f).ToArray()), "Html", "Count", count);
        // All these filters together leave only row a.
        Assert.Contains(sp + "a", Page(1, "00:00:00", "SelectedDestnationID", "13900000001", "SelectedContent", "验证码", "SelectedApMID", sp + "a", "SelectedOpName", "移动通道", "SelectedClientID", "C1", "SelectedOpStat", "DELIVRD"));
        Assert.Contains(sp + "b", Page(1, "00:00:00", "TStatus", "1"));
        // Starting at 09:30 leaves b (10:00) and c (11:00) and excludes a (09:00).
        Assert.DoesNotContain(sp + "a", Page(2, "09:30:00"));
        // Rows come newest first, so with page size 2 the second page holds the oldest row, a.
        Assert.Contains(sp + "a", Page(3, "00:00:00", "pageSize", "2", "pageIndex", "2"));
        // Message content is HTML-encoded.
        Assert.Contains("验证码&lt;5678&gt;", Page(3, "00:00:00"));
    }

    [Fact]
    public void Submit_status_label_follows_the_AP_and_OP_results_then_the_stat()
    {
        string sp = Tag(); var day = Day();
        // Precedence traced: row 1 has AP result 5, giving an AP failure; row 2 has AP 0 and OP 7,
        // giving an OP failure; row 3 has no stat, giving unknown; row 4 is a failure showing its
        // stat; row 5 is a success.
        Sm(sp + "1", sp, day.AddHours(1), ap: 5, op: 7);
        Sm(sp + "2", sp, day.AddHours(2), op: 7);
        Sm(sp + "3", sp, day.AddHours(3), stat: null);
        Sm(sp + "4", sp, day.AddHours(4), stat: "UNDELIV");
        Sm(sp + "5", sp, day.AddHours(5));
        var html = Html(Data("GwSm.ashx", "action", "loadGwSmPageList", "SelectedSpID", sp, "SelectedDate", D(day), "BeginTime", "00:00:00", "EndTime", "23:59:59"), "Html", "Count", 5);
        var labels = Regex.Matches(html, "<span class=\"label ([^\"]*)\">([^<]*)</span>").Select(m => m.Groups[1].Value + " " + m.Groups[2].Value);
        // Labels come newest first, so row 5 leads and row 1 ends the list.
        Assert.Equal(new[] { "label-primary 发送成功(DELIVRD)", "label-warning 发送失败(UNDELIV)", "label 未知", "label-danger OP提交失败(7)", "label-danger AP提交失败(5)" }, labels);
    }

    [Fact]
    public void Lists_default_to_today_from_an_hour_ago_to_the_end_of_the_day()
    {
        string sp = Tag(); var now = DateTime.Now;
        // True when one hour ago falls on the previous day, that is, when the test runs between
        // midnight and 01:00.
        bool midnightHour = now.AddHours(-1).Date != now.Date;
        // old is two hours back, outside the default window; recent is five minutes back; dawn is
        // today's midnight; late is 86399.4 seconds after midnight, inside the last second of
        // today.
        foreach (var (name, time) in new[] { ("old", now.AddHours(-2)), ("recent", now.AddMinutes(-5)), ("dawn", now.Date), ("late", now.Date.AddSeconds(86399.4)) })
        {
            Sm(sp + name, sp, time);
            Rm(sp + name, sp, time);
        }
        var sm = Data("GwSm.ashx", "action", "loadGwSmPageList", "SelectedSpID", sp).GetProperty("Html").GetString();
        var rm = Data("GwRm.ashx", "action", "loadGwRmPageList", "SelectedSpID", sp).GetProperty("html").GetString();
        foreach (var html in new[] { sm, rm })
        {
            Assert.DoesNotContain(sp + "old", html);
            // The window stays within today, so recent is missing only when five minutes ago was
            // yesterday.
            Assert.Equal(now.AddMinutes(-5).Date == now.Date, html.Contains(sp + "recent"));
            // Midnight is inside the window only when an hour ago was yesterday, so the start is
            // held at today's midnight.
            Assert.Equal(midnightHour, html.Contains(sp + "dawn"));
            Assert.Contains(sp + "late", html);
        }
    }

    [Fact]
    public void Deliver_records_are_filtered_by_access_point_channel_account_mobile_and_date()
    {
        string sp = Tag(); var day = Day();
        void Add(string name, int ap, int op, string mobile, DateTime time) => Site.Exec("INSERT INTO GW_DM (OP_MID, CLIENT_ID, SP_ID, AP_ID, OP_ID, MOBILE, ACCESS_CODE, MSG_CONTENT, DELIVER_TIME) " +
            "VALUES (@p0, 'C1', @p1, @p2, @p3, @p4, '10690', 'T<D>', @p5)", sp + name, sp, ap, op, mobile, time);
        Add("a", 230001, 11, "13700000001", day.AddHours(8));
        Add("b", 230002, 11, "13700000001", day.AddHours(9));
        Add("c", 230001, 12, "13700000001", day.AddHours(10));
        Add("d", 230001, 11, "13700000002", day.AddHours(11));
        Add("e", 230001, 11, "13700000001", day.AddDays(1));
        string Page(int count, params string[] f) => Html(Data("GwDm.ashx", new[] { "action", "loadGwDmPageList", "SelectedSpID", sp }.Concat(f).ToArray()), "htmlContent", "totalCount", count);
        Assert.Contains(sp + "a", Page(1, "SelectedApID", "230001", "SelectedOpID", "11", "SelectedDestnationID", "13700000001", "SelectedDate", D(day)));
        // No date is given here and all five rows count; with page size 1, the fifth page holds
        // the oldest, a.
        Assert.Contains(sp + "a", Page(5, "pageSize", "1", "pageIndex", "5"));
        Assert.Contains("T&lt;D&gt;", Page(5));
    }

    [Fact]
    public void Reports_of_a_time_range_are_filtered_and_paged()
    {
        string sp = Tag(); var day = Day();
        Rm(sp + "a", sp, day.AddHours(9), mobile: "13600000001");
        Rm(sp + "b", sp, day.AddHours(10), mobile: "13600000002");
        Rm(sp + "c", sp, day.AddHours(12), mobile: "13600000001");
        string Page(int count, params string[] f) => Html(Data("GwRm.ashx", new[] { "action", "loadGwRmPageList", "SelectedSpID", sp, "SelectedDate", D(day) }.Concat(f).ToArray()), "html", "count", count);
        // The 08:00–11:00 window leaves a and b, and the mobile filter leaves only a.
        Assert.Contains(sp + "a", Page(1, "beginTime", "08:00:00", "endTime", "11:00:00", "SelectedDestnationID", "13600000001", "SelectedApID", "230001", "SelectedOpID", "11", "clientID", "C1"));
        // From 00:00 with no end time, all three rows count; newest first, the second one-row page
        // is b.
        Assert.Contains(sp + "b", Page(3, "beginTime", "00:00:00", "pageSize", "1", "pageIndex", "2"));
    }

    [Fact]
    public void Report_counts_are_grouped_by_each_checked_dimension()
    {
        string sp = Tag(); var day = Day();
        // Rows are g1 at access point 230001 and channel 11, delivered; g2 at 230001/12, UNDELIV;
        // g3 at 230002/12, delivered; g4 at 230002/12, EXPIRED.
        Rm("g1", sp, day.AddHours(1), 230001, 11);
        Rm("g2", sp, day.AddHours(1), 230001, 12, "UNDELIV");
        Rm("g3", sp, day.AddHours(1), 230002, 12);
        Rm("g4", sp, day.AddHours(1), 230002, 12, "EXPIRED");
        string[] Grouped(int option) => Groups(Data("GwRm.ashx", "action", "loadGwRmPushPageList", "statisoption", option.ToString(), "SelectedSpID", sp, "queryDate", D(day), "beginTime", "00:00:00").GetProperty("html").GetString());
        // Each row ends with the DELIVRD count, then the count of other states. By channel (option
        // 2), 11 holds only g1, giving 1|0, and 12 holds g3 against g2 and g4, giving 1|2. Option
        // 3 pairs access point with channel, option 4 groups by SP, and option 0 gives only the
        // totals, 2|2.
        Assert.Equal(new[] { "230001|1|1", "230002|1|1" }, Grouped(1));
        Assert.Equal(new[] { "11|1|0", "12|1|2" }, Grouped(2));
        Assert.Equal(new[] { sp + "|2|2" }, Grouped(4));
        Assert.Equal(new[] { "230001|11|1|0", "230001|12|0|1", "230002|12|1|1" }, Grouped(3));
        Assert.Equal(new[] { "2|2" }, Grouped(0));
    }

    [Fact]
    public void Repush_queues_only_the_matching_reports_and_lists_them_for_the_day()
    {
        string sp = Tag(); var day = Day();
        Rm(sp + "a", sp, day.AddHours(10), mobile: "13500000001");
        Rm(sp + "b", sp, day.AddHours(10.5), mobile: "13500000001", stat: "UNDELIV");
        Rm(sp + "c", sp, day.AddHours(10.5), mobile: "13500000002");
        Rm(sp + "d", sp, day.AddHours(12), mobile: "13500000001");
        Rm(sp + "e", Tag(), day.AddHours(10), mobile: "13500000001");
        string Push(bool ok, string mobile) => new Client().Expect(ok, "GwRm.ashx", "action", "gwRmPushList", "SelectedDate", D(day), "beginTime", "09:00:00", "endTime", "11:00:00", "SelectedSpID", sp, "SelectedDestnationID", mobile).GetString();
        // Within 09:00–11:00, for this SP and mobile, a and b match, b despite UNDELIV; c has
        // another mobile, d is at 12:00 and e has another SP.
        Assert.Equal("重推2个报告成功！", Push(true, "13500000001"));
        // When no report matches, the repush is refused.
        Assert.Equal("重推报告失败", Push(false, "13500000009"));
        // The day's resend list shows the two queued reports as still being processed.
        var html = Html(Data("GwRm.ashx", "action", "loadGwRmSendPageList", "SelectedDate", D(day)), "html", "count", 2);
        Assert.Contains(sp + "a", html); Assert.Contains(sp + "b", html); Assert.Contains("正在处理...", html);
    }

    [Fact]
    public void Push_request_is_recorded_for_the_gateway()
    {
        string ap = Tag();
        Assert.Equal("状态报告推动成功！", Data("GwRm.ashx", "action", "loadPush", "SelectedApID", ap, "queryDate", "2020-01-02", "beginTime", "08:00:00", "endTime", "09:00:00").GetString());
        // The queryDate is kept in the PUSH_DATA JSON text, which is found by the unique
        // access-point tag.
        Assert.Contains("\"queryDate\":\"2020-01-02\"", Site.Scalar("SELECT PUSH_DATA FROM GW_RM_PUSH WHERE PUSH_DATA LIKE '%' || @p0 || '%'", ap).ToString());
    }

    [Fact]
    public void Repush_page_and_its_scripts_are_served()
    {
        var client = new Client();
        var page = client.Get("GwRmResend.aspx");
        // Each script the page references is fetched as well and must not be empty.
        foreach (var script in new[] { "Js/Common.js", "Js/Common.Paging.js", "Js/gwrrequentrequest.js" })
        {
            Assert.Contains(script, page);
            Assert.NotEmpty(client.Get(script));
        }
    }
}
