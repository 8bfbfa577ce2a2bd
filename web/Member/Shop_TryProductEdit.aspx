<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_Shop_TryProductEdit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>修改试用商品</title>
    <script type="text/javascript">
        function previewImg(path) { document.getElementById('preview').innerHTML = path; }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <h3>修改试用商品</h3>
    <table>
        <tr><td>商品名称：</td><td><asp:TextBox ID="ProductNameBox" runat="server" Columns="50" /> <asp:Label ID="LbProError" runat="server" CssClass="error" /></td></tr>
        <tr><td>商品分类：</td><td><asp:DropDownList ID="DropClass" runat="server" /></td></tr>
        <tr><td>发货地：</td><td>
            <asp:UpdatePanel ID="UpdatePanel1" runat="server">
                <ContentTemplate>
                    <label><input type="checkbox" name="CheckProvince" value="<%= DropProvince.SelectedValue %>" <%= StrProvince != "" && ShowPlace == StrProvince ? "checked" : "" %> />整个省份</label>
                    <asp:DropDownList ID="DropProvince" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropProvince_SelectedIndexChanged" />
                    <asp:DataList ID="DataList1" runat="server" RepeatColumns="6" RepeatLayout="Flow">
                        <ItemTemplate><label><input type="checkbox" name="CheckCity" value="<%# Eval("City") %>" <%# IsSelectCity(Eval("City").ToString()) %> /><%# Eval("City") %></label></ItemTemplate>
                    </asp:DataList>
                </ContentTemplate>
            </asp:UpdatePanel></td></tr>
        <tr><td>商品图片：</td><td><% if (StrImagePath != "") { %><img src="<%= StrImagePath %>" alt="" width="120" /><% } %>
            <asp:FileUpload ID="FileUpload1" runat="server" /> <span id="preview"></span> <asp:Label ID="lbFileError" runat="server" CssClass="error" /></td></tr>
        <tr><td>配送方式：</td><td><asp:RadioButtonList ID="RadioButtonList1" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
                <asp:ListItem Value="快递" Text="快递" Selected="True" />
                <asp:ListItem Value="平邮" Text="平邮" />
                <asp:ListItem Value="EMS" Text="EMS" />
            </asp:RadioButtonList></td></tr>
        <tr><td>试用数量：</td><td><asp:TextBox ID="ProductNumBox" runat="server" /> <asp:Label ID="lbNumError" runat="server" CssClass="error" /></td></tr>
        <tr><td>市场价：</td><td><asp:TextBox ID="PriceBox" runat="server" /> <asp:Label ID="lbPriceError" runat="server" CssClass="error" /></td></tr>
        <tr><td>试用特价：</td><td><asp:TextBox ID="DisCountBox" runat="server" /> <asp:Label ID="lbDisError" runat="server" CssClass="error" /></td></tr>
        <tr><td>需付邮费：</td><td><asp:TextBox ID="PostageBox" runat="server" /> <asp:Label ID="lbPostError" runat="server" CssClass="error" /></td></tr>
        <tr><td>开始时间：</td><td><input type="text" name="BeginDate" value="<%= BeginDate %>" /> <asp:Label ID="lbBeginError" runat="server" CssClass="error" /></td></tr>
        <tr><td>结束时间：</td><td><input type="text" name="EndDateBox" value="<%= EndDate %>" /> <asp:Label ID="lbEndError" runat="server" CssClass="error" /></td></tr>
        <tr><td>商品介绍：</td><td><asp:TextBox ID="FCKeditor1" runat="server" TextMode="MultiLine" Rows="8" Columns="60" /></td></tr>
    </table>
    <p><asp:Label ID="lbErrorNum" runat="server" CssClass="error" /> <asp:Button ID="ButEdit" runat="server" Text="保存修改" OnClick="ButEdit_Click" /></p>
    </form>
</body>
</html>
