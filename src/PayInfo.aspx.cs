/*
 * Lets the signed-in member create or edit one of their payment method records. InitPage runs on
 * the first load: the pid query value picks which table rows and labels appear, and state=Edit
 * fills the form from the stored record that matches the doPost value and the member.
 * Button_Ok_Click reads the form back and picks which key box to use. It then either updates the
 * existing record by its TypeID or adds a new one, both keyed to the member's UserID.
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

public partial class Member_Shop__PayInfo : Member
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            //初始化信息
            this.InitPage();
        }
    }
    /// <summary>
    /// 初始化信息
    /// </summary>
    protected void InitPage()
    {
        //绘制表格
        if (Request.QueryString["pid"] == "1")
        {
            // pid 1 shows both tr1 rows and tr2_1 and hides tr2_2; any other pid hides the tr1
            // rows and shows both tr2 rows.
            tr1_1.Visible = true;
            tr1_2.Visible = true;
            tr2_1.Visible = true;
            tr2_2.Visible = false;
        }
        else
        {
            tr1_1.Visible = false;
            tr1_2.Visible = false;
            tr2_1.Visible = true;
            tr2_2.Visible = true;
        }
        // Any pid other than 1, 2 or 4 gets the default labels.
        switch (Request.QueryString["pid"].ToString())
        {
            case "1"://支付宝
                Label_AlipayAccount.Text = "支付宝帐号：";
                Label_AlipayKey.Text = "交易安全校验码(key)：";
                Label_Account.Text = "合作者身份(partnerID)：";
                break;
            case "2"://贝宝 
                Label_Account.Text = "贝宝帐号：";
                Label_Key.Text = "贝宝公共密钥：";
                break;
            case "4"://快钱
                Label_Account.Text = "商户编号：";
                Label_Key.Text = "快钱密钥：";
                break;
            default:    //其他
                Label_Account.Text = "商户号：";
                Label_Key.Text = "商户密钥：";
                break;
        }
        // doPost is expected in the query; it names the payment type used to look up and save the
        // record.
        string doPost = Request.QueryString["doPost"].ToString();
        string doState = "";
        if (Request.QueryString["state"] != null)
            doState = Request.QueryString["state"].ToString();
        if (doState == "Edit")         //修改操作
        {
            Shop_PayType payobj = new Shop_PayType();
            DataTable t = payobj.GetPayTypeByOnlinePay(doPost, base.user.UserID);

            // The edit path reads the first returned row, so a stored record for this type and
            // member is expected to exist.
            DataRow dr = t.Rows[0];

            pay_name.Value = dr["BussinessCount"].ToString(); // saved from pay_name
            pay_desc.Text = dr["Intro"].ToString();
            alipay_account.Value = dr["PayAccount"].ToString();
            sh_account.Value = dr["YunYingShangID"].ToString(); // saved from sh_account
            pay_fee.Value = dr["Discount"].ToString();
            ChDisable.Checked=Convert.ToBoolean(dr["IsDisabled"]);

        }
    }
    protected void Button_Ok_Click(object sender, EventArgs e)
    {
        Shop_PayType pobj = new Shop_PayType();
        //接受一组表单值：
        string TypeName = "";//支付方式
        decimal Discount = 0;//汇款手续费
        // Single and double quotes are stripped from the account name before it is saved.
        string BussinessCount = pay_name.Value.Replace("'", "").Replace("\"", "");
        int MemberID = 0;//联系人id
        string PayAccount = "";
        string BussinesMD5Key = "";
        string YunYingShangID = "";
        string CompanyName = "";
        bool IsDefaultPay = false;//是否是默认支付方式
        bool IsDisabled=false;//是否禁用
        string Intro = "";//支付介绍
        int OnlinePay = 0;//是否在线支付 
        TypeName = Request.QueryString["doPost"].ToString();
        // decimal.Parse throws on an empty or non-numeric fee, before anything is written.
        Discount = decimal.Parse(pay_fee.Value);
        YunYingShangID = sh_account.Value;
        MemberID =base.user.UserID;
        PayAccount = alipay_account.Value;
        BussinesMD5Key = alipay_key.Value;
        // Alipay takes its key from alipay_key; every other type uses sh_key.
        if (TypeName != "Alipay")
        {
            BussinesMD5Key = sh_key.Value;
        }
        IsDisabled=ChDisable.Checked;
        Intro =pay_desc.Text;
        OnlinePay = 0;
        string doState = "";
        if (Request.QueryString["state"] != null)
            doState = Request.QueryString["state"].ToString();
        if (doState == "Edit")         //修改操作
        {
            //取原来的支付宝密钥
            string sql = "SELECT TypeID,BussinesMD5Key From [HLShop_PayType] Where OnlinePay='" + TypeName.Replace("'", "''") + "' and UserID=" + MemberID;
            DataTable dt = this.conn.GetDataTable(sql);
            // The TypeID of the first matching row identifies the record that UpdatePayType
            // changes.
            int TypeID = Convert.ToInt32(dt.Rows[0]["TypeID"]);
            // A blank key box keeps the stored key. For example, doPost=Alipay with alipay_key
            // left as spaces saves dt's BussinesMD5Key unchanged, while a typed key replaces it.
            if (TypeName != "Alipay" && sh_key.Value.Trim() != "") //如果商户密钥框不为空，则使用新密钥
            {
                BussinesMD5Key = sh_key.Value;
            }
            else if (TypeName == "Alipay" && alipay_key.Value.Trim() != "") //如果支付宝帐户密钥框不为空，则使用新密钥
            {
                BussinesMD5Key = alipay_key.Value;
            }
            else //如果两个密钥框都为空，则使用原来密钥
            {
                BussinesMD5Key = dt.Rows[0]["BussinesMD5Key"].ToString();
            }

            // CompanyName stays empty and OnlinePay stays 0 on both paths; only AddPayType
            // receives IsDefaultPay, which is always false here.
            if (pobj.UpdatePayType(TypeName, Discount, BussinessCount, MemberID, PayAccount, BussinesMD5Key, YunYingShangID, CompanyName, IsDisabled, Intro, OnlinePay, TypeID))
                this.WriteSuccessMsg("","编辑成功！", "Shop_PaymentType.aspx");
            else
                this.WriteErrMsg("","编辑失败！","");
        }
        else
        {
            //增加操作 
            if (pobj.AddPayType(TypeName, Discount, BussinessCount, MemberID, PayAccount, BussinesMD5Key, YunYingShangID, CompanyName, IsDefaultPay, IsDisabled, Intro, OnlinePay))
                this.WriteSuccessMsg("", Language.GetMemberMsg("Common/AddSuccess"), "Shop_PaymentType.aspx");
            else
                this.WriteErrMsg("", Language.GetMemberMsg("Common/AddFail",""), "");
        }
    }
}
