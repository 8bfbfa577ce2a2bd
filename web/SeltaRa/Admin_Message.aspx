<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_Message" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>站内短信</title></head>
<body>
    <form id="form1" runat="server">
    <h3>站内短信</h3>
    <p><a href="Admin_Message.aspx?action=add">发送短信</a></p>
    <asp:Panel ID="panel_List" runat="server">
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" PageSize="15" OnDataBound="GridView1_DataBound" EmptyDataText="没有短信">
            <Columns>
                <asp:TemplateField HeaderText="选择">
                    <ItemTemplate><input type="checkbox" name="chk_select" value='<%# Eval("MessageID") %>' /></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="Sender" HeaderText="发送人" />
                <asp:BoundField DataField="Receiver" HeaderText="接收人" />
                <asp:TemplateField HeaderText="标题">
                    <ItemTemplate>
                        <asp:Label ID="Title" runat="server" Text='<%# Eval("Title") %>' />
                        <asp:Label ID="Content" runat="server" Text='<%# Eval("Content") %>' style="display:none" />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="SendTime" HeaderText="发送时间" />
                <asp:BoundField DataField="IsRead" HeaderText="状态" />
                <asp:TemplateField HeaderText="操作">
                    <ItemTemplate><asp:LinkButton ID="DeleteButton" runat="server" Text="删除" CommandArgument='<%# Eval("MessageID") %>' OnCommand="Dele_Message" OnClientClick="return confirm('确定删除吗？');" /></ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Literal ID="PagePanel" runat="server" />
        <p><asp:Button ID="DeleteMessageButton" runat="server" Text="删除选中的短信" OnClick="DeleteMessageButton_Click" OnClientClick="return confirm('确定删除吗？');" /></p>
    </asp:Panel>
    <asp:Panel ID="Panel_Add" runat="server" Visible="false">
        <p>发送人：<asp:TextBox ID="Sender" runat="server" Text="系统管理员" /></p>
        <p>接收人：<asp:DropDownList ID="Receiver" runat="server">
            <asp:ListItem Value="Users">指定会员</asp:ListItem><asp:ListItem Value="Group">会员组</asp:ListItem><asp:ListItem Value="All">所有会员</asp:ListItem>
        </asp:DropDownList></p>
        <p id="UsersRow">会员名（多个用逗号隔开）：<asp:TextBox ID="SendName" runat="server" /> <input type="button" id="ShowUser" runat="server" value="选择会员" /></p>
        <p id="GroupRow">会员组：<asp:CheckBoxList ID="SendGroup" runat="server" DataTextField="GroupName" DataValueField="GroupID" RepeatDirection="Horizontal" RepeatLayout="Flow" /></p>
        <p>标题：<asp:TextBox ID="mtitle" runat="server" /></p>
        <p>内容：<asp:TextBox ID="Content" runat="server" TextMode="MultiLine" /></p>
        <asp:Button ID="AddButton" runat="server" Text="发送" OnClick="Add_OnClick" />
    </asp:Panel>
    <script type="text/javascript">
    function FControl(id) { var v = document.getElementById(id).value;
        document.getElementById('UsersRow').style.display = v == 'Users' ? '' : 'none';
        document.getElementById('GroupRow').style.display = v == 'Group' ? '' : 'none'; }
    function SelectUser(id) { var v = prompt('会员名', document.getElementById(id).value); if (v != null) document.getElementById(id).value = v; }
    function ShowDiv(id) { document.getElementById(id).style.display = ''; }
    function HiddenDiv(id) { document.getElementById(id).style.display = 'none'; }
    </script>
    </form>
</body>
</html>
