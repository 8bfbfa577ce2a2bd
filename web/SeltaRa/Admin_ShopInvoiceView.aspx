<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_ShopInvoiceView" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>发票管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>发票管理</h3>
    <p>
        卖家：<asp:DropDownList ID="DropDownList1" runat="server" DataSourceID="ObjectDataSource2" DataTextField="SalerName" DataValueField="SalerID" AppendDataBoundItems="true">
            <asp:ListItem Value="0">全部卖家</asp:ListItem>
        </asp:DropDownList>
        添加卖家：<asp:TextBox ID="txtSalername" runat="server" AutoPostBack="true" OnTextChanged="txtSalername_TextChanged" />
        买家：<asp:TextBox ID="TxtUserName" runat="server" />
        发票类型：<asp:DropDownList ID="DropInvoiceType" runat="server">
            <asp:ListItem Value="-1">全部</asp:ListItem>
            <asp:ListItem Value="0">地税普通发票</asp:ListItem>
            <asp:ListItem Value="1">国税普通发票</asp:ListItem>
            <asp:ListItem Value="2">增值税发票</asp:ListItem>
        </asp:DropDownList>
        申请日期：<asp:TextBox ID="TxtBeginDate" runat="server" /> 至 <asp:TextBox ID="TxtEndDate" runat="server" />
        <asp:Button ID="BtnSearch" runat="server" Text="查看" />
    </p>
    <asp:ObjectDataSource ID="ObjectDataSource2" runat="server" TypeName="MelneNex.Web.Shop_InvoiceItem" SelectMethod="GetInvoiceSalers" />
    <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" TypeName="MelneNex.Web.Shop_InvoiceItem" SelectMethod="GetInvoiceBySalerIDUserNameBegindateEndDate">
        <SelectParameters>
            <asp:ControlParameter Name="SalerID" ControlID="DropDownList1" PropertyName="SelectedValue" Type="Int32" />
            <asp:ControlParameter Name="UserName" ControlID="TxtUserName" PropertyName="Text" Type="String" />
            <asp:ControlParameter Name="BeginDate" ControlID="TxtBeginDate" PropertyName="Text" Type="String" />
            <asp:ControlParameter Name="EndDate" ControlID="TxtEndDate" PropertyName="Text" Type="String" />
            <asp:ControlParameter Name="InvoiceType" ControlID="DropInvoiceType" PropertyName="SelectedValue" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:GridView ID="GridView2" runat="server" AutoGenerateColumns="false" DataSourceID="ObjectDataSource1" OnDataBound="GridView2_DataBound" OnRowDataBound="GridView2_RowDataBound" EmptyDataText="没有发票申请">
        <Columns>
            <asp:BoundField DataField="OrderFormNum" HeaderText="订单号" />
            <asp:BoundField DataField="InputTime" HeaderText="申请日期" />
            <asp:BoundField DataField="InvoiceType" HeaderText="发票类型" />
            <asp:BoundField DataField="UserName" HeaderText="买家" />
            <asp:BoundField DataField="SalerName" HeaderText="卖家" />
            <asp:BoundField DataField="Invoicetitle" HeaderText="抬头" />
            <asp:BoundField DataField="InvoiceMoney" HeaderText="金额" />
            <asp:BoundField DataField="InvoiceNum" HeaderText="发票号" />
            <asp:BoundField DataField="InvoiceDrawer" HeaderText="开票人" />
            <asp:BoundField DataField="InvoiceDate" HeaderText="开票日期" />
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" Text="删除" CommandName='<%# Eval("ID") %>' OnCommand="Delete_ButtonOnClick" OnClientClick="return confirm('确定删除吗？');" /></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <script type="text/javascript">
    function SelectDate(box, format) { var v = prompt('日期 (' + format + ')', box.value); if (v != null) box.value = v; }
    </script>
    </form>
</body>
</html>
