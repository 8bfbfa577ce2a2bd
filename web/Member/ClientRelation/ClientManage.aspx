<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_ClientRelation_ClientManage" %>
<%@ Register TagPrefix="uc" TagName="ProvinceCity" Src="~/Shop/UserControls/MelnenexProvinceCity.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>客户管理</title></head>
<body>
    <form id="form1" runat="server">
    <p class="tabs">
        <a href="ClientManage.aspx?TabMenu=Myclient">我的客户</a> |
        <a href="ClientManage.aspx?TabMenu=Addpsn&amp;action=addinfo">添加个人客户</a> |
        <a href="ClientManage.aspx?TabMenu=Addcmp&amp;action=addinfo">添加企业客户</a> |
        <a href="ClientManage.aspx?TabMenu=Merge">合并客户</a>
    </p>
    <asp:PlaceHolder ID="PlaceHolder1" runat="server">
        <p>类别 <asp:DropDownList ID="ddl_ClientType" runat="server" /> 客户组 <asp:DropDownList ID="ddl_GroupID" runat="server" />
            区域 <asp:DropDownList ID="ddl_Area" runat="server" /> 阶段 <asp:DropDownList ID="ddl_PeriodType" runat="server" />
            成交 <asp:DropDownList ID="ddl_IsBusiness" runat="server" /> 客户名称 <asp:TextBox ID="txtSearchClientName" runat="server" />
            <asp:Button ID="SeachBut" runat="server" Text="查询" OnClick="SeachBut_Click" /></p>
        <asp:GridView ID="gvClient" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
            OnRowDataBound="gvClient_RowDataBound" OnPageIndexChanging="gvClient_PageIndexChanging" EmptyDataText="没有客户">
            <Columns>
                <asp:TemplateField><ItemTemplate><input type="checkbox" name="IdSelect" value="<%# Eval("ClientID") %>" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField HeaderText="客户编号" DataField="ClientNum" />
                <asp:BoundField HeaderText="客户名称" DataField="ClientName" />
                <asp:TemplateField HeaderText="类别"><ItemTemplate><%# GetDictionaryTitle(Eval("ClientType").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="客户组"><ItemTemplate><%# GetDictionaryTitle(Eval("GroupID").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="区域"><ItemTemplate><%# GetDictionaryTitle(Eval("Area").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:BoundField HeaderText="最近联系" DataField="LastRelationTime" />
                <asp:TemplateField HeaderText="操作"><ItemTemplate>
                    <asp:LinkButton ID="lbtnCheck" runat="server" Text="查看" CommandName="CheckInfo" OnCommand="Button_Command"
                        CommandArgument='<%# GetDictionaryTitle(Eval("ClientType").ToString()) + "," + Eval("ClientID") %>' />
                    <asp:LinkButton ID="lbtnEdit" runat="server" Text="修改" CommandName="EditInfo" OnCommand="Button_Command"
                        CommandArgument='<%# GetDictionaryTitle(Eval("ClientType").ToString()) + "," + Eval("ClientID") %>' />
                    <asp:LinkButton ID="lbtnDel" runat="server" Text="删除" CommandName="DelInfo" OnCommand="Button_Command"
                        CommandArgument='<%# Eval("ClientID") %>' OnClientClick="return confirm('确定删除该客户及其联系人吗？');" />
                </ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <p><asp:Button ID="btnMoreDelete" runat="server" Text="删除选中的客户" CommandName="MoreDelete" OnCommand="Button_Command"
            OnClientClick="return confirm('确定删除选中的客户及其联系人吗？');" /></p>
        <asp:Literal ID="ltrPagePanel" runat="server" />
    </asp:PlaceHolder>
    <asp:PlaceHolder ID="PlaceHolder2" runat="server">
        <h3><asp:Label ID="lblAddpsn" runat="server" /><asp:Label ID="lblAddcmp" runat="server" /></h3>
        <table>
            <tr><td>客户编号</td><td><asp:TextBox ID="txtClientNum" runat="server" /></td><td>客户名称</td><td><asp:TextBox ID="txtClientName" runat="server" AutoPostBack="true" OnTextChanged="txtClientName_TextChanged" /> <asp:HiddenField ID="hfClientName" runat="server" /> <asp:Label ID="lblErr" runat="server" ForeColor="Red" /></td></tr>
            <tr><td>客户类别</td><td><asp:DropDownList ID="ddl_ClientType1" runat="server" /></td><td>简称/姓名</td><td><asp:TextBox ID="txtShortedForm" runat="server" /></td></tr>
            <tr><td>区域</td><td><asp:DropDownList ID="ddl_Area1" runat="server" /></td><td>行业</td><td><asp:DropDownList ID="ddl_ClientField1" runat="server" /></td></tr>
            <tr><td>价值评估</td><td><asp:DropDownList ID="ddl_ValueLevel1" runat="server" /></td><td>信用等级</td><td><asp:DropDownList ID="ddl_CreditLevel1" runat="server" /></td></tr>
            <tr><td>重要程度</td><td><asp:DropDownList ID="ddl_Importance1" runat="server" /></td><td>关系等级</td><td><asp:DropDownList ID="ddl_ConnectionLevel1" runat="server" /></td></tr>
            <tr><td>客户组</td><td><asp:DropDownList ID="ddl_GroupID1" runat="server" /></td><td>客户来源</td><td><asp:DropDownList ID="ddl_SourceType1" runat="server" /></td></tr>
            <tr><td>阶段</td><td><asp:DropDownList ID="ddl_PeriodType1" runat="server" /></td><td>已成交</td><td><asp:CheckBox ID="chkIsBusiness" runat="server" /></td></tr>
            <tr><td>备注</td><td><asp:TextBox ID="txtRemark" runat="server" TextMode="MultiLine" Rows="3" /></td></tr>
        </table>
        <table>
            <tr><td>国家</td><td><asp:DropDownList ID="ddl_Country" runat="server"><asp:ListItem>中国</asp:ListItem><asp:ListItem>其他</asp:ListItem></asp:DropDownList></td><td>省市区</td><td><uc:ProvinceCity ID="MelneNexProvinceCity1" runat="server" /></td></tr>
            <tr><td>地址</td><td><asp:TextBox ID="txtAddress" runat="server" /></td><td>邮编</td><td><asp:TextBox ID="txtZipCode" runat="server" /></td></tr>
            <tr><td>电话</td><td><asp:TextBox ID="txtHomePhone" runat="server" /></td><td>传真</td><td><asp:TextBox ID="txtFax" runat="server" /></td></tr>
            <tr><td>主页</td><td><asp:TextBox ID="txtHomepage" runat="server" /></td></tr>
        </table>
        <table id="tb_person" runat="server">
            <tr><td>联系人类型</td><td><asp:DropDownList ID="ddl_UserType" runat="server" /></td><td>称谓</td><td><asp:TextBox ID="txtTitle" runat="server" /></td></tr>
            <tr><td>性别</td><td><asp:RadioButtonList ID="rblSex" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" /></td><td>出生日期</td><td><asp:TextBox ID="txtBirthday" runat="server" /></td></tr>
            <tr><td>籍贯</td><td><asp:TextBox ID="txtNativePlace" runat="server" /></td><td>民族</td><td><asp:TextBox ID="txtNation" runat="server" /></td></tr>
            <tr><td>证件号码</td><td><asp:TextBox ID="txtIDCard" runat="server" /></td><td>婚姻状况</td><td><asp:RadioButtonList ID="rblMarriage" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" /></td></tr>
            <tr><td>家庭情况</td><td><asp:TextBox ID="txtFamily" runat="server" /></td><td>收入</td><td><asp:DropDownList ID="ddl_Income" runat="server" /></td></tr>
            <tr><td>学历</td><td><asp:DropDownList ID="ddl_Education" runat="server" /></td><td>毕业学校</td><td><asp:TextBox ID="txtGraduateFrom" runat="server" /></td></tr>
            <tr><td>生活爱好</td><td><asp:TextBox ID="txtInterestsOfLife" runat="server" /></td><td>文化爱好</td><td><asp:TextBox ID="txtInterestsOfCulture" runat="server" /></td></tr>
            <tr><td>娱乐爱好</td><td><asp:TextBox ID="txtInterestsOfAmusement" runat="server" /></td><td>体育爱好</td><td><asp:TextBox ID="txtInterestsOfSport" runat="server" /></td></tr>
            <tr><td>其他爱好</td><td><asp:TextBox ID="txtInterestsOfOther" runat="server" /></td><td>单位</td><td><asp:TextBox ID="txtCompany" runat="server" /></td></tr>
            <tr><td>部门</td><td><asp:TextBox ID="txtDepartment" runat="server" /></td><td>职务</td><td><asp:TextBox ID="txtPosition" runat="server" /></td></tr>
            <tr><td>业务</td><td><asp:TextBox ID="txtOperation" runat="server" /></td><td>单位地址</td><td><asp:TextBox ID="txtCompanyAddress" runat="server" /></td></tr>
            <tr><td>手机</td><td><asp:TextBox ID="txtMobile" runat="server" /></td><td>办公电话</td><td><asp:TextBox ID="txtOfficePhone" runat="server" /></td></tr>
            <tr><td>Email</td><td><asp:TextBox ID="txtEmail" runat="server" /></td><td>QQ</td><td><asp:TextBox ID="txtQQ" runat="server" /></td></tr>
            <tr><td>MSN</td><td><asp:TextBox ID="txtMSN" runat="server" /></td><td>Yahoo</td><td><asp:TextBox ID="txtYahoo" runat="server" /></td></tr>
            <tr><td>UC</td><td><asp:TextBox ID="txtUC" runat="server" /></td></tr>
        </table>
        <table id="tb_company" runat="server">
            <tr><td>公司名称</td><td><asp:TextBox ID="txtCompanyName" runat="server" /></td><td>开户银行</td><td><asp:TextBox ID="txtBankOfDeposit" runat="server" /></td></tr>
            <tr><td>银行账号</td><td><asp:TextBox ID="txtBankAccount" runat="server" /></td><td>税号</td><td><asp:TextBox ID="txtTaxNum" runat="server" /></td></tr>
            <tr><td>行业地位</td><td><asp:DropDownList ID="ddl_StatusInField" runat="server" /></td><td>公司规模</td><td><asp:DropDownList ID="ddl_CompanySize" runat="server" /></td></tr>
            <tr><td>经营范围</td><td><asp:TextBox ID="txtBusinessScope" runat="server" TextMode="MultiLine" Rows="3" /></td><td>年销售额</td><td><asp:TextBox ID="txtAnnualSales" runat="server" /></td></tr>
            <tr><td>经营形式</td><td><asp:DropDownList ID="ddl_ManagementForms" runat="server" /></td><td>注册资本</td><td><asp:TextBox ID="txtRegisteredCapital" runat="server" /></td></tr>
            <tr><td>公司简介</td><td><asp:TextBox ID="txtCompanyIntro" runat="server" TextMode="MultiLine" Rows="3" /></td><td>公司图片</td><td><asp:TextBox ID="txtCompanyPic" runat="server" /></td></tr>
        </table>
        <table id="tb_company_contacter" runat="server">
            <tr><td>
            <asp:Repeater ID="RepeaterContacter" runat="server" OnItemCommand="RepeaterContacter_ItemCommand">
                <HeaderTemplate><table><tr><th>联系人</th><th>办公电话</th><th>手机</th><th>QQ</th><th>Email</th><th></th></tr></HeaderTemplate>
                <ItemTemplate><tr>
                    <td><asp:Label ID="LabelTrueName" runat="server" Text='<%# Eval("TrueName") %>' /></td>
                    <td><asp:Label ID="LabelOfficePhone" runat="server" Text='<%# Eval("OfficePhone") %>' /></td>
                    <td><asp:Label ID="LabelMobile" runat="server" Text='<%# Eval("Mobile") %>' /></td>
                    <td><asp:Label ID="LabelQQ" runat="server" Text='<%# Eval("QQ") %>' /></td>
                    <td><asp:Label ID="LabelEmail" runat="server" Text='<%# Eval("Email") %>' /></td>
                    <td><asp:Button ID="btnDelete" runat="server" Text="删除" CommandName="del" CommandArgument='<%# Eval("ContacterID") %>' CausesValidation="false" /></td>
                </tr></ItemTemplate>
                <FooterTemplate><tr>
                    <td><asp:TextBox ID="TextBoxTrueName" runat="server" /></td>
                    <td><asp:TextBox ID="TextBoxOfficePhone" runat="server" /></td>
                    <td><asp:TextBox ID="TextBoxMobile" runat="server" /></td>
                    <td><asp:TextBox ID="TextBoxQQ" runat="server" /></td>
                    <td><asp:TextBox ID="TextBoxEmail" runat="server" /></td>
                    <td><asp:Button ID="btnAddContacter" runat="server" Text="添加联系人" CommandName="add" CausesValidation="false" /></td>
                </tr></table></FooterTemplate>
            </asp:Repeater>
            <asp:Label ID="lblRepeatErr" runat="server" ForeColor="Red" />
            </td></tr>
        </table>
        <asp:HiddenField ID="h_ClientID" runat="server" /><asp:HiddenField ID="h_ContacterID" runat="server" /><asp:HiddenField ID="h_CompanyID" runat="server" />
        <p><asp:Button ID="ButtonAdd" runat="server" Text="保存" OnClick="ButtonAdd_Click" />
            <asp:Button ID="btnBack" runat="server" Text="返回" OnClick="btnBack_Click" CausesValidation="false" /></p>
    </asp:PlaceHolder>
    <asp:PlaceHolder ID="PlaceHolder3" runat="server">
        <table>
            <tr><td>主客户</td><td><asp:TextBox ID="txtZhuKehu" runat="server" ReadOnly="true" />
                <input type="button" id="showZhuClient" runat="server" value="选择" /><asp:HiddenField ID="hfZhuKehu" runat="server" /></td></tr>
            <tr><td>从客户（合并后删除）</td><td><asp:TextBox ID="txtCiKehu" runat="server" ReadOnly="true" />
                <input type="button" id="showCiClient" runat="server" value="选择" /><asp:HiddenField ID="hfCiKehu" runat="server" /></td></tr>
        </table>
        <p><asp:Button ID="ButtonMerge" runat="server" Text="合并" OnClick="ButtonMerge_Click" /></p>
    </asp:PlaceHolder>
    </form>
    <script type="text/javascript">
        // The client list window (ClientList.aspx) hands the chosen client back to SetClient.
        var pickText, pickHidden;
        function openClientList(query) {
            window.open('ClientList.aspx?ClientOwner=<%= user.UserID %>&' + query, 'ClientList', 'width=720,height=520,scrollbars=yes');
        }
        function SelectZhu(textId) { pickText = textId; pickHidden = 'hfZhuKehu'; openClientList('TypeSelectZhuCi=Zhu'); }
        function SelectCi(textId) { pickText = textId; pickHidden = 'hfCiKehu'; openClientList('TypeSelectZhuCi=Ci'); }
        function SetClient(name, id) {
            document.getElementById(pickText).value = name;
            document.getElementById(pickHidden).value = name;
        }
    </script>
</body>
</html>
