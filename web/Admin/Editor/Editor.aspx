<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="Admin_Editor_Editor" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>HTML编辑器</title></head>
<body>
    <%-- Edits the opener's field ID: its HTML is loaded into the box and written back on save. --%>
    <textarea id="EditorContent" rows="20" cols="100"></textarea>
    <p><input type="button" value="保存" onclick="save()" /> <input type="button" value="关闭" onclick="window.close()" /></p>
    <script type="text/javascript">
    var fieldId = '<%= HttpUtility.JavaScriptStringEncode(ID) %>';
    function field() { return window.opener && !window.opener.closed ? window.opener.document.getElementById(fieldId) : null; }
    var f = field();
    if (f) document.getElementById('EditorContent').value = f.value;
    function save() { var f = field(); if (f) f.value = document.getElementById('EditorContent').value; window.close(); }
    </script>
</body>
</html>
