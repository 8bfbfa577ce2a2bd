/*
 * Admin page for editing a shop group; shown here are only its ID lookup and empty event handlers.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.Admin;

public partial class SeltaRa_Admin_EditShopGroup : Admin
{
    private int _gid = 0;

    /// <summary>
    /// Reads the "ID" request value on every access and caches it in _gid each time.
    /// </summary>
    protected int gid {
        get
        {
            _gid = Fetch.GetID("ID");

            return _gid;
        }
    }

    /// <summary>
    /// 页面初始化
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
    }

    private void loadPageInfo()
    {

    }

    protected void btnEdit_Command(object sender, CommandEventArgs e)
    {
    }

    #region 栏目附加功能模块编辑函数
    protected void addTemplate_Command(object sender, CommandEventArgs e)
    {
    }
    #endregion
}
