/*
 * Lets a seller pick the shop's skin. BandShopTem fills DropShopSkin with shop-type skins, using
 * each stylesheet's base file name as the value, and collects preview images into hfSrcName in the
 * same order for the client changePreview script. It then selects the shop's current ShopStyle and
 * disables the list when the group lacks "changeskin". BouSaveShopStyle_Click checks that power
 * again before saving the chosen value with UpdateShopTem.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web.Shop.Member;
using MelneNex.Common;
using MelneNex.Web;
using System.Text;
using MelneNex.Data;

public partial class Shop_Manage_shop_style : MelneNex.Web.Shop.Member.Member
{
    public int ShopTemSelID = 0;
    public int ShopID = 0;

    protected void Page_Load(object sender, EventArgs e)
    {
        ShopID = user.ShopID;
        if (ShopID <= 0)
            WriteErrMsg("友情提示", Language.GetMemberMsg("Common/NoShop"), "../Member/Shop_OpenShop.aspx");
        if (!IsPostBack)
        {
            BandShopTem();
        }
    }
    protected void BouSaveShopStyle_Click(object sender, EventArgs e)
    {
        ShopGroupBll sg = new ShopGroupBll(conn);
        string p = sg.GetGroupPowerByShopID(ShopID);
        if (!sg.CheckGroupPower(p, "changeskin"))
            WriteErrMsg("", Language.Get("Shop/Style/NotModifySkin"),"");
        Shop_Shop badShop = new Shop_Shop(conn);
        badShop.UpdateShopTem(DropShopSkin.SelectedValue, ShopID);
        MessageBox.Show(this, Language.Get("Common/Success"));
    }
    protected void BandShopTem()//商店皮肤
    {
        SkinBll skinBLL = new SkinBll(conn);

        DataTable dt = skinBLL.GetProSkinBySkinType("Shop");
        StringBuilder css = new StringBuilder();

        for (int i = 0; i < dt.Rows.Count; i++)
        {
            // Skins whose path yields no name are skipped for both the list and the previews, so
            // item positions and the semicolon-separated preview list stay aligned.
            string name =getcssname(dt.Rows[i]["SkinPath"].ToString()); 
            if (name != string.Empty)
            {
                ListItem listItem = new ListItem(dt.Rows[i]["SkinName"].ToString(), name);
                css.Append(dt.Rows[i]["SkinPreviewImg"].ToString() + ";");
                DropShopSkin.Items.Add(listItem);
            }
        }
        dt.Dispose();
        hfSrcName.Value = css.ToString();
        Shop_Shop shop = new Shop_Shop(conn);
        DataTable dtShop = shop.GetShopByShopID(ShopID);
        if (dtShop != null && dtShop.Rows.Count > 0)
        {
            if (dtShop.Rows[0]["ShopStatus"].ToString() == "-1")
                WriteErrMsg("", Language.Get("Shop/ShopStatus/Close"), "");
        }
        // Setting SelectedValue to a value missing from the list throws
        // ArgumentOutOfRangeException; it is caught, leaving the default selection.
        try
        {
            DropShopSkin.SelectedValue = dtShop.Rows[0]["ShopStyle"].ToString();
        }
        catch
        { }
        DropShopSkin.Attributes.Add("onchange", "changePreview()");
        
        int sgi = Text.ToInt32(dtShop.Rows[0]["ShopGroupID"]);
        ShopGroupBll sg = new ShopGroupBll(conn);
        string pw = sg.GetGroupPowerById(sgi);
        if (!sg.CheckGroupPower(pw, "changeskin"))
            DropShopSkin.Enabled = false;
    }
    private string getcssname(string str)
    {
        // A path such as "/Skin/Shop/blue.css" loses everything from its last dot and everything
        // up to its last slash, giving "blue"; a path without a dot or a slash gives an empty
        // string.
        if (str == "" || !str.Contains(".") || !str.Contains("/"))
            return string.Empty;
        str = str.Remove(str.LastIndexOf('.'));
        str = str.Substring(str.LastIndexOf('/') + 1);
        return str;
    }
}
