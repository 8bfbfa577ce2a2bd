using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The products (HLShop_Product): ProductType 1 fixed price, 2 auction, 3 group buy, 4
    /// promotion (seckill), 5 points exchange. A product is on sale while EnableSale=1,
    /// EnableSingleSell=1, IsApprove=1, Stocks&gt;0 and BeginDate &lt;= now &lt; EndDate. The flags
    /// (SQL Server's bit) come back as true/false. LeftTime is the seconds until EndDate.
    /// Built with a page's Conn it works on that connection; otherwise each call opens its own.
    /// </summary>
    public class Shop_Product : BllBase
    {
        private static readonly Shop_Product _instance = new Shop_Product();

        public static Shop_Product instance
        {
            get { return _instance; }
        }

        public Shop_Product()
        {
        }

        public Shop_Product(Conn conn) : base(conn)
        {
        }

        /// <summary>The bit columns of the product tables, read back as true/false.</summary>
        internal static readonly string[] Flags = { "EnableSale", "EnableSingleSell", "IsApprove", "AutoPostBack", "IntegraUse",
            "NeedInvoice", "IsElite", "IsPageElite", "IsDeleted", "OnTop", "IsHot" };

        internal static DataTable Rows(DataTable dt)
        {
            return StaticFun.BitsAsBool(dt, Flags);
        }

        private const string OnSale = " EnableSale=1 and EnableSingleSell=1 and IsApprove=1 and Stocks>0 and EndDate>getdate() ";

        #region 读取商品

        /// <summary>The product's row with LeftTime (an empty table when there is none).</summary>
        public DataTable GetProductByProductID(int ProductID)
        {
            return Rows(Table("select *,DATEDIFF(s,getdate(),EndDate) as LeftTime from HLShop_Product where ProductID=@p0", ProductID));
        }

        /// <summary>The product's row, as GetProductByProductID (the cart checks it before keeping a row).</summary>
        public DataTable GetProduct(int ProductID)
        {
            return GetProductByProductID(ProductID);
        }

        /// <summary>
        /// The products of the comma-separated ids with their shop: ProductID, ProductName,
        /// StandPrice, NeedInvoice, TaxRate, ShoppingCarGuige, SizeAttribute, shopID, shopName.
        /// </summary>
        public DataTable getProductadnshopByProductIDS(string ProductIDS)
        {
            string ids = Text.CheckNumList(ProductIDS);
            if (ids == "") ids = "0";
            return Rows(Table("select p.ProductID as productID,p.ProductName,p.StandPrice,p.NeedInvoice,p.TaxRate,p.ShoppingCarGuige,p.SizeAttribute,"
                + "p.PUnit,s.ShopID as shopID,s.ShopName as shopName from HLShop_Product p join HLShop_Shop s on s.ShopID=p.ShopID where p.ProductID in (" + ids + ") order by p.ProductID"));
        }

        /// <summary>
        /// The products of the comma-separated ids for the compare page: the product's columns,
        /// LeftTime, ProductType as its name, the shop owner (ShopOwnerName) and the seller's
        /// credit (SaleCrediet).
        /// </summary>
        public DataTable GetCompareProductsByPrdouctID_Array(string ProductIDs)
        {
            string ids = Text.CheckNumList(ProductIDs);
            if (ids == "") ids = "0";
            DataTable dt = Table("select p.*,DATEDIFF(s,getdate(),p.EndDate) as LeftTime,s.ShopOwnerName,"
                + "(select isnull(sum(CreditScore),0) from HLMall_Credit where ByValuerID=p.SalerID and JustSBCredit=0) as SaleCrediet"
                + " from HLShop_Product p left join HLShop_Shop s on s.ShopID=p.ShopID where p.ProductID in (" + ids + ") order by p.ProductID");
            DataTable result = dt.Clone();
            result.Columns["ProductType"].DataType = typeof(string);
            foreach (DataRow row in dt.Rows)
            {
                DataRow copy = result.NewRow();
                copy.ItemArray = row.ItemArray;
                copy["ProductType"] = Shop.TextFormat.GetProductType(row["ProductType"].ToString());
                result.Rows.Add(copy);
            }
            return result;
        }

        /// <summary>Up to 10 elite products of the seller on sale (ProductPrice: the price shown), newest first.</summary>
        public DataTable GetRecommendProductBySalerID(int SalerID)
        {
            return Table("select top 10 ProductID,ProductName,ProductSmallImageUrl,StandPrice as ProductPrice from HLShop_Product where SalerID=@p0 and IsElite=1 and"
                + OnSale + "order by ProductID desc", SalerID);
        }

        /// <summary>
        /// A page of products on sale for the product list controls. top: rows a page; page: from
        /// 1; ShopID 0 and ProductName "" mean any; KeyWord is looked for in the name and keywords;
        /// ClassID "" or "0" any class, else the class and the classes below it; SortType 1 hits, 2
        /// price up, 3 price down, 4 sales, 5 ending first, otherwise newest first; Place a part
        /// of ProductPlace; StandPrice/Auction/Team/Promote "1" take that type (none ticked: every
        /// type but points goods); IsNew "1" takes new goods and SecondHand "1" second-hand ones
        /// (neither or both: all); StartPrice/EndPrice bound StandPrice when they are numbers;
        /// OtherType "elite" or "hot" takes the elite or hot goods only; ProductIDArray, when it
        /// is a list of numbers, takes just those products. The rows carry LeftTime and
        /// ProductPrice (StandPrice).
        /// </summary>
        public DataTable SearchProductList(int top, int page, int ShopID, string ProductName, string KeyWord, string ClassID, int SortType,
            string Place, string StandPrice, string Auction, string Team, string Promote, string IsNew, string SecondHand,
            string StartPrice, string EndPrice, string OtherType, string ProductIDArray)
        {
            List<object> values = new List<object>();
            Func<object, string> p = v => { values.Add(v); return "@p" + (values.Count - 1); };
            string where = OnSale;
            if (ShopID > 0) where += " and ShopID=" + p(ShopID);
            if (!string.IsNullOrEmpty(ProductName)) where += " and ProductName like '%'+" + p(ProductName) + "+'%'";
            if (!string.IsNullOrEmpty(KeyWord)) where += " and (ProductName like '%'+" + p(KeyWord) + "+'%' or Keyword like '%'+@p" + (values.Count - 1) + "+'%')";
            int classID;
            if (int.TryParse(ClassID, out classID) && classID > 0)
            {
                string children = StaticFun.IsNull(Scalar("select dbo.GetChildrenClassIDByParentID(@p0)", classID));
                where += " and ClassID in (" + children + classID + ")";
            }
            if (!string.IsNullOrEmpty(Place)) where += " and ProductPlace like '%'+" + p(Place) + "+'%'";
            List<string> types = new List<string>();
            if (StandPrice == "1") types.Add("1");
            if (Auction == "1") types.Add("2");
            if (Team == "1") types.Add("3");
            if (Promote == "1") types.Add("4");
            where += types.Count > 0 ? " and ProductType in (" + string.Join(",", types.ToArray()) + ")" : " and ProductType<>5";
            if (IsNew == "1" && SecondHand != "1") where += " and ProductStandard<>'1'";
            if (SecondHand == "1" && IsNew != "1") where += " and ProductStandard='1'";
            decimal price;
            if (decimal.TryParse(StartPrice, out price)) where += " and StandPrice>=" + p(price);
            if (decimal.TryParse(EndPrice, out price)) where += " and StandPrice<=" + p(price);
            if (OtherType == "elite") where += " and IsElite=1";
            if (OtherType == "hot") where += " and IsHot=1";
            if (Text.CheckNumList(ProductIDArray, ',')) where += " and ProductID in (" + Text.CheckNumList(ProductIDArray) + ")";
            string order;
            switch (SortType)
            {
                case 1: order = "Hits desc"; break;
                case 2: order = "StandPrice asc"; break;
                case 3: order = "StandPrice desc"; break;
                case 4: order = "BuyTimes desc"; break;
                case 5: order = "EndDate asc"; break;
                default: order = "ProductID desc"; break;
            }
            if (top <= 0) top = 10;
            if (page <= 0) page = 1;
            return Rows(Table("select * from (select ROW_NUMBER() OVER (order by " + order + ", ProductID desc) as row,*,DATEDIFF(s,getdate(),EndDate) as LeftTime,"
                + "StandPrice as ProductPrice from HLShop_Product where" + where + ") as t where row between " + ((page - 1) * top + 1) + " and " + (page * top)
                + " order by row", values.ToArray()));
        }

        #endregion

        #region 商品页

        /// <summary>Counts a view of the product.</summary>
        public int UpdateHits(int ProductID)
        {
            return Execute("update HLShop_Product set Hits=Hits+1 where ProductID=@p0", ProductID);
        }

        /// <summary>
        /// Puts an auto-reposting product (AutoPostBack=1) on sale again for its ValidDay days (7
        /// when none) from now; gives the seconds it is now on sale for (0 when it is no such product).
        /// </summary>
        public int UpdateAutoPostBack(int ProductID)
        {
            Execute("update HLShop_Product set BeginDate=getdate(),EndDate=dateadd(day,case when ValidDay>0 then ValidDay else 7 end,getdate()),"
                + "UpdateTime=getdate() where ProductID=@p0 and AutoPostBack=1", ProductID);
            return Math.Max(0, Count("select DATEDIFF(s,getdate(),EndDate) from HLShop_Product where ProductID=@p0 and AutoPostBack=1", ProductID));
        }

        /// <summary>Sets one of the product's text columns (the code's own name, e.g. ShoppingCarGuige); the rows changed.</summary>
        public int EditFieldProduct(int ProductID, string value, string field)
        {
            if (!Regex.IsMatch(field ?? "", "^[A-Za-z_][A-Za-z0-9_]*$")) return 0;
            return Execute("update HLShop_Product set " + field + "=@p1 where ProductID=@p0", ProductID, value ?? "");
        }

        /// <summary>Sets the product's JustProductID mark (the product page clears it when the product goes into a cart).</summary>
        public int UpdateJustProductID(int ProductID, int value)
        {
            return Execute("update HLShop_Product set JustProductID=@p1 where ProductID=@p0", ProductID, value);
        }

        /// <summary>The seller's credit: the sum of the scores (1, 0, -1) buyers gave him (HLMall_Credit).</summary>
        public int BindSaleCrediet(int UserID)
        {
            return Count("select isnull(sum(CreditScore),0) from HLMall_Credit where ByValuerID=@p0 and JustSBCredit=0", UserID);
        }

        /// <summary>The buyer's credit: the sum of the scores sellers gave him.</summary>
        public int BindBuyCrediet(int UserID)
        {
            return Count("select isnull(sum(CreditScore),0) from HLMall_Credit where ByValuerID=@p0 and JustSBCredit=1", UserID);
        }

        /// <summary>Whether the product can be bought now: 0 yes, 1 off sale (or none such), 2 outside its sale time.</summary>
        public int Justcarriage(int ProductID)
        {
            DataTable dt = GetProductByProductID(ProductID);
            if (dt.Rows.Count == 0) return 1;
            DataRow row = dt.Rows[0];
            if (!StaticFun.IsNull(row["EnableSale"]).Equals("True") || !StaticFun.IsNull(row["EnableSingleSell"]).Equals("True")) return 1;
            DateTime begin = StaticFun.ToDateTime(row["BeginDate"]), end = StaticFun.ToDateTime(row["EndDate"]);
            return begin > DateTime.Now || end <= DateTime.Now ? 2 : 0;
        }

        #endregion

        #region 拼单（组合商品的配件）

        /// <summary>The product is a part of another product's bundle (HL_GroupShopProduct).</summary>
        public bool IfJustPart(int ProductID)
        {
            return Count("select count(*) from HL_GroupShopProduct where SecondaryProductID=@p0", ProductID) > 0;
        }

        /// <summary>The product's part rows (yikouPrice: the bundle price of one, SecondaryCount: how many); null when it is none.</summary>
        public DataTable GetPartProduct(int ProductID)
        {
            DataTable dt = Table("select * from HL_GroupShopProduct where SecondaryProductID=@p0 order by PartID", ProductID);
            return dt.Rows.Count > 0 ? dt : null;
        }

        #endregion

        #region 团购

        /// <summary>A group buy that takes no deposit: it is done as soon as enough buyers have ordered.</summary>
        public bool JustAchievingMen(int ProductID)
        {
            return Count("select count(*) from HLShop_Product where ProductID=@p0 and TempSubScriptionRate<=0", ProductID) > 0;
        }

        /// <summary>The product has its tier counts (HLShop_TeamRecords).</summary>
        public bool ExistTeamRecord(int ProductID)
        {
            return Count("select count(*) from HLShop_TeamRecords where ProductID=@p0", ProductID) > 0;
        }

        /// <summary>The member has booked the group buy (HLUser_RecordTeam).</summary>
        public bool ExistUserTeamRecord(int UserID, int ProductID)
        {
            return Count("select count(*) from HLUser_RecordTeam where UserID=@p0 and ProductID=@p1", UserID, ProductID) > 0;
        }

        /// <summary>Marks the order as the product's latest group-buy order, at the tier price reached.</summary>
        public int UpdateEachOrderFormID(int OrderFormID, int ProductID, decimal price)
        {
            return Execute("update HLShop_Order set ProductID=@p1,AuctionEndPrice=@p2 where OrderFormID=@p0 and TradeType=3", OrderFormID, ProductID, price);
        }

        /// <summary>
        /// Marks the product's group-buy orders of the tier that are still open (Teameffect 0) with
        /// the effect (1: the tier was reached).
        /// </summary>
        public int UpdateTeameffectOrder(int TeamLeavel, int effect, int ProductID)
        {
            return Execute("update HLShop_Order set Teameffect=@p1 where TradeType=3 and Teameffect=0 and TeamBuyLeavel=@p0 and OrderFormID in "
                + "(select OrderFormID from HLShop_OrderItem where ProductID=@p2)", TeamLeavel, effect, ProductID);
        }

        /// <summary>Sets a tier count (HLShop_Product.TeamCurrentNumberN or HLShop_TeamRecords.TeamNumN) of the product.</summary>
        public int UpdateTeamProductorRecord(int ProductID, int value, string table, string field)
        {
            if ((table != "HLShop_Product" && table != "HLShop_TeamRecords") || !Regex.IsMatch(field ?? "", "^Team(CurrentNumber|Num)[1-5]$")) return 0;
            return Execute("update " + table + " set " + field + "=@p1 where ProductID=@p0", ProductID, value);
        }

        /// <summary>Some of the product's group-buy orders up to that tier have been marked reached.</summary>
        public bool JustCycleSeparates(int ProductID, int TeamLeavel)
        {
            return Count("select count(*) from HLShop_Order where TradeType=3 and Teameffect=1 and TeamBuyLeavel<=@p1 and OrderFormID in "
                + "(select OrderFormID from HLShop_OrderItem where ProductID=@p0)", ProductID, TeamLeavel) > 0;
        }

        /// <summary>The product's group-buy orders of the cycle, tiers up to TeamNum, take the price of the tier reached.</summary>
        public int AttimesUpdateTeamPrice(int TeamNum, int ProductID, int Cycle, decimal price)
        {
            return Execute("update HLShop_Order set AuctionEndPrice=@p3 where TradeType=3 and Cycle=@p2 and TeamBuyLeavel<=@p0 and OrderFormID in "
                + "(select OrderFormID from HLShop_OrderItem where ProductID=@p1)", TeamNum, ProductID, Cycle, price);
        }

        #endregion

        #region 发布与修改商品

        /// <summary>The member has a shop.</summary>
        public bool JustOpenShop(int UserID)
        {
            return Count("select count(*) from HLShop_Shop where ShopOwnerID=@p0", UserID) > 0;
        }

        /// <summary>The number of the seller's products that are not in the recycle bin.</summary>
        public int CountUserProductNum(int UserID)
        {
            return Count("select count(*) from HLShop_Product where SalerID=@p0 and IsDeleted=0", UserID);
        }

        // Inserts or updates the product's columns (names with their values) and gives its ProductID (0: no such product).
        private int Save(int ProductID, string[] columns, params object[] values)
        {
            string sql;
            if (ProductID > 0)
            {
                sql = "update HLShop_Product set UpdateTime=getdate()";
                for (int i = 0; i < columns.Length; i++) sql += "," + columns[i] + "=@p" + i;
                return Execute(sql + " where ProductID=@p" + columns.Length, new List<object>(values) { ProductID }.ToArray()) > 0 ? ProductID : 0;
            }
            sql = "insert into HLShop_Product(" + string.Join(",", columns) + ") values(@p0";
            for (int i = 1; i < columns.Length; i++) sql += ",@p" + i;
            return StaticFun.ToInt32(Scalar(sql + "); select @@IDENTITY", values));
        }

        private static readonly string[] Published = { "ProductPlace", "ClassID", "ProductName", "ProductStandard", "ProductIntro", "ProductImageUrl",
            "ProductType", "StandPrice", "AuctionStartPrice", "ImcrementPrice", "MemberPrice", "TeamName", "TeamNum", "TeamPrice1", "TempSubScriptionRate",
            "TeamNumber1", "TeamPrice2", "TeamNumber2", "TeamPrice3", "TeamNumber3", "TeamPrice4", "TeamNumber4", "TeamPrice5", "TeamNumber5",
            "IsElite", "Stocks", "EnableSale", "DeliverType", "NeedInvoice", "Guarantee", "ValidDay", "AutoPostBack", "Remark", "DeliverPayType", "PayType",
            "TemplateID", "SkinID", "Discount", "PresentExp", "PresentPoint", "PresentMoney", "PUnit", "ProductSmallImageUrl", "TaxRate", "UploadFiles",
            "Keyword", "BeginDate", "EndDate", "Province", "City", "Color", "Size", "Attributes", "CustomPrice", "IntegraUse" };

        /// <summary>
        /// Publishes a product of the seller's shop (SaleProduct, Shop_GetProduct); gives a table with
        /// its ProductID. ProductType is 1-5 as text; StandPrice is the price shown, CurrentPrice the price
        /// it starts at; EnableSale false keeps it in the warehouse. Of the four discount-and-presents sets
        /// the first is kept. Kept nowhere (no column reads them): ProductModel, Producer, Brand,
        /// SalerName, Available, Weight1, VideoName, OnlinePayType (PayType again), BrandID, IsGroupBuy,
        /// IsPublish, SpecialState, LimitCount and PublishWay.
        /// </summary>
        public DataTable AddProduct(int ShopID, int SalerID, int SpecialID, string ProductPlace, string ProductNum, int ClassID,
            string ProductName, string ProductModel, string ProductStandard, string Producer, string Brand, string ProductIntro,
            string ProductImageUrl, string ProductType, decimal StandPrice, decimal AuctionStartPrice, decimal ImcrementPrice,
            decimal MemberPrice, decimal CurrentPrice, string TeamName, int TeamNum, decimal TeamPrice1, decimal TempSubScriptionRate,
            int TeamNumber1, decimal TeamPrice2, int TeamNumber2, decimal TeamPrice3, int TeamNumber3, decimal TeamPrice4,
            int TeamNumber4, decimal TeamPrice5, int TeamNumber5, bool IsElite, int Stocks, bool EnableSingleSell, string Keyword,
            string SalerName, int Available, int Weight1, string VideoName, string DeliverType, string DeliverCharge,
            bool NeedInvoice, bool Guarantee, int ValidDay, bool AutoPostBack, string Remark, int DeliverPayType,
            string PayType, string OnlinePayType, int Hits, int BrandID, bool IsGroupBuy, bool IsPublish, int SpecialState,
            DateTime BeginDate, DateTime EndDate, int LimitCount, bool EnableSale, int TemplateID, int SkinID,
            int Discount, int PresentExp, int PresentPoint, decimal PresentMoney, int Discount1, int PresentExp1, int PresentPoint1, decimal PresentMoney1,
            int Discount2, int PresentExp2, int PresentPoint2, decimal PresentMoney2, int Discount3, int PresentExp3, int PresentPoint3, decimal PresentMoney3,
            string PUnit, string PublishWay, string ProductSmallImageUrl, decimal TaxRate, string UploadFiles, string Province, string City,
            string Color, string Size, string Attributes, decimal Weight, string ColorAttribute, string SizeAttribute, string CustomPrice, bool IntegraUse)
        {
            List<string> columns = new List<string>(Published);
            columns.AddRange(new[] { "ShopID", "SalerID", "SpecialID", "ProductNum", "CurrentPrice", "EnableSingleSell", "DeliverCharge", "Hits",
                "Weight", "ColorAttribute", "SizeAttribute" });
            int id = Save(0, columns.ToArray(), ProductPlace ?? "", ClassID, ProductName ?? "", ProductStandard ?? "", ProductIntro ?? "", ProductImageUrl ?? "",
                Text.ToInt32(ProductType), StandPrice, AuctionStartPrice, ImcrementPrice, MemberPrice, TeamName ?? "", TeamNum, TeamPrice1, TempSubScriptionRate,
                TeamNumber1, TeamPrice2, TeamNumber2, TeamPrice3, TeamNumber3, TeamPrice4, TeamNumber4, TeamPrice5, TeamNumber5,
                IsElite, Stocks, EnableSale, DeliverType ?? "", NeedInvoice, Guarantee.ToString(), ValidDay, AutoPostBack, Remark ?? "", DeliverPayType.ToString(), PayType ?? "",
                TemplateID, SkinID, Discount, PresentExp, PresentPoint, PresentMoney, PUnit ?? "", ProductSmallImageUrl ?? "", TaxRate, UploadFiles ?? "",
                Keyword ?? "", BeginDate, EndDate, Province ?? "", City ?? "", Color ?? "", Size ?? "", Attributes ?? "", CustomPrice ?? "", IntegraUse,
                ShopID, SalerID, SpecialID, ProductNum ?? "", CurrentPrice, EnableSingleSell, DeliverCharge ?? "", Hits, Weight, ColorAttribute ?? "", SizeAttribute ?? "");
            return Table("select ProductID from HLShop_Product where ProductID=@p0", id);
        }

        /// <summary>
        /// Saves the seller's edit of a product (EditProduct): the same columns as AddProduct, with
        /// EnableSale taken from IsSold (false: into the warehouse); a fixed-price product's current
        /// price follows its price. EnableSale (the value before), Express, Logistics, PublishWay,
        /// VideoName, the special zone's texts and the last three discount sets are kept nowhere.
        /// </summary>
        public bool UpdateProduct(int ProductID, string ProductPlace, int ClassID, string ProductName, string ProductStandard, string ProductIntro,
            string ProductImageUrl, string ProductType, decimal StandPrice, decimal AuctionStartPrice, decimal ImcrementPrice, decimal MemberPrice,
            string TeamName, int TeamNum, decimal TeamPrice1, decimal TempSubScriptionRate, int TeamNumber1, decimal TeamPrice2, int TeamNumber2,
            decimal TeamPrice3, int TeamNumber3, decimal TeamPrice4, int TeamNumber4, decimal TeamPrice5, int TeamNumber5, bool IsElite, int Stocks,
            bool EnableSale, string DeliverType, string Express, bool NeedInvoice, bool Guarantee, int ValidDay, bool AutoPostBack, string Remark,
            int DeliverPayType, string Logistics, string PayType, int TemplateID, int SkinID,
            int Discount, int PresentExp, int PresentPoint, decimal PresentMoney, int Discount1, int PresentExp1, int PresentPoint1, decimal PresentMoney1,
            int Discount2, int PresentExp2, int PresentPoint2, decimal PresentMoney2, int Discount3, int PresentExp3, int PresentPoint3, decimal PresentMoney3,
            string PUnit, string PublishWay, string ProductSmallImageUrl, decimal TaxRate, bool IsSold, string UploadFiles, string VideoName,
            string Keyword, DateTime BeginDate, DateTime EndDate, string Province, string City, string SpecialField, string Special1, string Special2,
            string Special3, string Special4, string Special5, string Special6, string Special7, string Special8,
            string Color, string Size, string Attributes, string CustomPrice, bool IntegraUse)
        {
            bool saved = Save(ProductID, Published, ProductPlace ?? "", ClassID, ProductName ?? "", ProductStandard ?? "", ProductIntro ?? "", ProductImageUrl ?? "",
                Text.ToInt32(ProductType), StandPrice, AuctionStartPrice, ImcrementPrice, MemberPrice, TeamName ?? "", TeamNum, TeamPrice1, TempSubScriptionRate,
                TeamNumber1, TeamPrice2, TeamNumber2, TeamPrice3, TeamNumber3, TeamPrice4, TeamNumber4, TeamPrice5, TeamNumber5,
                IsElite, Stocks, IsSold, DeliverType ?? "", NeedInvoice, Guarantee.ToString(), ValidDay, AutoPostBack, Remark ?? "", DeliverPayType.ToString(), PayType ?? "",
                TemplateID, SkinID, Discount, PresentExp, PresentPoint, PresentMoney, PUnit ?? "", ProductSmallImageUrl ?? "", TaxRate, UploadFiles ?? "",
                Keyword ?? "", BeginDate, EndDate, Province ?? "", City ?? "", Color ?? "", Size ?? "", Attributes ?? "", CustomPrice ?? "", IntegraUse) > 0;
            Execute("update HLShop_Product set CurrentPrice=StandPrice where ProductID=@p0 and ProductType=1", ProductID);
            return saved;
        }

        /// <summary>Sets or clears the product's recommendation (IsElite).</summary>
        public bool SetProductElite(bool IsElite, int ProductID)
        {
            return Execute("update HLShop_Product set IsElite=@p0 where ProductID=@p1", IsElite, ProductID) > 0;
        }

        /// <summary>
        /// The seller's recommended products (IsElite=1) not in the recycle bin, newest first;
        /// proWhere is the page's own " and ..." condition on the product type.
        /// </summary>
        public DataTable GetEliteProductBySalerID(int SalerID, string proWhere)
        {
            return Table("select * from HLShop_Product where SalerID=@p0 and IsElite=1 and IsDeleted=0 " + proWhere + " order by ProductID desc", SalerID);
        }

        #endregion

        #region 组合商品（配件）

        /// <summary>
        /// The seller's products that may become a part of a bundle (not in the recycle bin, not a part
        /// already): ProductPrice "name￥price" to show, GetStrchar "ProductID,StandPrice,MemberPrice,PUnit,Stocks".
        /// </summary>
        public DataTable GetListSalerProduct(int SalerID)
        {
            DataTable dt = Table("select ProductID,ProductName,StandPrice,MemberPrice,PUnit,Stocks from HLShop_Product where SalerID=@p0 and IsDeleted=0"
                + " and ProductID not in (select SecondaryProductID from HL_GroupShopProduct) order by ProductID desc", SalerID);
            dt.Columns.Add("ProductPrice");
            dt.Columns.Add("GetStrchar");
            foreach (DataRow row in dt.Rows)
            {
                row["ProductPrice"] = row["ProductName"] + "￥" + row["StandPrice"];
                row["GetStrchar"] = row["ProductID"] + "," + row["StandPrice"] + "," + row["MemberPrice"] + "," + row["PUnit"] + "," + row["Stocks"];
            }
            return dt;
        }

        /// <summary>The parts the edit page may add to a product: as GetListSalerProduct.</summary>
        public DataTable GetEditSalerProduct(int SalerID)
        {
            return GetListSalerProduct(SalerID);
        }

        /// <summary>The product's parts: SecondaryProName and PartKeys (see HL_GroupShopProduct).</summary>
        public DataTable GetEditPartProduct(int ProductID)
        {
            return Table("select * from HL_GroupShopProduct where MainProductID=@p0 order by PartID", ProductID);
        }

        /// <summary>Adds the part to the product's bundle: SecondaryCount of it at yikouPrice each.</summary>
        public bool AddGroupProduct(int UserID, int MainProductID, int SecondaryProductID, string MainProName, string SecondaryProName,
            decimal yikouPrice, decimal SecondaryPrice, string PUnit, int SecondaryCount)
        {
            DataTable part = Table("select StandPrice,Stocks from HLShop_Product where ProductID=@p0", SecondaryProductID);
            if (part.Rows.Count == 0) return false;
            string keys = SecondaryProductID + "," + part.Rows[0]["StandPrice"] + "," + SecondaryPrice + "," + PUnit + "," + part.Rows[0]["Stocks"]
                + "," + yikouPrice + "," + SecondaryCount;
            return Execute("insert into HL_GroupShopProduct(UserID,MainProductID,SecondaryProductID,MainProName,SecondaryProName,yikouPrice,SecondaryPrice,"
                + "PartKeys,SecondaryCount) values(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8)", UserID, MainProductID, SecondaryProductID, MainProName ?? "",
                SecondaryProName ?? "", yikouPrice, SecondaryPrice, keys, SecondaryCount) > 0;
        }

        /// <summary>The product is a part of a bundle already.</summary>
        public bool ExistPart(int ProductID)
        {
            return IfJustPart(ProductID);
        }

        /// <summary>The product has parts.</summary>
        public bool ExistProduct(int ProductID)
        {
            return Count("select count(*) from HL_GroupShopProduct where MainProductID=@p0", ProductID) > 0;
        }

        /// <summary>What the product's parts cost in the bundle: one row, column Money.</summary>
        public DataSet GetPartMoney(int ProductID)
        {
            return Use(c => c.GetDataSet("select isnull(sum(yikouPrice*SecondaryCount),0) as Money from HL_GroupShopProduct where MainProductID=@p0",
                Parameters(c, new object[] { ProductID })));
        }

        /// <summary>Sets the bundle price of the part (HLShop_Product.PartPrice, 0 when it leaves the bundle).</summary>
        public int EditMainPartProduct(int ProductID, decimal PartPrice)
        {
            return Execute("update HLShop_Product set PartPrice=@p1 where ProductID=@p0", ProductID, PartPrice);
        }

        /// <summary>Takes the part out of the product's bundle.</summary>
        public int DeletePartProduct(int SecondaryProductID, int MainProductID)
        {
            return Execute("delete from HL_GroupShopProduct where SecondaryProductID=@p0 and MainProductID=@p1", SecondaryProductID, MainProductID);
        }

        /// <summary>The product has its pictures' row (HLShop_ProductImg).</summary>
        public bool ExistProductImg(int ProductID)
        {
            return Count("select count(*) from HLShop_ProductImg where ProductID=@p0", ProductID) > 0;
        }

        #endregion
    }
}
