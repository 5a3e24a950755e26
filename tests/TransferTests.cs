/*
 * Tests the number-transfer handler: saving a mobile number with a carrier label, listing it as
 * HTML, deleting it, and refusing duplicates or users without the needed right.
 */
using System;
using System.Text.Json;
using Xunit;

public class TransferTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test logs in afresh.
    /// </summary>
    readonly Client c = Site.Login();

    JsonElement Transfer(bool ok, params string[] f) => c.Expect(ok, "GwTransfer.ashx", f);
    /// <summary>
    /// Next(10000000, 99999999) always yields eight digits, so 139 plus 12345678 gives 13912345678.
    /// </summary>
    static string Mobile() => "139" + new Random().Next(10000000, 99999999);

    [Fact]
    public void Number_is_saved_listed_and_deleted()
    {
        string m = Mobile();
        Transfer(true, "action", "save", "telphone", m, "selectId", "联通&电信");
        // The carrier label comes back HTML-encoded, & becoming &amp;.
        Assert.Contains("<td>" + m + "</td><td>联通&amp;电信</td>", Transfer(true, "action", "loadGwTransfer", "mobile", m).GetProperty("jsonString").GetString());
        string id = Site.Scalar("SELECT ID FROM GW_TRANSFER WHERE MOBILE = @p0", m).ToString();
        Transfer(true, "action", "deleteMobile", "mobileId", id);
        Assert.Equal(0, Transfer(true, "action", "loadGwTransfer", "mobile", m).GetProperty("totalRec").GetInt32());
    }

    [Fact]
    public void A_number_saved_twice_is_refused()
    {
        string m = Mobile();
        Transfer(true, "action", "save", "telphone", m, "selectId", "电信");
        // Uniqueness is by number alone; a different carrier is still refused.
        Assert.Equal("手机号码已存在！", Transfer(false, "action", "save", "telphone", m, "selectId", "移动").GetString());
    }

    [Fact]
    public void Saving_and_deleting_need_right_108()
    {
        var user = Site.Login(Site.User(109), "secret1");
        Assert.Equal("您没有该操作权限！", user.Expect(false, "GwTransfer.ashx", "action", "save", "telphone", Mobile(), "selectId", "移动").GetString());
        Assert.Equal("您没有该操作权限！", user.Expect(false, "GwTransfer.ashx", "action", "deleteMobile", "mobileId", "1").GetString());
    }
}
