/*
 * Shows a page for adding, editing, auditing and deleting one accounting voucher owned by the
 * signed-in user, who must also pass the finance-management permission check. The Action query
 * value ("addinfo" or "editinfo") chooses how Page_Load sets up the form and which branch
 * btnSave_Click runs, and InfoID names the voucher for every action except adding. Each handler
 * that reads a stored voucher goes through GetOwnAccountAoucher, so a voucher owned by another
 * user acts as if it were not there. A new voucher is saved first and then gets one item per row
 * of the linked stock order through AddAAItem. Deleting removes the voucher's items before the
 * voucher itself.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;
using MelneNex.Web;
using MelneNex.Web.Shop;
using MelneNex.Web.Shop.Member;
using MelneNex.Common;

public partial class Member_JXC_AccountAoucherInfo : Member
{
    /// <summary>
    /// Backing field for Action; the getter overwrites it from the query string on each read.
    /// </summary>
    private string action = "";
    private int infoID = 0;

    private MelneNex.Web.Shop_Product _shop_product = null;
    protected MelneNex.Web.Shop_Product shop_product
    {
        get
        {
            if (_shop_product == null)
            {
                _shop_product = new MelneNex.Web.Shop_Product(conn);
                return _shop_product;
            }
            else
            {
                return _shop_product;
            }
        }
    }
    /// <summary>
    /// Each get reads the query string again, so a value assigned through the setter is replaced on
    /// the next read; a missing key gives "".
    /// </summary>
    public string Action
    {
        get
        {
            if (Request.QueryString["Action"] != null)
            {
                action = Request.QueryString["Action"].Trim();
            }
            else
            {
                action = "";
            }
            return action;
        }
        set
        {
            action = value;
        }
    }

    /// <summary>
    /// A present InfoID query value replaces the field on each read, and text that is not an
    /// integer makes Convert.ToInt32 throw; with no query value the field keeps its default of 0.
    /// </summary>
    public int InfoID
    {
        get
        {
            if (Request.QueryString["InfoID"] != null)
            {
                infoID = Convert.ToInt32(Request.QueryString["InfoID"].Trim());
            }
            return infoID;
        }
        set
        {
            infoID = value;
        }
    }

    /// <summary>
    /// The permission check runs on every request, postbacks included, while the form is set up
    /// only on the first request.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.OwnerPowerFinancemanage(user.UserID))
        {
            this.WriteRightErrMsg();
        }
        if (!Page.IsPostBack)
        {
            string type = Action;
            switch (type)
            {
                case "addinfo":
                    //添加信息
                    ltrTitle.Text = "添加记账凭证";

                    // The voucher number is "JZPZ" plus a time string, and the box is disabled so
                    // the user cannot change it before saving.
                    txtAccountANumber.Text = "JZPZ" + StaticFun.TimeString(DateTime.Now);
                    txtAccountANumber.Enabled = false;

                    txtCreateTime.Text = DateTime.Now.ToString();
                    txtInputer.Text = user.UserName;

                    // A voucher that is not saved yet has nothing to delete or audit, so these
                    // buttons stay disabled.
                    btnDelInfo.Enabled = false;
                    btnCashierOK.Enabled = false;
                    btnCashierCancle.Enabled = false;

                    break;
                case "editinfo":
                    //修改信息
                    ltrTitle.Text = "修改记账凭证";
                    btnCancle.Text = "返回";
                    btnSave.Text = "修改";
                    btnSave.Enabled = true;

                    txtAccountANumber.Enabled = false;
                    txtInputer.Enabled = false;
                    txtCreateTime.Enabled = false;

                    // Any InfoID of 0 or less, including a missing query value, sends the user
                    // back to the voucher list with an error instead of loading the form.
                    if (InfoID > 0)
                    {
                        InitPage();
                    }
                    else
                    {
                        this.WriteErrMsg("", "没有凭证信息！", "CheckAccountAoucher.aspx");
                    }
                    break;
            }
        }
    }
    private bool CheckInput()
    {
        bool isAdd = true;

        return isAdd;
    }

    /// <summary>
    /// Returns null both when no voucher has this ID and when it belongs to another user, so each
    /// caller handles these two cases the same way.
    /// </summary>
    private AccountAoucher GetOwnAccountAoucher(int id)
    {
        AccountAoucher model = BLLInstance.BllAccountAoucher.GetModel(id);
        if (model != null && model.OwnerID != user.UserID)
        {
            return null;
        }
        return model;
    }

    /// <summary>
    /// Fills the form from the stored voucher and keeps its ID in a hidden field; for an ID that is
    /// missing or not the user's, the form stays empty.
    /// </summary>
    protected void InitPage()
    {
        AccountAoucher model = GetOwnAccountAoucher(InfoID);
        if (model != null)
        {
            hfInfoID.Value = InfoID.ToString();

            txtAccountANumber.Text = model.AccountANumber;

            txtAccountACountAdd.Text = model.AccountACount.ToString();
            txtAccountAExplainAdd.Text = model.AccountAExplain;

            txtInputer.Text = model.Inputer;
            txtCreateTime.Text = model.InputDate.ToString();

            //审核信息
            if (model.IsCaudit.ToString().ToLower().Trim() == "true")
            {
                // The flag is compared through its text form, so a bool true ("True") matches
                // after ToLower; an audited voucher can only be un-audited and cannot be deleted.
                btnCashierOK.Enabled = false;
                btnCashierCancle.Enabled = true;

                btnDelInfo.Enabled = false;

                tr_IsCaudit.Visible = true;
                lblCauditName.Text = model.CauditName;
                lblCauditDate.Text = model.CauditDate.ToString();
            }
            else
            {
                btnCashierOK.Enabled = true;
                btnCashierCancle.Enabled = false;
            }

            //记账信息
            if (model.IsAccount.ToString().ToLower().Trim() == "true")
            {
                // The accounting row is shown only for vouchers marked as posted; otherwise it
                // keeps its markup visibility.
                tr_IsAccount.Visible = true;
                lblAccountName.Text = model.AccountName;
                lblAccountDate.Text = model.AccountDate.ToString();
            }
        }
    }

    /// <summary>
    /// Builds a new voucher from the form for the add path, owned by the current user.
    /// </summary>
    private AccountAoucher GetAccountAoucher()
    {
        AccountAoucher model = new AccountAoucher();
        // An empty amount box gives 0, and text that is not an integer makes Convert.ToInt32
        // throw.
        model.AccountANumber = txtAccountANumber.Text;
        model.AccountACount = 0;
        if (!string.IsNullOrEmpty(txtAccountACountAdd.Text))
        {
            model.AccountACount = Convert.ToInt32(txtAccountACountAdd.Text);
        }
        model.AccountAExplain = txtAccountAExplainAdd.Text;

        model.Inputer = txtInputer.Text;
        // Falls back to the current time when the creation-time box is empty.
        DateTime dt = DateTime.Now;
        if (!string.IsNullOrEmpty(txtCreateTime.Text))
        {
            dt = StaticFun.ToDateTime(txtCreateTime.Text);
        }
        model.InputDate = dt;
        model.OwnerID = user.UserID;

        return model;
    }

    /// <summary>
    /// Add and edit share this button, and the Action query value picks the branch.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        if (CheckInput())
        {
            string type = Action;
            switch (type)
            {
                case "addinfo":
                    //添加信息
                    {
                        AccountAoucher modelSA = GetAccountAoucher();
                        int stockIDSA;
                        // Without a linked stock order in the hidden field the add branch does
                        // nothing and shows no message.
                        if (!string.IsNullOrEmpty(hfStockOrderID.Value))
                        {
                            stockIDSA = Convert.ToInt32(hfStockOrderID.Value);
                            modelSA.StockOrderID = stockIDSA;
                            //添加凭证
                            int aainfoIDSA = BLLInstance.BllAccountAoucher.Add(modelSA);
                            // The voucher must be stored first because its new ID is the key the
                            // items are added under.
                            if (aainfoIDSA > 0)
                            {
                                //添加凭证详细
                                int result = AddAAItem(stockIDSA, aainfoIDSA);
                                // The success message depends on the result of the last item
                                // added, so with no stock-order rows no message is shown.
                                if (result > 0)
                                {
                                    this.WriteSuccessMsg("", "添加凭证信息成功！", "CheckAccountAoucher.aspx?Action=checkinfo&InfoID=" + aainfoIDSA);
                                }
                            }
                            else
                            {
                                this.WriteErrMsg("", "添加凭证信息失败！", "");
                            }

                        }
                    }
                    break;
                case "editinfo":
                    //修改信息
                    {
                        // Editing reloads the stored voucher and changes only the amount,
                        // explanation and update time, so the number, input user and creation date
                        // stay as stored.
                        AccountAoucher modelAA = GetOwnAccountAoucher(InfoID);
                        if (modelAA != null)
                        {
                            string websiteTabs = "CheckAccountAoucher.aspx?Action=checkinfo&InfoID=" + InfoID;

                            modelAA.AccountACount = 0;
                            if (!string.IsNullOrEmpty(txtAccountACountAdd.Text))
                            {
                                modelAA.AccountACount = Convert.ToInt32(txtAccountACountAdd.Text);
                            }
                            modelAA.AccountAExplain = txtAccountAExplainAdd.Text;

                            modelAA.UpdateDate = DateTime.Now;
                            //修改凭证
                            bool result = BLLInstance.BllAccountAoucher.Update(modelAA);
                            if (result)
                            {
                                this.WriteSuccessMsg("", "修改凭证信息成功！", websiteTabs);
                            }
                            else
                            {
                                this.WriteErrMsg("", "修改凭证信息失败！", websiteTabs);
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 添加记账凭证项目
    /// </summary>
    /// <param name="StockOrderID">单据ID</param>
    /// <param name="aainfoID">记账凭证ID</param>
    private int AddAAItem(int StockOrderID, int aainfoID)
    {
        // Adds one voucher item per row of the stock order and returns the result of the last add
        // call, or 0 when the order has no rows.
        int result = 0;
        DataTable dt = BLLInstance.BllStockInfoOrder.GetStockInfoOrderByStockOrderID(StockOrderID);
        for (int j = 0; j < dt.Rows.Count; j++)
        {
            // Each amount column that is DBNull counts as 0, so a row with no fee still adds an
            // item with Fee 0.
            decimal MoneyGoods = 0;
            if (dt.Rows[j]["MoneyGoods"] != DBNull.Value)
            {
                MoneyGoods = Convert.ToDecimal(dt.Rows[j]["MoneyGoods"].ToString());
            }
            decimal Deliver_TotalPrice = 0;
            if (dt.Rows[j]["Deliver_TotalPrice"] != DBNull.Value)
            {
                Deliver_TotalPrice = Convert.ToDecimal(dt.Rows[j]["Deliver_TotalPrice"].ToString());
            }
            decimal Invoice_TotalPrice = 0;
            if (dt.Rows[j]["Invoice_TotalPrice"] != DBNull.Value)
            {
                Invoice_TotalPrice = Convert.ToDecimal(dt.Rows[j]["Invoice_TotalPrice"].ToString());
            }
            decimal Fee = 0;
            if (dt.Rows[j]["Fee"] != DBNull.Value)
            {
                Fee = Convert.ToDecimal(dt.Rows[j]["Fee"].ToString());
            }
            decimal ReceiptMoney = 0;
            if (dt.Rows[j]["ReceiptMoney"] != DBNull.Value)
            {
                ReceiptMoney = Convert.ToDecimal(dt.Rows[j]["ReceiptMoney"].ToString());
            }
            // Each iteration overwrites result, so earlier return values are not kept.
            result = BLLInstance.BllAccountAoucherItem.AccountAoucherItemAddBySell(aainfoID, ReceiptMoney, MoneyGoods, Deliver_TotalPrice, Invoice_TotalPrice, Fee);
        }
        return result;
    }

    /// <summary>
    /// 取消，返回列表
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void btnCancle_Click(object sender, EventArgs e)
    {
        this.Response.Redirect("CheckAccountAoucher.aspx");
    }

    /// <summary>
    /// 审核信息
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnCashierOK_Click(object sender, EventArgs e)
    {
        // Marks the voucher as audited and records who audited it and when.
        AccountAoucher model = GetOwnAccountAoucher(InfoID);
        if (model != null)
        {
            model.AccountAoucherID = InfoID;
            model.IsCaudit = true;
            model.CauditName = user.UserName;
            model.CauditDate = DateTime.Now;
            bool result = BLLInstance.BllAccountAoucher.Update(model);
            if (result)
            {
                this.WriteSuccessMsg("", "审核凭证信息成功！", "CheckAccountAoucher.aspx?Action=checkinfo&InfoID=" + InfoID);
            }
        }
    }

    /// <summary>
    /// 取消审核信息
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnCashierCancle_Click(object sender, EventArgs e)
    {
        // Clears the audit flag only, leaving the stored audit name and date unchanged.
        AccountAoucher model = GetOwnAccountAoucher(InfoID);
        if (model != null)
        {
            model.AccountAoucherID = InfoID;
            model.IsCaudit = false;
            bool result = BLLInstance.BllAccountAoucher.Update(model);
            if (result)
            {
                this.WriteSuccessMsg("", "取消审核凭证信息成功！", "CheckAccountAoucher.aspx?Action=checkinfo&InfoID=" + InfoID);
            }
        }
    }

    /// <summary>
    /// 删除凭证信息
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnDelInfo_Click(object sender, EventArgs e)
    {
        // Item rows are deleted before the voucher, and each item ID is read from the item list
        // filtered by this voucher.
        AccountAoucher model = GetOwnAccountAoucher(InfoID);
        if (model != null)
        {
            DataTable dt = BLLInstance.BllAccountAoucherItem.GetList("AccountAoucherID=" + InfoID).Tables[0];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                //删除凭证项目
                int accountAItemID = Convert.ToInt32(dt.Rows[i]["AccountAItemID"].ToString());
                BLLInstance.BllAccountAoucherItem.Delete(accountAItemID);
            }
            //删除凭证
            bool result = BLLInstance.BllAccountAoucher.Delete(InfoID);
            if (result)
            {
                // After deletion the list page is opened filtered by the deleted voucher's number.
                this.WriteSuccessMsg("", "删除凭证信息成功！", "CheckAccountAoucher.aspx?&AccountANumber=" + model.AccountANumber);
            }
        }
    }

}
