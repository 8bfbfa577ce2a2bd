/*
 * Shows one message from query-string values and lets a signed-in user post a reply to it.
 * Page_Load hides the submit button from anonymous visitors. It fills the sender, date and text
 * labels by URL-decoding and then HTML-encoding each value. Submit_Click checks the captcha
 * against the session and passes the HTML-encoded reply to Shop_Message.ReplayMessage, with msg_id
 * as the parent. On success it redirects to the request or product message list, chosen by
 * msgType.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Web.Shop;
using MelneNex.Common;

namespace MelneNex.Web.Shop
{
    public partial class Shop_Auction_Replay_Product_Msg : MelneNex.Web.Shop.Shop
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Marks the hidden type field as Request when the raw URL contains
            // Replay_Product_Msg.aspx.
            if (Request.RawUrl.Contains("Replay_Product_Msg.aspx"))
                H_RequestType.Value = "Request";

            if (!user.CheckUserLogin())
            {
                login.Text = "你要先登录才能回复";
                login.NavigateUrl = "Passport/Login.aspx?ComeUrl=" + this.Page.Request.Url.ToString();
                Submit.Visible = false;
            }
            else Submit.Visible = true;

            // Only values equal to "" stop here. A parameter that is absent is null, so it passes
            // on to the label code below. Response.End ends the request, so the labels are not
            // filled.
            if (Request.QueryString["msg_id"] == "" || Request.QueryString["requester_name"] == "" ||
                 Request.QueryString["request_date"] == "" || Request.QueryString["request_text"] == "")
            {
                Response.Write("出错啦！");
                Response.End();
            }

            SenderName.Text = Server.HtmlEncode(Server.UrlDecode(Request.QueryString["requester_name"]));
            Request_date.Text = Server.HtmlEncode(Server.UrlDecode(Request.QueryString["request_date"]));
            Request_Text.Text = Server.HtmlEncode(Server.UrlDecode(Request.QueryString["request_text"]));
        }
        protected void Submit_Click(object sender, EventArgs e)
        {
            if (CheckValidateCode())
            {
                // HtmlEncode leaves digits unchanged; a non-numeric msg_id throws FormatException
                // here.
                int msgPid = Convert.ToInt32(Server.HtmlEncode(Request.QueryString["msg_id"]));
                string senderName = user.UserName;
                int senderID = user.UserID;

                string messageContent = Server.HtmlEncode(MsgArea.Text);
              
                
             
                MelneNex.Web.Shop_Message smsg = new Shop_Message();

                if (smsg.ReplayMessage(messageContent, senderID, msgPid, senderName))
                {
                    // A msgType of Request sends the user back to the request's message list by
                    // RequestID; anything else goes back by ProductID.
                    if (Request["msgType"] != null && Request["msgType"] == "Request") //区分求购与商品
                        Response.Redirect("Auction_Message.aspx?msgType=Request&productID=" + Request["RequestID"]);
                    else
                        Response.Redirect("Auction_Message.aspx?productID=" + Request["ProductID"]);
                }
                else
                {
                    // This runs whenever ReplayMessage returns false. The text suggests an
                    // existing reply or the user's own message as causes.
                    err_tips.Text = "很抱歉，回复失败，请刷新后再回复,可能已经对留言回复或者那留言是自己的";
                    err_tips.CssClass = "tips_wrong";
                }
            }
            else
            {
                err_tips.Text = "验证码错误,请重新输入";
                err_tips.CssClass = "tips_wrong";
            }
        }

        public bool CheckValidateCode()
        {

            if (this.Session["CheckCode"] == null)
                return false;
            // The comparison ignores case, so "AbC" matches "abc". With no code in the session,
            // the check fails.
            return string.Compare(this.Session["CheckCode"].ToString().ToLower(), CheckCode.Text.ToLower(), true) == 0;
        }
    }
}
