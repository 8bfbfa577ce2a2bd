<%@ Page Language="C#" AutoEventWireup="true" Inherits="AllCity" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>选择城市</title></head>
<body>
    <form id="form1" runat="server">
    <asp:PlaceHolder ID="TemplateHolder" runat="server" />
    <h3>选择您所在的城市</h3>
    <p>当前：<asp:Literal ID="ltrCityArea" runat="server" /> <asp:LinkButton ID="LinkButton1" runat="server" CommandArgument="全国" OnCommand="LinkButton1_Command">全国</asp:LinkButton></p>
    <dl class="cities">
    <asp:Repeater ID="Repeater_Province" runat="server" OnItemDataBound="Repeater_Province_ItemDataBound" OnItemCommand="Repeater_Province_ItemCommand">
        <ItemTemplate>
            <dt><asp:LinkButton ID="lbProvince" runat="server" CommandArgument='<%# Eval("Province") %>' Text='<%# Eval("Province") %>' /></dt>
            <dd><asp:Repeater ID="Repeater_City" runat="server" OnItemCommand="Repeater_City_ItemCommand">
                <ItemTemplate><asp:LinkButton ID="lbCity" runat="server" CommandArgument='<%# Eval("City") %>' Text='<%# Eval("City") %>' /> </ItemTemplate>
            </asp:Repeater></dd>
        </ItemTemplate>
    </asp:Repeater>
    </dl>
    </form>
</body>
</html>
