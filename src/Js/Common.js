// 调用处理程序：成功时把 Data 交给 callback，失败时提示 Data
function postHandler(url, data, callback) {
    $.post(url, data, function (result) {
        if (result.Success) callback(result.Data);
        else alert(result.Data);
    }, "json");
}
