<%@ Control Language="C#" AutoEventWireup="true" Inherits="Shop_UserControls_MelnenexCity" %>
<span class="city"><a href="/AllCity.aspx?doGet=<%= Server.UrlEncode(Request.RawUrl) %>">[切换城市]</a></span>
