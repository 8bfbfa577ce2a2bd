using System;
using System.Data;
using MelneNex.Common;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;

namespace MelneNex.Web.Shop.Member
{
    /// <summary>
    /// The base of the member centre's pages: a visitor who is not signed in is sent to the sign-in
    /// page, and back here afterwards.
    /// </summary>
    public class Member : Shop
    {
        protected override void OnPreInit(EventArgs e)
        {
            if (!user.CheckUserLogin())
                Response.Redirect(InstallDir + "Passport/Login.aspx?ComeUrl=" + Server.UrlEncode(Request.RawUrl), true);
            // the pages that read the member from the session (Session["Melnenex_UserID"]) find him there
            if (Context.Session != null) Session["Melnenex_UserID"] = user.UserID;
            base.OnPreInit(e);
        }

        public bool OwnerPowerClientRelation(int userID)
        {
            return OwnerPower(userID, "useclientrelation");
        }

        public bool OwnerPowerFinancemanage(int userID)
        {
            return OwnerPower(userID, "Financemanage");
        }

        public bool OwnerStockPower(int userID)
        {
            return OwnerPower(userID, "stockmanage");
        }

        /// <summary>
        /// Books a confirmed order in the seller's stock (JXC): a sales stock-out document ("outSell")
        /// with one line a product, what the buyer owes and has paid; with goods sent (deliverStatus
        /// "1" or "2") the document is out of stock (3), otherwise being handled (2).
        /// </summary>
        public void AddInfoItem(int OrderFormID, string deliverStatus, int UserID)
        {
            DataTable order = conn.GetDataTable("select * from HLShop_Order where OrderFormID=" + OrderFormID);
            if (order.Rows.Count == 0) return;
            DataRow row = order.Rows[0];
            bool sent = deliverStatus == "1" || deliverStatus == "2";
            StockInfoOrder info = new StockInfoOrder();
            info.InfoNumber = "CK" + StaticFun.TimeString(DateTime.Now);
            info.OrderID = OrderFormID;
            info.StockOrderType = "outSell";
            info.StockStatus = sent ? 3 : 2;
            if (sent) info.StockDate = DateTime.Now;
            info.CreateDate = DateTime.Now;
            info.ReceiptEndDate = DateTime.Now;
            info.ReceiptMoney = StaticFun.ToDecimal2(row["MoneyTotal"]);
            info.AlreadyReceiptMoney = StaticFun.ToDecimal2(row["MoneyReceipt"]);
            info.TotalMoney = info.ReceiptMoney;
            info.Inputer = user.UserName;
            info.Remark = "订单" + StaticFun.IsNull(row["OrderFormNum"]);
            info.OwnerID = UserID;
            int infoID = BLLInstance.BllStockInfoOrder.Add(info);
            if (infoID <= 0) return;
            foreach (DataRow item in conn.GetDataTable("select ProductID,Quantity,TruePrice from HLShop_OrderItem where OrderFormID=" + OrderFormID).Rows)
            {
                StockItemOrder line = new StockItemOrder();
                line.InfoOrderID = infoID;
                line.InfoNumber = info.InfoNumber;
                line.ProductID = StaticFun.ToInt32(item["ProductID"]);
                line.StockCount = StaticFun.ToInt32(item["Quantity"]);
                line.Price = StaticFun.ToDecimal2(item["TruePrice"]);
                BLLInstance.BllStockItemOrder.Add(line);
            }
        }

        /// <summary>A new person customer (ClientType 101) of the owner: the member's name, his true name as the short form, where he came from.</summary>
        public MelneNex.Data.Model.Client GetClientInfoModel(string userName, string trueName, int owner, string sourceType)
        {
            MelneNex.Data.Model.Client client = new MelneNex.Data.Model.Client();
            client.ClientNum = StaticFun.TimeString(DateTime.Now);
            client.ClientType = "101";
            client.ClientName = userName;
            client.ShortedForm = trueName;
            client.SourceType = sourceType;
            client.IsBusiness = "IsBusiness_0";
            client.LastRelationTime = DateTime.Now;
            client.CreateTime = DateTime.Now;
            client.UpdateTime = DateTime.Now;
            client.Owner = owner;
            return client;
        }

        /// <summary>The customer traded again: his true name, where he came from and when; true when saved.</summary>
        public bool UpdateClientInfoModel(MelneNex.Data.Model.Client client, string trueName, string sourceType)
        {
            if (!string.IsNullOrEmpty(trueName)) client.ShortedForm = trueName;
            client.SourceType = sourceType;
            client.LastRelationTime = DateTime.Now;
            client.UpdateTime = DateTime.Now;
            return MelneNex.Data.Bll.Client.instance.Update(client);
        }
    }
}
