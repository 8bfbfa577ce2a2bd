/*
 * Lets a signed-in member list, read, reply to and delete shop messages in which the member is
 * sender or receiver. Page_Load uses the query string action and MessageID to choose between the
 * grid panel and a read or send panel. GridView1_RowDataBound turns stored contact IDs into
 * external presence images. A reply runs in three steps: btnReply_Click redirects to action=send,
 * BandMessage prefills the form, and ButdSend_Click inserts the reply and flags the original. All
 * of these get message lookups from the lazily created ObjShop_Message.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using MelneNex.Common;
using MelneNex.Data;
using MelneNex.Web.Shop.Member;

public partial class Member_Shop_Buyer_Message : Member
{
    /// <summary>
    /// Backing field for ObjShop_Message. It stays null until first read, so no message helper is
    /// built on requests that never look a message up.
    /// </summary>
    private MelneNex.Web.Shop_Message objShop_Message;
    public MelneNex.Web.Shop_Message ObjShop_Message
    {
        get
        {
            if (objShop_Message == null)
            {
                // Created on first access with the page's connection and reused for the rest of
                // the request.
                objShop_Message = new MelneNex.Web.Shop_Message(conn);
            }
            return objShop_Message;
        }
        set
        {
            objShop_Message = value;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    { 
        // Set on every request, postbacks included, so each rebind of the grid is filtered to the
        // current user, such as the rebind after a delete.
        ObjectDataSource1.SelectParameters["UserID"].DefaultValue = user.UserID.ToString();
        if (!IsPostBack)
        {
            PnlGvList.Visible = true;
            pnlRendMessage.Visible = false;
            if (Fetch.Get("action") == "read")
            {
                if (Fetch.GetID("MessageID") > 0)
                {
                    int MagID = Fetch.GetID("MessageID");
                    DataTable row = ObjShop_Message.GetMessageByMessageID(MagID);
                    // Content is filled only when the row exists and IsOwnMessage passes.
                    // Otherwise the read panel is still shown but stays empty.
                    if (row.Rows.Count>0 && IsOwnMessage(row.Rows[0]))
                    {
                        ltrReadSenderName.Text = row.Rows[0]["M_SenderName"].ToString();
                        ltrReadContent.Text = row.Rows[0]["M_Content"].ToString();
                    }
                    PnlGvList.Visible = false;
                    pnlRendMessage.Visible = true;
                    readPanel.Visible = true;
                    SendPanel.Visible = false;
                }
            }
            // BandMessage prefills the recipient and a quoted copy of the original. The panels
            // switch whether or not that lookup succeeds.
            if (Fetch.Get("action") == "send")
            {
                if (Fetch.GetID("MessageID") > 0)
                {
                    int MegID = Fetch.GetID("MessageID");
                    BandMessage(MegID);
                    PnlGvList.Visible = false;
                    pnlRendMessage.Visible = true;
                    readPanel.Visible = false;
                    SendPanel.Visible = true;
                }
            }
            GridView1.DataBind();
        }
    }
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            bool EchoQQ = false, EchoTaoBao = false;
            // Both flags are forced on, so each row's images depend only on whether the bound
            // value is non-empty.
            EchoQQ = true;
            EchoTaoBao = true;
            Image QQ = (Image)e.Row.FindControl("QQImage");
            // ImageUrl arrives holding the raw contact ID from data binding. A non-empty ID is
            // wrapped into a presence image address, and an empty one hides the image.
            if (EchoQQ && QQ.ImageUrl != "")
            {
                QQ.ImageUrl = "http://wpa.qq.com/pa?p=1:" + QQ.ImageUrl + ":4";
            }
            else
            {
                QQ.Visible = false;
            }
            Image TaoBao = (Image)e.Row.FindControl("TaobaoImage");
            if (EchoTaoBao && TaoBao.ImageUrl != "")
            {
                // The ID is URL-encoded before it goes into the query string. The matching link's
                // NavigateUrl, also bound to the raw ID, is rewritten into a chat address.
                TaoBao.ImageUrl = "http://amos1.taobao.com/online.ww?v=2&uid=" + Server.UrlEncode(TaoBao.ImageUrl) + "&s=2";
                HyperLink hl = (HyperLink)e.Row.FindControl("TaobaoLink");
                hl.NavigateUrl = "http://amos1.taobao.com/msg.ww?v=2&Uid=" + Server.UrlEncode(hl.NavigateUrl) + "&s=2";
            }
            else
            {
                TaoBao.Visible = false;
            }
        }
    }
    protected void DelMessage_Click(object sender, EventArgs e)
    {
        
        // Collects the hidden message IDs of every checked row first, then deletes them one by
        // one.
        ArrayList al = new ArrayList();
        for (int i = 0; i < GridView1.Rows.Count; i++)
        {
            CheckBox CheckBox1 = (CheckBox)GridView1.Rows[i].FindControl("MessageSelect");
            HiddenField HdID = (HiddenField)GridView1.Rows[i].FindControl("HiddenID");
            if (CheckBox1.Checked)
            {
                al.Add(HdID.Value);
            }
        }
        for (int i = 0; i < al.Count; i++)
        {
            // int.Parse forces each ID to a number. The user condition removes a row only when the
            // current user sent or received it, so an ID the user is not party to affects zero
            // rows.
            int exectint = conn.Execute("delete HLShop_Message where M_ID=" + int.Parse(al[i].ToString()) + " and (M_UserID=" + user.UserID.ToString() + " or M_ReceiverID=" + user.UserID.ToString() + ")");
        }
        // Rebinding shows the list without the deleted rows.
        GridView1.DataBind();
    }

    protected void ButdSend_Click(object sender, EventArgs e)
    {
        // Stays 0 when the query string has no positive MessageID. No row matches 0, so the name,
        // product and receiver keep their defaults.
        int SendMessageID = 0;
        if (Fetch.GetID("MessageID") > 0)
        {
            SendMessageID = Fetch.GetID("MessageID");
        }
        string SendName = "";
        int ProductID = 0;
        int ReceiverID = 0;
        DataTable Ta = ObjShop_Message.GetMessageByMessageID(SendMessageID);
        if (Ta.Rows.Count > 0)
        {
            SendName = Ta.Rows[0]["M_SenderName"].ToString();
            if (Ta.Rows[0]["M_ProductID"] != DBNull.Value)
            {
                ProductID = Convert.ToInt32(Ta.Rows[0]["M_ProductID"].ToString());
            }
            if (Ta.Rows[0]["M_UserID"] != DBNull.Value)
            {
                // The original's author, M_UserID, becomes the reply's receiver.
                ReceiverID = Convert.ToInt32(Ta.Rows[0]["M_UserID"].ToString());
            }
        }
        
        // The reply records the current user as author and the original ID as M_ReplayID. The
        // receiver name comes from ltrSendName, which BandMessage filled.
        IDbDataParameter[] prams = {
				conn.CreateParameter("@M_ReplayID", DbType.String, SendMessageID),
			    conn.CreateParameter("@M_Type", DbType.Int32, 0),
                conn.CreateParameter("@M_ProductID",DbType.Int32,ProductID),
                conn.CreateParameter("@M_ShopID", DbType.Int32, 0),
				conn.CreateParameter("@M_DateTime", DbType.String, DateTime.Now.ToString()),
                conn.CreateParameter("@M_UserID", DbType.Int32, user.UserID),
				conn.CreateParameter("@M_Status", DbType.Boolean, 1),
				conn.CreateParameter("@M_Content", DbType.String, txtContent.Text),
				conn.CreateParameter("@M_ReceiverID", DbType.Int32,ReceiverID),
				conn.CreateParameter("@M_SenderName", DbType.String, user.UserName),
				conn.CreateParameter("@M_ReceiverName", DbType.String,ltrSendName.Text),
				conn.CreateParameter("@M_UserType", DbType.String, "saler")
			};
        string Sql = "INSERT INTO [HLShop_Message] ([M_ReplayID], [M_Type], [M_ProductID], [M_ShopID], [M_DateTime], [M_UserID], [M_Status], [M_Content], [M_ReceiverID], [M_SenderName], [M_ReceiverName], [M_UserType]) VALUES (@M_ReplayID, @M_Type, @M_ProductID, @M_ShopID,@M_DateTime , @M_UserID, @M_Status, @M_Content, @M_ReceiverID, @M_SenderName, @M_ReceiverName, @M_UserType)";
        int SendResult = conn.Execute(Sql, prams);
        // If the insert affects no rows, no message is shown at all.
        if (SendResult > 0)
        {
            // Marks the original as handled. Success requires both the insert and this update to
            // touch at least one row.
            string Sql2 = "update HLShop_Message set M_Status=1 where M_ID=" + SendMessageID;
            int SendResult2 = conn.Execute(Sql2);
            if (SendResult > 0 && SendResult2 > 0)
            {
                WriteSuccessMsg("", "留言发送成功！", "Shop_Buyer_Message.aspx");
            }
            else
            {
                WriteErrMsg("", "留言发送失败", "");
            }
        }
    }

    protected void btnReply_Click(object sender, EventArgs e)
    {
        
        if (Fetch.GetID("MessageID") > 0)
        {
            int mess = Fetch.GetID("MessageID");
            // The original ID travels along so the send branch of Page_Load can prefill the reply.
            Response.Redirect("Shop_Buyer_Message.aspx?action=send&MessageID="+mess);
        }
    }
    private bool IsOwnMessage(DataRow r)
    {
        string uid = user.UserID.ToString();
        // Convert.ToString turns DBNull into an empty string, so a null column never matches.
        // Example: user 7 owns a row with M_UserID 3 and M_ReceiverID 7.
        return Convert.ToString(r["M_UserID"]) == uid || Convert.ToString(r["M_ReceiverID"]) == uid;
    }
    private void BandMessage(int MsgID)
    {
        DataTable dt = ObjShop_Message.GetMessageByMessageID(MsgID);
        // Exactly one row is required. Zero rows, or a message the user is neither party to, ends
        // in the not-found error.
        if (dt.Rows.Count==1 && IsOwnMessage(dt.Rows[0]))
        {
            ltrSendName.Text = dt.Rows[0]["M_SenderName"].ToString();
             // Two empty lines come first so the user types above the separator. Below it come a
             // header naming the original sender and then their text.
             txtContent.Text=Environment.NewLine + Environment.NewLine + "------------------------------------------" + Environment.NewLine
                            +"在【" + dt.Rows[0]["M_SenderName"].ToString()  +"】留言中提到：" +Environment.NewLine+ dt.Rows[0]["M_Content"].ToString();
        }
        else
        {
            WriteErrMsg("", Language.GetMemberMsg("Common/NotData"), "");
        }
    }

}
