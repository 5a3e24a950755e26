<%@ WebHandler Language="C#" Class="SysUserHandler" %>
