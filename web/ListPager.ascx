<%@ Control Language="C#" AutoEventWireup="true" Inherits="ListPager" %>
<ul class="pager">
    <li><asp:LinkButton ID="lbPrev" runat="server" OnClick="OnPage_Select">上一页</asp:LinkButton></li>
    <asp:Repeater ID="rpView" runat="server" OnItemCreated="rpView_ItemCreated">
        <ItemTemplate><li id="liLink" runat="server"><asp:LinkButton ID="lbLink" runat="server" Visible="false" CommandArgument='<%# Eval("PageValue") %>'
            OnClick="OnPage_Select" Text='<%# Eval("PageText") %>' /><asp:HyperLink ID="hlLink" runat="server" Visible="false"
            NavigateUrl='<%# _hyperLink + Eval("PageValue") %>' Text='<%# Eval("PageText") %>' /></li></ItemTemplate>
    </asp:Repeater>
    <li><asp:LinkButton ID="lbNext" runat="server" OnClick="OnPage_Select">下一页</asp:LinkButton></li>
</ul>
<asp:HiddenField ID="hfPageIndex" runat="server" Value="0" />
<asp:HiddenField ID="hfPageSize" runat="server" Value="10" />
<asp:HiddenField ID="hfTotalCount" runat="server" Value="0" />
