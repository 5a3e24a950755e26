<%@ Page Language="C#" AutoEventWireup="true" CodeFile="GwSpUpdate.aspx.cs" Inherits="_GwSpUpdate" %>
<%@ Import Namespace="Model" %>

<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= ActionTitle %></title>
    <script src="Js/plugins/jquery/jquery-1.11.1.min.js"></script>
</head>
<body>
    <h3><%= ActionTitle %></h3>
    <form id="spForm" onsubmit="return false;">
    <table>
        <tr><td>账号SPID</td><td><input type="text" name="SpID" maxlength="6" value="<%: GwSp.SpID %>" <%= string.IsNullOrEmpty(SpID) ? "" : "readonly" %> /></td></tr>
        <tr><td>所属客户</td><td><select name="ClientID"><%= GetClientOptions(GwSp.ClientID) %></select></td></tr>
        <tr><td>密码</td><td><input type="text" name="Password" value="<%: GwSp.Password %>" /></td></tr>
        <tr><td>接入点</td><td><select name="ApID"><%= GetAPOptions(GwSp.ApID) %></select></td></tr>
        <tr><td>接入模式</td><td><select name="accessCodeMode"><option value="0">虚拟接入模式</option><option value="1" <%= GwSp.AccessCodeMode == 1 ? "selected" : "" %>>通道直连模式</option></select>
            <select name="extnoExtensionMode"><option value="0">允许客户扩展</option><option value="1" <%= GwSp.ExtnoExtensionMode == 1 ? "selected" : "" %>>禁止客户扩展</option></select></td></tr>
        <tr><td>扩展号</td><td><input type="text" name="AccessCode" value="<%: GwSp.AccessCode %>" /></td></tr>
        <tr><td>客户IP</td><td><input type="text" name="ClientIp" value="<%: GwSp.ClientIp %>" /> 端口 <input type="text" name="ClientPort" value="<%= GwSp.ClientPort %>" /></td></tr>
        <tr><td>通道类型</td><td><input type="text" name="ChannelType" value="<%: GwSp.ChannelType %>" /> 组合模式 <input type="text" name="CombinationMode" value="<%= GwSp.CombinationMode ?? 0 %>" /></td></tr>
        <tr><td>路由模式</td><td><select name="RouterType"><option value="1">点路由</option><option value="3" <%= GwSp.RouterType == 3 ? "selected" : "" %>>组路由</option></select></td></tr>
        <tr><td>点路由通道</td><td>移动 <select name="CMOPID"><%= GetOpOptions(GwSp.CMOPID) %></select>
            电信 <select name="CTOPID"><%= GetOpOptions(GwSp.CTOPID) %></select>
            联通 <select name="UNOPID"><%= GetOpOptions(GwSp.UNOPID) %></select>
            防钓鱼 <select name="DefishingOPID"><%= GetOpOptions(GwSp.DefishingOPID) %></select></td></tr>
        <tr><td>组路由通道组</td><td>移动 <select name="CMGroupID"><%= GetOpGroupOptions(GwSp.CMGroupID) %></select>
            电信 <select name="CTGroupID"><%= GetOpGroupOptions(GwSp.CTGroupID) %></select>
            联通 <select name="CUGroupID"><%= GetOpGroupOptions(GwSp.CUGroupID) %></select></td></tr>
        <tr><td>通道扩展参数</td><td>移动 <input type="text" name="CMparams" value="<%: GwSp.CMextparms %>" /> 电信 <input type="text" name="CTparams" value="<%: GwSp.CTextparams %>" /> 联通 <input type="text" name="CDparams" value="<%: GwSp.CUextparams %>" /></td></tr>
        <tr><td>导流策略</td><td><select name="DiverterID"><%= GetDiverterOptions(GwSp.DiverterID) %></select></td></tr>
        <tr><td>拦截策略</td><td><select name="StrategyID"><%= GetStrategyOptions(GwSp.StrategyID) %></select></td></tr>
        <tr><td>审核模式</td><td><select name="AuditingMode">
            <option value="0">免审模式</option><option value="1" <%= GwSp.AuditingMode == 1 ? "selected" : "" %>>手工审核模式</option>
            <option value="2" <%= GwSp.AuditingMode == 2 ? "selected" : "" %>>内容报备优先</option><option value="3" <%= GwSp.AuditingMode == 3 ? "selected" : "" %>>拦截策略+内容报备</option></select></td></tr>
        <tr><td>单价（元/条）</td><td><input type="text" name="Price" value="<%= GwSp.Price / 1000m %>" /></td></tr>
        <tr><td>计费方式</td><td><select name="ChargeType"><option value="1">预付费</option><option value="2" <%= GwSp.ChargeType == 2 ? "selected" : "" %>>后付费</option></select>
            扣量比例 <input type="text" name="DeductPercent" value="<%= GwSp.DeductPercent %>" /></td></tr>
        <tr><td>余额告警（元）</td><td><input type="text" name="BalanceThreshold" value="<%= GwSp.BalanceThreshold / 1000 %>" /> 告警号码 <input type="text" name="AlarmMobile" value="<%: GwSp.AlarmMobile %>" /></td></tr>
        <tr><td>计费长度</td><td>短信 <input type="text" name="FeeShortLength" value="<%= GwSp.FeeShortLength %>" /> 长短信 <input type="text" name="FeeLongLength" value="<%= GwSp.FeeLongLength %>" /></td></tr>
        <tr><td>速度/连接数/优先级</td><td><input type="text" name="Threshold" value="<%= GwSp.Threshold %>" /> <input type="text" name="MaxConnCount" value="<%= GwSp.MaxConnCount %>" /> <input type="text" name="Priority" value="<%= GwSp.Priority %>" /></td></tr>
        <tr><td>单号码限量（条）</td><td>1分钟 <input type="text" name="MCPM1" size="4" value="<%= McCount(0, GwSp.McExpression) %>" />
            5分钟 <input type="text" name="MCPM2" size="4" value="<%= McCount(1, GwSp.McExpression) %>" />
            10分钟 <input type="text" name="MCPM3" size="4" value="<%= McCount(2, GwSp.McExpression) %>" />
            半小时 <input type="text" name="MCPM4" size="4" value="<%= McCount(3, GwSp.McExpression) %>" />
            1小时 <input type="text" name="MCPM5" size="4" value="<%= McCount(4, GwSp.McExpression) %>" />
            4小时 <input type="text" name="MCPM6" size="4" value="<%= McCount(5, GwSp.McExpression) %>" />
            6小时 <input type="text" name="MCPM7" size="4" value="<%= McCount(6, GwSp.McExpression) %>" />
            12小时 <input type="text" name="MCPM8" size="4" value="<%= McCount(7, GwSp.McExpression) %>" />
            24小时 <input type="text" name="MCPM9" size="4" value="<%= McCount(8, GwSp.McExpression) %>" /></td></tr>
        <tr><td>允许发送时段</td><td><input type="text" name="TimePermitting" value="<%: GwSp.TimePermitting %>" /></td></tr>
        <tr><td>防钓鱼</td><td>超时 <input type="text" name="DefishingTimeout" value="<%= GwSp.DefishingTimeout %>" /> 门限 <input type="text" name="DefishingThreshold" value="<%= GwSp.DefishingThreshold %>" /></td></tr>
        <tr><td>全局黑名单</td><td><select name="BlackMode"><option value="1">启用</option><option value="0" <%= GwSp.BlackMode == 0 ? "selected" : "" %>>不启用</option></select></td></tr>
        <tr><td>发送规则</td><td>
            禁止内容拒发 <select name="RejectIfForbidden"><option value="0">否</option><option value="1" <%= GwSp.RejectIfForbidden == 1 ? "selected" : "" %>>是</option></select>
            无签名拒发 <select name="RejectIfNoSignature"><option value="0">否</option><option value="1" <%= GwSp.RejectIfNoSignature == 1 ? "selected" : "" %>>是</option></select>
            失败返还 <select name="RefundIfUndelivered"><option value="0">否</option><option value="1" <%= GwSp.RefundIfUndelivered == 1 ? "selected" : "" %>>是</option></select></td></tr>
        <tr><td>强制签名</td><td><select name="ForceSignFlag"><option value="0">否</option><option value="1" <%= GwSp.ForceSignFlag == 1 ? "selected" : "" %>>是</option></select>
            <input type="text" name="ForceSign" value="<%: GwSp.ForceSign %>" /></td></tr>
        <tr><td>签名模式</td><td><select name="signatureMode">
            <% for (int i = 0; i < 4; i++) { %><option value="<%= i %>" <%= GwSp.SignatureMode == i ? "selected" : "" %>><%= SpSignatureInfo.GetSignatureModeText(i) %></option><% } %></select>
            <textarea name="signatures"><%: GwSp.Signatures %></textarea></td></tr>
        <tr><td>验证码模式</td><td><select name="VerCodeMode"><option value="0">否</option><option value="1" <%= GwSp.VerCodeMode == 1 ? "selected" : "" %>>是</option></select>
            省网运行模式 <select name="ProvincialNetworkMode"><option value="0">否</option><option value="1" <%= GwSp.ProvincialNetworkMode == 1 ? "selected" : "" %>>是</option></select></td></tr>
        <tr><td>状态</td><td><select name="Status"><option value="1">启用</option><option value="0" <%= GwSp.Status == 0 ? "selected" : "" %>>停用</option></select></td></tr>
        <tr><td>免审内容报备</td><td><select name="enabled"><option value="0">未启用</option><option value="1" <%= GetGwspEnabled(GwSp.SpID) == 1 ? "selected" : "" %>>启用</option></select><br />
            <textarea name="patternContent" rows="5" cols="60"><%: GetGwspCtpattern(GwSp.SpID) %></textarea></td></tr>
        <tr><td>备注</td><td><textarea name="Remark"><%: GwSp.Remark %></textarea></td></tr>
    </table>
    <button type="button" id="btnSave">保存</button> <span id="result"></span>
    </form>
    <script type="text/javascript">
        $("#btnSave").click(function () {
            $.post("GwSpHandler.ashx", $("#spForm").serialize() + "&action=<%= string.IsNullOrEmpty(SpID) ? "add" : "update" %>", function (r) {
                $("#result").text(r.Data);
            }, "json");
        });
    </script>
</body>
</html>
