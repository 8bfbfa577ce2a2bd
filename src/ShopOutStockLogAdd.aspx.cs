/*
 * Records a member's request to be told when an out-of-stock product is available again. The first
 * load looks up the product named by the ProductID query value and prefills the member's email and
 * mobile phone. Saving checks the email format, builds an OutStockLog with the requested count and
 * cleared notice flags, and stores it through BllOutStockLog.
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
using MelneNex.Common;
using MelneNex.Data;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;
using MelneNex.Web;

public partial class ShopOutStockLogAdd : MelneNex.Web.Shop.Shop
{
    protected UserControls_cmpy_Top top1;


    #region 属性

    private int productID = 0;
    /// <summary>
    /// 产品ID
    /// </summary>
    public int ProductID
    {
        get
        {
            // Read from the query string on every access; without the value the property stays 0,
            // which Page_Load treats as no product, while non-numeric text throws.
            if (Request.QueryString["ProductID"] != null)
            {
                productID = Convert.ToInt32(Request.QueryString["ProductID"].Trim());
            }
            return productID;
        }
    }
    #endregion
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.IsPostBack)
        {
            if (ProductID > 0)
            {
                string strsql = "select ProductName from HLShop_Product where ProductID=" + ProductID;
                DataTable dt = conn.GetDataTable(strsql);
                // Fields are prefilled only when the product row exists; an unknown ID leaves the
                // form blank.
                if (dt.Rows.Count > 0)
                {
                    ltrProductname.Text = dt.Rows[0]["ProductName"].ToString() + "；";
                    txtEmail.Text = user.UserEmail;
                    txtMobilePhone.Text = user.UserInforRes["MobilePhone"].ToString();
                }
            }
        }

    }
    /// <summary>
    /// 验证表单
    /// </summary>
    /// <returns></returns>
    private bool CheckInput()
    {
        bool blCanSubmit = true;
        string Email = txtEmail.Text.Trim();
        // An empty email is accepted; only a non-empty value in a bad format blocks saving,
        // focusing the box and showing a message.
        if (Email != "")
        {
            if (!MelneNex.Common.PageValidate.IsEmail(Email))
            {
                txtEmail.Focus();
                MessageBox.Show(this, "Email地址格式不正确！");
                blCanSubmit = false;
                return blCanSubmit;
            }
        }
        return blCanSubmit;
    }
    protected void btnSave_Click(object sender, EventArgs e)
    {
        if (CheckInput() == true)
        {

            string Email = txtEmail.Text;
            string MobilePhone = txtMobilePhone.Text;
            // CheckInput does not look at the count, so empty or non-numeric text makes int.Parse
            // throw here.
            int BookCount = int.Parse(txtBookCount.Text);
            // All three notice flags start false and NoticeStatue at 0; InputDate and NoticeDate
            // both take the current time.
            OutStockLog OutStockLogtInfo = new OutStockLog
            {
                UserID = user.UserID,
                Email = Email,
                MobilePhone = MobilePhone,
                ProductID = ProductID,
                BookCount = BookCount,
                InputDate = DateTime.Now,
                EmailStatus = false,
                MobileStatus = false,
                MessageStatus = false,
                NoticeStatue = 0,
                NoticeDate = DateTime.Now

            };
            int outStockLogID = BLLInstance.BllOutStockLog.Add(OutStockLogtInfo);
            // Add returns the new record ID, so 0 or below counts as failure.
            if (outStockLogID > 0)
            {
                WriteSuccessMsg("", "登记成功！", "member/Index.aspx?mainurl=MyShop.aspx");
            }
            else
            {
                WriteErrMsg("", "登记失败！", "");
            }
        }
    }
}
