<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_StockManage_DepotList" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>存货报损报溢单</title></head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Literal ID="ltrPageTitle" runat="server" /> - <asp:Literal ID="ltrTitle" runat="server" /></h3>
    <table>
        <tr><td>单号：</td><td><asp:TextBox ID="txtStockNumber" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblStockType" runat="server" /></td><td><asp:DropDownList ID="ddlStockTypeStatue" runat="server" /></td></tr>
        <tr><td>记录时间：</td><td><asp:TextBox ID="txtInputTime" runat="server" /></td></tr>
        <tr><td>录入人：</td><td><asp:TextBox ID="txtInputer" runat="server" /></td></tr>
        <tr><td>商品：</td><td>每行一个商品：商品ID,数量,单价<br /><textarea id="productLines" rows="5" cols="40"></textarea></td></tr>
        <tr><td>金额合计：</td><td><asp:Label ID="lblMoneyTotal" runat="server" /></td></tr>
        <tr><td>备注：</td><td><asp:TextBox ID="txtRemarks" runat="server" TextMode="MultiLine" /></td></tr>
    </table>
    <asp:HiddenField ID="hfProductStr" runat="server" />
    <asp:HiddenField ID="hfProductID" runat="server" />
    <asp:HiddenField ID="hfProductIDCount" runat="server" />
    <asp:HiddenField ID="hfItemID" runat="server" />
    <asp:HiddenField ID="hfMoneyTotal" runat="server" />
    <p><asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
        <asp:Button ID="btnConfirm" runat="server" Text="确认数量" OnClick="btnConfirm_Click" />
        <asp:Button ID="btnDeleteInfo" runat="server" Text="删除" OnClick="btnDeleteInfo_Click" OnClientClick="return confirm('确定删除吗？');" />
        <asp:Button ID="btnCancle" runat="server" Text="返回" OnClick="btnCancle_Click" /></p>
    <script type="text/javascript">
    // The products go to the page as hfProductStr "ID,数量,单价|..."; the total is counted when every line has a price.
    (function () {
        var box = document.getElementById('productLines'), str = document.getElementById('<%= hfProductStr.ClientID %>'),
            total = document.getElementById('<%= hfMoneyTotal.ClientID %>'), counts = document.getElementById('<%= hfProductIDCount.ClientID %>');
        if (counts.value) box.value = counts.value.split('|').join('\n');
        total.value = document.getElementById('<%= lblMoneyTotal.ClientID %>').innerHTML;
        document.getElementById('form1').addEventListener('submit', function () {
            var lines = [], sum = 0, priced = true;
            box.value.split(/\r?\n/).forEach(function (l) {
                var f = l.replace(/\s/g, '').split(',');
                if (!f[0]) return;
                lines.push(f.join(','));
                if (f.length < 3 || f[2] === '') priced = false; else sum += (parseFloat(f[1]) || 0) * (parseFloat(f[2]) || 0);
            });
            str.value = lines.join('|');
            if (priced) total.value = sum.toFixed(2);
        });
    })();
    </script>
    </form>
</body>
</html>
