<%@ WebHandler Language="C#" Class="GwTransfer" %>
