<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Help" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>帮助</title></head>
<body>
    <h3><asp:Label ID="LatName" runat="server" /></h3>
    <div><asp:Label ID="LabContent" runat="server" /></div>
</body>
</html>
