<%@ WebHandler Language="C#" Class="GwBlackMobileHandler" %>
