<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_AddAdminGroup" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>管理组</title></head>
<body>
    <form id="form1" runat="server">
    <script type="text/javascript">
    function ShowRowPower() { document.getElementById('rowpower').style.display = document.getElementById('CheckAccess').checked ? 'none' : ''; return true; }
    function CheckAll(all) { var boxes = document.getElementById('rowpower').getElementsByTagName('input'); for (var i = 0; i < boxes.length; i++) if (boxes[i].type == 'checkbox') boxes[i].checked = all.checked; }
    </script>
    <h3>添加/修改管理组</h3>
    <p><a href="Admin_AdminGroup.aspx">管理组列表</a></p>
    <table>
        <tr><td>组名</td><td><asp:TextBox ID="TxtGroupName" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="TxtGroupName" ErrorMessage="请输入组名" Display="Dynamic" /></td></tr>
        <tr><td>组内管理员</td><td><asp:ListBox ID="ListUser" runat="server" SelectionMode="Multiple" Rows="6" /></td></tr>
        <tr><td>备注</td><td><asp:TextBox ID="TxtRemark" runat="server" TextMode="MultiLine" /></td></tr>
        <tr><td>权限</td><td><asp:CheckBox ID="CheckAccess" runat="server" Text="拥有全部权限" /></td></tr>
    </table>
    <asp:Panel ID="PanelPower" runat="server">
        <table>
            <tr id="rowpower" runat="server"><td>
                <asp:CheckBox ID="cb_all" runat="server" Text="全选" onclick="CheckAll(this)" /><br />
                <asp:CheckBox ID="cb_MS" runat="server" Text="系统设置" />
                <asp:CheckBox ID="cb_Channel" runat="server" Text="频道管理" />
                <asp:CheckBox ID="cb_announce" runat="server" Text="公告管理" />
                <asp:CheckBox ID="cb_advertisement" runat="server" Text="广告管理" />
                <asp:CheckBox ID="cb_conformity" runat="server" Text="会员整合" />
                <asp:CheckBox ID="cb_CheckUser" runat="server" Text="会员审核" />
                <asp:CheckBox ID="cb_Pass" runat="server" Text="通行证管理" />
                <asp:CheckBox ID="cb_Group" runat="server" Text="会员组管理" />
                <asp:CheckBox ID="cb_ShortMessage" runat="server" Text="短消息" />
                <asp:CheckBox ID="cb_Email" runat="server" Text="邮件列表" />
                <asp:CheckBox ID="cb_ShopArticle" runat="server" Text="商城文章" />
                <asp:CheckBox ID="cb_Project" runat="server" Text="方案管理" />
                <asp:CheckBox ID="cb_SiteSkin" runat="server" Text="网站风格" />
                <asp:CheckBox ID="cb_Team" runat="server" Text="团购管理" />
                <asp:CheckBox ID="cb_DefindLable" runat="server" Text="自定义标签" />
                <asp:CheckBox ID="cb_DeFindPage" runat="server" Text="自定义页面" />
                <asp:CheckBox ID="cb_SetiSpecial" runat="server" Text="专题管理" />
                <asp:CheckBox ID="cb_ShopManage" runat="server" Text="店铺管理" />
                <asp:CheckBox ID="cb_ShopMessage" runat="server" Text="店铺留言" />
                <asp:CheckBox ID="cb_ShopRequest" runat="server" Text="求购管理" />
                <asp:CheckBox ID="cb_ShopProduct" runat="server" Text="商品管理" />
                <asp:CheckBox ID="cb_ShopOrder" runat="server" Text="订单管理" />
                <asp:CheckBox ID="cb_ShopSale" runat="server" Text="促销管理" />
                <asp:CheckBox ID="cb_ShopReview" runat="server" Text="评论管理" />
                <asp:CheckBox ID="cb_Pic" runat="server" Text="图片管理" />
                <asp:CheckBox ID="cb_ShopArea" runat="server" Text="城市区域" />
                <asp:CheckBox ID="cb_ShopCard" runat="server" Text="充值卡" />
                <asp:CheckBox ID="cb_ShopMoney" runat="server" Text="资金管理" />
                <asp:CheckBox ID="cb_SitePayType" runat="server" Text="在线支付" />
                <asp:CheckBox ID="cb_ShopBank" runat="server" Text="银行账户" />
                <asp:CheckBox ID="cb_ShopPayType" runat="server" Text="付款方式" />
                <asp:CheckBox ID="cb_ShopDelive" runat="server" Text="配送方式" />
                <asp:CheckBox ID="cb_ShopVipUser" runat="server" Text="VIP会员" />
                <asp:CheckBox ID="cb_ShopVipLevel" runat="server" Text="VIP等级" />
                <asp:CheckBox ID="cb_ShopSetup" runat="server" Text="商城设置" />
                <asp:CheckBox ID="cb_MobileMessage" runat="server" Text="手机短信" />
                <asp:CheckBox ID="cb_SubSite" runat="server" Text="分站管理" />
                <asp:CheckBox ID="cb_Witkey" runat="server" Text="威客任务" />
                <asp:CheckBox ID="cb_vipcardmanage" runat="server" Text="VIP卡管理" />
                <asp:CheckBox ID="cb_giftcardmanage" runat="server" Text="礼品卡管理" />
                <asp:CheckBox ID="cb_lotterymanage" runat="server" Text="抽奖管理" />
                <asp:CheckBox ID="cb_tryclothesmanage" runat="server" Text="试用管理" />
                <asp:CheckBox ID="cb_couponmanage" runat="server" Text="优惠券管理" />
                <asp:CheckBox ID="cb_financemanage" runat="server" Text="财务管理" />
                <asp:CheckBox ID="cb_useclientrelation" runat="server" Text="客户关系" />
                <asp:CheckBox ID="cb_stockmanage" runat="server" Text="库存管理" />
                <asp:CheckBox ID="cb_jxcmanage" runat="server" Text="进销存管理" />
            </td></tr>
        </table>
    </asp:Panel>
    <p>
        <asp:Button ID="ButAdd" runat="server" Text="添加" CommandName="add" OnCommand="Button_Command" />
        <asp:Button ID="ButUpdate" runat="server" Text="修改" CommandName="update" OnCommand="Button_Command" Visible="false" />
    </p>
    </form>
</body>
</html>
