/*
 * Seller page for the shop's base profile. On first load BandShopClass fills DropShopClass, then
 * BandBaseShop loads the shop row into the form and shows the second-level URL row only if the
 * shop may use one. ButSaveBaseShop_Click checks the name and whether a changed SecUrl is already
 * taken, uploads an optional logo and banner through UploadPhoto, strips script from the
 * announcement and intro, and saves through UpdateBaseShop.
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
using System.Data.SqlClient;
using MelneNex.Data;

public partial class Shop_Manage_shop_setup : MelneNex.Web.Shop.Member.Member
{
    /// <summary>
    /// Replaced by user.ShopID on each load; a shop that cannot be found is reported in
    /// BandBaseShop.
    /// </summary>
    public int ShopID = 1;
    public int ShopTemSelID = 0;
    public string ShopInstallDir = "/";

    protected void Page_Load(object sender, EventArgs e)
    {
        ShopID = user.ShopID;
        ShopInstallDir = config["InstallDir"].ToString();
        if (!IsPostBack)
        {
            // Categories must be in the list before BandBaseShop selects the shop's category from
            // it.
            BandShopClass();
            BandBaseShop();
        }
        FileUpload1.Attributes.Add("onchange", "return viewimg(this)");
        FileUpload2.Attributes.Add("onchange", "return viewimg2(this)");
    }

    /// <summary>
    /// 店铺基本信息
    /// </summary>
    protected void BandBaseShop()
    {
        Shop_Shop shop = new Shop_Shop(conn);
        DataTable dt = shop.GetShopByShopID(ShopID);
        if (dt.Rows.Count <= 0)
            WriteErrMsg("友情提示", Language.GetMemberMsg("Common/NoShop"), "../Member/Shop_OpenShop.aspx");

        String BaseShopStatus;
        // A null status picks no radio item; "1" selects the first item, "0" the second, "-1"
        // (closed) is reported with a link to MyShop.aspx, and any other value selects nothing.
        if (dt.Rows[0]["ShopStatus"] == DBNull.Value || dt.Rows[0]["ShopStatus"] == null)
            BaseShopStatus = "1";
        else
        {
            BaseShopStatus = dt.Rows[0]["ShopStatus"].ToString();
            if (BaseShopStatus == "1")
                ShopStatus.Items[0].Selected = true;
            else if (BaseShopStatus == "0")
                ShopStatus.Items[1].Selected = true;
            else if (BaseShopStatus == "-1")
                WriteErrMsg("", Language.Get("Shop/ShopStatus/Close"), "../Member/MyShop.aspx");
        }
        TxtShopName.Text = dt.Rows[0]["ShopName"].ToString();

        // If the stored category is not in the list, FindByValue returns null, IndexOf gives -1,
        // and setting SelectedIndex to -1 clears the selection.
        DropShopClass.SelectedIndex = DropShopClass.Items.IndexOf(DropShopClass.Items.FindByValue(dt.Rows[0]["ShopCategoryID"].ToString()));
        TxtOperatorItem.Text = dt.Rows[0]["ShopOperatorItem"].ToString();

        // With an empty column the image controls keep the URL from the markup.
        if (dt.Rows[0]["ShopImageURL"].ToString() != string.Empty)
            ImageURL.ImageUrl = dt.Rows[0]["ShopImageURL"].ToString();

        if (dt.Rows[0]["ShopAdUrl"].ToString() != string.Empty)
            ImageBanner.ImageUrl = dt.Rows[0]["ShopAdUrl"].ToString();


        TxtShopIntro.Text = dt.Rows[0]["ShopIntro"].ToString();

        TxtShopAnnouncement.Text = dt.Rows[0]["ShopAnnouncement"].ToString();
        // hfSecUrl holds the saved URL so the save handler can tell whether the user changed it;
        // without the right, both fields are emptied and the row is hidden.
        if (shop.IsSecUrl(ShopID))
        {
            tr_SecUrl.Attributes.Add("style", "");
            txt_SecUrl.Enabled = true;
            txt_SecUrl.Text = dt.Rows[0]["SecUrl"].ToString();
            hfSecUrl.Value = dt.Rows[0]["SecUrl"].ToString();
        }
        else
        {
            tr_SecUrl.Attributes.Add("style", "display:none;");
            txt_SecUrl.Enabled = false;
            txt_SecUrl.Text = "";
            hfSecUrl.Value = "";
        }

    }

    /// <summary>
    /// 绑定商店分类列表
    /// </summary>
    protected void BandShopClass()
    {
        int parentID = 0;
        Shop_Class shopClass = new Shop_Class(conn);
        // Only categories under parent ID 0 are offered; rows with an empty name and the two named
        // categories below are left out.
        DataTable classList = shopClass.GetAllChildClassByParnetID(parentID);
        foreach (DataRow row in classList.Rows)
        {
            string rClassName = row["ClassName"].ToString();
            string rClassID = row["ClassID"].ToString();
            if (rClassName != "")
            {
                if (rClassName == "服务商品" || rClassName == "创美商品")
                { }
                else
                {
                    ListItem Li = new ListItem(rClassName, rClassID);
                    DropShopClass.Items.Add(Li);
                }

            }
        }
        DropShopClass.DataBind();
    }
    protected void ButSaveBaseShop_Click(object sender, EventArgs e)
    {
        if (TxtShopName.Text == "" || string.IsNullOrEmpty(TxtShopName.Text))
        {
            WriteErrMsg("", "店铺名称不能为空！", "");
            return;
        }

        string secUrl = txt_SecUrl.Text.Trim();
        if (!string.IsNullOrEmpty(secUrl))
        {
            // The uniqueness query runs only when a non-empty URL differs, after trimming, from
            // the loaded one; if any shop already has it, secUrlFail is shown and nothing is
            // saved.
            if (hfSecUrl.Value != null)
            {
                if (hfSecUrl.Value.Trim() != secUrl)
                {
                    IDbDataParameter p = conn.CreateParameter("@SecUrl", DbType.String, secUrl);
                    int count = conn.ExecuteCount("select COUNT(SecUrl) from dbo.HLShop_Shop where  SecUrl=@SecUrl", new IDbDataParameter[] { p });
                    if (count > 0)
                    {
                        secUrlFail.Visible = true;
                        return;
                    }
                }
            }
        }

        bool rst = false;
        int did = Convert.ToInt32(ShopStatus.SelectedValue);
        string adsPhoto = "";
        int isverif = 0; //1为需要重新认证

        string product_Logo;
        // An empty file name means no new image, so an empty string is passed to UpdateBaseShop
        // for that image.
        if (FileUpload1.PostedFile.FileName != "")
            product_Logo = UploadPhoto("Logo", FileUpload1, 100, 100);//图片上传
        else
            product_Logo = "";

        string product_smallpic;
        if (FileUpload2.PostedFile.FileName != "")
            product_smallpic = UploadPhoto("Banner", FileUpload2, 80, 600);//图片上传
        else
            product_smallpic = "";

        string vAnnouncement = TxtShopAnnouncement.Text;
        string ShopIntro = TxtShopIntro.Text;

        // Both free-text fields go through Text.wipeScript before they are stored.
        vAnnouncement = Text.wipeScript(vAnnouncement);
        ShopIntro = Text.wipeScript(ShopIntro);

        Shop_Shop badShop = new Shop_Shop(conn);
        ShopGroupBll sg = new ShopGroupBll(conn);
        DataTable shop = badShop.GetShopByShopID(ShopID);
        if (shop.Rows.Count <= 0)
            WriteErrMsg("",Language.Get("Common/NotData"),"");
        //检查是否用修改信息重新认证
        string powerstring = sg.GetGroupPowerById(Convert.ToInt32(shop.Rows[0]["ShopGroupID"]));
        // isverif stays 0 unless the shop group's power string includes "needcheck", in which case
        // the shop's current ShopIdentify value is passed on.
        if (sg.CheckGroupPower(powerstring, "needcheck"))
            isverif = Convert.ToInt32(shop.Rows[0]["ShopIdentify"]);
        rst = badShop.UpdateBaseShop(
            TxtShopName.Text,
            vAnnouncement,
            ShopIntro,
            Convert.ToInt32(DropShopClass.SelectedValue),
            product_Logo,
            product_smallpic,
            TxtOperatorItem.Text,
            ShopID,
            adsPhoto,
            did,
            isverif, secUrl);

        if (rst == true)
        {
            // The rnd timestamp makes each redirect URL different from the last.
            WriteSuccessMsg("", Language.GetMemberMsg("Common/EditSuccess"),
                "shop_setup.aspx?rnd=" + System.DateTime.Now.ToString("yyyyMMddhhmmss"));
        }
        else
            WriteErrMsg("", Language.GetMemberMsg("Common/EditFail", "0"), "");

        BandBaseShop();
    }
    /// <summary>
    /// 设置上传图片的参数
    /// </summary>
    /// <param name="ImageType">图片的类型，如Logo,Small,Medium,Large等</param>
    /// <param name="UploadPostFile">上传图片所在的文件名</param>
    /// <returns>生成的图片Url</returns>
    protected string UploadPhoto(string ImageType, FileUpload UploadPostFile, int Width, int Height)
    {
        if (UploadPostFile.HasFile == false)
            return "";

        //处理图片
        string NewFileName = "Shop_" + ShopID + "_" + ImageType;

        //检查文件大小是否合法
        int allowSize = Text.ToInt32(user.GetGroupPower("AllowUploadSize"));
        // AllowUploadSize counts kilobytes: a power value of 200 becomes 204800, compared with
        // ContentLength in bytes.
        allowSize = allowSize * 1024;
        if (UploadPostFile.PostedFile.ContentLength > allowSize)
        {
            WriteErrMsg("", Language.Get("Shop/Product/UpLoadTypeLarget", allowSize.ToString()), "");
        }

        UpLoadFile upfile = new MelneNex.Web.UpLoadFile();

        upfile.SaveInFoder = "/UpLoadFile/UserShop/";
        upfile.NewFileName = NewFileName;
        string result = upfile.UploadPic(UploadPostFile, config, string.Empty);

        // An empty result from UploadPic is treated as failure and reported with upfile.ErrString.
        if (result == string.Empty)
        {
            WriteErrMsg("", Language.Get("Common/Fail", upfile.ErrString), "");
        }
        return result;
    }

}
