// 分页：在 #paging 列出当前页前后的页码，#dynamic-table_info 显示总数，GO 跳到 #exact_every_page_count 所填的页；go(页码) 加载该页
function showPaging(count, pageIndex, pageSize, go) {
    var pages = Math.max(1, Math.ceil(count / pageSize)), html = "";
    for (var i = Math.max(1, pageIndex - 4); i <= Math.min(pages, pageIndex + 5); i++)
        html += "<li" + (i == pageIndex ? " class=\"active\"" : "") + "><a href=\"javascript:;\" data-page=\"" + i + "\">" + i + "</a></li>";
    $("#paging").html(html).find("a").click(function () { go(parseInt($(this).attr("data-page"))); });
    $("#dynamic-table_info").text("共 " + count + " 条，第 " + pageIndex + "/" + pages + " 页");
    $("#btngo").off("click").click(function () {
        var page = parseInt($("#exact_every_page_count").val());
        if (page >= 1 && page <= pages) go(page);
        return false;
    });
}
