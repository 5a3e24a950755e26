/*
 * Drives login, logout, password change, captcha and SMS verification through the session handler.
 * Each test uses its own client, so cookies and session state stay apart. Captcha codes come from
 * Client.Captcha, which loads the picture and then reads the session's code back. Failed logins
 * carry their text under Data.Message, while the other actions return a plain string as Data.
 */
using System;
using System.Linq;
using System.Text.Json;
using Xunit;

public class SessionTests
{
    static string Message(JsonElement data) => data.GetProperty("Message").GetString();

    [Fact]
    public void Login_with_the_captcha_code_succeeds_and_is_logged()
    {
        // Tests run one at a time, so only this test's login adds a row with REF_ID 10001 in
        // between.
        var logs = Convert.ToInt64(Site.Scalar("SELECT COUNT(*) FROM SYS_OPERATION_LOG WHERE REF_ID = 10001"));
        Site.Login();
        Assert.Equal(logs + 1, Convert.ToInt64(Site.Scalar("SELECT COUNT(*) FROM SYS_OPERATION_LOG WHERE REF_ID = 10001")));
    }

    [Fact]
    public void Login_refuses_a_wrong_code_or_password()
    {
        var client = new Client();
        string Login(string password, string code) => Message(client.Expect(false, "Session.ashx", "action", "login", "account", "admin", "password", password, "code", code));
        // Appending X makes the captcha wrong while the password is right.
        Assert.Equal("验证码错误，请重新输入！", Login("admin123", client.Captcha() + "X"));
        string code = client.Captcha();
        // A fresh code with a wrong password gets the account-or-password message.
        Assert.Equal("用户名或密码错误！", Login("wrong", code));
        Assert.Equal("验证码错误，请重新输入！", Login("admin123", code)); // a code serves one attempt
    }

    [Fact]
    public void Logout_ends_the_login()
    {
        var client = Site.Login();
        client.Expect(true, "Session.ashx", "action", "logout");
        // After logout, a session action answers the expired-login message.
        Assert.Equal("登录已失效，请重新登录！", client.Expect(false, "Session.ashx", "action", "changePassword", "oldpassword", "admin123", "password1", "abcdef", "password2", "abcdef").GetString());
    }

    [Fact]
    public void ChangePassword_checks_then_stores_the_new_password()
    {
        string account = Site.User();
        var client = Site.Login(account, "secret1");
        string Change(bool ok, string old, string p1, string p2) =>
            client.Expect(ok, "Session.ashx", "action", "changePassword", "oldpassword", old, "password1", p1, "password2", p2).GetString();
        // The checks run in this order: matching passwords, then a length of at least six, then
        // the old password. Each call here fails only the one being checked.
        Assert.Equal("两次密码不一致，请重新输入！", Change(false, "secret1", "abcdef", "abcdeg"));
        Assert.Equal("新密码长度至少要6位！", Change(false, "secret1", "abc", "abc"));
        Assert.Equal("原始密码不正确，请重新输入！", Change(false, "wrong", "abcdef", "abcdef"));
        Assert.Equal("密码更新成功！", Change(true, "secret1", "abcdef", "abcdef"));
        // Login asserts success, so this proves the new password was stored.
        Site.Login(account, "abcdef");
    }

    [Fact]
    public void Login_from_an_unexpected_IP_goes_on_to_the_SMS_code()
    {
        string account = Site.User();
        // Verification is on, the bound IP differs from the test's, and a mobile is set, so the
        // password login stops short of a session.
        Site.Exec("UPDATE SYS_USER SET IS_VERIFICATION = 1, CLIENT_IP = '127.0.0.2', MOBILE = '13800138000' WHERE ACCOUNT = @p0", account);
        var client = new Client();
        var data = client.Expect(false, "Session.ashx", "action", "login", "account", account, "password", "secret1", "code", client.Captcha());
        // The failure carries HelpCode 1, and the session is not logged in yet, as the next check
        // shows.
        Assert.Equal(1, data.GetProperty("HelpCode").GetInt32());
        string ChangePassword() => client.Expect(false, "Session.ashx", "action", "changePassword", "oldpassword", "x", "password1", "abcdef", "password2", "abcdef").GetString();
        Assert.Equal("登录已失效，请重新登录！", ChangePassword());
        // A number other than the bound mobile is refused.
        Assert.Equal("与账号绑定手机号码不符合！", client.Expect(false, "Session.ashx", "action", "mobileCode", "mobile", "13900139000").GetString());
        string Code()
        {
            client.Expect(true, "Session.ashx", "action", "mobileCode", "mobile", "13800138000");
            // Reads the newest message recorded by the service at Site.Stub; its content is the
            // code itself.
            var sent = JsonDocument.Parse(new Client().Http.GetStringAsync(Site.Stub + "messages").Result).RootElement.EnumerateArray().Last();
            Assert.Equal("13800138000", sent.GetProperty("mobile").GetString());
            return sent.GetProperty("content").GetString();
        }
        string MobileLogin(bool ok, string smscode) => client.Expect(ok, "Session.ashx", "action", "mobileLogin", "mobile", "13800138000", "smscode", smscode).GetString();
        string code = Code(), wrong = "000000"; // codes are 100000–999999
        // Five wrong tries use up the code. After that even the right code is refused as if none
        // had been sent.
        for (int i = 0; i < 5; i++) Assert.Equal("验证码有误,请重新输入！", MobileLogin(false, wrong));
        Assert.Equal("尚未获取验证码,请获取验证码！", MobileLogin(false, code));
        // A fresh code resets the count, so one miss followed by the right code succeeds.
        code = Code();
        Assert.Equal("验证码有误,请重新输入！", MobileLogin(false, wrong));
        Assert.Equal("验证成功！", MobileLogin(true, code));
        // Reaching the old-password check shows that the SMS login made a logged-in session.
        Assert.Equal("原始密码不正确，请重新输入！", ChangePassword());
    }

    [Fact]
    public void Code_page_answers_a_picture()
    {
        var answer = new Client().Http.GetAsync("Code.aspx").Result;
        Assert.Equal("image/png", answer.Content.Headers.ContentType.MediaType);
        // More than 100 bytes rules out an empty body.
        Assert.True(answer.Content.ReadAsByteArrayAsync().Result.Length > 100);
    }

    [Fact]
    public void Session_page_ends_the_session()
    {
        var client = Site.Login();
        Assert.Contains("Default.aspx", client.Get("Session.aspx"));
        // Expect(false) confirms that the session no longer allows a password change.
        client.Expect(false, "Session.ashx", "action", "changePassword", "oldpassword", "admin123", "password1", "abcdef", "password2", "abcdef");
    }

    [Fact]
    public void Login_and_welcome_pages_are_served()
    {
        var client = new Client();
        Assert.Contains("Session.ashx", client.Get("Default.aspx"));
        Assert.Contains("欢迎使用PELMEDOR短信网关系统", client.Get("Pinfo.aspx"));
    }
}
