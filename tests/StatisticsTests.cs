/*
 * Seeds GW_STATIS_V3 rows and checks the statistics, profit and refund handlers that sum them into
 * HTML tables. Rows splits those tables into cell text. Every seeded row carries the same status
 * counts, Ap and Op, so each expected figure is a multiple or sum of them. Random account and
 * channel ids keep each test's rows apart from the others.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class StatisticsTests
{
    /// <summary>
    /// This client has no login; the statistics handlers are called through it and still answer
    /// success.
    /// </summary>
    readonly Client c = new Client();
    /// <summary>
    /// These are PostgreSQL to_char patterns posted as statistype: quoted text is literal, and
    /// YYYY, MM, DD and WW are year, month, day and week of year.
    /// </summary>
    const string Day = "YYYY\"年\"MM\"月\"DD\"日\"", Month = "YYYY\"年\"MM\"月\"", Week = "YYYY\"年第\"WW\"周\"";

    /// <summary>
    /// Picks a random channel id from 800000 to 999998.
    /// </summary>
    static int OpId() => 800000 + new Random().Next(0, 199999);

    /// <summary>A statistics row as the gateway writes it: AP and OP status counts 0–5, fees 4 (success) and 3 (failed).</summary>
    static void Row(string time, int ap, int op, string sp, string client, int[] apStatus, int[] opStatus, int apFee4 = 0, int apFee3 = 0, int opFee4 = 0, int opFee3 = 0) =>
        Site.Exec("INSERT INTO GW_STATIS_V3 (STATIS_TIME, AP_ID, OP_ID, SP_ID, CLIENT_ID, AP_STATUS0, AP_STATUS1, AP_STATUS2, AP_STATUS3, AP_STATUS4, AP_STATUS5,"
            + " OP_STATUS0, OP_STATUS1, OP_STATUS2, OP_STATUS3, OP_STATUS4, OP_STATUS5, AP_FEE4, AP_FEE3, OP_FEE4, OP_FEE3)"
            + " VALUES (@p0::timestamp, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, @p20)",
            new object[] { time, ap, op, sp, client }.Concat(apStatus.Cast<object>()).Concat(opStatus.Cast<object>()).Concat(new object[] { apFee4, apFee3, opFee4, opFee3 }).ToArray());

    /// <summary>
    /// Ap sums to 65 and Op to 57, the per-row AP and OP totals seen below; status 4 is 50 in both.
    /// </summary>
    static readonly int[] Ap = { 1, 2, 3, 4, 50, 5 }, Op = { 0, 0, 3, 0, 50, 4 };

    /// <summary>The data rows of an HTML table answer, each as its cells' text.</summary>
    static string[][] Rows(string html) => Regex.Matches(html, "<tr>(.*?)</tr>").Select(m =>
        Regex.Matches(m.Groups[1].Value, "<td[^>]*>(.*?)</td>").Select(d => Regex.Replace(d.Groups[1].Value, "<input[^>]*/>",
            i => Regex.Match(i.Value, "value=\"([^\"]*)\"").Groups[1].Value)).ToArray()).ToArray();

    /// <summary>
    /// A fixed window around the seeded months; filter holds extra name/value pairs such as spid.
    /// </summary>
    string[][] V3(string type, int option, params string[] filter) => Rows(c.Expect(true, "GwStatisV3.ashx", new[] { "action", "loadStatisV3",
        "begintime", "2026-03-01", "endtime", "2026-05-01", "statistype", type, "statisoption", option.ToString() }.Concat(filter).ToArray()).GetString());

    [Fact]
    public void LoadStatisV3_sums_the_status_counts_of_a_period()
    {
        string sp = Site.Uid();
        Row("2026-03-02 10:05", 230000, 0, sp, "", Ap, Op);
        Row("2026-03-02 18:30", 230000, 0, sp, "", Ap, Op);
        // Two rows on one day double each status: AP total 2×65=130, OP total 2×57=114, OP success
        // 2×50=100. The success rate is 100/114=87.72%, and the report rate matches
        // (100+8)/114=94.74%.
        var row = Assert.Single(V3(Day, 0, "spid", sp));
        // 时间, AP接收总量, 客户提交失败, 未转发, 失败(3+5), 未知, 需返还(0+2+3+5), OP提交总量, 失败, 未知, 成功, 成功率, 报告率
        Assert.Equal(new[] { "2026年03月02日", "130", "4", "2", "18", "6", "26", "114", "8", "6", "100", "87.72%", "94.74%" }, row);
    }

    [Fact]
    public void GetRealtimeStatis5m_gives_the_latest_five_minutes_in_and_out()
    {
        // Five minutes past the newest stored time makes this row alone the latest slice.
        var t = (DateTime)Site.Scalar("SELECT COALESCE(MAX(STATIS_TIME), now()::timestamp) + interval '5 minutes' FROM GW_STATIS_V3");
        int op = OpId();
        Row(t.ToString("yyyy-MM-dd HH:mm:ss"), 230002, op, Site.Uid(), "", Ap, Op);
        var data = c.Expect(true, "GwStatisV3.ashx", "action", "getRealtimeStatis5m");
        var inRow = Assert.Single(data.GetProperty("statis_indatas").EnumerateArray());
        Assert.Equal(230002, inRow.GetProperty("ap_id").GetInt32());
        // 65 and 57 are the Ap and Op sums of the single row.
        Assert.Equal(65, inRow.GetProperty("in_count").GetInt32());
        var outRow = Assert.Single(data.GetProperty("statis_outdatas").EnumerateArray());
        Assert.Equal(op, outRow.GetProperty("op_id").GetInt32());
        Assert.Equal(57, outRow.GetProperty("out_count").GetInt32());
    }

    [Fact]
    public void Each_checked_dimension_splits_the_rows()
    {
        int opX = OpId(), opY = opX + 1;
        string s1 = Site.Uid(), s2 = Site.Uid();
        Row("2026-03-02 10:00", 230000, opX, s1, "c" + s1, Ap, Op);
        Row("2026-03-02 11:00", 230001, opX, s2, "c" + s2, Ap, Op);
        Row("2026-03-02 12:00", 230000, opY, s1, "c" + s1, Ap, Op);
        // Option 0 merges all rows of opX into one row. The other options act as flags: 1 splits
        // by access point, 2 by channel, 4 by account and 8 by client.
        Assert.Single(V3(Month, 0, "opid", opX.ToString()));
        var byAp = V3(Month, 1, "opid", opX.ToString());
        Assert.Equal(new[] { "230000-HTTP接入点", "230001-CMPP接入点" }, byAp.Select(r => r[1]));
        // Row order is not checked, so both sides are sorted.
        Assert.Equal(new[] { s1, s2 }.OrderBy(s => s), V3(Month, 4, "opid", opX.ToString()).Select(r => r[1]).OrderBy(s => s));
        Assert.Equal(new[] { "c" + s1, "c" + s2 }.OrderBy(s => s), V3(Month, 8, "opid", opX.ToString()).Select(r => r[1]).OrderBy(s => s));
        Assert.Single(V3(Month, 0, "spid", s1));
        // Account s1 has rows on opX and opY, so option 2 gives two rows.
        Assert.Equal(2, V3(Month, 2, "spid", s1).Length);
    }

    [Fact]
    public void The_period_formats_group_by_month_and_week()
    {
        string sp = Site.Uid();
        Row("2026-03-02 10:00", 230000, 0, sp, "", Ap, Op);
        Row("2026-03-03 10:00", 230000, 0, sp, "", Ap, Op);
        Row("2026-04-01 10:00", 230000, 0, sp, "", Ap, Op);
        string[] Titles(string type) => V3(type, 0, "spid", sp).Select(r => r[0] + "=" + r[1]).ToArray();
        // The two rows of the first month merge to 2×65=130, and the next month holds one row of
        // 65.
        Assert.Equal(new[] { "2026年03月=130", "2026年04月=65" }, Titles(Month));
        // WW counts weeks from the first day of the year as (day−1)/7+1. Days 61 and 62 both give
        // week 9, and day 91 gives (91−1)/7+1=13.
        Assert.Equal(new[] { "2026年第09周=130", "2026年第13周=65" }, Titles(Week));
    }

    [Fact]
    public void LoadStatisProfit_gives_fees_and_profits_in_yuan()
    {
        string sp = Site.Uid();
        int op = OpId();
        // Fees come out divided by 1000: AP total (2000+160)/1000=2.16, OP total 0.216, gross
        // 2.16−0.216=1.944, net 2−0.2=1.8.
        Row("2026-03-02 10:00", 230000, op, sp, "", Ap, Op, apFee4: 2000, apFee3: 160, opFee4: 200, opFee3: 16);
        var html = c.Expect(true, "GwStatisProfitHandler.ashx", "action", "loadStatisProfit", "begintime", "2026-03-01", "endtime", "2026-04-01",
            "statistype", Month, "statisoption", "6", "spid", sp).GetString();
        // 时间, 通道, 账户, AP总费用, AP成功费用, OP总费用, OP成功费用, 毛利润, 净利润
        Assert.Equal(new[] { "2026年03月", "", sp, "2.16", "2", "0.216", "0.2", "1.944", "1.8" }, Assert.Single(Rows(html)));
    }

    /// <summary>
    /// Option 4 gives one row per account and month, followed by a total row.
    /// </summary>
    string[][] Refunds(string sp) => Rows(c.Expect(true, "GwStatisRefundHandler.ashx", "action", "loadStatisReturn",
        "begintime", "2026-03-01", "endtime", "2026-05-01", "statisoption", "4", "spid", sp).GetString());

    static string NewSp(int price)
    {
        string sp = Site.Uid();
        // The price is shown divided by 1000, so 50 reads 0.05.
        Site.Exec("INSERT INTO GW_SP (SP_ID, CLIENT_ID, PRICE) VALUES (@p0, 'c1', @p1)", sp, price);
        Row("2026-03-02 10:00", 230000, 0, sp, "c1", Ap, Op);
        Row("2026-04-02 10:00", 230000, 0, sp, "c1", Ap, Op);
        return sp;
    }

    [Fact]
    public void LoadStatisReturn_lists_what_is_due_per_month_and_a_total()
    {
        string sp = NewSp(50);
        // The amount due per month is AP statuses 0, 2, 3 and 5: 1+3+4+5=13. Failed is 4+5=9, not
        // forwarded is 1 and unknown is 3, and with nothing refunded yet this refund equals 13.
        var rows = Refunds(sp);
        // 勾选, 时间, 账户, AP接收总量, 需返还, 已返还, 发送失败, 未转发, 未知, 本次返还, 单价
        Assert.Equal(new[] { "", "2026年03月", "c1-" + sp, "65", "13", "0", "9", "1", "3", "13", "0.05" }, rows[0]);
        Assert.Equal("2026年04月", rows[1][1]);
        // The total row sums both months (130 is 2×65 and 26 is 2×13) and leaves this-refund and
        // price empty.
        Assert.Equal(new[] { "合计", "130", "26", "0", "18", "2", "6", "", "" }, rows[2]);
    }

    [Fact]
    public void StatisReturn_refuses_more_than_due_or_no_price_and_a_refund_lowers_what_is_due()
    {
        string sp = NewSp(50), free = NewSp(0);
        var admin = Site.Login();
        // the posted total, refunded count and price are the page's copies: the database's figures count
        string Return(bool ok, string title, string spid, string n, string price) => admin.Expect(ok, "GwStatisRefundHandler.ashx", "action", "statisReturn",
            "title", title, "spid", spid, "aptotal", "1000", "refund", "0", "txtfund", n, "price", price).GetString();
        // 14 exceeds the 13 due for the month.
        Assert.Equal("本次返还数量大于总返还量", Return(false, "2026年03月", sp, "14", "0.05"));
        // An account priced 0 is refused whatever price is posted.
        Assert.Equal("请核对" + free + "帐户及单价", Return(false, "2026年03月", free, "1", "5"));
        Site.Exec("DELETE FROM GW_SP WHERE SP_ID = @p0", free); // an account priced 0 only a test makes; the account list divides by price
        // With comma-separated rows, the second row's 14 over 13 refuses the whole post. The first
        // row's 5 is not stored either, since refunded reads 5 after the one later refund.
        Assert.Equal("本次返还数量大于总返还量", Return(false, "2026年03月,2026年04月", sp + "," + sp, "5,14", "0.05,0.05"));
        // The posted price 9.99 is ignored; the stored refund keeps the account price 50.
        Assert.Equal("操作成功", Return(true, "2026年03月", sp, "5", "9.99"));
        Assert.Equal(50, Convert.ToInt32(Site.Scalar("SELECT PRICE FROM GW_STATIS_REFUND WHERE SP_ID = @p0", sp)));
        var rows = Refunds(sp);
        // In the first month refunded is 5 and this refund falls to 13−5=8. The second month still
        // shows 13, and the total row's refunded column reads 5.
        Assert.Equal(new[] { "5", "8" }, new[] { rows[0][5], rows[0][9] });
        Assert.Equal("13", rows[1][9]);
        Assert.Equal("5", rows[2][3]);
    }

    /// <summary>The path a user holding only the given right ends on when opening the page.</summary>
    static string SentTo(string page, int right) => Site.Login(Site.User(right), "secret1").Http.GetAsync(page).Result.RequestMessage.RequestUri.AbsolutePath;

    [Fact]
    public void V3_page_lists_access_points_and_channels_and_needs_right_107()
    {
        int op = Site.NewOp();
        string page = Site.Login().Get("GwStatisV3.aspx");
        Assert.Contains("<option value=\"230001\">230001-CMPP接入点</option>", page);
        Assert.Contains($"<option value=\"{op}\">{op}-通道{op}</option>", page);
        // HttpClient follows the redirect, so a user holding only right 502 ends on Default.aspx.
        Assert.Equal("/Default.aspx", SentTo("GwStatisV3.aspx", 502));
    }

    [Fact]
    public void Profit_page_lists_channels_and_needs_right_502()
    {
        int op = Site.NewOp();
        Assert.Contains($"<option value=\"{op}\" >{op}-通道{op}</option>", Site.Login().Get("GwStatisProfit.aspx"));
        // A user holding only right 107 is redirected to Default.aspx from the profit page.
        Assert.Equal("/Default.aspx", SentTo("GwStatisProfit.aspx", 107));
    }
}
