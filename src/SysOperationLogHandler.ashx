<%@ WebHandler Language="C#" Class="SysOperationLogHandler" %>
