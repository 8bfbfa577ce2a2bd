/*
 * Admin page for editing one shop chosen by the ShopID query value. Page_Load checks admin power
 * 17 and enables the update button and the identity and status lists only when an ID is given. On
 * first load it fills the skin and class lists and copies the shop row into the form.
 * UpdateButton_Click then reads every field back, parses dates and numbers, keeps the shown image
 * unless a new one is uploaded, and passes it all to UpdateShop. The data helpers are created
 * lazily on the page's conn and reused within the request.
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
using MelneNex.Web.Admin;
using MelneNex.Common;

public partial class SeltaRa_Admin_UpdateShop : MelneNex.Web.Admin.Admin
{
    /// <summary>
    /// Zero disables the update controls, and DataBandShopList loads nothing unless the value is
    /// above zero.
    /// </summary>
    public int ShopID = 0;
    public string ErrMsg = "";

    private MelneNex.Web.Shop_Shop _Shop_Shop = null;
    /// <summary>
    /// Built on first access with the page's conn; later reads in the same request return the same
    /// instance.
    /// </summary>
    protected MelneNex.Web.Shop_Shop m_Shop_Shop
    {
        get
        {
            if (_Shop_Shop == null)
            {
                _Shop_Shop = new MelneNex.Web.Shop_Shop(conn);
                return _Shop_Shop;
            }
            else
                return _Shop_Shop;
        }
    }

    private MelneNex.Web.Shop_Class _Shop_Class = null;
    /// <summary>
    /// Same lazy pattern, used only to fill the class list with root classes.
    /// </summary>
    protected MelneNex.Web.Shop_Class m_Shop_Class
    {
        get
        {
            if (_Shop_Class == null)
            {
                _Shop_Class = new MelneNex.Web.Shop_Class(conn);
                return _Shop_Class;
            }
            else
                return _Shop_Class;
        }
    }
    private MelneNex.Web.SkinBll _skin = null;
    /// <summary>
    /// Same lazy pattern, used to read the shop-type skins for the style list.
    /// </summary>
    protected MelneNex.Web.SkinBll m_skin
    {
        get
        {
            if (_skin == null)
            {
                _skin = new MelneNex.Web.SkinBll(conn);
                return _skin;
            }
            else
                return _skin;
        }
    }


    protected void Page_Load(object sender, EventArgs e)
    {
        // Clicking the close-date box calls the client script show_cele_date with the box's
        // UniqueID as both its first and last argument.
        this.LabCloseDate.Attributes.Add("onClick", "show_cele_date(" + LabCloseDate.UniqueID + ",'','',"+LabCloseDate.UniqueID+");");
        // The power check runs on every request, postbacks included, and a denied access is logged
        // before the rights error is written.
        if (!admin.CheckAdminPower(17))
        {
            WriteLog("Modidy", Language.GetAdminMsg("Log/Access", "0"), "Shop");
            WriteRightErrMsg();
        }

        ShopID = Fetch.GetID("ShopID");
        bool tmpbool;
        // Both branches give the button and the two lists one shared flag, true only when a shop
        // ID is present.
        if (ShopID != 0)
        {
            UpdateButton.Enabled = tmpbool = true;
            DropIdentity.Enabled  = DropShopStatus.Enabled = tmpbool = tmpbool;
        }
        else
        {
            UpdateButton.Enabled = tmpbool = false;
            DropIdentity.Enabled  =  DropShopStatus.Enabled = tmpbool = tmpbool;
        }
        // Controls are filled only on first load so that a postback keeps the admin's edits for
        // UpdateButton_Click to read.
        if (!IsPostBack)
        {
            DataBandShopList();
            BandShopGroup();
        }
    }
    /// <summary>
    /// 绑定用户组
    /// </summary>
    protected void BandShopGroup()
    {
        ShopGroupBll bll = new ShopGroupBll(conn);
        DrpShopLevel.DataSource = bll.GetGroups();
        DrpShopLevel.DataBind();
    }

    /// <summary>
    /// 取CSS的名称
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private string getcssname(string str)
    {
        // Takes the file name without folder or extension, e.g. "/Skin/Shop/blue.css" loses ".css"
        // and then everything up to the last '/', giving "blue"; a path lacking a dot or slash
        // gives empty.
        if (str == "" || !str.Contains(".") || !str.Contains("/"))
            return string.Empty;
        str = str.Remove(str.LastIndexOf('.'));
        str = str.Substring(str.LastIndexOf('/') + 1);
        return str;
    }

    /// <summary>
    /// 显示商铺信息
    /// </summary>
    protected void DataBandShopList()
    {
        // IDs of zero or below leave the whole form unfilled.
        if (ShopID > 0)
        {
            DataTable dt = m_Shop_Shop.GetShopByShopID(ShopID);     
            // An unknown ID returns before the skin and class lists are filled, so they stay empty
            // as well.
            if (dt.Rows.Count < 1)
            {
                return;
            }

            DataTable mydt = m_skin.GetProSkinBySkinType("Shop");
            // Skins whose path yields no name are skipped; the rest use the skin name as text and
            // the file name as value, which is what the stored ShopStyle is matched against below.
            for (int i = 0; i < mydt.Rows.Count; i++)
            {
                string str = getcssname(mydt.Rows[i]["SkinPath"].ToString());
                if (str != string.Empty)
                {
                    ListItem myitem = new ListItem(mydt.Rows[i]["SkinName"].ToString(), str);
                    DropShopSkin.Items.Add(myitem);
                }
            }
            mydt.Dispose();

            DropShopClass.DataSource = m_Shop_Class.GetRootClass();
            DropShopClass.DataBind();
            DataRow dr = dt.Rows[0];
          
            LabShopAdUrl.Text = dr["ShopAdUrl"].ToString();
            // Rewritten as year-month-day without zero padding; UpdateButton_Click parses this
            // text back with Convert.ToDateTime.
            DateTime dtime = Convert.ToDateTime(dr["ShopCloseDate"].ToString());
            LabCloseDate.Text = dtime.Year +"-"+ dtime.Month +"-"+dtime.Day;

            LabCredit.Text = dr["ShopCredit"].ToString();          
            LabShopAnnouncement.Text = dr["ShopAnnouncement"].ToString();

            LabShopClick.Text = dr["ShopClick"].ToString();
            LabShopHelp.Text = dr["ShopHelp"].ToString();
            LabShopIntro.Text = dr["ShopIntro"].ToString();
            LabShopName.Text = dr["ShopName"].ToString();
            LabShopUrl.Text = dr["ShopURL"].ToString();
            LabU_NickName.Text = dr["ShopOwnerName"].ToString();
            DropIdentity.SelectedValue = dr["ShopIdentify"].ToString();
            // FindByValue returns null when the stored category is not a root class; IndexOf then
            // yields -1, which clears the selection instead of throwing.
            DropShopClass.SelectedIndex = DropShopClass.Items.IndexOf(DropShopClass.Items.FindByValue(dr["ShopCategoryID"].ToString()));
         
            DropShopStatus.SelectedValue = dr["ShopStatus"].ToString();
            LabShopAddress.Text = dr["ShopAddress"].ToString();
            ProvinceCity.SelectedProvince = dr["Province"].ToString();
            ProvinceCity.SelectedCity = dr["City"].ToString();
            ProvinceCity.SelectedArea = dr["Area"].ToString();
         
            LabLastTimeLogin.Text = dr["LastTimeLogin"].ToString();
            LabShopOperatorItem.Text = dr["ShopOperatorItem"].ToString();
            bool checkstate = false;
            // Read as text so that both a "1" and a boolean "True" count as recommended.
            if (dr["RecommendShop"].ToString() == "1" || dr["RecommendShop"].ToString().ToLower() == "true")
            {
                checkstate = true;
            }
            //操作人ID；
            LabUserID.Text = dr["ShopOwnerID"].ToString();
            CheckRecommendShop.Checked = checkstate;
            DropShopSkin.SelectedValue = dr["ShopStyle"].ToString();
            string ImageUrl = dr["ShopImageUrl"].ToString();
            ImageShopImage.ImageUrl = ImageUrl;
            // Only ever sets the box to checked; a false flag leaves its default state.
            if (dr["IsTax"].ToString() == "1" || dr["IsTax"].ToString().ToLower() == "true")
            {
                DrpIsTax.Checked = true;
            }
            TxtTax.Text = dr["Tax"].ToString();
            DrpShopLevel.SelectedValue = dr["ShopGroupID"].ToString();


            LabShopRegDate.Text = dr["ShopRegDate"].ToString();
            LabIdentily.Text = DropIdentity.SelectedValue;
            
           // The product count is shown for information only and is not sent back by the update.
           int Productnums= conn.ExecuteCount("Select count(*) From HLShop_Product Where ShopID="+ShopID);
           this.TxtShopProductNums.Text = Productnums.ToString();
        }

    }


    protected void SendEmailToUser()
    { 
        
    }

    /// <summary>
    /// 更新商铺资料
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void UpdateButton_Click(object sender, EventArgs e)
    {
        if (CheckParam())
        {
            // Each date defaults to now when its box is empty; text that is not a date makes
            // Convert.ToDateTime throw.
            DateTime CloseTime = DateTime.Now;
            DateTime lastLoginTime = DateTime.Now;
            DateTime cdatetime = DateTime.Now;

            int Click = 0;
            double tax = 0;
            if (!string.IsNullOrEmpty(LabCloseDate.Text))
            {
                CloseTime = Convert.ToDateTime(LabCloseDate.Text);
            }
            if (!string.IsNullOrEmpty(LabLastTimeLogin.Text))
            {
                lastLoginTime = Convert.ToDateTime(LabLastTimeLogin.Text);
            }
            if (!string.IsNullOrEmpty(LabShopRegDate.Text))
            {
                cdatetime = Convert.ToDateTime(LabShopRegDate.Text);
            }
            // Click count and tax default to 0 when empty, but int.Parse and double.Parse throw on
            // other non-numeric text, unlike credit below, which uses TryParse and falls back to
            // 0.
            if (!string.IsNullOrEmpty(LabShopClick.Text))
            {
                Click = int.Parse(LabShopClick.Text);
            }
            if (!string.IsNullOrEmpty(TxtTax.Text))
            {
                tax = double.Parse(TxtTax.Text);
            }
            string province = ProvinceCity.SelectedProvince;
            string city = ProvinceCity.SelectedCity;
            string area = ProvinceCity.SelectedArea;

            String ShopName = LabShopName.Text;
            String ShopAdUrl = LabShopAdUrl.Text;
            String ShopHelp = LabShopHelp.Text;
            String shopIntro = LabShopIntro.Text;
            String shopUrl = LabShopUrl.Text;
            String shopOwner = LabU_NickName.Text;
            String shopAddress = LabShopAddress.Text;
            string shopOpItem = LabShopOperatorItem.Text;
            string shopAnnouncement = LabShopAnnouncement.Text;
            // An empty result means no file was chosen, so the image already shown is kept.
            string shopImage = UploadImg();
            if (shopImage == string.Empty) shopImage = ImageShopImage.ImageUrl;
            string skinPath = DropShopSkin.SelectedValue;
            string Tplpath = DropShopTem.Text;
            // These four throw if their list has no selection, because SelectedValue is then an
            // empty string.
            int Identify = int.Parse(DropIdentity.SelectedValue);
            int ShopClass = int.Parse(DropShopClass.SelectedValue);
            int ShopStatus = int.Parse(DropShopStatus.SelectedValue);
            int GroupID = int.Parse(DrpShopLevel.SelectedValue);
            bool Rshop = CheckRecommendShop.Checked;
            bool IsTax = DrpIsTax.Checked;
            int credit = 0;
            int.TryParse(LabCredit.Text, out credit);
            // On success the log records the shop ID and the message links back to this page with
            // the same ShopID; a false result shows the edit-failed message.
            if (m_Shop_Shop.UpdateShop(ShopName, shopAnnouncement, shopIntro, ShopClass, shopImage, shopOpItem, ShopID, shopAddress, ShopStatus,
                                        Rshop, lastLoginTime, ShopAdUrl, shopOwner, Click, CloseTime, ShopHelp, Identify, cdatetime, skinPath, Tplpath, shopUrl, IsTax, tax, GroupID, credit,
                                        province, city, area))
            {
                WriteLog("Modify", Language.GetAdminMsg("Log/ObjectID", ShopID.ToString()), "Shop");
                WriteSuccessMsg("", Language.GetAdminMsg("Common/EditSuccess"), "?ShopID=" + ShopID);
            }
            else
            {
                WriteErrMsg("", Language.GetAdminMsg("Common/EditFail", "未知"));
            }
        }
        else
        {
            WriteErrMsg("", Language.GetAdminMsg("Common/ParamErr"));
        }

    }

    /// <summary>
    /// 检查商铺参数
    /// </summary>
    protected bool CheckParam()
    {
        return true;
    }

   

    /// <summary>
    /// Saves the chosen file under /UpLoadFile/UserShop/ through UploadPic with the site config and
    /// returns the path it gives; without a file it returns an empty string.
    /// </summary>
    public string UploadImg()
    {
        if (FileUpload1.HasFile)
        {
            MelneNex.Web.UpLoadFile imgupload = new MelneNex.Web.UpLoadFile();
            imgupload.SaveInFoder = "/UpLoadFile/UserShop/";
            return imgupload.UploadPic(FileUpload1,config,"");
        }
        else 
        return "";
    }
}
