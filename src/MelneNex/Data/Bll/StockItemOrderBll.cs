using System.Collections.Generic;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Data.Bll
{
    /// <summary>
    /// The product lines of the stock documents (HLJXC_StockItemOrder), reached as
    /// BLLInstance.BllStockItemOrder. The pages hand the lines over as one text,
    /// "ProductID,StockCount[,Price]|..." (without a price, the product's StandPrice).
    /// </summary>
    public class StockItemOrderBll : ModelTable<MelneNex.Data.Model.StockItemOrder>
    {
        public StockItemOrderBll() : base("HLJXC_StockItemOrder", "ItemOrderID")
        {
        }

        /// <summary>Adds the lines of the text to the document; returns how many were added.</summary>
        public int AddStockOrderItem(int infoOrderID, string infoNumber, string productStr)
        {
            int added = 0;
            foreach (MelneNex.Data.Model.StockItemOrder line in Parse(productStr))
            {
                line.InfoOrderID = infoOrderID;
                line.InfoNumber = infoNumber;
                if (Add(line) > 0) added++;
            }
            return added;
        }

        /// <summary>
        /// Saves the lines of the text into the document's lines with the comma-separated ids, in
        /// turn: lines left over in the text are added to that document, ids left over are deleted.
        /// A blank text changes nothing. False when no line of those ids is found.
        /// </summary>
        public bool EditStockOrderItem(string itemOrderIDs, string productStr)
        {
            List<MelneNex.Data.Model.StockItemOrder> items = new List<MelneNex.Data.Model.StockItemOrder>();
            foreach (string id in Text.CheckNumList(itemOrderIDs).Split(','))
            {
                MelneNex.Data.Model.StockItemOrder item = id == "" ? null : GetModel(int.Parse(id));
                if (item != null) items.Add(item);
            }
            if (items.Count == 0) return false;
            if (string.IsNullOrWhiteSpace(productStr)) return true;
            List<MelneNex.Data.Model.StockItemOrder> lines = Parse(productStr);
            for (int i = 0; i < lines.Count || i < items.Count; i++)
            {
                if (i >= lines.Count) { Delete(items[i].ItemOrderID); continue; }
                lines[i].InfoOrderID = items[0].InfoOrderID;
                lines[i].InfoNumber = items[0].InfoNumber;
                if (i >= items.Count) { Add(lines[i]); continue; }
                lines[i].ItemOrderID = items[i].ItemOrderID;
                Update(lines[i]);
            }
            return true;
        }

        private static List<MelneNex.Data.Model.StockItemOrder> Parse(string productStr)
        {
            List<MelneNex.Data.Model.StockItemOrder> lines = new List<MelneNex.Data.Model.StockItemOrder>();
            using (Conn conn = new Conn())
                foreach (string part in (productStr ?? "").Split('|'))
                {
                    string[] f = part.Split(',');
                    int productID = StaticFun.ToInt32(f[0]);
                    if (productID <= 0 || f.Length < 2) continue;
                    decimal price = f.Length > 2 && f[2].Trim() != "" ? StaticFun.ToDecimal2(f[2])
                        : StaticFun.ToDecimal2(conn.GetScalar("select StandPrice from HLShop_Product where ProductID=" + productID));
                    lines.Add(new MelneNex.Data.Model.StockItemOrder { ProductID = productID, StockCount = StaticFun.ToInt32(f[1]), Price = price });
                }
            return lines;
        }
    }
}
