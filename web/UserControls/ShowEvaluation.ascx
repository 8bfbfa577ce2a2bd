<%@ Control Language="C#" AutoEventWireup="true" Inherits="UserControls_ShowEvaluation" %>
<div class="evaluation">
    <asp:Repeater ID="Repeater_Evaluation" runat="server">
        <ItemTemplate><div class="review"><span class="who"><%# Server.HtmlEncode(Eval("UserName").ToString()) %></span> <span class="level">等级<%# Eval("Level") %></span>
            <%# Eval("DateTime") %><p><%# Server.HtmlEncode(Eval("Content").ToString()) %></p></div></ItemTemplate>
    </asp:Repeater>
    <webdiyer:AspNetPager ID="AspNetPager1" runat="server" OnPageChanged="AspNetPager1_PageChanged" />
</div>
