/*
 * Lists the configured interfaces in a grid and builds two test query strings, one signed with the
 * site key and one with the admin key. Page_Load rebuilds both strings and rebinds the grid on
 * every request. Row binding adds hover styling, an edit click handler and rights-based control
 * states. The delete command removes one interface and then rebinds.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Common;
using MelneNex.Web;

public partial class SeltaRa_Admin_InterfaceManage : MelneNex.Web.Admin.Admin
{
    /// <summary>
    /// Backing store for m_interface; it is created on first access and reused for the rest of the
    /// page's life.
    /// </summary>
    private InterfaceBll _interface = null;
    public string m_testurl;
    public string m_adminTestUrl;
    protected InterfaceBll m_interface
    {
        get
        {
            if (_interface == null)
            {
                _interface = new InterfaceBll(conn);
                return _interface;
            }
            else
            {
                return _interface;
            }
        }
    }
	
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower(16))//接口列表管理
        {
            WriteLog("View", Language.GetAdminMsg("Log/Access", "0"), "Interface");
            WriteRightErrMsg();
        }

        string pkey = config["SecurityKey"].ToString();
        string Akey = config["AdminSecurityKey"].ToString();
        DateTime dt=System.DateTime.Now;
        string s = dt.ToString("yyyyMMddHH");
        // The hashed text joins the username "test", the fixed password, the key, the action
        // "Test" and an hour stamp, which are the same values placed in the query string. The
        // signature therefore changes whenever the clock hour rolls over.
        pkey = Md5("testabcdefghijklmnopqrstuvwxyz123456" + pkey + "Test" + s, 32);        
        m_testurl = "?action=Test&username=test&password=abcdefghijklmnopqrstuvwxyz123456&SecurityKey=" + pkey+"";
        Akey = Md5("testabcdefghijklmnopqrstuvwxyz123456" + Akey + "Test" + s, 32);
        m_adminTestUrl = "?action=Test&username=test&password=abcdefghijklmnopqrstuvwxyz123456&SecurityKey=" + Akey + "";
        // This also runs on postbacks, so the grid is refreshed on every request.
        GridView1.DataSource = m_interface.GetInterfaces();
        GridView1.DataBind();
    }

    // 列表绑定
    protected void GridView1_RowDataBound(Object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            //当鼠标停留时更改背景色
            e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
            //当鼠标移开时还原背景色
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
        }

        // Each data row as it is bound (Mono's GridView fills GridView1.Rows only after binding).
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            GridViewRow row = e.Row;
            {
                Panel p = (Panel)row.FindControl("SetupSpan");
                LinkButton LKCancel = (LinkButton)row.FindControl("btnDelete");
                System.Web.UI.HtmlControls.HtmlAnchor HA = (System.Web.UI.HtmlControls.HtmlAnchor)row.Cells[10].FindControl("UpdateInterface");
                HiddenField HS = (HiddenField)row.Cells[10].FindControl("HiddenInterfaceID");
                // Cell 10 must contain both UpdateInterface and HiddenInterfaceID, or the lookups
                // give null and this line throws. The client AddInterface call gets the hidden
                // field's UniqueID and the mode 'Modify'.
                HA.Attributes.Add("onclick", " AddInterface('" + HS.UniqueID + "','Modify');");

                if (!admin.CheckAdminPower(18)) LKCancel.Enabled = false;
                if (!admin.CheckAdminPower(17)) p.Visible = false;
            }
        }
    }



    //删除
    protected void btnDelete_Command(object sender, CommandEventArgs e)
    {
        // CommandName carries the interface ID, and int.Parse throws on a non-numeric value. The
        // grid is rebound afterwards so the removed row disappears.
        m_interface.DelInterface(int.Parse(e.CommandName));
        GridView1.DataSource = m_interface.GetInterfaces();
        GridView1.DataBind();
    }

}
