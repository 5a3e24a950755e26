// 重发数据：查询重推队列、重推状态报告、导出
$(function () {
    var pageSize = 20;
    function field(name) { return $.trim($("input[name=" + name + "]").val()); }
    // 时间框为 "yyyy-mm-dd HH:ii"：i=0 取日期，i=1 取时间
    function part(name, i) { return field(name).split(/\s+/)[i] || ""; }

    function load(pageIndex) {
        postHandler("GwRm.ashx", { action: "loadGwRmSendPageList", SelectedDate: part("search_begintime", 0), pageSize: pageSize, pageIndex: pageIndex }, function (data) {
            $("#divShow").html(data.html);
            showPaging(data.count, pageIndex, pageSize, load);
        });
    }

    $("#btnSearch").click(function () { load(1); });

    $("#btnRepush").click(function () {
        postHandler("GwRm.ashx", {
            action: "gwRmPushList", SelectedDate: part("search_begintime", 0), beginTime: part("search_begintime", 1), endTime: part("search_endtime", 1),
            SelectedSpID: field("search_spid"), SelectedDestnationID: field("search_phone")
        }, function (message) {
            alert(message);
            load(1);
        });
    });

    $("#btnExport").click(function () {
        var lines = [];
        $("#divShow tr").each(function () {
            lines.push($(this).children("td").map(function () { return "\"" + $(this).text().replace(/"/g, "\"\"") + "\""; }).get().join(","));
        });
        var link = document.createElement("a");
        link.href = URL.createObjectURL(new Blob(["\ufeff" + lines.join("\r\n")], { type: "text/csv" }));
        link.download = "GwRmResend.csv";
        document.body.appendChild(link);
        link.click();
        document.body.removeChild(link);
    });
});
