/*
 * Lists purchase requests, filtered by class, place and title, under the Browseoffer template. The
 * class ID, class name and title travel between requests in text boxes filled from the query
 * string on first load. Those values drive three views: a breadcrumb of links for the class path,
 * a tree of the classes below the current one, and a count of matching requests. Selecting a tree
 * node, changing the title or changing the place refreshes them. Row binding swaps in a
 * placeholder picture and builds contact-status images.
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
using System.Xml.Linq;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Data;
using MelneNex.Web.Shop;

public partial class Shop_Browse_browse_offer : MelneNex.Web.Shop.Shop
{
    protected void Page_PreInit(object sender, EventArgs e)
    {
        try
        {
            // Template errors are passed to WriteTemErrMsg.
            Template.BindTemplateToPage(this.Page, "Browseoffer");
        }
        catch (Exception ex)
        {
            WriteTemErrMsg(ex.Message.ToString());
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        //判断是否是首次加载页面
        if (!IsPostBack)
        {
            //判断QueryString是否有这四个参数
            if (Request["ClassID"] != null && Request["ClassID"] != "")
                TxtClassID.Text = Request["ClassID"];
            if (Request["ClassName"] != null && Request["ClassName"] != "")
                TxtClassName.Text = Request["ClassName"];
            if (Request["RequestTitle"] != null && Request["RequestTitle"] != "")
                TxtRequestTitle.Text = Request["RequestTitle"];
            if (Request["ProductPlace"] != null && Request["ProductPlace"] != "")
                F_ProductPlace.SelectedValue = Request["ProductPlace"];
            // The breadcrumb and tree are built only on first load; later changes come from the
            // event handlers.
            BandRequest_Class();
            BindTree();
        }
        // Runs on every request, so the count follows the posted filter values.
        GetRequestCount();
    }
    /// <summary>
    /// 获得求购记录数
    /// </summary>
    protected void GetRequestCount()
    {
        Shop_Request ShopRuquest = new Shop_Request();
        // The count is the number of rows GetGetRequestListBySQL returns for the current class,
        // place and title, with -1 and 0 as the remaining arguments.
        DataTable dt = ShopRuquest.GetGetRequestListBySQL("", TxtClassID.Text, F_ProductPlace.SelectedValue, "-1", "0", TxtRequestTitle.Text);
        ProductCount.Text = "共" + dt.Rows.Count.ToString() + "件求购商品";
    }
    /// <summary>
    /// ///产品分类树
    /// 绑定树
    /// </summary>
    public void BindTree()
    {
        //绑定分类树
        Shop_Class Articleclass = new Shop_Class();
        // Clearing first stops a rebuild from adding a second root.
        TreeView1.Nodes.Clear();
        DataTable dt = Articleclass.GetAllClass();
        string ClassID = TxtClassID.Text;
        string parent = TxtClassName.Text;
        // The root stands for the current class, shown by its HTML-encoded name, and its subtree
        // is read from the single GetAllClass table.
        TreeNode RootNode = new TreeNode();
        RootNode.Text = Server.HtmlEncode(parent);
        RootNode.Value = ClassID;
        RootNode.Expanded = true;
        TreeView1.Nodes.Add(RootNode);
        CreateChildNode(RootNode, dt);
    }
    public void CreateChildNode(TreeNode parentnode, DataTable dataTable)
    {
        // Select uses a DataTable filter expression, so the node value must be numeric text such
        // as 0 or 12.
        DataRow[] datarowlist = dataTable.Select("ParentID=" + parentnode.Value);
        foreach (DataRow datarow in datarowlist)
        {
            TreeNode newnode = new TreeNode();
            newnode.Text = datarow["ClassName"].ToString();
            newnode.Value = datarow["ClassID"].ToString();
            // Only the direct children of the current class are expanded, except when the current
            // class ID is 0.
            if (datarow["ParentID"].ToString() == TxtClassID.Text && TxtClassID.Text!="0")
                newnode.Expanded = true;
            else
                newnode.Expanded = false;
            parentnode.ChildNodes.Add(newnode);
            // Depth-first recursion ends at classes with no children, so ParentID links must not
            // form a loop.
            CreateChildNode(newnode, dataTable);
        }
    }
    protected void TreeView1_SelectedNodeChanged(object sender, EventArgs e)
    {
        // Only the text boxes, breadcrumb and count are refreshed here; the tree keeps its
        // existing nodes.
        TxtClassID.Text = TreeView1.SelectedNode.Value;
        TxtClassName.Text = TreeView1.SelectedNode.Text;
        // Page_Load already counted with the old class ID, so both views are rebuilt with the new
        // one.
        BandRequest_Class();
        GetRequestCount();
    }

    /// <summary>
    /// 绑定菜单
    /// </summary>
    protected void BandRequest_Class()
    {
        // The breadcrumb always starts with an all-categories link to ClassID 0, carrying the
        // current title and place.
        Reuqest_Class.Text = "<a href=\"browse_offer.aspx?ClassName=" + Server.UrlEncode("所有种类") + "&ClassID=0&RequestTitle=" + Server.UrlEncode(TxtRequestTitle.Text) + "&ProductPlace=" + Server.UrlEncode(F_ProductPlace.SelectedValue) + "\">所有种类</a>->";
        string ss = "";
        // TxtClassID must hold an integer, or int.Parse throws.
        int ClassID = int.Parse(TxtClassID.Text);
        Shop_Class Articleclass = new Shop_Class();
        DataTable dt = Articleclass.GetClassByClassID(ClassID);
        if (dt.Rows.Count > 0)
        {
            // Example: parentpath 0,3 for class 7 gives 0,3,7, so each ID along the path is looked
            // up in turn.
            ss += dt.Rows[0]["parentpath"].ToString() + "," + ClassID.ToString();
        }

        string[] classanemlist = ss.Split(',');
        for (int i = 0; i < classanemlist.Length; i++)
        {
            if (classanemlist[i] != "")
            {
                // IDs with no matching row add no link.
                DataTable dt1 = Articleclass.GetClassByClassID(int.Parse(classanemlist[i]));
                if (dt1.Rows.Count > 0)
                {
                    Reuqest_Class.Text += "<a href=\"browse_offer.aspx?ClassName=" + dt1.Rows[0]["ClassName"].ToString() + "&ClassID=" + dt1.Rows[0]["ClassID"].ToString() + "&RequestTitle=" + Server.UrlEncode(TxtRequestTitle.Text) + "&ProductPlace=" + Server.UrlEncode(F_ProductPlace.SelectedValue) + "\">" + dt1.Rows[0]["classname"].ToString() + "</a>->";
                }
            }
        }

        // The text always holds at least the first link, so the trailing arrow is cut from the
        // end.
        if (Reuqest_Class.Text.Contains("->")) Reuqest_Class.Text = Reuqest_Class.Text.Remove(Reuqest_Class.Text.Length - 2);
    }
    /// <summary>
    /// 求购页面
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void GridView1_DataBound(object sender, EventArgs e)
    {
        //判断当前页需要调整的信息
        foreach (GridViewRow gvr in GridView1.Rows)
        {
            // A logo path with no file on disk is replaced by a placeholder picture.
            Image Product_Logo = (Image)gvr.FindControl("RequestImg");
            if (!System.IO.File.Exists(Server.MapPath(Product_Logo.ImageUrl)))
            {
                Product_Logo.ImageUrl = "Images/show_nopic.gif";
            }
            bool Qq = false;
            bool Alt = false;
            // The ShowQQ and ShowWW settings are read again for every row, and each must equal 1
            // to enable its image.
            DataRow r = shopconfig;
            if (r["ShowQQ"].ToString() == "1")
                Qq = true;
            if (r["ShowWW"].ToString() == "1")
                Alt = true;

            System.Web.UI.WebControls.Image img5 = (System.Web.UI.WebControls.Image)gvr.FindControl("QQImage");
            if (Qq && img5.ImageUrl != "")
            {
                // The bound ImageUrl holds only the account value, which is wrapped into a
                // status-image address; an empty value or a disabled setting hides the image.
                img5.ImageUrl = "http://wpa.qq.com/pa?p=1:" + img5.ImageUrl + ":4";
            }
            else
                img5.Visible = false;

            System.Web.UI.WebControls.Image img6 = (System.Web.UI.WebControls.Image)gvr.FindControl("TaobaoImage");
            if (Alt && img6.ImageUrl != "")
            {
                // The bound account name is URL-encoded before it is placed in the status and
                // message addresses.
                string WwName = Server.UrlEncode(img6.ImageUrl);
                img6.ImageUrl = "http://amos1.taobao.com/online.ww?v=2&amp;uid=" + WwName + "&s=2";
                System.Web.UI.WebControls.HyperLink hlk1 = (System.Web.UI.WebControls.HyperLink)gvr.FindControl("TaobaoLink");
                // TaobaoLink's bound NavigateUrl likewise holds the account name and is rewritten
                // into a message link.
                hlk1.NavigateUrl = "http://amos1.taobao.com/msg.ww?v=2&amp;uid=" + Server.UrlEncode(hlk1.NavigateUrl) + "&s=2";
            }
            else
                img6.Visible = false;

        }
    }
    /// <summary>
    /// 求购总共的条数
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void TxtRequestTitle_TextChanged(object sender, EventArgs e)
    {
        // This recount, like the place handler below, uses the posted filter values; the
        // breadcrumb and tree are left unchanged.
        GetRequestCount();
    }
    protected void F_ProductPlace_SelectedIndexChanged(object sender, EventArgs e)
    {
        GetRequestCount();
    }
}
