/*
 * Shows a member's team-buy orders in GridView1, with two modes picked from the query string. On
 * the first load, action=record lists every team order for one productid and puts the product name
 * in Label3; any other action lists the user's prepaid orders. Quick search, the dropdown and grid
 * paging rebind through BindList. BindList has QuestString build a filter and its parameters from
 * the two text boxes, then passes them with the dropdown type to GetBuyerTeamBuyProduct.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Data;

public partial class Member_Shop_buyTeam : MelneNex.Web.Shop.Member.Member, IRequiresSessionState {
  private int UserID = 0;
  protected string wherestr = string.Empty;//检索条件
  private ArrayList al = new ArrayList();//参数列表
  private IDbDataParameter[] param = null;//参数数组
  private int type = 0;
  MelneNex.Web.Shop_Product _product = null;
  /// <summary>
  /// Creates one Shop_Product on conn the first time it is read, then returns that same instance
  /// for the rest of the request.
  /// </summary>
  protected MelneNex.Web.Shop_Product m_product {
    get {
      if (_product == null) {
        _product = new MelneNex.Web.Shop_Product(conn); return _product;
      }
      else {
        return _product;
      }
    }
  }
  protected void Page_Load(object sender, EventArgs e) {
    UserID = user.UserID;
    // Read on every load, before postback events run, so BindList always uses the dropdown's
    // current value.
    type = Convert.ToInt32(DropDownList1.SelectedValue);
    if (!IsPostBack) {
      if (MelneNex.Common.Fetch.Get("action") == "record") {
        int productid = MelneNex.Common.Fetch.GetID("productid");
        if (productid == 0)
          this.WriteErrMsg("",MelneNex.Common.Language.Get("Common/LostParam","productid"),"");
        MelneNex.Web.Shop_Order order = new MelneNex.Web.Shop_Order(conn);
        GridView1.DataSource = order.GetAllTeamOrderForm(productid);
        GridView1.DataBind();
        DataTable dt = conn.GetDataTable("select ProductName from HLShop_Product where ProductID=" + productid);
        Label3.Text = dt.Rows[0]["ProductName"].ToString() + "——>团购记录";
      }
      else {
        GridView1.DataSource = m_product.GetPrepaidOrder(UserID);
        GridView1.DataBind();
        Label3.Text = "我在团购";
      }
    }
    // Attached on every load, postbacks included, because handlers added in code are not kept
    // between requests.
    GridView1.PageIndexChanging += new GridViewPageEventHandler(PageIndexChanging);
  }

  protected void BindList() {
    QuestString();
    // With no filter text, param stays null and null is passed as the parameter set.
    if (al.Count > 0) {
      param = new IDbDataParameter[al.Count];
      al.CopyTo(param, 0);
    }
    int _userid = user.UserID;
    if (param == null) {
      GridView1.DataSource = m_product.GetBuyerTeamBuyProduct(_userid,type, wherestr, null);
    }
    else {
      GridView1.DataSource = m_product.GetBuyerTeamBuyProduct(_userid,type, wherestr, param);
    }
    GridView1.DataBind();
  }
  //快速查询
  protected void QuickSearch_OnClick(object sender, EventArgs e) {
    BindList();
  }

  protected void PageIndexChanging(object sender, GridViewPageEventArgs e) {
    GridView1.PageIndex = e.NewPageIndex;
    // Repeats the query-string check from Page_Load so paging stays in the same mode. Outside
    // record mode it pages the search results rather than the prepaid list.
    if (MelneNex.Common.Fetch.Get("action") == "record") {
      MelneNex.Web.Shop_Order order = new MelneNex.Web.Shop_Order(conn);
      GridView1.DataSource = order.GetAllTeamOrderForm(MelneNex.Common.Fetch.GetID("productid"));
      GridView1.DataBind();
    }
    else
      BindList();
  }
  protected void DropMoment_OnSelectedIndexChanged(object sender, EventArgs e) {
    BindList();
  }

  protected void QuestString() {
    wherestr = String.Empty;
    string SalerName = TxtSalerName.Text;
    if (SalerName != String.Empty) {
      wherestr += "and SalerID in(Select UserID From [HL_User] where UserName  like '%' + @SalerName + '%') ";
      al.Add(conn.CreateParameter("@SalerName", DbType.String, SalerName.Trim()));
    }

    string ProductName = TxtProductName.Text;
    if (ProductName != String.Empty) {
      wherestr += "and ProductName like '%' + @ProductName + '%' ";
      al.Add(conn.CreateParameter("@ProductName", DbType.String, ProductName.Trim()));
    }

    // Each clause starts with "and", so the extra prefix makes the first one "andand" and turns it
    // into "Where". For example, with only a product name, "and" + "and ProductName like ..."
    // becomes "Where ProductName like ...".
    if (wherestr != String.Empty) {
      wherestr = "and" + wherestr;
      wherestr = wherestr.Replace("andand", "Where");
    }
  }

  public string ShowProductName(string ProductID) {
    string pname = "";
    int productId;
    // A product id that is not numeric returns an empty name without querying the database.
    if (!int.TryParse(ProductID, out productId)) {
      return pname;
    }
    DataTable dt = conn.GetDataTable("select ProductName from HLShop_Product where ProductID=" + productId);
    if (dt != null && dt.Rows.Count > 0) {
          pname = dt.Rows[0]["ProductName"].ToString();
    }
    return pname;
  }
  /// <summary>
  /// 区分记录类型
  /// </summary>
  public string TeamRecord(string Teameffect) {
    string record = "";
    // Only the value 1 gives the history label. Any other number, null or an empty string gives
    // the in-progress label.
    if (Teameffect != null && !String.IsNullOrEmpty(Teameffect)) {
      if (int.Parse(Teameffect) == 1) {
        record = "团购历史记录";
      }
      else {
        record = "正在团购中记录";
      }
    }
    else {
      record = "正在团购中记录";
    }
    return record;
  }
}
