/*
 * Lists shops in a paged grid, filtered by class and shop type from the query string and by place
 * and sort order from drop-down lists. Each request first rebuilds its state from query-string
 * values and hidden fields in BandPageParm, and only then binds. The search result is cached for
 * one minute under a key made of the session ID, shop type and class. Every filter, sort or paging
 * action rereads that cached table, filters and sorts a copy in memory, and rebinds the grid.
 * Paging state lives in hidden fields for page index, count and size. ShowPageNumber redraws the
 * numbered pager from them on every request, including postbacks, so its dynamic link buttons
 * exist when their click events are raised.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Caching;
using System.IO;

using MelneNex.Web;

public partial class Shop_Browse_ShopList : MelneNex.Web.Shop.Shop
{
    /// <summary>
    /// Place filter; empty means no place restriction, and it is set from F_ProductPlace unless
    /// that list holds -1.
    /// </summary>
    public string m_place = "";
    public string m_classid = "0";
    public string m_other = "all";
    /// <summary>
    /// String flags of 0 or 1 passed to the shop search; the othertype switch in BandPageParm sets
    /// them.
    /// </summary>
    public string m_bandshop = "0";
    public string m_highshop = "0";
    public string m_commondshop = "";
    /// <summary>
    /// Written to ButtonIndex in Page_Load; 0 for all, 1 for band, 2 for high.
    /// </summary>
    public string m_buttonIndex = "0";
    public string m_sorttype = "-1";

    /// <summary>
    /// Overwritten from H_pageSize and H_pageIndex on each request, so these initial values matter
    /// only before BandPageParm runs.
    /// </summary>
    public int s_pageSize = 20;
    public int s_pageIndex = 1;
    public int s_pageCount = 0;
    public string session_id = "";

    /// <summary>
    /// Template binding runs at PreInit, ahead of Load. A failure is reported through
    /// WriteTemErrMsg with the exception message instead of propagating.
    /// </summary>
    protected void Page_PreInit(Object sender, EventArgs e)
    {
        try
        {
            Template.BindTemplateToPage(Page, "ShopList");
        }
        catch (Exception ex)
        {
            WriteTemErrMsg(ex.Message.ToString());
        }
    }





    protected void Page_Load(object sender, EventArgs e)
    {
       
        ShowCityArea();
        // BandPageParm must run before any binding, because GetCacheDataTable builds its search
        // from the m_ fields, s_pageSize and s_pageIndex that it sets.
        BandPageParm();
        if (!IsPostBack)
        {
            // The key is also kept in Session under melnenex_session_id.
            session_id = "shop_" + Session.SessionID + m_other + m_classid;
            Session["melnenex_session_id"] = session_id;
            // The first request always binds page 1 at 20 rows, whatever H_pageSize holds.
            BindCategoryDataTable(GetCacheDataTable(session_id + "CategoryTable"), 20, 1);
            BindCategoryPage();
        }
        // Called on postbacks too, so the numbered LinkButtons are recreated with the same IDs
        // before their Command events are dispatched.
        ShowPageNumber();
        ButtonIndex.Text = m_buttonIndex.ToString();
        ShopClassListLiteral.Text = ShowShopClassList();
    }

    /// <summary>
    /// Binds the whole table and lets GridView do the paging. PageIndex is zero-based, so page 3
    /// becomes index 2. The page count is also stored in H_PageCount, where ShowPageNumber reads
    /// it.
    /// </summary>
    protected void BindCategoryDataTable(DataTable SoucreDataTable, int PageSizes, int PageIndex)
    {
        if (PageIndex < 1) PageIndex = 1;
        GridView1.PageSize = PageSizes;
        GridView1.PageIndex = PageIndex - 1;
        GridView1.DataSource = SoucreDataTable;
        GridView1.DataBind();
        // Rounded up: 40 rows at 20 per page give 2 pages, 41 rows give 3.
        s_pageCount = (SoucreDataTable.Rows.Count + PageSizes - 1) / PageSizes;
        H_PageCount.Value = s_pageCount.ToString();
    }

    /// <summary>
    /// 将查询结果创建缓存
    /// </summary>
    /// <param name="CahceTableName">缓存名称</param>
    /// <param name="CacheTable">缓存内容</param>
    private void BuildCacheDataTable(string CahceTableName, DataTable CacheTable)
    {
        //缓存时间为1分钟
        Cache.Insert(CahceTableName, CacheTable, null, DateTime.Now.AddMinutes(1), System.TimeSpan.Zero);
    }

    /// <summary>
    /// 获取缓存数据
    /// </summary>
    /// <param name="CahceTableName"></param>
    /// <returns></returns>
    private DataTable GetCacheDataTable(string CahceTableName)
    {

        // A hit returns the cached instance itself. Any change a caller makes to it is seen by
        // later requests within the minute, which is why GetSortAndPlcaeSelectChanged works on a
        // copy.
        if (Cache[CahceTableName] != null)
        {
            DataTable CacheTable;
           
            CacheTable = (DataTable)Cache[CahceTableName];
         
            return CacheTable;
        }
        else
        {
            MelneNex.Web.Shop_Shop myshop = new MelneNex.Web.Shop_Shop();


            // On a miss, the search runs with the current class, place, sort and shop-type flags,
            // and the result is cached under the same name. The key holds neither place nor sort,
            // so those come from whichever request filled the entry, and the in-memory filter and
            // sort apply on top.
            DataTable table = myshop.SearchShopPerPage(s_pageSize, s_pageIndex, 0, "", "", int.Parse(m_classid), "", "", m_place, "", int.Parse(m_sorttype), m_commondshop, m_highshop, m_bandshop, "");
            BuildCacheDataTable(CahceTableName, table);
            return table;
        }
    }


    protected void BindCategoryPage()
    {
    }



    /// <summary>
    /// Commands come from the First, Pre, Next, Last and GoPage buttons and from the numbered links
    /// built in ShowPageNumber. The count is recomputed from the filtered table: 45 rows at 20 per
    /// page give 3, so Next stops at page 3.
    /// </summary>
    protected void PagerButton_Click(Object sender, CommandEventArgs e)
    {
        DataTable mydatatable = GetSortAndPlcaeSelectChanged();
        s_pageCount = (mydatatable.Rows.Count + s_pageSize - 1) / s_pageSize;
        switch (e.CommandName)
        {
            case "Pre":
                if (s_pageIndex > 1)
                {
                    s_pageIndex -= 1;
                }
                break;
            case "Next":
                if (s_pageIndex < s_pageCount)
                {
                    s_pageIndex += 1;
                }
                break;
            // On an empty table Last sets the index to 0, and BindCategoryDataTable then lifts it
            // to 1.
            case "Last":
                s_pageIndex = s_pageCount;
                break;
            case "First":
                s_pageIndex = 1;
                break;
            case "GoPage":
                // GoPage and numbered buttons take the page number as typed (text that is no number
                // keeps the page) or as the command name; BindCategoryDataTable lifts values below 1 to 1.
                s_pageIndex = MelneNex.Common.StaticFun.ToInt32(GoPageNum.Text, s_pageIndex);
                break;
            // Numbered links carry their page number as CommandName.
            default:
                s_pageIndex = Convert.ToInt32(e.CommandName);
                break;
        }
        // Stored in H_pageIndex because ShowPageNumber and the next postback read the index from
        // there, not from the field.
        H_pageIndex.Value = s_pageIndex.ToString();
        BindCategoryDataTable(mydatatable, s_pageSize, s_pageIndex);
        BindCategoryPage();
        ShowPageNumber();
    }


    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            Image myImage = (Image)e.Row.FindControl("ShopImage");
            // The image path is checked on disk through MapPath. A missing file is replaced by the
            // placeholder, which is also set as large_src.
            if (!System.IO.File.Exists(Server.MapPath(myImage.ImageUrl)))
            {
                myImage.ImageUrl = "/Shop/Images/show_nopic.gif";
                myImage.Attributes.Add("large_src", myImage.ImageUrl);
            }

            Literal L_value = (Literal)e.Row.FindControl("BandShop");
            // A BandShop value of 2 shows the badge image; any other value hides the literal.
            if (L_value.Text == "2")
            {
                L_value.Text = "<a href='#'><img src=\"/Shop/Images/shop_identify.gif\"/></a>";
            }
            else
                L_value.Visible = false;

            bool canshowQQ = false;
            bool canshowWW = false;

            // Both flags come from the shop configuration row, and only the string 1 enables each
            // contact icon.
            DataRow dr_systemConfig = base.shopconfig;

            if (dr_systemConfig["ShowQQ"].ToString() == "1")
                canshowQQ = true;
            if (dr_systemConfig["ShowWW"].ToString() == "1")
                canshowWW = true;

            Image QQimage = (Image)e.Row.FindControl("QQImage");
            // The bound ImageUrl holds a value, not an image; it is wrapped into an external
            // online-status image URL. An empty value or a disabled flag hides the icon.
            if (canshowQQ && QQimage.ImageUrl != "")
            {
                QQimage.ImageUrl = "http://wpa.qq.com/pa?p=1:" + QQimage.ImageUrl + ":4";
            }
            else
            {
                QQimage.Visible = false;
            }
            Image Taobaoimage = (Image)e.Row.FindControl("TaobaoImage");
            if (canshowWW && Taobaoimage.ImageUrl != "")
            {
                // Same pattern for TaobaoImage, with the bound value URL-encoded into the uid
                // parameter.
                Taobaoimage.ImageUrl = "http://amos1.taobao.com/online.ww?v=2&amp;uid=" + Server.UrlEncode(Taobaoimage.ImageUrl) + "&s=2";
            }
            else
            {
                Taobaoimage.Visible = false;
            }

        }
    }

  


    /// <summary>
    /// Handles the GridView's own pager. It uses the zero-based NewPageIndex directly and rebinds
    /// the filtered table without updating H_pageIndex.
    /// </summary>
    protected void GridView1_OnPageIndexChanging(Object sender, System.Web.UI.WebControls.GridViewPageEventArgs e)
    {
        DataTable dt = GetSortAndPlcaeSelectChanged();
        GridView1.PageIndex = e.NewPageIndex;
        GridView1.PageSize = s_pageSize;
        GridView1.DataSource = dt;
        GridView1.DataBind();

        BindCategoryPage();
    }


    protected void ChangePageSize(Object sender, CommandEventArgs e)
    {
        // Unknown command names leave H_pageSize unchanged. The size is then reread from the
        // field, the size images are updated and the list is rebound from page 1.
        switch (e.CommandName)
        {
            case "Page_20":
                H_pageSize.Value = "20";
                break;
            case "Page_40":
                H_pageSize.Value = "40";
                break;
            case "Page_80":
                H_pageSize.Value = "80";
                break;
        }
        s_pageSize = Convert.ToInt32(H_pageSize.Value);
        ChanagePageButton(s_pageSize);
        BindCategoryDataTable(GetSortAndPlcaeSelectChanged(), s_pageSize, 1);
        BindCategoryPage();
    }

    protected void ChanagePageButton(int PageSize)
    {
        // Marks the selected size image; any size other than 20, 40 or 80 changes nothing.
        switch (PageSize)
        {
            case 20:
                Page_20.ImageUrl = "../Images/page_20_select.gif";
                Page_40.ImageUrl = "../Images/page_40.gif";
                Page_80.ImageUrl = "../Images/page_80.gif";
                break;
            case 40:
                Page_20.ImageUrl = "../Images/page_20.gif";
                Page_40.ImageUrl = "../Images/page_40_select.gif";
                Page_80.ImageUrl = "../Images/page_80.gif";
                break;
            case 80:
                Page_20.ImageUrl = "../Images/page_20.gif";
                Page_40.ImageUrl = "../Images/page_40.gif";
                Page_80.ImageUrl = "../Images/page_80_select.gif";
                break;
        }
    }

    protected void SortAndPlaceSelectIndexChange(Object sender, EventArgs e)
    {
        // A new sort or place restarts at page 1, in both the hidden field and the binding, before
        // the pager is redrawn.
        H_pageIndex.Value = "1";
        BindCategoryDataTable(GetSortAndPlcaeSelectChanged(), s_pageSize, 1);
        BindCategoryPage();
        ShowPageNumber();
    }

    /// <summary>
    /// 取得排序和地点选择改变后的DataTable
    /// </summary>
    /// <returns></returns>
    protected DataTable GetSortAndPlcaeSelectChanged()
    {
        // Reads the drop-downs directly, so the result follows the selection posted in this
        // request.
        int TempSortType = Convert.ToInt32(Sort_Type.SelectedValue);

        string TempPlace = "";
        if (F_ProductPlace.SelectedValue != "-1")
            TempPlace = F_ProductPlace.SelectedValue;

        string TempOrder = "";
        // Sort value 10 orders by credit and 12 by product count; any other value falls back to
        // credit, all descending.
        switch (TempSortType)
        {

           
            case 10:
                TempOrder = "ShopCredit desc";
                break;
            case 12:
                TempOrder = "ShopProductNum desc";
                break;
            default:
                TempOrder = "ShopCredit desc";
                break;
        }




        // Written back to the hidden fields and m_place so later postbacks keep the same choice.
        H_productPlace.Value = TempPlace;
        H_sortType.Value = Sort_Type.SelectedValue;
        m_place = TempPlace;
        // The same key as Page_Load's: this visitor's list of this type and class.
        session_id = "shop_" + Session.SessionID + m_other + m_classid;
        string TempSessionName = session_id + "CategoryTable";
        DataTable CacheProductTable = GetCacheDataTable(TempSessionName);

        // Filtering and sorting work on a copy, so the cached table keeps every row for later
        // filters.
        DataTable TempProductTable = CacheProductTable.Copy();

        if (CacheProductTable != null)
        {
             
            if (TempPlace != "")
            {
                // Place matching is a substring test on ShopAddress. Doubling single quotes keeps
                // a value with an apostrophe a valid literal in DataTable filter syntax. The
                // matching rows are then imported into the cleared copy.
                DataRow[] TempRow = CacheProductTable.Select("(ShopAddress like '%" + TempPlace.Replace("'", "''") + "%')");
                TempProductTable.Clear();
                for (int i = 0; i < TempRow.Length; i++)
                {
                    TempProductTable.ImportRow(TempRow[i]);

                }
            }
            DataView myDataView = TempProductTable.DefaultView;
            myDataView.Sort = TempOrder;
            // ToTable returns a new table in sorted order, which the grid then pages.
            return myDataView.ToTable();
            
        }
        else
            return null;
    }

    //绑定传递进来的页面的参数

    private void BandPageParm()
    {
        // ParentID is accepted only when numeric, since it is later parsed with int.Parse;
        // otherwise class 0 stays.
        if (Request["ParentID"] != null && MelneNex.Common.Text.IsNumber (Request["ParentID"]))
        {
            m_classid = Request["ParentID"];

        }

        if (Request["othertype"] != null && Request["othertype"] != "")
            m_other = Request["othertype"];
        m_sorttype = Sort_Type.SelectedValue;


        if (F_ProductPlace.SelectedValue != "-1")

            m_place = F_ProductPlace.SelectedValue;


        // Both hidden fields must hold integers, because Convert.ToInt32 throws on anything else.
        s_pageSize = Convert.ToInt32(H_pageSize.Value);
        s_pageIndex = Convert.ToInt32(H_pageIndex.Value);

        


        if (string.IsNullOrEmpty(m_other)) H_OtherType.Value = m_other;
        if (string.IsNullOrEmpty(m_sorttype)) H_sortType.Value = m_sorttype;


        if (m_sorttype != "")
        {
            int istype=-1;
            try
            {
                // A value that fails to parse leaves istype at -1.
                istype = Convert.ToInt32(m_sorttype);
            }
            catch
            {
            }

            // The drop-down selection is written back only for -1 through 8 other than 0, so
            // values such as 10 or 12 are not reapplied here.
            if (istype >= -1 && istype <= 8 && istype != 0)

            {
                Sort_Type.SelectedValue = m_sorttype;
            }

        }
        else
        {
            // An empty sort type becomes -1.
            m_sorttype = "-1";
        }


        // band sets only the band flag and high only the high flag. Any other value, including a
        // missing one, sets all three flags.
        switch (Request["othertype"])
        {
            case "band":
                m_bandshop = "1";
                m_buttonIndex = "1";
                break;

            case "high":
                m_highshop = "1";
                m_buttonIndex = "2";
                break;

            default:
                m_commondshop = "1";
                m_bandshop = "1";
                m_highshop = "1";
                m_buttonIndex = "0";
                
                break;

            


        }





        // Each tab link keeps the current class and replaces only othertype, through
        // GetBindQuerryString.
        alllink.NavigateUrl = "ShopList.aspx?" + GetBindQuerryString("othertype", "all", true);
        bandshoplink.NavigateUrl = "ShopList.aspx?" + GetBindQuerryString("othertype", "band", true);
        highshoplink.NavigateUrl = "ShopList.aspx?" + GetBindQuerryString("othertype", "high", true);


        // State is written back to the hidden fields so the next postback starts from it.
        H_pageSize.Value = s_pageSize.ToString();
        H_OtherType.Value = m_other;
        H_productPlace.Value = m_place;
        H_sortType.Value = m_sorttype;
        H_parentid.Value = m_classid;
        H_pageIndex.Value = s_pageIndex.ToString();


        if (!string.IsNullOrEmpty(m_classid))
        {
            MelneNex.Web.Shop_Class myclass = new MelneNex.Web.Shop_Class();
            string classname = myclass.GetClassNameByClassID(int.Parse(m_classid));
        }
    }

    /// <summary>
    /// Returns only the othertype and ParentID pairs, with a leading ampersand. With m_classid 5,
    /// othertype and band give &amp;othertype=band&amp;ParentID=5, while Parentid replaces the
    /// class instead.
    /// </summary>
    protected string GetBindQuerryString(string RequestName, string sValue, bool PageIsFirst)
    {

        string requestclassid = m_classid;
        string requestother = m_other;
        string requestor = m_sorttype;
        string requestsize = s_pageSize.ToString();
        string requestindex = s_pageIndex.ToString();

        switch (RequestName)
        {
            case "othertype":
                requestother = sValue;
                break;
            case "Parentid":
                requestclassid = sValue;

                break;
        }


        
        if (PageIsFirst) requestindex = "1";
        string otherstr = "&othertype=" + requestother + "&ParentID=" + requestclassid; 
        return otherstr;
    }

    public void ShowPageNumber()
    {
        int ListCount = 7;
        int Begin = 0;
        int End = 0;
        bool ShowBegin = false;
        bool ShowEnd = false;
        // Pager state is read from H_pageIndex and H_PageCount, so handlers must update those
        // fields before calling this.
        s_pageIndex = Convert.ToInt32(H_pageIndex.Value);
        s_pageCount = Convert.ToInt32(H_PageCount.Value);

        CurrentPage.Text = s_pageIndex.ToString() + "/" + s_pageCount.ToString();
        LastPage.Text = s_pageCount.ToString();
        // The previous arrow uses its inactive image on page 1 and the next arrow on the last
        // page, where the index is also clamped to the count.
        if (s_pageIndex == 1)
        {
            Pre_Page.Text = "<img src='../Images/pre_page_0.gif' style='border:0;vertical-align:middle;height:18px'/>";
        }
        else
        {
            Pre_Page.Text = "<img src='../Images/pre_page_1.gif' style='border:0;vertical-align:middle;height:18px'/>";
        }
        if (s_pageIndex >= s_pageCount)
        {
            Next_Page.Text = "<img src='../Images/next_page_0.gif' style='border:0;vertical-align:middle;height:18px'/>";
            s_pageIndex = s_pageCount;
        }
      
          // With up to seven pages the links run from 2 to count-1; with 5 pages that is 2, 3 and
          // 4.
          if (s_pageCount <= ListCount)
          {
              Begin = 2;
              End = s_pageCount - 1;
          }
          else
          {
              // With more pages, a seven-wide window is placed around the current page. Near the
              // end, ht walks down while hBegin widens: 10 pages at page 9 give links 3 to 9.
              int middle = ListCount / 2;
              int hBegin = middle;
              if ((s_pageIndex + middle) > s_pageCount)
              {

                  for (int ht = middle; ht >= -hBegin; ht--)
                  {
                      if ((s_pageIndex + ht) < s_pageCount)
                      {
                          Begin = s_pageIndex - hBegin;
                          End = s_pageIndex + ht;
                          break;
                      }
                      else
                      {
                          End = s_pageCount - 1;
                          hBegin++;
                      }
                  }
              }
              else
              {
                  // Near the start, hBegin grows instead. With 10 pages, page 1 gives links 2 to 8
                  // and page 6 gives 3 to 9.
                  for (int ht = -middle; ht <= hBegin; ht++)
                  {
                      if ((s_pageIndex + ht) >= 2)
                      {
                          Begin = s_pageIndex + ht;
                          End = s_pageIndex + hBegin;
                          break;
                      }
                      else
                      {
                          Begin = 2;
                          hBegin++;
                      }
                  }
              }
          }
        


        NumberPageHolder.Controls.Clear();
        if (ShowBegin)
        {
            Literal TempLiteral = new Literal();
            TempLiteral.Text = "...&nbsp";
            NumberPageHolder.Controls.Add(TempLiteral);
        }
        // The current page is plain bold text. Every other page is a LinkButton with the fixed ID
        // page plus its number, wired to PagerButton_Click.
        for (int i = Begin; i <= End; i++)
        {
            if (i != s_pageIndex)
            {
                LinkButton TempLink = new LinkButton();
                TempLink.Command += new CommandEventHandler(PagerButton_Click);
                TempLink.Text = TempLink.CommandName = i.ToString();
                TempLink.ID = "page" + i.ToString();

                NumberPageHolder.Controls.Add(TempLink);
            }
            else
            {
                Literal TempLiteral = new Literal();
                TempLiteral.Text = "<b>" + i.ToString() + "</b>";
                NumberPageHolder.Controls.Add(TempLiteral);
            }
        }
        if (ShowEnd)
        {
            Literal TempLiteral = new Literal();
            TempLiteral.Text = "...";
            NumberPageHolder.Controls.Add(TempLiteral);
        }
        // Also refreshes the page-size images from s_pageSize.
        ChanagePageButton(s_pageSize);
    }

    public string ShowShopClassList()
    {
        // Builds one block per root class, with its name as the heading and a link to
        // ShopList.aspx filtered by its Classid. A null or empty table yields an empty string.
        string returnHtml = "";
        MelneNex.Web.Shop_Class myClass = new MelneNex.Web.Shop_Class();
        DataTable TopClassTable = myClass.GetRootClass();
        if (TopClassTable != null && TopClassTable.Rows.Count > 0)

        {
            for (int i = 0; i < TopClassTable.Rows.Count; i++)
            {
                returnHtml += "<div id=ShopsDigital class=ShopCateL0>" + Environment.NewLine;
                returnHtml += "  <div class=hackBox></div>" + Environment.NewLine;
                returnHtml += "     <h2>" + TopClassTable.Rows[i]["ClassName"].ToString() + "</h2>" + Environment.NewLine;
                returnHtml += "         <ul class=' CategoryListNormalLevel1'>" + Environment.NewLine;
                returnHtml += "             <li><a href='ShopList.aspx?ParentID=" + TopClassTable.Rows[i]["Classid"] + "'>" + TopClassTable.Rows[i]["ClassName"].ToString() + "</a></li>" + Environment.NewLine;

                returnHtml += "</ul></div>";

            }
        }

        return returnHtml;
    }
}
