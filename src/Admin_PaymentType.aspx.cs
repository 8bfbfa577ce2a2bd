/*
 * Admin page for editing one payment type, selected by the typeID request value. On the first
 * request the form is filled from that type's database row. On every request, panels are shown or
 * hidden according to the selected pay attribute.
 */
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.Admin;
using System;
using System.Data;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public class SeltaRa_Admin_PaymentType : MelneNex.Web.Admin.Admin
{
    protected HyperLink HyperLink1;
    protected TextBox TxtPayName;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected DropDownList DropPayAttribute;
    protected DropDownList ShopOnlinePaytype;
    protected TextBox OnlinePayEmail;
    protected HtmlGenericControl AliPay1;
    protected HtmlGenericControl AliPay;
    protected TextBox Account;
    protected TextBox Md5Code;
    protected HtmlGenericControl other_onlinepya_account;
    protected TextBox OnlinePayFlag;
    protected HtmlGenericControl other_onlinepya_key;
    protected DropDownList outLinePayType;
    protected HtmlGenericControl downline;
    protected TextBox TxtDisCount;
    protected RequiredFieldValidator Rq2;
    protected RangeValidator Ra1;
    protected CheckBox ChDisable;
    protected TextBox TxtIntro;
    protected TextBox UserSavePass;
    protected RequiredFieldValidator Rq4;
    protected TextBox TextBox1;
    protected CompareValidator cv1;
    protected Label err_tips;
    protected Button OnLinePaySubmit;
    protected Literal JavascriptLiteral;

    private MelneNex.Web.Shop_PayType _shop_paytype = null;
    /// <summary>
    /// Set from the request at the start of each Page_Load and used by loadpageinfo.
    /// </summary>
    private int payTypeID = 0;

    protected void OnLinePaySubmit_Click(object sender, EventArgs e)
    {
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // The extra account block is hidden on every request regardless of pay type.
        this.other_onlinepya_account.Visible = false;
        this.payTypeID = Convert.ToInt32(Fetch.Get("typeID").ToString());
        if (!this.IsPostBack)
        {
            this.loadpageinfo();
        }
        // Runs on postbacks too, so panel visibility follows the dropdown's current posted value.
        this.showpage();
    }

    private void showpage()
    {
        // Attribute "0" shows the online-pay blocks (AliPay, AliPay1 and the key row) and hides
        // the offline block; any other value does the reverse.
        if (this.DropPayAttribute.SelectedValue == "0")
        {
            this.AliPay.Visible = true;
            this.AliPay1.Visible = true;
            this.other_onlinepya_key.Visible = true;
            this.downline.Visible = false;
        }
        else
        {
            this.AliPay.Visible = false;
            this.AliPay1.Visible = false;
            this.other_onlinepya_key.Visible = false;
            this.downline.Visible = true;
        }
    }

    private void loadpageinfo()
    {
        // Rows[0] throws IndexOutOfRangeException when no type matches the ID.
        DataTable dtType = this.shop_paytype.GetTypeByID(Convert.ToInt32(this.payTypeID));
        this.TxtPayName.Text = dtType.Rows[0]["TypeName"].ToString();
        this.OnlinePayEmail.Text = dtType.Rows[0]["U_Email"].ToString();
        this.Account.Text = dtType.Rows[0]["OnlinePayAccount"].ToString();
        this.OnlinePayFlag.Text = dtType.Rows[0]["OnlinePayFlag"].ToString();
        // Assigning a SelectedValue that is not among the list items throws
        // ArgumentOutOfRangeException.
        this.DropPayAttribute.SelectedValue = dtType.Rows[0]["PayAttribute"].ToString();
        this.ShopOnlinePaytype.SelectedValue = dtType.Rows[0]["OnlinePay"].ToString();
        this.OnlinePayFlag.Text = dtType.Rows[0]["OnlinePayFlag"].ToString();
        // The checkbox is only ever set to checked here, never cleared. IsDisabled must read as
        // "True" or "False" for bool.Parse.
        if (bool.Parse(dtType.Rows[0]["IsDisabled"].ToString()))
        {
            this.ChDisable.Checked = true;
        }
        this.TxtIntro.Text = dtType.Rows[0]["Intro"].ToString();
        this.TxtDisCount.Text = dtType.Rows[0]["Discount"].ToString();
    }

    /// <summary>
    /// Lazily creates the payment-type access object on the page's conn, once per page instance.
    /// </summary>
    protected MelneNex.Web.Shop_PayType shop_paytype
    {
        get
        {
            if (this._shop_paytype == null)
            {
                this._shop_paytype = new MelneNex.Web.Shop_PayType(this.conn);
            }
            return this._shop_paytype;
        }
    }
}
