<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Pinfo.aspx.cs" Inherits="Pinfo" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>无标题页</title>
    <style type="text/css">
        table
        {
             border-spacing:0px;
         }
         .seclink
         {
            display:block;
            border:1px solid black;
            background-color:#e4e5e7;
            border-spacing:0;
            padding:20px;
            margin-bottom:-1px;
            color:#2D8CF0;
            font-size:16px;
            font-weight:bold;
            text-decoration:none;
         }
         .seclink:hover
         {
            color:#155bd4;
         }
         .dtitle
         {
             border-top:1px solid #e3c620;
             border-bottom:1px solid #e3c620;
             background-color:#fff4b7;
             color:#000;
             padding:15px;
             width:1200px;
             font-size:12px;
             font-weight:bold;
         }
         .stitle
         {
             border-top:1px solid #000;
             border-bottom:1px solid #000;
             background-color:#999;
             color:#fff;
             padding:10px;
             width:1200px;
             font-size:14px;
         }
         .des
         {
             font-size:12px;
             font-weight:bold;
             line-height:30px;
         }
         p
         {
             padding:0;
             margin:5px ;
         }
    </style>
</head>
<body style="margin-left:auto;margin-right:auto;">
    <form id="form1" runat="server">
    <div style="text-align:left;margin-left:auto;margin-right:auto;margin-top:20px;width:1200px;padding-top:5px;padding-bottom:5px;border-bottom:1px solid #999;">
             <span class="dtitle">&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;欢迎使用PELMEDOR短信网关系统</span>
    </div>
   
    <div style="text-align:left;margin-left:auto;margin-right:auto;margin-top:20px;width:1200px;padding-top:5px;padding-bottom:5px;border-bottom:1px solid #999;">
    <div style="width:380px;text-align:center;float:left">
            <a href="ApInfo.aspx" target="_self" class="seclink" > 接入网关管理</a>
            <a href="OpInfo.aspx" target="_self" class="seclink" > 通道管理</a>
            <a href="ClientInfo.aspx" target="_self" class="seclink" > 客户管理</a>
            <a href="GwMoInfo.aspx" target="_self" class="seclink" > 上行管理</a>
            <a href="ProfitInfo.aspx" target="_self" class="seclink" > 账户收费管理</a> 
             <a href="ChargeInfo.aspx" target="_self" class="seclink" > 收费管理</a>
            <a href="Monitor.aspx" target="_self" class="seclink" > 监控管理</a>
            <a href="RouteList.aspx" target="_self" class="seclink" > 路由例表</a>
            <a href="CodeFilter.aspx" target="_self" class="seclink" > 黑白名单</a>
        </div>
        <div style="width:380px;margin-left: 10px;float: left;text-align:center;float:left">
            <a href="GwStatisOpInfo.aspx" target="_self" class="seclink" > 通道简单统计报表</a>
            <a href="GwStatisChargeInfo.aspx" target="_self" class="seclink" > 通道收费统计</a>
            <a href="GwStatisOPCode.aspx" target="_self" class="seclink" > 通道码号统计</a>
            <a href="GwStatisApDetail.aspx" target="_self" class="seclink" > 接入端口统计</a>
            <a href="GwStatisOpDetail.aspx" target="_self" class="seclink" > 通道明细统计</a>
            <a href="GwStatisClient.aspx" target="_self" class="seclink" > 客户简单统计</a>
            <a href="GwStatisClientCode.aspx" target="_self" class="seclink" > 客户码号统计</a> 
             <a href="GwStatisClientLongCode.aspx" target="_self" class="seclink" > 客户长号统计</a>    
             <a href="GwStatisClientShortCode.aspx" target="_self" class="seclink" > 客户短号统计</a>        
        </div>
        <div  style="width:380px;text-align:center;float:left">
             <a href="GwStatisClientDetail.aspx" target="_self" class="seclink" > 客户明细统计</a>        
             <a href="GwStatisClientChargeInfo.aspx" target="_self" class="seclink" > 客户收费统计</a>            
             <a href="GwStatisProfit.aspx" target="_self" class="seclink" > 账户收费统计</a> 
            
            <a href="GwStatisHour24.aspx" target="_self" class="seclink" > 24小时流量统计</a>
            <a href="GwStatisHour24Sp.aspx" target="_self" class="seclink" > 24小时流量统计(套餐分布)</a>
            <a href="GwStatisDay365.aspx" target="_self" class="seclink" > 近一年流量统计</a>            
            <a href="GwRptCode.aspx" target="_self" class="seclink" > 透传码号信息</a>
            <a href="GwMoniDRCP.aspx" target="_self" class="seclink" > 网关DRCP返回信息</a>
        </div>
        <div  style="width:380px;text-align:center;float:left">
            <a href="GwDiverter.aspx" target="_self" class="seclink" > Diverter配置管理</a>
            <a href="GwDiverterRouteMap.aspx" target="_self" class="seclink" > 路由绑定管理</a>
            <a href="GwDiverterRoute.aspx" target="_self" class="seclink" > 路由规则列表</a>
            <a href="GwStatisDiverter.aspx" target="_self" class="seclink" > Diverter状态报表</a>
            <a href="GwMonitorDiverter.aspx" target="_self" class="seclink" > Diverter监控管理</a>

        </div>
            
    </div>
    <div style="text-align:left;margin-left:auto;margin-right:auto;margin-top:20px;width:1200px;padding-top:5px;padding-bottom:5px;border-bottom:1px solid #999;">
    <div style="width:380px;text-align:center;float:left">
                <a href="UserInfo.aspx" target="_self" class="seclink" > 后台用户管理</a>
                
             <a href="RouteList.aspx" target="_self" class="seclink" > 账号例表</a>
            
            <a href="CodeFilter.aspx" target="_self" class="seclink" > 短信过滤配置管理</a>
            <a href="RealtimeLog.aspx" target="_self" class="seclink" > 实时日志</a>

            <a href="AlarmInfo.aspx" target="_self" class="seclink" > 报警信息</a>
        </div>
        <div style="width:380px;margin-left: 10px;float: left;text-align:center;float:left">
            <a href="GwStatisApLog.aspx" target="_self" class="seclink" > 接入端记录日志</a>
            
            <a href="GwStatisOpLog.aspx" target="_self" class="seclink" > 通道记录日志</a>
            
            <a href="GwStatisMoLog.aspx" target="_self" class="seclink" > 上行记录日志</a>
            <a href="GwStatisOpRiskLog.aspx" target="_self" class="seclink" > 通道风控日志</a>
            <a href="InterfaceCacheLog.aspx" target="_self" class="seclink" > 接口请求缓存记录</a>
        </div>
    </div>
    </form>
</body>
</html>
