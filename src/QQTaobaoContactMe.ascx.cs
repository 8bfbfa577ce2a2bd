/*
 * Shows instant-messaging contact links for a seller, each switched on by the shop configuration.
 * If the host gave a UserID but neither contact ID, Page_Load loads the QQ number, Taobao ID and
 * user name from the user's info and overwrites all three properties. Each link pair is built only
 * when its ShowQQ or ShowWW flag is "1" and the values it needs are non-empty, and is hidden
 * otherwise. When both images end up hidden, a no-contact notice is shown instead.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web;

public partial class Shop_UserControls_QQTaobaoContactMe : System.Web.UI.UserControl
{
    private int m_UserID = 0;
    private string m_Taobao = "";
    private string m_QQ = "";
    private string m_SalerName = "";
    public int UserID
    {
        get { return m_UserID; }
        set { m_UserID = value; }
    }
    public string Taobao
    {
        get { return m_Taobao; }
        set { m_Taobao = value; }
    }
    public string QQ
    {
        get { return m_QQ; }
        set { m_QQ = value; }
    }
    public string SalerName
    {
        get { return m_SalerName; }
        set { m_SalerName = value; }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // 获取QQ、旺旺设置
        bool IsShowQQ = false;
        bool IsShowWW = false;
        MelneNex.Web.Shop.Shop shop = new MelneNex.Web.Shop.Shop();
        DataRow drShopConfig = shop.shopconfig;
        // The config flags are compared as text, so only the exact string "1" enables a link.
        if (drShopConfig["ShowQQ"].ToString() == "1")
            IsShowQQ = true;
        if (drShopConfig["ShowWW"].ToString() == "1")
            IsShowWW = true;
        // -----------------
        // 获取对方的QQ、旺旺信息
        // -----------------
        if (UserID > 0 && ( this.QQ == "" && this.Taobao == ""))
        {
            // The lookup happens only when both IDs are empty; if the host supplied either one,
            // nothing is loaded and the missing one stays empty.
            DataTable info = new UserInfoBll().GetUserInfoByUserID(UserID);
            DataRow user = info.Rows.Count > 0 ? info.Rows[0] : null;
            if (user != null)
            {
                m_QQ = user["OICQ"].ToString();
                m_Taobao = user["Taobaowangwang"].ToString();
                m_SalerName = user["UserName"].ToString();
            }
        }

        // 根据开关显示
        if (IsShowQQ && m_QQ != "" && !string.IsNullOrEmpty(m_QQ) && m_SalerName != "" && !string.IsNullOrEmpty(m_SalerName))
        {
            // The QQ link needs the seller name as well as the number, since both go into its
            // query string.
            QQImage.ImageUrl = "http://wpa.qq.com/pa?p=1:" + m_QQ + ":4";
            QQLink.NavigateUrl = "http://wpa.qq.com/msgrd?V=1&Uin=" + m_QQ + "&Site=" + m_SalerName + "&Menu=yes";
        }
        else
        {
            QQImage.Visible = false;
            QQLink.Visible = false;
        }
        if (IsShowWW && m_Taobao != "" && !string.IsNullOrEmpty(m_Taobao))
        {
            // The Taobao ID is URL-encoded before it is placed in both query strings.
            TaobaoImage.ImageUrl = "http://amos1.taobao.com/online.ww?v=2&uid=" + Server.UrlEncode(m_Taobao) + "&s=2";
            TaobaoLink.NavigateUrl = "http://amos1.taobao.com/msg.ww?v=2&Uid=" + Server.UrlEncode(m_Taobao) + "&s=2";
        }
        else
        {
            TaobaoImage.Visible = false;
            TaobaoLink.Visible = false;
        }

        // 都不显示时，显示提示文字
        if (!TaobaoImage.Visible && !QQImage.Visible)
        {
            // Only the images are checked, since each link is hidden together with its image.
            ShowNoContactInfo.Visible = true;
        }
    }
}
