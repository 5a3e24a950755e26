// V3 流量统计：以表单的值查询 loadStatisV3，结果填入 #tbStatis
$(function () {
    // 日期控件缺失：日期可直接输入
    $(".querytime").prop("readonly", false);
    $("#btnQuery").click(function () {
        var option = 0;
        $("input[name=StatisOption]:checked").each(function () { option += parseInt(this.value, 10); });
        $.post("GwStatisV3.ashx", {
            action: "loadStatisV3", begintime: $("#begintime").val(), endtime: $("#endtime").val(),
            statistype: $("#statistype").val(), statisoption: option, apid: $("#apid").val(),
            opid: $("#opid").val(), spid: $("#SpID").val(), clientid: $("#clientid").val()
        }, function (result) {
            if (result.Success) $("#tbStatis").html(result.Data); else alert(result.Data);
        }, "json");
    });
});
