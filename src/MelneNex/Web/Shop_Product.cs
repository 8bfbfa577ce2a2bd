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

        /// <summary>Opens the URL in a window of that target (with the window.open features) from the page's answer.</summary>
        public void Redirect(string url, string target, string features)
        {
            System.Web.HttpContext.Current.Response.Write("<script type=\"text/javascript\">window.open('" + (url ?? "").Replace("'", "\\'") + "','"
                + target + "','" + features + "');</script>");
        }

        #region 发布和修改商品

        /// <summary>The member has an open shop.</summary>
        public bool JustOpenShop(int UserID)
        {
            return Count("select count(*) from HLShop_Shop where ShopOwnerID=@p0 and ShopStatus=1", UserID) > 0;
        }

        /// <summary>How many products the seller has (not deleted).</summary>
        public int CountUserProductNum(int UserID)
        {
            return Count("select count(*) from HLShop_Product where SalerID=@p0 and IsDeleted=0", UserID);
        }

        /// <summary>
        /// Publishes a product; its new row (ProductID) comes back. The prices: CustomPrice goes to
        /// CurrentPrice, StandPrice is the price sold at, MarketPrice the market price
        /// (MemberPrice). The shop's discount and present settings (Discount.. PresentMoney3), the
        /// manufacturer, brand, weight and the other values the page sends as zero or "" are not kept.
        /// No freight template (DeliverType "") is kept as 0, as SQL Server's int column keeps it.
        /// </summary>
        public DataTable AddProduct(int ShopID, int SalerID, int SpecialID, string ProductPlace, string ProductNum, int ClassID, string ProductName,
            string Description, string ProductStandard, string Manufacturer, string Brand, string ProductIntro, string ProductImageUrl, string ProductType,
            decimal CustomPrice, decimal AuctionStartPrice, decimal ImcrementPrice, decimal MarketPrice, decimal StandPrice, string TeamName, int TeamNum,
            decimal TeamPrice1, decimal TempSubScriptionRate, int TeamNumber1, decimal TeamPrice2, int TeamNumber2, decimal TeamPrice3, int TeamNumber3,
            decimal TeamPrice4, int TeamNumber4, decimal TeamPrice5, int TeamNumber5, bool IsElite, int Stocks, bool EnableSingleSell, string Keyword,
            string SalerName, int Unused1, int Unused2, string Unused3, string DeliverType, string DeliverCharge, bool NeedInvoice, bool Guarantee,
            int ValidDay, bool AutoPostBack, string Remark, int DeliverPayType, string PayType, string OnlinePayType, int Unused4, int Unused5,
            bool Unused6, bool Unused7, int Unused8, DateTime BeginDate, DateTime EndDate, int Unused9, bool EnableSale, int TemplateID, int SkinID,
            int Discount, int PresentExp, int PresentPoint, decimal PresentMoney, int Discount1, int PresentExp1, int PresentPoint1, decimal PresentMoney1,
            int Discount2, int PresentExp2, int PresentPoint2, decimal PresentMoney2, int Discount3, int PresentExp3, int PresentPoint3, decimal PresentMoney3,
            string PUnit, string PublishTime, string ProductSmallImageUrl, decimal TaxRate, string UploadFiles, string Province, string City,
            string Color, string Size, string Attributes, decimal Weight, string ColorAttribute, string SizeAttribute, string CustomPriceText, bool IntegraUse)
        {
            int id = StaticFun.ToInt32(Scalar("insert into HLShop_Product(ShopID,SalerID,ProductPlace,ProductNum,ClassID,ProductName,Description,ProductStandard,"
                + "ProductIntro,ProductImageUrl,ProductType,CurrentPrice,AuctionStartPrice,ImcrementPrice,MemberPrice,StandPrice,TeamName,TeamNum,TeamPrice1,"
                + "TempSubScriptionRate,TeamNumber1,TeamPrice2,TeamNumber2,TeamPrice3,TeamNumber3,TeamPrice4,TeamNumber4,TeamPrice5,TeamNumber5,IsElite,Stocks,"
                + "EnableSingleSell,Keyword,DeliverType,DeliverCharge,NeedInvoice,Guarantee,ValidDay,AutoPostBack,Remark,DeliverPayType,PayType,BeginDate,EndDate,"
                + "EnableSale,PUnit,ProductSmallImageUrl,TaxRate,UploadFiles,Province,City,Color,Size,Attributes,ColorAttribute,SizeAttribute,CustomPrice,IntegraUse) "
                + "values(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,@p13,@p14,@p15,@p16,@p17,@p18,@p19,@p20,@p21,@p22,@p23,@p24,@p25,@p26,@p27,"
                + "@p28,@p29,@p30,@p31,@p32,@p33,@p34,@p35,@p36,@p37,@p38,@p39,@p40,@p41,@p42,@p43,@p44,@p45,@p46,@p47,@p48,@p49,@p50,@p51,@p52,@p53,@p54,@p55,"
                + "@p56,@p57);select @@IDENTITY",
                ShopID, SalerID, ProductPlace ?? "", ProductNum ?? "", ClassID, ProductName ?? "", Description ?? "", ProductStandard ?? "", ProductIntro ?? "",
                ProductImageUrl ?? "", StaticFun.ToInt32(ProductType, 1), CustomPrice, AuctionStartPrice, ImcrementPrice, MarketPrice, StandPrice, TeamName ?? "",
                TeamNum, TeamPrice1, TempSubScriptionRate, TeamNumber1, TeamPrice2, TeamNumber2, TeamPrice3, TeamNumber3, TeamPrice4, TeamNumber4, TeamPrice5,
                TeamNumber5, IsElite, Stocks, EnableSingleSell, Keyword ?? "", string.IsNullOrEmpty(DeliverType) ? "0" : DeliverType, DeliverCharge ?? "", NeedInvoice, Guarantee.ToString(), ValidDay,
                AutoPostBack, Remark ?? "", DeliverPayType.ToString(), PayType ?? "", BeginDate, EndDate, EnableSale, PUnit ?? "", ProductSmallImageUrl ?? "",
                TaxRate, UploadFiles ?? "", Province ?? "", City ?? "", Color ?? "", Size ?? "", Attributes ?? "", ColorAttribute ?? "", SizeAttribute ?? "",
                CustomPriceText ?? "", IntegraUse));
            return GetProductByProductID(id);
        }

        /// <summary>
        /// Saves an edited product (the values not kept are those AddProduct does not keep
        /// either); IsSold puts it on sale or takes it off.
        /// </summary>
        public bool UpdateProduct(int ProductID, string ProductPlace, int ClassID, string ProductName, string ProductStandard, string ProductIntro,
            string ProductImageUrl, string ProductType, decimal StandPrice, decimal AuctionStartPrice, decimal ImcrementPrice, decimal MarketPrice,
            string TeamName, int TeamNum, decimal TeamPrice1, decimal TempSubScriptionRate, int TeamNumber1, decimal TeamPrice2, int TeamNumber2,
            decimal TeamPrice3, int TeamNumber3, decimal TeamPrice4, int TeamNumber4, decimal TeamPrice5, int TeamNumber5, bool IsElite, int Stocks,
            bool EnableSale, string DeliverType, string ExpressType, bool NeedInvoice, bool Guarantee, int ValidDay, bool AutoPostBack, string Remark,
            int DeliverPayType, string LogisticsType, string PayType, int TemplateID, int SkinID, int Discount, int PresentExp, int PresentPoint,
            decimal PresentMoney, int Discount1, int PresentExp1, int PresentPoint1, decimal PresentMoney1, int Discount2, int PresentExp2, int PresentPoint2,
            decimal PresentMoney2, int Discount3, int PresentExp3, int PresentPoint3, decimal PresentMoney3, string PUnit, string PublishTime,
            string ProductSmallImageUrl, decimal TaxRate, bool IsSold, string UploadFiles, string VideoName, string Keyword, DateTime BeginDate,
            DateTime EndDate, string Province, string City, string Special, string Unused1, string Unused2, string Unused3, string Unused4,
            string Unused5, string Unused6, string Unused7, string Unused8, string Color, string Size, string Attributes, string CustomPrice, bool IntegraUse)
        {
            return Execute("update HLShop_Product set ProductPlace=@p1,ClassID=@p2,ProductName=@p3,ProductStandard=@p4,ProductIntro=@p5,ProductImageUrl=@p6,"
                + "ProductType=@p7,StandPrice=@p8,AuctionStartPrice=@p9,ImcrementPrice=@p10,MemberPrice=@p11,TeamName=@p12,TeamNum=@p13,TeamPrice1=@p14,"
                + "TempSubScriptionRate=@p15,TeamNumber1=@p16,TeamPrice2=@p17,TeamNumber2=@p18,TeamPrice3=@p19,TeamNumber3=@p20,TeamPrice4=@p21,TeamNumber4=@p22,"
                + "TeamPrice5=@p23,TeamNumber5=@p24,IsElite=@p25,Stocks=@p26,EnableSale=@p27,DeliverType=@p28,NeedInvoice=@p29,Guarantee=@p30,ValidDay=@p31,"
                + "AutoPostBack=@p32,Remark=@p33,DeliverPayType=@p34,PayType=@p35,PUnit=@p36,ProductSmallImageUrl=@p37,TaxRate=@p38,UploadFiles=@p39,"
                + "Keyword=@p40,BeginDate=@p41,EndDate=@p42,Province=@p43,City=@p44,Color=@p45,Size=@p46,Attributes=@p47,CustomPrice=@p48,IntegraUse=@p49,"
                + "UpdateTime=getdate() where ProductID=@p0",
                ProductID, ProductPlace ?? "", ClassID, ProductName ?? "", ProductStandard ?? "", ProductIntro ?? "", ProductImageUrl ?? "",
                StaticFun.ToInt32(ProductType, 1), StandPrice, AuctionStartPrice, ImcrementPrice, MarketPrice, TeamName ?? "", TeamNum, TeamPrice1,
                TempSubScriptionRate, TeamNumber1, TeamPrice2, TeamNumber2, TeamPrice3, TeamNumber3, TeamPrice4, TeamNumber4, TeamPrice5, TeamNumber5,
                IsElite, Stocks, IsSold, string.IsNullOrEmpty(DeliverType) ? "0" : DeliverType, NeedInvoice, Guarantee.ToString(), ValidDay, AutoPostBack, Remark ?? "", DeliverPayType.ToString(),
                PayType ?? "", PUnit ?? "", ProductSmallImageUrl ?? "", TaxRate, UploadFiles ?? "", Keyword ?? "", BeginDate, EndDate, Province ?? "",
                City ?? "", Color ?? "", Size ?? "", Attributes ?? "", CustomPrice ?? "", IntegraUse) > 0;
        }

        /// <summary>Marks the product elite or not.</summary>
        public bool SetProductElite(bool IsElite, int ProductID)
        {
            return Execute("update HLShop_Product set IsElite=@p0 where ProductID=@p1", IsElite, ProductID) > 0;
        }

        /// <summary>The product has its picture row (HLShop_ProductImg).</summary>
        public bool ExistProductImg(int ProductID)
        {
            return Count("select count(*) from HLShop_ProductImg where ProductID=@p0", ProductID) > 0;
        }

        #endregion

        #region 组合商品（主商品与配件）

        // A product in a part list: its value "ProductID,StandPrice,PartPrice,PUnit,Stocks", its text "name￥price".
        private const string PartColumns = "cast(ProductID as varchar)+','+cast(StandPrice as varchar)+','+cast(PartPrice as varchar)+','+PUnit+','+cast(Stocks as varchar) as GetStrchar,"
            + "ProductName+'￥'+cast(StandPrice as varchar) as ProductPrice";

        /// <summary>The seller's products on sale that are in no bundle yet, as a list to pick parts from (GetStrchar, ProductPrice).</summary>
        public DataTable GetListSalerProduct(int SalerID)
        {
            return Table("select ProductID," + PartColumns + " from HLShop_Product where SalerID=@p0 and IsDeleted=0 and EnableSale=1 and Stocks>0"
                + " and ProductID not in (select SecondaryProductID from HL_GroupShopProduct) order by ProductID desc", SalerID);
        }

        /// <summary>The same list for the edit page.</summary>
        public DataTable GetEditSalerProduct(int SalerID)
        {
            return GetListSalerProduct(SalerID);
        }

        /// <summary>The parts of the main product (SecondaryProName, PartKeys: "ProductID,StandPrice,PartPrice,PUnit,Stocks,bundle price,count").</summary>
        public DataTable GetEditPartProduct(int ProductID)
        {
            return Table("select * from HL_GroupShopProduct where MainProductID=@p0 order by PartID", ProductID);
        }

        /// <summary>Adds a part to the main product's bundle at the bundle price (yikouPrice) and count.</summary>
        public bool AddGroupProduct(int UserID, int MainProductID, int SecondaryProductID, string MainProName, string SecondaryProName, decimal yikouPrice,
            decimal PartPrice, string PUnit, int SecondaryCount)
        {
            DataTable part = GetProductByProductID(SecondaryProductID);
            if (part.Rows.Count == 0) return false;
            string keys = SecondaryProductID + "," + StaticFun.ToDecimal2(part.Rows[0]["StandPrice"]) + "," + PartPrice + "," + PUnit + ","
                + StaticFun.ToInt32(part.Rows[0]["Stocks"]) + "," + yikouPrice + "," + SecondaryCount;
            return Execute("insert into HL_GroupShopProduct(UserID,MainProductID,SecondaryProductID,MainProName,SecondaryProName,yikouPrice,SecondaryPrice,PartKeys,SecondaryCount) "
                + "values(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8)", UserID, MainProductID, SecondaryProductID, MainProName ?? "", SecondaryProName ?? "", yikouPrice,
                PartPrice, keys, SecondaryCount) > 0;
        }

        /// <summary>The product is already a part of a bundle.</summary>
        public bool ExistPart(int SecondaryProductID)
        {
            return IfJustPart(SecondaryProductID);
        }

        /// <summary>The main product has parts.</summary>
        public bool ExistProduct(int MainProductID)
        {
            return Count("select count(*) from HL_GroupShopProduct where MainProductID=@p0", MainProductID) > 0;
        }

        /// <summary>What the main product's parts cost in the bundle: one row, Money.</summary>
        public DataSet GetPartMoney(int MainProductID)
        {
            return Use(c => c.GetDataSet("select isnull(sum(yikouPrice*SecondaryCount),0) as Money from HL_GroupShopProduct where MainProductID=@p0",
                Parameters(c, new object[] { MainProductID })));
        }

        /// <summary>Takes the part out of the main product's bundle; the rows removed.</summary>
        public int DeletePartProduct(int SecondaryProductID, int MainProductID)
        {
            return Execute("delete from HL_GroupShopProduct where SecondaryProductID=@p0 and MainProductID=@p1", SecondaryProductID, MainProductID);
        }

        /// <summary>Sets the part's price in bundles (PartPrice; 0: in none); the rows changed.</summary>
        public int EditMainPartProduct(int ProductID, decimal PartPrice)
        {
            return Execute("update HLShop_Product set PartPrice=@p1 where ProductID=@p0", ProductID, PartPrice);
        }

        #endregion

        #region 会员中心的商品列表

        /// <summary>The shop's products in one of its own classes (0: all), whose name holds the text.</summary>
        public DataTable GetProductByShopProductClassID(int ShopID, int ShopProductClassID, string ProductName)
        {
            return Table("select * from HLShop_Product where ShopID=@p0 and IsDeleted=0" + (ShopProductClassID > 0 ? " and ShopProductClassID=@p1" : "")
                + " and ProductName like '%'+@p2+'%' order by ProductID desc", ShopID, ShopProductClassID, ProductName ?? "");
        }

        /// <summary>
        /// The auctions the member bid on (type 0 running, 1 ended), with his highest price
        /// (MyPrice) and whether he leads (Status); where is "" or "Where ..." on those columns.
        /// </summary>
        public DataTable GetAuctionProduct(int UserID, int type, string where, params IDbDataParameter[] ps)
        {
            return TableWith("select * from (select p.ProductID,p.ProductName,p.SalerID,p.CurrentPrice,p.StandPrice,p.EndDate,p.ProductSmallImageUrl,"
                + "max(o.AuctionEndPrice) as MyPrice,max(o.Status) as Status,max(o.MoneyReceipt) as MoneyReceipt from HLShop_Product p"
                + " join HLShop_OrderItem i on i.ProductID=p.ProductID join HLShop_Order o on o.OrderFormID=i.OrderFormID"
                + " where o.UserID=@p0 and o.TradeType=2 and p.EndDate" + (type == 1 ? "<=" : ">") + "getdate()"
                + " group by p.ProductID,p.ProductName,p.SalerID,p.CurrentPrice,p.StandPrice,p.EndDate,p.ProductSmallImageUrl) as t " + (where ?? "")
                + " order by ProductID desc", ps, UserID);
        }

        /// <summary>
        /// The group buys the member ordered (type 0 running, 1 ended) with his quantity and what
        /// he paid; where is "" or "Where ..." on those columns.
        /// </summary>
        public DataTable GetBuyerTeamBuyProduct(int UserID, int type, string where, params IDbDataParameter[] ps)
        {
            return TableWith("select * from (select p.ProductID,p.ProductName,p.SalerID,p.StandPrice,p.EndDate,o.OrderFormID,o.OrderFormNum,o.MoneyTotal,"
                + "o.MoneyReceipt,o.Teameffect,o.TeamBuyLeavel,i.Quantity from HLShop_Order o join HLShop_OrderItem i on i.OrderFormID=o.OrderFormID"
                + " join HLShop_Product p on p.ProductID=i.ProductID where o.UserID=@p0 and o.TradeType=3 and p.EndDate" + (type == 1 ? "<=" : ">")
                + "getdate()) as t " + (where ?? "") + " order by OrderFormID desc", ps, UserID);
        }

        /// <summary>The member's group-buy orders that have a deposit paid, newest first.</summary>
        public DataTable GetPrepaidOrder(int UserID)
        {
            return Table("select o.*,i.ProductID,i.ProductName,i.Quantity from HLShop_Order o join HLShop_OrderItem i on i.OrderFormID=o.OrderFormID"
                + " where o.UserID=@p0 and o.TradeType=3 and o.MoneyReceipt>0 order by o.OrderFormID desc", UserID);
        }

        #endregion

        /// <summary>
        /// The seller's recommended products (IsElite=1) not in the recycle bin, newest first;
        /// proWhere is the page's own " and ..." condition on the product type.
        /// </summary>
        public DataTable GetEliteProductBySalerID(int SalerID, string proWhere)
        {
            return Table("select * from HLShop_Product where SalerID=@p0 and IsElite=1 and IsDeleted=0 " + proWhere + " order by ProductID desc", SalerID);
        }
    }
}
