/*
 * Serves an admin page for online payment settings. On the first load it shows either a list of
 * settings or a form for one setting, chosen from the query string. The list's command handler
 * flips a record's active flag and redraws the list. OnSubmit turns the form data source's return
 * value into a success or failure message.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelneNex.Common;
using MelneNex.Web;

public partial class SeltaRa_Admin_OnLinePaySeting : MelneNex.Web.Admin.Admin
{
    /// <summary>
    /// Set only on the first load; each request gets a new page object, so this is 0 again on every
    /// postback.
    /// </summary>
    int PayID = 0;
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            PayID = Fetch.GetID("pID");
            // The form is shown when pID is positive or Action is "add". Only "add" switches it to
            // insert mode; otherwise it keeps the mode set in the markup.
            if (PayID > 0 || (Fetch.Get("Action") != null && Fetch.Get("Action") == "add"))
            {
                FormView1.Visible = true;
                GridView1.Visible = false;
                if (Fetch.Get("Action") != null && Fetch.Get("Action") == "add")
                    FormView1.DefaultMode = FormViewMode.Insert;

                // The source is assigned here, before DataBind, so the form loads its record
                // through ObjectDataSource2 and not through a source that is never bound.
                FormView1.DataSourceID = "ObjectDataSource2";
                FormView1.DataBind();
            }
            else
            {
                BindList();
            }
        }
    }

    protected void BindList()
    {
        GridView1.DataSourceID = "ObjectDataSource1";
        GridView1.DataBind();
    }

    protected void SetActive(object sender, CommandEventArgs e)
    {

        if (e.CommandArgument !=null && e.CommandName !=null )
        {
            // CommandArgument carries the current flag and CommandName the record id. Both go
            // through Convert.ToInt32, which throws on non-numeric text.
            int actionValue = Convert.ToInt32(e.CommandArgument);
            // Only 1 becomes 0; any other value becomes 1. For example "0" gives 1, and "5" also
            // gives 1.
            actionValue = actionValue == 1 ? 0 : 1;
            
            int id = Convert.ToInt32(e.CommandName);
            if (id > 0)
            {
                OnlinePaySeting payment = new OnlinePaySeting(conn);
                payment.SetActive(id, actionValue);
                BindList();
            }
        }
    }
    protected void OnSubmit(object sender, ObjectDataSourceStatusEventArgs e)
    {
        if (e.ReturnValue != null)
        {
            // Compares the return value's text without regard to case, so a boolean true ("True")
            // counts as success and everything else as failure.
            if (e.ReturnValue.ToString().ToLower() == "true")
            {
                this.WriteSuccessMsg("",Language.GetAdminMsg("Common/EditSuccess"), "Admin_OnLinePaySeting.aspx");
            }
            else
            {
                this.WriteErrMsg("", Language.GetAdminMsg("Common/EditFail", "0"), "");
            }
        }
        else
        {
            this.WriteErrMsg("", Language.GetAdminMsg("Common/EditFail", "0"), "");
        }
    }
}
