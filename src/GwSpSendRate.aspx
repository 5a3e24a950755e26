<%@ Page Language="C#" AutoEventWireup="true" CodeFile="GwSpSendRate.aspx.cs" Inherits="GwSpPrePattern" %>

<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>账号签名与内容报备</title>
    <script src="Js/plugins/jquery/jquery-1.11.1.min.js"></script>
</head>
<body>
    <h3>账号签名与免审内容</h3>
    <p>
        <input type="text" id="SelectedClientID" placeholder="客户账号" />
        <input type="text" id="SelectedSpID" placeholder="账号" />
        <button type="button" id="btnSearch">查询</button>
    </p>
    <table border="1">
        <thead><tr><th>账号(客户)</th><th>签名/免审内容</th><th>操作</th></tr></thead>
        <tbody id="spList"></tbody>
    </table>
    <p><button type="button" id="btnPrev">上一页</button> 第 <span id="pageIndex">1</span> 页，共 <span id="total">0</span> 条 <button type="button" id="btnNext">下一页</button></p>

    <form id="signatureForm" style="display:none" onsubmit="return false;">
        <h4>账号 <span class="spid"></span> 签名</h4>
        <input type="hidden" name="spid" />
        <p><%= GenerateSignatureOptions() %></p>
        <p><textarea name="signatures" rows="4" cols="60"></textarea></p>
        <button type="button" id="btnSignature">保存签名</button>
    </form>

    <form id="patternForm" style="display:none" onsubmit="return false;">
        <h4>账号 <span class="spid"></span> 免审内容</h4>
        <input type="hidden" name="spid" />
        <p><select name="enabled"><option value="0">免审内容未启用</option><option value="1">免审内容启用</option></select></p>
        <p><textarea name="pattern" rows="6" cols="60"></textarea></p>
        <button type="button" id="btnPattern">保存免审内容</button>
    </form>

    <h3>内容报备审核</h3>
    <p>
        <input type="text" id="clientID" placeholder="客户账号" />
        <input type="text" id="spID" placeholder="账号" />
        <button type="button" id="btnPreSearch">查询</button>
        <button type="button" id="btnAuditChecked">审核选中</button>
    </p>
    <table border="1">
        <thead><tr><th></th><th>客户</th><th>账号</th><th>报备内容</th><th>提交时间</th><th>状态</th><th>审核时间</th><th>审核意见</th><th>审核人</th><th>操作</th></tr></thead>
        <tbody id="preList"></tbody>
    </table>
    <p><button type="button" id="btnPrePrev">上一页</button> 第 <span id="prePageIndex">1</span> 页，共 <span id="preTotal">0</span> 条 <button type="button" id="btnPreNext">下一页</button></p>

    <form id="auditForm" style="display:none" onsubmit="return false;">
        <h4>审核报备 <span id="auditContent"></span></h4>
        <p><select name="auditStatus"><option value="1">通过</option><option value="2">不通过</option></select></p>
        <p><input type="text" name="auditRemark" placeholder="审核意见" /></p>
        <button type="button" id="btnAudit">提交审核</button>
    </form>
    <p id="message"></p>

    <script type="text/javascript">
        var handler = "GwSpHandler.ashx", pageSize = 20, page = 1, total = 0, prePage = 1, preTotal = 0, auditIds = [];
        function done(r) { $("#message").text(r.Data); if (r.Success) { load(page); loadPre(prePage); } }
        function load(index) {
            $.post(handler, { action: "loadGwSpPageList", SelectedClientID: $("#SelectedClientID").val(), SelectedSpID: $("#SelectedSpID").val(),
                pageIndex: index, pageSize: pageSize }, function (r) {
                if (!r.Success) return $("#message").text(r.Data);
                page = index; total = r.Data.Item2;
                $("#spList").html(r.Data.Item1); $("#pageIndex").text(page); $("#total").text(total);
            }, "json");
        }
        function loadPre(index) {
            $.post(handler, { action: "loadPrePatternList", clientID: $("#clientID").val(), spID: $("#spID").val(), pageIndex: index, pageSize: pageSize }, function (r) {
                if (!r.Success) return $("#message").text(r.Data);
                prePage = index; preTotal = r.Data.Item2;
                $("#preList").html(r.Data.Item1); $("#prePageIndex").text(prePage); $("#preTotal").text(preTotal);
            }, "json");
        }
        $("#spList").on("click", ".action-modal-signature", function () {
            var spid = $(this).data("id");
            $.post(handler, { action: "getSignatureInfo", spid: spid }, function (r) {
                var f = $("#signatureForm").show();
                f.find(".spid").text(spid); f.find("[name=spid]").val(spid);
                f.find("[name=signatureMode][value=" + r.Data.SignatureMode + "]").prop("checked", true);
                f.find("[name=signatures]").val(r.Data.Signatures);
            }, "json");
        });
        $("#spList").on("click", ".action-modal-pattern", function () {
            var spid = $(this).data("id");
            $.post(handler, { action: "getPatternInfo", spid: spid }, function (r) {
                var f = $("#patternForm").show(), p = r.Data || { Enabled: 0, Pattern: "" };
                f.find(".spid").text(spid); f.find("[name=spid]").val(spid);
                f.find("[name=enabled]").val(p.Enabled); f.find("[name=pattern]").val(p.Pattern);
            }, "json");
        });
        $("#btnSignature").click(function () { $.post(handler, $("#signatureForm").serialize() + "&action=updateSignature", done, "json"); });
        $("#btnPattern").click(function () { $.post(handler, $("#patternForm").serialize() + "&action=updatePattern", done, "json"); });
        $("#preList").on("click", ".action-update-status", function () {
            var id = String($(this).data("id"));
            $.post(handler, { action: "getPrePattern", patternID: id }, function (r) {
                auditIds = [id]; $("#auditContent").text(r.Data.SpID + "：" + r.Data.PatternContent); $("#auditForm").show();
            }, "json");
        });
        $("#btnAuditChecked").click(function () {
            auditIds = $("#preList input[name=checkbox]:checked").map(function () { return this.value; }).get();
            if (auditIds.length == 0) return $("#message").text("请选择报备内容");
            $("#auditContent").text("选中 " + auditIds.length + " 条"); $("#auditForm").show();
        });
        $("#btnAudit").click(function () {
            $.post(handler, $("#auditForm").serialize() + "&action=updatePrePatternStatus&idArray=" + encodeURIComponent(JSON.stringify(auditIds)), function (r) {
                $("#auditForm").hide(); done(r);
            }, "json");
        });
        $("#btnSearch").click(function () { load(1); });
        $("#btnPrev").click(function () { if (page > 1) load(page - 1); });
        $("#btnNext").click(function () { if (page * pageSize < total) load(page + 1); });
        $("#btnPreSearch").click(function () { loadPre(1); });
        $("#btnPrePrev").click(function () { if (prePage > 1) loadPre(prePage - 1); });
        $("#btnPreNext").click(function () { if (prePage * pageSize < preTotal) loadPre(prePage + 1); });
        load(1); loadPre(1);
    </script>
</body>
</html>
