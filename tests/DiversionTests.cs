/*
 * Tests the traffic-diversion rules, the mobile-area list that supplies the rule editor's
 * provinces, and the keyword strategy tester. One logged-in admin client is created on first use
 * and shared by the class for rule posts and page fetches; the mobile-area handler and the
 * strategy tester get new clients. Rules are saved as JSON arrays of items, each with a Mode and
 * optional keyword, segment, province, length and per-carrier channel fields. The tests check both
 * the stored GW_DIVERTER content and the GW_DIVERTER_ITEM rows written with it.
 */
using System;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

public class DiversionTests
{
    /// <summary>
    /// Lazy defers Site.Login to the first use and keeps that session for every test in the class.
    /// </summary>
    static readonly Lazy<Client> Admin = new Lazy<Client>(() => Site.Login());

    static JsonElement Diverter(bool ok, params string[] f) => Admin.Value.Expect(ok, "gwdiverterHandler.ashx", f);

    /// <summary>
    /// DiverterID 0 creates a rule, and an existing id updates it.
    /// </summary>
    static JsonElement Save(string name, string content, int id = 0) =>
        Diverter(true, "action", "editDeal", "DiverterID", id.ToString(), "DiverterName", name, "Content", content);

    /// <summary>
    /// Rule names carry a Uid, so the lookup finds a single row.
    /// </summary>
    static int IdOf(string name) => Convert.ToInt32(Site.Scalar("SELECT DIVERTER_ID FROM GW_DIVERTER WHERE DIVERTER_NAME = @p0", name));

    static string Strategy(string src, string words) =>
        new Client().Post("GwStrategyTestHandler.ashx", "srcContent", src, "wordList", words).GetProperty("Result").GetString();

    [Fact]
    public void Mobile_segments_are_listed_by_segment_province_and_card_type()
    {
        string p = "省" + Site.Uid();
        Site.Exec("INSERT INTO GW_MOBILE_AREA (MOBILE_SEGMENT, PROVINCE, CITY, CARD_TYPE) VALUES ('1390571', @p0, '杭州', '神州行'), ('1380010', @p0, '宁波', '全球通')", p);
        // Every query is restricted to this test's unique province, so the two inserted segments
        // are the whole data set.
        JsonElement List(params string[] f) => new Client().Expect(true, "GwMobileAreaHandler.ashx", new[] { "action", "loadMobileAreaPageList", "province", p }.Concat(f).ToArray());
        Assert.Equal(2, List().GetProperty("TotalRecord").GetInt32());
        // Both the segment 139 and the card type 神州行 leave only 1390571.
        var one = List("segment", "139", "cardtype", "神州行");
        Assert.Equal(1, one.GetProperty("TotalRecord").GetInt32());
        // Province and city are joined by a hyphen.
        Assert.Contains($"<td>1390571</td><td>{p}-杭州</td>", one.GetProperty("Content").GetString());
        // 1999 matches neither segment.
        Assert.Contains("暂无数据", List("segment", "1999").GetProperty("Content").GetString());
        Assert.Contains("GwMobileAreaHandler.ashx", Admin.Value.Get("GwMobileArea.aspx"));
    }

    [Fact]
    public void Diversion_list_describes_each_rule_with_its_channels_names()
    {
        string name = "规则&" + Site.Uid(), op = "通道&" + Site.Uid();
        int opID = Site.NewOp(op);
        // Mode 4 is described as a province match in the list; CTOPID links the channel, whose id
        // and encoded name then appear.
        Save(name, $"[{{\"Mode\":4,\"Province\":\"北京\",\"CTOPID\":{opID}}}]");
        Assert.Contains("gwdiverterHandler.ashx", Admin.Value.Get("GwDiverter.aspx"));
        string html = Diverter(true, "action", "loadGwDiverter").GetProperty("HTML").GetString();
        Assert.Contains($"<td>{IdOf(name)}</td><td>{name.Replace("&", "&amp;")}</td>", html);
        Assert.Contains("当短信号码匹配 “省份” 时", html);
        Assert.Contains($"{opID}-{op.Replace("&", "&amp;")}", html);
    }

    [Fact]
    public void EditDeal_creates_then_updates_and_delete_removes_the_rule_and_its_items()
    {
        string name = "规则" + Site.Uid();
        Save(name, "[{\"Mode\":1,\"Keywords\":\"旧\"}]");
        int id = IdOf(name);
        // The update replaces the items: the old single item is gone and two new ones follow.
        Save(name + "改", "[{\"Mode\":1,\"Keywords\":\"新\"},{\"Mode\":2,\"SmMinLength\":5,\"SmMaxLength\":60}]", id);
        Assert.Equal(name + "改", Site.Scalar("SELECT DIVERTER_NAME FROM GW_DIVERTER WHERE DIVERTER_ID = @p0", id));
        // Each item renders as MODE:KEYWORDS:min-max in ITEM_ID order; missing lengths come out as
        // 0 and a missing keyword as empty, giving 1:新:0-0|2::5-60.
        Assert.Equal("1:新:0-0|2::5-60", Site.Scalar("SELECT string_agg(MODE || ':' || COALESCE(KEYWORDS, '') || ':' || SM_MIN_LENGTH || '-' || SM_MAX_LENGTH, '|' ORDER BY ITEM_ID) FROM GW_DIVERTER_ITEM WHERE DIVERTER_ID = @p0", id));
        Assert.Equal("删除成功", Diverter(true, "action", "delete", "did", id.ToString()).GetString());
        // Deleting the rule removes its items as well.
        Assert.Equal(0L, Site.Scalar("SELECT COUNT(*) FROM GW_DIVERTER_ITEM WHERE DIVERTER_ID = @p0", id));
        Assert.Null(Site.Scalar("SELECT DIVERTER_ID FROM GW_DIVERTER WHERE DIVERTER_ID = @p0", id));
    }

