/*
 * Admin page that creates or edits one announcement. Page_Load reads AnnounceID from the request.
 * When it is nonzero, the first load fills the form from the stored row through bandannouce and
 * leaves only the update button (Button2) visible. Otherwise only the add button (Button1) shows,
 * and the author box defaults to the current admin's name. Both buttons call CheckRight first,
 * which repeats the permission check and tests the two date boxes, then pass the form values to
 * AnnounceBll and show a success message that points back to Admin_Announce.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web.Admin;
using MelneNex.Web;
using MelneNex.Common;

public partial class SeltaRa_Admin_AddAnnounce : MelneNex.Web.Admin.Admin
{
    /// <summary>
    /// Zero means no announcement was requested; the value from Fetch.GetID is kept here so the
    /// permission log and the add/edit switch can use it.
    /// </summary>
    private int AnnounceID = 0;

    protected void Page_Load(object sender, EventArgs e)
    {
       AnnounceID = Fetch.GetID("AnnounceID");
        // Clicking either date box runs the client-side show_cele_date picker, with the control's
        // UniqueID passed as both the first and last argument.
        txtBeginDate.Attributes.Add("onClick", "show_cele_date(" + txtBeginDate.UniqueID + ",'','',"+ txtBeginDate.UniqueID + ");");
        txtEndDate.Attributes.Add("onClick", "show_cele_date(" + txtEndDate.UniqueID + ",'','',"+ txtEndDate.UniqueID + ");");
		//判断权限
		if(!admin.CheckAdminPower(2))
		{
			WriteLog("Modify",MelneNex.Common.Language.GetAdminMsg("Log/Access",AnnounceID.ToString()),"Announce");
			WriteRightErrMsg();//没有权限给出提示
		}

        if (!IsPostBack)
        {
            if (AnnounceID != 0)
            {
                this.bandannouce(AnnounceID);
                Button1.Visible = false;

            }
            else
            {
                Button2.Visible = false;
                txtzuozhe.Text = admin.AdminName;
            }
        }
      
    }

    protected void bandannouce(int AnnounceID)
    {

        AnnounceBll ann = new AnnounceBll(conn);
        DataTable dt = ann.GetAnnounceByAnnounceID(AnnounceID);
        if (dt.Rows.Count > 0)
        {

            // A missing date falls back to the current time. The begin date uses the default
            // DateTime text, while the end date below is built as year-month-day with no zero
            // padding, so month 3 shows as 3 rather than 03.
            this.txtBeginDate.Text = (dt.Rows[0]["AnnounceBegin"] == DBNull.Value ? DateTime.Now : Convert.ToDateTime(dt.Rows[0]["AnnounceBegin"])).ToString();
            this.txtcontent.Text = dt.Rows[0]["AnnounceContent"].ToString();
            DateTime dtm = dt.Rows[0]["AnnounceEnd"] == DBNull.Value ? DateTime.Now : Convert.ToDateTime(dt.Rows[0]["AnnounceEnd"]);
            this.txtEndDate.Text = dtm.Year + "-" + dtm.Month + "-" + dtm.Day;
            this.txtTitle.Text = dt.Rows[0]["AnnounceTitle"].ToString();
            string  auth = dt.Rows[0]["AnnounceOwner"].ToString();
            
            // A blank or whitespace-only stored owner is replaced by the current admin's name.
            if (auth.Trim()=="")
            {
                auth=admin.AdminName;
            }
            this.txtzuozhe.Text =auth;
            // Both lists are selected by the stored value, so that value must match one of their
            // items.
            this.dropImportant.SelectedValue = dt.Rows[0]["AnnounceImportant"].ToString();
            this.droptype.SelectedValue = dt.Rows[0]["AnnounceType"].ToString();


        }

    }

    protected void Button1_Click(object sender, EventArgs e)
    {
        CheckRight("AddNew");
        AnnounceBll ann = new AnnounceBll(conn);
        // The drop-down values are parsed as integers and both date boxes with DateTime.Parse,
        // which CheckRight has already tried on the same text.
        if (ann.AddAnnounce(txtTitle.Text, int.Parse(droptype.SelectedValue), int.Parse(dropImportant.SelectedValue), txtcontent.Text, txtzuozhe.Text, DateTime.Parse(txtBeginDate.Text), DateTime.Parse(txtEndDate.Text)))
        {
            WriteSuccessMsg("", MelneNex.Common.Language.GetAdminMsg("Common/AddSuccess"), "Admin_Announce.aspx");
        }

    }
    protected void Button2_Click(object sender, EventArgs e)
    {
        CheckRight("Modify");
        // The ID is read again from the request; zero means there is nothing to update and leads
        // to the parameter error below.
        AnnounceID = Fetch.GetID("AnnounceID");
        if (AnnounceID !=0)
        {
            AnnounceBll ann = new AnnounceBll();
            if (ann.UpdateAnnounce(AnnounceID, txtTitle.Text, int.Parse(droptype.SelectedValue), int.Parse(dropImportant.SelectedValue), txtcontent.Text, txtzuozhe.Text, DateTime.Parse(txtBeginDate.Text), DateTime.Parse(txtEndDate.Text)))
            {
                WriteSuccessMsg("", MelneNex.Common.Language.GetAdminMsg("Common/EditSuccess"), "Admin_Announce.aspx");
            }
        }
        else
         {
             WriteErrMsg("", MelneNex.Common.Language.GetAdminMsg("Common/ParamErr"), "");
        }
    }

    protected bool CheckRight(string str)
    {
        if (!admin.CheckAdminPower(2))
        {
            WriteLog(str, MelneNex.Common.Language.GetAdminMsg("Log/Access", AnnounceID.ToString()), "Announce");
            WriteRightErrMsg();
        }
        

        // The parsed dates are discarded; the block only tests that both boxes hold text
        // DateTime.Parse accepts, and shows a date format error otherwise.
        try
        {
            DateTime dtbegin = DateTime.Parse(txtBeginDate.Text);
            DateTime dtend = DateTime.Parse(txtEndDate.Text);
        }
        catch
        {
            WriteErrMsg("", MelneNex.Common.Language.Get("Common/DateTimeFormatErr"), "");
        }
        return true;
    }
}
