<%@ Control Language="C#" AutoEventWireup="true" Inherits="UserControls_head" %>
<div class="head"><a href="/index.aspx"><%= MelneNex.Common.StaticFun.IsNull(StaticFunApp.SiteConfig["SiteName"]) %></a></div>
