using System;
using System.Collections.Generic;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The buyers' requests for an invoice of an order (HLShop_InvoiceItem), drawn by the seller
    /// (SalerID). InvoiceType 0 local tax, 1 state tax, 2 VAT.
    /// </summary>
    public class Shop_InvoiceItem : BllBase
    {
        /// <summary>For a data source control: each call opens a connection of its own.</summary>
        public Shop_InvoiceItem()
        {
        }

        public Shop_InvoiceItem(Conn conn) : base(conn)
        {
        }

        public DataTable GetInvoiceByID(int ID)
        {
            return Table("select * from HLShop_InvoiceItem where ID=@p0", ID);
        }

        public DataTable GetInvoiceByOrderFormID(int OrderFormID)
        {
            return Table("select * from HLShop_InvoiceItem where OrderFormID=@p0 order by ID", OrderFormID);
        }

        /// <summary>
        /// The requests, newest first, to the seller (SalerID 0: every seller), of buyers whose name
        /// holds UserName, asked on or between the dates ("" or no date: no limit), of InvoiceType
        /// (-1: every type). Each row has the seller's name (SalerName).
        /// </summary>
        public DataTable GetInvoiceBySalerIDUserNameBegindateEndDate(int SalerID, string UserName, string BeginDate, string EndDate, int InvoiceType)
        {
            string where = "";
            List<object> values = new List<object>();
            Action<string, object> and = (condition, value) =>
            {
                where += " and " + condition.Replace("@p", "@p" + values.Count);
                values.Add(value);
            };
            if (SalerID > 0) and("i.SalerID=@p", SalerID);
            if (!string.IsNullOrEmpty(UserName)) and("i.UserName like '%'+@p+'%'", UserName.Trim());
            if (Text.IsDate(BeginDate)) and("datediff(d,i.InputTime,@p)<=0", DateTime.Parse(BeginDate));
            if (Text.IsDate(EndDate)) and("datediff(d,i.InputTime,@p)>=0", DateTime.Parse(EndDate));
            if (InvoiceType >= 0) and("i.InvoiceType=@p", InvoiceType);
            return Table("select i.*,u.UserName as SalerName from HLShop_InvoiceItem i left join HL_User u on u.UserID=i.SalerID where 1=1"
                + where + " order by i.ID desc", values.ToArray());
        }

        /// <summary>The sellers that have requests (SalerID, SalerName), by name.</summary>
        public DataTable GetInvoiceSalers()
        {
            return Table("select distinct i.SalerID,u.UserName as SalerName from HLShop_InvoiceItem i join HL_User u on u.UserID=i.SalerID order by u.UserName");
        }

        /// <summary>The seller draws the invoice: who entered it, its type, number, title, content, drawer and date.</summary>
        public bool UpdateInvoice(string Inputer, int InvoiceType, string InvoiceNum, string Invoicetitle, string InvoiceContent, string InvoiceDrawer,
            DateTime InvoiceDate, int ID)
        {
            return Execute("update HLShop_InvoiceItem set Inputer=@p0,InvoiceType=@p1,InvoiceNum=@p2,Invoicetitle=@p3,InvoiceContent=@p4,InvoiceDrawer=@p5,"
                + "InvoiceDate=@p6 where ID=@p7", Inputer ?? "", InvoiceType, InvoiceNum ?? "", Invoicetitle ?? "", InvoiceContent ?? "", InvoiceDrawer ?? "",
                InvoiceDate, ID) > 0;
        }

        /// <summary>Deletes the request (its id given as text; none when it is no number).</summary>
        public bool DeleteInvoice(string ID)
        {
            return Execute("delete from HLShop_InvoiceItem where ID=@p0", StaticFun.ToInt32(ID)) > 0;
        }
    }
}
