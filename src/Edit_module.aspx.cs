/*
 * Backs a shop-decoration edit page. Page_Load reads ShopID from the query string and shows the
 * one panel named by the Column parameter. On first load it fills each module panel's controls
 * from that module's HLMall_StoreModule row (ModuleID 1, 5, 6 and 7). The click handlers write
 * edits back through this.conn: logo and background uploads update HLShop_Shop, the custom-content
 * handler updates modules 8 to 10, and the link handlers add or delete HLShop_FriendLink rows. The
 * save and link handlers use ShopID, which Page_Load sets on every request, postbacks included,
 * before any click event runs.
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
using MelneNex.Web;

public partial class Store_Edit_module : MelneNex.Web.Shop.Shop
{
    /// <summary>
    /// Shop being edited; 0 means the query string gave no usable id, and Page_Load then skips all
    /// loading.
    /// </summary>
    protected int ShopID = 0;
    /// <summary>
    /// Logo path read by ShowShopInfo on each request; it stays empty when the shop row is not
    /// found.
    /// </summary>
    public string ShopLogoPath = "";

    /// <summary>
    /// Runs before any click handler on a postback, so ShopID and the friend-link list are always
    /// set before a handler uses them.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // A missing, non-numeric or out-of-range ShopID makes Int32.Parse throw, and the catch
            // below turns that into ShopID 0.
            this.ShopID = Int32.Parse(this.Request.QueryString["ShopID"]);
            // Copies the id into a hidden field so the value also travels with the posted form.
            this.HiddenShopID.Value = this.ShopID.ToString();
        }
        catch (Exception exceptions)
        {
            StaticFun.WriteErrorLog(exceptions, "正常操作");
            this.ShopID = 0;
        }

        // A literal ShopID=0 in the query string lands here too, the same as a parse failure.
        if (this.ShopID == 0)
        {
            this.ClientScript.RegisterClientScriptBlock(typeof(Page), "", "<script>alert('编辑出错，请联系管理员！')</script>");
        }
        else
        {
            // Only the panel named by Column is made visible; an unknown or missing Column leaves
            // every panel hidden but still loads the data below.
            switch(Request.QueryString["Column"])
            {
                case "logo": this.Shoplogo.Visible    = true; break;
                case "Background": 
                        this.SetBackgroundImage.Visible = true;
                        this.HiBackground.Value         = "Background";
                        break;
                case "Recommend": EliteShopProduct.Visible = true; break;
                case "ProductList": ShopProductList.Visible = true; break;
                case "ShopSlider": this.ShopSlider.Visible  = true; break;
                case "Shopbbs"   : this.EditExchangeArea.Visible = true; break;
                case "ShopSearch": this.PHShopSearch.Visible = true; break;
                case "ShopRank"  : this.ShopRank.Visible  = true; break;
                case "links"     : this.Friendlinks.Visible = true; break;
                case "IssueOK"   : this.SuccessIssue.Visible = true; break;
                // The three custom-content positions share one panel; hiddenJust records which
                // one, and ButCus_Click maps 1, 2 and 3 to ModuleID 8, 9 and 10.
                case "TopCus":
                        this.setCustomizeComment.Visible = true;
                        this.hiddenJust.Value = "1";
                        break;
                case "LeftCus":
                        this.setCustomizeComment.Visible = true;
                        this.hiddenJust.Value = "2";
                        break;
                case "RightCus":
                        this.setCustomizeComment.Visible = true;
                        this.hiddenJust.Value = "3";
                        break;
            }
            // These two run on postbacks as well, so the logo path and link list reflect the
            // database on every request.
            this.ShowShopInfo();
            this.BindFriendLinks();
            // The Init methods run only on first load, so on a postback the controls keep what the
            // user chose instead of being reset from the database.
            if (!IsPostBack)
            {           
                this.RankSorting(this.ShopID);
                this.InitEliteShopProduct(this.ShopID);
                this.InitEditExchangeArea(this.ShopID);
                this.InitProductList(this.ShopID);
            }
        }
    }

    /// <summary>
    /// Swaps the agreement panel for the upload panel.
    /// </summary>
    protected void ButOK_Click(object sender, EventArgs e)
    {
        this.PanelAgree.Visible        = false;
        this.PanelUploadLogo.Visible   = true;
    }

    /// <summary>
    /// UploadShopPrc returns either an error code ("1", "2" or "3") or the stored file's URL; any
    /// other string is taken as the URL and saved as logoPath.
    /// </summary>
    protected void UploadSave_Click(object sender, EventArgs e)
    {
        bool UploadIs = true;
        int  result   = 0;
        string Urllogo = "";
        UpLoadFile UIO = new UpLoadFile();
        // The target folder and the trailing 1 are passed through as given; the 2 in
        // ButBackground_Click selects the background case in the same call.
        Urllogo = UIO.UploadShopPrc(FileUpload1, "/UpLoadFile/ShopLogo/", this.ShopID, 1);

        switch (Urllogo)
        {
          
            case "1":
                UploadIs = false;
                this.ClientScript.RegisterClientScriptBlock(typeof(Page), "", "<script>alert('上传的图片不能大于230 * 70px！')</script>");
                break;

            case "2":
                UploadIs = false;
                this.ClientScript.RegisterClientScriptBlock(typeof(Page), "", "<script>alert('上传的图片格式错误！')</script>");
                break;

            case "3":
                UploadIs = false;
                this.ClientScript.RegisterClientScriptBlock(typeof(Page), "", "<script>alert('文件路径不能为空！')</script>");
                break;

            default:
                break;
        }

        // On an error code UploadIs is false, no update runs, result stays 0 and only the alert is
        // shown.
        if (UploadIs)
        {
            try
            {
                result = this.conn.Execute("update HLShop_Shop set logoPath='" + Urllogo + "' where ShopID=" + this.ShopID);
            }
            catch (Exception exceptions)
            {
                StaticFun.WriteErrorLog(exceptions, "正常操作");
                result = 0;
            }
        }

        // Execute returns the affected row count, so a ShopID with no shop row gives 0 and no
        // redirect.
        if (result > 0)
        {
            this.Response.Redirect("Edit_module.aspx?ShopID=" + this.ShopID + "&SuccessColse=Yes");
        }
    }

    /// <summary>
    /// Saves the background display options, and replaces the background image only when a file was
    /// posted.
    /// </summary>
    protected void ButBackground_Click(object sender, EventArgs e)
    {
        bool UploadIs = true;
        int  result   = 0;
        string Urlpath = "";
        string sqlStr  = "";
        string ShowType= "";

        // ShowType is built as a comma-ended list: logo only gives "1,", title only "2,", both
        // "1,2," and neither "3,".
        if (this.J_iShowDlogo.Checked)
            ShowType = "1,";
        if (this.J_iShowDtitle.Checked)
            ShowType += "2,";
        if (!this.J_iShowDlogo.Checked && !this.J_iShowDtitle.Checked)
            ShowType = "3,";

        // The upload is attempted only when a file was posted; without a file, only ShowType is
        // updated further down.
        if (this.FileBackground.HasFile && this.FileBackground.FileName != "") 
        {
            UpLoadFile uploadFile = new UpLoadFile();
            Urlpath = uploadFile.UploadShopPrc(this.FileBackground, "/UpLoadFile/ShopBackground/", this.ShopID, 2);
    
            switch (Urlpath)
            {
                case "1":
                    UploadIs = false;
                    this.ClientScript.RegisterClientScriptBlock(typeof(Page), "", "<script>alert('上传的图片不能大于950 * 150px！')</script>");
                    break;

                case "2":
                    UploadIs = false;
                    this.ClientScript.RegisterClientScriptBlock(typeof(Page), "", "<script>alert('上传的图片格式错误！')</script>");
                    break;

                case "3":
                    UploadIs = false;
                    this.ClientScript.RegisterClientScriptBlock(typeof(Page), "", "<script>alert('文件路径不能为空！')</script>");
                    break;

                default:
                    break;
            }
        }

        // Repeats the file test to choose the SQL; when the file was posted but the upload
        // returned an error code, neither branch sets sqlStr and it stays empty.
        if (this.FileBackground.HasFile && this.FileBackground.FileName != "")
        {
            if (UploadIs)
                sqlStr = "Update HLShop_Shop set BackgroundImage='" + Urlpath + "',ShowType='" + ShowType + "' where ShopID=" + this.ShopID;
        }
        else
        {
            sqlStr = "Update HLShop_Shop set ShowType='" + ShowType + "' where ShopID=" + this.ShopID;
        }
       
        try
        {
            result = this.conn.Execute(sqlStr);
        }
        catch (Exception exceptions)
        {
            StaticFun.WriteErrorLog(exceptions, "正常操作");
            result = 0;
        }

        // Redirects only when a row changed, so the alert registered for an upload error is the
        // only response in that case.
        if (result > 0)
        {
            this.Response.Redirect("Edit_module.aspx?ShopID=" + this.ShopID + "&SuccessColse=Yes");
        }
    }

    /// <summary>
    /// Takes logoPath from the first matching shop row.
    /// </summary>
    public void ShowShopInfo()
    {
        DataTable dtable = this.conn.GetDataTable("select * from HLShop_Shop where ShopID=" + this.ShopID);
        if (dtable != null && dtable.Rows.Count > 0)
        {
            this.ShopLogoPath = dtable.Rows[0]["logoPath"].ToString();
        }
        dtable.Dispose();
    }

    /// <summary>
    /// Joins each link to the shop owned by FriendUserId, so a friend without a shop row is not
    /// listed; Dellbt_Click reads HiddenUserID from each of these repeater items.
    /// </summary>
    public void BindFriendLinks()
    {
        this.Repeater1.DataSource = this.conn.GetDataTable("select * from HLShop_FriendLink as a,HLShop_Shop as b where a.FriendUserId=b.ShopOwnerID and a.ShopID="+this.ShopID);
        this.Repeater1.DataBind();
    }

    //保存自定义信息
    protected void ButCus_Click(object sender, EventArgs e)
    {
        int    result = 0;
        // hiddenJust was set by Page_Load from the Column value; anything but "1" to "3" leaves
        // upSql empty.
        string actionID = this.hiddenJust.Value;
        string upSql = "";

        switch (actionID)
        {
            case "1":
                // Single quotes in the typed text are doubled so they stay inside the SQL string
                // literals.
                upSql = "Update HLMall_StoreModule set CustomizeComment='" + this.ProductDescripe.Text.Replace("'", "''") + "', ModuleName='" + this.CusTitle.Value.Replace("'", "''") + "' where ModuleID=8 and ShopID=" + this.ShopID;
                break;

            case "2":
                upSql = "Update HLMall_StoreModule set CustomizeComment='" + this.ProductDescripe.Text.Replace("'", "''") + "', ModuleName='" + this.CusTitle.Value.Replace("'", "''") + "' where ModuleID=9 and ShopID=" + this.ShopID;
                break;

            case "3":
                upSql = "Update HLMall_StoreModule set CustomizeComment='" + this.ProductDescripe.Text.Replace("'", "''") + "', ModuleName='" + this.CusTitle.Value.Replace("'", "''") + "' where ModuleID=10 and ShopID=" + this.ShopID;
                break;

            default:
                break;
        }

        try
        {
            result = this.conn.Execute(upSql);
        }
        catch (Exception exceptions)
        {
            // Logged without the extra context string the other handlers pass.
            StaticFun.WriteErrorLog(exceptions);
            result = 0;
        }

        // A zero row count and an exception both end in the same alert.
        if (result > 0)
            this.Response.Redirect("Edit_module.aspx?ShopID=" + this.ShopID + "&SuccessColse=Yes");
        else
            this.Response.Write("<script>alert('自定义内容过多或格式不对！')</script>");
    }

    /// <summary>
    /// Adds a friend link to the shop owned by the user whose name was typed, rejecting empty
    /// input, unknown users, users without a shop, the current shop itself and duplicates.
    /// </summary>
    protected void AddLinks_Click(object sender, EventArgs e)
    {
        int    By_UserID = 0;
        int    By_ShopID = 0;
        int    result = 0;
        string shopName = "";
        string info = "";

        if (this.UserNameBox.Text == "")
        {
            this.lbError.Text = "添加链接不能为空！";
            return;
        }

        // Joining HL_User to HLShop_Shop means a user with no shop gives no rows; only the first
        // row is used if there are several.
        DataTable dt = this.conn.GetDataTable("select * from HL_User as a,HLShop_Shop as b where a.UserID=b.ShopOwnerID and a.UserName='" + this.UserNameBox.Text.Replace("'", "''") +"'");
        if (dt != null && dt.Rows.Count > 0)
        {
            By_UserID = Int32.Parse(dt.Rows[0]["UserID"].ToString());
            By_ShopID = Int32.Parse(dt.Rows[0]["ShopID"].ToString());
            shopName  = dt.Rows[0]["ShopName"].ToString();
            // The shop name, when present, is added to the messages below.
            if (!String.IsNullOrEmpty(shopName))
                info = "店铺的名称为：" + shopName + "。";

            if (By_ShopID > 0)
            {
                // Stops a shop from linking to itself.
                if (By_ShopID == ShopID)
                {
                    this.lbError.Text = info + "是当前装修店铺。";
                    return;
                }
            }
        }
        else
        {
            this.lbError.Text = "该用户不存在或用户未开店！";
            return;
        }
        dt.Dispose();

        // A link already stored for this friend user and shop is reported instead of inserted a
        // second time.
        if(this.conn.ExecuteCount("select count(*) from HLShop_FriendLink where FriendUserId="+By_UserID+" and ShopID="+this.ShopID) > 0)
        {
            this.lbError.Text = "该用户链接已存在！" + info;
            return;
        }
        else
        {
            try
            {
                this.conn.Execute("insert into HLShop_FriendLink(ShopID,ByShopID,FriendUserId) values("+this.ShopID+","+By_ShopID+","+By_UserID+")");
            }
            catch (Exception exceptions)
            {
                StaticFun.WriteErrorLog(exceptions, "正常操作");
                this.lbError.Text = "添加失败！";
                return;
            }
            // Page_Load bound the list before this handler ran, so it is bound again to show the
            // new row.
            this.BindFriendLinks();
        }
    }

    /// <summary>
    /// Deletes the link for the repeater row whose delete button was clicked.
    /// </summary>
    protected void Dellbt_Click(object sender, EventArgs e)
    {
        int iUserID = 0;
        LinkButton button = sender as LinkButton;
        // The button's direct parent is taken as its RepeaterItem, so it has to sit directly in
        // the item template for FindControl to work.
        RepeaterItem item = button.Parent as RepeaterItem;
        HiddenField hfb = (HiddenField)item.FindControl("HiddenUserID");

        try
        {
            // A bad HiddenUserID value throws here and is reported through the catch like a failed
            // delete.
            iUserID = Int32.Parse(hfb.Value);
            this.conn.Execute("delete HLShop_FriendLink where FriendUserID=" + iUserID + " and ShopID=" + this.ShopID);
        }
        catch (Exception exceptions)
        {
            StaticFun.WriteErrorLog(exceptions, "正常操作");
            this.lbError.Text = "删除失败！";
            return;
        }

        // Rebinds because Page_Load bound the list before the delete.
        this.BindFriendLinks();
    }
       

    protected void Button3_Click(object sender, EventArgs e)
    {
        // Shows the PLModuleName cookie value in an alert.
        this.Response.Write("<script>alert('" + SetGetCookies.Get("PLModuleName").Value + "')</script>");
    }

    /// <summary>
    /// Builds an HTML table of the comma-separated keywords kept in the URL-encoded Keyword cookie,
    /// each with a delete link.
    /// </summary>
    public void BindKeywords()
    {
        if (SetGetCookies.Get("Keyword") != null)
        {
            string ackStr = "";
            string str = HttpUtility.UrlDecode(SetGetCookies.Get("Keyword").Value);

            ackStr = "<table id='showKeyWord'>";
            if (str != "")
            {
                // Empty entries are skipped but i still counts them, so delshowRows gets the
                // position in the split array: "a,,b" gives rows for indexes 0 and 2.
                string[] strmit = str.Split(',');
                for (int i = 0; i < strmit.Length; i++)
                {
                    if (!String.IsNullOrEmpty(strmit[i]) || strmit[i] != "")
                    {
                        ackStr += "<tr><td>" + strmit[i] + "&nbsp;&nbsp;<a href='#' class='btn-del J_Del' onclick='delshowRows(" + i + ")'>删除</a></td></tr>";
                    }
                }
                // PopularSearch is set only when the cookie holds a non-empty string.
                this.PopularSearch.Text = ackStr + "</table>";
            }

            ackStr += "</table>";
        }
    }

    /// <summary>
    /// Fills the ranking panel from the shop's ModuleID 1 row; a NULL column or an unlisted value
    /// leaves that control as the markup set it.
    /// </summary>
    public void RankSorting(int ShopID)
    {
        DataTable dtable = this.conn.GetDataTable("select * from HLMall_StoreModule where ModuleID=1 and ShopID=" + ShopID);
        if (dtable != null && dtable.Rows.Count > 0)
        {
            if (dtable.Rows[0]["ModuleName"] != System.DBNull.Value)
            {
                RankModuleName.Value = dtable.Rows[0]["ModuleName"].ToString();
            }
            if (dtable.Rows[0]["ClassID"] != System.DBNull.Value)
            {
                // Only ClassID -1 is mapped, to the first class entry; other class ids leave the
                // selection alone.
                if (dtable.Rows[0]["ClassID"].ToString() == "-1")
                {
                    this.RankSelectClass.Items[0].Selected = true;
                }
            }
            
            if (dtable.Rows[0]["ShowProductNum"] != System.DBNull.Value)
            {
                // Maps the stored count to an item index: 3, 4, 5, 6 and 8 give items 0 to 4 and
                // clear item 5, and 10 selects item 5, so one entry stays selected.
                if (dtable.Rows[0]["ShowProductNum"].ToString() == "3")
                {
                    displayCount.Items[0].Selected = true;
                    displayCount.Items[5].Selected = false;
                }
                else if (dtable.Rows[0]["ShowProductNum"].ToString() == "4")
                {
                    displayCount.Items[1].Selected = true;
                    displayCount.Items[5].Selected = false;
                }
                else if (dtable.Rows[0]["ShowProductNum"].ToString() == "5")
                {
                    displayCount.Items[2].Selected = true;
                    displayCount.Items[5].Selected = false;
                }
                else if (dtable.Rows[0]["ShowProductNum"].ToString() == "6")
                {
                    displayCount.Items[3].Selected = true;
                    displayCount.Items[5].Selected = false;
                }
                else if (dtable.Rows[0]["ShowProductNum"].ToString() == "8")
                {
                    displayCount.Items[4].Selected = true;
                    displayCount.Items[5].Selected = false;
                }
                else if (dtable.Rows[0]["ShowProductNum"].ToString() == "10")
                {
                    displayCount.Items[5].Selected = true;
                }
            }
           
            if (dtable.Rows[0]["Pricerange1"] != System.DBNull.Value)
            {
                RankPriceRange1.Value = dtable.Rows[0]["Pricerange1"].ToString();
            }
            if (dtable.Rows[0]["Pricerange2"] != System.DBNull.Value)
            {
                RankPriceRange2.Value = dtable.Rows[0]["Pricerange2"].ToString();
            }
            if (dtable.Rows[0]["ShowType"] != System.DBNull.Value)
            {
                // topSelling selects item 0; topCollect selects item 1 and clears item 0.
                if (dtable.Rows[0]["ShowType"].ToString() == "topSelling")
                {
                    displayContent.Items[0].Selected = true;
                }
                else if (dtable.Rows[0]["ShowType"].ToString() == "topCollect")
                {
                    displayContent.Items[1].Selected = true;
                    displayContent.Items[0].Selected = false;
                }
            }
        }
    }

    /// <summary>
    /// Fills the recommended-product panel from the ModuleID 5 row, mapping each stored value to a
    /// list index.
    /// </summary>
    public void InitEliteShopProduct(int ShopID)
    {
        DataTable dt = this.conn.GetDataTable("select * from HLMall_StoreModule where ModuleID=5 and ShopID=" + ShopID);
        if (dt != null && dt.Rows.Count > 0)
        {
            //显示图片显示尺寸
            if (dt.Rows[0]["Picturesize"] != System.DBNull.Value)
            {
                string picResult = dt.Rows[0]["Picturesize"].ToString();
                // Sizes 120, 160 and 220 map to items 0, 1 and 2; the later choices also clear
                // item 0.
                if (picResult == "120")
                {
                    this.SelectElitePic.Items[0].Selected = true;
                }
                else if (picResult == "160")
                {
                    this.SelectElitePic.Items[1].Selected = true;
                    this.SelectElitePic.Items[0].Selected = false;
                }
                else if (picResult == "220")
                {
                    this.SelectElitePic.Items[2].Selected = true;
                    this.SelectElitePic.Items[0].Selected = false;
                }
            }
            //显示省品数量
            if (dt.Rows[0]["ShowProductNum"] != System.DBNull.Value)
            {
                string Pnum = dt.Rows[0]["ShowProductNum"].ToString();
                // Counts 3, 4, 6, 8, 10, 12 and 16 map to items 0 to 6; every choice but 4 clears
                // item 1, so a single item stays selected.
                if (Pnum == "3")
                {
                    this.SelectEliteNum.Items[0].Selected = true;
                    this.SelectEliteNum.Items[1].Selected = false;
                }
                else if (Pnum == "4")
                {
                    this.SelectEliteNum.Items[1].Selected = true;
                }
                else if (Pnum == "6")
                {
                    this.SelectEliteNum.Items[2].Selected = true;
                    this.SelectEliteNum.Items[1].Selected = false;
                }
                else if (Pnum == "8")
                {
                    this.SelectEliteNum.Items[3].Selected = true;
                    this.SelectEliteNum.Items[1].Selected = false;
                }
                else if (Pnum == "10")
                {
                    this.SelectEliteNum.Items[4].Selected = true;
                    this.SelectEliteNum.Items[1].Selected = false;
                }
                else if (Pnum == "12")
                {
                    this.SelectEliteNum.Items[5].Selected = true;
                    this.SelectEliteNum.Items[1].Selected = false;
                }
                else if (Pnum == "16")
                {
                    this.SelectEliteNum.Items[6].Selected = true;
                    this.SelectEliteNum.Items[1].Selected = false;
                }
            }
            //排序
            if (dt.Rows[0]["Sortingway"] != System.DBNull.Value)
            {
                string  orderBy = dt.Rows[0]["Sortingway"].ToString();
                // NewOn, Lowprice and Hightprice map to items 0, 1 and 2, clearing item 0 for the
                // last two.
                if (orderBy == "NewOn")
                {
                    this.SelectEliteOrderBy.Items[0].Selected = true;
                }
                else if (orderBy == "Lowprice")
                {
                    this.SelectEliteOrderBy.Items[1].Selected = true;
                    this.SelectEliteOrderBy.Items[0].Selected = false;
                }
                else if (orderBy == "Hightprice")
                {
                    this.SelectEliteOrderBy.Items[2].Selected = true;
                    this.SelectEliteOrderBy.Items[0].Selected = false;
                }
            }
        }
    }

    /// <summary>
    /// Fills the exchange-area panel from the ModuleID 6 row.
    /// </summary>
    public void InitEditExchangeArea(int ShopID)
    {
        DataTable dt = this.conn.GetDataTable("select * from HLMall_StoreModule where ModuleID=6 and ShopID=" + ShopID);
        if (dt != null && dt.Rows.Count > 0)
        {
            //任务显示类型
            if (dt.Rows[0]["PostsShowType"] != System.DBNull.Value)
            {
                string PostsShowType = dt.Rows[0]["PostsShowType"].ToString();
                // Display types 1 to 4 map to items 0 to 3, and item 0 is cleared for types 2 to
                // 4.
                if (PostsShowType == "1")
                {
                    this.selectOrderBy.Items[0].Selected = true;
                }
                else if (PostsShowType == "2")
                {
                    this.selectOrderBy.Items[1].Selected = true;
                    this.selectOrderBy.Items[0].Selected = false;
                }
                else if (PostsShowType == "3")
                {
                    this.selectOrderBy.Items[2].Selected = true;
                    this.selectOrderBy.Items[0].Selected = false;
                }
                else if (PostsShowType == "4")
                {
                    this.selectOrderBy.Items[3].Selected = true;
                    this.selectOrderBy.Items[0].Selected = false;
                }
            }
            //显示任务数量
            if (dt.Rows[0]["ShowPostsNum"] != System.DBNull.Value)
            {
                string iPostsNum = dt.Rows[0]["ShowPostsNum"].ToString();
                // 0 maps to item 0 and 3 to 10 map to item value minus 2, for example 7 to item 5,
                // clearing item 0 each time.
                if (iPostsNum == "0")
                {
                    this.selectThreadNum.Items[0].Selected = true;
                }
                else if (iPostsNum == "3")
                {
                    this.selectThreadNum.Items[1].Selected = true;
                    this.selectThreadNum.Items[0].Selected = false;
                }
                else if (iPostsNum == "4")
                {
                    this.selectThreadNum.Items[2].Selected = true;
                    this.selectThreadNum.Items[0].Selected = false;
                }
                else if (iPostsNum == "5")
                {
                    this.selectThreadNum.Items[3].Selected = true;
                    this.selectThreadNum.Items[0].Selected = false;
                }
                else if (iPostsNum == "6")
                {
                    this.selectThreadNum.Items[4].Selected = true;
                    this.selectThreadNum.Items[0].Selected = false;
                }
                else if (iPostsNum == "7")
                {
                    this.selectThreadNum.Items[5].Selected = true;
                    this.selectThreadNum.Items[0].Selected = false;
                }
                else if (iPostsNum == "8")
                {
                    this.selectThreadNum.Items[6].Selected = true;
                    this.selectThreadNum.Items[0].Selected = false;
                }
                else if (iPostsNum == "9")
                {
                    this.selectThreadNum.Items[7].Selected = true;
                    this.selectThreadNum.Items[0].Selected = false;
                }
                else if (iPostsNum == "10")
                {
                    this.selectThreadNum.Items[8].Selected = true;
                    this.selectThreadNum.Items[0].Selected = false;
                }
            }
        }
    }

    /// <summary>
    /// Fills the product-list panel from the ModuleID 7 row: name, keyword, class, price range,
    /// product type, picture size, count and sort order.
    /// </summary>
    public void InitProductList(int ShopID)
    {
        DataTable dtable = this.conn.GetDataTable("select * from HLMall_StoreModule where ModuleID=7 and ShopID=" + ShopID);
        if (dtable != null && dtable.Rows.Count > 0)
        {
            if (dtable.Rows[0]["ModuleName"] != System.DBNull.Value)
            {
                this.PLModuleName.Value = dtable.Rows[0]["ModuleName"].ToString();
            }

            if (dtable.Rows[0]["Keyword"] != System.DBNull.Value)
            {
                this.ProductKeyword.Value = dtable.Rows[0]["Keyword"].ToString();
            }

            if (dtable.Rows[0]["ClassID"] != System.DBNull.Value)
            {
                if (dtable.Rows[0]["ClassID"].ToString() == "-1")
                {
                    this.PLSelectClass.Items[0].Selected = true;
                }
            }

            if (dtable.Rows[0]["Pricerange1"] != System.DBNull.Value)
            {
                this.PListprice1.Value = dtable.Rows[0]["Pricerange1"].ToString();
            }

            if (dtable.Rows[0]["Pricerange2"] != System.DBNull.Value)
            {
                this.PListprice2.Value = dtable.Rows[0]["Pricerange2"].ToString();
            }

            if (dtable.Rows[0]["ProductType"] != System.DBNull.Value)
            {
                // -1 checks rdUnlimited, 2 checks rdoNew and 1 checks rdoOld; the last two also
                // uncheck rdUnlimited.
                if (dtable.Rows[0]["ProductType"].ToString() == "-1")
                {
                    this.rdUnlimited.Checked = true;
                }
                else if (dtable.Rows[0]["ProductType"].ToString() == "2")
                {
                    this.rdoNew.Checked = true;
                    this.rdUnlimited.Checked = false;
                }
                else if (dtable.Rows[0]["ProductType"].ToString() == "1")
                {
                    this.rdoOld.Checked = true;
                    this.rdUnlimited.Checked = false;
                }
            }

            //显示图片显示尺寸
            if (dtable.Rows[0]["Picturesize"] != System.DBNull.Value)
            {
                // Sizes 120, 160 and 220 map to items 0 to 2, the same as in InitEliteShopProduct.
                if (dtable.Rows[0]["Picturesize"].ToString() == "120")
                {
                    this.picSize.Items[0].Selected = true;
                }
                else if (dtable.Rows[0]["Picturesize"].ToString() == "160")
                {
                    this.picSize.Items[1].Selected = true;
                    this.picSize.Items[0].Selected = false;
                }
                else if (dtable.Rows[0]["Picturesize"].ToString() == "220")
                {
                    this.picSize.Items[2].Selected = true;
                    this.picSize.Items[0].Selected = false;
                }
            }

            //显示省品数量
            if (dtable.Rows[0]["ShowProductNum"] != System.DBNull.Value)
            {
                // The same count-to-index table as the recommended-product panel: 3, 4, 6, 8, 10,
                // 12 and 16 give items 0 to 6, with item 1 cleared for any choice but 4.
                if (dtable.Rows[0]["ShowProductNum"].ToString() == "3")
                {
                    this.itemNum.Items[0].Selected = true;
                    this.itemNum.Items[1].Selected = false;
                }
                else if (dtable.Rows[0]["ShowProductNum"].ToString() == "4")
                {
                    this.itemNum.Items[1].Selected = true;
                }
                else if (dtable.Rows[0]["ShowProductNum"].ToString() == "6")
                {
                    this.itemNum.Items[2].Selected = true;
                    this.itemNum.Items[1].Selected = false;
                }
                else if (dtable.Rows[0]["ShowProductNum"].ToString() == "8")
                {
                    this.itemNum.Items[3].Selected = true;
                    this.itemNum.Items[1].Selected = false;
                }
                else if (dtable.Rows[0]["ShowProductNum"].ToString() == "10")
                {
                    this.itemNum.Items[4].Selected = true;
                    this.itemNum.Items[1].Selected = false;
                }
                else if (dtable.Rows[0]["ShowProductNum"].ToString() == "12")
                {
                    this.itemNum.Items[5].Selected = true;
                    this.itemNum.Items[1].Selected = false;
                }
                else if (dtable.Rows[0]["ShowProductNum"].ToString() == "16")
                {
                    this.itemNum.Items[6].Selected = true;
                    this.itemNum.Items[1].Selected = false;
                }
            }
            //排序
            if (dtable.Rows[0]["Sortingway"] != System.DBNull.Value)
            {
                // Humanspirit, Hotkeep, NewOn, Lowprice and Hightprice map to items 0 to 4,
                // clearing item 0 for all but the first.
                if (dtable.Rows[0]["Sortingway"].ToString() == "Humanspirit")
                {
                    this.orderType.Items[0].Selected = true;
                }
                else if (dtable.Rows[0]["Sortingway"].ToString() == "Hotkeep")
                {
                    this.orderType.Items[1].Selected = true;
                    this.orderType.Items[0].Selected = false;
                }
                else if (dtable.Rows[0]["Sortingway"].ToString() == "NewOn")
                {
                    this.orderType.Items[2].Selected = true;
                    this.orderType.Items[0].Selected = false;
                }
                else if (dtable.Rows[0]["Sortingway"].ToString() == "Lowprice")
                {
                    this.orderType.Items[3].Selected = true;
                    this.orderType.Items[0].Selected = false;
                }
                else if (dtable.Rows[0]["Sortingway"].ToString() == "Hightprice")
                {
                    this.orderType.Items[4].Selected = true;
                    this.orderType.Items[0].Selected = false;
                }
            }
        }
    }
}
