/*
 * Tests the operation-log and alarm-log screens by inserting rows directly into SYS_OPERATION_LOG
 * and GW_ALARM, each tagged with a unique GUID, then reading them back through the handlers. The
 * operation log is read as an admin, and a newly created user's login is checked to appear in it.
 * The alarm rows are timed after every existing alarm, so they lead the newest-first lists.
 */
using System;
using Xunit;

public class LogTests
{
    [Fact]
    public void Operation_log_lists_newest_first_with_menu_names_and_filters()
    {
        string tag = Guid.NewGuid().ToString("N");
        // This row is back-dated one hour so the second row is newer, and its remark contains <1>
        // to check HTML-encoding.
        Site.Exec("INSERT INTO SYS_OPERATION_LOG (USER_ID, USER_NAME, REF_ID, MENU_ID, RAMARK, IP, CREATE_TIME) VALUES (1, 'admin', 104, 1042, @p0, '10.1.1.1', now() - interval '1 hour')", "old " + tag + " <1>");
        Site.Exec("INSERT INTO SYS_OPERATION_LOG (USER_ID, USER_NAME, REF_ID, MENU_ID, RAMARK, IP, CREATE_TIME) VALUES (1, 'admin', 104, 1041, @p0, '10.1.1.1', now())", "new " + tag);
        var admin = Site.Login();
        var data = admin.Expect(true, "SysOperationLogHandler.ashx", "action", "loadLogPageList", "refid", "104", "ramark", tag, "userName", "admin");
        Assert.Equal(2, data.GetProperty("Item2").GetInt32());
        string html = data.GetProperty("Item1").GetString();
        // Newest first: the newer row comes before the older one, whose remark is encoded.
        Assert.True(html.IndexOf("new " + tag) < html.IndexOf("old " + tag + " &lt;1&gt;"));
        // REF_ID and MENU_ID are shown as menu names, with the sub-menu in grey under its parent.
        Assert.Contains("用户管理<div style=\"color:#9f9f9f;\">修改用户</div>", html);

        string account = Site.User();
        // Logging in as the new account writes a row under ref 10001.
        Site.Login(account, "secret1");
        html = admin.Expect(true, "SysOperationLogHandler.ashx", "action", "loadLogPageList", "refid", "10001", "userName", account).GetProperty("Item1").GetString();
        Assert.Contains("登录信息<div style=\"color:#9f9f9f;\">登录信息</div>", html);
    }

    [Fact]
    public void Operation_log_page_shows_types_and_client_IP()
    {
        string page = Site.Login().Get("SysOperationLog.aspx");
        Assert.Contains("<option value=\"404\">404-操作日志</option>", page);
        Assert.Contains("127.0.0.1", page);
        Assert.Contains("loadLogPageList", page);
        // A user created through Site.User(104) gets the no-permission alert instead of the page.
        Assert.Contains("alert('您没有该操作权限！')", Site.Login(Site.User(104), "secret1").Get("SysOperationLog.aspx"));
    }

    [Fact]
    public void Alarm_log_lists_latest_open_and_restored_alarms()
    {
        string tag = Guid.NewGuid().ToString("N");
        // Each insert is timed one minute after the latest alarm, or after now on an empty table,
        // so the open alarm, inserted second, is the newest and the restored one is next.
        const string Newest = "(SELECT COALESCE(MAX(ALARM_TIME), now()) + interval '1 minute' FROM GW_ALARM)";
        Site.Exec("INSERT INTO GW_ALARM (ALARM_TYPE, ALARM_CONTENT, ALARM_TIME, RESTORE_FLAG, RESTORE_TIME, RESTORE_CONTENT) VALUES ('LINK', @p0, " + Newest + ", 1, now(), @p1)", "down " + tag, "up " + tag);
        Site.Exec("INSERT INTO GW_ALARM (ALARM_TYPE, ALARM_CONTENT, ALARM_TIME, RESTORE_FLAG) VALUES ('QUEUE', @p0, " + Newest + ", 0)", "open " + tag);
        var client = new Client();
        var top = client.Expect(true, "AlarmLogHandler.ashx", "action", "getTopAlarmList");
        Assert.Equal("open " + tag, top[0].GetProperty("ALARM_CONTENT").GetString());
        Assert.Equal("down " + tag, top[1].GetProperty("ALARM_CONTENT").GetString());
        string open = client.Expect(true, "AlarmLogHandler.ashx", "action", "getUnrestoredAlarmList").ToString();
        Assert.Contains("open " + tag, open);
        Assert.DoesNotContain("down " + tag, open);
        // With page size 1, page 2 holds the second-newest alarm, the restored one, with its
        // restore text; page 1 holds the open alarm, marked as not restored.
        string html = client.Expect(true, "AlarmLogHandler.ashx", "action", "loadAlarmLogList", "pageSize", "1", "pageIndex", "2").GetProperty("Item1").GetString();
        Assert.Contains("down " + tag, html);
        Assert.Contains("<td>up " + tag + "</td>", html);
        html = client.Expect(true, "AlarmLogHandler.ashx", "action", "loadAlarmLogList", "pageSize", "1", "pageIndex", "1").GetProperty("Item1").GetString();
        Assert.Contains("open " + tag, html);
        Assert.Contains("未恢复", html);
    }
}
