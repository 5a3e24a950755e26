<%@ WebHandler Language="C#" Class="GwOpHandler" %>
