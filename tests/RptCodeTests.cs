/*
 * Checks the report-code list page and its edit page. Both take plain form posts and GET links and
 * answer HTML with script alerts rather than JSON. Rows are inserted and read back directly in
 * GW_RPT_CODE, keyed by old code, and random old codes keep the tests apart. The tests cover
 * listing, add, edit, single and multi-delete, the three-character minimum, and the refusals for
 * users lacking a right.
 */
using System;
using Xunit;

public class RptCodeTests
{
    const string Page = "GwRptCodeUpdate.aspx";

    /// <summary>
    /// R plus nine hex characters makes a ten-character old code.
    /// </summary>
    static string Code() => "R" + Guid.NewGuid().ToString("N").Substring(0, 9);

    static void Insert(string oldCode, string newCode = "1069000", string remark = "备注") =>
        Site.Exec("INSERT INTO GW_RPT_CODE (OLD_CODE, NEW_CODE, REMARK) VALUES (@p0, @p1, @p2)", oldCode, newCode, remark);

    /// <summary>
    /// Null when no row holds the old code.
    /// </summary>
    static string NewCodeOf(string oldCode) => (string)Site.Scalar("SELECT NEW_CODE FROM GW_RPT_CODE WHERE OLD_CODE = @p0", oldCode);

    /// <summary>
    /// True only when exactly one row holds this old code.
    /// </summary>
    static bool Exists(string oldCode) => Convert.ToInt64(Site.Scalar("SELECT COUNT(*) FROM GW_RPT_CODE WHERE OLD_CODE = @p0", oldCode)) == 1;

    [Fact]
    public void List_shows_each_code_with_its_links()
    {
        string code = Code();
        Insert(code, "1069123", "透传说明");
        string page = Site.Login().Get("GwRptCode.aspx");
        Assert.Contains($"<td>{code}</td><td>1069123</td><td>透传说明</td>", page);
        // The ampersand in each link is HTML-escaped in the page.
        Assert.Contains($"GwRptCodeUpdate.aspx?action=edit&amp;OldCode={code}", page);
        Assert.Contains($"GwRptCodeUpdate.aspx?action=del&amp;OldCode={code}", page);
        Assert.Contains("value='delSelect'", page);
        // A user holding 1031, 1032 and 1034 gets the refusal alert and sees none of the rows.
        page = Site.Login(Site.User(1031, 1032, 1034), "secret1").Get("GwRptCode.aspx");
        Assert.Contains("alert('您没有该操作权限！')", page);
        Assert.DoesNotContain(code, page);
    }

    [Fact]
    public void Add_form_saves_a_new_code()
    {
        var client = Site.Login();
        Assert.Contains("value=\"addDeal\"", client.Get(Page));
        string code = Code();
        Assert.Contains("alert('添加成功！');location.href='GwRptCode.aspx'", client.Send(Page, "action", "addDeal", "OldCode", code, "NewCode", "1069456", "Remark", "新增"));
        Assert.Equal("1069456", NewCodeOf(code));
        // Adding the same old code again fails, so a second row for one old code is refused.
        Assert.Contains("alert('添加失败！')", client.Send(Page, "action", "addDeal", "OldCode", code, "NewCode", "1069457"));
    }

    [Fact]
    public void Edit_shows_the_code_and_saves_it()
    {
        var client = Site.Login();
        string code = Code();
        Insert(code, "1069001");
        string form = client.Get($"{Page}?action=edit&OldCode={code}");
        Assert.Contains("value=\"editDeal\"", form);
        Assert.Contains("value=\"1069001\"", form);
        Assert.Contains("alert('修改成功！');location.href='GwRptCode.aspx'", client.Send(Page, "action", "editDeal", "OldCode", code, "NewCode", "1069002", "Remark", "改"));
        Assert.Equal("1069002", NewCodeOf(code));
    }

    [Fact]
    public void Del_removes_the_code()
    {
        var client = Site.Login();
        string code = Code();
        Insert(code);
        Assert.Contains("alert('删除成功！');location.href='GwRptCode.aspx'", client.Get($"{Page}?action=del&OldCode={code}"));
        Assert.False(Exists(code));
        // A second delete of the same code reports failure, since the row is already gone.
        Assert.Contains("alert('删除失败！')", client.Get($"{Page}?action=del&OldCode={code}"));
    }

    [Fact]
    public void A_code_shorter_than_3_is_refused()
    {
        var client = Site.Login();
        string code = Code();
        // The old code has ten characters, so only the two-character new code trips the minimum.
        // Nothing is stored.
        Assert.Contains("alert('新旧代码不能少于3位！')", client.Send(Page, "action", "addDeal", "OldCode", code, "NewCode", "10"));
        Assert.False(Exists(code));
    }

    [Fact]
    public void A_missing_right_is_refused()
    {
        var client = Site.Login(Site.User(1031), "secret1");
        string code = Code();
        Insert(code, "1069001");
        // User 1031 is refused edit, single delete and multi-delete alike.
        Assert.Contains("alert('您没有该操作权限！')", client.Send(Page, "action", "editDeal", "OldCode", code, "NewCode", "1069002"));
        Assert.Contains("alert('您没有该操作权限！')", client.Get($"{Page}?action=del&OldCode={code}"));
        Assert.Contains("alert('您没有该操作权限！')", client.Send(Page, "action", "delSelect", "OldCode", code));
        // The refused edit left the new code as inserted.
        Assert.Equal("1069001", NewCodeOf(code));
        // Users holding 1032 and 1034 are refused even the plain form page.
        Assert.Contains("alert('您没有该操作权限！')", Site.Login(Site.User(1032, 1034), "secret1").Get(Page));
    }

    [Fact]
    public void DelSelect_deletes_only_the_named_codes()
    {
        var client = Site.Login();
        string a = Code(), b = Code(), c = Code();
        Insert(a); Insert(b); Insert(c);
        // OldCode is posted twice; a and c are deleted while b stays.
        Assert.Contains("alert('删除成功！')", client.Send(Page, "action", "delSelect", "OldCode", a, "OldCode", c));
        Assert.False(Exists(a));
        Assert.True(Exists(b));
        Assert.False(Exists(c));
    }
}
