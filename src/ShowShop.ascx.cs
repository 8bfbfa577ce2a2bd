/*
 * Renders a list of shops as an HTML string for a caching base class. Page_Load passes the
 * control's ID, auto-update flag and cache time to the base. It then gets the markup from GetStr
 * and writes it to the literal after removing CDATA markers. GetStrFromControl is the override
 * that builds that markup from a shop search. The public properties set the search filters (class,
 * product, place, sort, shop kinds) and the rendering (count, layout, flag icon, extra fields,
 * title length, link target).
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Web;
using MelneNex.Common;
using MelneNex.Data;

public partial class Shop_UserControls_ShowShop : Melnenex_ControlCache
{
    /// <summary>
    /// The most shops to render. GetStrFromControl lowers it to the number of rows actually
    /// returned.
    /// </summary>
    private int m_num = 10;
    /// <summary>
    /// The layout for each item: "text", "img" or "imgtext". Any other value produces an empty
    /// list.
    /// </summary>
    private string m_showType = "text";
    private string m_showFlag = "none";
    /// <summary>
    /// A value of 0 or less leaves shop names uncut.
    /// </summary>
    private int m_titleLength = 0;
    private string m_styleName = "";

    private string m_place = "";
    private string m_Product = "";
    private string m_classID = "";
    private string m_openType = "_self";

    /// <summary>
    /// Pipe-separated column names, each rendered as an extra span after the title.
    /// </summary>
    private string m_showField = "";
    private string m_labelName = null;
    protected Literal ShowShopLiteral;
    private int m_sortType = -1;
    private string m_commonshop = "";
    private string m_seniorshop = "0";
    private string m_bandshop = "0";
    private int m_rowNum = 1;
    private string m_othertype = "";
    string m_fronticon = "";
    string m_autoUpdate = "false";
    int m_updateCacheTime = 1;

    public string LabelName
    {
        get { return m_labelName; }
        set { m_labelName = value; }
    }

    public string AutoUpdate
    {
        get { return m_autoUpdate; }
        set { m_autoUpdate = value; }
    }

    public int CacheTime
    {
        get { return m_updateCacheTime; }
        set { m_updateCacheTime = value; }
    }

    ///<summary>
    /// show records count
    ///</summary>
    public int ShowNum
    {
        set
        {
            m_num = value;
        }
        get
        {
            return m_num;
        }
    }
    ///<summary>
    /// show type (text|img|imgtext)
    ///</summary>
    public string ShowUIType
    {
        set
        {
            m_showType = value;
        }
        get
        {
            return m_showType;
        }
    }
    ///<summary>
    /// 推荐开关 (hot-icon|new-icon|none)
    ///</summary>
    public string ShowFlag
    {
        set { m_showFlag = value; }
        get { return m_showFlag; }
    }

    public string CommondShop
    {
        set { m_commonshop = value; }
        get { return m_commonshop; }
    }
    public string SeniorShop
    {
        set { m_seniorshop = value; }
        get { return m_seniorshop; }
    }
    public string BandShop
    {
        set { m_bandshop = value; }
        get { return m_bandshop; }
    }

    public DateTime RegDate
    {
        set { m_regdate = value; }
        get { return m_regdate; }
    }

    private DateTime m_regdate;
    ///<summary>
    /// 样式名称
    ///</summary>
    public string StyleName
    {
        set { m_styleName = value; }
        get { return m_styleName; }
    }
    ///<summary>
    /// 取得查询产品关键词
    ///</summary>
    public string Product
    {
        set { m_Product = value; }
        get { return m_Product; }
    }
    ///<summary>
    /// 取得查询产品产地关键词
    ///</summary>
    public string ProductPlace
    {
        set { m_place = value; }
        get { return m_place; }
    }
    ///<summary>
    /// 取得查询分类ID
    ///</summary>
    public string ClassID
    {
        set { m_classID = value; }
        get { return m_classID; }
    }
    /// <summary>
    /// 设置列数
    /// </summary>
    public int RowNums
    {
        get { return m_rowNum; }
        set { m_rowNum = value; }
    }
    /// <summary>
    /// 设置排序方式
    /// </summary>
    public int SortType
    {
        set { m_sortType = value; }
        get { return m_sortType; }
    }
    public string OpenType
    {
        set { m_openType = value; }
        get { return m_openType; }
    }
    public string OtherType
    {
        set { m_othertype = value; }
        get { return m_othertype; }
    }
    public int TitleLength
    {
        set { m_titleLength = value; }
        get { return m_titleLength; }
    }

    public string ShowField
    {
        set { m_showField = value; }
        get { return m_showField; }
    }

    public string FrontIcon
    {
        set { m_fronticon = value; }
        get { return m_fronticon; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Passes the cache settings to the base class before GetStr is called, so they are in
        // place for that call.
        this.ControlID = this.ID;
        this.ControlAutoUpdate = m_autoUpdate;
        this.UpdateCacheTime = m_updateCacheTime;

        string str = this.GetStr();
        if (!string.IsNullOrEmpty(str) && str != "")
        {
            // Removes the CDATA markers, so "<![CDATA[<ul>…</ul>]]>" is written as "<ul>…</ul>".
            ShowShopLiteral.Text = (str.Replace("<![CDATA[", "")).Replace("]]>", "");
        }
 
    }

    public override string GetStrFromControl()
    {
        // An empty ClassID means 0. Any other value must be an integer, or int.Parse throws.
        int classid = 0;
        if (m_classID != "")
            classid = int.Parse(m_classID);
        Conn conn = new Conn();
        MelneNex.Web.Shop_Shop sp = new Shop_Shop(conn);
        // Passes the configured count, class, product, place, sort and shop-kind filters. The
        // other arguments are fixed.
        DataTable dt = sp.SearchShopPerPage(m_num, 1, 0, "", "", classid, "", m_Product, m_place, "", m_sortType, m_commonshop, m_seniorshop, m_bandshop, m_othertype);//取得排序
        if (dt != null && dt.Rows.Count > 0)
        {
            // Keeps the loop within the rows returned: ShowNum 10 with 6 rows renders 6. The field
            // keeps the lowered value afterwards.
            if (dt.Rows.Count < m_num)
            {
                m_num = dt.Rows.Count;
            }
            string base_dir = "";
            if (m_styleName != "" && m_styleName != null)
            {
                // The field is replaced with the whole attribute text, so "shoplist" becomes
                // class="shoplist".
                m_styleName = "class=\"" + m_styleName + "\"";
            }
            // The list opens with an HTML comment holding the build time, which shows when the
            // cached markup was produced.
            string strOut = "<!--缓存时间："+DateTime.Now.ToString()+"--><ul " + m_styleName + ">" + Environment.NewLine;
            string flag = "";
            // A flag value other than the two known icons leaves flag empty.
            if (m_showFlag != "none")
            {
                switch (m_showFlag)
                {
                    case "hot-icon":
                        flag = "<img src=\"" + base_dir + "Store/Images/hot-icon.gif\" border=\"0\"/>";
                        break;
                    case "new-icon":
                        flag = "<img src=\"" + base_dir + "Store/Images/new-icon.gif\" border=\"0\"/>";
                        break;
                }
            }
            for (int i = 0; i < m_num; i++)
            {
                string extendfield = "";
                if (m_showField != "")
                {
                    // For example, "ShopRegDate|SalerCrediet|Phone" adds a date span, a
                    // star-script span and a span with the raw Phone value. Each name must be a
                    // column in the result, or the row lookup throws.
                    string[] arrField = m_showField.Split('|');
                    foreach (string fld in arrField)
                    {
                        switch (fld)
                        {
                            case "ShopRegDate":
                                // The cast requires the column to hold a DateTime, and the value
                                // is shown as a short date.
                                DateTime regdate = (DateTime)dt.Rows[i][fld];
                                extendfield += "<span class=\"span_" + fld + "\">" + regdate.ToShortDateString() + "</span>";
                                break;
                            case "SalerCrediet":
                                // The script calls displayStar only if the page defines it,
                                // passing the credit value.
                                extendfield += "<span class=\"span_" + fld + "\"><script type=\"text/javascript\">if(typeof(displayStar)!=\"undefined\")displayStar(" + dt.Rows[i][fld].ToString() + ")</script></span>";
                                break;
                            default:
                                extendfield += "<span class=\"span_" + fld + "\">" + dt.Rows[i][fld].ToString() + "</span>";
                                break;

                        }
                    }
                }

                string showName = dt.Rows[i]["ShopName"].ToString();

                // TitleLength 4 cuts "ABCDEFG" to "ABCD". The title attributes still get the full
                // name.
                if (m_titleLength > 0)
                {
                    if (showName.Length > m_titleLength)
                    {
                        showName = showName.Substring(0, m_titleLength);
                    }
                }

                string imgUrl =dt.Rows[i]["ShopImageUrl"].ToString();
                // An empty path falls back to the placeholder image. Otherwise every "../" is
                // removed, so "../upload/a.jpg" becomes "upload/a.jpg".
                if (imgUrl == null || imgUrl == "")
                {
                    imgUrl = "/Images/nopicture.gif";
                }
                else if (imgUrl.Contains("../"))
                {
                    imgUrl = imgUrl.Replace("../","");
                }

                // The opening anchor to the shop's page is shared by all layouts, and each layout
                // closes it.
                string strT = "<a href=\"" + base_dir + "Store/ShopIndex.aspx?ShopID=" + dt.Rows[i]["ShopID"].ToString() + "\" target=\"" + m_openType + "\" title=\"" + dt.Rows[i]["ShopName"].ToString() + "\">";
                
                
                // "text" gives a title link with an optional front icon. "img" gives only an image
                // link, without extra fields or flag. "imgtext" gives an image link followed by a
                // title paragraph, which reuses the same anchor.
                switch (m_showType)
                {
                    case "text":
                        if (m_fronticon != "")
                        {
                            strOut += "<li><img src=\"" + base_dir + "Images/front_icon/" + m_fronticon + "\" />&nbsp;<span class=\"span_title\">" + strT + showName + "</a></span>" + extendfield + flag + "</li>" + Environment.NewLine;
                        }
                        else
                        {
                            strOut += "<li><span class=\"span_title\">" + strT + showName + "</a></span>" + extendfield + flag + "</li>" + Environment.NewLine;
                        }
                        break;
                    case "img":
                        strOut += "<li>" + strT + "<img src=\"" + base_dir + imgUrl + "\" title=\"" + dt.Rows[i]["ShopName"].ToString() + "\"/></a></li>" + Environment.NewLine;
                        break;
                    case "imgtext":

                        strOut += "<li>" +strT +  "<img src=\"" + base_dir + imgUrl + "\"title=\"" + dt.Rows[i]["ShopName"].ToString() + "\"/></a><p><span class=\"span_title\">"+strT + showName + "</a></span>" + extendfield + flag + "</p></li>" + Environment.NewLine;
                        break;
                }
            }
            strOut += "</ul>" + Environment.NewLine;
            return strOut;
        }
        // Fallback text returned when the search gives null or no rows.
        return "暂无店铺";
    }
}
