<%@ Page Language="C#" AutoEventWireup="true" CodeFile="_GwStatisProfit.aspx.cs" Inherits="_GwStatisProfit" %>
<%@ Import Namespace="Model" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>无标题页</title>
    <script src="Res/js/jquery.js" type="text/javascript"></script>
    <script src="Res/plugins/common.js"></script>
    <script src="Res/plugins/dataformat.js" type="text/javascript"></script>
    <script src="Res/plugins/Page.js" type="text/javascript"></script>
    <script src="Res/plugins/Check.js" type="text/javascript"></script>
    <script src="Res/plugins/jquery.datetimepicker.min.js" type="text/javascript"></script>
    <script src="Res/plugins/iCheck/icheck.min.js" type="text/javascript"></script>
    <link rel="stylesheet" href="Res/plugins/jquery.datetimepicker.css" />
    <link rel="stylesheet" href="Res/theme/hplus/bootstrap.min.css" />
    <link rel="stylesheet" href="Res/plugins/iCheck/custom.css" />
    <link rel="stylesheet" href="Res/plugins/chosen/chosen.css" />
    <link rel="stylesheet" href="Res/css/scc.css" />
    <script src="Res/js/GwOperation.js" type="text/javascript"></script>
    <script src="Res/js/plugins/chosen/chosen.jquery.js"></script>
    <style type="text/css">
        .statussection div
        {
            padding: 2px;
            display: inline-block;
            width: 100px;
            float: left;
        }
    </style>
</head>
<body>
    <div style="width: 750px;margin-left: 10px;margin-top:100px;">
            <div class="form-group ">
                <div class="input-group m-b">
                    <span class="input-group-addon" style="width:100px;">
                        通道</span>
                    <select name="OPID" id="OPID" data-placeholder="请选择" class="chosen-select">
                    <option value="" >
                    全部通道
                    </option>
                    <%=GenerateOPIDOptions() %>
                </select>
                </div>
            </div>
            <div class="form-group ">
                <div class="input-group m-b">
                    <span class="input-group-addon" style="width:100px;">
                        ID套餐类型</span>

                        <select name="SpID" id="SpID" data-placeholder="请选择" class="chosen-select">
                    <option value="" >
                    全部ID套餐类型
                    </option>
                    <%=GenerateSpIDOptions() %>
                </select>
                </div>
            </div>
        <div class="form-group ">
            <div class="input-group m-b">
                <span class="input-group-addon" style="width:100px;">统计类型</span>
                   <select name="statistype" id="statistype" data-placeholder="请选择" class="chosen-select">
                    <option value='YYYY"年"MM"月"DD"日"' <%=StatisType== "YYYY\"年\"MM\"月\"DD\"日\""?"selected":"" %>>
                    日报表</option>
                    <option value='YYYY"年"MM"月"' <%=StatisType== "YYYY\"年\"MM\"月\"" ?"selected":"" %>>
                    月报表</option>
                    <option value='YYYY"年第"WW"周"' <%=StatisType== "YYYY\"年第\"WW\"周\"" ?"selected":"" %>>
                    周报表</option>
                </select>
            </div>
        </div>
        <div class="form-group ">
            <div class="input-group m-b">
                <span class="input-group-addon" style="width:100px;">选择时间</span>
                <input type="text" class="querytime form-control" data-options="dayOfWeekStart:0,lang:'ch'" data-mask="
                    1980-05-17 00:00:00" name="begintime" id="begintime" value="<%=StartTime.ToString("yyyy-MM-dd") %>"
                    readonly="readonly" />
                <span class="input-group-addon" style="background-color:#fff;border:none;">~</span>
                <input type="text" class="querytime form-control" data-options="dayOfWeekStart:0,lang:'ch'" data-mask="
                    1980-05-17 00:00:00" name="endtime" id="endtime" readonly="readonly"
                    value="<%=EndTime.ToString("yyyy-MM-dd") %>" />
            </div>
        </div>
        <div class="form-group ">
            <div class="input-group m-b">
                   <input type="checkbox" class="statusoption icheck-me" data-color="blue" data-skin="minimal"
  name="StatisOption" value="2" <%=((SelectedOptions & StatisOption.FilterByOPID)==StatisOption.FilterByOPID)?"checked":"" %> />
   通道
  <input type="checkbox" class="statusoption icheck-me" data-color="blue" data-skin="minimal"
  name="StatisOption" value="4" <%=((SelectedOptions & StatisOption.FilterBySpID)==StatisOption.FilterBySpID)?"checked":"" %> />
   账号
   
            </div>
        </div>
    </div>
    <input type="button" id="btnQuery" value="查询" />
    <table id="tbStatis"></table>
    <script type="text/javascript">
        // 日期控件缺失：日期可直接输入
        $(".querytime").prop("readonly", false);
        $("#btnQuery").click(function () {
            var option = 0;
            $("input[name=StatisOption]:checked").each(function () { option += parseInt(this.value, 10); });
            $.post("GwStatisProfitHandler.ashx", {
                action: "loadStatisProfit", begintime: $("#begintime").val(), endtime: $("#endtime").val(),
                statistype: $("#statistype").val(), statisoption: option, opid: $("#OPID").val(), spid: $("#SpID").val()
            }, function (result) {
                if (result.Success) $("#tbStatis").html(result.Data); else alert(result.Data);
            }, "json");
        });
    </script>
</body>
</html>
