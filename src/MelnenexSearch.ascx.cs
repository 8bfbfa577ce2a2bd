/*
 * Renders a search box. On submit it builds a product or shop search URL rooted at the current
 * site, records non-empty search text as a hot keyword with that URL, and redirects there. On the
 * first request InitSearchBox restores the search type, text and class from the query string. It
 * also fills the class list from the root classes and adds the path of a deeper class when the
 * requested ParentID is not a root one.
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

public partial class Shop_UserControls_MelnenexSearch : System.Web.UI.UserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Client-side handlers swap CSS classes on focus, blur and hover. They are added on every
        // request, while InitSearchBox runs only on the first, so a postback keeps the user's
        // choices.
        SearchText.Attributes.Add("onfocus", "this.className='searchIn'");
        SearchText.Attributes.Add("onblur", "this.className='searchOut'");
        SearchButton.Attributes.Add("onmouseover", "this.className='SearchBtnOver'");
        SearchButton.Attributes.Add("onmouseout", "this.className='SearchBtnOut'");
        if (!IsPostBack) InitSearchBox();
    }

    /// <summary>
    /// 搜索按钮事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void SearchButton_Click(object sender, EventArgs e)
    {
        string Url = "";
        string Type = SearchType.SelectedValue.Trim();
        string Title = SearchText.Text.Trim();
        string ClassID = SearchClass.SelectedValue.Trim();

        //求出当前站点的顶级域名
        string tmpstr = this.Page.Request.Url.ToString().ToLower();
       
        // The site root is the lowercased request URL cut before /shop/. Otherwise it is cut one
        // character before index.aspx, which also drops the slash in front of it. If neither is
        // found, the whole URL, query included, is used.
        int ind = tmpstr.IndexOf("/shop/");
        string weburl = tmpstr;
        if (ind > 1) weburl = weburl.Substring(0, ind);
        else
        {
            ind = weburl.ToLower().IndexOf("index.aspx");
            if (ind > 0) weburl = weburl.Substring(0, ind - 1);
        }
        if (Type == "Product")
        {
            Url = weburl+"/Shop/Search/Search_Product.aspx?page=1&title=" + Title + "&type=" + Type + "&parentid=" + ClassID;
        }
        else
        {
            string ShopSaler = "";
            string ShopName = "";
            // ShopOwner puts the text in shopsaler; any other non-Product type puts it in
            // shopname.
            if (Type == "ShopOwner") ShopSaler = Title;
            else ShopName = Title;
            Url = weburl+"/Shop/Search/Search_Shop.aspx?page=1&shopname=" + ShopName + "&shopsaler=" + ShopSaler + "&classid=" + ClassID;
        }

        //添加热门搜索
        if (Title != "")
        {
            Shop_HotKey MyHotKey = new Shop_HotKey();            
            MyHotKey.AddHotKey(Title,Url);
        }
        Response.Redirect(Url);
    }

    /// <summary>
    /// 初始化搜索框
    /// </summary>
    protected void InitSearchBox()
    {
        //搜索类型
        if(Request["type"]!= null) SearchType.SelectedValue = Request["type"];
        if(Request["title"]!= null && Request["title"] != "") SearchText.Text = Request["title"];
        //搜索栏目


        MelneNex.Web.Shop_Class shopClass = new MelneNex.Web.Shop_Class();
        DataTable dt = shopClass.GetRootClass();
        SearchClass.DataSource = dt;
        SearchClass.DataTextField = "ClassName";
        SearchClass.DataValueField = "ClassID";
        SearchClass.DataBind(); //绑定分类
        dt.Dispose();
        // A ParentID that equals a root class value is simply selected, and the loop stops at the
        // first match.
        if (Request["ParentID"] != null && Request["ParentID"] != "")
        {
            //是否在列表中
            bool blee = false;
            foreach (ListItem li in SearchClass.Items)
            {
                if (li.Value == Request["ParentID"])
                {
                    li.Selected = true;
                    blee = true;
                    break;
                }
            }
            if (!blee)
            {
                // When ParentID is not a root class, the rows returned for it are appended to the
                // list before ParentID is selected. Nothing is selected when no rows come back. A
                // non-numeric ParentID makes Convert.ToInt32 throw.
                DataTable dtParent = shopClass.GetClassMapPathByParentID(Convert.ToInt32(Request["ParentID"]));
                if (dtParent.Rows.Count > 0)
                {
                    for (int i = 0; i < dtParent.Rows.Count; i++)
                    {
                        ListItem li = new ListItem(dtParent.Rows[i]["ClassName"].ToString(), dtParent.Rows[i]["ClassID"].ToString());
                        SearchClass.Items.Add(li);
                    }
                    SearchClass.SelectedValue = Request["ParentID"];
                }

                dtParent.Dispose();
            }
        }
    }
}
