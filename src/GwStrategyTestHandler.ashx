<%@ WebHandler Language="C#" Class="GwStrategyTestHandler" %>
