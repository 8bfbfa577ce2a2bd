/*
 * Lists product comments for administrators, eight per page, and lets them delete, approve or
 * reject comments. Each comment is joined to its product and shop. CommentBind builds a paging
 * query for Pager and saves its Level and State filters in ViewState. The search button, the state
 * drop-down and the pager all call it again, so postbacks keep the same filters. Single-row delete
 * goes through Shop_Comment. Batch actions run SQL directly on the posted "id" list after ToIdList
 * has filtered it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web;
using MelneNex.Data;
using MelneNex.Common;
using Wuqi.Webdiyer;

public partial class SeltaRa_Admin_ListComment : MelneNex.Web.Admin.Admin 
{

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            ViewState["Level"] = "";
            // State "2" means no state filter, because CommentBind only adds a State condition
            // when the value is not 2.
            ViewState["State"] = "2";
            CommentBind("", "", 0, 0, 2);
        }
    }
    /// <summary>
    /// Comment绑定表值
    /// </summary>
    protected void CommentBind(string Level, string Content,int ShopID,int ProductID,int State)
    {
        // Saved so that later postbacks can rebuild the same query; AspNetPager1_PageChanged takes
        // State from here rather than from the drop-down.
        ViewState["Level"] = Level;
        ViewState["State"] = State;
        Hashtable ht = new Hashtable();

        // Three tables are listed without a JOIN clause; the join conditions are supplied through
        // strWhere.
        ht.Add("tblName", " [HLShop_Comment] as C,[HLShop_Product] as P,[HLShop_Shop] as S");
        ht.Add("seleName", "C.Id,C.UserName,P.ProductName,C.[DateTime],C.[Level],C.State,C.[Content],C.ShopID,C.ProductID");
        ht.Add("fldName", "DateTime");
        ht.Add("PageSize", 8);
        ht.Add("PageIndex", AspNetPager1.CurrentPageIndex);
        // 0 asks Pager for rows; the same hashtable is reused below with IsCount set to 1 to get
        // the total.
        ht.Add("IsCount", 0);
        ht.Add("OrderType", 1);//0 升序 1 降序
        // Links each comment to its shop and to its product within that shop; every optional
        // filter is appended with AND.
        string strWhere = "S.ShopID=C.ShopID AND C.ShopID=P.ShopID AND C.ProductID=P.ProductID ";
        //判断查询条件是否有效
        if (Level != "")
        {
            // Level is inserted as a list into IN(...): for example "1,2" yields "AND Level in
            // (1,2)".
            strWhere += " AND Level in (" + Level + ")";
        }
        if (Content != "")
        {
             // Single quotes are doubled so the text stays inside the SQL literal: O'Neil becomes
             // O''Neil.
             strWhere += " AND (Content LIKE '%" + Content.Replace("'", "''") + "%')  ";
        }
        // 0 and 1 add an equality filter; 2 leaves every state in the result.
        if (State != 2)
        {
            strWhere += "  AND State= " + State + "";
        }
        ht.Add("strWhere", strWhere);
        Pager pager = new Pager();
        GridView_Comment.DataSource = pager.Query(ht);
        GridView_Comment.DataBind();

        AspNetPager1.AlwaysShow = true;
        AspNetPager1.PageSize = 8;
        // Hashtable.Add throws on an existing key, so the old IsCount entry is removed before the
        // new one is added.
        ht.Remove("IsCount");
        ht.Add("IsCount", 1);
        // The total lets the pager work out the page count, for example 17 records at 8 per page
        // gives 3 pages.
        AspNetPager1.RecordCount = pager.QueryRecordCount(ht);
    }


    protected void GridView_Comment_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        if (e.CommandName == "_Delete")
        {
            Shop_Comment comment = new Shop_Comment();
            // CommandArgument carries the comment Id from the clicked row.
            if (comment.DeleteComment(Convert.ToInt32(e.CommandArgument)))
            {
                this.WriteSuccessMsg("", "删除成功！", "Admin_ListComment.aspx");
            }
            else
                this.WriteErrMsg("", "删除失败！", "Admin_ListComment.aspx");
        }
    
    }

    //下拉框选择改变，评论状态改变
    protected void DropDownList_State_SelectedIndexChanged(object sender, EventArgs e)
    {
        CommentBind(ViewState["Level"].ToString(), TextBox_Content.Text.Trim(), 0, 0,int.Parse(DropDownList_State.SelectedValue));
    }
    //模糊查询
    protected void Button_Search_Click(object sender, EventArgs e)
    {
        CommentBind(ViewState["Level"].ToString(), TextBox_Content.Text.Trim(), 0, 0, int.Parse(DropDownList_State.SelectedValue));
    }


    protected void AspNetPager1_PageChanged(object sender, EventArgs e)
    {
        // Uses the state saved by the last CommentBind, so changing pages keeps the filter that
        // produced the current list.
        CommentBind(ViewState["Level"].ToString(), TextBox_Content.Text.Trim(), 0, 0, Convert.ToInt32(ViewState["State"]));
    }

    /// <summary>
    /// Keeps only the comma-separated parts that parse as integers and rejoins them, for example "
    /// 3, x,07" becomes "3,7". Returns an empty string when no part parses.
    /// </summary>
    private static string ToIdList(string ids)
    {
        List<string> list = new List<string>();
        foreach (string s in ids.Split(','))
        {
            int id;
            if (int.TryParse(s.Trim(), out id))
            {
                list.Add(id.ToString());
            }
        }
        return string.Join(",", list.ToArray());
    }

    /// <summary>
    /// 批量删除  审核通过  审核失败
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void UserButtonOnCommon(object sender, CommandEventArgs e)
    {
        Shop_Comment comment = new Shop_Comment();
        switch (e.CommandName)
        {
            case "_Delete":
                // The ids come from the request value "id", typically the checked row boxes, so
                // one command can act on many comments.
                if (Request["id"] != null && Request["id"] != string.Empty)
                {
                    string id2 = ToIdList(Request["id"].ToString());
                    // When nothing valid is left, no SQL is run and no message is written.
                    if (id2 == string.Empty)
                    {
                        break;
                    }

                    string _selectCommentCmd = "DELETE FROM [HLShop_Comment] WHERE [Id] IN(" + id2 + ")";

                    // Counts as success when at least one row changed; if none changed, the page
                    // simply renders again with no message.
                    bool result = conn.Execute(_selectCommentCmd) >= 1;
                    if (result)
                    { 
                        this.WriteSuccessMsg("", Language.GetAdminMsg("Common/DeleteSuccess"), "Admin_ListComment.aspx");
                    }
                }
                break;
            case "_Success":
                if (Request["id"] != null && Request["id"] != string.Empty)
                {
                    string id2 = ToIdList(Request["id"].ToString());
                    if (id2 == string.Empty)
                    {
                        break;
                    }

                    // The _Success command sets State to 1, which is the value the State filter in
                    // CommentBind matches for approved comments.
                    string _selectCommentCmd = "UPDATE [HLShop_Comment] SET [State] = 1 WHERE [Id] IN(" + id2 + ")";

                    bool result = conn.Execute(_selectCommentCmd) >= 1;
                    if (result)
                    { 
                        this.WriteSuccessMsg("", Language.GetAdminMsg("Common/CheckSuccess"), "Admin_ListComment.aspx");
                    }

                }
                break;
            case "_Error":
                if (Request["id"] != null && Request["id"] != string.Empty)
                {
                    string id2 = ToIdList(Request["id"].ToString());
                    if (id2 == string.Empty)
                    {
                        break;
                    }

                    // The _Error command sets State back to 0.
                    string _selectCommentCmd = "UPDATE [HLShop_Comment] SET [State] = 0 WHERE [Id] IN(" + id2 + ")";

                    bool result = conn.Execute(_selectCommentCmd) >= 1;
                    if (result)
                    { 
                        this.WriteSuccessMsg("", Language.GetAdminMsg("Common/CheckSuccess"), "Admin_ListComment.aspx");
                    }

                }
                break;
        }
    }
}
