using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The site's prepaid point cards (HL_Card): number and password, type (0 point card, 1 value
    /// card), the agent selling them, the points (CardValidNum) and price (CardMoney), the unit
    /// of validity and the end date. CardState: 0 unsold, 1 sold, 2 used, 3 expired. Each call
    /// opens a connection of its own.
    /// </summary>
    public class CardBll
    {
        private readonly Paging paging = new Paging();

        private static T Use<T>(Func<Conn, T> work)
        {
            using (Conn c = new Conn()) return work(c);
        }

        /// <summary>
        /// One page (1-based) of the cards. whereStr is empty or starts with "where"; orderStr ("" =
        /// newest first) is an ORDER BY list. Remembers the count for GetPagePanel.
        /// </summary>
        public DataTable GetCards(int pageIndex, int pageSize, string whereStr, string orderStr)
        {
            return Use(c => paging.Query(c, "HL_Card", whereStr ?? "", string.IsNullOrEmpty(orderStr) ? "CardID desc" : orderStr, pageIndex, pageSize));
        }

        /// <summary>The page links for the last GetCards; linkHead holds the list's filters.</summary>
        public string GetPagePanel(string linkHead)
        {
            return paging.Links(linkHead, "卡", "张", true);
        }

        /// <summary>The card's row; no rows when there is no such card.</summary>
        public DataTable GetCardByCardID(int cardID)
        {
            return Use(c => c.GetDataTable("select * from HL_Card where CardID=" + cardID));
        }

        private static IDbDataParameter[] Parameters(Conn c, string num, string password, string agent, string coin, decimal value,
            string validUnit, DateTime endDate)
        {
            return new IDbDataParameter[]
            {
                c.CreateParameter("@CardNum", DbType.String, num ?? ""),
                c.CreateParameter("@CardPassword", DbType.String, password ?? ""),
                c.CreateParameter("@CardAgentName", DbType.String, agent ?? ""),
                c.CreateParameter("@CardValidNum", DbType.Int32, StaticFun.ToInt32(coin)),
                c.CreateParameter("@CardMoney", DbType.Decimal, value),
                c.CreateParameter("@CardValidUnit", DbType.String, validUnit ?? ""),
                c.CreateParameter("@CardEndDate", DbType.DateTime, endDate)
            };
        }

        /// <summary>
        /// Makes quantity unsold cards numbered on from startNum (a number counts up; other text
        /// gets "-2", "-3", ... after the first). createType 1: every card has the given password;
        /// any other: the first has it and each other card a random one of 8 characters. A number
        /// already in use is skipped. The number of cards made.
        /// </summary>
        public int AddCard(int createType, int quantity, string startNum, string password, int cardType, string agent, string coin,
            decimal value, string validUnit, DateTime endDate)
        {
            long start;
            bool numeric = long.TryParse(startNum, out start);
            return Use(c =>
            {
                int made = 0;
                for (int i = 0; i < quantity; i++)
                {
                    string num = numeric ? (start + i).ToString() : i == 0 ? startNum : startNum + "-" + (i + 1);
                    string pass = createType == 1 || i == 0 ? password : Text.MakePassword(8);
                    if (c.ExecuteCount("select count(*) from HL_Card where CardNum=@CardNum", c.CreateParameter("@CardNum", DbType.String, num)) > 0) continue;
                    made += c.Execute("insert into HL_Card(CardNum,CardPassword,CardType,CardAgentName,CardValidNum,CardMoney,CardValidUnit,CardEndDate,CardState,CreateTime)"
                        + " values(@CardNum,@CardPassword," + cardType + ",@CardAgentName,@CardValidNum,@CardMoney,@CardValidUnit,@CardEndDate,0,getdate())",
                        Parameters(c, num, pass, agent, coin, value, validUnit, endDate));
                }
                return made;
            });
        }

        public bool UpdateCard(string num, string password, int cardType, string agent, string coin, decimal value, string validUnit,
            DateTime endDate, int cardID)
        {
            return Use(c => c.Execute("update HL_Card set CardNum=@CardNum,CardPassword=@CardPassword,CardType=" + cardType
                + ",CardAgentName=@CardAgentName,CardValidNum=@CardValidNum,CardMoney=@CardMoney,CardValidUnit=@CardValidUnit,CardEndDate=@CardEndDate"
                + " where CardID=" + cardID, Parameters(c, num, password, agent, coin, value, validUnit, endDate))) > 0;
        }

        /// <summary>Marks the unsold card sold.</summary>
        public bool SellCard(int cardID)
        {
            return SellCard(cardID.ToString());
        }

        /// <summary>Marks the unsold cards of the comma list of ids sold.</summary>
        public bool SellCard(string cardIDs)
        {
            string ids = Text.CheckNumList(cardIDs);
            return ids != "" && Use(c => c.Execute("update HL_Card set CardState=1,SellTime=getdate() where CardState=0 and CardID in (" + ids + ")")) > 0;
        }

        public bool DeleteCard(int cardID)
        {
            return DeleteCards(cardID.ToString());
        }

        /// <summary>Deletes the cards of the comma list of ids.</summary>
        public bool DeleteCards(string cardIDs)
        {
            string ids = Text.CheckNumList(cardIDs);
            return ids != "" && Use(c => c.Execute("delete from HL_Card where CardID in (" + ids + ")")) > 0;
        }
    }
}
