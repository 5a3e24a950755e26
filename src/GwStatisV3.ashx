<%@ WebHandler Language="C#" Class="GwStatisV3" %>
