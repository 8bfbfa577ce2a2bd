/*
 * Shows the chain of parent classes for one ClassID by binding the ClassMapPath list to
 * Shop_Class.GetAllParentClass on every load, and builds per-item links from the Href pattern
 * through myReplace.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web;
using MelneNex.Common;

public partial class Shop_UserControls_ClassMapPath : System.Web.UI.UserControl
{
    private int _ClassID = 0;
    public int ClassID
    {
        get
        {
            return _ClassID;
        }
        set
        {
            _ClassID = value;
        }
    }
    protected string _Href;
    public string Href
    {
        get
        {
            return _Href;
        }
        set
        {
            _Href = value;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        Conn MyConn = new Conn();
        Shop_Class MyShopClass = new Shop_Class(MyConn);

        ClassMapPath.DataSource = MyShopClass.GetAllParentClass(ClassID);
        ClassMapPath.DataBind();

        MyConn.CloseConn();

    }
    /// <summary>
    /// Replaces every occurrence of tag in Href with classid, and a null Href yields an empty
    /// string. Example: Href list.aspx?c=$ with tag $ and classid 12 gives list.aspx?c=12.
    /// </summary>
    public string myReplace(string classid, string tag)
    {
        return (_Href ?? "").Replace(tag, classid);
    }
}
