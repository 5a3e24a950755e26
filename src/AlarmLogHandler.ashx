<%@ WebHandler Language="C#" Class="AlarmLogHandler" %>
