&lt;%@ Page Language="C#" AutoEventWireup="true" CodeFile="Pinfo.aspx.cs" Inherits="Pinfo" %&gt;

&lt;!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd"&gt;

&lt;html xmlns="http://www.w3.org/1999/xhtml"&gt;
&lt;head id="Head1" runat="server"&gt;
    &lt;title&gt;无标题页&lt;/title&gt;
    &lt;style type="text/css"&gt;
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
    &lt;/style&gt;
&lt;/head&gt;
&lt;body style="margin-left:auto;margin-right:auto;"&gt;
    &lt;form id="form1" runat="server"&gt;
    &lt;div style="text-align:left;margin-left:auto;margin-right:auto;margin-top:20px;width:1200px;padding-top:5px;padding-bottom:5px;border-bottom:1px solid #999;"&gt;
             &lt;span class="dtitle"&gt;&amp;nbsp;&amp;nbsp;&amp;nbsp;&amp;nbsp;&amp;nbsp;&amp;nbsp;&amp;nbsp;欢迎使用PELMEDOR短信网关系统&lt;/span&gt;
    &lt;/div&gt;
   
    &lt;div style="text-align:left;margin-left:auto;margin-right:auto;margin-top:20px;width:1200px;padding-top:5px;padding-bottom:5px;border-bottom:1px solid #999;"&gt;
    &lt;div style="width:380px;text-align:center;float:left"&gt;
            &lt;a href="ApInfo.aspx" target="_self" class="seclink" &gt; 接入网关管理&lt;/a&gt;
            &lt;a href="OpInfo.aspx" target="_self" class="seclink" &gt; 通道管理&lt;/a&gt;
            &lt;a href="ClientInfo.aspx" target="_self" class="seclink" &gt; 客户管理&lt;/a&gt;
            &lt;a href="GwMoInfo.aspx" target="_self" class="seclink" &gt; 上行管理&lt;/a&gt;
            &lt;a href="ProfitInfo.aspx" target="_self" class="seclink" &gt; 账户收费管理&lt;/a&gt; 
             &lt;a href="ChargeInfo.aspx" target="_self" class="seclink" &gt; 收费管理&lt;/a&gt;
            &lt;a href="Monitor.aspx" target="_self" class="seclink" &gt; 监控管理&lt;/a&gt;
            &lt;a href="RouteList.aspx" target="_self" class="seclink" &gt; 路由例表&lt;/a&gt;
            &lt;a href="CodeFilter.aspx" target="_self" class="seclink" &gt; 黑白名单&lt;/a&gt;
        &lt;/div&gt;
        &lt;div style="width:380px;margin-left: 10px;float: left;text-align:center;float:left"&gt;
            &lt;a href="GwStatisOpInfo.aspx" target="_self" class="seclink" &gt; 通道简单统计报表&lt;/a&gt;
            &lt;a href="GwStatisChargeInfo.aspx" target="_self" class="seclink" &gt; 通道收费统计&lt;/a&gt;
            &lt;a href="GwStatisOPCode.aspx" target="_self" class="seclink" &gt; 通道码号统计&lt;/a&gt;
            &lt;a href="GwStatisApDetail.aspx" target="_self" class="seclink" &gt; 接入端口统计&lt;/a&gt;
            &lt;a href="GwStatisOpDetail.aspx" target="_self" class="seclink" &gt; 通道明细统计&lt;/a&gt;
            &lt;a href="GwStatisClient.aspx" target="_self" class="seclink" &gt; 客户简单统计&lt;/a&gt;
            &lt;a href="GwStatisClientCode.aspx" target="_self" class="seclink" &gt; 客户码号统计&lt;/a&gt; 
             &lt;a href="GwStatisClientLongCode.aspx" target="_self" class="seclink" &gt; 客户长号统计&lt;/a&gt;    
             &lt;a href="GwStatisClientShortCode.aspx" target="_self" class="seclink" &gt; 客户短号统计&lt;/a&gt;        
        &lt;/div&gt;
        &lt;div  style="width:380px;text-align:center;float:left"&gt;
             &lt;a href="GwStatisClientDetail.aspx" target="_self" class="seclink" &gt; 客户明细统计&lt;/a&gt;        
             &lt;a href="GwStatisClientChargeInfo.aspx" target="_self" class="seclink" &gt; 客户收费统计&lt;/a&gt;            
             &lt;a href="GwStatisProfit.aspx" target="_self" class="seclink" &gt; 账户收费统计&lt;/a&gt; 
            
            &lt;a href="GwStatisHour24.aspx" target="_self" class="seclink" &gt; 24小时流量统计&lt;/a&gt;
            &lt;a href="GwStatisHour24Sp.aspx" target="_self" class="seclink" &gt; 24小时流量统计(套餐分布)&lt;/a&gt;
            &lt;a href="GwStatisDay365.aspx" target="_self" class="seclink" &gt; 近一年流量统计&lt;/a&gt;            
            &lt;a href="GwRptCode.aspx" target="_self" class="seclink" &gt; 透传码号信息&lt;/a&gt;
            &lt;a href="GwMoniDRCP.aspx" target="_self" class="seclink" &gt; 网关DRCP返回信息&lt;/a&gt;
        &lt;/div&gt;
        &lt;div  style="width:380px;text-align:center;float:left"&gt;
            &lt;a href="GwDiverter.aspx" target="_self" class="seclink" &gt; Diverter配置管理&lt;/a&gt;
            &lt;a href="GwDiverterRouteMap.aspx" target="_self" class="seclink" &gt; 路由绑定管理&lt;/a&gt;
            &lt;a href="GwDiverterRoute.aspx" target="_self" class="seclink" &gt; 路由规则列表&lt;/a&gt;
            &lt;a href="GwStatisDiverter.aspx" target="_self" class="seclink" &gt; Diverter状态报表&lt;/a&gt;
            &lt;a href="GwMonitorDiverter.aspx" target="_self" class="seclink" &gt; Diverter监控管理&lt;/a&gt;

        &lt;/div&gt;
            
    &lt;/div&gt;
    &lt;div style="text-align:left;margin-left:auto;margin-right:auto;margin-top:20px;width:1200px;padding-top:5px;padding-bottom:5px;border-bottom:1px solid #999;"&gt;
    &lt;div style="width:380px;text-align:center;float:left"&gt;
                &lt;a href="UserInfo.aspx" target="_self" class="seclink" &gt; 后台用户管理&lt;/a&gt;
                
             &lt;a href="RouteList.aspx" target="_self" class="seclink" &gt; 账号例表&lt;/a&gt;
            
            &lt;a href="CodeFilter.aspx" target="_self" class="seclink" &gt; 短信过滤配置管理&lt;/a&gt;
            &lt;a href="RealtimeLog.aspx" target="_self" class="seclink" &gt; 实时日志&lt;/a&gt;

            &lt;a href="AlarmInfo.aspx" target="_self" class="seclink" &gt; 报警信息&lt;/a&gt;
        &lt;/div&gt;
        &lt;div style="width:380px;margin-left: 10px;float: left;text-align:center;float:left"&gt;
            &lt;a href="GwStatisApLog.aspx" target="_self" class="seclink" &gt; 接入端记录日志&lt;/a&gt;
            
            &lt;a href="GwStatisOpLog.aspx" target="_self" class="seclink" &gt; 通道记录日志&lt;/a&gt;
            
            &lt;a href="GwStatisMoLog.aspx" target="_self" class="seclink" &gt; 上行记录日志&lt;/a&gt;
            &lt;a href="GwStatisOpRiskLog.aspx" target="_self" class="seclink" &gt; 通道风控日志&lt;/a&gt;
            &lt;a href="InterfaceCacheLog.aspx" target="_self" class="seclink" &gt; 接口请求缓存记录&lt;/a&gt;
        &lt;/div&gt;
    &lt;/div&gt;
    &lt;/form&gt;
&lt;/body&gt;
&lt;/html&gt;
