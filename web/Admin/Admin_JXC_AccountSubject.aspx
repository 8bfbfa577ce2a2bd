<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_Admin_JXC_AccountSubject" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>会计科目管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Literal ID="ltrTitle" runat="server" Text="会计科目管理" /></h3>
    <table id="table_item" runat="server"><tr><td>
        <a href="Admin_JXC_AccountSubject.aspx?action=addinfo">添加顶级科目</a>
        | 选中：<b id="selName">（点击科目）</b> <a id="lnkChild" href="#">添加子科目</a> <a id="lnkEdit" href="#">修改</a>
    </td></tr></table>
    <asp:PlaceHolder ID="phManage" runat="server">
        <asp:TreeView ID="TVAccountSubject" runat="server" ShowLines="true" />
    </asp:PlaceHolder>
    <asp:PlaceHolder ID="phAddOrEdit" runat="server">
        <table>
            <tr><td>上级科目：</td><td><asp:Label ID="lblParentName" runat="server" />
                <input type="button" id="updateParent" runat="server" value="更改上级" visible="false" />
                <asp:HiddenField ID="hfAccountSParentID" runat="server" />
                <asp:HiddenField ID="hfAccountSRootID" runat="server" />
                <asp:HiddenField ID="hfAccountSDepth" runat="server" /></td></tr>
            <tr><td>科目编号：</td><td><asp:TextBox ID="txtAccountSNumber" runat="server" /></td></tr>
            <tr><td>科目名称：</td><td><asp:TextBox ID="txtAccountSName" runat="server" /></td></tr>
            <tr><td>助记码：</td><td><asp:TextBox ID="txtAccountSSpell" runat="server" /></td></tr>
            <tr><td>余额方向：</td><td><asp:DropDownList ID="ddlAccountSLend" runat="server">
                <asp:ListItem Value="借">借</asp:ListItem>
                <asp:ListItem Value="贷">贷</asp:ListItem>
            </asp:DropDownList></td></tr>
            <tr><td>辅助核算：</td><td><asp:DropDownList ID="ddlAccountSAuxiliaryCheck" runat="server">
                <asp:ListItem Value="无">无</asp:ListItem>
                <asp:ListItem Value="客户">客户</asp:ListItem>
                <asp:ListItem Value="供应商">供应商</asp:ListItem>
                <asp:ListItem Value="部门">部门</asp:ListItem>
                <asp:ListItem Value="个人">个人</asp:ListItem>
            </asp:DropDownList></td></tr>
            <tr><td>备注：</td><td><asp:TextBox ID="txtRemark" runat="server" TextMode="MultiLine" /></td></tr>
        </table>
        <p><asp:Button ID="btnAdd" runat="server" Text="添加" OnClick="btnAdd_Click" /> <a href="Admin_JXC_AccountSubject.aspx">返回</a></p>
    </asp:PlaceHolder>
    <asp:PlaceHolder ID="phCheck" runat="server"><p><a href="Admin_JXC_AccountSubject.aspx">返回</a></p></asp:PlaceHolder>
    <script type="text/javascript">
    // A subject clicked in the tree: the links add a child to it or edit it.
    function GetAttribute(name, id) {
        document.getElementById('selName').innerHTML = name;
        document.getElementById('lnkChild').href = 'Admin_JXC_AccountSubject.aspx?action=addinfoChild&InfoID=' + id + '&ASParentID=' + id;
        document.getElementById('lnkEdit').href = 'Admin_JXC_AccountSubject.aspx?action=editinfo&InfoID=' + id + '&ASParentID=' + id;
    }
    // The parent picker (Admin_JXC_AccountSubjectTV.aspx) hands the chosen id back through SetAccountSubjectParent.
    var parentField;
    function SelectAccountSubjectParentID(fieldID) {
        parentField = document.getElementById(fieldID);
        window.open('Admin_JXC_AccountSubjectTV.aspx?DefaultValue=' + parentField.value, 'AccountSubjectTV', 'width=320,height=480,scrollbars=yes');
    }
    function SetAccountSubjectParent(id) {
        parentField.value = id;
        document.getElementById('<%= lblParentName.ClientID %>').innerHTML = '科目编号 ' + id + '（已更改）';
    }
    </script>
    </form>
</body>
</html>
