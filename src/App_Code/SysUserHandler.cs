/*
 * Handles user-administration actions chosen by the "action" value. Each of the six actions calls
 * context.CheckRight with a code before it reads or writes users, and SaveUser does this only
 * after validating its input. Passwords are blanked in every user object sent back. SaveUser
 * hashes any new password and keeps the stored hash when the field is left empty.
 */
using Common;
using Dao;
using Model;
using Newtonsoft.Json;
using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;

public class SysUserHandler : PageHandler<SysUser>
{

    UserDao _Dao = new UserDao();


    public override JsonPageResult ProcessRequestInternal(PageContext<SysUser> context)
    {
        string action = context.GetString("action");

        switch (action)
        {
            case "saveUser": return SaveUser(context);//保存用户信息
            case "loadUserList": return LoadUserList(context);//加载用户信息
            case "deleteUser": return DeleteUser(context);//删除用户信息
            case "loadUserInfo": return LoadUserInfo(context);//加载用户
            case "loadUserMenuList": return LoadUserMenuList(context);//用户选中菜单权限
            case "updatePermission": return UpdatePermission(context);//更新菜单权限
        };
        throw new Exception("Invalid Action=" + action);
    }

    /// <summary>
    /// 更新菜单权限
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private JsonPageResult UpdatePermission(PageContext<SysUser> context)
    {
        // menuIDArray must be a JSON array of strings. The literal null gives a null array and is
        // rejected, while malformed JSON makes the deserializer throw.
        context.CheckRight("1042");
        string menuIDArray = context.GetString("menuIDArray");
        int userId = context.GetInt("userid");//用户ID

        var menuIDs = Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(menuIDArray);

        if (menuIDs == null) throw new ArgumentException("菜单数据异常！");
        // A userid of 0 is rejected, so a permission update always targets an existing ID.
        if (userId == 0) throw new ArgumentException("USERID参数异常！");

        _Dao.UpdatePermission(userId, menuIDs);

        return new JsonPageResult(true, "保存权限成功！");

    }
    /// <summary>
    /// 加载用户信息
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private JsonPageResult LoadUserList(PageContext<SysUser> context)
    {
        context.CheckRight("104");
        int total = 0;
        int pageSize = context.GetInt("pageSize", 20);
        int pageIndex = context.GetInt("pageIndex", 1);

        // The DAO takes pageSize before pageIndex; the defaults are 20 and 1.
        var list = _Dao.LoadInfoList(out total, pageSize, pageIndex);

        // The password field of every listed user is cleared before the list is serialized.
        list.ForEach(u => u.Password = "");//清空密码串
        return new JsonPageResult(true, new { dataList = list, totalCount = total });
    }
    /// <summary>
    /// 删除用户
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private JsonPageResult DeleteUser(PageContext<SysUser> context)
    {
        context.CheckRight("1044");

        int userid = context.GetInt("userid");

        // The user with ID 1 can never be deleted through this action.
        if (userid == 1) throw new ArgumentException("系统默认账户不能删除！");

        _Dao.Delete(userid);

        return new JsonPageResult(true, "删除用户成功！");
    }

    //加载用户信息
    private JsonPageResult LoadUserInfo(PageContext<SysUser> context)
    {
        context.CheckRight("104");
        SysUser user = _Dao.GetUserInfo(context.GetInt("userid"));
        // A user that is not found is returned as null data. For a found user, the blank password
        // lets SaveUser tell that the password was left unchanged.
        if (user != null) user.Password = "";//清空密码串，修改时密码留空则不修改
        return new JsonPageResult(true, user);
    }