    [Fact]
    public void Editor_shows_provinces_channels_and_in_edit_the_rules_items()
    {
        string p = "省" + Site.Uid(), name = "规则" + Site.Uid();
        Site.Exec("INSERT INTO GW_MOBILE_AREA (MOBILE_SEGMENT, PROVINCE) VALUES ('1350000', @p0), ('1350001', @p0)", p);
        int opID = Site.NewOp("通道" + Site.Uid());
        string add = Admin.Value.Get("GwDiverterUpdate.aspx?action=add");
        // The province appears once despite two segment rows, so the editor lists each province
        // once.
        Assert.Single(Regex.Matches(add, $"value=\"{p}\" name=\"provinceData\""));
        Assert.Contains($"<option value=\"{opID}\">{opID}-", add);
        Save(name, $"[{{\"Mode\":4,\"Province\":\"{p},北京\",\"SmMinLength\":3,\"CMOPID\":{opID}}}]");
        string edit = WebUtility.HtmlDecode(Admin.Value.Get($"GwDiverterUpdate.aspx?action=edit&DiverterID={IdOf(name)}"));
        Assert.Contains($"value=\"{name}\"", edit);
        Assert.Contains($"\"SmMinLength\":3", edit);
        // In edit mode, the comma-separated provinces come back as a JSON array encoded inside a
        // string, checked after HTML-decoding.
        Assert.Contains($"\"Province\":\"[\\\"{p}\\\",\\\"北京\\\"]\"", edit);
        Assert.Contains($"\"CMOPID\":{opID}", edit);
    }

    [Fact]
    public void Strategy_test_reports_the_first_matching_word_with_star_spanning_characters()
    {
        // 发票 does not occur. 信用*贷款 matches because * spans 卡免费, and it is the word reported,
        // though 免费 also occurs. Both ； and , separate words.
        Assert.StartsWith("匹配关键词：信用*贷款；", Strategy("办理信用卡免费贷款", "发票；信用*贷款,免费"));
        // Here 信用 and 贷款 are 14 characters apart (卡 plus 13 digits), and no match is found.
        Assert.StartsWith("没有找到匹配内容；", Strategy("信用卡0123456789012贷款", "信用*贷款"));
    }

    [Fact]
    public void EditDeal_refuses_a_taken_name_and_content_over_5000_characters()
    {
        string name = "规则" + Site.Uid();
        Save(name, "[]");
        Assert.Equal("该策略名称已经存在", Diverter(false, "action", "editDeal", "DiverterID", "0", "DiverterName", name, "Content", "[]").GetString());
        // 5000 x characters plus the surrounding JSON exceed the 5000-character limit.
        string big = $"[{{\"Mode\":1,\"CMExtParams\":\"{new string('x', 5000)}\"}}]";
        Assert.Equal("导流规则不能超过5000字符", Diverter(false, "action", "editDeal", "DiverterID", "0", "DiverterName", name + "长", "Content", big).GetString());
        // The refused rule is not stored.
        Assert.Null(Site.Scalar("SELECT DIVERTER_ID FROM GW_DIVERTER WHERE DIVERTER_NAME = @p0", name + "长"));
    }

    [Fact]
    public void Stored_content_drops_keywords_segments_provinces_while_items_keep_them()
    {
        string name = "规则" + Site.Uid();
        Save(name, "[{\"Mode\":1,\"Keywords\":\"贷款,发票\",\"CMOPID\":600001},{\"Mode\":3,\"Segments\":\"135,136,137\",\"Province\":\"北京\"}]");
        int id = IdOf(name);
        var content = JsonDocument.Parse((string)Site.Scalar("SELECT CONTENT FROM GW_DIVERTER WHERE DIVERTER_ID = @p0", id)).RootElement;
        foreach (var item in content.EnumerateArray())
            foreach (var f in new[] { "Keywords", "Segments", "Province" }) Assert.Equal("", item.GetProperty(f).GetString());
        Assert.Equal(600001, content[0].GetProperty("CMOPID").GetInt32());
        // concat treats NULL as empty, so missing fields show as nothing between the pipes.
        Assert.Equal("贷款,发票||", Site.Scalar("SELECT concat(KEYWORDS, '|', SEGMENTS, '|', PROVINCE) FROM GW_DIVERTER_ITEM WHERE DIVERTER_ID = @p0 AND MODE = 1", id));
        Assert.Equal("|135,136,137|北京", Site.Scalar("SELECT concat(KEYWORDS, '|', SEGMENTS, '|', PROVINCE) FROM GW_DIVERTER_ITEM WHERE DIVERTER_ID = @p0 AND MODE = 3", id));
    }
}
