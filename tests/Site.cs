using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The running site (started by scripts/test), its database and the MT stand-in.
/// </summary>
public static class Site
{
    public static readonly string Url = Env("SMSGW_URL", "http://127.0.0.1:8080/");
    public static readonly string Stub = Env("SMSGW_STUB", "http://127.0.0.1:8090/");
    public static readonly string ConnectionString = Env("SMSGW_DB", "Host=127.0.0.1;Port=5432;Database=smsgw;Username=smsgw;Password=smsgw");
    static readonly string Src = Env("SMSGW_SRC", Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../src")));

    // Stands in for the person who reads the captcha picture: prints Session["Code"]; removed when the run ends.
    static readonly string Probe = Path.Combine(Src, "test_captcha_probe.aspx");

    /// <summary>
    /// Client's Http field reads Site.Url, so creating the first Client writes the probe.
    /// </summary>
    static Site()
    {
        // Written into the site's source folder so the running site serves it next to Code.aspx.
        // It prints the captcha text held in the caller's session.
        File.WriteAllText(Probe, "<%@ Page Language=\"C#\" %><%= Session[\"Code\"] %>");
        AppDomain.CurrentDomain.ProcessExit += (s, e) => File.Delete(Probe);
    }

    static string Env(string name, string fallback) => Environment.GetEnvironmentVariable(name) ?? fallback;

    public static Client Login(string account = "admin", string password = "admin123")
    {
        var client = new Client();
        var result = client.Post("Session.ashx", "action", "login", "account", account, "password", password, "code", client.Captcha());
        Assert.True(result.GetProperty("Success").GetBoolean(), result.ToString());
        return client;
    }

    public static void Exec(string sql, params object[] args) => Scalar(sql, args);

    public static object Scalar(string sql, params object[] args)
    {
        // A new connection per call, so no transaction or session state carries from one call to
        // the next.
        using var conn = new NpgsqlConnection(ConnectionString);
        conn.Open();
        using var cmd = new NpgsqlCommand(sql, conn);
        // Arguments bind to @p0, @p1 … by position, and a null argument is sent as SQL NULL.
        for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("p" + i, args[i] ?? DBNull.Value);
        return cmd.ExecuteScalar();
    }

    public static string Uid() => Guid.NewGuid().ToString("N").Substring(0, 8);

    /// <summary>A channel row (OP_ID above 800000) as the gateway's own tables hold it; returns its id.</summary>
    public static int NewOp(string name = null, string accessCode = null, int blackPoolID = 0)
    {
        // Ids start above 800000 even on an empty table, so the first is 800001. The MAX is read
        // and the insert runs as two calls, which only works because tests run one at a time.
        int id = Convert.ToInt32(Scalar("SELECT GREATEST(COALESCE(MAX(OP_ID), 0), 800000) + 1 FROM GW_OP"));
        Exec("INSERT INTO GW_OP (OP_ID, OP_NAME, CLASS_NAME, SERVER_IP, SP_ID, PASSWORD, ACCESS_CODE, BLACKPOOL_ID) VALUES (@p0, @p1, 'CMPP20', '10.0.0.1', '1', 'p', @p2, @p3)",
            id, name ?? "通道" + id, accessCode, blackPoolID);
        return id;
    }

    /// <summary>A user holding exactly the given rights; returns its account (password 'secret1').</summary>
    public static string User(params int[] rights)
    {
        string account = "u" + Guid.NewGuid().ToString("N").Substring(0, 10);
        // The stored password is the MD5 of "secret1" with IS_ENCRYPTION = 1, which matches the
        // password the tests log these users in with.
        int id = Convert.ToInt32(Scalar("INSERT INTO SYS_USER (ACCOUNT, PASSWORD, IS_ENCRYPTION) VALUES (@p0, md5('secret1'), 1) RETURNING USER_ID", account));
        foreach (int right in rights) Exec("INSERT INTO SYS_USER_MENU (USER_ID, MENU_ID) VALUES (@p0, @p1)", id, right);
        return account;
    }
}

/// <summary>A browser-like client with its own session cookie.</summary>
public class Client
{
    /// <summary>
    /// The cookie container keeps the site's session cookie, so each Client is its own session.
    /// </summary>
    public readonly HttpClient Http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Site.Url) };

    public string Captcha()
    {
        // Fetching the picture makes the site store a new code in the session. The probe must come
        // after it, in the same session.
        _ = Http.GetByteArrayAsync("Code.aspx").Result;
        return Http.GetStringAsync("test_captcha_probe.aspx").Result.Trim();
    }

    public string Get(string path) => Http.GetStringAsync(path).Result;

    /// <summary>Posts form fields given as name, value, name, value …; returns the answer's text.</summary>
    public string Send(string path, params string[] fields)
    {
        var form = new List<KeyValuePair<string, string>>();
        // Fields come in pairs and a name may repeat. An odd count throws on the missing value.
        for (int i = 0; i < fields.Length; i += 2) form.Add(new(fields[i], fields[i + 1]));
        return Send(path, new FormUrlEncodedContent(form));
    }

    public string Send(string path, HttpContent body) => Http.PostAsync(path, body).Result.Content.ReadAsStringAsync().Result;

    /// <summary>Posts form fields; returns the parsed JSON answer.</summary>
    public JsonElement Post(string path, params string[] fields) => JsonDocument.Parse(Send(path, fields)).RootElement.Clone();

    /// <summary>Posts form fields (or a body, such as a file upload) and asserts the outcome; returns Data.</summary>
    public JsonElement Expect(bool success, string path, params string[] fields) => Expect(success, Post(path, fields));

    public JsonElement Expect(bool success, string path, HttpContent body) => Expect(success, JsonDocument.Parse(Send(path, body)).RootElement.Clone());

    /// <summary>
    /// Success must equal the expected outcome, and the whole answer becomes the failure message.
    /// Data is returned in both cases so refusal texts can be checked.
    /// </summary>
    static JsonElement Expect(bool success, JsonElement result)
    {
        Assert.True(result.GetProperty("Success").GetBoolean() == success, result.ToString());
        return result.GetProperty("Data");
    }
}
