/*
 * Builds a cached HTML list of articles whose query, layout and markup are set through string and
 * number properties. Page_Load passes the control ID, auto-update flag and cache time to the
 * Melnenex_ControlCache base before calling GetStr, then puts the result into ShopArticleLiteral.
 * GetStrFromControl queries Shop_Article.SearchArticle with the filters and turns each row into an
 * li in one of three layouts: text, img or imgtext. It can add extra fields, a hot or new icon,
 * highlighting and summaries. It changes m_num, m_styleName and m_summary as it runs, so after a
 * call those fields hold derived values rather than what was configured.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelneNex.Common;
using MelneNex.Web;

public partial class Shop_UserControls_ShowArticle : Melnenex_ControlCache
{
    #region 变量
   
    private int m_num = 10;
    private string m_showType = "text";
    private string m_showFlag = "none";
    private int m_titleLength = 0;
    private string m_styleName = "";
    private string m_classID = "-1";
    private string m_openType = "_self";
    private string m_showField = "";
    private int m_sortType = -1;
    private int m_rowNum = 1;
    private string m_othertype = "";
    private string m_fronticon="";
    private string m_moduleID = "-1";
    private string m_dateStart = "";
    private string m_dateEnd = "";
    private int m_linktype = -1;
    private string m_titleType = "short";
    private string m_autoUpdate = "false";
    private int m_updateCacheTime = 1;
    private bool m_summary = false;
    /// <summary>
    /// Raw Summary text in the form count|length, parsed again on each GetStrFromControl call.
    /// </summary>
    private string m_summaryset=string.Empty;
    #endregion

    #region 属性

    public string LabelName
    {
        get
        {
            return m_labelName;
        }
        set
        {
            m_labelName = value;
        }
    }

    public string Summary
    {
        set
        {
            //set的输入格式： 大小 = "开启摘要的条数|字数"
            //如：Summary="0|100 如：Summary="4|100
            m_summaryset = value;
        }
    }

    public string AutoUpdate
    {
        get
        {
            return m_autoUpdate;
        }
        set
        {
            m_autoUpdate = value;
        }
    }

    public int CacheTime
    {
        get
        {
            return m_updateCacheTime;
        }
        set
        {
            m_updateCacheTime = value;
        }
    }
    public int ShowNum
    {
        get
        {
            return m_num;
        }
        set
        {
            m_num = value;
        }
    }

    public string ShowUIType
    {
        get
        {
            return m_showType;
        }
        set
        {
            m_showType = value;
        }
    }

    public string ArticleDateStart
    {
        get
        {
            return m_dateStart;
        }
        set
        {
            m_dateStart = value;
        }
    }

    public string ArticleTitleType
    {
        get
        {
            return m_titleType;
        }
        set
        {
            m_titleType = value;
        }
    }
    public string ArticleDateEnd
    {
        get
        {
            return m_dateEnd;
        }
        set
        {
            m_dateEnd = value;
        }
    }
    public string ShowFlag
    {
        get
        {
            return m_showFlag;
        }
        set
        {
            m_showFlag = value;
        }
    }


    public int LinkType
    {
        get
        {
            return m_linktype;
        }
        set
        {
            m_linktype = value;
        }
    }

    public string StyleName
    {
        get
        {
            return m_styleName;
        }
        set
        {
            m_styleName = value;
        }
    }

    public string ArticleType
    {
        get
        {
            return m_moduleID;
        }
        set
        {
            m_moduleID = value;
        }
    }

    public string ClassID
    {
        get
        {
            return m_classID;
        }
        set
        {
            m_classID = value;
        }
    }

    public int RowNums
    {
        get
        {
            return m_rowNum;
        }
        set
        {
            m_rowNum = value;
        }
    }

    public int SortType
    {
        get
        {
            return m_sortType;
        }
        set
        {
            m_sortType = value;
        }
    }
    public string OpenType
    {
        get
        {
            return m_openType;
        }
        set
        {
            m_openType = value;
        }
    }

    public string OtherType
    {
        get
        {
            return m_othertype;
        }
        set
        {
            m_othertype = value;
        }
    }

    public int TitleLength {
        get {
            return m_titleLength;
        }
        set {
            m_titleLength = value;
        }
    }

    public string ShowField {
        get {
            return m_showField;
        }
        set {
            m_showField = value;
        }
   }

    public string FrontIcon
    {
        get
        {
            return m_fronticon;
        }
        set
        {
            m_fronticon = value;
        }
    }
    #endregion
    private string m_labelName;

    protected void Page_Load(object sender, EventArgs e)
    {

        // The base-class cache settings are assigned before GetStr is called, from whatever the
        // properties hold at load time.
        this.ControlID = this.ID;
        this.ControlAutoUpdate = m_autoUpdate;
        this.UpdateCacheTime = m_updateCacheTime;

        string returnvalue = this.GetStr();
        if (!string.IsNullOrEmpty(returnvalue))
        {
            if (returnvalue != "")
            {
                // CDATA open and close markers are removed wherever they occur in the returned
                // text.
                ShopArticleLiteral.Text = returnvalue.Replace("<![CDATA[", "").Replace("]]>", "");
            }
        }
    }

    /// <summary>
    /// 生成文章列表内容
    /// </summary>
    /// <returns>返回HTML片断</returns>
    public override string GetStrFromControl()
    {
       

        int intclassid = 0;
       
        // An empty ClassID skips the parse; the default -1 parses normally, and any other
        // non-numeric value makes Int32.Parse throw.
        if (m_classID!="")
         intclassid=Int32.Parse(m_classID);

        //摘要的条数和字数处理
        int sum = 0;
        int len = 300;
        // 4|100 gives sum 4 and len 100 and turns summaries on. A value without a pipe leaves sum
        // 0, len 300 and summaries off. If parsing fails partway, as with 4|x, sum is already 4
        // but summaries are turned off.
        if (m_summaryset != "" && m_summaryset.Contains("|"))
        {
            try
            {
                string[] exxstr = m_summaryset.Split('|');
                sum = Int32.Parse(exxstr[0]);
                len = Int32.Parse(exxstr[1]);
                m_summary = true;
            }
            catch
            {
                m_summary = false;
            }
        }

        Shop_Article myArticle = new Shop_Article();
        // The summary flag is parsed before this call because it is passed to the query as well as
        // used when rendering.
        System.Data.DataTable objTable = myArticle.SearchArticle(m_num, 0, m_moduleID, m_classID, m_dateStart, m_dateEnd, m_sortType, m_othertype, m_showType,"",m_linktype,m_summary);

        // When the query returns null or no rows, a fixed placeholder text is returned instead of
        // a list.
        if (objTable !=null && objTable.Rows.Count > 0)
        {
            // m_num is lowered to the row count so the loop below stays inside the table: ShowNum
            // 10 with 6 rows renders 6.
            if (objTable.Rows.Count < m_num)
            {
                m_num = objTable.Rows.Count;
            }
            string webodj = "/";
            if(m_styleName != ""  && m_styleName != null)
            {
                // The field is overwritten with the whole class attribute, so news becomes
                // class="news", which is then placed inside the ul tag.
                m_styleName = "class=\"" + m_styleName +"\"";
            }

            //<!--缓存时间：2016/8/18 17:33:57-->
            string realStr = "<!--缓存时间：" + DateTime.Now.ToString() + "-->" + "<ul " + m_styleName + ">" + Environment.NewLine;

            //处理图标显示
            string FlagCompo = "";
            // Only hot-icon and new-icon produce an image, and that same icon is appended to every
            // item.
            switch (m_showFlag)
            {
                case "hot-icon":
                    FlagCompo = "<img src=\"" + webodj + "Images/hot-icon.gif\" border=\"0\"/>";
                    break;
                case "new-icon":
                    FlagCompo = FlagCompo = "<img src=\"" + webodj + "Images/new-icon.gif\" border=\"0\"/>";
                    break;
                default:
                    break;
            }
            for (int i = 0; i < m_num; i++)
           {
                string spanstr = "";
                // ShowField is a pipe-separated list of column names, each rendered as a span with
                // class span_ plus the name. AddDate|Hits gives span_AddDate and span_Hits. A name
                // that is not a column of the result makes the row indexer throw.
                if(m_showField != "") 
                {
                    string[] strlist = m_showField.Split('|');
              
                   
               
                    foreach(string singstr in strlist )
                    {
                        spanstr += "<span class=\"span_"+ singstr + "\">"+ objTable.Rows[i][singstr].ToString() + "</span>";
                    }
                }


                //标题处理
                string articleTitle = "";
                if (m_titleType == "short")
                {
                    articleTitle = objTable.Rows[i]["ShortTitle"].ToString();
                }
                else
                {
                    articleTitle = objTable.Rows[i]["LongTitle"].ToString();
                }
                // Zero or less disables truncation. The cut happens before highlighting, so the
                // added span markup does not count toward the length: length 10 on a 16-character
                // title keeps 10 characters.
                if (m_titleLength > 0) {
                    if (articleTitle.Length > m_titleLength)
                    {
                        
                            articleTitle = articleTitle.Substring(0, m_titleLength);

                    }
                }

                //文章图
                string articleimg=  objTable.Rows[i]["UploadPicUrl"].ToString();
                if (articleimg == null || articleimg == ""){
                    articleimg = "/Images/nopicture.gif";
                }

                //链接地址
                string fristurl="#";
                // LinkType 1 links to the stored LinkUrl; any other value links to
                // ShowArticle.aspx under the site root.
                if (objTable.Rows[i]["LinkType"].ToString() =="1")
                    {
                        fristurl=objTable.Rows[i]["LinkUrl"].ToString();

                    }else
                    {
                        fristurl=webodj+"ShowArticle.aspx?id="+ objTable.Rows[i]["ArticleID"].ToString();
                    }

              

                //高亮
                if (objTable.Rows[i]["IsHighDisplay"].ToString() == "1")
                {
                    articleTitle= "<span style=\"color:red\">"+ articleTitle+"</span>";
                }

                //摘要
                string summarydata = string.Empty;
                // The link's title attribute always uses ShortTitle, even when LongTitle is the
                // one displayed.
                string fristtag = "<a href=\"" + fristurl + "\" target=\"" + m_openType + "\" title=\"" + objTable.Rows[i]["ShortTitle"].ToString() + "\">";

                //适用于内容管理系统
                if (m_summary && objTable.Rows[i]["summary"].ToString().Length >1 && i <= sum)
                {
                    string summarydata1 = objTable.Rows[i]["summary"].ToString();
                    if (summarydata1.Length > len)
                    {
                        summarydata1 = "&nbsp;&nbsp;" + summarydata1.Substring(0, len);
                    }
                    
                    summarydata = "<span class=\"summary_title\">" + fristtag + articleTitle + "</a></span><span class=\"summary_content\">" + summarydata1 + "...[" + fristtag + "全文</a>]</span>";
                }
                else {
                    summarydata = "<span class=\"span_title\">" + fristtag + articleTitle + "</a></span>";
                }
             

                //显示方式
                switch (m_showType.ToLower())
                {
                    case "text":
                        // With a front icon set and summaries on, rows after the summary range get
                        // the icon and a plain title instead of summarydata.
                        if (m_fronticon != "" && m_summary && i > sum)
                        {
                            realStr += "<li><img src=\"" + webodj + "Images/front_icon/" + m_fronticon + "\" />&nbsp;<span class=\"span_title\">" + fristtag + articleTitle + "</a></span>" + spanstr + FlagCompo + "</li>" + Environment.NewLine;
                        }
                        else
                        {
                            realStr += "<li>" + summarydata + spanstr + FlagCompo +  "</li>" + Environment.NewLine;
                        }
                        break;
                    case "img":
                        // The img layout shows just the linked picture with ShortTitle as its
                        // tooltip. A missing picture has already been replaced by
                        // /Images/nopicture.gif.
                        realStr += "<li>" + fristtag + "<img src=\"" + HttpUtility.HtmlAttributeEncode(articleimg) + "\" title=\"" + objTable.Rows[i]["ShortTitle"].ToString() + "\"/></a></li>"+ Environment.NewLine;
                        break;
                    case "imgtext":
                        // imgtext combines the linked picture with a paragraph holding the title,
                        // extra fields and icon.
                        realStr += "<li>" + fristtag + "<img src=\"" + HttpUtility.HtmlAttributeEncode(articleimg) + "\"title=\"" + objTable.Rows[i]["ShortTitle"].ToString()   + "\"/></a>" 
                            + "<p><span class=\"span_title\">" + fristtag + articleTitle + "</a></span>" + spanstr + FlagCompo + "</p></li>" + Environment.NewLine;
                        break;

                }


          }
            
            objTable.Dispose();
            realStr = realStr + "</ul>" + Environment.NewLine;
        
            return realStr;
        }
        else
            return "暂无文章";
    }
}
