&lt;%@ Page Language="C#" AutoEventWireup="true" CodeFile="GwRptCode.aspx.cs" Inherits="GwRptCode" %&gt;

&lt;!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd"&gt;

&lt;html xmlns="http://www.w3.org/1999/xhtml"&gt;
&lt;head id="Head1" runat="server"&gt;
    &lt;title&gt;无标题页&lt;/title&gt;
    &lt;script src="Res/js/jquery.js" type="text/javascript"&gt;&lt;/script&gt;
    &lt;script src="Res/plugins/common.js"&gt;&lt;/script&gt;
    &lt;script src="Res/plugins/Check.js" type="text/javascript"&gt;&lt;/script&gt;
    &lt;link rel="stylesheet" href="Res/theme/hplus/bootstrap.min.css" /&gt;
    &lt;link rel="stylesheet" href="Res/css/scc.css" /&gt;
    &lt;script src="res/js/scc.js" type="text/javascript"&gt;&lt;/script&gt;
    &lt;style type="text/css"&gt;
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
     &lt;/style&gt;
&lt;/head&gt;
&lt;body&gt;
       &lt;div style="width:1200px;margin-top:10px;margin-left:10px;" id="dem"&gt;

         &lt;div style="width:99px;height:30px;margin-top:40px;float:left;;border:1px solid #eaeaec;"&gt;
            &lt;span class="scc_itempanel_title_left"&gt;码号详情查询&lt;/span&gt;
         &lt;/div&gt;
         &lt;div style="width:100px;height:30px;margin-top:40px;float:left;;border:1px solid #eaeaec;border-left:none;"&gt;
            &lt;span class="scc_itempanel_title_right"&gt;长短IVR&lt;/span&gt;
         &lt;/div&gt;
         &lt;div style="width:95px;height:30px;margin-top:40px;float:left;;border:1px solid #eaeaec;border-left:none;"&gt;
            &lt;span class="scc_itempanel_title_right"&gt;长短VMN&lt;/span&gt;
         &lt;/div&gt;
         &lt;div style="width:95px;height:30px;margin-top:40px;float:left;border:1px solid #eaeaec;border-left:none;"&gt;
            &lt;span class="scc_itempanel_title_right"&gt;长短NBR&lt;/span&gt;
         &lt;/div&gt;
             &lt;div style="width:95px;height:30px;margin-top:40px;float:left;border:1px solid #eaeaec;border-left:none;"&gt;
            &lt;span class="scc_itempanel_title_right"&gt;长短CBR&lt;/span&gt;
         &lt;/div&gt;
             &lt;div style="width:95px;height:30px;margin-top:40px;float:left;border:1px solid #eaeaec;border-left:none;"&gt;
            &lt;span class="scc_itempanel_title_right"&gt;长短CSR&lt;/span&gt;
         &lt;/div&gt;
             &lt;div style="width:95px;height:30px;margin-top:40px;float:left;border:1px solid #eaeaec;border-left:none;"&gt;
            &lt;span class="scc_itempanel_title_right"&gt;长短SAR&lt;/span&gt;
         &lt;/div&gt;
             &lt;div style="width:95px;height:30px;margin-top:40px;float:left;border:1px solid #eaeaec;border-left:none;"&gt;
            &lt;span class="scc_itempanel_title_right"&gt;长短MPS&lt;/span&gt;
         &lt;/div&gt;
             &lt;div style="width:95px;height:30px;margin-top:40px;float:left;border:1px solid #eaeaec;border-left:none;"&gt;
            &lt;span class="scc_itempanel_title_right"&gt;长短HNY&lt;/span&gt;
         &lt;/div&gt;
      &lt;%=ViewState["list"] %&gt;
     &lt;/div&gt;
      &lt;div style="width:100%;margin-top:10px;margin-left:10px;"&gt;
                    &lt;span style="color:#a09898;font-size:12px;"&gt;注：勾选的码号将进行透传处理&lt;/span&gt;
                &lt;/div&gt;
&lt;/body&gt;
&lt;/html&gt;
