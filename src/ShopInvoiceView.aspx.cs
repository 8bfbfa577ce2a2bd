/*
 * Administers shop invoices shown in GridView2. Page_Load adds a date-picker call to the begin and
 * end date boxes and checks power 21. GridView2_DataBound rewrites each row, shortening the dates
 * in cells 1 and 9 and replacing the invoice type code in cell 2 with its label. Deleting removes
 * one invoice by the ID in CommandName and rebinds the grid. Typing a seller name looks up the
 * user's ID and adds that user to DropDownList1 once, selecting the new entry.
 */
using global::System;
using global::System.Collections;
using global::System.Configuration;
using global::System.Data;
using global::System.Linq;
using global::System.Web;
using global::System.Web.Profile;
using global::System.Web.SessionState;
using global::System.Web.Security;
using global::System.Web.UI;
using global::System.Web.UI.WebControls;
using global::System.Web.UI.WebControls.WebParts;
using global::System.Xml.Linq;
using global::MelneNex.Web;
using global::MelneNex.Common;

public partial class SeltaRa_Admin_ShopInvoiceView : global::MelneNex.Web.Admin.Admin, global::System.Web.SessionState.IRequiresSessionState
{
    protected global::System.Web.UI.WebControls.TextBox txtSalername;
    protected global::System.Web.UI.WebControls.DropDownList DropDownList1;
    protected global::System.Web.UI.WebControls.ObjectDataSource ObjectDataSource2;
    protected global::System.Web.UI.WebControls.TextBox TxtUserName;
    protected global::System.Web.UI.WebControls.DropDownList DropInvoiceType;
    protected global::System.Web.UI.WebControls.TextBox TxtBeginDate;
    protected global::System.Web.UI.WebControls.TextBox TxtEndDate;
    protected global::System.Web.UI.WebControls.GridView GridView2;
    protected global::System.Web.UI.WebControls.ObjectDataSource ObjectDataSource1;

    protected void Page_Load(object sender, EventArgs e)
    {
        // The control's UniqueID is placed in the script so the picker writes its result into that
        // box in the given format.
        TxtBeginDate.Attributes.Add("onclick", "SelectDate(" + TxtBeginDate.UniqueID + ",'yyyy-MM-dd');");
        TxtEndDate.Attributes.Add("onclick", "SelectDate(" + TxtEndDate.UniqueID + ",'yyyy-MM-dd');");
        if (!admin.CheckAdminPower(21))
        {
            WriteLog("View", Language.GetAdminMsg("Log/Access", "0"), "Invoice");
            WriteRightErrMsg();
        }
    }
    protected void GridView2_DataBound(object sender, EventArgs e)
    {
        foreach (GridViewRow myRow in GridView2.Rows)
        {
            // Without power 21 the last column (cell 10) is hidden in every row.
            if (!admin.CheckAdminPower(21))
                myRow.Cells[10].Visible = false;


            // Empty cells are skipped; any other text must parse as a date, and it is shown in
            // short date form.
            if (myRow.Cells[1].Text != "")
            {
                myRow.Cells[1].Text = (DateTime.Parse(myRow.Cells[1].Text)).ToShortDateString();
            }
            if (myRow.Cells[9].Text != "")
            {
                myRow.Cells[9].Text = (DateTime.Parse(myRow.Cells[9].Text)).ToShortDateString();
            }
            ////0-地税普通发票
            //1-国税普通发票
            //2-增值税发票
            if (myRow.Cells[2].Text.Trim() == "0")
            {
                myRow.Cells[2].Text = "地税普通发票";
            }
            // The checks run one after another, but a cell already replaced by a label no longer
            // matches the later codes.
            if (myRow.Cells[2].Text.Trim() == "1")
            {
                myRow.Cells[2].Text = "国税普通发票";
            }
            if (myRow.Cells[2].Text.Trim() == "2")
            {
                myRow.Cells[2].Text = "增值税发票";
            }
        }

    }
    protected void GridView2_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
        e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
    }

    protected void Delete_ButtonOnClick(object sender, CommandEventArgs e)
    {
        if (!admin.CheckAdminPower(21))
        {
            WriteLog("Delete", Language.GetAdminMsg("Log/Access", "0"), "Invoice");
            WriteRightErrMsg();
        }
        String ID = "";
        try
        {
            // The parse only checks that CommandName is an integer; its result is discarded and
            // the original string is passed on as the ID.
            int.Parse(e.CommandName.ToString());
        }
        catch
        {
            WriteErrMsg("", Language.Get("Common/Fail", ""), "");
        }
        ID = e.CommandName.ToString();
        if (ID != "")
        {
            Shop_InvoiceItem Iitem = new Shop_InvoiceItem(conn);
            Iitem.DeleteInvoice(ID);
            // Rebinding the grid makes it fetch the list again after the delete.
            GridView2.DataBind();
        }

    }
    protected void txtSalername_TextChanged(object sender, EventArgs e)
    {
        // An empty box or an unknown name (ID of zero or below) leaves the list and the box
        // unchanged.
        if (txtSalername.Text != "")
        {
            UserBll bllUser = new UserBll();
            int UserId = bllUser.GetUserIDByUserName(txtSalername.Text);
            if (UserId > 0)
            {
                // If a user with this ID is already listed (for example value "42"), only the box
                // is cleared and no duplicate is added.
                foreach (ListItem myitem in DropDownList1.Items)
                {
                    if (myitem.Value == UserId.ToString())
                    {
                        txtSalername.Text = "";
                        return;
                    }
                }
                // The new entry shows the typed name, uses the user ID as its value and becomes
                // the selected item.
                ListItem thisitem = new ListItem();
                thisitem.Text = txtSalername.Text;
                thisitem.Value = UserId.ToString();
                DropDownList1.Items.Add(thisitem);
                DropDownList1.SelectedValue = UserId.ToString();
                txtSalername.Text = "";
            }
        }

    }
}
