/*
 * Lists charge records from HLView_Records whose UserName contains the searched text, 12 to a
 * page, and shows the summed Monery of all matches. A page privilege check runs first. The select
 * and deselect handlers tick the CheckBox1 control in each item. The delete handler removes the
 * checked ids from HLShop_Records and rebinds only when rows were actually deleted.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web.Admin;
using MelneNex.Common;

public partial class SeltaRa_Admin_FeeCount : Admin
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower((int)Privilege.Client_ChargeItemView))
        {
            WriteLog("View", Language.GetAdminMsg("Log/Access", "0"), "FeeCount");
            WriteRightErrMsg();
        }
        if (!IsPostBack)
        {
            BindList();
        }
    }
    protected void BindList()
    {
		// A missing or unparsable "page" value comes back as 0 and is treated as page 1.
		int page = Fetch.GetID("page");
		if(page == 0) page=1;
		// The URL's UserName fills the box only on the first load. Postbacks search with whatever
		// the user typed.
		if (!IsPostBack) this.txtUserName.Text = Fetch.Get("UserName");
		string userName = this.txtUserName.Text.Replace("'", "''");
		MelneNex.Web.Pagination ppg= new MelneNex.Web.Pagination();
		// The same doubled-quote name filter is used for this page's rows and for the sum, so the
		// total covers every match rather than just the 12 shown.
		this.gvView.DataSource=ppg.GetDataTable("HLView_Records",page,12,"Id"," WHERE UserName LIKE'%"+userName+"%'","",this.conn);
		this.gvView.DataBind();
		
		// With no matching rows SUM returns NULL, which GetScalar gives as null: the total is then empty.
		this.lbCount.Text = Convert.ToString(this.conn.GetScalar("SELECT sum(Monery) FROM HLView_Records WHERE UserName LIKE'%"+userName+"%'"));
		// The raw box text is URL-encoded into the page links so that paging keeps the name
		// filter.
		ppg.P_LinkHead = "&UserName=" + Server.UrlEncode(this.txtUserName.Text);
		this.PagePanel.Text = ppg.ShowPagePanel();
    }

    protected void SearchButton_Click(object sender, EventArgs e)
    {
        BindList();
    }
    protected void Allselect_Click(object sender, EventArgs e)
    {
        // Every item must contain a CheckBox1 control, or the cast result is null and setting
        // Checked throws.
        for (int i = 0; i < this.gvView.Items.Count; i++)
        {
            CheckBox selectbox = (CheckBox)this.gvView.Items[i].FindControl("CheckBox1");
            selectbox.Checked = true;
        }
    }
    protected void Notselect_Click(object sender, EventArgs e)
    {
        for (int i = 0; i < this.gvView.Items.Count; i++)
        {
            CheckBox selectbox = (CheckBox)this.gvView.Items[i].FindControl("CheckBox1");
            selectbox.Checked = false;
        }
    }
    protected void ButDel_Click(object sender, EventArgs e)
    {
		string deletestr="";
        int count = 0;
        for (int i = 0; i < this.gvView.Items.Count; i++)
        {
            CheckBox selectbox = (CheckBox)this.gvView.Items[i].FindControl("CheckBox1");
			HiddenField hidbox = (HiddenField)this.gvView.Items[i].FindControl("HiddenID");
			int recordId;
            // Only ticked rows whose hidden id parses as an integer are added. Each id gets a
            // trailing comma, which the Substring below drops.
            if (selectbox.Checked && int.TryParse(hidbox.Value, out recordId))
            {
				deletestr=deletestr+recordId+",";
            }
        }
		try
		{
			// With nothing ticked the id string is empty and Substring throws. The catch logs it,
			// sets count to 0, and the list is not rebound.
			count=this.conn.Execute("delete HLShop_Records where ID in("+deletestr.Substring(0,deletestr.Length-1)+")");
		}
		catch(Exception ex)
		{
			StaticFun.WriteErrorLog(ex,"正常操作");
			count=0;
		}
        if (count>0)
        {
            BindList();
        }
    }
}
