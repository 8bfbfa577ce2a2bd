<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_Member_Shop_InvoiceView" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>发票管理</title>
    <script type="text/javascript">
        function showDetail(id) {
            document.getElementById('<%= hfHidenId.ClientID %>').value = id;
            document.getElementById('detail').style.display = '';
            return false;
        }
        function hideDetail() { document.getElementById('detail').style.display = 'none'; }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <h3>发票管理</h3>
    <p>买家：<asp:TextBox ID="TxtUserName" runat="server" />
        日期：<asp:TextBox ID="TxtBeginDate" runat="server" /> 至 <asp:TextBox ID="TxtEndDate" runat="server" />
        <asp:DropDownList ID="DropInvoiceType" runat="server">
            <asp:ListItem Value="-1" Text="全部发票" />
            <asp:ListItem Value="0" Text="地税普通发票" />
            <asp:ListItem Value="1" Text="国税普通发票" />
            <asp:ListItem Value="2" Text="增值税发票" />
        </asp:DropDownList>
        <asp:Button ID="btnQuery" runat="server" Text="查询" OnClick="Query" /></p>
    <asp:GridView ID="GridView2" runat="server" AutoGenerateColumns="false" OnDataBound="GridView2_DataBound" EmptyDataText="没有发票">
        <Columns>
            <asp:BoundField DataField="OrderFormNum" HeaderText="订单号" />
            <asp:BoundField DataField="InputTime" HeaderText="申请日期" />
            <asp:BoundField DataField="InvoiceType" HeaderText="发票类型" />
            <asp:BoundField DataField="UserName" HeaderText="买家" />
            <asp:BoundField DataField="Invoicetitle" HeaderText="抬头" />
            <asp:BoundField DataField="InvoiceContent" HeaderText="内容" />
            <asp:BoundField DataField="InvoiceMoney" HeaderText="金额" />
            <asp:BoundField DataField="InvoiceNum" HeaderText="发票号" />
            <asp:BoundField DataField="InvoiceDrawer" HeaderText="开票人" />
            <asp:BoundField DataField="InvoiceDate" HeaderText="开票日期" />
            <asp:TemplateField HeaderText="操作"><ItemTemplate><a href="#" onclick="return showDetail(<%# Eval("ID") %>);">开票</a></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <div id="detail" style="display:none">
        <asp:HiddenField ID="hfHidenId" runat="server" />
        录入人：<asp:TextBox ID="txtInputer" runat="server" />
        类型：<asp:DropDownList ID="ddlInvoiceType" runat="server">
            <asp:ListItem Value="0" Text="地税普通发票" />
            <asp:ListItem Value="1" Text="国税普通发票" />
            <asp:ListItem Value="2" Text="增值税发票" />
        </asp:DropDownList>
        发票号：<asp:TextBox ID="txtInvoiceNum" runat="server" />
        内容：<asp:TextBox ID="txtContent" runat="server" />
        开票人：<asp:TextBox ID="txtInvoiceDrawer" runat="server" />
        <asp:Button ID="btnConfirm" runat="server" Text="保存" OnClick="Button_Edit" />
    </div>
    </form>
</body>
</html>
