<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web_ClassChoose" %>
<%@ Register TagPrefix="uc" TagName="ClassPicker" Src="~/UserControls/ClassPicker.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>选择类目</title></head>
<body>
    <form id="form1" runat="server">
    <h3>选择商品类目</h3>
    <uc:ClassPicker ID="ClassPicker1" runat="server" />
    <asp:HiddenField ID="Class_ParenID" runat="server" />
    <asp:HiddenField ID="hidenClass" runat="server" />
    <script type="text/javascript">
        // The class picked: its top class goes to Class_ParenID, the class itself to hidenClass.
        function ClassPicked(id, rootID) {
            document.getElementById('<%= hidenClass.ClientID %>').value = id;
            document.getElementById('<%= Class_ParenID.ClientID %>').value = rootID;
        }
    </script>
    <p><asp:Button ID="Button1" runat="server" Text="下一步" OnClick="Button1_Click" /></p>
    </form>
</body>
</html>
