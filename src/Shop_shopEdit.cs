/*
 * Renders the shop decoration editor for the signed-in owner of a shop. The template loaded in
 * Page_PreInit gets its placeholders filled, the shop row fills hidden fields, and every file in
 * the chosen skin folder is linked as a stylesheet. EditShop first writes the pending module
 * settings held in cookies into HLMall_StoreModule; the cookie named ModuleID lists which modules
 * to write. The ranking and recommendation loaders then read those rows and bind their repeaters.
 * Each loader takes its settings from cookies when the SeeWay query key is present and from the
 * module row otherwise. SqlText doubles quotes for text placed in SQL literals, and SubProductName
 * shortens product names by the recommendation picture size.
 */
using System;
using System.Data;
using System.Text;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MelneNex.Common;//公共调用API

using MelneNex.Web;//Web应用管理						

public partial class Shop_shopEdit : MelneNex.Web.Shop.Shop
{
    /// <summary>
    /// Site-relative folder of the current skin, built as EditCSS/css followed by the cssID; each
    /// entry inside it becomes a stylesheet link.
    /// </summary>
    protected string FolderPath = "";
    /// <summary>
    /// Shop being decorated; Page_Load takes it from the query string or from the user's own shop
    /// and passes it to each loader.
    /// </summary>
    protected int ShopID = 0;
    /// <summary>
    /// Written to HiddenMouldID in Page_Load; nothing in this class changes it from its starting
    /// value of 0.
    /// </summary>
    protected int MouldID = 0;
    protected int cssID = 0;
    /// <summary>
    /// Template markup loaded in Page_PreInit; Page_Load replaces its {$...} placeholders and binds
    /// it to the page only at the end.
    /// </summary>
    protected string TemplateText = "";
    public string SeeWay = "";
    public string StrCss = "";
    /// <summary>
    /// Square size of recommended product pictures, default 120. Edit_GetProdcut_TJ sets height and
    /// width from one Picturesize value, and SubProductName reads the width.
    /// </summary>
    public int TJImgHeight = 120;
    public int TJImgWidth = 120; 
	/// <summary>
	/// SQL CASE expression giving a product's effective price. For ProductType 3 it is the
	/// TeamPrice column that matches TeamNum 1 to 5; otherwise it is StandPrice. Edit_GetProdcut_TJ
	/// builds it and uses it twice for a price range.
	/// </summary>
	protected string WstrPrice = "";
    /// <summary>
    /// Runs before Page_Load, so TemplateText already holds the shopEdit template when the
    /// placeholders are replaced.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        this.TemplateText = Template.GetTemplate(Template.GetTemplatePath("shopEdit"));
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // A visitor who is not signed in is sent to the login page, with the current URL passed as
        // ComeUrl.
        if (!user.CheckUserLogin())
        {
            WriteErrMsg("", Language.GetMemberMsg("Common/NotLogin"), this.InstallDir + "Passport/Login.aspx?ComeUrl=" + Server.UrlEncode(Fetch.CurrentUrl));
        }

        // Shop_Shop helper, used here to find the user's own shop and to build the stylesheet link
        // controls.
        Shop_Shop st = new Shop_Shop();

