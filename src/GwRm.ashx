<%@ WebHandler Language="C#" Class="GwRm" %>
