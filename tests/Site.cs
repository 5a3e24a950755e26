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

    static Site()
    {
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
        using var conn = new NpgsqlConnection(ConnectionString);
        conn.Open();
        using var cmd = new NpgsqlCommand(sql, conn);
        for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("p" + i, args[i] ?? DBNull.Value);
        return cmd.ExecuteScalar();
    }

    /// <summary>A user holding exactly the given rights; returns its account (password 'secret1').</summary>
    public static string User(params int[] rights)
    {
        string account = "u" + Guid.NewGuid().ToString("N").Substring(0, 10);
        int id = Convert.ToInt32(Scalar("INSERT INTO SYS_USER (ACCOUNT, PASSWORD, IS_ENCRYPTION) VALUES (@p0, md5('secret1'), 1) RETURNING USER_ID", account));
        foreach (int right in rights) Exec("INSERT INTO SYS_USER_MENU (USER_ID, MENU_ID) VALUES (@p0, @p1)", id, right);
        return account;
    }
}

/// <summary>A browser-like client with its own session cookie.</summary>
public class Client
{
    public readonly HttpClient Http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Site.Url) };

    public string Captcha()
    {
        _ = Http.GetByteArrayAsync("Code.aspx").Result;
        return Http.GetStringAsync("test_captcha_probe.aspx").Result.Trim();
    }

    public string Get(string path) => Http.GetStringAsync(path).Result;

    /// <summary>Posts form fields given as name, value, name, value …; returns the parsed JSON answer.</summary>
    public JsonElement Post(string path, params string[] fields)
    {
        var form = new List<KeyValuePair<string, string>>();
        for (int i = 0; i < fields.Length; i += 2) form.Add(new(fields[i], fields[i + 1]));
        var answer = Http.PostAsync(path, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
        return JsonDocument.Parse(answer).RootElement.Clone();
    }

    /// <summary>Posts and asserts the outcome; returns Data.</summary>
    public JsonElement Expect(bool success, string path, params string[] fields)
    {
        var result = Post(path, fields);
        Assert.True(result.GetProperty("Success").GetBoolean() == success, result.ToString());
        return result.GetProperty("Data");
    }
}
