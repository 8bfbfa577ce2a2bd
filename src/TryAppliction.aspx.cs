/*
 * Lets a logged-in member apply for the trial product named by ProductID, giving a reason and
 * either a saved address or a new one. Page_Load checks login, parses ProductID and fills the
 * province, city and address lists on the first request. On every request it also picks the
 * saved-address panel or the new-address table, which sets IsNewAddress for Submit_Click later in
 * the same request. Submit_Click rejects the member's own product and repeat applications, then
 * validates the fields for that mode. Finally it writes the application and, for a new address,
 * the address row, linking the two afterwards.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using System.Text.RegularExpressions;
using MelneNex.Web;

public partial class Try_TryAppliction : MelneNex.Web.Shop.Shop
{
    protected System.Web.UI.WebControls.RadioButtonList RadioSex;
    protected System.Web.UI.WebControls.TextBox ApplicationBox;
    protected System.Web.UI.WebControls.Label lbAppliError;
    protected System.Web.UI.WebControls.RadioButtonList AddressList;
    protected System.Web.UI.WebControls.Button NewAddress;
    protected System.Web.UI.WebControls.PlaceHolder SelectAddress;
    protected System.Web.UI.WebControls.Button SelOldAddress;
    protected System.Web.UI.WebControls.DropDownList DropProvince;
    protected System.Web.UI.WebControls.DropDownList DropCity;
    protected System.Web.UI.WebControls.TextBox ZipCodeBox;
    protected System.Web.UI.WebControls.Label lbCodeError;
    protected System.Web.UI.WebControls.TextBox AddressBox;
    protected System.Web.UI.WebControls.Label lbAddressError;
    protected System.Web.UI.WebControls.TextBox UserNameBox;
    protected System.Web.UI.WebControls.Label lbNameError;
    protected System.Web.UI.WebControls.TextBox TelBox;
    protected System.Web.UI.WebControls.Label lbTelError;
    protected System.Web.UI.WebControls.TextBox HomeTelBox;
    protected System.Web.UI.WebControls.Label lbHomeTelError;
    protected System.Web.UI.HtmlControls.HtmlTable tabAddress;
    protected System.Web.UI.WebControls.Label lbTotalError;
    protected System.Web.UI.WebControls.TextBox TextBox1;
    protected System.Web.UI.WebControls.CheckBox AgreeMent;
    protected System.Web.UI.WebControls.ImageButton Submit;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    public string UserName = "";
    protected int ProductID = 0;
    /// <summary>
    /// Fields are not kept between requests, so Page_Load recomputes this before any click handler
    /// runs.
    /// </summary>
    protected bool IsNewAddress = true;
    protected void Page_Init(object sender, EventArgs e)
    {
        try
        {
            Template.BindTemplateToPage(this.Page, "SaleProduct");
        }
        catch (Exception ex)
        {

            base.WriteTemErrMsg(ex.Message.ToString());
        }
    }
    protected void Page_Load(object sender, System.EventArgs e)
    {
        if (!this.user.CheckUserLogin())
        {
            // Not logged in: the error message points to the login page, with the current URL as
            // ComeUrl.
            this.WriteErrMsg("", Language.GetMemberMsg("Common/NotLogin"), this.InstallDir + "Passport/Login.aspx?ComeUrl=" + Server.UrlEncode(Fetch.CurrentUrl));
        }

        if (Request.QueryString["ProductID"] != null)
        {
            try
            {
                // A non-numeric ProductID is logged and reported as a page error. A missing one
                // leaves ProductID at 0, which Submit_Click refuses.
                ProductID = int.Parse(Request.QueryString["ProductID"]);
            }
            catch (Exception ex)
            {
                StaticFun.WriteErrorLog(ex);
                this.WriteErrMsg("", "页面出错", "/Try/ShowMytestProduct.aspx");
            }
        }
        if (!IsPostBack)
        {
            BindProvince();
            BindAddress();
        }
        // Cities are rebound on the first request and whenever __EVENTTARGET shows the province
        // dropdown raised the postback, so the city list follows the chosen province. Other
        // postbacks keep the posted city.
        if (!IsPostBack || Request.Form["__EVENTTARGET"] == DropProvince.UniqueID)
        {
            BindCity(DropProvince.SelectedValue);
        }
        // Runs on postbacks too, so UserName and the sex selection are reloaded from HL_User on
        // each request.
        ShowUserInfo();
        // If saved addresses exist and the new-address table is hidden, the saved-address panel is
        // used. Otherwise, including when the member has no saved address, the new-address table
        // is shown.
        if (AddressList.Items.Count > 0 && !tabAddress.Visible)
        {
            SelectAddress.Visible = true;
            IsNewAddress = false;
            SelOldAddress.Visible = true;
        }
        else
        {
            tabAddress.Visible = true;
            IsNewAddress = true;
        }
         
    }
    /// <summary>
    /// 转义SQL字符串中的单引号
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private static string SqlText(string value)
    {
        // Doubles single quotes for SQL string literals, so O'Neil becomes O''Neil; null becomes
        // an empty string.
        return value == null ? "" : value.Replace("'", "''");
    }
    /// <summary>
    /// 绑定省份
    /// </summary>
    public void BindProvince()
    {
        // group by yields each province once.
        DataTable dtProvince = conn.GetDataTable("select Province from HLShop_CityArea group by Province");
        DropProvince.DataSource = dtProvince;
        DropProvince.DataTextField = "Province";
        DropProvince.DataValueField = "Province";
        DropProvince.DataBind();
        // Selecting the first province means the BindCity call that follows on the first request
        // loads that province's cities.
        DropProvince.SelectedIndex = 0;
        dtProvince.Dispose();
    }
    /// <summary>
    /// 绑定地址
    /// </summary>
    public void BindAddress()
    {
        DataTable dtAddress = conn.GetDataTable("select * from HLShop_Address where UserID=" + user.UserID);
        if (dtAddress != null && dtAddress.Rows.Count > 0)
        {
            AddressList.DataSource = dtAddress;
            AddressList.DataTextField = "Address";
            AddressList.DataValueField = "AddressID";
            AddressList.DataBind();
            // Preselecting the first saved address gives AddressList.SelectedValue a value at
            // submit time.
            AddressList.Items[0].Selected = true;
        }
        dtAddress.Dispose();
    }
    /// <summary>
    /// 绑定市
    /// </summary>
    /// <param name="Value"></param>
    public void BindCity(string Value)
    {
        // Only rows whose Area is empty are listed as cities.
        DataTable dtCity = conn.GetDataTable("select City from HLShop_CityArea where Province='" + SqlText(Value) + "' and Area=''");
        if (dtCity != null && dtCity.Rows.Count > 0)
        {
            DropCity.DataSource = dtCity;
            DropCity.DataTextField = "City";
            DropCity.DataValueField = "City";
            DropCity.DataBind();
        }
        dtCity.Dispose();
    }
    /// <summary>
    /// 显示性别
    /// </summary>
    public void ShowUserInfo()
    {
        DataTable dtUserNameSex = conn.GetDataTable("select * from HL_User where UserID=" + user.UserID);
        if (dtUserNameSex != null && dtUserNameSex.Rows.Count > 0)
        {
            UserName = dtUserNameSex.Rows[0]["UserName"].ToString();
            // A sex of 1 selects the second radio item, and 0 or any other number selects the
            // first. A non-numeric value throws from int.Parse.
            if (int.Parse(dtUserNameSex.Rows[0]["sex"].ToString()) == 0)
            {
                RadioSex.Items[0].Selected = true;

            }
            else if (int.Parse(dtUserNameSex.Rows[0]["sex"].ToString()) == 1)
            {
                RadioSex.Items[1].Selected = true;
            }
            else
            {
                RadioSex.Items[0].Selected = true;
            }
        }
        dtUserNameSex.Dispose();
    }

    /// <summary>
    /// Switches to new-address mode for this response. On later postbacks, Page_Load derives
    /// IsNewAddress from tabAddress.Visible.
    /// </summary>
    protected void NewAddress_Click(object sender, EventArgs e)
    {
        IsNewAddress = true;
        tabAddress.Visible = true;
        SelectAddress.Visible = false;
    }

    protected void SelOldAddress_Click(object sender, EventArgs e)
    {
        IsNewAddress = false;
        tabAddress.Visible = false;
        SelectAddress.Visible = true;
    }

    protected void Submit_Click(object sender, ImageClickEventArgs e)
    {
        string strHomeTel = "";
        int Error = 0;
        int AddressID = 0;

        if (ProductID != 0)
        {
            // A row with this TryID and the current user as SalerID means the member is applying
            // for their own item.
            if (conn.ExecuteCount("select * from HLShop_TryProduct where TryID=" + ProductID + " and SalerID=" + user.UserID + "") > 0)
            {
                ClientScript.RegisterClientScriptBlock(typeof(Page), "", "<script>alert('自己的商品不能申请！')</script>");
                return;
            }
        }
        else
        {
            // ProductID 0 means the query string gave none.
            ClientScript.RegisterClientScriptBlock(typeof(Page), "", "<script>alert('该商品暂时无法申请！')</script>");
            return;
        }
        // This runs before field validation, so a repeat applicant sees this alert rather than
        // field errors.
        if (IsApplication(user.UserID, ProductID))
        {
            ClientScript.RegisterClientScriptBlock(typeof(Page), "", "<script>alert('你已经申请过该产品，无需再申请！')</script>");
            return;
        }
        // Each failed check adds 1 to Error and sets its own label, and all checks run so every
        // message shows at once.
        if (ApplicationBox.Text.Equals(""))
        {
            Error++;
            lbAppliError.Text = "申请理由不能为空！";
        }
        else if (ApplicationBox.Text.Length > 500)
        {
            Error++;
            lbAppliError.Text = "申请理由不能超过500字！";
        }

        // Address fields are checked only in new-address mode; a saved address needs just its ID.
        if (IsNewAddress == true)
        {
            if (ZipCodeBox.Text.Equals(""))
            {
                Error++;
                lbCodeError.Text = "邮政编码不能为空！";
            }
            else
            {
                if (!IsPostCode(ZipCodeBox.Text))
                {
                    Error++;
                    lbCodeError.Text = "邮政编码的格式不对！";

                }
                else
                {
                    lbCodeError.Text = "";
                }
            }
            if (AddressBox.Text.Equals(""))
            {
                Error++;
                lbAddressError.Text = "收货地址不能为空！";
            }
            else if (AddressBox.Text.Length > 100)
            {
                Error++;
                lbAddressError.Text = "收货地址不能超过100字！";
            }
            else
            {
                lbAddressError.Text = "";
            }
            if (UserNameBox.Text.Equals(""))
            {
                Error++;
                lbNameError.Text = "收货名称不能为空！";
            }
            else if (UserNameBox.Text.Length > 10)
            {
                Error++;
                lbNameError.Text = "收货名称不能多与10个字！";
            }
            else
            {
                lbNameError.Text = "";
            }
            // Phone checks stop at the first failure and so add at most one error. Both boxes
            // empty counts once, a bad mobile hides any home-phone error, and an empty box is
            // never format-checked.
            if (TelBox.Text.Equals("") && HomeTelBox.Text.Equals(""))
            {
                Error++;
                lbTelError.Text = "联系方式最少需填写一种！";
            }
            else if (!IsMobile(TelBox.Text) && !TelBox.Text.Equals(""))
            {
                Error++;
                lbTelError.Text = "手机号码格式不对！";
            }
            else if (!IsHomePhone(HomeTelBox.Text) && !HomeTelBox.Text.Equals(""))
            {
                Error++;
                lbTelError.Text = "电话号码格式不对！";
            }
            else
            {
                lbTelError.Text = "";
            }
        }
        else
        {
            try
            {
                // An unparsable selection is logged and leaves AddressID at 0.
                AddressID = int.Parse(AddressList.SelectedValue);
            }
            catch (Exception ex)
            {
                StaticFun.WriteErrorLog(ex, "正常操作");
                AddressID = 0;
            }
        }

        if (Error > 0)
        {
            // For example, an empty reason plus a bad postcode gives a total of 2.
            lbTotalError.Text = "共" + Error + "处错误！";
            return;
        }


        lbTotalError.Text = "";
        // Nothing is written unless the agreement box is checked.
        if (AgreeMent.Checked)
        {
            if (IsNewAddress == true)
            {
                strHomeTel = HomeTelBox.Text;
                try
                {
                    // The application is inserted first with AddressID 0, because the new address
                    // row does not exist yet. Through and DeliverStatus start at 0, and
                    // DateTime.Now is written in the server's default string format.
                    conn.Execute("insert into HLShop_TryAppcation ([UserID],[UserName],[ProductID],[AddressID],[CreateTime],[ApplicationReason],[Through],[DeliverStatus]) values(" + user.UserID + ",'" + SqlText(user.UserName) + "'," + ProductID + "," + AddressID + ",'" + DateTime.Now + "','" + SqlText(ApplicationBox.Text) + "',0,0)");
                    conn.Execute("insert into HLShop_Address([UserID],[Province],[City],[ZipCode],[Address],[UserName],[MobilePhone],[ConectPhone]) values(" + user.UserID + ",'" + SqlText(DropProvince.SelectedValue) + "','" + SqlText(DropCity.SelectedValue) + "','" + SqlText(ZipCodeBox.Text) + "','" + SqlText(AddressBox.Text) + "','" + SqlText(UserNameBox.Text) + "','" + SqlText(TelBox.Text) + "','" + SqlText(strHomeTel) + "')");
                    // AddressID is still 0 here because only the saved-address branch sets it, so
                    // this block runs after every new-address insert.
                    if (AddressID == 0)
                    {
                        if (IsNewAddress == true)
                        {
                            // Takes the highest AddressID as the address just inserted, and points
                            // this user's application for this product at it.
                            DataTable dtAddressID = conn.GetDataTable("select max(AddressID) as AddID from HLShop_Address");
                            conn.Execute("Update HLShop_TryAppcation set AddressID=" + int.Parse(dtAddressID.Rows[0]["AddID"].ToString()) + " where UserID=" + user.UserID + " and ProductID=" + ProductID);
                        }
                    }
                }
                catch (Exception ex)
                {
                    StaticFun.WriteErrorLog(ex, "正常操作");
                    // A failure here is logged and the member is sent back to the form. Statements
                    // that already ran stay written.
                    this.WriteErrMsg("", "申请失败,请重新填写", "TryApplication.aspx");
                }
            }
            else
            {
                try
                {
                    conn.Execute("insert into HLShop_TryAppcation ([UserID],[UserName],[ProductID],[AddressID],[CreateTime],[ApplicationReason],[Through],[DeliverStatus]) values(" + user.UserID + ",'" + SqlText(user.UserName) + "'," + ProductID + "," + AddressID + ",'" + DateTime.Now + "','" + SqlText(ApplicationBox.Text) + "',0,0)");
                }
                catch (Exception ex)
                {
                    StaticFun.WriteErrorLog(ex, "正常操作");
                    this.Page.ClientScript.RegisterStartupScript(GetType(), "Test", "<script>alert('申请失败,请重新申请!');</script>");
                    return;
                }
            }
            this.WriteSuccessMsg("", "恭喜你，申请成功！", "../Member/Shop_MytryItem.aspx?tag=all");
        }
        else
        {
            this.Page.ClientScript.RegisterStartupScript(GetType(), "Test", "<script>alert('请先阅读协议!');</script>");
        }
    }

    /// <summary>
    /// 验证手机变好
    /// </summary>
    /// <param name="strTel"></param>
    /// <returns></returns>
    public bool IsMobile(string StrTel)
    {
        // Eleven digits: 1, then 3, 4, 5 or 8, then nine more; for example, 13812345678 matches.
        return Regex.IsMatch(StrTel, @"^1[3458]\d{9}$", RegexOptions.IgnoreCase);
    }
    /// <summary>
    /// 验证邮政编码
    /// </summary>
    /// <param name="ZipCode"></param>
    /// <returns></returns>
    public bool IsPostCode(string ZipCode)
    {
        // Exactly six digits.
        return Regex.IsMatch(ZipCode, @"^\d{6}$", RegexOptions.IgnoreCase);
    }
    /// <summary>
    /// 验证家庭电话
    /// </summary>
    /// <param name="HomePhone"></param>
    /// <returns></returns>
    public bool IsHomePhone(string HomePhone)
    {
        // An area code of three or four digits, an optional hyphen, then 6 to 8 digits; for
        // example, 010-12345678 and 075512345678 both match.
        return Regex.IsMatch(HomePhone, @"^\d{3,4}-?\d{6,8}$", RegexOptions.IgnoreCase);
    }
    /// <summary>
    /// 验证不能申请自已的商品和重复申请
    /// </summary>
    /// <param name="UserID"></param>
    /// <param name="ProductID"></param>
    /// <returns></returns>
    public bool IsApplication(int UserID, int ProductID)
    {
        // True when the member already has any application row for this product.
        if (conn.ExecuteCount("select count(*) from HLShop_TryAppcation where UserID=" + UserID + " and ProductID=" + ProductID) > 0)
        {
            return true;
        }
        return false;
    }
}
