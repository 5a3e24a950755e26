<%@ WebHandler Language="C#" Class="Session" %>
