<%@ Control Language="C#" AutoEventWireup="true" Inherits="UserControls_CMYP_Foot" %>
<div class="foot <%= wwidth %>">Copyright &copy; <%= MelneNex.Common.StaticFun.IsNull(StaticFunApp.SiteConfig["SiteName"]) %></div>
