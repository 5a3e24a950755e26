<%@ Page Language="C#" AutoEventWireup="true" CodeFile="GwRptCode.aspx.cs" Inherits="GwRptCode" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>无标题页</title>
    <script src="Res/js/jquery.js" type="text/javascript"></script>
    <script src="Res/plugins/common.js"></script>
    <script src="Res/plugins/Check.js" type="text/javascript"></script>
    <link rel="stylesheet" href="Res/theme/hplus/bootstrap.min.css" />
    <link rel="stylesheet" href="Res/css/scc.css" />
    <script src="res/js/scc.js" type="text/javascript"></script>
    <style type="text/css">
        *{padding:0;margin:0;}
        .time
        {
           width:100%;font-size:12px;
           background-color:#f5f6f7;
           border:none;
           text-align:center;
        }
        td,th
        {
                padding:0;
                border:none;
        }
        .stick
        {
                margin-top:0;
                padding:0;
                border:1px solid #eaeaec;
                width:3px;
                height:15px;
                background-color:#c9c5c5;
                background-image:url(images/scc_item_bg.png);
                background-repeat:repeat-y;
                float:left;
        }
        table
        {
            width:100%;
            padding:0;
            border:1px solid #eaeaec;
            
        }
        table td div
        {
            display:block;
            width: 100%;
            height: 100%;
            overflow:hidden;
        }
        .border
        {
                border:1px solid #eaeaec;
        }
     </style>
</head>
<body>
       <div style="width:1200px;margin-top:10px;margin-left:10px;" id="dem">

         <div style="width:99px;height:30px;margin-top:40px;float:left;;border:1px solid #eaeaec;">
            <span class="scc_itempanel_title_left">码号详情查询</span>
         </div>
         <div style="width:100px;height:30px;margin-top:40px;float:left;;border:1px solid #eaeaec;border-left:none;">
            <span class="scc_itempanel_title_right">长短IVR</span>
         </div>
         <div style="width:95px;height:30px;margin-top:40px;float:left;;border:1px solid #eaeaec;border-left:none;">
            <span class="scc_itempanel_title_right">长短VMN</span>
         </div>
         <div style="width:95px;height:30px;margin-top:40px;float:left;border:1px solid #eaeaec;border-left:none;">
            <span class="scc_itempanel_title_right">长短NBR</span>
         </div>
             <div style="width:95px;height:30px;margin-top:40px;float:left;border:1px solid #eaeaec;border-left:none;">
            <span class="scc_itempanel_title_right">长短CBR</span>
         </div>
             <div style="width:95px;height:30px;margin-top:40px;float:left;border:1px solid #eaeaec;border-left:none;">
            <span class="scc_itempanel_title_right">长短CSR</span>
         </div>
             <div style="width:95px;height:30px;margin-top:40px;float:left;border:1px solid #eaeaec;border-left:none;">
            <span class="scc_itempanel_title_right">长短SAR</span>
         </div>
             <div style="width:95px;height:30px;margin-top:40px;float:left;border:1px solid #eaeaec;border-left:none;">
            <span class="scc_itempanel_title_right">长短MPS</span>
         </div>
             <div style="width:95px;height:30px;margin-top:40px;float:left;border:1px solid #eaeaec;border-left:none;">
            <span class="scc_itempanel_title_right">长短HNY</span>
         </div>
      <%=ViewState["list"] %>
     </div>
      <div style="width:100%;margin-top:10px;margin-left:10px;">
                    <span style="color:#a09898;font-size:12px;">注：勾选的码号将进行透传处理</span>
                </div>
</body>
</html>
