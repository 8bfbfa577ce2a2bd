<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_Admin_JXC_AccountSubjectTV" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>选择上级科目</title></head>
<body>
    <form id="form1" runat="server">
    <asp:HiddenField ID="hfParentID" runat="server" />
    <asp:TreeView ID="TVAccountSubject" runat="server" ShowLines="true" />
    <script type="text/javascript">
    // A node sets window.returnValue and closes the window: the opener gets the id back.
    window.addEventListener('beforeunload', function () {
        if (window.returnValue !== undefined && window.opener && window.opener.SetAccountSubjectParent)
            window.opener.SetAccountSubjectParent(window.returnValue);
    });
    </script>
    </form>
</body>
</html>
