/*
 * Lists every row of `HLMall_Message`, newest first, and lets the user read one message or delete
 * messages one at a time or in bulk. Each repeater row carries its message id in a "HiddenID"
 * hidden field and a "CheckBox1" selection box. The handlers reach these through the row. After a
 * delete that removes rows, the list is bound again, which also hides the content panel.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MelneNex.Web.Shop;
using MelneNex.Common;
using MelneNex.Common.xBaseClass;

public class SeltaRa_Mall_Message : MelneNex.Web.Shop.Shop
{
    protected Repeater Repeater1;
    protected TextBox ContentBox;
    protected PlaceHolder PlaceHolder1;

    protected void Page_Load(object sender, EventArgs e)
    {
        if(!IsPostBack)
        {
            MessageDataBind();
        }
    }
    public void MessageDataBind()
    {
        // Rebinding always hides the content panel, so content from an earlier view is not shown
        // beside a changed list.
        Repeater1.DataSource = conn.GetDataSet("select * from HLMall_Message order by CreateTime desc");
        Repeater1.DataBind();
        PlaceHolder1.Visible = false;
    }
    protected void SeeContent_Click(object sender, EventArgs e)
    {
        LinkButton lbt = sender as LinkButton;
        // The link button must sit directly inside the repeater item, because its parent is taken
        // as the row.
        RepeaterItem rl = lbt.Parent as RepeaterItem;
        HiddenField hidden = (HiddenField)rl.FindControl("HiddenID");
        DataTable dt = conn.GetDataTable("select Content from HLMall_Message where MessageID=" + int.Parse(hidden.Value));
        if(dt!=null&&dt.Rows.Count>0)
        {
        ContentBox.Text = dt.Rows[0]["Content"].ToString();
        PlaceHolder1.Visible = true;
        }
        // The hidden id is parsed to an integer before it is joined into the query.
        dt.Dispose();
    }
    protected void lbtDel_Click(object sender, EventArgs e)
    {
        int result = 0;
        LinkButton lbt = sender as LinkButton;
        RepeaterItem rl = lbt.Parent as RepeaterItem;
        HiddenField hidden = (HiddenField)rl.FindControl("HiddenID");
        // A failed delete is logged and counted as zero rows, so the list is not rebound.
        try
        {
            result = conn.Execute("delete HLMall_Message where MessageID=" + int.Parse(hidden.Value));
        }
        catch (Exception ex)
        {
            StaticFun.WriteErrorLog(ex, "正常操作");
            result = 0;
        }
        if (result > 0)
        {
            MessageDataBind();
        }
    }
    protected void Butdel_Click(object sender, EventArgs e)
    {
        int result = 0;
        string MessageIDs = "";
        // Builds a list such as "3,7," from checked rows whose ids parse, and the last comma is
        // cut before querying. With nothing checked, `Substring(0, -1)` throws inside the try,
        // which is logged, and nothing is deleted.
        for (int i = 0; i < Repeater1.Items.Count; i++)
        {
            CheckBox cbx = (CheckBox)Repeater1.Items[i].FindControl("CheckBox1");
            HiddenField hidden = (HiddenField)Repeater1.Items[i].FindControl("HiddenID");
            int MessageID;
            if (cbx.Checked && int.TryParse(hidden.Value, out MessageID))
            {
                MessageIDs += MessageID + ",";
            }
        }
        try
        {
            result = conn.Execute("delete HLMall_Message where MessageID in(" + MessageIDs.Substring(0, MessageIDs.Length - 1) + ")");
        }
        catch (Exception ex)
        {
            StaticFun.WriteErrorLog(ex, "正常操作");
            result = 0;
        }
        if (result > 0)
        {
            MessageDataBind();
        }
    }
    /// <summary>
    /// Selection is set on the server, so the page posts back to check or clear every row's box.
    /// </summary>
    protected void Allselect_Click(object sender, EventArgs e)
    {
        for (int i = 0; i < Repeater1.Items.Count; i++)
        {
            CheckBox cbx = (CheckBox)Repeater1.Items[i].FindControl("CheckBox1");
            cbx.Checked = true;
        }
    }
    protected void NotSelect_Click(object sender, EventArgs e)
    {
        for (int i = 0; i < Repeater1.Items.Count; i++)
        {
            CheckBox cbx = (CheckBox)Repeater1.Items[i].FindControl("CheckBox1");
            cbx.Checked = false;
        }
    }
}
