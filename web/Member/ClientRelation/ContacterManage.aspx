<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_ClientRelation_ContacterManage" %>
<%@ Register TagPrefix="uc" TagName="ProvinceCity" Src="~/Shop/UserControls/MelnenexProvinceCity.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>联系人管理</title></head>
<body>
    <form id="form1" runat="server">
    <p class="tabs">
        <a href="ContacterManage.aspx?TabMenu=tabMnage">联系人</a> |
        <a href="ContacterManage.aspx?TabMenu=tabAdd&amp;action=addinfo">添加联系人</a>
    </p>
    <asp:PlaceHolder ID="phContacterManage" runat="server">
        <p>客户类别 <asp:DropDownList ID="ddl_ClientType" runat="server" />
            客户名称 <asp:TextBox ID="txtSearchClientName" runat="server" />
            姓名 <asp:TextBox ID="txtSearchTrueName" runat="server" />
            <asp:Button ID="SeachBut" runat="server" Text="查询" OnClick="SeachBut_Click" /></p>
        <asp:GridView ID="gvContacterManage" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
            OnRowDataBound="gvContacterManage_RowDataBound" OnPageIndexChanging="gvContacterManage_PageIndexChanging" EmptyDataText="没有联系人">
            <Columns>
                <asp:TemplateField><ItemTemplate><input type="checkbox" name="contacterSelect" value="<%# Eval("ContacterID") %>" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField HeaderText="姓名" DataField="TrueName" />
                <asp:BoundField HeaderText="客户名称" DataField="ClientName" />
                <asp:TemplateField HeaderText="客户类别"><ItemTemplate><%# GetDictionaryTitle(Eval("ClientType").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="电话"><ItemTemplate><%# GetContacPhone(Eval("OfficePhone").ToString(), Eval("HomePhone").ToString(), Eval("Mobile").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:BoundField HeaderText="Email" DataField="Email" />
                <asp:TemplateField HeaderText="操作"><ItemTemplate>
                    <asp:LinkButton ID="lbtnCheck" runat="server" Text="查看" CommandName="CheckInfo" CommandArgument='<%# Eval("ContacterID") %>' OnCommand="Button_Command" />
                    <asp:LinkButton ID="lbtnEdit" runat="server" Text="修改" CommandName="EditInfo" CommandArgument='<%# Eval("ContacterID") %>' OnCommand="Button_Command" />
                    <asp:LinkButton ID="lbtnDel" runat="server" Text="删除" CommandName="DelInfo" CommandArgument='<%# Eval("ContacterID") %>' OnCommand="Button_Command"
                        OnClientClick="return confirm('确定删除该联系人吗？');" />
                </ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <p><asp:Button ID="btnMoreDelete" runat="server" Text="删除选中的联系人" CommandName="MoreDelete" OnCommand="Button_Command"
            OnClientClick="return confirm('确定删除选中的联系人吗？');" /></p>
        <asp:Literal ID="ltrPagePanel" runat="server" />
    </asp:PlaceHolder>
    <asp:PlaceHolder ID="phContacterAddOrEdit" runat="server">
        <h3><asp:Label ID="lblAddOrEditContacter" runat="server" /></h3>
        <table>
            <tr><td>客户</td><td><asp:TextBox ID="txtClient" runat="server" ReadOnly="true" />
                <input type="button" id="showClient" runat="server" value="选择客户" />
                <asp:HiddenField ID="hfDuiYingKeHu" runat="server" /><asp:HiddenField ID="hfContacterID" runat="server" /></td></tr>
            <tr><td>姓名</td><td><asp:TextBox ID="txtTrueName" runat="server" /></td><td>称谓</td><td><asp:TextBox ID="txtTitle" runat="server" /></td></tr>
            <tr><td>部门</td><td><asp:TextBox ID="txtDepartment" runat="server" /></td><td>职务</td><td><asp:TextBox ID="txtPosition" runat="server" /></td></tr>
            <tr><td>业务</td><td><asp:TextBox ID="txtOperation" runat="server" /></td></tr>
        </table>
        <table>
            <tr><td>国家</td><td><asp:DropDownList ID="ddlCountry" runat="server"><asp:ListItem>中国</asp:ListItem><asp:ListItem>其他</asp:ListItem></asp:DropDownList></td>
                <td>省市区</td><td><uc:ProvinceCity ID="MelneNexProvinceCity1" runat="server" /></td></tr>
            <tr><td>地址</td><td><asp:TextBox ID="txtAddress" runat="server" /></td><td>邮编</td><td><asp:TextBox ID="txtZipCode" runat="server" /></td></tr>
            <tr><td>办公电话</td><td><asp:TextBox ID="txtOfficePhone" runat="server" /></td><td>住宅电话</td><td><asp:TextBox ID="txtHomePhone" runat="server" /></td></tr>
            <tr><td>手机</td><td><asp:TextBox ID="txtMobile" runat="server" /></td><td>传真</td><td><asp:TextBox ID="txtFax" runat="server" /></td></tr>
            <tr><td>主页</td><td><asp:TextBox ID="txtHomepage" runat="server" /></td><td>Email</td><td><asp:TextBox ID="txtEmail" runat="server" /></td></tr>
            <tr><td>QQ</td><td><asp:TextBox ID="txtQQ" runat="server" /></td><td>MSN</td><td><asp:TextBox ID="txtMSN" runat="server" /></td></tr>
            <tr><td>Yahoo</td><td><asp:TextBox ID="txtYahoo" runat="server" /></td><td>UC</td><td><asp:TextBox ID="txtUC" runat="server" /></td></tr>
        </table>
        <table>
            <tr><td>出生日期</td><td><asp:TextBox ID="txtBirthday" runat="server" /></td><td>证件号码</td><td><asp:TextBox ID="txtIDCard" runat="server" /></td></tr>
            <tr><td>籍贯</td><td><asp:TextBox ID="txtNativePlace" runat="server" /></td><td>民族</td><td><asp:TextBox ID="txtNation" runat="server" /></td></tr>
            <tr><td>性别</td><td><asp:RadioButtonList ID="rblSex" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" /></td>
                <td>婚姻状况</td><td><asp:RadioButtonList ID="rblMarriage" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" /></td></tr>
            <tr><td>学历</td><td><asp:DropDownList ID="ddlEducation" runat="server" /></td><td>毕业学校</td><td><asp:TextBox ID="txtGraduateFrom" runat="server" /></td></tr>
            <tr><td>生活爱好</td><td><asp:TextBox ID="txtInterestsOfLife" runat="server" /></td><td>文化爱好</td><td><asp:TextBox ID="txtInterestsOfCulture" runat="server" /></td></tr>
            <tr><td>娱乐爱好</td><td><asp:TextBox ID="txtInterestsOfAmusement" runat="server" /></td><td>体育爱好</td><td><asp:TextBox ID="txtInterestsOfSport" runat="server" /></td></tr>
            <tr><td>其他爱好</td><td><asp:TextBox ID="txtInterestsOfOther" runat="server" /></td><td>收入</td><td><asp:DropDownList ID="ddlIncome" runat="server" /></td></tr>
            <tr><td>家庭情况</td><td><asp:TextBox ID="txtFamily" runat="server" /></td></tr>
        </table>
        <p><asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" /> <a href="ContacterManage.aspx?TabMenu=tabMnage">返回</a></p>
    </asp:PlaceHolder>
    </form>
    <script type="text/javascript">
        // The client list window (ClientList.aspx) hands the chosen client back to SetClient; the page looks the client up by name.
        var pickText;
        function SelectClient(textId) {
            pickText = textId;
            window.open('ClientList.aspx?TypeSelectClientName=clientname&ClientOwner=<%= user.UserID %>', 'ClientList', 'width=720,height=520,scrollbars=yes');
        }
        function SetClient(name, id) {
            document.getElementById(pickText).value = name;
            document.getElementById('hfDuiYingKeHu').value = name;
        }
    </script>
</body>
</html>
