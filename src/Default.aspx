<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Default.aspx.cs" Inherits="_Default" %>

<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>PELMEDOR短信网关系统 - 登录</title>
    <script src="Js/plugins/jquery/jquery-1.11.1.min.js"></script>
</head>
<body>
    <h3>PELMEDOR短信网关系统</h3>
    <div id="loginForm">
        <p>账号：<input type="text" id="account" /></p>
        <p>密码：<input type="password" id="password" /></p>
        <p>验证码：<input type="text" id="code" maxlength="6" />
            <img id="codeImg" src="Code.aspx" alt="验证码" title="看不清，换一张" onclick="this.src='Code.aspx?t=' + new Date().getTime();" /></p>
        <p><button type="button" id="btnLogin">登录</button></p>
    </div>
    <div id="mobileForm" style="display: none;">
        <p>手机号码：<input type="text" id="mobile" /> <button type="button" id="btnMobileCode">获取验证码</button></p>
        <p>短信验证码：<input type="text" id="smscode" maxlength="6" /></p>
        <p><button type="button" id="btnMobileLogin">短信验证登录</button></p>
    </div>
    <p id="message" style="color: red;"></p>
    <script type="text/javascript">
        function post(data, done) {
            $.post("Session.ashx", data, function (r) {
                if (r.Success) return done(r.Data);
                $("#message").text(r.Data.Message || r.Data);
                if (r.Data.HelpCode == 1) { $("#loginForm").hide(); $("#mobileForm").show(); }
                else $("#codeImg").click();
            }, "json");
        }
        $("#btnLogin").click(function () {
            post({ action: "login", account: $("#account").val(), password: $("#password").val(), code: $("#code").val() },
                function () { location.href = "Pinfo.aspx"; });
        });
        $("#btnMobileCode").click(function () {
            post({ action: "mobileCode", mobile: $("#mobile").val() }, function (d) { $("#message").text(d); });
        });
        $("#btnMobileLogin").click(function () {
            post({ action: "mobileLogin", mobile: $("#mobile").val(), smscode: $("#smscode").val() },
                function () { location.href = "Pinfo.aspx"; });
        });
    </script>
</body>
</html>
