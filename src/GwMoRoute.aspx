<%@ Page Language="C#" AutoEventWireup="true" CodeFile="GwMoRoute.aspx.cs" Inherits="_GwMoRoute" %>

<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>上行路由</title>
    <script src="Js/plugins/jquery/jquery-1.11.1.min.js"></script>
</head>
<body>
    <h3>上行路由</h3>
    <p>
        <select id="opID"><%= GenerateOPIDOptions() %></select>
        <select id="spID"><%= GenerateSpIDOptions() %></select>
        <input type="text" id="accessCode" placeholder="上行接入号" />
        <button type="button" id="btnSearch">查询</button>
        <button type="button" id="btnAdd">添加</button>
        <button type="button" id="btnRefresh">同步</button>
    </p>
    <table border="1">
        <thead><tr><th>通道</th><th>上行接入号</th><th>优先级</th><th>帐号</th><th>操作</th></tr></thead>
        <tbody id="routeList"></tbody>
    </table>
    <p>
        <button type="button" id="btnPrev">上一页</button>
        第 <span id="pageIndex">1</span> 页，共 <span id="total">0</span> 条
        <button type="button" id="btnNext">下一页</button>
    </p>
    <div id="routeForm" style="display: none">
        <h4 id="formTitle"></h4>
        <input type="hidden" id="routeID" />
        <p>通道：<select id="fOpID"><%= GenerateOPIDOptions() %></select></p>
        <p>帐号：<select id="fSpID"><%= GenerateSpIDOptions() %></select></p>
        <p>上行接入号：<input type="text" id="fAccessCode" value="<%= GwSp == null ? "" : GwSp.AccessCode %>" /></p>
        <p>优先级：<input type="text" id="fPriority" value="0" /></p>
        <button type="button" id="btnSave">保存</button>
        <button type="button" id="btnCancel">取消</button>
    </div>
    <script type="text/javascript">
        var handler = "GwMoRouteHandler.ashx", pageIndex = 1, pageSize = 20, total = 0;
        function load(index) {
            $.post(handler, { action: "loadGwMoRoutePageList", opID: $("#opID").val(), spID: $("#spID").val(), accessCode: $("#accessCode").val(),
                pageIndex: index, pageSize: pageSize }, function (r) {
                if (!r.Success) return alert(r.Data);
                pageIndex = index; total = r.Data.Count;
                $("#routeList").html(r.Data.Html); $("#pageIndex").text(pageIndex); $("#total").text(total);
            }, "json");
        }
        function post(data) {
            $.post(handler, data, function (r) {
                alert(r.Data);
                if (r.Success) { $("#routeForm").hide(); load(pageIndex); }
            }, "json");
        }
        function showForm(title, route) {
            $("#formTitle").text(title);
            $("#routeID").val(route.RouteID); $("#fOpID").val(route.OpID); $("#fSpID").val(route.SpID);
            $("#fAccessCode").val(route.AccessCode); $("#fPriority").val(route.Priority);
            $("#routeForm").show();
        }
        $("#btnSearch").click(function () { load(1); });
        $("#btnPrev").click(function () { if (pageIndex > 1) load(pageIndex - 1); });
        $("#btnNext").click(function () { if (pageIndex * pageSize < total) load(pageIndex + 1); });
        $("#btnAdd").click(function () { showForm("添加上行路由", { RouteID: "", OpID: "", SpID: "", AccessCode: $("#fAccessCode")[0].defaultValue, Priority: 0 }); });
        $("#btnCancel").click(function () { $("#routeForm").hide(); });
        $("#btnRefresh").click(function () { post({ action: "loadRefresh" }); });
        $("#routeList").on("click", ".action-modal-edit", function () {
            $.post(handler, { action: "getGwMoRoute", routeID: $(this).data("id") }, function (r) {
                if (!r.Success || !r.Data) return alert(r.Data || "上行路由不存在！");
                showForm("修改上行路由", r.Data);
            }, "json");
        });
        $("#routeList").on("click", ".action-delete", function () {
            if (confirm("确定删除该上行路由吗？")) post({ action: "delete", routeID: $(this).data("id") });
        });
        $("#fSpID").change(function () {
            if (!$(this).val()) return;
            $.post(handler, { action: "getGwSp", spID: $(this).val() }, function (r) {
                if (r.Success && r.Data) $("#fAccessCode").val(r.Data.AccessCode);
            }, "json");
        });
        $("#btnSave").click(function () {
            var id = $("#routeID").val();
            post({ action: id ? "update" : "save", routeID: id, opID: $("#fOpID").val(), spID: $("#fSpID").val(),
                accessCode: $("#fAccessCode").val(), priority: $("#fPriority").val() });
        });
        load(1);
    </script>
</body>
</html>
