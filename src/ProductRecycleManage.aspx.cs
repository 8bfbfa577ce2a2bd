/*
 * Lists the signed-in seller's products that allow single sale and are marked IsDeleted=1, one
 * grid page at a time, and lets the seller restore them or remove them for good.
 * BindProductByIsDeleted builds its filter through GetQuery and cuts the page out in SQL with
 * ROW_NUMBER. GetQuery also appends the filter to linkHead, so the page links carry the same
 * product type and name. Button_Command picks an action by command name: restore sets IsDeleted
 * back to 0, and delete goes through DelProduct. Each command ends by rebinding the grid.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Web.Shop.Member;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.Admin;
using MelneNex.Data.Model;
using MelneNex.Data.Bll;

public partial class Member_ProductRecycleManage : MelneNex.Web.Shop.Member.Member
{
    /// <summary>
    /// Query-string suffix built up by GetQuery; it is used for page links and redirect URLs and
    /// holds filter values only after GetQuery has run in the current request.
    /// </summary>
    private string linkHead = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        // On postbacks the event handlers rebind the grid, so binding happens here only on the
        // first request.
        if (!IsPostBack)
        {
            BindProductByIsDeleted();
        }
    }

    protected void BindProductByIsDeleted()
    {
        CurrPageLinks pg = new CurrPageLinks();
        string where = GetQuery();
        string order = GetQueryByOrder();
        int pageIndex = gvManage.PageIndex;
        // A pageindex value in the query string overrides the grid's own PageIndex, and a value of
        // 0 is treated as page 1.
        if (Fetch.Get("pageindex") != null)
        {
            pageIndex = Fetch.GetID("pageindex");
            if (pageIndex == 0) { pageIndex = 1; }
        }
        string FromSql = " from HLShop_Product where EnableSingleSell=1 and IsDeleted=1 and SalerID=" + user.UserID + " ";
        int ps = gvManage.PageSize;
        ClientByPage pager = new ClientByPage();
        int counts = pager.GetListCount("select count(*)" + FromSql + where);
        string surl = "ProductRecycleManage.aspx?1=1" + linkHead + "&pageindex";
        // Row bounds are 1-based and inclusive: with PageSize 10 and page 3, nsStart is 21 and
        // nsEnd is 30.
        int nsStart = (pageIndex - 1) * ps + 1;
        int nsEnd = pageIndex * ps;
        // Numbers the rows in the order from GetQueryByOrder, so GetListPage can select the page
        // by the "row" column.
        string SelSql = "ROW_NUMBER() OVER (" + order + ") as row,ProductID,ProductType,ProductSmallImageUrl,ProductName,PUnit,StandPrice,Hits,IsDeleted ";
        string itemSql = "select " + SelSql + FromSql + where;
        DataTable dt = pager.GetListPage(itemSql, "row", nsStart, nsEnd);
        gvManage.DataSource = dt;
        gvManage.DataBind();
        // Page links are written only when the page has rows; with no rows the literal keeps
        // whatever text it already had.
        if (dt.Rows.Count > 0)
            ltrPagePanel.Text = pg.CurrPageLink(pageIndex, ps, counts, "条记录", surl);
    }

    /// <summary>
    /// Returns extra " and ..." conditions to append after the fixed WHERE clause, and puts
    /// query-string values back into the dropdown and text box so a page link repeats the same
    /// search.
    /// </summary>
    protected string GetQuery()
    {
        string nswh = "";
        string prodcutTypeId = Fetch.Get("ProductType");
        if (!string.IsNullOrEmpty(prodcutTypeId))
        {
            // A type from the query string takes priority: the matching dropdown item is selected
            // and every item before it is cleared.
            for (int j = 0; j < ddlProdcutType.Items.Count; j++)
            {
                ddlProdcutType.Items[j].Selected = false;
                if (ddlProdcutType.Items[j].Value == prodcutTypeId)
                {
                    ddlProdcutType.Items[j].Selected = true;
                    break;
                }
            }
        }
        else
        {
            prodcutTypeId = ddlProdcutType.SelectedValue.Trim();
        }

        int typeId;
        // An empty value, "0" or a non-numeric value adds no type condition, and only a parsed
        // integer reaches the SQL. linkHead still receives the raw value.
        if (!string.IsNullOrEmpty(prodcutTypeId) && prodcutTypeId != "0" && int.TryParse(prodcutTypeId, out typeId))
        {
            nswh = nswh + " and ProductType=" + typeId;
        }
        linkHead = linkHead + "&ProductType=" + prodcutTypeId;

        string strKeyWord = Fetch.Get("ProductName");
        if (!string.IsNullOrEmpty(strKeyWord))
        {
            // On a postback, text typed into the box replaces the keyword carried in the URL, so a
            // new search is not overridden by the old link.
            if (IsPostBack && strKeyWord != txtProductName.Text.Trim())
            {
                strKeyWord = txtProductName.Text.Trim();
            }
            txtProductName.Text = strKeyWord;
        }
        else
        {
            strKeyWord = txtProductName.Text;
        }
        if (!string.IsNullOrEmpty(strKeyWord))
        {
            // Single quotes are doubled for the SQL literal; for example, O'Neil becomes O''Neil.
            nswh = nswh + " and ProductName like '%" + strKeyWord.Replace("'", "''") + "%'";
            linkHead = linkHead + "&ProductName=" + strKeyWord;
        }
        return nswh;
    }

    private string GetQueryByOrder()
    {
        // The result is placed inside OVER(...), so it must be a complete "order by" clause.
        string nswh = "order by ProductID desc";
        return nswh;
    }

    protected void gvManage_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Stores the row's current colour in the page-global c so that onmouseout can restore
            // it.
            e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
        }
    }

    protected void gvManage_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        gvManage.PageIndex = e.NewPageIndex;
        BindProductByIsDeleted();
    }

    /// <summary>
    /// Runs one of four commands compared by exact name, then always rebinds the grid. The redirect
    /// URL is built from linkHead as it stands when this handler starts.
    /// </summary>
    protected void Button_Command(object sender, CommandEventArgs e)
    {
        string url = "ProductRecycleManage.aspx?1=1" + linkHead + "&pageindex";
        string cmd = e.CommandName;
        if (cmd == "MoreDelete")
        {
            string strSelId = Text.CheckNumList(Fetch.GetOrPost("SelectId"));
            if (!string.IsNullOrEmpty(strSelId))
            {
                int ret = 0;
                foreach (string str in strSelId.Split(','))
                {
                    // Each id in the comma list is parsed and deleted in turn. ret keeps only the
                    // last DelProduct result, so the success message depends on the final id
                    // alone.
                    int temppid = int.Parse(str);
                    ret = DelProduct(temppid);
                }
                if (ret > 0)
                {
                    this.WriteErrMsg("", "批量信息删除成功！", url);
                }
            }
            else
            {
                this.WriteErrMsg("", "请选择您要删除的信息", "");
            }
        }
        else if (cmd == "DelInfo")
        {
            string proid = e.CommandArgument.ToString();
            int ret = DelProduct(Convert.ToInt32(proid));
            if (ret > 0)
            {
                this.WriteErrMsg("", "批量信息删除成功！", url);
            }
        }
        else if (cmd == "EditBack")
        {
            int proid = Convert.ToInt32(e.CommandArgument.ToString());
            // The SalerID condition restricts a restore to products belonging to the current user;
            // if nothing matches, ret is 0 and no message is shown.
            string sql = "update HLShop_Product set IsDeleted=0 where ProductID=" + proid + " and SalerID=" + user.UserID;
            int ret = this.conn.Execute(sql);
            if (ret > 0)
            {
                this.WriteErrMsg("", "还原成功！", url);
            }
        }
        else if (cmd == "MoreBakc")
        {
            string strSelId = Text.CheckNumList(Fetch.GetOrPost("SelectId"));
            string sqlwhere = "";
            if (strSelId != "")
            {
                sqlwhere = strSelId;
                int ret = 0;
                foreach (string str in sqlwhere.Split(','))
                {
                    string sql = "update HLShop_Product set IsDeleted=0 where ProductID=" + int.Parse(str) + " and SalerID=" + user.UserID;
                    ret = this.conn.Execute(sql);
                }
                if (ret > 0)
                {
                    this.WriteErrMsg("", "批量信息还原成功！", url);
                }
            }
            else
            {
                this.WriteErrMsg("", "请选择您要还原的信息", "");
            }
        }
        BindProductByIsDeleted();
    }

    /// <summary>
    /// Returns 0 and changes nothing unless the product belongs to the current user. Otherwise it
    /// deletes the small image file, found relative to the parent folder, then the group-shop and
    /// image rows for this id, then the product row. It returns the row count of that last delete.
    /// </summary>
    private int DelProduct(int productidDel)
    {
        string imgUrl = "";
        string sql = "select ProductSmallImageUrl from HLShop_Product where ProductID=" + productidDel + " and SalerID=" + user.UserID;
        DataTable dtImg = this.conn.GetDataTable(sql);
        if (dtImg.Rows.Count == 0)
        {
            return 0;
        }
        if (dtImg.Rows.Count > 0)
        {
            imgUrl = dtImg.Rows[0]["ProductSmallImageUrl"].ToString();
            if (imgUrl != null && imgUrl != "")
            {
                string filename = Server.MapPath("../" + imgUrl);
                if (System.IO.File.Exists(filename))
                {
                    System.IO.File.Delete(filename);
                }
            }
        }

        // Dependent rows are removed before the product row; these two deletes are keyed on the
        // product id only.
        int ret = this.conn.Execute("delete HL_GroupShopProduct where MainProductID=" + productidDel);

        int ret2 = this.conn.Execute("delete HLShop_ProductImg where ProductID=" + productidDel);

        int ret3 = this.conn.Execute("delete HLShop_Product where ProductID=" + productidDel + " and SalerID=" + user.UserID);
        return ret3;
    }

    protected void SeachBut_Click(object sender, EventArgs e)
    {
        BindProductByIsDeleted();
    }

    /// <summary>
    /// Maps an IsDeleted value of "1" or "0" (trimmed, case-insensitive) to a coloured HTML label;
    /// any other value is returned as its plain text.
    /// </summary>
    protected string GetStatus(object value)
    {
        string proStatus = value.ToString();
        if (value.ToString().ToLower().Trim() == "1")
        {
            proStatus = "<span style='color:Green; font-size:12px;'>回收站中</span>";
        }
        else if (value.ToString().ToLower().Trim() == "0")
        {
            proStatus = "<span style='color:Red; font-size:12px;'>仓库中</span>";
        }
        return proStatus;
    }
}
