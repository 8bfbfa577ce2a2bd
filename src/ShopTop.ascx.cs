/*
 * User control that exposes ShopPath and Type strings for its host to set; Page_Load is empty, so
 * nothing in this class reads either value.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Web.Shop;

public partial class Shop_UserControls_ShopTop : System.Web.UI.UserControl
{
    private string m_shopPath = string.Empty;
    /// <summary>
    /// Unlike m_shopPath, this field has no initializer, so Type returns null until it is set.
    /// </summary>
    private string m_type;

    public string Type
    {
        get
        {
            return m_type;
        }
        set
        {
            m_type = value;
        }
    }

    public string ShopPath
    {
        get
        {
            return m_shopPath;
        }
        set
        {
            m_shopPath = value;
        }
    }

    #region 图片、链接
    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
