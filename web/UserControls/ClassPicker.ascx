<%@ Control Language="C#" %>
<%-- The mall's classes as a list: picking one calls the page's ClassPicked(ClassID, RootID, name). --%>
<select id="classPicker" onchange="var o = this.options[this.selectedIndex]; ClassPicked(o.value, o.getAttribute('data-root'), o.text);">
    <option value="" data-root="">请选择类目</option>
    <asp:Repeater ID="ClassList" runat="server" DataSourceID="Classes"><ItemTemplate>
    <option value='<%# Eval("ClassID") %>' data-root='<%# Eval("RootID") %>'><%# Eval("ClassName") %></option></ItemTemplate></asp:Repeater>
</select>
<asp:ObjectDataSource ID="Classes" runat="server" TypeName="MelneNex.Web.Shop_Class" SelectMethod="GetAllClass" />
