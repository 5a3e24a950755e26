<%@ WebHandler Language="C#" Class="GwOpGroupHandler" %>
