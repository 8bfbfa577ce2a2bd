<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_Shop_GetProduct" %>
<%@ Register TagPrefix="uc" TagName="ClassPicker" Src="~/UserControls/ClassPicker.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>导入商品</title></head>
<body>
    <form id="form1" runat="server">
    <h3>从电子表格导入商品</h3>
    <p>表格的第一行是列名：商品名称、商品类型、库存量、一口价、起拍价、加价幅度、开始日期、结束日期、有效期、团购名称、团购档次、团购价1-5 等（.xls 或 .csv）。</p>
    <table>
        <tr><td>文件：</td><td><asp:FileUpload ID="FileOfExecl" runat="server" /></td></tr>
        <tr><td>类目：</td><td><uc:ClassPicker ID="ClassPicker1" runat="server" /><asp:HiddenField ID="ClassID" runat="server" /></td></tr>
        <tr><td>专区：</td><td><asp:DropDownList ID="dspecal" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="0">不指定</asp:ListItem></asp:DropDownList></td></tr>
        <tr><td>物流方式：</td><td><asp:DropDownList ID="dDiverType" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="0">请选择</asp:ListItem></asp:DropDownList></td></tr>
        <tr><td>付款方式：</td><td><asp:CheckBoxList ID="dPayType" runat="server" RepeatDirection="Horizontal" /></td></tr>
    </table>
    <script type="text/javascript">
        function ClassPicked(id) { document.getElementById('<%= ClassID.ClientID %>').value = id; }
    </script>
    <p><asp:Button ID="ButNext" runat="server" Text="导入" OnClick="ButNext_Click" /></p>
    </form>
</body>
</html>
