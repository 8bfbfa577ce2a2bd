/*
 * Lists the current user's bounty tasks: the ones they joined when type is attend_1, or the ones
 * they published when type is attend_2. On first load it binds the grid and then runs a sweep over
 * all tasks. The sweep marks expired tasks with status 7 and adds each one's price back to its
 * owner's balance. Row binding shows or hides the edit, give and end links for each row. The
 * search button rebinds with the selected status and the title text. The two AttendBind overloads
 * differ only in parameter order: (string, int) serves joined tasks and (int, string) serves
 * published ones.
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
using MelneNex.Web.DataHelper;

public partial class Witkey_AttendWitkey : MelneNex.Web.Shop.Shop
{
    private string type = "";
    /// <summary>
    /// A static lock, so only one sweep runs at a time across all requests in the process.
    /// </summary>
    private static readonly object UpdateEndLock = new object();
    protected void Page_Load(object sender, EventArgs e)
    {
        // Read on every request, postbacks included, because search_Click chooses its list from
        // this value.
        type = Request.QueryString["type"].ToString();
        if (!IsPostBack)
        {
            if (type == "attend_1")
            {
                Label_Title.Text = "我参加的悬赏任务";

            }
            if (type == "attend_2")
            {
                Label_Title.Text = "我发布的悬赏任务";
            }
            // Runs only on the first load. Postbacks keep the grid from view state unless
            // search_Click rebinds it.
            Initpage();
        }
    }

    protected void Initpage()
    {
        if (type == "attend_1")
        {
            AttendBind("",0);
            Label_Title.Text = "我参加的悬赏任务";
        }
    
        if (type == "attend_2")
        {
            AttendBind(0,"");
            Label_Title.Text = "我发布的悬赏任务";
        }
        // The sweep runs after binding, so the grid just shown still reflects statuses from before
        // this sweep.
        UpdateEnd();
    }

    protected void UpdateEnd()
    {
        lock (UpdateEndLock)
        {
        Shop_Witkey w = new Shop_Witkey(conn);
        DataTable dt = w.GetWitkeyAll();
        DateTime dtnow = System.DateTime.Now;
        foreach (DataRow dr in dt.Rows)
        {
            // The end time is compared with the server's local clock.
            DateTime dtend = Convert.ToDateTime(dr["ww_EndTime"]);
            if (dtnow >= dtend)
            {
                string statu = dr["ww_Statu"].ToString();
                // A task changes only when its status is none of 1, 5, 6, 7, 8 or 9. Setting it to
                // 7 makes later sweeps skip it, so the price is credited back once.
                if ((statu != "8") && (statu != "9") && (statu != "7") && (statu != "5") && (statu != "6") && (statu != "5") && (statu != "1"))
                {
                    w.UpdateWitkeyStatu(Convert.ToInt32(dr["ww_Id"]), 7);
                    int UID = Convert.ToInt32(dr["ww_Uid"]);
                    UserBll u = new UserBll(conn);
                    DataTable dtuser = u.GetUserByUserID(UID);
                    // The new balance is the old Balance plus ww_xsPrice, and UserEP is passed
                    // unchanged. A balance of 100 with a price of 20 becomes 120.
                    u.UpdateUserScope(UID, Convert.ToDecimal(dtuser.Rows[0]["Balance"]) + Convert.ToDecimal(dr["ww_xsPrice"]), Convert.ToInt32(dtuser.Rows[0]["UserEP"]));
                }
            }
        }
        }
    }

    protected void AttendBind(int statu,string title)
    {
        Shop_Witkey w = new Shop_Witkey(conn);
        // Published-tasks query for this user, filtered by the status and title passed in.
        GridView1.DataSource = w.GetWitkeyAllByType(user.UserID, 1,0, "", "",statu,title);
        GridView1.DataBind();

    }

       protected void AttendBind(string title,int statu)
    {
        Shop_Witkey w = new Shop_Witkey(conn);
        // Joined-tasks query for this user, filtered by the title and status passed in.
        GridView1.DataSource = w.GetWitkeyUser(user.UserID,1, title, statu);
        GridView1.DataBind();

    }
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {

        if (e.Row.RowType == DataControlRowType.DataRow)
        {

            HyperLink hlk_edit = (HyperLink)e.Row.FindControl("HyperLink_Edit");
            HyperLink hlk_give = (HyperLink)e.Row.FindControl("HyperLink_Give");
            HyperLink hlk_end = (HyperLink)e.Row.FindControl("HyperLink_End");
            DataRowView row = e.Row.DataItem as DataRowView;
            string xPrice = row["ww_xsPrice"].ToString();
            string statu = row["ww_Statu"].ToString();
            int complete = Convert.ToInt32(row["ww_Complete"]);

            // Any type other than attend_1 gets the published view, where edit starts visible. The
            // joined view hides all three links.
            if (Request.QueryString["type"].ToString() != "attend_1")
            {
                if (hlk_edit != null) hlk_edit.Visible = true;
                if (hlk_give != null) hlk_give.Visible = false;
                if (hlk_end != null) hlk_end.Visible = false;

                // A row with any completions loses its edit link, whatever its status.
                if (complete > 0) {
                    hlk_edit.Visible = false;
                }
              

                // Matches display text, not codes. "任务结束" shows end and hides edit, "冻结" and
                // "任务失败" hide both, and "未付款" shows give. Any other value keeps the defaults set
                // above.
                switch (statu)
                {
                    case "任务结束":
                        hlk_end.Visible = true;
                        hlk_edit.Visible = false;
                        break;
                    case "冻结":
                        hlk_end.Visible = false;
                        hlk_edit.Visible = false;
                        break;
                    case "未付款":
                        hlk_give.Visible = true;
                        break;
                    case "任务失败":
                        hlk_end.Visible = false;
                        hlk_edit.Visible = false;
                        break;
                   
                }
            }
            else
            {
                if (hlk_edit != null) hlk_edit.Visible = false;
                if (hlk_give != null) hlk_give.Visible = false;
                if (hlk_end != null) hlk_end.Visible = false;
               
            }
        }
    }
    protected void search_Click(object sender, EventArgs e)
    {
        // The dropdown values must be integer text for int.Parse to succeed.
        int statu = int.Parse(DropDownList_Statu.SelectedValue);
        string title = TextBox_Title.Text;
        if (type == "attend_1")
        {
            AttendBind(title, statu);
            Label_Title.Text = "我参加的悬赏任务";

        }

        if (type == "attend_2")
        {
            AttendBind(statu, title);
            Label_Title.Text = "我发布的悬赏任务";
        }
     
    }
}
