/*
 * Opens a new shop for the current member. Page_Load runs its gate checks on every request,
 * postbacks included: the member must have no shop, hold the group's allowopenshop power, have an
 * HL_UserInfo record and have authentication type 1. Each failure goes to WriteErrMsg with a page
 * to continue to. On first load the page fills the shop class list and prefills region and address
 * from the member's info. ButSaveNewShop_Click validates the form, cleans the text fields, creates
 * the shop through Shop_Shop.AddNewShop and then raises the class's shop count.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Web.Profile;
using MelneNex.Common;
using MelneNex.Data;
using MelneNex.Web.Shop;
using MelneNex.Web.Shop.Member;

public partial class Member_Shop_OpenShop : Member
{
    
    protected void Page_Load(object sender, EventArgs e)
    {

        //检查是否已经开过店，如果已经开过店铺，转到修改店铺列表。
        if (user.ShopID > 0)
        {
            WriteErrMsg(Language.GetMemberMsg("Common/YouQing"), Language.Get("Shop/OpenShop/ShopExists"), "Index.aspx?mainurl=../Manage/shop_setup.aspx");
        }

        //是否允许开店，需要在用户组权限管理中设置允许开店的权限
        if (!user.CheckGroupPower("allowopenshop"))
        {
            WriteErrMsg("", Language.Get("Shop/OpenShop/NotAllowOpen"), "Index.aspx?mainurl=MyShop.aspx");
        }

        //检查是否有认证
        if (conn.ExecuteCount("Select count(UserInfoID) From HL_UserInfo Where UserID=" + user.UserID) ==0)
        {
             WriteErrMsg(Language.GetMemberMsg("Common/ZhuoQing"), Language.Get("Shop/OpenShop/UserInfoErr"), "Index.aspx?mainurl=Shop_UserInfoList.aspx");
        }

        

        // UserInforRes holds the member's info record. Only the value "1" passes; any other value
        // sends the user to the identify page.
        string UserAuthenticationType = user.UserInforRes["AuthenticationType"].ToString();
        if (UserAuthenticationType != "1")
        {
            WriteErrMsg(Language.GetMemberMsg("Common/ZhuoQing"), "该用户还没有申请认证或让认证没有通过！", "Index.aspx?mainurl=Shop_Identify.aspx");
        }

            

        if (!IsPostBack)
        {

          open_shop.Visible = true;
          BindShopClass();

          // Prefills the region picker and address from the member's stored info so the form
          // starts with them.
          ProvinceCity.SelectedProvince = base.user.UserInforRes["Province"].ToString();
          ProvinceCity.SelectedCity = base.user.UserInforRes["City"].ToString();
          ProvinceCity.SelectedArea = base.user.UserInforRes["CMArea"].ToString();
          txtAddress.Text = base.user.UserInforRes["Address"].ToString();
             
        }
    }

    protected void BindShopClass()
    {
        MelneNex.Web.Shop_Class ObjShopClass = new MelneNex.Web.Shop_Class(conn);
        // Only root classes are offered, and the selected value is read back as the int ShopClass
        // on save.
        DropShopClass.DataSource = ObjShopClass.GetRootClass();
        DropShopClass.DataBind();
    }


    /// <summary>
    /// 开店
    /// </summary>
    protected void ButSaveNewShop_Click(object sender, EventArgs e)
    {
        string ShopName = TxtShopName.Text;
        // A name longer than 50 characters only registers a client alert script and skips the
        // whole save.
        if (ShopName.Length > 50)
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Test", "<script>alert('店铺名的长度不能超过50个字!');</script>");
        }
        else
        {
            int ShopClass = Convert.ToInt32(DropShopClass.SelectedValue);
            string ItemRange = TxtOperatorItem.Text;
        string BannerUrl = "";
        string Introduce = "";
        string MQ = "";
        // These fields are not on this form and are sent empty.
        string ShopIcon = "";

        int NeedCheck = 0;
        string Area = ProvinceCity.SelectedText; ;
        if (ShopName == string.Empty)
        {
            WriteErrMsg("", Language.Get("Shop/OpenShop/ShopNameNull"), "");
        }
        if (Area == string.Empty)
        {
            WriteErrMsg("", Language.Get("Shop/OpenShop/ProvinceCityNull"), "");
        }
        string Province = ProvinceCity.SelectedProvince;
        string City = ProvinceCity.SelectedCity;
        string CMArea = "";
        string Address = txtAddress.Text.ToString().Trim();
        if (Address == string.Empty)
        {
            WriteErrMsg("", "店铺详细地址不能为空！", "");
        }
        // CMArea stays empty when no area is chosen.
        if (ProvinceCity.SelectedArea != "")
        {
            CMArea = ProvinceCity.SelectedArea;
        }
        // ReplaceBadChar is applied to the text fields before they are passed to AddNewShop.
        ShopName = Text.ReplaceBadChar(ShopName);
        Introduce = Text.ReplaceBadChar(Introduce);
        BannerUrl = Text.ReplaceBadChar(BannerUrl);
        ItemRange = Text.ReplaceBadChar(ItemRange);


        // Checks both the cached user.ShopID and the hlshop_shop table by owner, so a shop created
        // after the user was loaded is still caught.
        if (user.ShopID > 0 || conn.ExecuteCount("select shopid from hlshop_shop where  ShopOwnerID="+user.UserID) >0 )
        {
            WriteErrMsg("", Language.Get("Shop/OpenShop/ShopExists"), "");
        }

        MelneNex.Web.Shop_Shop ObjShopShop = new MelneNex.Web.Shop_Shop(conn);
        DataTable dt = null;
        // Groups with the needcheck power create the shop with NeedCheck 1; all other groups use
        // 0.
        if (user.CheckGroupPower("needcheck")) NeedCheck = 1;
        try
        {
            // Along with the shop details, this passes the literal 1 and the CloseDate.xml path,
            // resolved under the folder above this page.
            dt = ObjShopShop.AddNewShop(user.UserID, ShopName, ShopIcon, Introduce, BannerUrl, ShopClass, MQ, NeedCheck, ItemRange, user.UserName, Address, 1, Server.MapPath("..") + "/App_Data/CloseDate.xml", Province, City, CMArea);

        }
        catch (Exception ex)
        {
            // The exception's own message is shown to the user.
            WriteErrMsg("", ex.Message.ToString(), "");
        }
        // A returned row means the shop was created. Only then is the chosen class's shop count
        // raised by one, using the "addshop" type.
        if (dt.Rows.Count > 0)
        {
            //店铺数量加1
            MelneNex.Web.Shop_Class sc = new MelneNex.Web.Shop_Class(conn);
            sc.UpdateItemCountByClassIDType(ShopClass, "addshop");
        }
        WriteSuccessMsg("", Language.Get("Shop/OpenShop/OpenShopSuccess"), "../Manage/shop_setup.aspx");
            }
    }

}
