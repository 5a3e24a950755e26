/*
 * Handles sign-in and account actions: captcha login, logout, password change and an SMS second
 * step. Login checks the captcha and credentials. When the user requires verification and the
 * client IP differs from the stored one, Login parks the user under SmsUser instead of signing in.
 * MobileCode then sends a six-digit code to the bound mobile and records SmsCode, SmsMobile,
 * SmsStatus and SmsTries in the session. MobileLogin checks the entered code against those values
 * and promotes SmsUser to the session user. The calls must come in that order, since MobileLogin
 * reads session values that MobileCode writes.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Web;
using Common;
using Model;
using Dao;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Text.RegularExpressions;

public class Session : PageHandler<SysUser>
{
    UserDao dao = new UserDao();
    #region 开放函数
    public override JsonPageResult ProcessRequestInternal(PageContext<SysUser> context)
    {
        string action = context.GetString("action");
        switch (action)
        {
            case "login":
                return Login(context);
            case "logout":
                return Logout(context);
            case "changePassword":
                return ChangePassword(context);
            case "mobileCode":
                return MobileCode(context);
            case "mobileLogin":
                return MobileLogin(context);
        }
        throw new Exception("Invalid Action=" + action);
    }

    private JsonPageResult MobileCode(PageContext<SysUser> context)
    {
        string mobile = context.GetString("mobile");

        if (!Regex.IsMatch(mobile, @"1\d{10}"))
        {
            throw new ArgumentException("手机号码无效，请重新输入！");
        }

        // The user parked by Login under SmsUser is preferred; without it, the already signed-in
        // session user is used.
        string account = (context.Session["SmsUser"] as SysUser ?? context.SessionObject).Account;

        if (string.IsNullOrEmpty(account))
        {
            throw new ArgumentException("请重新确认登录账号！");
        }

        SysUser user = dao.GetUser(account);         


        // The comparison is exact, so the input must match the stored Mobile string character for
        // character.
        if (mobile != user.Mobile)
        {
            throw new ArgumentException("与账号绑定手机号码不符合！");
        }

        // The code comes from a cryptographic generator and always has six digits, because the
        // result lies between 100000 and 999998.
        int code = NextSecureCode(100000, 999999);

        string urlAddress = "";

        using (GwSettingDao settingDao = new GwSettingDao())
        {
            // SmsProfile holds JSON text, and only its MTURL property is read. A missing property
            // leaves urlAddress null, which is rejected below.
            JObject json = JsonConvert.DeserializeObject<JObject>(settingDao.GetCurrentSetting().SmsProfile);

            urlAddress = json.GetValue("MTURL")?.ToString();
        }

        if (string.IsNullOrEmpty(urlAddress))
        {
            throw new ArgumentException("未能找到短信下发地址！");
        }

        new MessageCenter().SubmitMessage(urlAddress,mobile, code.ToString());

        // Requesting a new code overwrites these keys, which resets the try counter and replaces
        // any earlier code.
        context.Session.Add("SmsCode", code);
        context.Session.Add("SmsMobile", mobile);
        context.Session.Add("SmsStatus", 1);
        context.Session.Add("SmsTries", 0);

        return new JsonPageResult(true,"验证码已经下发,请注意查收！");


    }

    private JsonPageResult MobileLogin(PageContext<SysUser> context)
    {
        string mobile = context.GetString("mobile");

        string smscode = context.GetString("smscode");

        if (!Regex.IsMatch(mobile, @"1\d{10}"))
        {
            throw new ArgumentException("手机号码无效，请重新输入！");
        }

        if (string.IsNullOrEmpty(smscode))
        {
            throw new ArgumentException("短信验证码不能为空！");
        }

        // Codes have six digits, so longer input is rejected before any session lookup.
        if (smscode.Length > 6)
        {
            throw new ArgumentException("你输入的验证码有误,请重新输入！");
        }

        // Equals(object, object) compares against the boxed session value, so a missing SmsStatus
        // fails here. SmsStatus is removed after five wrong codes or after a successful login.
        if (!Equals(1, context.Session["SmsStatus"]))
        {
            throw new ArgumentException("尚未获取验证码,请获取验证码！");
        }


        if (!mobile.Equals(context.Session["SmsMobile"]))
        {
            throw new ArgumentException("你的电话号码有误！");
        }

        // The stored code is an int, so it is compared as its decimal text.
        if (!smscode.Equals(context.Session["SmsCode"].ToString()))
        {
            //同一验证码最多输错5次，之后须重新获取
            context.Session["SmsTries"] = (int)context.Session["SmsTries"] + 1;
            // Example: the fifth wrong entry raises SmsTries to 5 and removes SmsStatus. Every
            // later attempt then fails at the status check until MobileCode runs again.
            if ((int)context.Session["SmsTries"] >= 5)
            {
                context.Session.Remove("SmsStatus");
            }
            throw new ArgumentException("验证码有误,请重新输入！");
        }

        // SmsCode and SmsStatus are cleared so the same code cannot sign in twice; SmsMobile and
        // SmsTries remain in the session.
        context.Session.Remove("SmsCode");
        context.Session.Remove("SmsStatus");
        // When Login parked no user, the current session user is kept.
        context.SessionObject = context.Session["SmsUser"] as SysUser ?? context.SessionObject;
        context.Session.Remove("SmsUser");

        return new JsonPageResult(true, "验证成功！");
    }

    private JsonPageResult ChangePassword(PageContext<SysUser> context)
    {
        string oldpassword = context.GetString("oldpassword");
        string password2 = context.GetString("password2");
        string password1 = context.GetString("password1");

        if (!string.Equals(password1, password2))
        {
            throw new ArgumentException("两次密码不一致，请重新输入！");
        }

        if (password1.Length < 6)
        {
            throw new ArgumentException("新密码长度至少要6位！");
        }

        string account = context.SessionObject.Account;

        if (string.IsNullOrEmpty(account))
        {
            throw new ArgumentException("获取账户信息出错,请重新登录！");
        }

        dao.GetUser(account);

        SysUser user = dao.GetUserInfo(context.SessionObject.UserID);

        // checkedPassword holds the stored password only when the old password verifies, and null
        // otherwise. It must then equal the password cached in the session user, so a session
        // whose cached copy differs from the stored one fails here.
        string checkedPassword = DataHelper.CheckPassword(oldpassword, user.Password, user.IsEncryption) ? user.Password : null;

        if (!string.Equals(context.SessionObject.Password, checkedPassword))
        {
            throw new ArgumentException("原始密码不正确，请重新输入！");
        }

        string newPassword = DataHelper.HashPassword(password1);
        if (dao.UpdatePassword(context.SessionObject.UserID, checkedPassword, newPassword))
        {
            // The cached password is refreshed so that a later change in the same session compares
            // against the new hash.
            context.SessionObject.Password = newPassword;
        }
        else
        {
            throw new Exception("密码更新失败，请重新输入！");
        }

        return new JsonPageResult(true, "密码更新成功！");
    }

    #endregion

    #region 私有函数

    /// <summary>
    /// 生成指定范围内的安全随机验证码
    /// </summary>
    private static int NextSecureCode(int minValue, int maxValue)
    {
        byte[] buffer = new byte[4];
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(buffer);
        }
        uint value = BitConverter.ToUInt32(buffer, 0);
        // maxValue is exclusive. With 100000 and 999999 the remainder lies in 0..899998, giving
        // codes from 100000 to 999998.
        return minValue + (int)(value % (uint)(maxValue - minValue));
    }

    /// <summary>
    /// 登录到系统
    /// </summary>
    private JsonPageResult Login(PageContext<SysUser> context)
    {
        string RealCode = context.Session["Code"] as string;
        // The captcha is removed before any check, so each captcha value can be tried only once
        // whatever the outcome.
        context.Session.Remove("Code");
        string inputCode = context.GetString("code");
        string account = context.GetString("account"); ;
        string password = context.GetString("password"); ;
        string message = "登录成功！";
        int HelpCode = 2;
        if (string.IsNullOrEmpty(account))
        {
            return new JsonPageResult(false, new { Message = "请输入账号后再登录！", HelpCode = HelpCode });
        }

        if (string.IsNullOrEmpty(password))
        {
            return new JsonPageResult(false, new { Message = "请输入密码后再登录！", HelpCode = HelpCode });
        }

        if (!string.Equals(RealCode, inputCode, StringComparison.OrdinalIgnoreCase))
        {
            return new JsonPageResult(false, new { Message = "验证码错误，请重新输入！", HelpCode = HelpCode });
        }
        SysUser user = new SysUser();

        if (!dao.CheckLogin(account, password, user))
        {
            return new JsonPageResult(false, new { Message = "用户名或密码错误！", HelpCode = HelpCode });
        }

        // SMS verification applies only when IsVerification is 1 and the request IP differs from
        // the stored ClientIp. In that case the session user is not set.
        if (user.IsVerification == 1 && !context.ClientIP.Equals(user.ClientIp))
        {
            //短信验证通过后才登录
            context.Session["SmsUser"] = user;
            // HelpCode 1 asks the client to switch to SMS verification; every other reply from
            // Login carries 2.
            return new JsonPageResult(false, new { Message = "你登录的IP异常,请短信验证登录！", HelpCode = 1 });
        }

        context.SessionObject = user;

        return new JsonPageResult(true, new { Message = message, HelpCode = HelpCode });

    }

    private JsonPageResult Logout(PageContext<SysUser> context)
    {
        context.Reset();
        return new JsonPageResult(true, "您已经成功从系统退出！");
    }



    #endregion
}
