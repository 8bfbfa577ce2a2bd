/*
 * Builds an HTML product list from Shop_Product.SearchProductList, filtered by the public
 * properties and shown as text lines, images or image-plus-text items. Page_Load copies the
 * AutoUpdate and CacheTime settings into the inherited cache fields, then puts the text returned
 * by the base GetStr into ShowProductLiteral after stripping CDATA markers. Every property must
 * therefore be set before Page_Load runs. GetStrFromControl is the override that runs the search,
 * formats the optional per-row fields named in ShowField and assembles the list markup. For
 * team-buy products it runs one more query per row to pick the tier price.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using MelneNex.Web;
using MelneNex.Common;

using MelneNex.Web.Shop;

public partial class Shop_UserControls_ShowProduct : Melnenex_ControlCache
{
    //产品数量
    int m_num = 10;
    //显示类型
    string m_showType = "text";
    //其它标志
    string m_showFlag = "none";
    //标题字节数
    int m_titleLength = 0;
    //风格名
    string m_styleName = "";
    //产品产地筛选
    string m_place = "";
    //类别
    string m_classID = "";
    //打开类别
    string m_openType = "_self";
    //显示区域
    string m_showField = "";

    //排序方式
    int m_sortType = -1;
    /// <summary>
    /// These flags, like the secondhand, price-range, other-type and ID-list fields below, are
    /// handed to SearchProductList as strings without any change.
    /// </summary>
    string m_standPrice = "0";
    string m_auction = "0";
    string m_team = "0";
    string m_promote = "0";
    string m_isnew = "1";

    //二手市场添加参数设置 string.Empty
    string m_secondhand = "0";
    string m_startprice = "";
    string m_endprice = "";
    string m_othertype = "all";

    //多行显示产品
    int m_rowNum = 1;
    //前置icon
    string m_fronticon = "";

    //是否自动更新
    string m_autoUpdate = "false";
    /// <summary>
    /// Handed to the base UpdateCacheTime in Page_Load; the CacheTime property sets it.
    /// </summary>
    int m_updateCacheTime = 1;

    //产品图片类型（大图/小图）
    string m_imgType = "ProductSmallImageUrl";

    //标签名称、关键字[20130926添加]
    string m_labelName = string.Empty;
    /// <summary>
    /// Keyword passed to the search next to the class filter.
    /// </summary>
    string m_keyValue = "";
    string m_productIDArray = "";

    /// <summary>
    /// Prefix placed before every image URL in the img and imgtext layouts, including the
    /// placeholder URL used when a product has no image.
    /// </summary>
    string m_ImgUrl = "";
    public string ProductIDArray
    {
        get
        {
            return m_productIDArray;
        }
        set
        {
            m_productIDArray = value;
        }
    }

    public string KeyValue
    {
        get
        {
            return m_keyValue;
        }
        set
        {
            m_keyValue = value;
        }
    }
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
    /// <summary>
    /// 产品图片类型（大图/小图）
    /// </summary>
    public string ProductImgType
    {
        set
        {
            m_imgType = value;
        }
        get
        {
            return m_imgType;
        }
    }

    /// <summary>
    /// GetStrFromControl compares this with the exact string "true" to decide on the timestamp
    /// comment; Page_Load also passes it to the base ControlAutoUpdate.
    /// </summary>
    public string AutoUpdate
    {
        set
        {
            m_autoUpdate = value;
        }
        get
        {
            return m_autoUpdate;
        }
    }
    /// <summary>
    /// 缓存时间
    /// </summary>
    public int CacheTime
    {
        set
        {
            m_updateCacheTime = value;
        }
        get
        {
            return m_updateCacheTime;
        }
    }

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

    /// <summary>
    /// Accepts "text", "img" or "imgtext"; any other value adds no items, so the result is an empty
    /// ul.
    /// </summary>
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
    /// <summary>
    /// 产品类型
    /// </summary>
    public string ProductType
    {
        set
        {
            m_productType = value;
        }
        get
        {
            return m_productType;
        }
    }

    /// <summary>
    /// 新品/热卖设置
    /// </summary>
    public string ShowFlag
    {
        set
        {
            m_showFlag = value;
        }
        get
        {
            return m_showFlag;
        }
    }
    /// <summary>
    /// 市场价/热卖产品
    /// </summary>
    public string StandPrice
    {
        set
        {
            m_standPrice = value;
        }
        get
        {
            return m_standPrice;
        }
    }
    /// <summary>
    /// 竞拍/特价产品
    /// </summary>
    public string Auction
    {
        set
        {
            m_auction = value;
        }
        get
        {
            return m_auction;
        }
    }
    /// <summary>
    /// 团购产品
    /// </summary>
    public string TeamBuy
    {
        set
        {
            m_team = value;
        }
        get
        {
            return m_team;
        }
    }
    /// <summary>
    /// 促销产品
    /// </summary>
    public string PromoteBuy
    {
        set
        {
            m_promote = value;
        }
        get
        {
            return m_promote;
        }
    }

    public string StyleName
    {
        set
        {
            m_styleName = value;
        }
        get
        {
            return m_styleName;
        }
    }
    /// <summary>
    /// 产地筛选
    /// </summary>
    public string ProductPlace
    {
        set
        {
            m_place = value;
        }
        get
        {
            return m_place;
        }
    }
    /// <summary>
    /// 产品类别
    /// </summary>
    public string ClassID
    {
        set
        {
            m_classID = value;
        }
        get
        {
            return m_classID;
        }
    }

    /// <summary>
    /// 行数
    /// </summary>
    public int RowNums
    {
        set
        {
            m_rowNum = value;
        }
        get
        {
            return m_rowNum;
        }
    }

    //排序方式
    public int SortType
    {
        get { return m_sortType; }
        set { m_sortType = value; }
    }

    /// <summary>
    /// 链接打开方式
    /// </summary>
    public string OpenType
    {
        set
        {
            m_openType = value;
        }
        get
        {
            return m_openType;
        }
    }
    /// <summary>
    /// 是否新品
    /// </summary>
    public string IsNew
    {
        get { return m_isnew; }
        set { m_isnew = value; }
    }

    // <summary>
    /// 是否二手产品
    /// </summary>
    public string SecondHand
    {
        get { return m_secondhand; }
        set { m_secondhand = value; }
    }
    // <summary>
    /// 开始价格
    /// </summary>
    public string StartPrice
    {
        get { return m_startprice; }
        set { m_startprice = value; }
    }
    // <summary>
    /// 结束价格
    /// </summary>
    public string EndPrice
    {
        get { return m_endprice; }
        set { m_endprice = value; }
    }
    // <summary>
    /// 其他类型
    /// </summary>
    public string OtherType
    {
        get { return m_othertype; }
        set { m_othertype = value; }
    }

    /// <summary>
    /// 标题长度
    /// </summary>
    public int TitleLength
    {
        get
        {
            return m_titleLength;
        }
        set
        {
            m_titleLength = value;
        }
    }

    /// <summary>
    /// 显示区域
    /// </summary>
    public string ShowField
    {
        get
        {
            return m_showField;
        }
        set
        {
            m_showField = value;
        }
    }
    /// <summary>
    /// 产品前置icon
    /// </summary>
    public string FrontIcon
    {
        set
        {
            m_fronticon = value;
        }
        get
        {
            return m_fronticon;
        }
    }

    public string ImgUrl
    {
        set
        {
            m_ImgUrl = value;
        }
        get
        {
            return m_ImgUrl;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        this.ControlID = this.ID;
        // Copied here and not in the setters, so AutoUpdate and CacheTime take effect only if they
        // are set before Page_Load.
        this.ControlAutoUpdate = m_autoUpdate;
        this.UpdateCacheTime = m_updateCacheTime;

     

        string hostTxt = GetStr(); //获取缓存txt文件 
        // When GetStr returns nothing, the literal keeps whatever text it already had.
        if (!string.IsNullOrEmpty(hostTxt)&&hostTxt!="")
        {
             ShowProductLiteral.Text = hostTxt.Replace("<![CDATA[", "").Replace("]]>","");
        } 


    }

    private string m_productType;
    public override string GetStrFromControl()
    {
        string moneryTag = Language.Get("Common/MoneryTag");
        string moneryUnits = Language.Get("Common/MoneryUnits");
        Shop_Product m_Product = new Shop_Product();
        // A single search applies every filter; the returned table is disposed after the loop.
        DataTable dt = m_Product.SearchProductList(m_num, 1, 0, "", m_keyValue, m_classID, m_sortType, m_place, m_standPrice, m_auction,
                m_team, m_promote, m_isnew, m_secondhand, m_startprice, m_endprice, m_othertype, m_productIDArray);
        if (dt != null && dt.Rows.Count > 0)
        {
            // Clamps the loop count to the rows actually returned: ShowNum 10 with 4 matches loops
            // 4 times.
            if (dt.Rows.Count < m_num)
            {
                m_num = dt.Rows.Count;
            }

            // InstallDir prefixes every link and image path, so it needs a trailing slash.
            string installDir = AppSetings.Get("InstallDir");
            string result = "<ul class=\"" + m_styleName + "\">" + System.Environment.NewLine;
            string flagDisplay = "";

            if (m_autoUpdate == "true")
            {
                // The timestamp is placed in front of the opening ul, and only when AutoUpdate is
                // exactly "true".
                result = "<!--缓存时间：" + DateTime.Now.ToString() + "-->" + System.Environment.NewLine + result;
            }

            // hot-icon or new-icon adds the same image after every item in the text and imgtext
            // layouts; any other flag adds nothing.
            switch (m_showFlag)
            {
                case "hot-icon":
                    flagDisplay = "<img src=\"" + installDir + "Images/hot-icon.gif\" border=\"0\"/>";
                    break;
                case "new-icon":
                    flagDisplay = "<img src=\"" + installDir + "Images/new-icon.gif\" border=\"0\"/>";
                    break;
            }


            // Turns the ProductImgType setting into a column name: "big" selects ProductImageUrl
            // and anything else selects ProductSmallImageUrl. From here on the field holds that
            // column name.
            if (m_imgType != "big")
            {
                m_imgType = "ProductSmallImageUrl";
            }
            else
            {
                m_imgType = "ProductImageUrl";
            }
            for (int i = 0; i < m_num; i++)
            {
                string proFieldDisplay = ""; //产品内容
                if (m_showField != "")
                {
                    // ShowField is a pipe-delimited list of column names such as
                    // "ProductPrice|LeftTime"; each name adds a span with the class span_ plus
                    // that name, in list order.
                    foreach (string fd in m_showField.Split('|'))
                    {
                        switch (fd)
                        {
                            case "LeftTime":
                                string limitTime = "";
                                // LeftTime holds seconds. Above one day only whole days show, so
                                // 90061 gives 1天. Otherwise hours, minutes and seconds show: 3725
                                // gives 1时2分5秒, and exactly 86400 gives 24时0分0秒.
                                int cha = (int)dt.Rows[i][fd];
                                int tian = 0;
                                if (cha > 24 * 3600)
                                {
                                    tian = cha / (24 * 3600);
                                    limitTime = (tian).ToString()+"天";
                                }
                                else
                                {
                                    int shi, fen, miao;
                                    shi = cha / 3600;
                                    fen = cha % 3600 / 60; //求整小时剩下的秒数在除以60得到整分钟
                                    miao = cha % 60; //求整分钟剩下的秒数
                                    limitTime = shi.ToString() + "时" + fen.ToString() + "分" + miao.ToString() + "秒";
                                }
                                proFieldDisplay += "<span class=\"span_" + fd + "\">" + limitTime + "</span>";
                                break;
                            case "ProductPrice":
                               
                                // ProductType 3 reloads the product row and shows the tier price
                                // chosen by TeamNum: TeamNum 2 shows TeamPrice2, and a TeamNum
                                // outside 1 to 5 adds no price span. This branch expects the
                                // reload to return a row. Every other type shows the search row's
                                // ProductPrice.
                                if ((int.Parse(dt.Rows[i]["ProductType"].ToString())) == 3) { 
                                    Conn conn = new Conn();
                                string strSql = "select * from HLShop_Product where ProductID=" + (int.Parse(dt.Rows[i]["ProductID"].ToString()));
                                DataTable dtTT = conn.GetDataTable(strSql);
                                switch (int.Parse(dtTT.Rows[0]["TeamNum"].ToString()))
                                {
                                    case 1:
                                        proFieldDisplay += "<span class=\"span_" + fd + "\">" + moneryTag + dtTT.Rows[0]["TeamPrice1"].ToString() + moneryUnits + "</span>";
                                        break;
                                    case 2:
                                        proFieldDisplay += "<span class=\"span_" + fd + "\">" + moneryTag + dtTT.Rows[0]["TeamPrice2"].ToString() + moneryUnits + "</span>";
                                        break;
                                    case 3:
                                        proFieldDisplay += "<span class=\"span_" + fd + "\">" + moneryTag + dtTT.Rows[0]["TeamPrice3"].ToString() + moneryUnits + "</span>";
                                        break;
                                    case 4:
                                        proFieldDisplay += "<span class=\"span_" + fd + "\">" + moneryTag + dtTT.Rows[0]["TeamPrice4"].ToString() + moneryUnits + "</span>";
                                        break;
                                    case 5:
                                        proFieldDisplay += "<span class=\"span_" + fd + "\">" + moneryTag + dtTT.Rows[0]["TeamPrice5"].ToString() + moneryUnits + "</span>";
                                        break;
                                }
                                dtTT.Dispose();
                            }
                            else
                            proFieldDisplay += "<span class=\"span_" + fd + "\">" + moneryTag + dt.Rows[i][fd] + moneryUnits + "</span>";
                                break;
                            case "MarketPrice":
                                string[] arryArea;
                                // MarketPrice is the second pipe segment of ProductModel:
                                // "abc|199" shows 199, and a value without a pipe adds nothing.
                                string area = dt.Rows[i]["ProductModel"].ToString();
                                if (!string.IsNullOrEmpty(area) && area != "" && area.Contains("|"))
                                {
                                    arryArea = area.Split('|');
                                    proFieldDisplay += "<span class=\"span_" + fd + "\">" + moneryTag + HttpUtility.HtmlEncode(arryArea[1]) + moneryUnits + "</span>";
                                }
                                break;
                            
                            case "ProductType":
                                // The stored type code is turned into display text by
                                // TextFormat.GetProductType.
                                proFieldDisplay += "<span class=\"span_" + fd + "\">" + TextFormat.GetProductType(dt.Rows[i][fd].ToString()) + "</span>";
                                break;
                         
                            default:
                                // Any other name is read as a column of the search result, so it
                                // must exist there; otherwise the DataRow indexer throws
                                // ArgumentException.
                                proFieldDisplay += "<span class=\"span_" + fd + "\">" + HttpUtility.HtmlEncode(dt.Rows[i][fd].ToString()) + "</span>";
                                break;

                        }
                    }
                }                
                
                string proTitle = dt.Rows[i]["ProductName"].ToString();
                if (m_titleLength > 0)
                {
                    // Truncation counts characters and runs before HtmlEncode, so an encoded
                    // entity is never cut in half; TitleLength 0 keeps the full name.
                    if (proTitle.Length > m_titleLength)
                    {
                        proTitle = proTitle.Substring(0, m_titleLength);
                    }
                }
                proTitle = HttpUtility.HtmlEncode(proTitle);
                string proImgURI = dt.Rows[i][m_imgType].ToString();
                // A DBNull image column converts to an empty string, which this check catches and
                // replaces with the placeholder image.
                if (proImgURI == null || proImgURI =="")
                {
                    proImgURI = installDir + "Images/nopicture.gif";
                }
                proImgURI = HttpUtility.HtmlAttributeEncode(proImgURI);
                // The title attribute carries the full, untruncated product name, and OpenType
                // fills the target attribute.
                string aLink = "<a href=\"" + installDir +
                "ShowProduct.aspx?ProductID=" + dt.Rows[i]["ProductID"].ToString() +
                "\" target=\"" + m_openType + "\"  title=\"" + HttpUtility.HtmlAttributeEncode(dt.Rows[i]["ProductName"].ToString()) + "\">";

                switch (m_showType)
                {
                    case "text":
                        // FrontIcon is a file name under Images/front_icon/ and appears only in
                        // the text layout.
                        if (m_fronticon != "")
                        {
                            result += "<li><img src=\"" + installDir + "Images/front_icon/" + m_fronticon + "\" />&nbsp;<span class=\"span_title\">" + aLink + proTitle + "</a></span>" + proFieldDisplay + flagDisplay + "</li>" + System.Environment.NewLine;
                        }
                        else
                        {
                            result += "<li><span class=\"span_title\">" + aLink + proTitle + "</a></span>" + proFieldDisplay + flagDisplay + "</li>" + System.Environment.NewLine;
                        }
                        break;
                    case "img":
                        // The img layout shows only the linked image: no title, fields or flag
                        // image.
                        result += "<li><b>" + aLink + "<img src=\"" + m_ImgUrl + proImgURI + "\" /></a></b></li>" + System.Environment.NewLine;
                        break;
                    // imgtext wraps the image and the title in the same link, with the fields and
                    // the flag image after the title.
                    case "imgtext":
                        result += "<li><b>" + aLink + "<img src=\"" + m_ImgUrl + proImgURI + "\" /></a></b>" +
                        "<p>" +
                        "<span class=\"span_title\">" + aLink + proTitle + "</a></span>" + proFieldDisplay + flagDisplay +
                        "</p></li>" + System.Environment.NewLine;
                        break;
                }

            }

            dt.Dispose();
            result += "</ul>" + System.Environment.NewLine;
            return result;
        }
        else
        {
            // With no rows, a message replaces the list and no timestamp comment is added, even
            // when AutoUpdate is "true".
            return "<div>" + Language.Get("Shop/Product/ProductWithout") + "</div>";
        }
    }

    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            // Typed replacement of the inherited Profile, cast from the current context;
            // ApplicationInstance below works the same way.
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
