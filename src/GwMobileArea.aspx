<%@ Page Language="C#" AutoEventWireup="true" CodeFile="GwMobileArea.aspx.cs" Inherits="GwMobileArea" %>

<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>号段管理</title>
    <script src="Js/plugins/jquery/jquery-1.11.1.min.js"></script>
</head>
<body>
    <h3>号段管理</h3>
    <p>
        <input type="text" id="segment" placeholder="号段" />
        <input type="text" id="province" placeholder="省份" />
        <input type="text" id="cardtype" placeholder="卡类型" />
        <button type="button" id="btnSearch">查询</button>
    </p>
    <table border="1">
        <thead><tr><th>编号</th><th>号段</th><th>地区</th><th>操作</th></tr></thead>
        <tbody id="areaList"></tbody>
    </table>
    <p>
        <button type="button" id="btnPrev">上一页</button>
        第 <span id="pageIndex">1</span> 页，共 <span id="total">0</span> 条
        <button type="button" id="btnNext">下一页</button>
    </p>
    <script type="text/javascript">
        var pageIndex = 1, pageSize = 20, total = 0;
        function load(index) {
            $.post("GwMobileAreaHandler.ashx", { action: "loadMobileAreaPageList", segment: $("#segment").val(), province: $("#province").val(),
                cardtype: $("#cardtype").val(), pageIndex: index, pageSize: pageSize }, function (r) {
                if (!r.Success) return alert(r.Data);
                pageIndex = index; total = r.Data.TotalRecord;
                $("#areaList").html(r.Data.Content); $("#pageIndex").text(pageIndex); $("#total").text(total);
            }, "json");
        }
        $("#btnSearch").click(function () { load(1); });
        $("#btnPrev").click(function () { if (pageIndex > 1) load(pageIndex - 1); });
        $("#btnNext").click(function () { if (pageIndex * pageSize < total) load(pageIndex + 1); });
        load(1);
    </script>
</body>
</html>
