/*
 * Renders the shop's top-level category menu as nested div and ul markup, each top category
 * followed by a capped list of its direct children. Page_Load sets the inherited cache settings,
 * then puts the text returned by the base GetStr into the ShowCategoryList literal after stripping
 * CDATA markers. GetStrFromControl is the override that builds the markup: it reads all category
 * rows once through Shop_Class.GetAllClass, filters them in memory with DataTable.Select, and
 * stores the finished markup in the ASP.NET cache. RowLimit and ColLimit together set how many
 * child links each category may show.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.Shop;
using System.Data;

public partial class CategoryList : Melnenex_ControlCache
{

    /// <summary>
    /// Concatenated directly in front of ProductList.aspx in every link, so a non-empty value needs
    /// its own trailing slash.
    /// </summary>
    private string _shopPath = "";
    public string ShopPath
    {
        get
        {
            return _shopPath;
        }
        set
        {
            _shopPath = value;
        }
    }

    /// <summary>
    /// CSS class of the outer container, which holds the first half of the top-level categories.
    /// </summary>
    private string _listStyleClassName = "";

    public string ListStyleClassName
    {
        get
        {
            return _listStyleClassName;
        }
        set
        {
            _listStyleClassName = value;
        }
    }

    private string _subListStyleClassName = "";

    public string SubListStyleClassName
    {
        get
        {
            return _subListStyleClassName;
        }
        set
        {
            _subListStyleClassName = value;
        }
    }

    string m_ControlID = string.Empty;
    #region 最新标签属性
    /// <summary>
    /// 最新标签行数（大于1则为最新标签）
    /// </summary>
    private int rowLimit = 2;

    /// <summary>
    /// Multiplied by ColLimit to give the per-category cap on child links; with the defaults 2 and
    /// 5 the cap is 10.
    /// </summary>
    public int RowLimit
    {
        get { return rowLimit; }
        set { rowLimit = value; }
    }

    /// <summary>
    /// 最新标签每行显示的条数
    /// </summary>
    private int colLimit = 5;

    public int ColLimit
    {
        get { return colLimit; }
        set { colLimit = value; }
    }
    /// <summary>
    /// 最新标签是否显示更多
    /// </summary>
    private bool showMore = true;
    public bool ShowMore
    {
        get { return showMore; }
        set { showMore = value; }
    }
    /// <summary>
    /// 最新标签为空时需要处理的
    /// </summary>
    public string Type { get; set; }

    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        // These inherited settings are assigned here, before GetStr is called, and nowhere else in
        // this control.
        this.ControlID = this.ID;
        this.ControlAutoUpdate = "true";
        this.UpdateCacheTime = 5000;
      

        string hostTxt = GetStr(); //获取缓存txt文件 
        // When GetStr returns nothing, the literal keeps whatever text it already had.
        if (!string.IsNullOrEmpty(hostTxt) && hostTxt != "")
        {
            ShowCategoryList.Text = hostTxt.Replace("<![CDATA[", "").Replace("]]>", "");
        }


    }


    public override string GetStrFromControl()
    {
        System.Text.StringBuilder result = new System.Text.StringBuilder();
        // The timestamp comment goes first, so it is still output when no top-level category
        // matches and the rest of the markup is empty.
        result.Append("<!--缓存时间：" + DateTime.Now.ToString() + "-->");
        Shop_Class sc = new Shop_Class();
        DataTable dt = sc.GetAllClass();
        if (dt != null && dt.Rows.Count > 0)
        {
            // Only root categories flagged ShowOnTop=1 start a block, ordered by RootID then
            // OrderByID; their children are looked up from the same table further down.
            DataRow[] rows = dt.Select("Depth=0 and ShowOnTop=1", " RootID, OrderByID,Depth asc");
            if (rows.Length > 0)
            {
                result.Append("<div class='" + ListStyleClassName + "'>" + System.Environment.NewLine);

                int count = rows.Length;
                // Integer halving: with 5 top categories split is 2, so indexes 0 and 1 stay in
                // the outer container and indexes 2 to 4 go into the right container opened at i
                // == split.
                int split = count / 2;
                for (int i = 0; i < rows.Length; i++)
                {
                    if (i == split)
                    {
                        result.Append("</div>" + System.Environment.NewLine);
                        result.Append("<div class='CategoryListContainerRight'>" + System.Environment.NewLine);
                    }
                    result.Append("<div class='CategoryListContainerLeft'>" + System.Environment.NewLine);
                    int cid = (int)rows[i]["ClassID"];
                    result.Append("<div class='CategoryListTitle'><a href='" + ShopPath + "ProductList.aspx?ClassID=" + cid.ToString() + "'>" + HttpUtility.HtmlEncode(rows[i]["ClassName"].ToString()) + "</a></div>" + System.Environment.NewLine);
                    // Odd-indexed blocks get the alt list class, so list styles alternate from
                    // block to block.
                    if (i % 2 != 0)
                    {
                        result.Append("<ul class=\"alt\">" + System.Environment.NewLine);
                    }
                    else
                    {
                        result.Append("<ul>" + System.Environment.NewLine);
                    }

                    // Direct children only: rows whose ParentID equals this category's ClassID, in
                    // OrderByID order.
                    DataRow[] rows2 = dt.Select("ParentID=" + cid.ToString(), "OrderByID asc");
                    bool strline = false;
                    bool moreLink = false;
                    if (rows2.Length > 0)
                    {
                        int loopCount = rows2.Length;
                        // With the defaults maxCount is 10. Twelve children show 9 links plus the
                        // More link, which makes 10 items. Exactly 10 children show all 10 without
                        // More. Five or fewer children also set strline.
                        int maxCount = (int)(rowLimit * colLimit);
                        strline = false;
                        if (loopCount > maxCount)
                        {
                            loopCount = maxCount - 1;
                            // The More link is decided per category, so it applies only to the
                            // category that goes over the limit.
                            moreLink = true;
                        }
                        else if (loopCount == maxCount)
                        {
                            moreLink = false;
                        }
                        else
                        {
                            if (loopCount <= (int)(maxCount / 2))
                            {
                                strline = true;
                            }
                        }
                        for (int j = 0; j < loopCount; j++)
                        {
                            string subCid = rows2[j]["ClassID"].ToString();
                            result.Append("<li><a href='" + ShopPath + "ProductList.aspx?ClassID=" + subCid + "'>" + HttpUtility.HtmlEncode(rows2[j]["ClassName"].ToString()) + "</a></li>" + System.Environment.NewLine);

                        }
                        if (moreLink)
                        {
                            // The More link points at the parent category's own product list, not
                            // at a child.
                            result.Append("<li><a href=\"" + ShopPath + "ProductList.aspx?ClassID=" + cid.ToString() + "\">" + Language.Get("Common/More") + "...</a></li>" + System.Environment.NewLine);
                        }
                    }
                    result.Append("</ul>" + System.Environment.NewLine);
                    //如果子菜单很少，加个空行以便中间的线能够显示
                    if (strline)
                    {
                        result.Append("<br/>" + System.Environment.NewLine);
                    }
                    result.Append("</div>" + System.Environment.NewLine);
                }
                result.Append("</div>" + System.Environment.NewLine);
            }
        }
        else
        {
            // Reached only when the class table itself is null or empty, not when rows exist but
            // none of them is top-level.
            result.Append("<div style='text-align:center;height:30px;line-height:30px;width:100%'>" + Language.Get("Common/NoCate") + "</div>" + System.Environment.NewLine);
        }
        // Absolute expiry 30 minutes from now with no sliding window, keyed by the m_ControlID
        // field.
        System.Web.HttpContext.Current.Cache.Insert(m_ControlID, result.ToString(), null, System.DateTime.Now.AddMinutes(30), System.TimeSpan.Zero);
        return result.ToString();
    }

    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            // The new keyword hides the inherited Profile with a typed DefaultProfile view of the
            // request's profile; ApplicationInstance below does the same for the application
            // object.
            return (System.Web.Profile.DefaultProfile)base.Context.Profile;
        }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)base.Context.ApplicationInstance;
        }

    }

}
