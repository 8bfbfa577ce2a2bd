/*
 * Message board page for a shop owner. Page_Load binds the member's shop ID into
 * MessageDataSource, and two placeholders switch between the list and the compose form.
 * ButAdd_Click posts a shop-wide message through Shop_Message.InsertMessage and rebinds GridView3.
 * GridView3_DataBound turns the reply link into an edit link on rows that already carry a reply.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web.Shop.Member;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Data;

public partial class Shop_Manage_shop_leave_message : MelneNex.Web.Shop.Member.Member
{
    private int M_Type = 0; //1:买家对卖家公告，2:买家对某商品的留言 3:商品限购、限制区域
    /// <summary>
    /// Kept at -1 when posting, so a notice from this page is not tied to any product.
    /// </summary>
    private int M_ProductID = -1;
    private int M_ShopID = -1;
    private int M_UserID = -1;
    private bool M_Status = false;
    private string M_Countent;


    public int ShopID = 0;

    protected void Page_Load(object sender, EventArgs e)
    {
        ShopID = user.ShopID;
        // A shop ID of zero or less means the member has no shop, and the message links to
        // Shop_OpenShop.aspx.
        if (ShopID <= 0)
            WriteErrMsg("友情提示", Language.GetMemberMsg("Common/NoShop"), "../Member/Shop_OpenShop.aspx");
        this.MessageDataSource.SelectParameters["ShopID"].DefaultValue = this.ShopID.ToString();
    }
    protected void LinkAddMessage_Click1(object sender, EventArgs e)
    {
        this.PlaceHolder2.Visible = false;
        this.PlaceHolder1.Visible = true;
    }
    protected void ButCancel_Click(object sender, EventArgs e)
    {
        TxtMessage.Text = "";
    }
    protected void ButAdd_Click(object sender, EventArgs e)
    {
        M_Countent = TxtMessage.Text;
        // Only type, shop, user and status are filled here; the fields are set on each click
        // rather than kept between requests.
        M_Type = 1;
        M_ShopID = ShopID;
        M_UserID = user.UserID;
        M_Status = true;
        Shop_Message message = new Shop_Message();
        message.InsertMessage(M_Type, M_ProductID, M_ShopID, M_UserID, M_Status, M_Countent, user.UserName, M_UserID, "所有买家", "saler", 0);

        // Rebinding shows the new message at once before switching back from the form to the list.
        GridView3.DataBind();
        this.PlaceHolder2.Visible = true;
        this.PlaceHolder1.Visible = false;
    }
    protected void GridView3_DataBound(object sender, EventArgs e)
    {
        foreach (GridViewRow gvr in GridView3.Rows)
        {
            if (gvr.RowType == DataControlRowType.DataRow) //如果数据行
            {
                Literal rcontent = (Literal)gvr.FindControl("ReplayContent");
                HyperLink replay = (HyperLink)gvr.FindControl("Replay");
                HiddenField rId = (HiddenField)gvr.FindControl("R_ID");


                // A row whose ReplayContent has text already has a reply, so its link is
                // relabelled and points to replay_shop_message.aspx with the row's R_ID and
                // action=update; other rows keep the link from the markup.
                if (rcontent.Text != "" && rcontent.Text != null)
                {
                    replay.Text = "修改回复";
                    replay.NavigateUrl = "replay_shop_message.aspx?messageID=" + rId.Value + "&action=update";
                }
            }
        }
    }

}
