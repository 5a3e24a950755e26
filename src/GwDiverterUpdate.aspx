<%@ Page Language="C#" AutoEventWireup="true" CodeFile="~/protected/form/sms/handler/GwDiverterUpdate.aspx.cs" Inherits="GwDiverterUpdate" %>

<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>导流规则编辑</title>
    <script src="Js/plugins/jquery/jquery-1.11.1.min.js"></script>
</head>
<body>
    <h3><%if(Action=="edit"){ %>修改<%} else{%>添加<%} %>导流规则</h3>
    <input type="hidden" id="DiverterID" value="<%= Diverter.DiverterID %>" />
    <input type="hidden" id="DataDiverterItem" value="<%: DataDiverterItem %>" />
    <p>规则名称：<input type="text" id="DiverterName" maxlength="100" value="<%: Diverter.DiverterName %>" /></p>
    <table border="1">
        <thead><tr><th>模式</th><th>条件</th><th>移动通道</th><th>联通通道</th><th>电信通道</th><th>扩展号模式</th><th>扩展号（移动/联通/电信）</th><th>参数（移动/联通/电信）</th><th>操作</th></tr></thead>
        <tbody id="itemList"></tbody>
    </table>
    <p>
        <button type="button" id="btnAdd">添加规则项</button>
        <button type="button" id="btnSave">保存</button>
        <a href="GwDiverter.aspx">返回</a>
    </p>
    <template id="itemTemplate">
        <tr>
            <td><select name="Mode"><option value="1">关键字</option><option value="2">字数</option><option value="3">号段</option><option value="4">省份</option></select></td>
            <td>
                <div class="mode1"><textarea name="Keywords" placeholder="关键字，以逗号分隔"></textarea></div>
                <div class="mode2">最少 <input type="text" name="SmMinLength" size="4" /> 最多 <input type="text" name="SmMaxLength" size="4" /> 字</div>
                <div class="mode3"><textarea name="Segments" placeholder="号段，以逗号分隔"></textarea></div>
                <div class="mode4"><%= GwtPrivnce() %></div>
            </td>
            <td><select name="CMOPID"><%= GetOpOptions(0) %></select></td>
            <td><select name="CUOPID"><%= GetOpOptions(0) %></select></td>
            <td><select name="CTOPID"><%= GetOpOptions(0) %></select></td>
            <td><input type="text" name="ExtNoMode" size="2" /></td>
            <td><input type="text" name="CMExtNo" size="6" /><input type="text" name="CUExtNo" size="6" /><input type="text" name="CTExtNo" size="6" /></td>
            <td><input type="text" name="CMExtParams" size="10" /><input type="text" name="CUExtParams" size="10" /><input type="text" name="CTExtParams" size="10" /></td>
            <td><button type="button" class="btn-remove">删除</button></td>
        </tr>
    </template>
    <script type="text/javascript">
        var numbers = ["Mode", "SmMinLength", "SmMaxLength", "ExtNoMode", "CMOPID", "CUOPID", "CTOPID"];
        function showMode(row) {
            for (var i = 1; i <= 4; i++) row.find(".mode" + i).toggle(row.find("[name=Mode]").val() == i);
        }
        function addRow(item) {
            var row = $($.trim($("#itemTemplate").html())).appendTo("#itemList");
            item = item || {};
            row.find("[name]").not(":checkbox").each(function () { if (item[this.name] != null) $(this).val(item[this.name]); });
            var provinces = item.Province ? JSON.parse(item.Province) : [];
            row.find(":checkbox").each(function () { this.checked = $.inArray(this.value, provinces) > -1; });
            showMode(row);
        }
        function collect() {
            return $("#itemList tr").map(function () {
                var row = $(this), item = {};
                row.find("[name]").not(":checkbox").each(function () { item[this.name] = $(this).val(); });
                $.each(numbers, function (i, n) { item[n] = parseInt(item[n], 10) || 0; });
                item.Province = row.find(":checkbox:checked").map(function () { return this.value; }).get().join(",");
                return item;
            }).get();
        }
        $("#itemList").on("change", "[name=Mode]", function () { showMode($(this).closest("tr")); })
            .on("click", ".btn-remove", function () { $(this).closest("tr").remove(); });
        $("#btnAdd").click(function () { addRow(); });
        $("#btnSave").click(function () {
            $.post("gwdiverterHandler.ashx", { action: "editDeal", DiverterID: $("#DiverterID").val(), DiverterName: $("#DiverterName").val(),
                Content: JSON.stringify(collect()) }, function (r) {
                alert(r.Data);
                if (r.Success) location.href = "GwDiverter.aspx";
            }, "json");
        });
        $.each(JSON.parse($("#DataDiverterItem").val() || "[]"), function (i, item) { addRow(item); });
        if ($("#itemList tr").length == 0) addRow();
    </script>
</body>
</html>
