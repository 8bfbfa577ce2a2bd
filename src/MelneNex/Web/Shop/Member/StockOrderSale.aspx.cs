/*
 * Lets a member add or edit a sales outbound stock order of type outSell, and builds the voucher
 * records tied to it. On first load ActionTabInfo picks the mode: add fills a generated number,
 * times and inputer, while edit relies on InitPage to copy the saved order into text boxes and
 * hidden fields. On save, CheckInput must pass before GetStockInfoOrder parses those same controls
 * into an entity. That entity is then inserted with its item rows or, after an owner check,
 * updated. AddAccountAoucher and AAIAddBySell read the same hidden amount fields to create a
 * voucher and its entry rows.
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
using MelneNex.Data;
using System.Web.Caching;
using MelneNex.Common;

namespace MelneNex.Web.Shop.Member
{
    public partial class Member_JXC_StockOrderSale : Member
    {
        /// <summary>
        /// Backing value for InfoOrderID; it is replaced from the query string on each read
        /// whenever infoOrderID is present there.
        /// </summary>
        private int infoOrderID = 0;
        /// <summary>
        /// 记账凭证ID
        /// </summary>
        private int infoID = 0;
        /// <summary>
        /// Created on first use by the shop_product getter and reused for the rest of the request.
        /// </summary>
        private Shop_Product _shop_product = null;
        /// <summary>
        /// Only ever switched to true by Ownerpower, so once granted it stays granted for this page
        /// instance.
        /// </summary>
        private bool ownerpower = false;
        private string actionInfo = "";

        public int InfoOrderID
        {
            get
            {
                // The query string wins over any value given through the setter. A missing key
                // returns the stored value, which is 0 by default, and non-numeric text makes
                // Convert.ToInt32 throw.
                if (Request.QueryString["infoOrderID"] != null)
                {
                    infoOrderID = Convert.ToInt32(Request.QueryString["infoOrderID"].Trim());
                }
                return infoOrderID;
            }
            set { infoOrderID = value; }
        }

        public int InfoID
        {
            get
            {
                // Runs the voucher query on every read. The loop overwrites infoID for each row,
                // so the result is the AccountAoucherID of the last row returned; with no rows or
                // no order id it stays 0 or keeps its earlier value.
                if (InfoOrderID > 0)
                {
                    DataTable dt = BLLInstance.BllAccountAoucher.GetList("StockOrderID=" + InfoOrderID).Tables[0];

                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        infoID = Convert.ToInt32(dt.Rows[j]["AccountAoucherID"].ToString());
                    }
                }
                return infoID;

            }
        }
        /// <summary>
        /// Shop_Product
        /// </summary>
        protected Shop_Product shop_product
        {
            get
            {
                if (_shop_product == null)
                {
                    // Built once with conn on the first read; later reads return the same
                    // instance.
                    _shop_product = new Shop_Product(conn);
                    return _shop_product;
                }
                else
                    return _shop_product;
            }
        }

        public bool Ownerpower
        {
            get
            {
                // Calls OwnerPowerFinancemanage for the current user on every read; a false answer
                // leaves any earlier true in place.
                if (OwnerPowerFinancemanage(user.UserID))
                {
                    ownerpower = true;
                }
                return ownerpower;
            }
        }
        public string ActionInfo
        {
            get
            {
                // Copies ActionTabInfo into the field each time, so the field only holds the last
                // value read.
                actionInfo = ActionTabInfo;
                return actionInfo;
            }
        }


        protected void Page_Load(object sender, EventArgs e)
        {
            // Defaults are filled only on the first request; on postback the posted control values
            // are kept, so the save handler reads what the user entered.
            if (!Page.IsPostBack)
            {
                switch (ActionTabInfo)
                {
                    case "addinfo":
                        // The number is XSCKD followed by StaticFun.TimeString of the current
                        // time. The receipt deadline defaults to one day after the input time, and
                        // both times use the yyyy-MM-dd HH:mm:ss format.
                        txtStockNumber.Text = "XSCKD" + StaticFun.TimeString(System.DateTime.Now);
                        txtInputTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        txtReceiptEndDate.Text = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss");
                        txtInputer.Text = user.UserName;
                        ltrTitle.Text = "添加销售出库单";
                        break;
                    // Edit mode only changes captions here; the field values come from InitPage
                    // below.
                    case "editinfo":
                        ltrTitle.Text = "修改销售出库单";
                        btnSave.Text = "修改";
                        break;

                }
                // InitPage is called for any positive order id, but it only fills fields in edit
                // mode, so an add with an id in the query string keeps the defaults.
                if (InfoOrderID > 0)
                {
                    //显示销售出库单资料
                    InitPage();
                   
                }
            }
        }

        /// <summary>
        /// 验证输入的问题
        /// </summary>
        private bool CheckInput()
        {
                // Both dates are checked without stopping at the first failure, so each problem
                // shows its own message box. The result is false if either date is empty or fails
                // PageValidate.IsDateTime.
                bool isok = true;
           
                if (!string.IsNullOrEmpty(txtInputTime.Text))
                {
                    if (!PageValidate.IsDateTime(txtInputTime.Text))
                    {
                        MessageBox.Show(this, "记录时间格式错误！");
                        isok = false;
                    }
                }
                else
                {
                    MessageBox.Show(this, "记录时间不能为空！");
                    isok = false;
                }

                if (!string.IsNullOrEmpty(txtReceiptEndDate.Text))
                {
                    if (!PageValidate.IsDateTime(txtReceiptEndDate.Text))
                    {
                        MessageBox.Show(this, "收款期限格式错误！");
                        isok = false;
                    }

                }
                else
                {
                    MessageBox.Show(this, "收款期限不能为空！");
                    isok = false;
                }
                return isok;
          
        }


        protected void InitPage()
        {
            // Fields are filled only when the order exists and belongs to the current user;
            // otherwise the page keeps its captions and default values.
            StockInfoOrder model = BLLInstance.BllStockInfoOrder.GetModel(InfoOrderID);

            if (model != null && model.OwnerID == user.UserID)
            {
                switch (ActionTabInfo)
                {
                    case "editinfo":
                        txtStockNumber.Text = model.InfoNumber;
                        txtInputTime.Text = model.CreateDate.ToString();
                        // Input time is locked in edit mode, but its text is still parsed back
                        // into CreateDate on save.
                        txtInputTime.Enabled = false;
                        txtInputer.Text = model.Inputer;
                        txtReceiptEndDate.Text = model.ReceiptEndDate.ToString();
                        txtRemarks.Text = model.Remark;
                        hfOrderID.Value = model.OrderID.ToString();
                        hfFee.Value = model.Fee.ToString();
                        // hfMoney stores the amount without the fee, because GetStockInfoOrder
                        // adds hfFee back. For example, ReceiptMoney 105 and Fee 5 give hfMoney
                        // 100, and saving rebuilds 100 + 5 = 105.
                        hfMoney.Value = (model.ReceiptMoney - model.Fee).ToString();
                        hfAlreadyMoney.Value = model.AlreadyReceiptMoney.ToString();
                        hfTime.Value = model.ReceiptDate.ToString();
                        // Status 3 marks the order as already shipped out. Setting hfDeliverStatus
                        // to 1 makes GetStockInfoOrder keep status 3 on save, which also stamps
                        // StockDate with the save time again.
                        if (model.StockStatus == 3) hfDeliverStatus.Value = "1";
                        break;
                }
            }
        }

        /// <summary>
        /// 获取销售出库单实体
        /// </summary>
        /// <returns></returns>
        private StockInfoOrder GetStockInfoOrder()
        {
            // Expects CheckInput to have passed: DateTime.Parse throws on text that is not a date,
            // and Convert.ToDecimal throws on non-numeric hidden values.
            StockInfoOrder entity = new StockInfoOrder();
            string _stockNumber = txtStockNumber.Text;//出库单编号
            DateTime _inputTime = DateTime.Parse(txtInputTime.Text);//记录时间
            string _remarks = txtRemarks.Text;//备注

            // Empty hidden fields count as 0, so an order with no amounts gets Fee, ReceiptMoney
            // and AlreadyReceiptMoney of 0.
            string _fee = "0";
            if (!String.IsNullOrEmpty(hfFee.Value))
            {
                _fee = hfFee.Value;
            }
            decimal m_Fee = Convert.ToDecimal(_fee); //手续费

            decimal m_Money = Convert.ToDecimal("0");
            string _money = "0";
            if (!String.IsNullOrEmpty(hfMoney.Value))
            {
                _money = hfMoney.Value;

                m_Money = Convert.ToDecimal(_money); //订单实际金额
            }

            //应收金额=订单实际金额+手续金额
            decimal m_ReceiptMoney = Convert.ToDecimal("0");
            // Example: hfMoney 200 and hfFee 3.5 give a receivable of 203.5.
            m_ReceiptMoney = m_Money + m_Fee;

            //已收金额
            string _alreadyMoney = "0";
            if (!String.IsNullOrEmpty(hfAlreadyMoney.Value))
            {
                _alreadyMoney = hfAlreadyMoney.Value;
            }
            decimal m_AlreadyReceiptMoney = Convert.ToDecimal(_alreadyMoney);


            DateTime _receiptEndDate = DateTime.Parse(txtReceiptEndDate.Text);//收款期限

            // ReceiptDate and OrderID are set only when their hidden fields hold text; otherwise
            // the entity keeps its own defaults for them.
            if (!string.IsNullOrEmpty(hfTime.Value))
            {
                DateTime _receiptDate = Convert.ToDateTime(hfTime.Value);
                entity.ReceiptDate = _receiptDate; //收款日期
            }


            if (!string.IsNullOrEmpty(hfOrderID.Value))
            {
                entity.OrderID = Convert.ToInt32(hfOrderID.Value);
            }
            // Every save starts at status 2; only an hfDeliverStatus of 1 or 2 raises it to 3 and
            // sets StockDate to now.
            entity.StockStatus = 2; //处理状态 为2处理中 具体内容在下两行说明

            if (!String.IsNullOrEmpty(hfDeliverStatus.Value))
            {
                if (hfDeliverStatus.Value == "1" || hfDeliverStatus.Value == "2") //订单状态Ordersts= 1已发货 2已收货
                {
                    entity.StockStatus = 3; //处理状态的值 3为已出库
                    entity.StockDate = DateTime.Now; //出库日期
                }
            }
            entity.InfoNumber = _stockNumber;
            entity.CreateDate = _inputTime;
            entity.Remark = _remarks;

            entity.StockOrderType = "outSell"; //outSell表示为销售出库单

            entity.Fee = m_Fee; // 手续费
            entity.ReceiptMoney = m_ReceiptMoney; //应收金额
            entity.AlreadyReceiptMoney = m_AlreadyReceiptMoney;  //已收金额
            entity.ReceiptEndDate = _receiptEndDate;//收款期限
            entity.Inputer = txtInputer.Text; //录入人
            // OwnerID is always the current user; the edit branch of btnSave_Click compares the
            // stored owner with this same id.
            entity.OwnerID = user.UserID;// 所属加盟商ID
            return entity;
        }

        /// <summary>
        /// 添加记账凭证[销售出库单]
        /// </summary>
        /// <param name="stockOrderID"></param>
        /// <returns></returns>
        private int AddAccountAoucher(int stockOrderID, string infoNumber)
        {
            // Creates the voucher already marked as audited and posted by the current user. It is
            // numbered JZPZ plus a timestamp string and has AccountACount 1.
            int i = 0;
            AccountAoucher entity = new AccountAoucher();
            entity.StockOrderID = stockOrderID;
            entity.AccountANumber = "JZPZ" + StaticFun.TimeString(System.DateTime.Now);
            entity.AccountACount = 1;
            entity.AccountAExplain = "编号" + infoNumber + "的出库单记账凭证";
            entity.Inputer = user.UserName;
            entity.IsCaudit = true;
            entity.CauditName = user.UserName;
            entity.CauditDate = DateTime.Now;
            entity.IsAccount = true;
            entity.AccountName = user.UserName;
            entity.AccountDate = DateTime.Now;
            entity.InputDate = DateTime.Now;
            entity.OwnerID = user.UserID;

            // Entry rows are added only when the insert returns a positive id. The method returns
            // AAIAddBySell's result, or 0 when the voucher insert did not return a positive id.
            int newID = BLLInstance.BllAccountAoucher.Add(entity);
            if (newID > 0)
            {
                i = AAIAddBySell(newID);
            }
            return i;
        }

        private int AAIAddBySell(int aainfoID)
        {
            // Each hidden amount (hfMoney, hfMoneyGoods, hfDeliver_TotalPrice,
            // hfInvoice_TotalPrice, hfFee) counts as 0 when empty.
            int i = 0;
            String _money = "0";
            if (!String.IsNullOrEmpty(hfMoney.Value))
            {
                _money = hfMoney.Value;
            }
            decimal m_Money = Convert.ToDecimal(_money);  //订单金额(商品总金额+运输费+发票费)
            String _moneyGoods = "0";
            if (!String.IsNullOrEmpty(hfMoneyGoods.Value))
            {
                _moneyGoods = hfMoneyGoods.Value;
            }
            decimal m_MoneyGoods = Convert.ToDecimal(_moneyGoods);  //商品总金额
            String _deliverTotalPrice = "0";
            if (!String.IsNullOrEmpty(hfDeliver_TotalPrice.Value))
            {
                _deliverTotalPrice = hfDeliver_TotalPrice.Value;
            }
            decimal m_DeliverTotalPrice = Convert.ToDecimal(_deliverTotalPrice);  //运输费
            String _invoiceTotalPrice = "0";
            if (!String.IsNullOrEmpty(hfInvoice_TotalPrice.Value))
            {
                _invoiceTotalPrice = hfInvoice_TotalPrice.Value;
            }
            decimal m_InvoiceTotalPrice = Convert.ToDecimal(_invoiceTotalPrice);  //发票费

            String _fee = "0";
            if (!String.IsNullOrEmpty(hfFee.Value))
            {
                _fee = hfFee.Value;
            }
            decimal m_Fee = Convert.ToDecimal(_fee); //手续费
            // Example: an order amount of 100 and a fee of 5 give an entry total of 105, which is
            // the value written to the receivable entry.
            decimal AAIAmout = m_Money + m_Fee; //记账凭证分录金额(订单总金额+手续费)

            // Only the add branch assigns i, so edit mode always returns 0 whatever it updates;
            // any other ActionTabInfo does nothing and also returns 0.
            switch (this.ActionTabInfo)
            {
                case "addinfo":
                    {//添加一条记录

                        // In add mode the whole entry set is created in one call from the total
                        // and its parts: goods, transport, invoice and fee.
                        i = BLLInstance.BllAccountAoucherItem.AccountAoucherItemAddBySell(aainfoID, AAIAmout, m_MoneyGoods, m_DeliverTotalPrice, m_InvoiceTotalPrice, m_Fee);
                        break;
                    }
                case "editinfo":
                    { //若手续费不为0 则加记录 否则不加

                        // With a fee of 0 or less nothing is touched. Otherwise existing entries
                        // are updated in place. If at least one receivable, goods sales income,
                        // transport or invoice entry was found but no fee entry, one fee entry is
                        // added with 0 and the fee amount.
                        if (m_Fee > 0)
                        {
                            bool isAddFee_2 = false;  //标志  是否已经添加了手续费分录
                            bool isAddReceipt_36 = false; //标志  是否已经添加了 应收账款分录

                            //遍历 存在的分录科目  修改出相关的分录金额
                            DataTable savedNames = BLLInstance.BllAccountAoucherItem.GetList("AccountAoucherID=" + aainfoID).Tables[0];
                            // Each existing row's subject is loaded by AAItemAccountSID and
                            // matched by its trimmed name. Rows whose item or subject cannot be
                            // loaded, or whose subject name is not listed, are skipped.
                            for (int j = 0; j < savedNames.Rows.Count; j++)
                            {
                                int i_AccountAItemID = Convert.ToInt32(savedNames.Rows[j]["AccountAItemID"].ToString());
                                int i_AAItemAccountSID = Convert.ToInt32(savedNames.Rows[j]["AAItemAccountSID"].ToString());

                                //根据ID 找到model
                                AccountAoucherItem modifyEntity = BLLInstance.BllAccountAoucherItem.GetModel(i_AccountAItemID);
                                if (modifyEntity != null)
                                {//判断分录科目ID 修改信息

                                    modifyEntity.AccountAItemID = i_AccountAItemID;
                                    MelneNex.Data.Model.AccountSubject accountSubject = BLLInstance.BllAccountSubject.GetModel(i_AAItemAccountSID);

                                    if (accountSubject != null)
                                    {
                                        string accountSName = accountSubject.AccountSName.Trim(); //科目的名字
                                        switch (accountSName)
                                        {
                                            // Receivable entries get BorrowPrice set to the full
                                            // total including the fee.
                                            case "应收账款":
                                                //更新金额
                                                modifyEntity.BorrowPrice = AAIAmout;
 
                                                BLLInstance.BllAccountAoucherItem.Update(modifyEntity);
                                                isAddReceipt_36 = true;
                                                break;
                                                
                                            // Fee entries get LoanPrice set to the new fee, so no
                                            // second fee entry is added after the loop.
                                            case "手续费":
                                                //更新金额
                                                modifyEntity.LoanPrice = m_Fee;
                                               
                                                BLLInstance.BllAccountAoucherItem.Update(modifyEntity);
                                                isAddFee_2 = true;
                                                break;
                                            // Income, transport and invoice entries keep their
                                            // amounts; they only show that the voucher already has
                                            // entries.
                                            case "商品销售收入":
                                                isAddReceipt_36 = true;
                                                break;
                                            case "运输费":
                                                isAddReceipt_36 = true;
                                                break;
                                            case "发票费":
                                                isAddReceipt_36 = true;
                                                break;

                                        }
                                    }

                                }
                            }
                            //判断是否已经添加 手续费分录 否 则 添加新的一条分录信息
                            if (isAddReceipt_36 && !isAddFee_2)
                            {
                                //添加新的分录信息
                                BLLInstance.BllAccountAoucherItem.AddAccountAoucherItem(aainfoID, 0, m_Fee, "销售出库单", "手续费");
                            }
                        }

                        break;
                    }
            }
            return i;
        }



        /// <summary>
        /// 保存操作
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Nothing is saved when either date fails validation; CheckInput has already shown the
            // message.
            if (CheckInput())
            {
                StockInfoOrder entity = GetStockInfoOrder(); //基本信息

                switch (ActionTabInfo)
                {
                    case "addinfo":
                        // The new order id links the item rows, which are built from hfProductStr
                        // under the same stock number. The success message and redirect only
                        // follow when that item insert returns a positive value.
                        int idos = BLLInstance.BllStockInfoOrder.Add(entity); //StockInfoOrder主表

                        if (idos > 0) //添加从表 //StockItemOrder
                        {

                            int iio = BLLInstance.BllStockItemOrder.AddStockOrderItem(idos, txtStockNumber.Text, hfProductStr.Value); //StockItemOrder 从表

                            if (iio > 0)
                            {
                                WriteSuccessMsg("", "添加销售出库单信息成功！", "StockOrderSaleSearch.aspx");
                            }
                        }
                        else
                        {
                            WriteErrMsg("", "添加销售出库单信息失败！", "");
                        }
                        break;
                    case "editinfo":
                        // The stored order is reloaded so that the update is refused when the id
                        // is unknown or the order belongs to another user.
                        StockInfoOrder oldModel = BLLInstance.BllStockInfoOrder.GetModel(InfoOrderID);
                        if (oldModel == null || oldModel.OwnerID != user.UserID)
                        {
                            WriteErrMsg("", "修改销售出库单信息失败！", "");
                            break;
                        }
                        // The entity built from the form gets the order id and the update time
                        // before Update; when Update returns false no message is written.
                        entity.InfoOrderID = InfoOrderID;
                        entity.UpdateDate = DateTime.Now;
                        bool isSuccess = BLLInstance.BllStockInfoOrder.Update(entity);
                        if (isSuccess)
                        {
                            WriteSuccessMsg("", "修改销售出库单信息成功！", "StockOrderSaleSearch.aspx");
                        }
                        break;
                    default:
                        break;
                }

            }
        }


        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnCancle_Click(Object sender, EventArgs e)
        {
            // Leaves without saving and returns to the sales outbound order search list.
            Response.Redirect("StockOrderSaleSearch.aspx");
        }
    }
}
