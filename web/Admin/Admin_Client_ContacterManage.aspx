<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_Admin_Client_ContacterManage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>联系人管理</title></head>
<body>
    <form id="form1" runat="server">
    <asp:Panel ID="pnlManage" runat="server">
        <h3>联系人管理</h3>
        <p>客户类别 <asp:DropDownList ID="ddl_ClientType" runat="server" />
            客户名称 <asp:TextBox ID="txtSearchClientName" runat="server" />
            联系人 <asp:TextBox ID="txtSearchTrueName" runat="server" />
            <asp:Button ID="SeachBut" runat="server" Text="查询" OnClick="SeachBut_Click" /></p>
        <asp:GridView ID="gvContacterManage" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
            OnRowDataBound="gvContacterManage_RowDataBound" OnPageIndexChanging="gvContacterManage_PageIndexChanging" EmptyDataText="没有联系人">
            <Columns>
                <asp:BoundField HeaderText="姓名" DataField="TrueName" />
                <asp:BoundField HeaderText="客户名称" DataField="ClientName" />
                <asp:TemplateField HeaderText="客户类别"><ItemTemplate><%# GetDictionaryTitle(Eval("ClientType").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="客户组"><ItemTemplate><%# GetDictionaryTitle(Eval("GroupID").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="电话"><ItemTemplate><%# GetContacPhone(Eval("OfficePhone").ToString(), Eval("HomePhone").ToString(), Eval("Mobile").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:BoundField HeaderText="所属会员" DataField="ownerName" />
                <asp:TemplateField HeaderText="操作"><ItemTemplate>
                    <asp:LinkButton ID="lbtnCheck" runat="server" Text="查看" CommandName="CheckInfo" CommandArgument='<%# Eval("ContacterID") %>' OnCommand="Button_Command" />
                </ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Literal ID="ltrPagePanel" runat="server" />
    </asp:Panel>
    <asp:Panel ID="pnlCheckInfo" runat="server">
        <h3>联系人详细信息</h3>
        <table>
            <tr><td>所属客户</td><td><asp:Label ID="lblClient" runat="server" /></td><td>姓名</td><td><asp:Label ID="lblTrueName" runat="server" /></td></tr>
            <tr><td>称谓</td><td><asp:Label ID="lblTitle" runat="server" /></td><td>部门</td><td><asp:Label ID="lblDepartment" runat="server" /></td></tr>
            <tr><td>职务</td><td><asp:Label ID="lblPosition" runat="server" /></td><td>负责业务</td><td><asp:Label ID="lblOperation" runat="server" /></td></tr>
            <tr><td>国家</td><td><asp:Label ID="lblCountry" runat="server" /></td><td>省市区</td><td><asp:Label ID="lblProvinceCity" runat="server" /></td></tr>
            <tr><td>地址</td><td><asp:Label ID="lblAddress" runat="server" /></td><td>邮编</td><td><asp:Label ID="lblZipCode" runat="server" /></td></tr>
            <tr><td>办公电话</td><td><asp:Label ID="lblOfficePhone" runat="server" /></td><td>住宅电话</td><td><asp:Label ID="lblHomePhone" runat="server" /></td></tr>
            <tr><td>手机</td><td><asp:Label ID="lblMobile" runat="server" /></td><td>传真</td><td><asp:Label ID="lblFax" runat="server" /></td></tr>
            <tr><td>主页</td><td><asp:Label ID="lblHomepage" runat="server" /></td><td>Email</td><td><asp:Label ID="lblEmail" runat="server" /></td></tr>
            <tr><td>QQ</td><td><asp:Label ID="lblQQ" runat="server" /></td><td>MSN</td><td><asp:Label ID="lblMSN" runat="server" /></td></tr>
            <tr><td>雅虎通</td><td><asp:Label ID="lblYahoo" runat="server" /></td><td>UC</td><td><asp:Label ID="lblUC" runat="server" /></td></tr>
            <tr><td>生日</td><td><asp:Label ID="lblBirthday" runat="server" /></td><td>证件号码</td><td><asp:Label ID="lblIDCard" runat="server" /></td></tr>
            <tr><td>籍贯</td><td><asp:Label ID="lblNativePlace" runat="server" /></td><td>民族</td><td><asp:Label ID="lblNation" runat="server" /></td></tr>
            <tr><td>性别</td><td><asp:Label ID="lblSex" runat="server" /></td><td>婚姻状况</td><td><asp:Label ID="lblMarriage" runat="server" /></td></tr>
            <tr><td>学历</td><td><asp:Label ID="lblEducation" runat="server" /></td><td>毕业院校</td><td><asp:Label ID="lblGraduateFrom" runat="server" /></td></tr>
            <tr><td>生活爱好</td><td><asp:Label ID="lblInterestsOfLife" runat="server" /></td><td>文化爱好</td><td><asp:Label ID="lblInterestsOfCulture" runat="server" /></td></tr>
            <tr><td>娱乐爱好</td><td><asp:Label ID="lblInterestsOfAmusement" runat="server" /></td><td>体育爱好</td><td><asp:Label ID="lblInterestsOfSport" runat="server" /></td></tr>
            <tr><td>其他爱好</td><td><asp:Label ID="lblInterestsOfOther" runat="server" /></td><td>收入</td><td><asp:Label ID="lblIncome" runat="server" /></td></tr>
            <tr><td>家庭情况</td><td colspan="3"><asp:Label ID="lblFamily" runat="server" /></td></tr>
        </table>
        <p><input type="button" id="Button1" runat="server" value="返回" onclick="location.href='Admin_Client_ContacterManage.aspx';" /></p>
    </asp:Panel>
    </form>
</body>
</html>
