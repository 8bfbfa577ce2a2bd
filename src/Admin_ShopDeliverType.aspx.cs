/*
 * Shows a paged, searchable list of delivery types with delete and enable/disable actions.
 * QueryString turns the user-name and type-name filters into a parameterized where clause, a
 * parameter list and a pager link suffix, and BindList hands these to the data layer. The first
 * load binds in Page_Load, and each postback handler rebinds itself after its action. The tag flag
 * decides whether filters come from the query string or from the search boxes.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Web;
using MelneNex.Common;

public partial class SeltaRa_Admin_ShopDeliverType : MelneNex.Web.Admin.Admin
{
    private Shop_DeliverType _shop_deliverType = null;
    private UserBll _user = null;
    /// <summary>
    /// QueryString appends to wherestr, linkhead and al, which start empty with each request.
    /// BindList must therefore run at most once per request, or the filters would be added twice.
    /// </summary>
    private System.Data.IDbDataParameter[] param;
    private string wherestr = "";
    private string linkhead = "";
    ArrayList al = new ArrayList();
    /// <summary>
    /// While true, non-empty query string filters fill the search boxes. The search button clears
    /// it so that the typed values are used instead.
    /// </summary>
    bool tag = true;

    protected Shop_DeliverType shop_deliverType
    {
        get
        {
            if (_shop_deliverType == null)
            {
                _shop_deliverType = new Shop_DeliverType(conn);
                return _shop_deliverType;
            }
            else
            {
                return _shop_deliverType;
            }
        }
    }

    // UserBll
    protected UserBll user
    {
        get
        {
            if (_user == null)
            {
                _user = new UserBll(conn);
                return _user;
            }
            else
            {
                return _user;
            }
        }
    }


    protected void Page_Load(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower(31))//查看配送方式管理
        {
            WriteLog("View", Language.GetAdminMsg("Log/Access", "0"), "PayType");
            WriteRightErrMsg();
        }

        // Postbacks skip binding here because the handlers that change the list call BindList
        // themselves.
        if (!IsPostBack)
        {
            BindList();
        }
    }

    protected void BindList()
    {
        QueryString();

	    int id=Fetch.GetID("page");
        // A missing or non-positive page number falls back to page 1.
        if(id<=0) id=1;
		int ps = GridView1.PageSize;

		// The parameter array is built only when filters added parameters, and whether it exists
		// selects which GetAllDeliverType call is made below.
		if (al.Count > 0)
		{
			param = new System.Data.IDbDataParameter[al.Count];
			al.CopyTo(param, 0);
		}

		if (param != null)
			GridView1.DataSource = shop_deliverType.GetAllDeliverType(id,  ps,wherestr, "", param);
		else
			GridView1.DataSource = shop_deliverType.GetAllDeliverType(id,ps,wherestr, "");
        
        GridView1.DataBind();
        // The pager links carry linkhead so that the filters survive paging.
        PagePanel.Text = shop_deliverType.GetPagePanel(linkhead);
    }

    protected void GridView1_RowDataBound(Object sender, GridViewRowEventArgs e)
    {

        //权限判断
        bool isSetup = admin.CheckAdminPower(31);
        bool isDelete=admin.CheckAdminPower(31);
        bool isCheck=admin.CheckAdminPower(31);

        // The delete link "cl" and cells 6 and 7 are disabled by their flags, so those controls
        // must exist at those positions.
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            //当鼠标停留时更改背景色
            e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
            //当鼠标移开时还原背景色
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");

            if (!isDelete) ((LinkButton)e.Row.FindControl("cl")).Enabled = false;//删除
            if (!isSetup) e.Row.Cells[6].Enabled = false;//修改
            if (!isCheck) e.Row.Cells[7].Enabled = false;//审核
        }
    }

    //删除
    protected void Delete_ButtonClick(object sender, CommandEventArgs e)
    {
        if (admin.CheckAdminPower(31))
        {
            int ID = 0;
            try
            {
                // CommandArgument carries the delivery type ID; a non-numeric value leaves ID at
                // 0.
                ID = Convert.ToInt32(e.CommandArgument.ToString());
            }
            catch
            {
                WriteErrMsg("", Language.GetAdminMsg("Common/ParamErr"), "");
            }

            if (ID > 0)
            {
                if (shop_deliverType.DeleteDeliver(ID))
                {
                    BindList();
                }
                else
                    WriteErrMsg("", Language.GetAdminMsg("Common/ParamErr"), "");
            }

            else
            {
                WriteErrMsg("", Language.GetAdminMsg("Common/ParamErr"), "");
            }
        }
        else
        {
            WriteLog("Delete", Language.GetAdminMsg("Log/Access", "0"), "DeliverType");
            WriteRightErrMsg();
        }

    }

    protected void QueryString()
    {
        string str = "";

        //会员账号
        if (Fetch.Get("userName") != string.Empty && tag == true)
            TextBox1.Text = str = Fetch.Get("userName");
        else
            str = TextBox1.Text;

        if (str != string.Empty)
        {
            // User names are matched through a subquery on HL_User with a bound LIKE parameter
            // rather than text spliced into the SQL.
            wherestr += "and UserID in(select UserID From [HL_User] Where UserName like '%' + @UserName + '%') ";
			al.Add(conn.CreateParameter("@UserName", System.Data.DbType.String, str));
            linkhead += "&userName=" + Server.UrlEncode(str);
        }
        //配送方式名称
        string deliverTypeName = Fetch.Get("typeName") != string.Empty && tag ? txtDeliverTypeName.Text = Fetch.Get("typeName") : txtDeliverTypeName.Text;
        // The line above makes the same query-string-or-textbox choice as for the user name, and
        // also copies the query value into the box.
        if (deliverTypeName != "")
        {
            wherestr += "and TypeName like '%'+@TypeName+'%'";
            al.Add(conn.CreateParameter("@TypeName", System.Data.DbType.String, deliverTypeName));
            linkhead += "&typeName=" + Server.UrlEncode(deliverTypeName);
        }
        if (wherestr != string.Empty)
        {
            // Example: both filters give "and UserID in(...) and TypeName like ...". Dropping
            // three characters leaves " UserID in(...) ...", and the prefix turns it into "where
            // UserID in(...) ...".
            wherestr = wherestr.Substring(3);//去除左边and
            wherestr = "where" + wherestr;
        }
    }

    //搜索
    protected void btn_cearchType_Click(object sender, EventArgs e)
    {
        tag = false;
        BindList();
    }

    //修改配送方式的启用状态
    protected void lb_enable_Command(object sender, CommandEventArgs e)
    {
        if (admin.CheckAdminPower(31))
        {
            int DTypeID = 0;
            try
            {
                DTypeID = Convert.ToInt32(e.CommandArgument.ToString());
            }
            catch
            {
                WriteErrMsg("", Language.GetAdminMsg("Common/ParamErr"), "");
            }

            if (DTypeID > 0)
            {
                // Reads the current IsDisabled flag from the first row and stores its negation, so
                // true becomes false and each click toggles the state.
                DataTable dt = shop_deliverType.GetDeliverTypeByID(DTypeID);
                bool IsDisenabled = Convert.ToBoolean(dt.Rows[0]["IsDisabled"]);
                if (shop_deliverType.SetDisenabled(!IsDisenabled, DTypeID))
                {
                    BindList();
                }
                else
                    WriteErrMsg("", Language.GetAdminMsg("Common/ParamErr"), "");
            }

            else
            {
                WriteErrMsg("", Language.GetAdminMsg("Common/ParamErr"), "");
            }
        }
        else
        {
            WriteLog("Check", Language.GetAdminMsg("Log/Access", "0"), "DeliverType");
            WriteRightErrMsg();
        }
    }
}
