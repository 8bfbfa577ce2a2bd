<%@ Control Language="C#" AutoEventWireup="true" Inherits="Shop_UserControls_ClassMapPath" %>
<span class="class-map"><asp:Repeater ID="ClassMapPath" runat="server"><SeparatorTemplate> &gt; </SeparatorTemplate>
    <ItemTemplate><a href="<%# myReplace(Eval("ClassID").ToString(), "{ClassID}") %>"><%# Server.HtmlEncode(Eval("ClassName").ToString()) %></a></ItemTemplate></asp:Repeater></span>
