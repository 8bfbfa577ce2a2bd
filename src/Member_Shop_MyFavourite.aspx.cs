/*
 * Runs a logged-in member's favourites page, which has a product panel, a shop panel and a third
 * panel held in three placeholders. Page_Load passes the member's UserID to the two data sources
 * on every request. On the first load only, it fills the category dropdowns, shows the panel
 * chosen by the "tag" query value and fills the count labels. Later postbacks go to
 * IComplain_SelectType to switch panels, to the dropdown handlers to recount or refilter, and to
 * FavButtonClick to delete or move the checked favourites. The public m_flag is "0" for the
 * product tab and "1" for the shop tab.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Data.Model;

public partial class Member_Shop_MyFavourite : MelneNex.Web.Shop.Member.Member
{
    /// <summary>
    /// Holds 0 until Page_Load copies the logged-in ID, so every postback handler sees the current
    /// member's ID because Page_Load runs before them.
    /// </summary>
    int UserID = 0;  //保存当前登录的账号UserID
    /// <summary>
    /// Starts at "0" on each request, so any handler that must keep the shop tab active sets "1"
    /// again.
    /// </summary>
    public string m_flag = "0";

    protected void Page_Load(object sender, EventArgs e)
    {
        UserID = user.UserID;
        // Set on postbacks too, so both data sources filter by the current member before each
        // select.
        ShopmyFavouriteDataSource.SelectParameters["F_UserID"].DefaultValue = UserID.ToString();
        productFavouriteDatasource.SelectParameters["F_UserID"].DefaultValue = UserID.ToString();
        // The dropdowns are filled only on the first load; a postback does not rebuild them, so
        // the member's selections remain.
        if (!IsPostBack)
        {
            //绑定我的收藏夹商品分类
            BandFProductClass();
            //绑定我的店铺分类
            BandFShopClass();
            //绑定服务类目
            BandShopClass();
            //得到商品总数
            if (Request["tag"] != null)
            {
                // With tag "0" the product panel shows, and with tag "1" the shop panel shows; any
                // other tag value changes no placeholder and fills no count.
                if (Request["tag"].ToString().Trim() == "0")
                {
                    m_flag = "0";
                    this.PlaceHolder1.Visible = true;
                    this.PlaceHolder2.Visible = false;
                    this.PlaceHolder3.Visible = false;
                    MelneNex.Web.Shop_MyFavourite myfavourite = new MelneNex.Web.Shop_MyFavourite();
                    LabProductCount.Text = myfavourite.GetAllProductCount(UserID).ToString();
                }

                if (Request["tag"].ToString().Trim() == "1")
                {
                    m_flag = "1";
                    this.PlaceHolder2.Visible = true;
                    this.PlaceHolder1.Visible = false;
                    this.PlaceHolder3.Visible = false;
                    MelneNex.Web.Shop_MyFavourite myfavourite = new MelneNex.Web.Shop_MyFavourite(conn);
                    LabShopCount.Text = myfavourite.GetAllShopCount(UserID).ToString();
                    // SValue preselects a shop category. It must equal an existing item value,
                    // because setting SelectedValue to a value not in the list throws
                    // ArgumentOutOfRangeException.
                    if (Request["SValue"] != null && Request["SValue"].ToString() != "")
                    {
                        DropF_ShopClassID.SelectedValue = Request["SValue"].ToString();
                    }
                    // The selected value can be a category ID, "0" for the inserted "all" item or
                    // "-1" for the no-class item, and int.Parse turns it into the ID passed to the
                    // count.
                    LabSCShopCount.Text = myfavourite.GetShopCountByClassID(UserID, int.Parse(DropF_ShopClassID.SelectedValue)).ToString();
                }
            }
            else
            {
                this.PlaceHolder1.Visible = true;
                this.PlaceHolder2.Visible = false;
                this.PlaceHolder3.Visible = false;
                MelneNex.Web.Shop_MyFavourite myfavourite = new MelneNex.Web.Shop_MyFavourite(conn);
                LabProductCount.Text = myfavourite.GetAllProductCount(UserID).ToString();
            }

            //判断店铺收藏是否开启
            MelneNex.Web.ShopConfigBll ConfigBll = new MelneNex.Web.ShopConfigBll();
            DataTable ConfigDt = ConfigBll.GetConfig();
            // Only the first config row is read, so the table needs at least one row. Unless
            // ShowShop is exactly "1", LinkButton2 is hidden.
            if (!ConfigDt.Rows[0]["ShowShop"].ToString().Equals("1"))
                this.LinkButton2.Visible = false;
            ConfigDt.Dispose();
        }
    }
    /// <summary>
    ///  绑定我的收藏夹商品分类
    /// </summary>
    protected void BandFProductClass()
    {
        // The "all" item with value 0 goes only into DropF_ProductClassID. DropF_ProductClassID1
        // is the move target, so it gets the categories and the no-class item but no "all".
        ListItem list = new ListItem();
        list.Text = "所有";
        list.Value = "0";

        MelneNex.Web.Shop_FProductClass fproductclass = new MelneNex.Web.Shop_FProductClass(conn);
        DataTable dt = fproductclass.GetFProductClassByUserID(UserID);
        DropF_ProductClassID.DataSource = DropF_ProductClassID1.DataSource = dt;
        DropF_ProductClassID.DataTextField = DropF_ProductClassID1.DataTextField = "F_ProductClassName";
        DropF_ProductClassID.DataValueField = DropF_ProductClassID1.DataValueField = "F_ProductClassID";
        DropF_ProductClassID.DataBind();
        DropF_ProductClassID1.DataBind();
        ListItem itemNoClass = new ListItem();
        itemNoClass.Value = "-1";
        itemNoClass.Text = Language.Get("Common/NoClass");
        DropF_ProductClassID.Items.Add(itemNoClass);
        DropF_ProductClassID1.Items.Add(itemNoClass);
        // Inserted after DataBind, because binding replaces the list's items and would drop an
        // item added earlier. It lands above the categories and is selected by default.
        DropF_ProductClassID.Items.Insert(0, list);
        DropF_ProductClassID.Items[0].Selected = true;
    }
    /// <summary>
    /// 绑定店铺分类
    /// </summary>
    protected void BandFShopClass()
    {
        // Mirrors BandFProductClass for shop categories. DropF_ShopClassID filters and counts, and
        // DropF_ShopClassID1 is the move target with no "all" item.
        ListItem list = new ListItem();
        list.Text = "所有";
        list.Value = "0";

        MelneNex.Web.Shop_FShopClass fShopClass = new MelneNex.Web.Shop_FShopClass(conn);
        DataTable dt = fShopClass.GetFShopClassByUserID(UserID);

        DropF_ShopClassID.DataSource = dt;
        DropF_ShopClassID1.DataSource = dt;
        DropF_ShopClassID.DataTextField = DropF_ShopClassID1.DataTextField = "F_ShopClassName";
        DropF_ShopClassID.DataValueField = DropF_ShopClassID1.DataValueField = "F_ShopClassID";
        DropF_ShopClassID.DataBind();
        DropF_ShopClassID1.DataBind();

        ListItem itemNoClass = new ListItem();
        itemNoClass.Value = "-1";
        itemNoClass.Text = Language.Get("Common/NoClass");
        DropF_ShopClassID.Items.Add(itemNoClass);
        DropF_ShopClassID1.Items.Add(itemNoClass);

        // Inserted after binding for the same reason; "0" then means all categories in
        // GetShopCountByClassID calls.
        DropF_ShopClassID.Items.Insert(0, list);
        DropF_ShopClassID.Items[0].Selected = true;
    }
    /// <summary>
    /// 绑定服务类目
    /// </summary>
    protected void BandShopClass()
    {
        // Only root classes are listed. Rows with a blank ClassName are skipped, as are the two
        // names tested below; each remaining item shows cid (the name) and carries pid (the ID) as
        // its value.
        MelneNex.Web.Shop_Class shopclass = new MelneNex.Web.Shop_Class(conn);
        DataTable dt = shopclass.GetRootClass();
        foreach (DataRow dr in dt.Rows)
        {
            string cid = dr["ClassName"].ToString();
            string pid = dr["ClassID"].ToString();
            if (cid != "")
            {
                if (cid == "服务商品" || cid == "创美商品")
                    continue;
                ListItem list = new ListItem(cid, pid);
                DropShopChildID.Items.Add(list);
            }
        }
        // In this list "-1" means "all", while in the favourite-category lists "-1" means no
        // class.
        ListItem li = new ListItem("所有", "-1");
        DropShopChildID.Items.Insert(0, li);
        DropShopChildID.DataBind();

    }
    /// <summary>
    /// The command names flag1, flag2 and flag3 select placeholders 1, 2 and 3. flag3 leaves m_flag
    /// at its per-request "0".
    /// </summary>
    protected void IComplain_SelectType(object sender, CommandEventArgs e)
    {
        switch (e.CommandName)
        {
            case "flag1":
                m_flag = "0";
                this.PlaceHolder1.Visible = true;
                this.PlaceHolder2.Visible = false;
                this.PlaceHolder3.Visible = false;
                MelneNex.Web.Shop_MyFavourite myfavourite = new MelneNex.Web.Shop_MyFavourite(conn);
                LabProductCount.Text = myfavourite.GetAllProductCount(UserID).ToString();
                break;
            case "flag2":
                m_flag = "1";
                this.PlaceHolder1.Visible = false;
                this.PlaceHolder2.Visible = true;
                this.PlaceHolder3.Visible = false;
                MelneNex.Web.Shop_MyFavourite mshop = new MelneNex.Web.Shop_MyFavourite(conn);
                LabShopCount.Text = mshop.GetAllShopCount(UserID).ToString();
                // After a postback this uses the category the member has selected in
                // DropF_ShopClassID.
                LabSCShopCount.Text = mshop.GetShopCountByClassID(UserID, int.Parse(DropF_ShopClassID.SelectedValue)).ToString();
                break;
            case "flag3":
                this.PlaceHolder1.Visible = false;
                this.PlaceHolder3.Visible = true;
                this.PlaceHolder2.Visible = false;
                break;
            default:
                break;
        }
    }

    protected void DropF_ProductClassID_SelectedIndexChanged(object sender, EventArgs e)
    {
        MelneNex.Web.Shop_MyFavourite myfavourite = new MelneNex.Web.Shop_MyFavourite(conn);
    }
    /// <summary>
    ///  管理商品分类
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Button3_Click(object sender, EventArgs e)
    {
        this.Page.Response.Redirect("Shop_ManageFProductClass.aspx");
    }
    /// <summary>
    /// 管理店铺分类
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Button7_Click(object sender, EventArgs e)
    {
        this.Page.Response.Redirect("Shop_ManageFShopClass.aspx");
    }

    /// <summary>
    /// Public access to the selected shop category value, so it can be read from outside the
    /// code-behind.
    /// </summary>
    public string GetDropF_ShopClassID()
    {
        return DropF_ShopClassID.SelectedValue;
    }

    

    /// <summary>
    /// Recounts shops for the newly chosen category and sets m_flag to "1" so the shop tab stays
    /// active.
    /// </summary>
    protected void DropF_ShopClassID_SelectedIndexChanged(object sender, EventArgs e)
    {
        MelneNex.Web.Shop_MyFavourite mshop = new MelneNex.Web.Shop_MyFavourite(conn);
        LabSCShopCount.Text = mshop.GetShopCountByClassID(UserID, int.Parse(DropF_ShopClassID.SelectedValue)).ToString();
        m_flag = "1";
    }

    protected void DropShopChildID_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Because of the DropShopChildID list built in BandShopClass, the value is a root class ID
        // or "-1" for all.
        ShopmyFavouriteDataSource.SelectParameters["ShopChildID"].DefaultValue = DropShopChildID.SelectedValue;
        m_flag = "1";
    }
    // 底部选中项操作
    protected void FavButtonClick(object sender, CommandEventArgs e)
    {
        MelneNex.Web.Shop_MyFavourite myfavourite = new MelneNex.Web.Shop_MyFavourite(conn);
        // The checked cb_id values are passed through CheckNumList, and the result goes straight
        // into the IN (...) lists and the move calls. A null or empty result counts as nothing
        // selected.
        string RecordList = MelneNex.Common.Text.CheckNumList(Request["cb_id"]);
        if (RecordList != null && RecordList != "")
        {
            switch (e.CommandName)
            {
                // The counter update must run before DeleteMyFavourite, since its subquery finds
                // the products through favourite rows that the delete removes.
                case "del_product":
                    // cb_id holds the favourites' F_IDs: their products lose one favourite each
                    conn.Execute("Update HLShop_Product set FavouriteNum=FavouriteNum-1 where ProductID in(select F_ProductID from HLShop_MyFavourite where F_ID in(" + RecordList + "))");
                    if (myfavourite.DeleteMyFavourite(RecordList))
                    {
                        GridViewProduct.DataBind();
                    }
                    break;
                case "del_shop":
                    if (myfavourite.DeleteMyFavourite(RecordList))
                    {
                        GridViewShop.DataBind();
                    }
                    // The labels are recounted whether or not the delete succeeded.
                    MelneNex.Web.Shop_MyFavourite mshop = new MelneNex.Web.Shop_MyFavourite(conn);
                    LabShopCount.Text = mshop.GetAllShopCount(UserID).ToString();
                    LabSCShopCount.Text = mshop.GetShopCountByClassID(UserID, int.Parse(DropF_ShopClassID.SelectedValue)).ToString();
                    break;
                case "move_shop":
                    // The target comes from DropF_ShopClassID1, which has no "all" item, so its
                    // value is a category ID or -1 for no class.
                    myfavourite.MoveFShopClass(int.Parse(DropF_ShopClassID1.SelectedValue), RecordList);
                    GridViewShop.DataBind();
                    break;
                case "move_product":
                    // Moves the checked product favourites to the category chosen in
                    // DropF_ProductClassID1, then rebinds the grid to show their new category.
                    myfavourite.MoveFProductClass(int.Parse(DropF_ProductClassID1.SelectedValue), RecordList);
                    GridViewProduct.DataBind();
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Nothing valid was checked, so a message names shops or products according to the
            // command's target; other command names show no message.
            if (e.CommandName == "del_shop" || e.CommandName == "move_shop")
            {
                WriteErrMsg("", "未选中店铺信息项，请您选择店铺信息项！", "");
            }
            if (e.CommandName == "del_product" || e.CommandName == "move_product")
            {
                WriteErrMsg("", "未选中商品信息项，请您选择商品信息项！", "");
            }
        }
        // Runs whether or not anything was selected, so after any shop delete attempt the shop tab
        // is the active one.
        if (e.CommandName == "del_shop")
        {
            m_flag = "1";
        }
    }
}
