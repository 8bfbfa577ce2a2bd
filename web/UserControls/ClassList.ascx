<%@ Control Language="C#" AutoEventWireup="true" Inherits="UserControls_ClassList" %>
<ul class="class-list">
<% foreach (System.Data.DataRow root in MelneNex.Web.Shop_Class.instance.GetRootClass().Rows) { %>
    <li><a href="/ProductList.aspx?classid=<%= root["ClassID"] %>"><%= HttpUtility.HtmlEncode(root["ClassName"].ToString()) %></a>
    <% foreach (System.Data.DataRow child in MelneNex.Web.Shop_Class.instance.GetChildClassByParnetID(Convert.ToInt32(root["ClassID"])).Rows) { %>
        <a class="child" href="/ProductList.aspx?classid=<%= child["ClassID"] %>"><%= HttpUtility.HtmlEncode(child["ClassName"].ToString()) %></a>
    <% } %></li>
<% } %>
</ul>