        // An explicit ShopID in the query string wins; otherwise the shop owned by the signed-in
        // user is edited.
        if (Fetch.GetID("ShopID") > 0)
        {
            try
            {
                // The raw query value is parsed again here, and a value that int.Parse rejects
                // becomes 0.
                ShopID = int.Parse(Request.QueryString["ShopID"]);
            }
            catch (Exception ex)
            {
                ShopID = 0;
            }
        }
        else
        {
            ShopID = st.GetShopIDByShopOwerID(user.UserID);
        }
        // Rendering stops unless the signed-in user owns this shop, so only the owner reaches the
        // decoration code and the module updates below.
        if (!IsStorekeeper(ShopID, user.UserID))
        {
            return;
        }
        // A ShopID of zero gets only a browser alert; no template is bound and no module is saved.
        if (ShopID == 0)
        {
            ClientScript.RegisterClientScriptBlock(typeof(Page), "", "<script>alert('无法装饰此店铺！')</script>");
        }
        else
        {

            //装饰界面
            this.TemplateText = this.TemplateText.Replace("{$ShopID}", ShopID.ToString());
            // The shop row supplies the owner name for the template, plus the logo, shop image,
            // title, show type and background image for the hidden fields.
            DataTable dtSeller = conn.GetDataTable("select * from HLShop_Shop where ShopID=" + ShopID);
            if (dtSeller != null && dtSeller.Rows.Count > 0)
            {
                //装饰银幕上的姓名
                TemplateText = TemplateText.Replace("{$UserName}", dtSeller.Rows[0]["ShopOwnerName"].ToString());
            }
            // tag=isSelect takes the skin id from the query string; for example,
            // ?tag=isSelect&cssID=3 selects skin 3. Otherwise the cssID saved on the shop row is
            // used.
            string tag = Request.QueryString["tag"];
            if (tag == "isSelect")
            {
                try
                {
                    // A value that int.Parse rejects is logged and gives skin 0, whose folder is
                    // EditCSS/css0.
                    cssID = int.Parse(Request.QueryString["cssID"]); //装饰银幕上的cssid
                }
                catch (Exception exx)
                {
                    StaticFun.WriteErrorLog(exx, new string[] { "正常操作" });
                    cssID = 0;
                }
            }
            else
            {
                if (dtSeller != null && dtSeller.Rows.Count > 0)
                {
                    try
                    {
                        // Same fallback for the stored column: an empty or non-numeric cssID is
                        // logged and becomes 0.
                        cssID = int.Parse(dtSeller.Rows[0]["cssID"].ToString());
                    }
                    catch (Exception exx)
                    {
                        StaticFun.WriteErrorLog(exx, new string[] { "正常操作" });
                        cssID = 0;
                    }
                }
            }
            //装饰银幕上的Logo，有换成更换后的logo
            this.HiddenLogo.Value = dtSeller.Rows[0]["logoPath"].ToString();
            //装饰银幕上的店标
            this.Hiddendianbiao.Value = dtSeller.Rows[0]["ShopImageUrl"].ToString();
            //装饰银幕上标题
            this.HiddenShopTitle.Value = dtSeller.Rows[0]["ShopName"].ToString();
            //装饰银幕上样式类型
            this.HiddenShowType.Value = dtSeller.Rows[0]["ShowType"].ToString();
            //装饰银幕上背景图片
            this.HiddenBackGroundImage.Value = dtSeller.Rows[0]["BackgroundImage"].ToString();
            //装饰银幕上的css样式
            TemplateText = this.TemplateText.Replace("{$CSSID}", cssID.ToString());
            // The hidden field carries the chosen skin id with the page, next to the {$CSSID}
            // placeholder value.
            HiddenCssID.Value = cssID.ToString();
            // Example: cssID 3 gives EditCSS/css3, which Server.MapPath turns into a physical
            // folder to list.
            this.FolderPath = "EditCSS/" + "css" + cssID.ToString();
            
            DirectoryInfo d = new DirectoryInfo(Server.MapPath(this.FolderPath));
            // GetFileSystemInfos returns files and subfolders alike, so each entry becomes a link;
            // a missing folder makes it throw DirectoryNotFoundException.
            FileSystemInfo[] fsinfos = d.GetFileSystemInfos();
            for (int i = 0; i < fsinfos.Length; i++)
            {
                FileSystemInfo fs = fsinfos[i];
                // Each entry is passed as the folder, a slash and the entry name, and the control
                // that ChangeSkin returns is added under linkcss.
                linkcss.Controls.Add(st.ChangeSkin(this.FolderPath+"/"+Path.GetFileName(fs.FullName)));
            }

            // The hidden fields carry the shop id and module id with the page.
            this.HiddenShopID.Value = ShopID.ToString();
            this.HiddenMouldID.Value = MouldID.ToString();
            //绑定友情链接
            BindFriendLink();
            //装饰店铺
            EditShop(ShopID);
            //商品排行
            RankSorting(ShopID);
            // Order matters: EditShop runs first and stores the cookie settings in
            // HLMall_StoreModule. RankSorting and this loader then read module rows that already
            // hold those settings.
            Edit_GetProdcut_TJ(ShopID);
            try
            {
                // Binding comes after every placeholder replacement; a binding error is shown
                // through WriteTemErrMsg with its message.
                Template.BindTextToPage(this.Page, TemplateText);
            }
            catch (Exception ex)
            {
                WriteTemErrMsg(ex.Message.ToString());
            }
        }
    }

    /// <summary>
    /// Lists the friend links of ShopID, joined to the shop owned by each linked user. a.ShopID is
    /// also returned as SID, so the repeater can tell it apart from the joined shop's ShopID.
    /// </summary>
    public void BindFriendLink()
    {
        ReFriendLink.DataSource = conn.GetDataTable("select a.ShopID as SID,* from HLShop_FriendLink as a,HLShop_Shop as b where a.FriendUserId=b.ShopOwnerID and a.ShopID=" + ShopID);
        ReFriendLink.DataBind();
    }
    /// <summary>
    /// 判断是不是店长
    /// </summary>
    /// <param name="ShopID"></param>
    /// <param name="UserID"></param>
    /// <returns></returns>
    public bool IsStorekeeper(int ShopID, int UserID)
    {
        // Counts the shop rows that have this ShopID and whose owner is user.UserID, the signed-in
        // user. A count above zero returns true.
        if (conn.ExecuteCount("select count(*) from HLShop_Shop where ShopID=" + ShopID + " and ShopOwnerID=" + user.UserID) > 0)
        {
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// 商品排行
    /// </summary>
    /// <param name="ShopID"></param>
    public void RankSorting(int ShopID)
    {
        // Stays null when the show type matches neither case below, and the repeater is then bound
        // to null.
        DataTable dtpaihang = null;

        // Module 1 holds the ranking settings; with no such row for this shop, the method binds
        // nothing.
        DataTable dtModule = conn.GetDataTable("select * from HLMall_StoreModule where ModuleID=1 and ShopID=" + ShopID);
        if (dtModule != null && dtModule.Rows.Count > 0)
        {
            DataRow dr = dtModule.Rows[0];
            int selectedClassID = -1;
            int ShowProductNum = 0;
            decimal pricerange1 = 0;
            decimal pricerange2 = 0;
            string strShowType = "";
            string where = "";

            // With SeeWay present, each setting comes from its cookie and falls back to the module
            // row only when the cookie is absent. A cookie that fails to parse falls back to -1 or
            // 0, not to the row.
            if (Request.QueryString["SeeWay"] != null)//Cookies里的值
            {
                // The ranking title uses the RankModuleName cookie value as read, else the stored
                // ModuleName.
                if (SetGetCookies.Get("RankModuleName") != null) ProductRankName.Text = SetGetCookies.Get("RankModuleName").Value;
                else ProductRankName.Text = dr["ModuleName"].ToString();

                if (SetGetCookies.Get("RankClassID") != null)
                {
                    try
                    {
                        selectedClassID = int.Parse(SetGetCookies.Get("RankClassID").Value);
                    }
                    catch (Exception)
                    {
                        selectedClassID = -1;
                    }
                }
                else selectedClassID = int.Parse(dr["ClassID"].ToString());

                if (SetGetCookies.Get("RankShowNum") != null)
                {
                    try
                    {
                        ShowProductNum = int.Parse(SetGetCookies.Get("RankShowNum").Value);
                    }
                    catch (Exception exp)
                    {
                        StaticFun.WriteErrorLog(exp, new string[] { "正常操作" });
                        ShowProductNum = 0;
                    }
                }
                else ShowProductNum = int.Parse(dr["ShowProductNum"].ToString());

                if (SetGetCookies.Get("RankPrice1") != null)
                {
                    try
                    {
                        pricerange1 = decimal.Parse(SetGetCookies.Get("RankPrice1").Value);
                    }
                    catch (Exception exp)
                    {
                        StaticFun.WriteErrorLog(exp, new string[] { "正常操作" });
                        pricerange1 = 0;
                    }
                }
                else pricerange1 = decimal.Parse(dr["Pricerange1"].ToString());

                if (SetGetCookies.Get("RankPrice2") != null)
                {
                    try
                    {
                        pricerange2 = decimal.Parse(SetGetCookies.Get("RankPrice2").Value);
                    }
                    catch (Exception exp)
                    {
                        StaticFun.WriteErrorLog(exp, new string[] { "正常操作" });
                        pricerange2 = 0;
                    }
                }
                else pricerange2 = decimal.Parse(dr["Pricerange2"].ToString());

                if (SetGetCookies.Get("RankShowType") != null) strShowType = SetGetCookies.Get("RankShowType").Value;
                else strShowType = dr["ShowType"].ToString();
            }
            else//编辑时获取的值
            {
                // Without SeeWay, only the saved module row decides. EditShop has already written
                // any cookie edits to that row when the ModuleID cookie listed module 1.
                ProductRankName.Text = dr["ModuleName"].ToString();
                selectedClassID = int.Parse(dr["ClassID"].ToString());
                ShowProductNum = int.Parse(dr["ShowProductNum"].ToString());
                pricerange1 = decimal.Parse(dr["Pricerange1"].ToString());
                pricerange2 = decimal.Parse(dr["Pricerange2"].ToString());
                strShowType = dr["ShowType"].ToString();
            }

            // A RankTag query value overrides the show type from either source.
            if (Request.QueryString["RankTag"] != null)
                strShowType = Request.QueryString["RankTag"];

            // topSelling ranks products sold in orders from the current calendar month; topCollect
            // ranks products by how many favourites point at each one.
            switch (strShowType)
            {
                case "topSelling":

                    // Only products that are on sale, in stock and sold singly are ranked.
                    string where1 = " and a.EnableSale=1 and a.Stocks>0 and a.EnableSingleSell=1";
                    where = " DateDiff(MM,b.InputTime,getdate())=0 and b.OrderFormID=c.OrderFormID and a.ProductID=c.ProductID " + where1;
                    // A class id of -1 means any class, so no ClassID condition is added.
                    if (selectedClassID != -1) where += " and a.ClassID=" + selectedClassID;
                    // The price range applies only when both bounds are non-zero. For example, 0
                    // to 100 adds no price filter, while 10 to 100 keeps a StandPrice from 10
                    // through 100.
                    if (pricerange1 != 0 && pricerange2 != 0)
                        where += " and a.StandPrice>=" + pricerange1 + " and a.StandPrice<=" + pricerange2;
                    // BuyTimes sums Quantity over the order items of status 2 orders for each
                    // product.
                    string sqlBuyTimes = ",(select sum(Quantity) from HLShop_OrderItem as e join HLShop_Order as d on e.ProductID=a.ProductID and  e.OrderFormNum=d.OrderFormNum  and d.Status=2) as BuyTimes";
                    string sqlcolname = " a.FavouriteNum,a.ProductID,a.ProductName,a.StandPrice,a.PUnit,a.ProductImageUrl,a.Stocks,a.ShopID,a.SalerID,a.ProductPlace,a.ProductNum,a.ClassID";
                    where += " and a.ShopID=" + ShopID + " group by " + sqlcolname + ",BuyTimes order by a.BuyTimes desc";
                    // ShowProductNum becomes the TOP count; for example, 10 gives select top 10.
                    string sql = "select top " + ShowProductNum + sqlcolname + sqlBuyTimes + " from HLShop_Product as a,HLShop_Order as b,HLShop_OrderItem as c where " + where;
                    dtpaihang = conn.GetDataTable(sql);
                    break;
                case "topCollect":
                    string where2 = " and a.EnableSale=1 and a.Stocks>0 and a.EnableSingleSell=1";
                    where += " ShopID=" + ShopID + where2;
                    if (selectedClassID != -1) where += " and ClassID=" + selectedClassID;
                    if (pricerange1 != 0 && pricerange2 != 0)
                        where += " and a.StandPrice>=" + pricerange1 + " and a.StandPrice<=" + pricerange2;
                    where += " order by BuyTimes desc ";
                    // BuyTimes here counts favourites with F_Type 0 for the product, so both
                    // rankings sort on a column named BuyTimes.
                    string selectzd = " (select COUNT(*) from [HLShop_MyFavourite] where F_Type=0 and F_ProductID=a.ProductID) as BuyTimes,a.ProductID,a.ProductName,a.StandPrice,a.PUnit,a.ProductImageUrl,a.ProductSmallImageUrl,a.Stocks,a.ShopID,a.SalerID,a.ProductPlace,a.ProductNum,a.ClassID ";
                    dtpaihang = conn.GetDataTable("select top " + ShowProductNum + selectzd + "  from HLShop_Product as a where " + where);
                    break;
            }

            ReShopRankList.DataSource = dtpaihang;
            ReShopRankList.DataBind();

            // Each row template is expected to hold two panels. The panel matching the show type
            // is displayed and the other hidden; rows missing either panel are left untouched.
            switch (strShowType)
            {
                case "topSelling":
                    for (int i = 0; i < ReShopRankList.Items.Count; i++)
                    {
                        // FindControl searches within one repeater item, so the same panel ids
                        // repeat on every row.
                        Panel pnlTopSelling = (Panel)ReShopRankList.Items[i].FindControl("pnltopSelling");
                        Panel pnltopCollect = (Panel)ReShopRankList.Items[i].FindControl("pnltopCollect");
                        if (pnlTopSelling != null && pnltopCollect != null)
                        {
                            pnlTopSelling.Attributes.Add("style", "display:block");
                            pnltopCollect.Attributes.Add("style", "display:none");
                        }
                    }
                    break;
                case "topCollect":
                    for (int i = 0; i < ReShopRankList.Items.Count; i++)
                    {
                        Panel pnlTopSelling = (Panel)ReShopRankList.Items[i].FindControl("pnltopSelling");
                        Panel pnltopCollect = (Panel)ReShopRankList.Items[i].FindControl("pnltopCollect");
                        if (pnlTopSelling != null && pnltopCollect != null)
                        {
                            pnlTopSelling.Attributes.Add("style", "display:none");
                            pnltopCollect.Attributes.Add("style", "display:block");
                        }
                    }
                    break;
            }
        }
        dtModule.Dispose();
    }

    /// <summary>
    /// 模块修改操作
    /// </summary>
    /// <param name="ShopID"></param>
    public void EditShop(int ShopID)
    {
        StringBuilder sb = new StringBuilder();

        string[] MouldIDArr;
        // The ModuleID cookie lists the edited modules as comma-separated ids. For example, "1,7"
        // saves the ranking module and then the product list module; without the cookie nothing is
        // saved.
        if (SetGetCookies.Get("ModuleID") != null)
        {
            MouldIDArr = SetGetCookies.Get("ModuleID").Value.Split(',');
        }
        else
        {
            MouldIDArr = new string[0];
        }
        //遍历修改的数组
        if (MouldIDArr.Length > 0)
        {
            for (int i = 0; i < MouldIDArr.Length; i++)
            {
                // One builder serves every module, so it is emptied at the start of each pass;
                // otherwise the statements would run together.
                sb.Remove(0, sb.Length);
                string tag = MouldIDArr[i];
                // Ids are matched exactly. Unknown ids, empty entries and ids with a leading space
                // match no case, and a repeated id runs the same update again.
                switch (tag)
                {
                    case "1":
                        string rankModuleName = "";
                        // The module name is URL-decoded from its cookie. Each setting keeps the
                        // default declared beside it when its cookie is missing; a value that
                        // fails to parse is logged and reset to that default.
                        if (SetGetCookies.Get("RankModuleName") != null) rankModuleName = HttpUtility.UrlDecode(SetGetCookies.Get("RankModuleName").Value);
                        int rankClassID = -1;
                        if (SetGetCookies.Get("RankClassID") != null)
                        {
                            try
                            {
                                rankClassID = int.Parse(SetGetCookies.Get("RankClassID").Value);
                            }
                            catch (Exception exp)
                            {
                                StaticFun.WriteErrorLog(exp, new string[] { "正常操作" });
                                rankClassID = -1;
                            }
                        }
                        int rankShowProNum = 10;
                        if (SetGetCookies.Get("RankShowNum") != null)
                        {
                            try
                            {
                                rankShowProNum = int.Parse(SetGetCookies.Get("RankShowNum").Value);
                            }
                            catch (Exception exp)
                            {
                                StaticFun.WriteErrorLog(exp, new string[] { "正常操作" });
                                rankShowProNum = 10;
                            }
                        }
                        decimal rankPrice1 = 0;
                        decimal rankPrice2 = 0;
                        if (SetGetCookies.Get("RankPrice1") != null)
                        {
                            try
                            {
                                rankPrice1 = decimal.Parse(SetGetCookies.Get("RankPrice1").Value);
                            }
                            catch (Exception exp)
                            {
                                StaticFun.WriteErrorLog(exp, new string[] { "正常操作" });
                                rankPrice1 = 0;
                            }
                        }
                        if (SetGetCookies.Get("RankPrice2") != null)
                        {
                            try
                            {
                                rankPrice2 = decimal.Parse(SetGetCookies.Get("RankPrice2").Value);
                            }
                            catch (Exception exp)
                            {
                                StaticFun.WriteErrorLog(exp, new string[] { "正常操作" });
                                rankPrice2 = 0;
                            }
                        }
                        // The default is this month's best sellers (本月热销排行), which RankSorting knows as "topSelling".
                        string rankShowType = "topSelling";
                        if (SetGetCookies.Get("RankShowType") != null)
                            rankShowType = SetGetCookies.Get("RankShowType").Value;

                        // Text values are wrapped in quotes after SqlText; numbers and decimals
                        // are written bare in their ToString form.
                        sb.Append("Update HLMall_StoreModule set ModuleName='" + SqlText(rankModuleName) + "',ClassID=" + rankClassID + ",");
                        sb.Append("ShowProductNum=" + rankShowProNum + ",Pricerange1=" + rankPrice1 + ",Pricerange2=" + rankPrice2 + ",");
                        sb.Append("ShowType='" + SqlText(rankShowType) + "' where ModuleID=1 and ShopID=" + ShopID);
                        try
                        {
                            // A failed update is logged, and the loop moves on to the next listed
                            // module.
                            conn.Execute(sb.ToString());
                        }
                        catch (Exception exp)
                        {
                            StaticFun.WriteErrorLog(exp, new string[] { });
                        }
                        break;
                    case "5":
                        // Recommendation module defaults: 120-pixel pictures, 6 products, newest
                        // first.
                        int elitePicSize = 120;
                        int eliteProNum = 6;
                        string eliteOrderBy = "NewOn";
                        if (SetGetCookies.Get("ElitePicSize") != null)
                        {
                            try
                            {
                                elitePicSize = int.Parse(SetGetCookies.Get("ElitePicSize").Value);
                            }
                            catch (Exception exp)
                            {
                                StaticFun.WriteErrorLog(exp, new string[] { "正常操作" });
                                elitePicSize = 120;
                            }
                        }
                        if (SetGetCookies.Get("EliteProNum") != null)
                        {
                            try
                            {
                                eliteProNum = int.Parse(SetGetCookies.Get("EliteProNum").Value);
                            }
                            catch (Exception exp)
                            {
                                StaticFun.WriteErrorLog(exp, new string[] { "正常操作" });
                                eliteProNum = 6;
                            }
                        }
                        if (SetGetCookies.Get("EliteOrderBy") != null)
                            eliteOrderBy = SetGetCookies.Get("EliteOrderBy").Value;
                        try
                        {
                            // Edit_GetProdcut_TJ later reads Picturesize, ShowProductNum and
                            // Sortingway back from this module 5 row.
                            conn.Execute("Update HLMall_StoreModule set Picturesize=" + elitePicSize + ",ShowProductNum=" + eliteProNum + ",Sortingway='" + SqlText(eliteOrderBy) + "' where ModuleID=5 and ShopID=" + ShopID);
                        }
                        catch (Exception exp)
                        {
                            StaticFun.WriteErrorLog(exp, new string[] { });
                        }
                        break;
                    case "6":
                        // Module 6 stores a post ordering id (default 1) and a number of posts to
                        // show (default 10).
                        int jlOrderByID = 1;
                        if (SetGetCookies.Get("JlOrderByID") != null)
                        {
                            try
                            {
                                jlOrderByID = int.Parse(SetGetCookies.Get("JlOrderByID").Value);
                            }
                            catch (Exception exp)
                            {
                                StaticFun.WriteErrorLog(exp, new string[] { "正常操作" });
                                jlOrderByID = 1;
                            }
                        }
                        int jlNum = 10;
                        if (SetGetCookies.Get("JlShowPostsNum") != null)
                        {
                            try
                            {
                                jlNum = int.Parse(SetGetCookies.Get("JlShowPostsNum").Value);
                            }
                            catch (Exception exp)
                            {
                                StaticFun.WriteErrorLog(exp, new string[] { "正常操作" });
                                jlNum = 10;
                            }
                        }
                        try
                        {
                            conn.Execute("Update HLMall_StoreModule set PostsShowType=" + jlOrderByID + ",ShowPostsNum=" + jlNum + " where ModuleID=6 and ShopID=" + ShopID);
                        }
                        catch (Exception exp)
                        {
                            StaticFun.WriteErrorLog(exp, new string[] { });
                        }
                        break;
                    case "7":
                        // Product list module settings: name, keyword, class (-1 any), product
                        // type (-1 any), price range, picture size, item count and sort order,
                        // each with the default declared here.
                        string pLModuleName = "商品列表";
                        if (SetGetCookies.Get("PLModuleName") != null) pLModuleName = HttpUtility.UrlDecode(SetGetCookies.Get("PLModuleName").Value);
                        string pLKeyword = "";
                        if (SetGetCookies.Get("PLKeyword") != null) pLKeyword = SetGetCookies.Get("PLKeyword").Value;
                        int pLSelectClassID = -1;
                        if (SetGetCookies.Get("PLSelectClassID") != null)
                        {
                            try
                            {
                                pLSelectClassID = int.Parse(SetGetCookies.Get("PLSelectClassID").Value);
                            }
                            catch (Exception exp)
                            {
                                StaticFun.WriteErrorLog(exp, new string[] { "正常操作" });
                                pLSelectClassID = -1;
                            }
                        }
                        int pLProductType = -1;
                        if (SetGetCookies.Get("PLProductType") != null)
                        {
                            try
                            {
                                pLProductType = int.Parse(SetGetCookies.Get("PLProductType").Value);
                            }
                            catch (Exception exp)
                            {
                                StaticFun.WriteErrorLog(exp, new string[] { "正常操作" });
                                pLProductType = -1;
                            }
                        }
                        decimal pLPrice1 = 0;
                        decimal pLPrice2 = 0;
                        if (SetGetCookies.Get("PLPrice1") != null)
                        {
                            try
                            {
                                pLPrice1 = decimal.Parse(SetGetCookies.Get("PLPrice1").Value);
                            }
                            catch (Exception exp)
                            {
                                StaticFun.WriteErrorLog(exp, new string[] { "正常操作" });
                                pLPrice1 = 0;
                            }
                        }
                        if (SetGetCookies.Get("PLPrice2") != null)
                        {
                            try
                            {
                                pLPrice2 = decimal.Parse(SetGetCookies.Get("PLPrice2").Value);
                            }
                            catch (Exception exp)
                            {
                                StaticFun.WriteErrorLog(exp, new string[] { "正常操作" });
                                pLPrice2 = 0;
                            }
                        }
                        int pLpicSize = 120;
                        if (SetGetCookies.Get("PLpicSize") != null)
                        {
                            try
                            {
                                pLpicSize = int.Parse(SetGetCookies.Get("PLpicSize").Value);
                            }
                            catch (Exception exp)
                            {
                                StaticFun.WriteErrorLog(exp, new string[] { "正常操作" });
                                pLpicSize = 120;
                            }
                        }
                        int pLitemNum = 10;
                        if (SetGetCookies.Get("PLitemNum") != null)
                        {
                            try
                            {
                                pLitemNum = int.Parse(SetGetCookies.Get("PLitemNum").Value);
                            }
                            catch (Exception exp)
                            {
                                StaticFun.WriteErrorLog(exp, new string[] { "正常操作" });
                                pLitemNum = 10;
                            }
                        }
                        string pLorderType = "Humanspirit";
                        if (SetGetCookies.Get("PLorderType") != null)
                            pLorderType = SetGetCookies.Get("PLorderType").Value;

                        sb.Append("Update HLMall_StoreModule set ModuleName='" + SqlText(pLModuleName) + "',Keyword='" + SqlText(pLKeyword) + "',");
                        sb.Append("ClassID=" + pLSelectClassID + ",ProductType=" + pLProductType + ",Pricerange1=" + pLPrice1 + ",");
                        sb.Append("Pricerange2=" + pLPrice2 + ",Picturesize=" + pLpicSize + ",ShowProductNum=" + pLitemNum + ",");
                        // Only the module 7 row of this shop is updated, with the quoted text
                        // values passed through SqlText.
                        sb.Append("Sortingway='" + SqlText(pLorderType) + "' where ModuleID=7 and ShopID=" + ShopID);
                        try
                        {
                            conn.Execute(sb.ToString());
                        }
                        catch (Exception exp)
                        {
                            StaticFun.WriteErrorLog(exp, new string[] { });
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 修改热门关键字操作
    /// </summary>
    /// <param name="ShopID"></param>
    public void EditKeywords(int ShopID)
    {
        // Saves the hot-keyword module (id 3) when the ModuleID cookie lists it, then fills
        // PopularSearch with search links back to ShopEdit.aspx.
        StringBuilder sb = new StringBuilder();

        string[] MouldIDArr;
        if (SetGetCookies.Get("ModuleID") != null)
        {
            MouldIDArr = SetGetCookies.Get("ModuleID").Value.Split(',');
        }
        else
        {
            MouldIDArr = new string[0];
        }
        if (MouldIDArr.Length > 0)
        {
            for (int i = 0; i < MouldIDArr.Length; i++)
            {
                sb.Remove(0, sb.Length);
                string tag = MouldIDArr[i];
                switch (tag)
                {
                    // The URL-decoded Keyword cookie comes first and the stored Keyword text is
                    // appended directly after it, with no separator added, before the combined
                    // text is saved.
                    case "3":
                        string Keyword = "";
                        if (SetGetCookies.Get("Keyword") != null) Keyword = HttpUtility.UrlDecode(SetGetCookies.Get("Keyword").Value);
                        DataTable dtStoremodule = conn.GetDataTable("select Keyword from HLMall_StoreModule where ModuleID=3 and ShopID=" + ShopID);
                        if (dtStoremodule != null && dtStoremodule.Rows.Count > 0)
                        {
                            if (dtStoremodule.Rows[0]["Keyword"] != null)
                            {
                                string temp = dtStoremodule.Rows[0]["Keyword"].ToString();
                                Keyword += temp;
                            }
                        }
                        try
                        {
                            conn.Execute("Update HLMall_StoreModule set Keyword='" + SqlText(Keyword) + "' where ModuleID=3 and ShopID=" + ShopID);
                        }
                        catch (Exception exp)
                        {
                            StaticFun.WriteErrorLog(exp, new string[] { });
                        }
                        break;
                }
            }
        }

        // With a Keyword cookie, links are built from the cookie keywords, then from the stored
        // keywords, each followed by 、. The 热门： prefix is added only when the cookie text is
        // non-empty.
        if (SetGetCookies.Get("Keyword") != null)
        {
            string showKeyword = "";
            string keywords = HttpUtility.UrlDecode(SetGetCookies.Get("Keyword").Value);
            if (keywords != "")
            {
                showKeyword = "热门：";
                string[] s = keywords.Split(',');
                for (int i = 0; i < s.Length; i++)
                {
                    // Each keyword is URL-encoded for the SearchKey value and then
                    // attribute-encoded for the href, while the link text is HTML-encoded.
                    showKeyword = showKeyword + "<a href='ShopEdit.aspx?ShopID=" + ShopID + "&ColumnTag=ProductList&SearchKey=" + HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(s[i])) + "'>" + HttpUtility.HtmlEncode(s[i]) + "</a>、";
                }
            }

            // The row is read again after any module 3 update above, so it shows the text as
            // saved.
            DataTable dtStoreModule = conn.GetDataTable("select * from HLMall_StoreModule where ModuleID=3 and ShopID=" + ShopID);
            if (dtStoreModule != null && dtStoreModule.Rows.Count > 0)
            {
                if (dtStoreModule.Rows[0]["Keyword"] != null)
                {
                    if (dtStoreModule.Rows[0]["Keyword"].ToString() != "")
                    {
                        string s = dtStoreModule.Rows[0]["Keyword"].ToString();
                        string[] ss = s.Split(',');
                        for (int i = 0; i < ss.Length; i++)
                        {
                            showKeyword = showKeyword + "<a href='ShopEdit.aspx?ShopID=" + ShopID + "&ColumnTag=ProductList&SearchKey=" + HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(ss[i])) + "'>" + HttpUtility.HtmlEncode(ss[i]) + "</a>、";
                        }
                    }
                }
            }
            // Substring drops the trailing 、 left after the last link.
            if (showKeyword.Length > 0)
                PopularSearch.Text = showKeyword.Substring(0, showKeyword.Length - 1);
        }
        else
        {
            // Without the cookie, only the stored keywords are shown; these links get no 、 between
            // them, and PopularSearch stays unchanged when nothing is stored.
            string showKeyword = "";
            DataTable dtStoreModule = conn.GetDataTable("select * from HLMall_StoreModule where ModuleID=3 and ShopID=" + ShopID);
            if (dtStoreModule != null && dtStoreModule.Rows.Count > 0)
            {
                if (dtStoreModule.Rows[0]["Keyword"] != null)
                {
                    if (dtStoreModule.Rows[0]["Keyword"].ToString() != "")
                    {
                        showKeyword = "热门：";
                        string s = dtStoreModule.Rows[0]["Keyword"].ToString();
                        string[] ss = s.Split(',');
                        for (int i = 0; i < ss.Length; i++)
                        {
                            showKeyword = showKeyword + "<a href='ShopEdit.aspx?ShopID=" + ShopID + "&ColumnTag=ProductList&SearchKey=" + HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(ss[i])) + "'>" + HttpUtility.HtmlEncode(ss[i]) + "</a>";
                        }
                        PopularSearch.Text = showKeyword;
                    }
                }
            }
            dtStoreModule.Dispose();
        }
    }

    /// <summary>
    /// Binds the shop's recommended (IsElite) products that are on sale and sold singly to
    /// RecommendationList. The list can be narrowed by the KeyPrice1, KeyPrice2 and SearchKey query
    /// values.
    /// </summary>
    private void Edit_GetProdcut_TJ(int store_shopid)
    {
        string strCon = "";
        WstrPrice = " and (case when ProductType=3 and TeamNum=1 then TeamPrice1 when ProductType=3 and TeamNum=2 then TeamPrice2 ";
        WstrPrice += "  when ProductType=3 and TeamNum=3 then TeamPrice3 when ProductType=3 and TeamNum=4 then TeamPrice4";
        WstrPrice += "  when ProductType=3 and TeamNum=5 then TeamPrice5 else StandPrice end)";
        string strKey = "";
        decimal StrPrice1 = 0, StrPrice2 = 0;
        // Both prices must be present and parse. If either fails, both are reset to 0 and no price
        // filter is added.
        if (Request.QueryString["KeyPrice1"] != null && Request.QueryString["KeyPrice2"] != null)
        {
            try
            {
                StrPrice1 = decimal.Parse(Request.QueryString["KeyPrice1"]);
                StrPrice2 = decimal.Parse(Request.QueryString["KeyPrice2"]);
            }
            catch (Exception ext)
            {
                StaticFun.WriteErrorLog(ext, new string[] { "正常操作" });
                StrPrice1 = 0; StrPrice2 = 0;
            }
        }
        if (Request.QueryString["SearchKey"] != null) strKey = Request.QueryString["SearchKey"];
        // Example: KeyPrice1=10 and KeyPrice2=50 append the CASE price >= 10 and the CASE price <=
        // 50, so team-buy products are compared by their selected team price.
        if (StrPrice1 != 0 && StrPrice2 != 0)
        {
            strCon += WstrPrice + ">=" + StrPrice1 + WstrPrice + "<=" + StrPrice2;
        }
        if (strKey != "")
        {
            // SqlText doubles any quotes in the search text before it is placed in the LIKE
            // pattern.
            strCon += " and ProductName like '%" + SqlText(strKey) + "%'";
        }

        DataTable dt = conn.GetDataTable("select * from HLMall_StoreModule where ModuleID=5 and ShopID=" + store_shopid);
        int showtj_sum = 6;
        // Defaults: 6 products and the NewOn sort name.
        string showtj = "NewOn";
        string strorderby = " order by CreateTime desc";

        /* 如果有Cookie 就拿Cookie的值 取不到  再拿数据库的值  */
        if (Request.QueryString["SeeWay"] != null)
        {         
            // With SeeWay, cookies win and the row is the fallback. With no module 5 row, the
            // Rows[0] access throws inside the try, and the catch restores the defaults.
            if (SetGetCookies.Get("ElitePicSize") != null)
            {
                try
                {
                    // One size sets both height and width, so the pictures are square.
                    TJImgHeight = int.Parse(SetGetCookies.Get("ElitePicSize").Value);
                    TJImgWidth = int.Parse(SetGetCookies.Get("ElitePicSize").Value);
                }
                catch (Exception ext)
                {
                    StaticFun.WriteErrorLog(ext, new string[] { "正常操作" });
                    TJImgHeight = 120;
                    TJImgWidth = 120;
                }
            }
            else
            {
                try
                {
                    TJImgHeight = int.Parse(dt.Rows[0]["Picturesize"].ToString());
                    TJImgWidth = int.Parse(dt.Rows[0]["Picturesize"].ToString());
                }
                catch (Exception ext)
                {
                    StaticFun.WriteErrorLog(ext, new string[] { "正常操作" });
                    TJImgHeight = 120;
                    TJImgWidth = 120;
                }
            }

            // The product count comes from the EliteProNum cookie, else from ShowProductNum, and
            // falls back to 6.
            if (SetGetCookies.Get("EliteProNum") != null)
            {
                try
                {
                    showtj_sum = int.Parse(SetGetCookies.Get("EliteProNum").Value);
                }
                catch (Exception ext)
                {
                    StaticFun.WriteErrorLog(ext, new string[] { "正常操作" });
                    showtj_sum = 6;
                }
            }
            else
            {
                try
                {
                    showtj_sum = int.Parse(dt.Rows[0]["ShowProductNum"].ToString());
                }
                catch (Exception ext)
                {
                    StaticFun.WriteErrorLog(ext, new string[] { "正常操作" });
                    showtj_sum = 6;
                }
            }

            if (SetGetCookies.Get("EliteOrderBy") != null)
            {
                showtj = SetGetCookies.Get("EliteOrderBy").Value;
            }
            else
            {
                // Without a module 5 row the sort order keeps its default.
                if (dt != null && dt.Rows.Count > 0) showtj = dt.Rows[0]["Sortingway"].ToString();
            } 
        }
        else//编辑时获取的值   
        {
            //商品的图片宽高
            try
            {
                // With no module 5 row, the indexer throws and the catch falls back to 120.
                TJImgHeight = int.Parse(dt.Rows[0]["Picturesize"].ToString());
                TJImgWidth = int.Parse(dt.Rows[0]["Picturesize"].ToString());
            }
            catch (Exception ext)
            {
                StaticFun.WriteErrorLog(ext, new string[] { "正常操作" });
                TJImgHeight = 120;
                TJImgWidth = 120;
            }
            try
            {
                // A missing row or a non-numeric ShowProductNum gives 6 products.
                showtj_sum = int.Parse(dt.Rows[0]["ShowProductNum"].ToString());
            }
            catch (Exception ext)
            {
                StaticFun.WriteErrorLog(ext, new string[] { "正常操作" });
                showtj_sum = 6;
            }
            // Without a module 5 row the sort order keeps its default.
            if (dt != null && dt.Rows.Count > 0) showtj = dt.Rows[0]["Sortingway"].ToString();
        }       

        // NewOn sorts newest first; Lowprice and Hightprice sort CurrentPrice up or down. Any
        // other name keeps the newest-first order set above.
        switch (showtj)
        {
            //新品
            case "NewOn":
                strorderby = " order by CreateTime desc ";
                break;
            //最低价
            case "Lowprice":
                strorderby = " order by CurrentPrice asc ";
                break;
            //最高价
            case "Hightprice":
                strorderby = " order by CurrentPrice desc ";
                break;
        }


        // Example: 6 products, no filters and NewOn give select top 6 * ... and ShopID=... order
        // by CreateTime desc.
        string sql = "select top " + showtj_sum + " * from HLShop_Product where IsElite=1 and EnableSingleSell=1 and EnableSale=1 and ShopID=" + store_shopid + " "+strCon+ ""+strorderby+"";
        RecommendationList.DataSource = conn.GetDataTable(sql);
        // TJImgWidth is already set by this point, so SubProductName calls made while this list
        // binds use the configured picture size.
        RecommendationList.DataBind();
    }

    /// <summary>
    /// 截取商品名称
    /// </summary>
    /// <param name="ProductName"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public string SubProductName(string ProductName, string type)
    {
        // type "list" leaves height at 0, and type "TJ" uses TJImgWidth. A height of 220 or more
        // keeps 16 characters, 160 to 219 keeps 11, and below that keeps 9, with ... added after a
        // cut. For example, width 120 and a 12-character name give the first 9 characters plus
        // ....
        string rName = ProductName;
        int height = 0;
        if (type == "list")
        {
        }
        else if (type == "TJ")
        {
            height = TJImgWidth;
        }
        if (height >= 220)
        {
            if (rName.Length > 16)
                rName = rName.Substring(0, 16) + "...";
        }
        else if (height >= 160)
        {
            if (rName.Length > 11)
                rName = rName.Substring(0, 11) + "...";
        }
        else
        {
            if (rName.Length > 9)
                rName = rName.Substring(0, 9) + "...";
        }
        return rName;
    }

    /// <summary>
    /// SQL字符串转义
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private static string SqlText(string value)
    {
        // Null passes through unchanged. Otherwise each single quote is doubled so the value can
        // sit inside a quoted SQL literal; for example, it's becomes it''s.
        if (value == null) return value;
        return value.Replace("'", "''");
    }
}
