<%@ Page Language="C#" AutoEventWireup="true" CodeFile="SysOperationLog.aspx.cs" Inherits="SysOperationLog" %>

<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>操作日志</title>
    <script src="Js/plugins/jquery/jquery-1.11.1.min.js"></script>
</head>
<body>
    <h3>操作日志</h3>
    <p>您的IP：<%= IP %></p>
    <p>
        <select id="refid"><%= MenuOptions() %></select>
        <input type="text" id="ramark" placeholder="内容" />
        <input type="text" id="userName" placeholder="用户" />
        <button type="button" id="btnSearch">查询</button>
    </p>
    <table border="1">
        <thead><tr><th>时间</th><th>用户</th><th>类型</th><th>内容</th><th>IP</th></tr></thead>
        <tbody id="logList"></tbody>
    </table>
    <p>
        <button type="button" id="btnPrev">上一页</button>
        第 <span id="pageIndex">1</span> 页，共 <span id="total">0</span> 条
        <button type="button" id="btnNext">下一页</button>
    </p>
    <script type="text/javascript">
        var pageIndex = 1, pageSize = 20, total = 0;
        function load(index) {
            $.post("SysOperationLogHandler.ashx", { action: "loadLogPageList", refid: $("#refid").val(), ramark: $("#ramark").val(),
                userName: $("#userName").val(), pageIndex: index, pageSize: pageSize }, function (r) {
                if (!r.Success) return alert(r.Data);
                pageIndex = index; total = r.Data.Item2;
                $("#logList").html(r.Data.Item1); $("#pageIndex").text(pageIndex); $("#total").text(total);
            }, "json");
        }
        $("#btnSearch").click(function () { load(1); });
        $("#btnPrev").click(function () { if (pageIndex > 1) load(pageIndex - 1); });
        $("#btnNext").click(function () { if (pageIndex * pageSize < total) load(pageIndex + 1); });
        load(1);
    </script>
</body>
</html>
