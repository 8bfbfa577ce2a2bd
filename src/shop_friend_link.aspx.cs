/*
 * Manages a shop's friend links. The owner types another user's name to link that user's shop,
 * sees the linked shops in a grid with a count, and deletes checked rows. An add runs through a
 * chain of checks: empty name, self, unknown user, no shop, duplicate link and limit reached. Each
 * failed check ends with a message box. A successful add inserts the link, clears the input, sends
 * a system message and rebinds the grid. Every path that changes links then calls
 * DataBandGVFriendLink so that the grid and the count label match the stored links.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MelneNex.Web.Shop.Member;
using MelneNex.Common;
using MelneNex.Web;


public partial class Shop_Manage_shop_friend_link : MelneNex.Web.Shop.Member.Member 
{

    /// <summary>
    /// Set from the signed-in user on each load, and every link query and change is scoped by it.
    /// </summary>
    private int ShopID =-1;
    protected void Page_Load(object sender, EventArgs e)
    {
        ShopID = user.ShopID;
        // A value of zero or less means the user has no shop, and WriteErrMsg is given the page
        // for opening one.
        if (ShopID <= 0)
            WriteErrMsg("友情提示", Language.GetMemberMsg("Common/NoShop"), "../Member/Shop_OpenShop.aspx");

        if (!IsPostBack)
        {
            DataBandGVFriendLink();
        }
    }

    protected void ButAddFrientLike_Click(object sender, EventArgs e)
    {
       // The name is trimmed and passed through Text.ReplaceBadChar before any check, so the
       // comparisons and lookups all use the cleaned form.
       string username = Text.ReplaceBadChar(this.TxtU_NickName.Text.Trim());
        if (string.IsNullOrEmpty(username))
        {
            MelneNex.Data.MessageBox.Show(this, "输入不能为空！");
        }
        else
        {
            // The comparison is exact and case-sensitive, so the typed name must match the stored
            // user name character for character.
            if (username == user.UserName)
            {

                MelneNex.Data.MessageBox.Show(this, "不能添加自己！");
            }
            else
            {
                int userid = -1;
                UserBll userbll = new UserBll();
                DataTable dtuser = new DataTable();
                dtuser = userbll.GetUserByUserName(username);
                int countuser = dtuser.Rows.Count;

                if (countuser <= 0)
                {
                    MelneNex.Data.MessageBox.Show(this, "没有此用户");
                    return;
                }

                // Only the first returned row is used.
                userid = int.Parse(dtuser.Rows[0]["UserID"].ToString());

                // A DBNull value prints as an empty string, so the "" test also covers a null
                // column; "-1" and "0" are the other values that mean no shop.
                if (dtuser.Rows[0]["ShopID"] == null || dtuser.Rows[0]["ShopID"].ToString()=="" ||dtuser.Rows[0]["ShopID"].ToString()== "-1" ||dtuser.Rows[0]["ShopID"].ToString()=="0")
                {
                    MelneNex.Data.MessageBox.Show(this, "此用户还没开店");
                    return;
                }

                Shop_FriendLink sfl=new Shop_FriendLink ();

                // The duplicate check comes before the limit check, so adding an existing link
                // again reports the duplicate even when the shop is full.
                if ( sfl.ExistFriendLink(ShopID,userid))
                {
                    MelneNex.Data.MessageBox.Show(this, "此连接已经存在了");
                    return;
                }

                if (sfl.IsMaxLink(ShopID) )
                {
                    MelneNex.Data.MessageBox.Show(this, "已达到最大的连接数量35");
                    return;
                }
                // Stores the other user's id, not their shop id.
                sfl.InsertFriendLink (ShopID ,userid );
                // The box is cleared only after a successful insert, so the name stays in place
                // after every rejected attempt.
                this.TxtU_NickName.Text = "";
                //发送消息
                string ssr = this.user.UserName;
                MessageBll asd = new MessageBll();
                // The body links to this shop's page by ShopID and shows the current user's name,
                // and the added user's name is passed further down the argument list.
                asd.AddMessage(ssr, "Users", "系统消息---新友情链接", "你的店铺已经被<a href='../Shop1/myShop.aspx?ID=" + this.ShopID +
                 "' target='_blank'>" + ssr + "</a>加为友情链接;" ,  0, 0, 1, 0,username , "0", 1);
                DataBandGVFriendLink();
            }
        }
      
}

    private void DataBandGVFriendLink()
    {
        Shop_FriendLink shopsc = new Shop_FriendLink();
        GVFriendnLink.DataSource = shopsc.GetFriendLinkByShopID(ShopID);
        GVFriendnLink.DataBind();
    }

    protected void GridViewLink_Updated(object sender, GridViewUpdatedEventArgs e)
    {
    }
    protected void GVFriendnLink_DataBound(object sender, EventArgs e)
    {

        // This runs after each DataBind, so the label shows how many rows the grid has just
        // rendered.
        LabFriendLinkCount.Text = GVFriendnLink.Rows.Count.ToString();
    }
    protected void CheckAllFriendLink_CheckedChanged(object sender, EventArgs e)
    {
        // Sets each row's checkbox to the state of the select-all box.
        if (CheckAllFriendLink.Checked)
        {
            foreach (GridViewRow gr in GVFriendnLink.Rows)
            {
                CheckBox che = (CheckBox)gr.Cells[0].FindControl("CheckFriendLink");
                che.Checked = true;
            }
        }
        else
        {
            foreach (GridViewRow gr in GVFriendnLink.Rows)
            {
                CheckBox che = (CheckBox)gr.Cells[0].FindControl("CheckFriendLink");
                che.Checked = false;
            }
        }
    }
    protected void ButDeleteFrientLink_Click1(object sender, EventArgs e)
    {
        Shop_FriendLink slc = new Shop_FriendLink();
        int gs = 0;
       foreach (GridViewRow gr in GVFriendnLink.Rows)
       {
           int  linkid =-1;
           CheckBox che = (CheckBox)gr.Cells[0].FindControl("CheckFriendLink");
           // The link id is read from the checkbox Text before Checked is tested, so every row,
           // checked or not, must carry an integer there or int.Parse throws.
           linkid = int.Parse(che.Text);

           if (che.Checked)
           {
               slc.DeleteFriendLink(ShopID ,linkid );
               // gs counts the deletions for the message, so two checked rows give a message
               // saying 2 records were deleted.
               gs = gs + 1;
           }
       }
       if (gs > 0)
       {
           MelneNex.Data.MessageBox.Show(this, "你已经成功地删除了" + gs + "条记录");
            // The grid is rebound only when something was deleted.
            DataBandGVFriendLink();
       }
       else
       {
           MelneNex.Data.MessageBox.Show(this, "请你先选好要删除的记录");
       }
        
       
    }
    protected void CheckAllFriendLink_CheckedChanged1(object sender, EventArgs e)
    {
        // Same toggle as CheckAllFriendLink_CheckedChanged.
        if (CheckAllFriendLink.Checked)
        {
            foreach (GridViewRow gr in GVFriendnLink.Rows)
            {
                CheckBox che = (CheckBox)gr.Cells[0].FindControl("CheckFriendLink");
                che.Checked = true;
            }
        }
        else
        {
            foreach (GridViewRow gr in GVFriendnLink.Rows)
            {
                CheckBox che = (CheckBox)gr.Cells[0].FindControl("CheckFriendLink");
                che.Checked = false;
            }
        }
    }
}
