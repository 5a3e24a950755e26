<%@ Page Language="C#" Inherits="_GwDiverter" CodeFile="~/GwDiverter.aspx.cs"
%>
