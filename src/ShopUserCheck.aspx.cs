/*
 * Admin page for reviewing members' identity verification. It lists HL_UserInfo rows with user
 * names joined from HL_User, filtered by user name and by chosen verification columns equal to a
 * chosen status. An administrator ticks members and verification types, and a command writes its
 * status into those HL_UserInfo columns. The same status goes to matching HLShop_Application rows.
 * The filter and the pager link text are rebuilt by GetQuestString on each bind.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web;
using MelneNex.Web.Admin;
using MelneNex.Common;


public partial class SeltaRa_Admin_ShopUserCheck : MelneNex.Web.Admin.Admin
{
    /// <summary>
    /// Created on first access and cached in _p. It is set up to join HL_User on UserID for
    /// UserName and to read the listed HL_UserInfo columns.
    /// </summary>
    protected Pagination m_pheader
    {
        get
        {
            if (_p == null)
            {
                _p = new Pagination();
                _p.SQL_LeftJoinTable = "HL_User";
                _p.SQL_LeftJoinField = "UserName";
                _p.SQL_JoinField = "UserID";
                _p.SQL_Fields = "UserInfoID,UserID,AuthenticationType,CompanyIdentify,MobileIdentify,BandShopIdentify,OtherIdentify1,OtherIdentify2,OtherIdentify3,OtherIdentify4";
                _p.SQL_JoinField2 = "UserID";
                _p.P_Object = "位会员";
                return _p;
            }
            else
            {
                return _p;
            }
        }
    }
    /// <summary>
    /// The where text is built anew from empty on each request by GetQuestString; linkhead carries
    /// the same filter into the pager links.
    /// </summary>
    protected string wherestr = "";
    protected string linkhead = "";
    /// <summary>
    /// Set to false by the quick search, so a "un" query value no longer overwrites the name the
    /// administrator typed.
    /// </summary>
    protected bool tag = true;
    private Pagination _p;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Permission 5 is required; otherwise an access entry is logged and the rights error
        // message is written.
        if (!admin.CheckAdminPower(5))
        {
            WriteLog("View", Language.GetAdminMsg("Log/Access", "0"), "Identify");
            WriteRightErrMsg();
        }

        if (!IsPostBack) GridView1DataSoucreBind();

    }

    /// <summary>
    /// Maps status codes to text: 1 passed, 9 awaiting, 0 cancelled, -1 refused. Any other value,
    /// null included, gives "未申请".
    /// </summary>
    protected string GetType(string str)
    {
        switch (str)
        {
            case "1":
                return "通过认证";
            case "9":
                return "等待认证";
            case "0":
                return "取消认证";
            case "-1":
                return "拒绝认证";
        }
        return "未申请";
    }

    protected void IdentifyUserType(object sender, CommandEventArgs e)
    {
        // Ticked member IDs come from the posted "chk_select" values after Text.CheckNumList; the
        // new status is the command's CommandName.
        string userid_Lists = Text.CheckNumList(Request["chk_select"]);
        string identifytype = "";
        int status = Convert.ToInt32(e.CommandName);
        string chkvalue = "";

        for (int i = 0; i < IdentifyCheckBoxList.Items.Count; i++)
        {
            if (IdentifyCheckBoxList.Items[i].Selected)
            {
                // Each ticked type adds "Column=status,". AuthenticationType resets the
                // application code to "1", while company and shop append ",2" and ",3". For
                // example, company plus shop gives ",2,3".
                chkvalue += IdentifyCheckBoxList.Items[i].Value + "=" + status + ",";
                if (IdentifyCheckBoxList.Items[i].Value == "AuthenticationType")
                    identifytype = "1";
                else if (IdentifyCheckBoxList.Items[i].Value == "CompanyIdentify")
                    identifytype += ",2";
                else if (IdentifyCheckBoxList.Items[i].Value == "BandShopIdentify")
                    identifytype += ",3";

            }
        }
        if (chkvalue != string.Empty && userid_Lists != string.Empty)
        {
            // Adding a comma and then removing ",," drops the trailing comma: "A=1,B=1," becomes
            // "A=1,B=1".
            chkvalue += ",";
            chkvalue = chkvalue.Replace(",,", "");
            string sql = "Update hl_userinfo Set " + chkvalue + " Where userid in(" + userid_Lists + ")";
            conn.Execute(sql);
            // Removes the leading comma for the cases that have no "1", for example ",2,3" becomes
            // "2,3".
            if (identifytype == ",2")
            {
                identifytype = "2";
            }
            if (identifytype == ",3")
            {
                identifytype = "3";
            }
            if (identifytype == ",2,3")
            {
                identifytype = "2,3";
            }
            // Quotes in the admin name are doubled so it stays inside the SQL literal.
            string editor = (admin.AdminName ?? "").Replace("'", "''");
            sql = "Update HLShop_Application Set Status=" + status + " ,Editor='" + editor + "' ,UpdateTime='" + System.DateTime.Now + "'  Where IdentifyType in(" + identifytype + ") AND UserID in(" + userid_Lists + ")";
            // Applications are updated only when a type with an application code was ticked;
            // ticking, for example, only MobileIdentify changes HL_UserInfo alone.
            if (identifytype != "") conn.Execute(sql);
            GridView1DataSoucreBind();
        }

    }
    protected void QuickSearchBtn_Click(object sender, EventArgs e)
    {
        tag = false;
        GridView1DataSoucreBind();
    }
    protected void GridView1DataSoucreBind()
    {
        GetQuestString();
        // The page number comes from the "page" query value, and 0 is treated as page 1.
        int page = Fetch.GetID("page");
        if (page == 0) page = 1;
        int pagesize = GridView1.PageSize;
        System.Data.DataTable dt = m_pheader.GetDataTable("HL_UserInfo", page, pagesize, "UserInfoID", wherestr, "UserInfoID Desc", conn);
        GridView1.DataSource = dt;
        GridView1.DataBind();
        // Only the AuthenticationType and CompanyIdentify cells get their display adjusted after
        // binding.
        foreach (GridViewRow row in GridView1.Rows)
        {
            HiddenField hfAuthenticationType = (HiddenField)row.FindControl("hfAuthenticationType");

            Literal ltrAuthenticationType = (Literal)row.FindControl("ltrAuthenticationType");
            HyperLink hlAuthenticationType = (HyperLink)row.FindControl("AuthenticationType");

            IdentifyStatue(hfAuthenticationType, ltrAuthenticationType, hlAuthenticationType);

            HiddenField hfCompanyIdentify = (HiddenField)row.FindControl("hfCompanyIdentify");

            Literal ltrCompanyIdentify = (Literal)row.FindControl("ltrCompanyIdentify");
            HyperLink hlCompanyIdentify = (HyperLink)row.FindControl("CompanyIdentify");

            IdentifyStatue(hfCompanyIdentify, ltrCompanyIdentify, hlCompanyIdentify);
        }
        // The link head is set after GetQuestString has filled linkhead, so pager links keep the
        // name filter.
        m_pheader.P_LinkHead = linkhead;
        PagePanel.Text = m_pheader.ShowPagePanel();
    }

    /// <summary>
    /// A status of 1, 9, 0 or -1 shows the hyperlink. An empty or other value shows the literal
    /// with the hyperlink's text and hides the link. A missing hidden field changes nothing.
    /// </summary>
    private void IdentifyStatue(HiddenField hfAuthenticationType, Literal ltrAuthenticationType, HyperLink hlAuthenticationType)
    {

        if (hfAuthenticationType != null)
        {
            string tstr = hfAuthenticationType.Value;

            if (!string.IsNullOrEmpty(tstr))
            {
                if (tstr.Trim() != "1" && tstr.Trim() != "9" && tstr.Trim() != "0" && tstr.Trim() != "-1")
                {
                    if (hlAuthenticationType != null && ltrAuthenticationType != null)
                    {
                        ltrAuthenticationType.Text = hlAuthenticationType.Text;
                        ltrAuthenticationType.Visible = true;
                        hlAuthenticationType.Visible = false;
                    }
                }
                else
                {
                    if (hlAuthenticationType != null && ltrAuthenticationType != null)
                    {
                        ltrAuthenticationType.Visible = false;
                        hlAuthenticationType.Visible = true;
                    }
                }
            }
            else
            {
                if (hlAuthenticationType != null && ltrAuthenticationType != null)
                {
                    ltrAuthenticationType.Text = hlAuthenticationType.Text;
                    ltrAuthenticationType.Visible = true;
                    hlAuthenticationType.Visible = false;
                }
            }
        }
    }


    protected void GetQuestString()
    {
        // The chosen status is compared against every ticked verification column.
        string identty = DropIdentity.SelectedValue;
        if (Fetch.Get("un") != string.Empty && tag)
            TxtNickName.Text = Fetch.Get("un");
        if (!string.IsNullOrEmpty(TxtNickName.Text))
        {
            string un = Text.ReplaceBadChar(TxtNickName.Text);
            // The name is passed through Text.ReplaceBadChar, then matched anywhere in
            // HL_User.UserName.
            wherestr += "and HL_UserInfo.UserID in(Select UserID From [HL_User] Where UserName like '%" + un + "%') ";
            linkhead += "&un=" + Server.UrlEncode(un);
        }
        string condition = "";
        for (int i = 0; i < ChkAuthenticationType.Items.Count; i++)
        {
            if (ChkAuthenticationType.Items[i].Selected)
            {
                condition += "or HL_UserInfo." + ChkAuthenticationType.Items[i].Value + "=" + identty + " ";
            }
        }
        if (condition != string.Empty)
        {
            // Trace: "or X=1 or Y=1 " gets "or" prepended, and "oror" becomes "and (", giving "and
            // ( X=1 or Y=1 )".
            condition = "or" + condition;
            condition = condition.Replace("oror", "and (") + ")";
        }
        wherestr += condition;

        if (wherestr != "")
        {
            // The leading "and" becomes "where": "and (…)" turns into "andand (…)" and then into
            // "where (…)".
            wherestr = "and" + wherestr;
            wherestr = wherestr.Replace("andand", "where");
        }

    }

    /// <summary>
    /// Every row, header included, gets the hover highlight and restores its colour on mouseout.
    /// </summary>
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
        e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
    }
    /// <summary>
    /// The grid index is stored, but the data page shown is still taken from the "page" query
    /// value.
    /// </summary>
    protected void GridView1_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        GridView1.PageIndex = e.NewPageIndex;
        GridView1DataSoucreBind();
    }
}
