<%@ Page Language="C#" AutoEventWireup="true" CodeFile="GwStatisV3.aspx.cs" Inherits="_GwStatisV3" %>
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
    <script src="Res/js/statisv3.js" type="text/javascript"></script>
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
    <div style="width: 850px;margin-left: 10px;height:100px;">
        <div class="form-group ">
            <div class="input-group m-b">
                <span class="input-group-addon" style="width:100px;">选择时间</span>
                <input type="text" class="querytime form-control" data-options="dayOfWeekStart:0,lang:'ch'" data-mask="
                                     1980-05-17 00:00:00" name="begintime" id="begintime" value="<%=StartTime.ToString("yyyy-MM-dd") %>"
                    readonly="readonly" />
                <span class="input-group-addon" style="background-color:#fff;border:none;">~</span>
                <input type="text" class="querytime form-control" data-options="dayOfWeekStart:0,lang:'ch'" data-mask="
                                     1980-05-17 00:00:00" name="endtime" id="endtime" value="<%=EndTime.ToString("yyyy-MM-dd") %>"
                    readonly="readonly" />
            </div>
        </div>
        <div class="form-group ">
            <div class="input-group m-b">
                    <span class="input-group-addon" style="width:100px;">
                        统计类型</span>
                
                  <select name="statistype" id="statistype" data-placeholder="请选择" class="chosen-select">
                    <option value='YYYY"年"MM"月"DD"日"' <%=StatisType== "YYYY\"年\"MM\"月\"DD\"日\""?"selected":"" %>>
                     日报表
                    </option>
                    <option value='YYYY"年"MM"月"' <%=StatisType== "YYYY\"年\"MM\"月\"" ?"selected":"" %>>
                    月报表
                    </option>
                    <option value='YYYY"年第"WW"周"' <%=StatisType== "YYYY\"年第\"WW\"周\"" ?"selected":"" %>>
                  周报表
                    </option>
                 </select>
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
            <div class="form-group ">
                <div class="input-group m-b">
                    <span class="input-group-addon" style="width:100px;">
                        接入点</span>
                   
                  <select name="apid" id="apid" data-placeholder="请选择" class="chosen-select">
                    <option value="" >
                    全部接入点
                    </option>
                    <%=GenerateAPIDOptions() %>
                </select>
                 </div>
            </div>
           
             <div class="form-group ">
                <div class="input-group m-b">
                    <span class="input-group-addon" style="width:100px;">
                        通道</span>
                
                   
                  <select name="opid" id="opid" data-placeholder="请选择" class="chosen-select">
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
                        ISMG号</span>
                
                        <select name="SpID" id="SpID" data-placeholder="请选择" class="chosen-select">
                    <option value="" >
                    全部ISMG账号
                    </option>
                    <%=GenerateSpIDOptions() %>
                </select>
                </div>
            </div>
            <div class="form-group ">
                <div class="input-group m-b">
                    <span class="input-group-addon" style="width:100px;">
                        客户号</span>
                   
                  <select name="clientid" id="clientid" data-placeholder="请选择" class="chosen-select">
                    <option value="" >
                    全部客户
                    </option>
                    <%=GenerateClientIDOptions() %>
                </select>
                 </div>
            </div>
    </div>
    <input type="button" id="btnQuery" value="查询" />
    <table id="tbStatis"></table>
</body>
</html>