    //加载用户已选择菜单信息
    private JsonPageResult LoadUserMenuList(PageContext<SysUser> context)
    {
        context.CheckRight("104");
        // Only the keys of the returned map are sent, which gives the client a plain collection of
        // menu IDs.
        return new JsonPageResult(true, _Dao.LoadUserMenuList(context.GetInt("userid")).Keys);
    }
    /// <summary>
    /// 保存用户信息
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private JsonPageResult SaveUser(PageContext<SysUser> context)
    {
        int userId = context.GetInt("userid");
        string userAccount = context.GetString("account");
        string password = context.GetString("password");
        string email = context.GetString("email");
        string mobile = context.GetString("mobile");
        int email_flag = context.GetInt("emailFlag");
        int mobile_flag = context.GetInt("mobileFlag");
        int isVerification = 0;
        // The pattern has no anchors, so it only needs three word characters in a row somewhere:
        // "a!bcd" passes because of "bcd", while "a!b" fails.
        if (string.IsNullOrEmpty(userAccount) || Regex.IsMatch(userAccount, @"\w{3,}") == false)
        {
            throw new ArgumentException("账户至少3位可见字符，请重新输入！");
        }

        // A new user (userId 0), or any request that includes a password, needs at least 6
        // characters. An edit with an empty password skips this check and keeps the old hash.
        if ((userId == 0 || password != "") && password.Length < 6)
        {
            throw new ArgumentException("账户密码至少6位，请重新输入！");
        }
        if (context.GetBoolean("isVerification") == true)
        { isVerification = 1; }

        string strClientIp = context.GetString("clientIp");

        // With verification turned on, both a client IP and a valid mobile number are required.
        if (isVerification == 1)
        {
            if (string.IsNullOrEmpty(strClientIp))
            {
                throw new ArgumentException("IP地址不能为空，请输入！");
            }
            // A valid number is exactly 11 digits starting with 1.
            if (string.IsNullOrEmpty(mobile) || !Regex.IsMatch(mobile, @"^1\d{10}$"))
            {
                throw new ArgumentException("手机号码无效，请重新输入！");
            }
        }

        if (string.IsNullOrEmpty(mobile) == false)
        {
            if (Regex.IsMatch(mobile, @"^1\d{10}$") == false)
            {
                throw new ArgumentException("手机号码无效，请重新输入！");
            }
        }



        if (string.IsNullOrEmpty(email) == false)
        {
            if (Regex.IsMatch(email, @"^([a-zA-Z0-9_-])+@([a-zA-Z0-9_-])+(.[a-zA-Z0-9_-])+") == false)
            {
                throw new ArgumentException("邮箱地址无效,请重新输入！");
            }
        }
        // Alert flags 1 to 5 require a valid mobile number. An empty number fails the pattern, so
        // turning on a flag without a number throws.
        if (mobile_flag == 1 || mobile_flag == 2 || mobile_flag == 3 || mobile_flag == 4 || mobile_flag == 5)
        {
            if (Regex.IsMatch(mobile, @"^1\d{10}$") == false)
            {
                throw new ArgumentException("手机号码无效，请重新输入！");
            }
        }
        if (email_flag == 1 || email_flag == 2 || email_flag == 3 || email_flag == 4 || email_flag == 5)
        {
            if (Regex.IsMatch(email, @"^([a-zA-Z0-9_-])+@([a-zA-Z0-9_-])+(.[a-zA-Z0-9_-])+") == false)
            {
                throw new ArgumentException("邮箱地址无效，请重新输入！");
            }
        }

        // CreateTime is set to now on both add and update, so the DAO receives a fresh value
        // either way.
        var user = new SysUser()
        {
            UserID = userId,
            Account = userAccount,

            CreateTime = DateTime.Now,

        };
        if (userId > 0)//关联修改密码，如果密码留空或一致则不修改保存加密后的密码
        {
            var oldUser = _Dao.GetUserInfo(userId);
            // An empty password, or one equal to the stored value, keeps the stored hash and its
            // IsEncryption value. Any other value is hashed and IsEncryption is set to 2.
            if (password == "" || oldUser.Password == password)
            {
                user.Password = oldUser.Password;
                user.IsEncryption = oldUser.IsEncryption;
            }
            else
            {
                user.Password = DataHelper.HashPassword(password); //如果密码不一致，则重新加密
                user.IsEncryption = 2;
            }

        }
        else//新增加密
        {
            user.Password = DataHelper.HashPassword(password);//用户密码
            user.IsEncryption = 2;
        }

        user.Email = email;
        user.Mobile = mobile;
        user.MobileFlag = mobile_flag; //手机报警
        user.EmailFlag = email_flag; //  邮件报警
        user.IsVerification = isVerification;
        user.ClientIp = strClientIp;


        //进行保存
        if (userId > 0)
        {
            // The right is checked only after validation. An update needs 1042, the same code as
            // UpdatePermission, while an add needs 1041 and then a check that the account does not
            // already exist.
            context.CheckRight("1042");
            _Dao.Update(user);
        }
        else
        {
            context.CheckRight("1041");
            if (_Dao.Exists(userAccount))
            {
                throw new ArgumentException("账户已经存在，请重新输入！");
            }

            _Dao.Add(user);
        }
        return new JsonPageResult(true, "账户保存成功！");
    }
}
