/*
 * Lets a shop owner act on VIP card rows ticked in GridView1: tick or clear all rows, delete or
 * change the level of the ticked cards, or move a cash amount from the signed-in user's balance to
 * each ticked card's user. Page_Load sends users without a positive ShopID to an error page. The
 * bulk handlers join the card IDs from each ticked row's second cell into one comma-separated
 * string, then call ObjectDataSource1.Update.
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

public partial class Shop_Manage_Shop_MyVIPUser : MelneNex.Web.Shop.Member.Member 
{
    int ShopID;
    protected void Page_Load(object sender, EventArgs e)
    {
        ShopID = user.ShopID;
        if (ShopID <= 0)
            WriteErrMsg("友情提示", Language.GetMemberMsg("Common/NoShop"), "../Member/Shop_OpenShop.aspx");
    }



    /// <summary>
    /// A row without CheckBox1 makes the cast yield null and the assignment throw.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        foreach (GridViewRow rows in this.GridView1.Rows)//物品记录拉循环
        {
            CheckBox cb = (CheckBox)rows.FindControl("CheckBox1");
            cb.Checked = true;
        }
    }
    protected void Button3_Click(object sender, EventArgs e)
    {
        foreach (GridViewRow rows in this.GridView1.Rows)//物品记录拉循环
        {
            CheckBox cb = (CheckBox)rows.FindControl("CheckBox1");
            cb.Checked = false;
        }
    }
    protected void Button2_Click(object sender, EventArgs e)
    {
        string cardstr = "";
        foreach (GridViewRow rows in this.GridView1.Rows)//物品记录拉循环
        {
            CheckBox cb = (CheckBox)rows.FindControl("CheckBox1");
            if (cb.Checked)
            {
                // Cells[1] holds the card ID, so ticking rows 5 and 9 builds "5,9,".
                cardstr = cardstr + rows.Cells[1].Text + ",";
            }
        }
        // An empty string here means no row was ticked, so nothing is sent.
        if (cardstr.Length > 1)
        {
            // Drops the trailing comma: "5,9," becomes "5,9".
            cardstr = cardstr.Remove(cardstr.Length - 1 );
            Shop_VIP iv = new Shop_VIP();
            iv.DeleteVIPS(cardstr);
            ObjectDataSource1.Update();
        }
    }
    protected void Button4_Click(object sender, EventArgs e)
    {
        string cardstr = "";
        foreach (GridViewRow rows in this.GridView1.Rows)//物品记录拉循环
        {
            CheckBox cb = (CheckBox)rows.FindControl("CheckBox1");
            if (cb.Checked)
            {
                cardstr = cardstr + rows.Cells[1].Text + ",";
            }
        }
        if (cardstr.Length > 1)
        {
            cardstr = cardstr.Remove(cardstr.Length - 1);
            Shop_VIP iv = new Shop_VIP();
            // The new level comes from DropDownList1, trimmed, and applies to every ticked card.
            iv.UpdateLevel(cardstr,DropDownList1.SelectedValue.Trim ());
            ObjectDataSource1.Update();
        }
    }


    protected void Button5_Click(object sender, EventArgs e)
    {
        int cardid = 0,userid=0,zjuserid=0;
        Shop_VIP iv = new Shop_VIP();
        UserBll ub = new UserBll();
        decimal zjbalance=0;

        // Ticked rows are counted first so the total cost can be checked before any money moves.
        int iscardnum = 0;
        foreach (GridViewRow rows in this.GridView1.Rows)//物品记录拉循环
        {
            CheckBox cb = (CheckBox)rows.FindControl("CheckBox1");
            if (cb.Checked)
            {
                iscardnum++;
            }
        }
        if (Text.ToDecimal(TxtMoney.Text) <= 0)
            return;

        // The payer is the session user, and a missing session key throws here.
        zjuserid =Int32.Parse (this.Session["Melnenex_UserID"].ToString());
        zjbalance = decimal.Parse( ub.GetUserByUserID(zjuserid).Rows[0]["Balance"].ToString());

        // For example, 10 for each of 3 ticked cards costs 30, which must not exceed the balance,
        // or nothing is moved.
        if (decimal.Parse(TxtMoney.Text) * iscardnum > zjbalance)
        {
            Button5.Text = "你的余额不足，请及时冲值";
            Button5.Width=200;
        }
        else
        {
            foreach (GridViewRow rows in this.GridView1.Rows)//物品记录拉循环
            {
                CheckBox cb = (CheckBox)rows.FindControl("CheckBox1");
                if (cb.Checked)
                {
                    cardid = Int32.Parse(rows.Cells[1].Text);
                    DataTable da = iv.GetSingleVIPCard(cardid);
                    // A card with no record is skipped, and the payer is not charged for it.
                    if (da.Rows.Count < 1)
                        continue;
                    userid = Int32.Parse(da.Rows[0]["UserID"].ToString());

                    // Each card has its own transaction. A failure rolls back only that card and
                    // ends the loop, so transfers already committed for earlier cards stay.
                    conn.BeginTransaction();
                    try
                    {
                        conn.ExecuteTransaction("Update [HL_User] Set Balance=Balance+" + decimal.Parse(TxtMoney.Text) + " Where UserID=" + userid);

                        conn.ExecuteTransaction("Update [HL_User] Set Balance=Balance-" + decimal.Parse(TxtMoney.Text) + " Where UserID=" + zjuserid);
                    }
                    catch
                    {
                        conn.Rollback();
                        return;
                    }
                    conn.Commit();
                    Shop_BankrollItem shopb= new Shop_BankrollItem();
                    // The ledger entry is written after the commit, outside the transaction.
                    shopb.AddBankrollItem(userid, zjuserid, decimal.Parse(TxtMoney.Text), 3,0 ,  0,  0, 1, -1, 0, "管理会员时，给客户送现金券",  "卖家已经确认");
                }
            }
            // This text is also shown when no row was ticked.
            Button5.Text = "恭喜你，操作完成";
        }
    }
}
