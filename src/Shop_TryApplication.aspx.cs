/*
 * Serves a seller's page for reviewing trial applications for one of their own trial products. The
 * product drop-down is filled from the seller's trial products, and the applications for the
 * selected product are listed sixteen per page with review and shipping actions. Summary counts
 * are then computed for that product. Filters come from the query string on first load, or from
 * the search controls on postback, and are carried as a SQL fragment in StrWhere plus query-string
 * pieces for the paging links. Each handler sets ProductID from the drop-down before rebinding,
 * and BindApplication must run before Count, because Count reads the AppTotalCount that
 * BindApplication sets.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using MelneNex.Web.Shop.Member;
using MelneNex.Common;
using MelneNex.Web;

public partial class Member_Shop_TryApplication : Member
{
    /// <summary>
    /// Trial product whose applications are shown. It is 0 at the start of every request, so each
    /// handler reads it again from DropProduct before it rebinds.
    /// </summary>
    protected int ProductID = 0;

    #region 总记录数和当前页数
    /// <summary>
    /// Number of all applications for ProductID, ignoring the StrWhere filters; set in
    /// BindApplication.
    /// </summary>
    public int AppTotalCount = 0;
    /// <summary>
    /// Applications with Through other than 0, so both approved (1) and rejected (-1) ones count.
    /// </summary>
    public int IsThroughNum = 0;
    /// <summary>
    /// AppTotalCount minus IsThroughNum; for example, 20 applications with 12 reviewed leave 8.
    /// </summary>
    public int SurplusNum = 0;
    /// <summary>
    /// ProductNum of the selected trial product, or 0 when it has no row.
    /// </summary>
    public int TotalProductNum = 0;
    /// <summary>
    /// Applications whose DeliverStatus is 1 or 2.
    /// </summary>
    public int IsConsignmentNum = 0;
    /// <summary>
    /// TotalProductNum minus IsConsignmentNum; for example, 10 units with 3 shipped leave 7. It can
    /// go negative if more applications ship than ProductNum.
    /// </summary>
    public int SurplusProductNum = 0;
    #endregion

    #region  得到查询的字符串
    /// <summary>
    /// SQL condition fragment in which every clause starts with " and ". It is appended after the
    /// ProductID condition in the list query, its inner paging subquery and the pager count.
    /// </summary>
    protected string StrWhere = "";
    /// <summary>
    /// StrThrough, StrName and StrDate are query-string pieces added to the paging link, so the
    /// filters survive a change of page.
    /// </summary>
    protected string StrThrough = "";
    protected string StrName = "";
    protected string StrDate = "";
    #endregion

    /// <summary>
    /// web窗口页载入时执行的主要代码
    /// </summary>
    /// <param name="sender">引发事件的对象</param>
    /// <param name="e">一个包含事件参数的System.EventArgs对象</param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Query-string filters are read only on first load. On postback these fields start empty,
        // and butSearch_Click rebuilds them.
        if (!IsPostBack)
        {
            #region 查询
            if (Request.QueryString["Through"] != null)
            {
                if (Request.QueryString["Through"] != "")
                {
                    // A non-numeric Through adds no clause, because StrWhere is still empty at
                    // this point. StrThrough is set either way.
                    try
                    {
                        StrWhere += " and Through=" + int.Parse(Request.QueryString["Through"]);
                    }
                    catch
                    {
                        StrWhere = "";
                    }

                    StrThrough = "&Through=" + Request.QueryString["Through"];
                }
            }

            if (Request.QueryString["UserName"] != null)
            {
                if (Request.QueryString["UserName"] != "")
                {
                    // Quotes are doubled by SqlEscape, and the surrounding % signs make the filter
                    // a substring match.
                    StrWhere += " and UserName like '%" + SqlEscape(Request.QueryString["UserName"]) + "%' ";
                    StrName = "&UserName=" + Request.QueryString["UserName"];
                }
            }

            // The date range applies only when both ends are given. The bounds are compared
            // inclusively as quoted literals.
            if (Request.QueryString["Date1"] != null && Request.QueryString["Date2"] != null)
            {
                if (Request.QueryString["Date1"] != "" && Request.QueryString["Date2"] != "")
                {
                    StrWhere = StrWhere + " and CreateTime>='" + SqlEscape(Request.QueryString["Date1"]) + "' and CreateTime<='" + SqlEscape(Request.QueryString["Date2"]) + "' ";
                    StrDate = "&Date1=" + Request.QueryString["Date1"] + "&Date2=" + Request.QueryString["Date2"];
                }
            }
            #endregion

            // The drop-down must be bound before the ProductID from the query string can be
            // selected in it.
            GetAllTryProduct();

            if (Request.QueryString["ProductID"] != null)
            {
                try
                {
                    // A value that is not among the items throws, which is logged, and the first
                    // item is selected instead.
                    DropProduct.SelectedValue = Request.QueryString["ProductID"];
                }
                catch (Exception ex)
                {
                    StaticFun.WriteErrorLog(ex, "正常操作");
                    DropProduct.SelectedIndex = 0;
                }
            }
            // If the drop-down has no selection, TryParse leaves ProductID at 0.
            int.TryParse(DropProduct.SelectedValue, out ProductID);

            BindApplication();
            Count();
        }
    }
    /// <summary>
    /// 转义SQL字符串中的单引号
    /// </summary>
    /// <param name="value">要转义的字符串</param>
    /// <returns>转义后的字符串</returns>
    private static string SqlEscape(string value)
    {
        // Null passes through unchanged.
        if (value == null)
        {
            return null;
        }
        // For example, O'Neil becomes O''Neil.
        return value.Replace("'", "''");
    }
    /// <summary>
    /// 根据条件显示所有申请信息
    /// </summary>
    public void BindApplication()
    {
        CurrPageLinks links = new CurrPageLinks();
        int Page = 1;
        // A missing, empty or non-numeric pageindex gives page 1.
        if (Request.QueryString["pageindex"] != null)
        {
            if (Request.QueryString["pageindex"].ToString() != "")
            {
                try
                {
                    Page = int.Parse(Request.QueryString["pageindex"].ToString());
                }
                catch (Exception ex)
                {
                    StaticFun.WriteErrorLog(ex, "正常操作");
                    Page = 1;
                }
            }
        }

        // Counts every application for the product, with no StrWhere filter.
        AppTotalCount = conn.ExecuteCount("select count(*) from HLShop_TryAppcation where ProductID=" + ProductID);
        // Rows to skip; page 3 skips 32.
        int CurrPage = (Page - 1) * (16);

        // Pages by exclusion: the subquery takes the ids of the first CurrPage rows under the same
        // filter and order, and the outer query returns the next 16. On page 3 that is rows 33 to
        // 48.
        DataTable dt = conn.GetDataTable("select top 16 * from HLShop_TryAppcation where ApplicationID not in(select top " + CurrPage + " ApplicationID from HLShop_TryAppcation where ProductID=" + ProductID + StrWhere + " order by CreateTime Desc) and ProductID=" + ProductID + StrWhere + " order by CreateTime Desc");
        Repeater1.DataSource = dt;
        Repeater1.DataBind();
        dt.Dispose();
        // The pager total uses the filtered count. The link base carries ProductID and all filter
        // pieces.
        lbPage.Text = links.CurrPageLink(Page, 16, conn.ExecuteCount("select count(*) from HLShop_TryAppcation where ProductID=" + ProductID + StrWhere), "个商品", "Shop_TryApplication.aspx?ProductID=" + ProductID + StrThrough + StrName + StrDate + "&pageindex");

        // Disables a button whose text already shows a final state, matching the labels returned
        // by GetThroughStatus and GetDeliverStatus.
        for (int i = 0; i < Repeater1.Items.Count; i++)
        {
            LinkButton lb = (LinkButton)Repeater1.Items[i].FindControl("lbtThrough");
            LinkButton lbDeliver = (LinkButton)Repeater1.Items[i].FindControl("lbtDeliver");
            if (lb.Text == "已审核")
            {
                lb.Enabled = false;
            }
            if (lbDeliver.Text == "已发货" || lbDeliver.Text == "已签收")
            {
                lbDeliver.Enabled = false;
            }
        }
    }
    /// <summary>
    /// 得到某个卖家的所有审核商品到下拉列表
    /// </summary>
    public void GetAllTryProduct()
    {
        // Lists only the current seller's trial products, using TryID as the value that ProductID
        // refers to.
        DataTable dt = conn.GetDataTable("select * from HLShop_TryProduct where SalerID=" + user.UserID);
        DropProduct.DataTextField = "ProductName";
        DropProduct.DataValueField = "TryID";
        DropProduct.DataSource = dt;
        DropProduct.DataBind();
        dt.Dispose();
        // Reselects ProductID after DataBind. DropProduct_SelectedIndexChanged relies on this to
        // keep the chosen item after the list is rebound.
        DropProduct.SelectedValue = ProductID.ToString();
    }
    /// <summary>
    /// 根据地址编号返回地址
    /// </summary>
    public string GetAddress(int AddressID)
    {
        string StrAddress = "";
        // Returns an empty string when no address row matches.
        DataTable dt = conn.GetDataTable("select Address from HLShop_Address where AddressID=" + AddressID);
        if (dt != null && dt.Rows.Count > 0)
        {
            StrAddress = dt.Rows[0]["Address"].ToString();
        }
        dt.Dispose();
        return StrAddress;
    }
    /// <summary>
    /// 计算统计数
    /// </summary>
    public void Count()
    {
        DataTable dt = conn.GetDataTable("select ProductNum from HLShop_TryProduct where TryID=" + ProductID);
        if (dt != null && dt.Rows.Count > 0)
        {
            // When the row is missing, TotalProductNum keeps its earlier value, which is 0 on a
            // fresh request.
            TotalProductNum = int.Parse(dt.Rows[0]["ProductNum"].ToString());
        }
        dt.Dispose();

        // Loads all applications of the product, unfiltered, so the summary counts ignore the
        // current search.
        DataTable dtadd = conn.GetDataTable("select * from HLShop_TryAppcation where ProductID=" + ProductID);

        IsThroughNum = dtadd.Select(" Through<>0").Length;
        SurplusNum = AppTotalCount - IsThroughNum;

        IsConsignmentNum = dtadd.Select(" DeliverStatus>=1").Length;
        SurplusProductNum = TotalProductNum - IsConsignmentNum;

        dtadd.Dispose();
    }
    /// <summary>
    /// 截取字符串
    /// </summary>
    public string SubString(string str)
    {
        // A string of 28 or more characters is cut to 25 characters plus six dots, so 30
        // characters become 31. Up to 27 characters are returned as they are.
        string strContext = str;
        if (str.Length > 27)
        {
            strContext = str.Substring(0, 25) + "......";
        }
        return strContext;
    }
    /// <summary>
    /// 根据地址编号返回收件人
    /// </summary>
    public string GetTruename(string AddressID)
    {
        string Truename = "";
        // A non-numeric AddressID throws here.
        DataTable dt = conn.GetDataTable("select UserName from HLShop_Address where AddressID=" + int.Parse(AddressID));
        if (dt != null && dt.Rows.Count > 0)
        {
            Truename = dt.Rows[0]["UserName"].ToString();
        }
        dt.Dispose();
        return Truename;
    }
    /// <summary>
    /// 根据地址编号返回电话
    /// </summary>
    public string GetPhone(string AddressID)
    {
        string Phone = "";
        DataTable dt = conn.GetDataTable("select MobilePhone,ConectPhone from HLShop_Address where AddressID=" + int.Parse(AddressID));
        if (dt != null && dt.Rows.Count > 0)
        {
            // MobilePhone is preferred, and ConectPhone is used only when MobilePhone is empty.
            if (dt.Rows[0]["MobilePhone"].ToString() != "")
            {
                Phone = dt.Rows[0]["MobilePhone"].ToString();
            }
            else
            {
                Phone = dt.Rows[0]["ConectPhone"].ToString();
            }
        }
        dt.Dispose();
        return Phone;
    }
    /// <summary>
    /// 返回审核状态
    /// </summary>
    public string GetThroughStatus(string Through)
    {
        int nThrough = 0;
        string Status = "未审核";
        // Null or empty is treated as 0. Only 1 and -1 change the label, and a non-numeric string
        // throws.
        if (Through != null && Through != "")
        {
            nThrough = int.Parse(Through);
        }
        if (nThrough == 1)
        {
            Status = "已审核";
        }
        else if (nThrough == -1)
        {
            Status = "已被拒绝";
        }
        return Status;
    }
    /// <summary>
    /// 返回发货状态
    /// </summary>
    public string GetDeliverStatus(string DeliverStatus)
    {
        int nDeliverStatus = 0;
        string Status = "未发货";
        // Null or empty means 0. The value 1 maps to shipped, 2 to signed, and anything else to
        // the default label.
        if (DeliverStatus != null && DeliverStatus != "")
        {
            nDeliverStatus = int.Parse(DeliverStatus);
        }
        if (nDeliverStatus == 1)
        {
            Status = "已发货";
        }
        else if (nDeliverStatus == 2)
        {
            Status = "已签收";
        }
        return Status;
    }
    #region 按钮事件
    /// <summary>
    /// 单独操作：审核
    /// </summary>
    protected void lbtThrough_Click(object sender, EventArgs e)
    {
        int Result = 0;
        LinkButton lb = sender as LinkButton;
        // Finds the row's hidden application id through the button's parent, so the button must
        // sit directly in the repeater item.
        RepeaterItem ri = lb.Parent as RepeaterItem;
        HiddenField tbAppID = ri.FindControl("HiddenID") as HiddenField;
        try
        {
            // The subquery limits the update to products of the current seller. Any other
            // application updates 0 rows, so no message is shown and nothing is rebound.
            Result = conn.Execute("update HLShop_TryAppcation set Through=1 where ApplicationID=" + int.Parse(tbAppID.Value) + " and ProductID in (select TryID from HLShop_TryProduct where SalerID=" + user.UserID + ")");
        }
        catch (Exception ex)
        {
            StaticFun.WriteErrorLog(ex);
            Page.ClientScript.RegisterStartupScript(GetType(), "Test", "<script>alert('审核失败,请联系管理员!');</script>");
        }
        // Only an update of exactly one row refreshes the list and the counts.
        if (Result == 1)
        {
            Page.ClientScript.RegisterStartupScript(GetType(), "Test", "<script>alert('审核成功!');</script>");
            ProductID = int.Parse(DropProduct.SelectedValue);
            BindApplication();
            Count();
        }

    }
    /// <summary>
    /// 单独操作：发货
    /// </summary>
    protected void lbtDeliver_Click(object sender, EventArgs e)
    {
        int Result = 0;
        // ProductID is set first here, so the list is rebound for the selected product.
        ProductID = int.Parse(DropProduct.SelectedValue);
        LinkButton lb = sender as LinkButton;
        RepeaterItem ri = lb.Parent as RepeaterItem;
        HiddenField tbAppID = ri.FindControl("HiddenID") as HiddenField;
        try
        {
            Result = conn.Execute("update HLShop_TryAppcation set DeliverStatus=1 where ApplicationID=" + int.Parse(tbAppID.Value) + " and ProductID in (select TryID from HLShop_TryProduct where SalerID=" + user.UserID + ")");
        }
        catch (Exception ex)
        {
            StaticFun.WriteErrorLog(ex);
            Page.ClientScript.RegisterStartupScript(GetType(), "Test", "<script>alert('发货失败,请联系管理员!');</script>");
        }
        if (Result == 1)
        {
            Page.ClientScript.RegisterStartupScript(GetType(), "Test", "<script>alert('发货成功!');</script>");
            ProductID = int.Parse(DropProduct.SelectedValue);
            BindApplication();
            Count();
        }
    }
    /// <summary>
    /// 商家通过
    /// </summary>
    protected void ButThrough_Click(object sender, EventArgs e)
    {
        int intRes = 0;
        int TotalDelCount = 0;
        // intRes counts the attempted updates and TotalDelCount those that changed a row. An
        // exception stops the loop.
        for (int i = 0; i < Repeater1.Items.Count; i++)
        {
            CheckBox cb = (CheckBox)Repeater1.Items[i].FindControl("CheckBox1");
            HiddenField hf = (HiddenField)Repeater1.Items[i].FindControl("HiddenID");
            if (cb.Checked)
            {
                try
                {
                    int Result = conn.Execute("update HLShop_TryAppcation set Through=1 where ApplicationID=" + int.Parse(hf.Value) + " and ProductID in (select TryID from HLShop_TryProduct where SalerID=" + user.UserID + ")");
                    if (Result == 1)
                    {
                        TotalDelCount++;
                    }
                    intRes++;
                }
                catch (Exception ex)
                {
                    StaticFun.WriteErrorLog(ex);
                    break;
                }
            }
        }
        // Success needs at least one checked row and every attempted update to change one row.
        // With 3 checked and 2 updated, the failure alert is shown and the list is not rebound,
        // though 2 rows changed.
        if (TotalDelCount == intRes && TotalDelCount != 0)
        {
            Page.ClientScript.RegisterStartupScript(GetType(), "Test", "<script>alert('审核成功!');</script>");
            ProductID = int.Parse(DropProduct.SelectedValue);
            BindApplication();
            Count();
        }
        else
        {
            Page.ClientScript.RegisterStartupScript(GetType(), "Test", "<script>alert('审核失败，请联系管理员!');</script>");
        }

    }
    /// <summary>
    /// 商家拒绝
    /// </summary>
    protected void ButNotThrough_Click(object sender, EventArgs e)
    {
        int intRes = 0;
        int TotalDelCount = 0;
        for (int i = 0; i < Repeater1.Items.Count; i++)
        {
            CheckBox cb = (CheckBox)Repeater1.Items[i].FindControl("CheckBox1");
            HiddenField hf = (HiddenField)Repeater1.Items[i].FindControl("HiddenID");
            if (cb.Checked)
            {
                try
                {
                    // Sets Through to -1, the value GetThroughStatus shows as rejected.
                    int Result = conn.Execute("update HLShop_TryAppcation set Through=-1 where ApplicationID=" + int.Parse(hf.Value) + " and ProductID in (select TryID from HLShop_TryProduct where SalerID=" + user.UserID + ")");
                    if (Result == 1)
                    {
                        TotalDelCount++;
                    }
                    intRes++;
                }
                catch (Exception ex)
                {
                    StaticFun.WriteErrorLog(ex);
                    break;
                }
            }
        }
        if (TotalDelCount == intRes && TotalDelCount != 0)
        {
            Page.ClientScript.RegisterStartupScript(GetType(), "Test", "<script>alert('已成功决绝!');</script>");
            ProductID = int.Parse(DropProduct.SelectedValue);
            BindApplication();
            Count();
        }
        else
        {
            Page.ClientScript.RegisterStartupScript(GetType(), "Test", "<script>alert('无法决绝,请联系管理员!');</script>");
        }
    }
    #endregion

    /// <summary>
    /// The filters are not rebuilt on this postback, so the new product is listed unfiltered.
    /// </summary>
    protected void DropProduct_SelectedIndexChanged(object sender, EventArgs e)
    {
        ProductID = int.Parse(DropProduct.SelectedValue);
        // ProductID must be set before this call, because GetAllTryProduct reselects it after
        // rebinding the list.
        GetAllTryProduct();
        BindApplication();
        Count();
    }

    protected void butSearch_Click(object sender, EventArgs e)
    {
        ProductID = int.Parse(DropProduct.SelectedValue);

        string cmbType = DropStatus.SelectedValue;
        // A status choice replaces any StrWhere clause rather than adding to it. Values other than
        // 1 to 3 leave the status unfiltered.
        switch (cmbType)
        {
            case "1":
                StrWhere = " and Through=0 ";
                StrThrough = "&Through=0";
                break;
            case "2":
                StrWhere = " and Through=1 ";
                StrThrough = "&Through=1";
                break;
            case "3":
                StrWhere = " and Through=-1 ";
                StrThrough = "&Through=-1";
                break;
            default:
                break;
        }

        if (NicknameBox.Text != "")
        {
            StrWhere = StrWhere + " and UserName like '%" + SqlEscape(NicknameBox.Text) + "%' ";
            StrName = "&UserName=" + NicknameBox.Text;
        }

        // The dates come from posted form fields named BeginDate and EndDate, not from server
        // controls.
        if (Request.Form["BeginDate"] != "" && Request.Form["EndDate"] != "")
        {
            StrWhere = StrWhere + " and CreateTime>='" + SqlEscape(Request.Form["BeginDate"]) + "' and CreateTime<='" + SqlEscape(Request.Form["EndDate"]) + "' ";
            StrDate = "&Date1=" + Request.Form["BeginDate"] + "&Date2=" + Request.Form["EndDate"];
        }
        BindApplication();
        Count();
    }
}
