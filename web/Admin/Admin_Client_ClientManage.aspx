<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_Admin_Client_ClientManage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>客户信息管理</title></head>
<body>
    <form id="form1" runat="server">
    <asp:Panel ID="pnlManage" runat="server">
        <h3>客户信息管理</h3>
        <p>类别 <asp:DropDownList ID="ddl_ClientType" runat="server" /> 客户组 <asp:DropDownList ID="ddl_GroupID" runat="server" />
            阶段 <asp:DropDownList ID="ddl_PeriodType" runat="server" /> 客户名称 <asp:TextBox ID="txtSearchClientName" runat="server" />
            <asp:Button ID="SeachBut" runat="server" Text="查询" OnClick="SeachBut_Click" /></p>
        <asp:GridView ID="gvClient" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
            OnRowDataBound="gvClient_RowDataBound" OnPageIndexChanging="gvClient_PageIndexChanging" EmptyDataText="没有客户">
            <Columns>
                <asp:BoundField HeaderText="客户编号" DataField="ClientNum" />
                <asp:BoundField HeaderText="客户名称" DataField="ClientName" />
                <asp:TemplateField HeaderText="类别"><ItemTemplate><%# GetDictionaryTitle(Eval("ClientType").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="客户组"><ItemTemplate><%# GetDictionaryTitle(Eval("GroupID").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="阶段"><ItemTemplate><%# GetDictionaryTitle(Eval("PeriodType").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:BoundField HeaderText="所属会员" DataField="UserName" />
                <asp:TemplateField HeaderText="操作"><ItemTemplate>
                    <asp:LinkButton ID="lbtnCheck" runat="server" Text="查看" CommandName="CheckInfo" OnCommand="Button_Command"
                        CommandArgument='<%# GetDictionaryTitle(Eval("ClientType").ToString()) + "," + Eval("ClientID") %>' />
                </ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Literal ID="ltrPagePanel" runat="server" />
    </asp:Panel>
    <asp:Panel ID="pnlCheckInfo" runat="server">
        <h3>客户详细信息</h3>
        <table>
            <tr><td>客户名称</td><td><asp:Label ID="lblClientName" runat="server" /></td><td>客户编号</td><td><asp:Label ID="lblClientNum" runat="server" /></td></tr>
            <tr><td>简称/姓名</td><td><asp:Label ID="lblShortedForm" runat="server" /></td><td>客户类别</td><td><asp:Literal ID="ltrClientType" runat="server" /></td></tr>
            <tr><td>区域</td><td><asp:Literal ID="ltrArea" runat="server" /></td><td>行业</td><td><asp:Literal ID="ltrClientField" runat="server" /></td></tr>
            <tr><td>价值评估</td><td><asp:Literal ID="ltrValueLevel" runat="server" /></td><td>信用等级</td><td><asp:Literal ID="ltrCreditLevel" runat="server" /></td></tr>
            <tr><td>重要程度</td><td><asp:Literal ID="ltrImportance" runat="server" /></td><td>关系等级</td><td><asp:Literal ID="ltrConnectionLevel" runat="server" /></td></tr>
            <tr><td>客户组</td><td><asp:Literal ID="ltrGroupID" runat="server" /></td><td>客户来源</td><td><asp:Literal ID="ltrSourceType" runat="server" /></td></tr>
            <tr><td>阶段</td><td><asp:Literal ID="ltrPeriodType" runat="server" /></td><td>是否成交</td><td><asp:Literal ID="ltrIsBusiness" runat="server" /></td></tr>
            <tr><td>备注</td><td colspan="3"><asp:Label ID="lblRemark" runat="server" /></td></tr>
            <tr><td>国家</td><td><asp:Literal ID="ltrCountry" runat="server" /></td><td>省市区</td><td><asp:Literal ID="ltrProvinceCity" runat="server" /></td></tr>
            <tr><td>地址</td><td><asp:Label ID="lblAddress" runat="server" /></td><td>邮编</td><td><asp:Label ID="lblZipCode" runat="server" /></td></tr>
            <tr><td>电话</td><td><asp:Label ID="lblHomePhone" runat="server" /></td><td>传真</td><td><asp:Label ID="lblFax" runat="server" /></td></tr>
            <tr><td>主页</td><td colspan="3"><asp:Label ID="lblHomepage" runat="server" /></td></tr>
        </table>
        <table id="tb_person" runat="server">
            <tr><td>联系人类型</td><td><asp:Literal ID="ltrUserType" runat="server" /></td><td>性别</td><td><asp:Literal ID="ltrSex" runat="server" /></td></tr>
            <tr><td>称谓</td><td><asp:Label ID="lblTitle" runat="server" /></td><td>籍贯</td><td><asp:Label ID="lblNativePlace" runat="server" /></td></tr>
            <tr><td>民族</td><td><asp:Label ID="lblNation" runat="server" /></td><td>生日</td><td><asp:Label ID="lblBirthday" runat="server" /></td></tr>
            <tr><td>证件号码</td><td><asp:Label ID="lblIDCard" runat="server" /></td><td>婚姻状况</td><td><asp:Literal ID="ltrMarriage" runat="server" /></td></tr>
            <tr><td>家庭情况</td><td><asp:Label ID="lblFamily" runat="server" /></td><td>收入</td><td><asp:Literal ID="ltrIncome" runat="server" /></td></tr>
            <tr><td>学历</td><td><asp:Literal ID="ltrEducation" runat="server" /></td><td>毕业院校</td><td><asp:Label ID="lblGraduateFrom" runat="server" /></td></tr>
            <tr><td>生活爱好</td><td><asp:Label ID="lblInterestsOfLife" runat="server" /></td><td>文化爱好</td><td><asp:Label ID="lblInterestsOfCulture" runat="server" /></td></tr>
            <tr><td>娱乐爱好</td><td><asp:Label ID="lblInterestsOfAmusement" runat="server" /></td><td>体育爱好</td><td><asp:Label ID="lblInterestsOfSport" runat="server" /></td></tr>
            <tr><td>其他爱好</td><td colspan="3"><asp:Label ID="lblInterestsOfOther" runat="server" /></td></tr>
            <tr><td>单位</td><td><asp:Label ID="lblCompany" runat="server" /></td><td>部门</td><td><asp:Label ID="lblDepartment" runat="server" /></td></tr>
            <tr><td>职务</td><td><asp:Label ID="lblPosition" runat="server" /></td><td>负责业务</td><td><asp:Label ID="lblOperation" runat="server" /></td></tr>
            <tr><td>单位地址</td><td colspan="3"><asp:Label ID="lblCompanyAddress" runat="server" /></td></tr>
            <tr><td>手机</td><td><asp:Label ID="lblMobile" runat="server" /></td><td>办公电话</td><td><asp:Label ID="lblOfficePhone" runat="server" /></td></tr>
            <tr><td>Email</td><td><asp:Label ID="lblEmail" runat="server" /></td><td>QQ</td><td><asp:Label ID="lblQQ" runat="server" /></td></tr>
            <tr><td>MSN</td><td><asp:Label ID="lblMSN" runat="server" /></td><td>雅虎通</td><td><asp:Label ID="lblYahoo" runat="server" /></td></tr>
            <tr><td>UC</td><td colspan="3"><asp:Label ID="lblUC" runat="server" /></td></tr>
        </table>
        <table id="tb_company" runat="server">
            <tr><td>公司名称</td><td><asp:Label ID="lblCompanyName" runat="server" /></td><td>开户银行</td><td><asp:Label ID="lblBankOfDeposit" runat="server" /></td></tr>
            <tr><td>银行账号</td><td><asp:Label ID="lblBankAccount" runat="server" /></td><td>税号</td><td><asp:Label ID="lblTaxNum" runat="server" /></td></tr>
            <tr><td>行业地位</td><td><asp:Literal ID="ltrStatusInField" runat="server" /></td><td>公司规模</td><td><asp:Literal ID="ltrCompanySize" runat="server" /></td></tr>
            <tr><td>经营范围</td><td><asp:Label ID="lblBusinessScope" runat="server" /></td><td>年销售额</td><td><asp:Label ID="lblAnnualSales" runat="server" /></td></tr>
            <tr><td>经营形式</td><td><asp:Literal ID="ltrManagementForms" runat="server" /></td><td>注册资本</td><td><asp:Label ID="lblRegisteredCapital" runat="server" /></td></tr>
            <tr><td>公司简介</td><td><asp:Label ID="lblCompanyIntro" runat="server" /></td><td>公司图片</td><td><asp:Label ID="lblCompanyPic" runat="server" /></td></tr>
        </table>
        <table id="tb_company_contacter" runat="server">
            <tr><td>联系人</td></tr>
            <tr><td><asp:GridView ID="gvContact" runat="server" AutoGenerateColumns="false" EmptyDataText="没有联系人">
                <Columns>
                    <asp:BoundField HeaderText="姓名" DataField="TrueName" />
                    <asp:BoundField HeaderText="办公电话" DataField="OfficePhone" />
                    <asp:BoundField HeaderText="手机" DataField="Mobile" />
                    <asp:BoundField HeaderText="QQ" DataField="QQ" />
                    <asp:BoundField HeaderText="Email" DataField="Email" />
                </Columns>
            </asp:GridView></td></tr>
        </table>
        <p><a href="Admin_Client_ClientManage.aspx">返回</a></p>
    </asp:Panel>
    </form>
</body>
</html>
