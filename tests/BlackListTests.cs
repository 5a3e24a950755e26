/*
 * Exercises the black-list handler end to end: pools are created, listed, renamed and deleted, and
 * numbers are added, removed and bulk-imported from txt or zip uploads. Each test builds its own
 * pool through NewPool. The pool's name carries a fresh Site.Uid and an ampersand, so listings are
 * also checked for HTML-encoding. Requests go through one Client per test instance, via Black for
 * form posts and Import for multipart uploads. Refusals are read back as message strings, and
 * results are cross-checked by querying the database through Site.Scalar and Count.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using Xunit;

public class BlackListTests
{
    readonly Client c = new Client();

    /// <summary>
    /// Posts the name/value pairs in f to the black-list handler; ok states which outcome the test
    /// expects, and on refusal the returned element is read as the message string.
    /// </summary>
    JsonElement Black(bool ok, params string[] f) => c.Expect(ok, "GwBlackMobileHandler.ashx", f);
    /// <summary>
    /// An 11-digit number starting with 138; Next's upper bound is exclusive, so the suffix runs
    /// from 10000000 to 99999998 and always has eight digits.
    /// </summary>
    static string Mobile() => "138" + new Random().Next(10000000, 99999999);
    /// <summary>
    /// Converts the scalar to long, whichever numeric type the database driver returns, so counts
    /// compare directly with long values.
    /// </summary>
    static long Count(string sql, params object[] args) => Convert.ToInt64(Site.Scalar(sql, args));

    string NewPool(out string name)
    {
        // The ampersand makes each listing assertion also check that the name is HTML-encoded,
        // with & shown as &amp;.
        name = "池&" + Site.Uid();
        Black(true, "action", "save", "poolName", name);
        // The id is read back by name, which the Uid suffix keeps unique, and the handler refuses
        // duplicate names anyway.
        return Site.Scalar("SELECT BLACKPOOL_ID FROM GW_BLACKPOOL WHERE POOL_NAME = @p0", name).ToString();
    }

    JsonElement Import(bool ok, string pool, string fileName, byte[] content)
    {
        // action selects the import, ablackpool names the target pool, and certPath carries the
        // file under fileName, whose extension decides between txt, zip or refusal.
        var form = new MultipartFormDataContent { { new StringContent("txtimportBlackMobile"), "action" }, { new StringContent(pool), "ablackpool" }, { new ByteArrayContent(content), "certPath", fileName } };
        return c.Expect(ok, "GwBlackMobileHandler.ashx", form);
    }

    [Fact]
    public void Pool_is_created_listed_renamed_and_deleted()
    {
        string id = NewPool(out string name);
        string html = Black(true, "action", "loadGwBlackPool", "poolName", name).GetProperty("Item1").GetString();
        // The listing shows the encoded name and the pool id in adjacent cells.
        Assert.Contains("<td>" + name.Replace("&", "&amp;") + "</td><td>" + id + "</td>", html);
        Assert.Contains("data-name=\"" + name.Replace("&", "&amp;") + "\"", html);
        Black(true, "action", "update", "poolID", id, "poolName", name + "改");
        Assert.Equal(name + "改", Black(true, "action", "getGwBlackPool", "poolID", id).GetProperty("PoolName").GetString());
        Black(true, "action", "deletePool", "poolID", id);
        // After deletion, a search by the name returns the empty-table marker instead of a row.
        Assert.Contains("暂无信息", Black(true, "action", "loadGwBlackPool", "poolName", name).GetProperty("Item1").GetString());
    }

    [Fact]
    public void Global_pool_is_listed_without_edit_or_delete()
    {
        string html = Black(true, "action", "loadGwBlackPool", "poolName", "全局黑名单").GetProperty("Item1").GetString();
        // The global pool is listed with id 0, and no edit link text appears for it.
        Assert.Contains("data-id=\"0\"", html);
        Assert.DoesNotContain("编辑", html);
    }

    [Fact]
    public void A_pool_name_taken_by_another_pool_is_refused_on_save_and_update()
    {
        NewPool(out string name);
        string other = NewPool(out _);
        // A save with a taken name and an update that gives another pool that name both return the
        // same duplicate-name message.
        Assert.Equal("黑名单池名称已存在！", Black(false, "action", "save", "poolName", name).GetString());
        Assert.Equal("黑名单池名称已存在！", Black(false, "action", "update", "poolID", other, "poolName", name).GetString());
    }

    [Fact]
    public void A_pool_used_by_a_channel_is_not_deleted()
    {
        string id = NewPool(out _);
        // Binding a channel to the pool is what blocks its deletion.
        Site.NewOp(blackPoolID: int.Parse(id));
        Assert.Equal("通道信息配置中正在使用该黑名单池，不能删除！", Black(false, "action", "deletePool", "poolID", id).GetString());
    }

    [Fact]
    public void Segments_are_saved_cleaned_and_read_back()
    {
        string id = NewPool(out _);
        // Comma, space, semicolon and newline all separate entries. The non-numeric abc and the
        // repeated 139 are dropped and first-seen order is kept, giving 139,138,1350.
        Black(true, "action", "saveMobileSegMent", "pid", id, "mobileData", "139, 138;abc\n139 1350");
        Assert.Equal("139,138,1350", Black(true, "action", "getMobileSegment", "pid", id).GetProperty("MobileSegMent").GetString());
    }

    [Fact]
    public void Number_is_added_looked_up_and_deleted()
    {
        string id = NewPool(out string name), m = Mobile();
        Black(true, "action", "addGwBlackMobile", "blackpool", id, "mobile", m);
        Assert.Contains("<td>" + m + "</td><td>" + name.Replace("&", "&amp;") + "</td>", Black(true, "action", "loadGwBlackMobile", "blackpool", id, "mobile", m).GetProperty("html").GetString());
        Black(true, "action", "deleteMobile", "poolID", id, "mobile", m);
        Assert.Contains("暂无信息", Black(true, "action", "loadGwBlackMobile", "blackpool", id, "mobile", m).GetProperty("html").GetString());
    }

    [Fact]
    public void A_number_added_twice_to_a_pool_is_refused()
    {
        string id = NewPool(out _), m = Mobile();
        Black(true, "action", "addGwBlackMobile", "blackpool", id, "mobile", m);
        Assert.Equal("黑名单号码已存在！", Black(false, "action", "addGwBlackMobile", "blackpool", id, "mobile", m).GetString());
        // The same number is accepted in a different pool, so uniqueness holds per pool.
        Black(true, "action", "addGwBlackMobile", "blackpool", NewPool(out _), "mobile", m);
    }

    [Fact]
    public void Truncate_clears_every_number()
    {
        Black(true, "action", "addGwBlackMobile", "blackpool", NewPool(out _), "mobile", Mobile());
        Black(true, "action", "truntateBlackMobile");
        // The count covers the whole table, because truncation empties numbers of every pool.
        Assert.Equal(0, Count("SELECT COUNT(*) FROM GW_BLACKPOOL_MOBILE"));
    }

    [Fact]
    public void Import_of_txt_and_zip_counts_each_good_number_once_and_lists_the_bad_ones()
    {
        string id = NewPool(out _), a = Mobile(), b = Mobile(), d = Mobile();
        long events = Count("SELECT COUNT(*) FROM GW_EVENT_LOG");
        // Separators here are comma, CRLF, semicolon, space and pipe, giving the tokens a, b, a,
        // abc, 1234 and bx. a and b count once each (2), while abc, 1234 and bx are listed as bad
        // in order, each followed by a semicolon.
        var txt = Import(true, id, "a.txt", Encoding.UTF8.GetBytes($"{a},{b}\r\n{a};abc 1234|{b}x\n"));
        Assert.StartsWith("数量：2个", txt.GetProperty("html").GetString());
        Assert.EndsWith("错误号码包含：abc;1234;" + b + "x;", txt.GetProperty("html").GetString());
        // One import adds exactly one event-log row.
        Assert.Equal(events + 1, Count("SELECT COUNT(*) FROM GW_EVENT_LOG"));

        var zip = new MemoryStream();
        // leaveOpen keeps the MemoryStream usable after the archive is disposed, and disposing the
        // archive first writes its directory, so ToArray returns a complete zip.
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            foreach (var (file, text) in new[] { ("x.txt", $"{a}\n{d}\n"), ("y.txt", $"{d},12x") })
                using (var w = new StreamWriter(archive.CreateEntry(file).Open())) w.Write(text);
        // The upper-case .ZIP extension is still taken as a zip. Across both entries, a is already
        // in the pool and d appears twice, so only d is new (1), and 12x is the only bad token.
        var z = Import(true, id, "n.ZIP", zip.ToArray());
        Assert.StartsWith("数量：1个", z.GetProperty("html").GetString());
        Assert.EndsWith("错误号码包含：12x;", z.GetProperty("html").GetString());
        // a, b and d: three distinct numbers in the pool after both imports.
        Assert.Equal(3, Count("SELECT COUNT(*) FROM GW_BLACKPOOL_MOBILE WHERE BLACKPOOL_ID = @p0", int.Parse(id)));
    }

    [Fact]
    public void Import_takes_a_txt_file_over_4_MB()
    {
        // The base stays within 139xxxxxxxx, and adding up to 340000 keeps every number 11 digits
        // long and distinct.
        long first = 13900000000 + new Random().Next(0, 99000000);
        var text = new StringBuilder();
        // Each line is 11 digits plus CRLF, 13 bytes, so 340000 lines make 4,420,000 bytes, more
        // than 4 MB (4,194,304).
        for (long m = first; m < first + 340000; m++) text.Append(m).Append("\r\n");
        Assert.StartsWith("数量：340000个", Import(true, NewPool(out _), "big.txt", Encoding.UTF8.GetBytes(text.ToString())).GetProperty("html").GetString());
    }

    [Fact]
    public void Import_refuses_a_wrong_file_type()
    {
        // A .csv upload is refused with the message naming zip and txt as the allowed types.
        Assert.Equal("导入文件格式不正确，只允许导入zip或txt文件!", Import(false, NewPool(out _), "a.csv", Encoding.UTF8.GetBytes(Mobile())).GetString());
    }
}
