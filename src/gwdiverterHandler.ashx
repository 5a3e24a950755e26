<%@ WebHandler Language="C#" Class="gwdiverterHandler" %>
