/*
 * Lets a shop owner post a reply to a shop message or edit an existing one. Page_Load rejects
 * users with no shop and, on the first load of an update request, fills the text box when the
 * message belongs to the current user. ButAdd_Click updates that message after the same ownership
 * check, or saves a new reply to the query-string message ID, and reports the result through an
 * alert script. Button1 returns to the message list.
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

public partial class Shop_Manage_replay_shop_message : MelneNex.Web.Shop.Member.Member
{
    protected TextBox TxtMessage;
    protected Button ButAdd;
    protected Button Button1;
    protected HtmlInputHidden ComeUrl;
    private int ShopID;

    protected void Page_Load(object sender, EventArgs e)
    {
        ShopID = user.ShopID;
        // A ShopID of 0 or less means no shop, and the error message points to the page for
        // opening one.
        if (ShopID <= 0)
            WriteErrMsg("友情提示", MelneNex.Common.Language.GetMemberMsg("Common/NoShop"),"../Member/Shop_OpenShop.aspx");//您没有开店，请先开店
       
        if (!IsPostBack)
        {          
            if (Request["action"] != null && Request["action"] == "update" && Request["messageID"] != null)
            {               
                InitUpdateReplayMessage();
            }
        }
    }
    protected void ButAdd_Click(object sender, EventArgs e)
    {       
        string message = TxtMessage.Text;
        // Convert.ToInt32 gives 0 for a missing messageID and throws on a non-numeric one.
        int messageID = Convert.ToInt32(Request.QueryString["messageID"]);
        int member_id = user.UserID;
        Shop_Message bll = new Shop_Message(conn);

        if (Request["action"] != null && Request["action"] == "update")
        {
            // The && stops before updating when the stored M_UserID is not the current user, so
            // another user's message is left unchanged and the failure alert is shown.
            if (IsOwnMessage(bll.GetMessageByMessageID(messageID)) && bll.UpdateMessageByMessageID(messageID, message))
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "alert", "<script>alert('修改成功');location.href='shop_leave_message.aspx'</script>");
            }          
            else  this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "alert", "<script>alert('修改失败，请稍候再试')</script>");                      
        }
        else
        {
            // Without action=update the text is saved as a new reply to messageID, along with the
            // user's ID and name.
            if (bll.ReplayMessage(message, member_id, messageID,user.UserName))
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "alert", "<script>alert('回复成功');location.href='shop_leave_message.aspx'</script>", false);              
            }
            else this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "alert", "<script>alert('回复失败')</script>", false);  
        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {        
        Response.Redirect("shop_leave_message.aspx");
    }

    private bool IsOwnMessage(DataTable dt)
    {
        // IDs are compared as strings, and an empty table counts as not owned.
        return dt.Rows.Count > 0 && Convert.ToString(dt.Rows[0]["M_UserID"]) == user.UserID.ToString();
    }
    protected void InitUpdateReplayMessage()
    {
        Shop_Message bll = new Shop_Message(conn);

        // int.Parse throws on a non-numeric messageID, and IDs of 0 or less skip loading.
        int messageID = int.Parse(Request["messageID"]);
        if (messageID > 0)
        {
            DataTable dt = bll.GetMessageByMessageID(messageID);
            if (IsOwnMessage(dt))
            {
                TxtMessage.Text = dt.Rows[0]["M_Content"].ToString();
            }
        }
    }

  

}
