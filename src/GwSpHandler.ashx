<%@ WebHandler Language="C#" Class="GwSpHandler" %>
