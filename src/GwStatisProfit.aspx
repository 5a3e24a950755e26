&lt;%@ Page Language="C#" AutoEventWireup="true" CodeFile="GwStatisProfit.aspx.cs" Inherits="_GwStatisProfit" %&gt;

&lt;!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd"&gt;

&lt;html xmlns="http://www.w3.org/1999/xhtml"&gt;
&lt;head id="Head1" runat="server"&gt;
    &lt;title&gt;无标题页&lt;/title&gt;
    &lt;script src="Res/js/jquery.js" type="text/javascript"&gt;&lt;/script&gt;
    &lt;script src="Res/plugins/common.js"&gt;&lt;/script&gt;
    &lt;script src="Res/plugins/dataformat.js" type="text/javascript"&gt;&lt;/script&gt;
    &lt;script src="Res/plugins/Page.js" type="text/javascript"&gt;&lt;/script&gt;
    &lt;script src="Res/plugins/Check.js" type="text/javascript"&gt;&lt;/script&gt;
    &lt;script src="Res/plugins/jquery.datetimepicker.min.js" type="text/javascript"&gt;&lt;/script&gt;
    &lt;script src="Res/plugins/iCheck/icheck.min.js" type="text/javascript"&gt;&lt;/script&gt;
    &lt;link rel="stylesheet" href="Res/plugins/jquery.datetimepicker.css" /&gt;
    &lt;link rel="stylesheet" href="Res/theme/hplus/bootstrap.min.css" /&gt;
    &lt;link rel="stylesheet" href="Res/plugins/iCheck/custom.css" /&gt;
    &lt;link rel="stylesheet" href="Res/plugins/chosen/chosen.css" /&gt;
    &lt;link rel="stylesheet" href="Res/css/scc.css" /&gt;
    &lt;script src="Res/js/GwOperation.js" type="text/javascript"&gt;&lt;/script&gt;
    &lt;script src="Res/js/plugins/chosen/chosen.jquery.js"&gt;&lt;/script&gt;
    &lt;style type="text/css"&gt;
        .statussection div
        {
            padding: 2px;
            display: inline-block;
            width: 100px;
            float: left;
        }
    &lt;/style&gt;
&lt;/head&gt;
&lt;body&gt;
    &lt;div style="width: 750px;margin-left: 10px;margin-top:100px;"&gt;
            &lt;div class="form-group "&gt;
                &lt;div class="input-group m-b"&gt;
                    &lt;span class="input-group-addon" style="width:100px;"&gt;
                        通道&lt;/span&gt;
                    &lt;select name="OPID" id="OPID" data-placeholder="请选择" class="chosen-select"&gt;
                    &lt;option value="" &gt;
                    全部通道
                    &lt;/option&gt;
                    &lt;%=GenerateOPIDOptions() %&gt;
                &lt;/select&gt;
                &lt;/div&gt;
            &lt;/div&gt;
            &lt;div class="form-group "&gt;
                &lt;div class="input-group m-b"&gt;
                    &lt;span class="input-group-addon" style="width:100px;"&gt;
                        ID套餐类型&lt;/span&gt;

                        &lt;select name="SpID" id="SpID" data-placeholder="请选择" class="chosen-select"&gt;
                    &lt;option value="" &gt;
                    全部ID套餐类型
                    &lt;/option&gt;
                    &lt;%=GenerateSpIDOptions() %&gt;
                &lt;/select&gt;
                &lt;/div&gt;
            &lt;/div&gt;
        &lt;div class="form-group "&gt;
            &lt;div class="input-group m-b"&gt;
                &lt;span class="input-group-addon" style="width:100px;"&gt;统计类型&lt;/span&gt;
                   &lt;select name="statistype" id="statistype" data-placeholder="请选择" class="chosen-select"&gt;
                    &lt;option value='YYYY"年"MM"月"DD"日"' &lt;%=StatisType== "YYYY\"年\"MM\"月\"DD\"日\""?"selected":"" %&gt;&gt;
                    日报表&lt;/option&gt;
                    &lt;option value='YYYY"年"MM"月"' &lt;%=StatisType== "YYYY\"年\"MM\"月\"" ?"selected":"" %&gt;&gt;
                    月报表&lt;/option&gt;
                    &lt;option value='YYYY"年第"WW"周"' &lt;%=StatisType== "YYYY\"年第\"WW\"周\"" ?"selected":"" %&gt;&gt;
                    周报表&lt;/option&gt;
                &lt;/select&gt;
            &lt;/div&gt;
        &lt;/div&gt;
        &lt;div class="form-group "&gt;
            &lt;div class="input-group m-b"&gt;
                &lt;span class="input-group-addon" style="width:100px;"&gt;选择时间&lt;/span&gt;
                &lt;input type="text" class="querytime form-control" data-options="dayOfWeekStart:0,lang:'ch'" data-mask="
                    1980-05-17 00:00:00" name="begintime" id="begintime" value="&lt;%=StartTime.ToString("yyyy-MM-dd") %&gt;"
                    readonly="readonly" /&gt;
                &lt;span class="input-group-addon" style="background-color:#fff;border:none;"&gt;~&lt;/span&gt;
                &lt;input type="text" class="querytime form-control" data-options="dayOfWeekStart:0,lang:'ch'" data-mask="
                    1980-05-17 00:00:00" name="endtime" id="endtime" readonly="readonly"
                    value="&lt;%=EndTime.ToString("yyyy-MM-dd") %&gt;" /&gt;
            &lt;/div&gt;
        &lt;/div&gt;
        &lt;div class="form-group "&gt;
            &lt;div class="input-group m-b"&gt;
                   &lt;input type="checkbox" class="statusoption icheck-me" data-color="blue" data-skin="minimal"
  name="StatisOption" value="2" &lt;%=((SelectedOptions &amp; StatisOption.FilterByOPID)==StatisOption.FilterByOPID)?"checked":"" %&gt; /&gt;
   通道
  &lt;input type="checkbox" class="statusoption icheck-me" data-color="blue" data-skin="minimal"
  name="StatisOption" value="4" &lt;%=((SelectedOptions &amp; StatisOption.FilterBySpID)==StatisOption.FilterBySpID)?"checked":"" %&gt; /&gt;
   账号
   
            &lt;/div&gt;
        &lt;/div&gt;
    &lt;/div&gt;
&lt;/body&gt;
&lt;/html&gt;
