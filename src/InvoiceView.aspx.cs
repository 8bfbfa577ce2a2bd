/*
 * Lists the invoices of the current user as seller in GridView2, filtered by buyer name, date
 * range and invoice type, and lets the user edit one of them. Query runs on first load and after
 * each edit. GridView2_DataBound reformats the date cells and the type code of each row.
 * Button_Edit takes the invoice id from hfHidenId and saves the form values.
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
public partial class Shop_Member_Shop_InvoiceView : MelneNex.Web.Shop.Member.Member
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            Query(null, null);
            // Clicking either date box opens the client-side SelectDate picker for that box by its
            // UniqueID.
            TxtBeginDate.Attributes.Add("onclick", "SelectDate(" + TxtBeginDate.UniqueID + ",'yyyy-MM-dd');");
            TxtEndDate.Attributes.Add("onclick", "SelectDate(" + TxtEndDate.UniqueID + ",'yyyy-MM-dd');");
            btnConfirm.Attributes.Add("onClick", "hideDetail()");
        }
    }
    protected void Query(object sender, EventArgs e)
    {
        Shop_InvoiceItem invoice=new Shop_InvoiceItem(conn);
        // A blank date is replaced with a far bound, 2006-01-01 or 2500-01-01, so leaving a date
        // empty gives an open range. The filled value stays visible in the box.
        if(TxtBeginDate.Text.Trim().Length < 1)
            TxtBeginDate.Text = "2006-01-01";
        if(TxtEndDate.Text.Trim().Length < 1)
            TxtEndDate.Text = "2500-01-01";
        DataTable dt = invoice.GetInvoiceBySalerIDUserNameBegindateEndDate(user.UserID,TxtUserName.Text,TxtBeginDate.Text,TxtEndDate.Text,Convert.ToInt32(DropInvoiceType.SelectedValue));
        GridView2.DataSource = dt;
        GridView2.DataBind();
        dt.Dispose();

    }

    protected void GridView2_DataBound(object sender, EventArgs e)
    {
        foreach (GridViewRow gr in GridView2.Rows)
        {
            if (gr.Cells[1].Text != "")
            {
                // Cells 1 and 9 hold dates; non-empty text is shortened to the date part.
                // DateTime.Parse throws on text it cannot read.
                gr.Cells[1].Text = DateTime.Parse(gr.Cells[1].Text).ToShortDateString();
            }
            if (gr.Cells[9].Text != "")
            {
                gr.Cells[9].Text = DateTime.Parse(gr.Cells[9].Text).ToShortDateString();
            }
            // Type codes 0, 1 and 2 in cell 2 are replaced by their display names. Any other code
            // is left as it is.
            if (gr.Cells[2].Text.Trim() == "0")
            {
                gr.Cells[2].Text = "地税普通发票";
            }
            if (gr.Cells[2].Text.Trim() == "1")
            {
                gr.Cells[2].Text = "国税普通发票";
            }
            if (gr.Cells[2].Text.Trim() == "2")
            {
                gr.Cells[2].Text = "增值税发票";
            }
        }
    }
    protected void Button_Edit(object sender, EventArgs e)
    {
        // Convert.ToInt32 throws when the hidden id is empty or not numeric.
        int id=Convert.ToInt32(hfHidenId.Value);
        Shop_InvoiceItem invoice=new Shop_InvoiceItem(conn);
        DataTable dt = invoice.GetInvoiceByID(id);
        if(dt != null)
        {
            if(dt.Rows.Count > 0)
            {
               
                // The invoice title is copied from the stored row rather than the form. The other
                // fields come from the edit form, and the time is set to now. The grid is then
                // queried again to show the change.
                invoice.UpdateInvoice(txtInputer.Text,Convert.ToInt32(ddlInvoiceType.SelectedValue),txtInvoiceNum.Text,dt.Rows[0]["Invoicetitle"].ToString(),txtContent.Text,txtInvoiceDrawer.Text,DateTime.Now,id);
                Query(null,null);
            }
            dt.Dispose();
        }
    }
}
