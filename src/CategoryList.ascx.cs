/*
 * Builds an HTML category menu from every shop class row and shows it in the ShowCategoryList
 * control, using a cache-aware base class. Page_Load first sets the base class's cache settings,
 * then takes the markup from the base GetStr. The GetStrFromControl override builds that markup.
 * It reads all classes once and takes the Depth=0 rows as headings. For each heading it filters
 * the same table by ParentID to list the children. The built string is also stored in the ASP.NET
 * cache under m_ControlID.
 */
using System;
using System.Text;
using System.Data;
using MelneNex.Web;
/// <summary>
///类别清单
/// </summary>
public partial class UserControls_CategoryList : Melnenex_ControlCache
{
    #region 变量声明
    /// <summary>
    /// Prefix put before ProductList.aspx in every generated link, so it must end with a path
    /// separator or be empty.
    /// </summary>
    private string _shopPath = "";
    public string ShopPath
    {
        get { return _shopPath; }
        set { _shopPath = value; }
    }
    /// <summary>
    /// CSS class of the outer div that opens the category markup.
    /// </summary>
    private string _listStyleClassName = "";
    public string ListStyleClassName
    {
        get { return _listStyleClassName; }
        set { _listStyleClassName = value; }
    }
    private string _subListStyleClassName = "";
    public string SubListStyleClassName
    {
        get { return _subListStyleClassName; }
        set { _subListStyleClassName = value; }
    }
    
    
    private string m_ControlID = string.Empty;

    /// <summary>
    /// Together with colLimit, sets how many child links a heading may show: their product is the
    /// cap used in GetStrFromControl.
    /// </summary>
    private int rowLimit = 2;
    /// <summary>
    /// 每栏的行数
    /// </summary>
    public int RowLimit
    {
        get
        {
            return rowLimit;
        }
        set
        {
            rowLimit = value;
        }
    }

    private int colLimit = 5;
    /// <summary>
    /// 每行Toop10栏目的列数
    /// </summary>
    public int ColLimit
    {
        get
        {
            return colLimit;
        }
        set
        {
            colLimit = value;
        }
    }

    private bool showMore = true;
    /// <summary>
    /// 是否类如[更多]
    /// </summary>
    public bool ShowMore
    {
        get
        {
            return showMore;
        }
        set
        {
            showMore = value;
        }
    }

    private string _type = "";
    public string Type
    {
        get { return _type; }
        set { _type = value; }
    }
    #endregion
    protected void Page_Load(object sender, EventArgs e)
    {
        //缓存
        ControlID = this.ID;
        ControlAutoUpdate = "true";
        UpdateCacheTime = 5000;//缓存有效期

        string str = GetStr();
        if (!string.IsNullOrEmpty(str) && str != "")
        {
            // Removes the CDATA wrapper markers before the markup goes into the control; if the
            // string is empty, the control keeps its previous text.
            ShowCategoryList.Text = str.Replace("<![CDATA[", "").Replace("]]>", "");
        }
    }
    public override string GetStrFromControl()
    {
        StringBuilder sb=new StringBuilder();

        // The HTML comment records when the markup was built, so cached output can be told apart
        // from fresh output in the page source.
        sb.Append("<!--缓存时间：" + DateTime.Now.ToString() + "-->");

        MelneNex.Web.Shop_Class cls = new MelneNex.Web.Shop_Class();
        DataTable dt = cls.GetAllClass();

        if (dt != null && dt.Rows.Count > 0)
        {
            // Only top-level classes become headings, ordered by RootID and then OrderByID; child
            // rows are looked up from the same table further down.
            DataRow[] drs = dt.Select("Depth=0", " RootID, OrderByID,Depth asc");
            if (drs.Length > 0)
            {
                sb.Append("<div class='" + ListStyleClassName + "'>" + Environment.NewLine);

                int rowCount = drs.Length;
                // Splits the headings into two columns by closing the first div at the midpoint.
                // With 5 headings, middleRow is 2, so headings 0–1 go in the first div and 2–4 in
                // CategoryListContainerRight.
                int middleRow = rowCount / 2;
                for (int i = 0; i < drs.Length; i++)
                {
                    if (i == middleRow)
                    {
                        sb.Append("</div>" + Environment.NewLine);
                        sb.Append("<div class='CategoryListContainerRight'>" + Environment.NewLine);
                    }

                    sb.Append("<div class='CategoryListContainerLeft'>" + Environment.NewLine);

                    // The cast needs ClassID to be an int column; any other type throws
                    // InvalidCastException.
                    int parentID = (int)drs[i]["ClassID"];
                    sb.Append("<div class='CategoryListTitle'><a href='" + ShopPath + "ProductList.aspx?ClassID=" + parentID.ToString() + "'>" + drs[i]["ClassName"].ToString() + "</a></div>" + Environment.NewLine);

                    // Headings with an odd index get the "alt" list class, which alternates the
                    // list styling.
                    if (i % 2 != 0)
                        sb.Append("<ul class=\"alt\">" + Environment.NewLine);
                    else
                        sb.Append("<ul>" + Environment.NewLine);

                    DataRow[] brs = dt.Select("ParentID=" + parentID.ToString(), "OrderByID asc");
                    bool emptyLine = false;
                    bool moreLink = false;
                   
                    if (brs.Length > 0)
                    {
                        int limit = brs.Length;
                        // With the defaults, totalLimit is 2×5=10. With 12 children, 9 links plus
                        // a More link fill the 10 slots. With exactly 10, all 10 show and no More
                        // link is added. With 5 or fewer, a <br/> is added after the list.
                        int totalLimit = rowLimit * colLimit;
                        emptyLine = false;
                        if (limit > totalLimit)
                        {
                            limit = totalLimit - 1;
                            moreLink = true;
                        }
                        else if (limit == totalLimit)
                        {
                            moreLink = false;
                        }
                        else
                        {
                            if (limit <= totalLimit / 2)
                                emptyLine = true;//插入空白行
                        }
                        for (int j = 0; j < limit; j++)
                        {
                            string id = brs[j]["ClassID"].ToString();
                            sb.Append("<li><a href='" + ShopPath + "ProductList.aspx?ClassID=" + id + "'>" + brs[j]["ClassName"].ToString() + "</a></li>" + Environment.NewLine);
                        }

                        if (moreLink)
                        {
                            // The More link points to the parent class, so the full child list is
                            // reached through the parent's product list.
                            sb.Append("<li><a href=\"" + ShopPath + "ProductList.aspx?ClassID=" + parentID.ToString() + "\">" + MelneNex.Common.Language.Get("Common/More") + "...</a></li>" + Environment.NewLine);
                        }
                    }
                    sb.Append("</ul>" + Environment.NewLine);

                    if (emptyLine)
                    {
                        sb.Append("<br/>" + Environment.NewLine);
                    }

                    sb.Append("</div>" + Environment.NewLine);
                }

                sb.Append("</div>" + Environment.NewLine);
            }
        }
        else
        {
            // Shown only when the class table is null or empty. If rows exist but none has
            // Depth=0, the output is just the timestamp comment.
            sb.Append("<div style='text-align:center;height:30px;line-height:30px;width:100%'>" + MelneNex.Common.Language.Get("Common/NoCate") + "</div>" + Environment.NewLine);
        }
        // Absolute 30-minute expiry with no sliding window, because TimeSpan.Zero means reads do
        // not extend the entry.
        System.Web.HttpContext.Current.Cache.Insert(m_ControlID, sb.ToString(), null, DateTime.Now.AddMinutes(30), TimeSpan.Zero);
        return sb.ToString();
    }
}
