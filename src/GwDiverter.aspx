<%@ Page Language="C#" Inherits="_GwDiverter" CodeFile="~/GwDiverter.aspx.cs"
%>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>导流规则</title>
    <script src="Js/plugins/jquery/jquery-1.11.1.min.js"></script>
</head>
<body>
    <h3>导流规则</h3>
    <p><a href="GwDiverterUpdate.aspx?action=add">添加导流规则</a></p>
    <table border="1">
        <thead><tr><th>编号</th><th>名称</th><th>规则</th><th>操作</th></tr></thead>
        <tbody id="diverterList"></tbody>
    </table>
    <script type="text/javascript">
        function load() {
            $.post("gwdiverterHandler.ashx", { action: "loadGwDiverter" }, function (r) {
                if (!r.Success) return alert(r.Data);
                $("#diverterList").html(r.Data.HTML);
            }, "json");
        }
        $("#diverterList").on("click", ".action-edit", function () {
            location.href = "GwDiverterUpdate.aspx?action=edit&DiverterID=" + $(this).data("id");
        }).on("click", ".action-delete", function () {
            if (!confirm("确定删除该导流规则吗？")) return;
            $.post("gwdiverterHandler.ashx", { action: "delete", did: $(this).data("id") }, function (r) {
                alert(r.Data);
                if (r.Success) load();
            }, "json");
        });
        load();
    </script>
</body>
</html>
