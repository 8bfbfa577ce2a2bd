/*
 * Reads and writes members' cart rows. Add and Update build their SQL from Columns and bind the
 * parameters that Parameters makes under the same names, and GetModel reads through GetList, so
 * Columns and Parameters must always list the same eight columns.
 */
using System;
using System.Data;
using MelneNex.Common;
using MelneNex.Data.Model;

namespace MelneNex.Data.Bll
{
    /// <summary>The members' shopping carts (HLShop_ShoppingCarts). Each call opens and closes a connection of its own.</summary>
    public class ShoppingCartsBll
    {
        private const string Columns = "userID,productID,productStocks,productPrice,buyproductNum,productMoney,InputTime,UpdateTime";

        /// <summary>
        /// An unset InputTime or UpdateTime (DateTime.MinValue) is sent as the current time, so
        /// calling Update with a model whose times are unset stamps both with now.
        /// </summary>
        private static IDbDataParameter[] Parameters(Conn conn, ShoppingCarts cart)
        {
            return new IDbDataParameter[]
            {
                conn.CreateParameter("@userID", DbType.Int32, cart.userID),
                conn.CreateParameter("@productID", DbType.Int32, cart.productID),
                conn.CreateParameter("@productStocks", DbType.Int32, cart.productStocks),
                conn.CreateParameter("@productPrice", DbType.Decimal, cart.productPrice),
                conn.CreateParameter("@buyproductNum", DbType.Int32, cart.buyproductNum),
                conn.CreateParameter("@productMoney", DbType.Decimal, cart.productMoney),
                conn.CreateParameter("@InputTime", DbType.DateTime, cart.InputTime == DateTime.MinValue ? DateTime.Now : cart.InputTime),
                conn.CreateParameter("@UpdateTime", DbType.DateTime, cart.UpdateTime == DateTime.MinValue ? DateTime.Now : cart.UpdateTime)
            };
        }

        /// <summary>Adds the row and gives its CartID.</summary>
        public int Add(ShoppingCarts cart)
        {
            // Columns.Replace turns "userID,productID,..." into "userID,@productID,..." and the
            // leading "@" completes the values list; select @@IDENTITY then returns the new
            // CartID.
            using (Conn conn = new Conn())
                return StaticFun.ToInt32(conn.GetScalar("insert into HLShop_ShoppingCarts(" + Columns + ") values(@" + Columns.Replace(",", ",@") + ");select @@IDENTITY",
                    Parameters(conn, cart)));
        }

        public bool Update(ShoppingCarts cart)
        {
            // All eight columns are rewritten, so the cart must be fully filled in. The int CartID
            // is written straight into the SQL text.
            using (Conn conn = new Conn())
                return conn.Execute("update HLShop_ShoppingCarts set " + string.Join(",", Array.ConvertAll(Columns.Split(','), c => c + "=@" + c))
                    + " where CartID=" + cart.CartID, Parameters(conn, cart)) > 0;
        }

        public bool Delete(int cartID)
        {
            using (Conn conn = new Conn())
                return conn.Execute("delete from HLShop_ShoppingCarts where CartID=" + cartID) > 0;
        }

        /// <summary>The row; null when there is none.</summary>
        public ShoppingCarts GetModel(int cartID)
        {
            // Goes through GetList with "CartID=5" for cartID 5, so the row has the same columns.
            // CartID is taken from the argument, not read back from the row.
            DataTable dt = GetList("CartID=" + cartID).Tables[0];
            if (dt.Rows.Count == 0) return null;
            DataRow r = dt.Rows[0];
            return new ShoppingCarts
            {
                CartID = cartID,
                userID = StaticFun.ToInt32(r["userID"]),
                productID = StaticFun.ToInt32(r["productID"]),
                productStocks = StaticFun.ToInt32(r["productStocks"]),
                productPrice = StaticFun.ToDecimal2(r["productPrice"]),
                buyproductNum = StaticFun.ToInt32(r["buyproductNum"]),
                productMoney = StaticFun.ToDecimal2(r["productMoney"]),
                InputTime = StaticFun.ToDateTime(r["InputTime"]),
                UpdateTime = StaticFun.ToDateTime(r["UpdateTime"])
            };
        }

        /// <summary>The rows matching the condition (the callers' own, e.g. " userID=5"; "" for all), oldest first.</summary>
        public DataSet GetList(string strWhere)
        {
            // strWhere goes into the SQL as given, and null or "" leaves out the where clause.
            using (Conn conn = new Conn())
                return conn.GetDataSet("select CartID," + Columns + " from HLShop_ShoppingCarts"
                    + (string.IsNullOrEmpty(strWhere) ? "" : " where " + strWhere) + " order by CartID");
        }
    }
}
