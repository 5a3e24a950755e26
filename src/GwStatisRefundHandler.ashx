<%@ WebHandler Language="C#" Class="GwStatisRefundHandler" %>
