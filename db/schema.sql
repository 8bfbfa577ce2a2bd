create schema if not exists dbo;
set search_path=dbo,public;

-- PostgreSQL stands in for SQL Server (see stubs/setup.sql, which runs first). Types:
-- bit -> smallint, datetime -> timestamp, money/decimal -> numeric(18,2), nvarchar -> varchar,
-- ntext -> text, identity -> serial.

-- ---------------------------------------------------------------------------------------------
-- Settings: one row, one column per setting. Numbers are kept as text: the code reads them
-- through StaticFun.IsNull / ToInt32 / Convert. Every column has a default, so no NULL reaches
-- Convert.ToInt32.
-- ---------------------------------------------------------------------------------------------
CREATE TABLE HL_Config (
    ConfigID serial primary key,
    SiteName varchar(200) not null default '',
    SiteUrl varchar(200) not null default '',
    ShopRootUrl varchar(200) not null default '',
    InstallDir varchar(200) not null default '/',
    SiteSpecialDir varchar(200) not null default 'Special/',
    TemplateDir varchar(200) not null default '/Template/Default/',
    Index varchar(200) not null default '',
    otherTitle varchar(200) not null default '',
    MetaKeywords varchar(1000) not null default '',
    MetaDescription varchar(1000) not null default '',
    CloseMessage text not null default '',
    WebLiveSet varchar(10) not null default '0',
    CityArea varchar(10) not null default '0',
    PromotionScope varchar(20) not null default '0',
    SecurityKey varchar(100) not null default '',
    AdminSecurityKey varchar(100) not null default '',
    HLIntegration varchar(10) not null default '0',
    -- sign-in and registration
    EnableLoginCheckCode varchar(10) not null default '0',
    TryLoginTimes varchar(10) not null default '',
    LoginInterval varchar(10) not null default '0',
    LoginIPAccess text not null default '',
    LoginIPBan text not null default '',
    GuestBookShowIP varchar(10) not null default '0',
    EnableReg varchar(10) not null default '1',
    EnableRegCode varchar(10) not null default '0',
    EnablePasswordCheck varchar(10) not null default '0',
    EnableEmailOnce varchar(10) not null default '1',
    RegIPOnce varchar(10) not null default '0',
    RegNameMin varchar(10) not null default '3',
    RegNameMax varchar(10) not null default '20',
    RegNameSet varchar(10) not null default '0',
    RegBanName text not null default '',
    RegBanEmail text not null default '',
    RegConfirm varchar(10) not null default '1',
    RegQuestion varchar(200) not null default '',
    RegAnswer varchar(200) not null default '',
    RegAnswerCheck varchar(10) not null default '0',
    RegPageSet varchar(200) not null default '',
    RegURLSet varchar(10) not null default '1',
    RegURL varchar(200) not null default '',
    RegSendMsg varchar(10) not null default '0',
    RegMsgContent text not null default '',
    RegEmailContent text not null default '',
    RegPresent1 varchar(10) not null default '0',
    RegPresent2 varchar(10) not null default '0',
    RegPresent3 varchar(10) not null default '0',
    RegPresent4 varchar(10) not null default '0',
    -- mail and messages
    MailSmtpServer varchar(200) not null default '127.0.0.1:25',
    MailServerFrom varchar(200) not null default '',
    MailServerUserName varchar(200) not null default '',
    MailServerPassWord varchar(200) not null default '',
    MailObject varchar(50) not null default 'SmtpMail',
    MessageOfConfrimEmail text not null default '',
    MessageOfConfrimPassword text not null default '',
    MessageOfDeliver text not null default '',
    MessageOfOrderConfirm text not null default '',
    MessageOfPayMoney text not null default '',
    MessageOfReceiveMoney text not null default '',
    MessageOfRefund text not null default '',
    MessageReturnGoods text not null default '',
    AgreeReturnGoods text not null default '',
    -- payment
    AlipayPartnerID varchar(100) not null default '',
    AlipayKey varchar(100) not null default '',
    AlipayEmail varchar(200) not null default '',
    PayWay varchar(10) not null default '1',
    PayFee varchar(20) not null default '0',
    OnlinePay varchar(10) not null default '1',
    VoidPay varchar(10) not null default '1',
    LeavePay varchar(10) not null default '1',
    -- shop display (also read from here by some pages)
    SaleDay varchar(100) not null default '7|15|30|60',
    ShowAction varchar(10) not null default '1',
    ShowPromote varchar(10) not null default '1',
    ShowQQ varchar(10) not null default '1',
    ShowScore varchar(10) not null default '1',
    ShowTeam varchar(10) not null default '1',
    ShowWW varchar(10) not null default '1',
    Showstandprice varchar(10) not null default '1',
    TeamSet varchar(10) not null default '5',
    Team1Name varchar(50) not null default '',
    Team2Name varchar(50) not null default '',
    Team3Name varchar(50) not null default '',
    Team4Name varchar(50) not null default '',
    Team5Name varchar(50) not null default '',
    -- pictures
    SamllPic_DefaultWidth varchar(10) not null default '220',
    SamllPic_DefaultHieght varchar(10) not null default '220',
    WatermarkText varchar(200) not null default '',
    -- shown by the templates' {HL.Config.X} tags (SysLabel)
    Logo varchar(200) not null default '',
    Banner varchar(200) not null default '',
    WebMaster varchar(100) not null default '',
    WebMasterEmail varchar(200) not null default '',
    CopyRight text not null default ''
);

CREATE TABLE HLShop_Config (
    ConfigID serial primary key,
    PayWay varchar(10) not null default '1',
    PayFee varchar(20) not null default '0',
    OnlinePay varchar(10) not null default '1',
    VoidPay varchar(10) not null default '1',
    LeavePay varchar(10) not null default '1',
    SaleDay varchar(100) not null default '7|15|30|60',
    ShowAction varchar(10) not null default '1',
    ShowPromote varchar(10) not null default '1',
    ShowQQ varchar(10) not null default '1',
    ShowScore varchar(10) not null default '1',
    ShowTeam varchar(10) not null default '1',
    ShowWW varchar(10) not null default '1',
    ShowShop varchar(10) not null default '1',
    Showstandprice varchar(10) not null default '1',
    TeamSet varchar(10) not null default '5',
    Team1Name varchar(50) not null default '',
    Team2Name varchar(50) not null default '',
    Team3Name varchar(50) not null default '',
    Team4Name varchar(50) not null default '',
    Team5Name varchar(50) not null default '',
    FahuoTiem varchar(10) not null default '7'
);

-- ---------------------------------------------------------------------------------------------
-- Announcements, the mall's own articles and their channels (modules)
-- ---------------------------------------------------------------------------------------------
CREATE TABLE HL_Announce (
    AnnounceID serial primary key,
    AnnounceTitle varchar(255) not null default '',
    AnnounceContent text,
    AnnounceOwner varchar(50) default '',
    AnnounceType int not null default 0,
    AnnounceImportant int not null default 0,
    AnnounceBegin timestamp default getdate(),
    AnnounceEnd timestamp,
    AnnounceReadCount int not null default 0,
    AddTime timestamp not null default getdate()
);

CREATE TABLE HLShop_Module (
    id serial primary key,
    Title varchar(100) not null default '',
    Description varchar(500) default '',
    IsActive smallint not null default 1,
    OrderID int not null default 0
);

CREATE TABLE HLShop_IndexArticle (
    ArticleID serial primary key,
    ChannelID int not null default 0,
    ClassID int not null default 0,
    ArticleType varchar(20) not null default 'Text',
    ModuleID int not null default 0,
    ShortTitle varchar(255) not null default '',
    LongTitle varchar(500) default '',
    ArticleContent text,
    LinkUrl varchar(500) default '',
    OnlyYill int not null default 0,
    UploadPicUrl varchar(500) default '',
    PicUrl varchar(500) default '',
    InputTime timestamp not null default getdate(),
    UpdateTime timestamp not null default getdate(),
    Hits int not null default 0,
    Editor varchar(50) default '',
    OnTop smallint not null default 0,
    Elite smallint not null default 0,
    Validay int not null default 0,
    Status int not null default 1,
    SpecialID int not null default 0,
    IsHighDisplay smallint not null default 0,
    LinkType smallint not null default 0,
    TemplatePath varchar(500) default ''
);
CREATE INDEX IX_HLShop_IndexArticle_Channel ON HLShop_IndexArticle (ChannelID, Status);

-- ---------------------------------------------------------------------------------------------
-- Product classes: ParentPath is the comma list of the ancestors' ids starting with 0
-- ('0' for a root, '0,1' for a child of 1); Depth 0 = root; RootID = the root's id.
-- ---------------------------------------------------------------------------------------------
CREATE TABLE HLShop_Class (
    ClassID serial primary key,
    ClassName varchar(100) not null default '',
    ParentID int not null default 0,
    ParentPath varchar(500) not null default '0',
    Depth int not null default 0,
    RootID int not null default 0,
    OrderByID int not null default 0,
    OrderID int not null default 0,
    Child int not null default 0,
    ShowOnTop smallint not null default 1,
    ItemListOrderType int not null default 2,
    Attributes_Type varchar(100) default '',
    ItemCount int not null default 0,
    ShopCount int not null default 0,
    ProductCount int not null default 0,
    ClassPic varchar(500) default '',
    Readme varchar(1000) default ''
);
CREATE INDEX IX_HLShop_Class_Parent ON HLShop_Class (ParentID);

-- The ids of every class below that one, each followed by a comma ('5,6,9,'); '' when none.
CREATE OR REPLACE FUNCTION dbo.GetChildrenClassIDByParentID(int) RETURNS varchar
LANGUAGE sql STABLE AS $$
  WITH RECURSIVE below(ClassID, lvl) AS (
      SELECT c.ClassID, 1 FROM dbo.HLShop_Class c WHERE c.ParentID = $1 AND c.ClassID <> $1
    UNION ALL
      SELECT c.ClassID, b.lvl + 1 FROM dbo.HLShop_Class c JOIN below b ON c.ParentID = b.ClassID
      WHERE b.lvl < 50 AND c.ClassID <> c.ParentID
  )
  SELECT coalesce(string_agg(ClassID::text || ',', '' ORDER BY lvl, ClassID), '')::varchar FROM below
$$;

-- The names from the root down to that class joined with ' > ' ('服装服饰 > 女装 > 连衣裙');
-- NULL when there is no such class.
CREATE OR REPLACE FUNCTION dbo.GetClassParentPath(int) RETURNS varchar
LANGUAGE sql STABLE AS $$
  WITH RECURSIVE up(ClassID, ParentID, ClassName, lvl) AS (
      SELECT c.ClassID, c.ParentID, c.ClassName, 0 FROM dbo.HLShop_Class c WHERE c.ClassID = $1
    UNION ALL
      SELECT c.ClassID, c.ParentID, c.ClassName, u.lvl + 1 FROM dbo.HLShop_Class c JOIN up u ON c.ClassID = u.ParentID
      WHERE u.ParentID <> 0 AND u.lvl < 50
  )
  SELECT string_agg(ClassName, ' > ' ORDER BY lvl DESC)::varchar FROM up
$$;

-- ---------------------------------------------------------------------------------------------
-- Data dictionary: the text shown for each stored value of a column; FieldValue is unique.
-- ---------------------------------------------------------------------------------------------
CREATE TABLE HL_Dictionary (
    FieldID serial primary key,
    TableName varchar(100) not null default '',
    FieldName varchar(100) not null default '',
    Title varchar(100) not null default '',
    FieldText varchar(200) not null default '',
    FieldValue varchar(100) not null default ''
);
CREATE INDEX IX_HL_Dictionary_TableField ON HL_Dictionary (TableName, FieldName);
CREATE INDEX IX_HL_Dictionary_Value ON HL_Dictionary (FieldValue);

-- ---------------------------------------------------------------------------------------------
-- Members, their groups, administrators and the back office's log
-- ---------------------------------------------------------------------------------------------
CREATE TABLE HL_Group (
    GroupID serial primary key,
    GroupName varchar(100) not null default '',
    GroupIntro varchar(500) default '',
    GroupType int not null default 0,
    GroupPower text not null default '',
    AllowUploadSize int not null default 1024,
    maxpaytype int not null default 0,
    maxproduct int not null default 0,
    Locked smallint not null default 0,
    IsShow smallint not null default 1,
    OrderID int not null default 0
);

CREATE TABLE HL_User (
    UserID serial primary key,
    SerialNumber varchar(20),
    UserName varchar(50) not null,
    Password varchar(64) not null default '',
    Email varchar(200) default '',
    Question varchar(200) default '',
    Answer varchar(200) default '',
    Sex smallint not null default 0,
    GroupID int not null default 1,
    ShopID int not null default 0,
    Balance numeric(18,2) not null default 0,
    FreezeMoney numeric(18,2) not null default 0,
    EncryptMoney varchar(200) default '',
    UserEP int not null default 0,
    AdsEP int not null default 0,
    Ticket int not null default 0,
    GoldCoin int not null default 0,
    IdVerifiy int not null default 0,
    CompanyVerifiy int not null default 0,
    BandShopVerifiy int not null default 0,
    SaleCrediet int not null default 0,
    BuyCrediet int not null default 0,
    IsLocked smallint not null default 0,
    CheckNum varchar(50) default '',
    RegTime timestamp not null default getdate(),
    RegIP varchar(50) default '',
    LastLoginIP varchar(50) default '',
    LastLoginTime timestamp,
    LoginTimes int not null default 0
);
CREATE UNIQUE INDEX IX_HL_User_UserName ON HL_User (UserName);
-- Registration gives a new member the UserID max(UserID)+1 itself (or UCenter's uid): the serial
-- then moves on past the largest UserID, so that rows added without a UserID don't collide. It never
-- moves back: a UserID it handed to a row not yet committed is not in max(UserID).
CREATE FUNCTION hl_user_serial() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
  PERFORM setval(pg_get_serial_sequence('dbo.hl_user', 'userid'),
    greatest((SELECT max(UserID) FROM dbo.HL_User), (SELECT last_value FROM dbo.hl_user_userid_seq)));
  RETURN NULL;
END $$;
CREATE TRIGGER HL_User_Serial AFTER INSERT ON HL_User FOR EACH STATEMENT EXECUTE FUNCTION hl_user_serial();

CREATE TABLE HL_UserInfo (
    UserInfoID serial primary key,
    UserID int not null,
    TrueName varchar(50) default '',
    Sex smallint not null default 0,
    Birthday varchar(50) default '',
    Nation varchar(50) default '',
    Country varchar(50) default '',
    Province varchar(50) default '',
    City varchar(50) default '',
    CMArea varchar(100) default '',
    Address varchar(255) default '',
    ZipCode varchar(20) default '',
    ComeFrom varchar(100) default '',
    IDCard varchar(50) default '',
    IDCardPhoto varchar(500) default '',
    Eductation varchar(50) default '',
    GraduteSchool varchar(100) default '',
    HomePhone varchar(50) default '',
    MobilePhone varchar(50) default '',
    Fax varchar(50) default '',
    ICQ varchar(50) default '',
    OICQ varchar(50) default '',
    MSN varchar(100) default '',
    Taobaowangwang varchar(100) default '',
    HomePage varchar(200) default '',
    AuthenticationType int not null default 0,
    CompanyIdentify int not null default 0,
    BandShopIdentify int not null default 0,
    MobileIdentify int not null default 0,
    OtherIdentify1 int not null default 0,
    OtherIdentify2 int not null default 0,
    OtherIdentify3 int not null default 0,
    OtherIdentify4 int not null default 0,
    CM_UsedClassID varchar(500) default '',
    ShopSkype varchar(100) default '',
    ShopMsn varchar(100) default '',
    ShopYahoo varchar(100) default '',
    ShopID int not null default 0,
    CM_MyHead varchar(500) default ''
);
CREATE INDEX IX_HL_UserInfo_UserID ON HL_UserInfo (UserID);

-- Members' verification requests: IdentifyType 1 identity, 2 company, 3 brand shop; IdentifyDetail
-- the fields as "Name#value" items joined by '$'; Status 9 waiting, 1 passed, 0 cancelled, -1 refused.
CREATE TABLE HLShop_Application (
    IdentifyID serial primary key,
    UserID int not null,
    UserName varchar(50) not null default '',
    IdentifyType int not null default 1,
    IdentifyDetail text not null default '',
    UploadUrl varchar(500) default '',
    Remark varchar(500) default '',
    Status int not null default 9,
    Editor varchar(50) default '',
    CreateTime timestamp not null default getdate(),
    UpdateTime timestamp not null default getdate()
);
CREATE INDEX IX_HLShop_Application_UserID ON HLShop_Application (UserID, IdentifyType);

-- Administrator groups. AdminPower (as HL_Admin.Power) is the '|'-separated flags of the back office's
-- numbered rights, "1|0|1|...": right n is flag n (from 0); Access=1 holds every right. Group 1 is the
-- sub-site administrators' group (分站管理员), set only through the city-area box.
CREATE TABLE HL_AdminGroup (
    GroupID serial primary key,
    GroupName varchar(100) not null default '',
    Description varchar(500) default '',
    AdminPower text not null default '',
    Access smallint not null default 0
);

CREATE TABLE HL_Admin (
    AdminID serial primary key,
    AdminName varchar(50) not null,
    Password varchar(64) not null default '',
    GroupIDs varchar(200) not null default '',
    IsSuperAdmin smallint not null default 0,
    IsLocked smallint not null default 0,
    RandCode varchar(50) default '',
    AcceptIP varchar(500) default '',
    EndDate timestamp,
    Remark varchar(500) default '',
    ProvinceArea varchar(50) default '',
    CityArea varchar(50) default '',
    Access smallint not null default 0,
    CreateTime timestamp not null default getdate(),
    LastLoginIP varchar(50) default '',
    LastLoginTime timestamp,
    LoginTimes int not null default 0,
    Power text not null default '',
    LoginDate timestamp,
    LoginIP varchar(50) default ''
);
CREATE UNIQUE INDEX IX_HL_Admin_AdminName ON HL_Admin (AdminName);

-- Linked sites of the sign-in integration: the admin menu links each one (AdminLoginOpenType 1 =
-- same window).
CREATE TABLE HL_Log (
    LogID serial primary key,
    AdminName varchar(50) default '',
    Action varchar(50) default '',
    Content text,
    Module varchar(100) default '',
    IP varchar(50) default '',
    CreateTime timestamp not null default getdate(),
    Url varchar(500) default '',
    Domain varchar(200) default '',
    LogType int not null default 0
);

-- Fees charged to members; the back office's fee list (Admin_FeeCount) reads them with the member's name.
CREATE TABLE HLShop_Records (
    ID serial primary key,
    UserID int not null default 0,
    Monery numeric(18,2) not null default 0,
    Content varchar(500) default '',
    AddTime timestamp not null default getdate()
);
CREATE VIEW HLView_Records AS
SELECT r.ID, r.UserID, u.UserName, r.Monery, r.Content, r.AddTime FROM HLShop_Records r LEFT JOIN HL_User u ON u.UserID = r.UserID;

-- ---------------------------------------------------------------------------------------------
-- Products, orders and product specifications
-- ---------------------------------------------------------------------------------------------
CREATE TABLE HLShop_Product (
    ProductID serial primary key,
    ClassID int not null default 0,
    ShopProductClassID int not null default 0,
    SalerID int not null default 0,
    ShopID int not null default 0,
    ProductName varchar(200) not null default '',
    ProductType int not null default 1,
    ProductImageUrl varchar(500) default '',
    ProductSmallImageUrl varchar(500) default '',
    ProductIntro text,
    ProductStandard text,
    Keyword varchar(200) default '',
    Remark text,
    PUnit varchar(20) default '',
    Attributes varchar(500) default '',
    Color varchar(500) default '',
    Size varchar(500) default '',
    ProductPlace varchar(100) default '',
    ProductNum varchar(50) default '',
    Province varchar(50) default '',
    City varchar(50) default '',
    StandPrice numeric(18,2) not null default 0,
    CurrentPrice numeric(18,2) not null default 0,
    MemberPrice numeric(18,2) not null default 0,
    PartPrice numeric(18,2) not null default 0,
    CustomPrice varchar(100) default '',
    AuctionStartPrice numeric(18,2) not null default 0,
    ImcrementPrice numeric(18,2) not null default 0,
    TempSubScriptionRate numeric(18,2) not null default 0,
    TaxRate numeric(18,2) not null default 0,
    Stocks int not null default 0,
    AlarmNum int not null default 0,
    BuyTimes int not null default 0,
    BidTimes int not null default 0,
    Hits int not null default 0,
    FavouriteNum int not null default 0,
    NeedPresentExp int not null default 0,
    Cycle int not null default 1,
    TeamNum int not null default 0,
    TeamNumber1 int not null default 0, TeamPrice1 numeric(18,2) not null default 0, TeamCurrentNumber1 int not null default 0,
    TeamNumber2 int not null default 0, TeamPrice2 numeric(18,2) not null default 0, TeamCurrentNumber2 int not null default 0,
    TeamNumber3 int not null default 0, TeamPrice3 numeric(18,2) not null default 0, TeamCurrentNumber3 int not null default 0,
    TeamNumber4 int not null default 0, TeamPrice4 numeric(18,2) not null default 0, TeamCurrentNumber4 int not null default 0,
    TeamNumber5 int not null default 0, TeamPrice5 numeric(18,2) not null default 0, TeamCurrentNumber5 int not null default 0,
    PayType varchar(100) default '',
    DeliverType varchar(100) default '0',
    DeliverPayType varchar(50) default '',
    Guarantee varchar(200) default 'False',
    NeedInvoice smallint not null default 0,
    IntegraUse smallint not null default 0,
    UploadFiles varchar(1000) default '',
    prc_sp_title text,
    prc_sp_value text,
    prc_sp_valueDetail text,
    EnableSale smallint not null default 1,
    EnableSingleSell smallint not null default 1,
    IsDeleted smallint not null default 0,
    IsElite smallint not null default 0,
    IsPageElite smallint not null default 0,
    IsApprove smallint not null default 1,
    Audited smallint not null default 1,
    HotShow smallint not null default 0,
    Sel smallint not null default 0,
    ValidDay int not null default 0,
    BeginDate timestamp default getdate(),
    EndDate timestamp,
    InputTime timestamp not null default getdate(),
    UpdateTime timestamp not null default getdate(),
    ModTime timestamp default getdate(),
    CreateTime timestamp not null default getdate(),
    -- shown on the product page and in the lists
    Description text,
    AutoPostBack smallint not null default 0,
    OrderNum varchar(50) default '',
    TeamName varchar(200) default '',
    ShoppingCarGuige varchar(500) default '',
    ColorAttribute varchar(200) default '',
    SizeAttribute varchar(200) default '',
    Goods_lbl varchar(200) default '',
    OnTop smallint not null default 0,
    IsHot smallint not null default 0,
    Area varchar(50) default '',
    ProductModel varchar(200) default '',
    DeliverCharge varchar(100) default '',
    JustProductID int not null default 0,
    -- the names the hot and new goods boxes (NewGoodsList, ShopTop) read the product by
    ProID int GENERATED ALWAYS AS (ProductID) STORED,
    ProName varchar(200) GENERATED ALWAYS AS (ProductName) STORED,
    SmallImgUrl varchar(500) GENERATED ALWAYS AS (ProductSmallImageUrl) STORED,
    ShichangPrice numeric(18,2) GENERATED ALWAYS AS (CurrentPrice) STORED,
    NorleFenPrice numeric(18,2) GENERATED ALWAYS AS (StandPrice) STORED,
    BuyCount int GENERATED ALWAYS AS (BuyTimes) STORED
);
CREATE INDEX IX_HLShop_Product_Class ON HLShop_Product (ClassID);
CREATE INDEX IX_HLShop_Product_Saler ON HLShop_Product (SalerID);

-- The product list under the name the group-buy list and the home page's product boxes read it by.
CREATE VIEW BraroRia_Product AS SELECT * FROM HLShop_Product;

-- The fixed-price (ProductType 1), seckill (4) and group-buy (3) goods page (/Tuan/Default.aspx):
-- 12 products on sale (EnableSale=1, not deleted) from row PageSize on (0 = the first), filtered by
-- StrWhere (" and ..." conditions) and sorted by StrOrderby (" order by ..."), both built by the page
-- from numbers and quoted text; TotalCount is the number of all the products that match.
CREATE OR REPLACE FUNCTION dbo.PR_GetMarketAndSecondkillsAndTuan(StrWhere varchar, StrOrderby varchar, PageSize varchar)
RETURNS TABLE (ProductID int, ProductName varchar, ProductSmallImageUrl varchar, ProductImageUrl varchar,
    ProductType int, StandPrice numeric, MemberPrice numeric, TeamNum int, Stocks int, BuyTimes int, Hits int,
    EndDate timestamp, TotalCount int)
LANGUAGE plpgsql STABLE AS $$
BEGIN
  RETURN QUERY EXECUTE
    'select ProductID, ProductName, ProductSmallImageUrl, ProductImageUrl, ProductType, StandPrice, MemberPrice,'
    || ' TeamNum, Stocks, BuyTimes, Hits, EndDate, (count(*) over ())::int'
    || ' from dbo.HLShop_Product where EnableSale=1 and IsDeleted=0 ' || coalesce(StrWhere, '') || ' '
    || coalesce(nullif(StrOrderby, ''), ' order by ProductID desc')
    || ' limit 12 offset ' || coalesce(nullif(trim(PageSize), '')::int, 0);
END
$$;

CREATE TABLE HLShop_Order (
    OrderFormID serial primary key,
    OrderFormNum varchar(50) not null default '',
    UserID int not null default 0,
    SalerID int not null default 0,
    ShopID int not null default 0,
    ProductID int not null default 0,
    BuyerName varchar(50) default '',
    SalerName varchar(50) default '',
    ContacterName varchar(50) default '',
    Province varchar(50) default '',
    City varchar(50) default '',
    Area varchar(50) default '',
    Address varchar(255) default '',
    ZipCode varchar(20) default '',
    Phone varchar(50) default '',
    Mobile varchar(50) default '',
    Email varchar(200) default '',
    Remark text,
    Status int not null default 0,
    PayStatus int not null default 0,
    DeliverStatus int not null default 0,
    TradeType int not null default 0,
    Cycle int not null default 1,
    Remembereffect int not null default 0,
    Teameffect int not null default 0,
    AuctionEndPrice numeric(18,2) not null default 0,
    MoneyTotal numeric(18,2) not null default 0,
    MoneyGoods numeric(18,2) not null default 0,
    MoneyReceipt numeric(18,2) not null default 0,
    Deliver_TotalPrice numeric(18,2) not null default 0,
    Invoice_TotalPrice numeric(18,2) not null default 0,
    PresentExpTotal int not null default 0,
    SelectedPayType varchar(50) default '0',
    DeliverTypeName varchar(100) default '',
    NeedInvoice smallint not null default 0,
    Invoiced smallint not null default 0,
    InvoiceContent text,
    InvoiceRate numeric(18,2) not null default 0,
    CouponItemID int not null default 0,
    BuyerReview smallint not null default 0,
    SalerReview smallint not null default 0,
    TeamBuyLeavel int not null default 0,
    PayTime timestamp,
    DeliverTypeID int not null default 0,
    DeliverCharge varchar(500) default '',
    GuiGe varchar(500) default '',
    InputTime timestamp not null default getdate(),
    UpdateTime timestamp not null default getdate()
);
CREATE INDEX IX_HLShop_Order_Num ON HLShop_Order (OrderFormNum);
CREATE INDEX IX_HLShop_Order_User ON HLShop_Order (UserID);

-- An order's items carry no UserID, InputTime, Remembereffect or Teameffect: the code's SQL joins
-- them with HLShop_Order and reads the order's columns of those names unqualified (myshop.aspx.cs).
CREATE TABLE HLShop_OrderItem (
    ID serial primary key,
    OrderFormID int not null default 0,
    OrderFormNum varchar(50) not null default '',
    ProductID int not null default 0,
    ProductName varchar(200) default '',
    SalerID int not null default 0,
    Quantity int not null default 0,
    PUnit varchar(20) default '',
    StandPrice numeric(18,2) not null default 0,
    TruePrice numeric(18,2) not null default 0,
    SubTotal numeric(18,2) not null default 0,
    Color varchar(100) default '',
    Size varchar(100) default '',
    Remark varchar(500) default '',
    NeedInvoice smallint not null default 0,
    -- the names the order pages read the item's ID and money by
    ItemID int GENERATED ALWAYS AS (ID) STORED,
    TotalPrice numeric(18,2) GENERATED ALWAYS AS (SubTotal) STORED
);
CREATE INDEX IX_HLShop_OrderItem_Order ON HLShop_OrderItem (OrderFormID);
CREATE INDEX IX_HLShop_OrderItem_Num ON HLShop_OrderItem (OrderFormNum);

CREATE TABLE HLShop_spec (
    sp_id serial primary key,
    sp_name varchar(100) not null default '',
    sp_sort int not null default 0
);

CREATE TABLE HLshop_spec_value (
    sp_value_id serial primary key,
    sp_id int not null default 0,
    sp_value_name varchar(100) not null default '',
    sp_value_image varchar(500) default '',
    sp_value_sort int not null default 0
);

CREATE TABLE HLShop_Type_Spec (
    TypeSpecID serial primary key,
    Attributes_Type varchar(100) not null default '',
    sp_id int not null default 0
);

-- ---------------------------------------------------------------------------------------------
-- Shops, their decoration modules and their forum
-- ---------------------------------------------------------------------------------------------
CREATE TABLE HLShop_Shop (
    ShopID serial primary key,
    ShopName varchar(100) not null default '',
    ShopOwnerID int not null default 0,
    ShopOwnerName varchar(50) default '',
    ShopGroupID int not null default 0,
    ShopStatus smallint not null default 1,
    ShopRegDate timestamp not null default getdate(),
    ShopImageUrl varchar(500) default '',
    logoPath varchar(500) default '',
    BackgroundImage varchar(500) default '',
    ShowType varchar(50) default '',
    CSSID int not null default 0,
    SecUrl varchar(100) default '',
    Province varchar(50) default '',
    City varchar(50) default '',
    ShopAddress varchar(255) default '',
    Area varchar(50) default '',
    ShopCategoryID int not null default 0,
    ShopOperatorItem varchar(500) default '',
    ShopIntro text default '',
    ShopAnnouncement text default '',
    ShopAdUrl varchar(500) default '',
    ShopSmallImageUrl varchar(500) default '',
    ShopMQ varchar(100) default '',
    ShopHelp text default '',
    ShopURL varchar(200) default '',
    ShopStyle varchar(200) default '',
    ShopTemplate varchar(200) default '',
    ShopIdentify int not null default 0,
    RecommendShop smallint not null default 0,
    IsTax smallint not null default 0,
    Tax numeric(18,2) not null default 0,
    ShopClick int not null default 0,
    ShopCredit int not null default 0,
    ShopCloseDate timestamp not null default (getdate() + interval '10 year'),
    LastTimeLogin timestamp not null default getdate()
);
CREATE INDEX IX_HLShop_Shop_Owner ON HLShop_Shop (ShopOwnerID);

-- A shop's links to friends' shops (ByShopID the friend's shop, FriendUserId its owner).
CREATE TABLE HLShop_FriendLink (
    ID serial primary key,
    ShopID int not null default 0,
    ByShopID int not null default 0,
    FriendUserId int not null default 0,
    AddTime timestamp not null default getdate()
);

-- A shop's money records (Shop_BankrollItem; Status 1 done): withdrawals asked for by sellers,
-- refunds of an order (MoneyType 3 to the member's balance, 4 otherwise) and cash given to a
-- customer (OrderFormID -1).
CREATE TABLE HLShop_BankrollItem (
    BankrollItemID serial primary key,
    UserID int not null default 0,
    SalerID int not null default 0,
    Money numeric(18,2) not null default 0,
    MoneyType int not null default 0,
    CurrencyType int not null default 0,
    eBankID int not null default 0,
    PaymentID int not null default 0,
    Status int not null default 0,
    OrderFormID int not null default 0,
    AdminID int not null default 0,
    Remark varchar(500) default '',
    Memo varchar(200) default '',
    DateAndTime timestamp not null default getdate()
);

-- Shop groups (HLShop_Shop.ShopGroupID): Power is the comma list of the powers the shop pages
-- check; a group's closing date is kept in App_Data/CloseDate.xml (node s<ID>).
CREATE TABLE HL_ShopGroup (
    ID serial primary key,
    GroupName varchar(100) not null default '',
    GroupIntro varchar(500) default '',
    Power text not null default '',
    IsUseSecUrl smallint not null default 0
);

-- A shop's home-page modules, one row per shop and ModuleID: 1 product ranking, 3 keywords,
-- 4 picture slider, 5 elite products, 6 forum posts, 7 product list, 8/9/10 custom HTML at the
-- top/left/right. Decoration (ShopWebService.ConfirmIssue) updates the rows the shop has.
CREATE TABLE HLMall_StoreModule (
    StoreModuleID serial primary key,
    ShopID int not null default 0,
    ModuleID int not null default 0,
    ModuleName varchar(100) default '',
    ClassID int not null default -1,
    ProductType int not null default -1,
    ShowProductNum int not null default 10,
    Pricerange1 numeric(18,2) not null default 0,
    Pricerange2 numeric(18,2) not null default 0,
    ShowType varchar(50) default '',
    Keyword varchar(500) default '',
    Picturesize int not null default 120,
    Sortingway varchar(50) default '',
    PostsShowType int not null default 1,
    ShowPostsNum int not null default 10,
    SliderPath1 varchar(500), SliderPath2 varchar(500), SliderPath3 varchar(500), SliderPath4 varchar(500), SliderPath5 varchar(500),
    Sliderherf1 varchar(500), Sliderherf2 varchar(500), Sliderherf3 varchar(500), Sliderherf4 varchar(500), Sliderherf5 varchar(500),
    SliderElement int not null default 120,
    SliderCutType int not null default 1,
    CustomizeComment text default ''
);
CREATE INDEX IX_HLMall_StoreModule_Shop ON HLMall_StoreModule (ShopID, ModuleID);

-- Shop forum threads: Setsgoes = sticky, EssenceArea = essence, Locking = locked.
CREATE TABLE HLMall_Thread (
    ThreadID serial primary key,
    threadTitle varchar(200) not null default '',
    ShopID int not null default 0,
    WriterID int not null default 0,
    Writer varchar(50) default '',
    threadContent text default '',
    Setsgoes smallint not null default 0,
    EssenceArea smallint not null default 0,
    Locking smallint not null default 0,
    CreateTime timestamp not null default getdate(),
    UpdateTime timestamp not null default getdate(),
    EndReplyDate timestamp not null default getdate()
);
CREATE INDEX IX_HLMall_Thread_Shop ON HLMall_Thread (ShopID);

-- Replies; AutoReply -1 marks the row the forum adds when the shop's owner opens a thread.
CREATE TABLE HLMall_Threadreply (
    ReplyID serial primary key,
    threadID int not null default 0,
    replyWriter varchar(50) default '',
    IsOwner smallint not null default 0,
    replyContent text default '',
    AutoReply int not null default 0,
    CreateTime timestamp not null default getdate()
);
CREATE INDEX IX_HLMall_Threadreply_Thread ON HLMall_Threadreply (threadID);

-- ---------------------------------------------------------------------------------------------
-- Gift cards and VIP cards (the TORTAZO_ pages), and the VIP cards shops give their customers
-- ---------------------------------------------------------------------------------------------
-- Holidays: type 1 runs from FestivalBegin to FestivalEnd (saved in the current year); type 0 has no dates.
CREATE TABLE TORTAZO_UserGiftCardFestival (
    FestivalName varchar(50) primary key,
    FestivalType int not null default 0,
    FestivalBegin timestamp,
    FestivalEnd timestamp
);

-- The card designs of each holiday.
CREATE TABLE TORTAZO_UserGiftCardCategory (
    id serial primary key,
    FestivalName varchar(50) not null,
    Title varchar(100) not null default '',
    Picture varchar(255) not null default ''
);

-- The number of card designs of the holiday.
CREATE OR REPLACE FUNCTION dbo.GetGiftCategoryCount(varchar) RETURNS int
LANGUAGE sql STABLE AS $$ SELECT count(*)::int FROM dbo.TORTAZO_UserGiftCardCategory WHERE FestivalName = $1 $$;

-- The face values of each holiday's cards; DiscountRate is the bonus in percent.
CREATE TABLE TORTAZO_UserGiftCardFaceValue (
    id serial primary key,
    FestivalName varchar(50) not null,
    FaceValue numeric(18,2) not null default 0,
    DiscountRate int not null default 0
);

-- Gift cards: bought by BuyID, for the member RecieveID (0: none) or ReceiveEmail; Balance is what is left.
CREATE TABLE TORTAZO_UserGiftCard (
    id serial primary key,
    CardNumber varchar(50) not null,
    Password varchar(50) not null default '',
    FestivalName varchar(50) default '',
    Title varchar(100) default '',
    Picture varchar(255) default '',
    FaceValue numeric(18,2) not null default 0,
    Balance numeric(18,2) not null default 0,
    CouponAmount numeric(18,2) not null default 0,
    BuyID int not null default 0,
    BuyTime timestamp not null default getdate(),
    RecieveID int default 0,
    ReceiveEmail varchar(200) default '',
    LeaveWords varchar(500) default ''
);

CREATE TABLE TORTAZO_UserCardCategory (
    CardCategory varchar(20) primary key,
    CardCategoryName varchar(100) not null default ''
);

-- The VIP cards on sale: DiscountRate is the coupon given with a card, in percent of its face value.
CREATE TABLE TORTAZO_UserCardStore (
    id serial primary key,
    CardCategory varchar(20) not null,
    FaceValue numeric(18,2) not null default 0,
    DiscountRate int not null default 0
);

CREATE TABLE TORTAZO_UserVipCard (
    id serial primary key,
    CardNumber varchar(50) not null,
    CardCategory varchar(20) not null default '',
    FaceValue numeric(18,2) not null default 0,
    Balance numeric(18,2) not null default 0,
    CouponAmount numeric(18,2) not null default 0,
    PurchaseDate timestamp not null default getdate(),
    PurchaseUserID int not null default 0
);
CREATE INDEX IX_TORTAZO_UserVipCard_User ON TORTAZO_UserVipCard (PurchaseUserID);

-- The uses of cards: CardType '-1' VIP card, '-2' gift card, '-3' lottery voucher.
CREATE TABLE TORTAZO_UserCardRecord (
    id serial primary key,
    CardType varchar(10) not null default '',
    CardNumber varchar(50) not null default '',
    UserID int not null default 0,
    Amount numeric(18,2) not null default 0,
    UserTime timestamp not null default getdate(),
    Remark varchar(255) default ''
);

-- Lottery vouchers: usable up to EffectiveTime.
CREATE TABLE TORTAZO_UserLotteryCard (
    id serial primary key,
    UserID int not null default 0,
    Balance numeric(18,2) not null default 0,
    EffectiveTime timestamp,
    IsDeleted smallint not null default 0
);

CREATE TABLE HLShop_VIPCard (
    id serial primary key,
    ShopID int not null default 0,
    UserID int not null default 0,
    Level int not null default 0,
    AddTime timestamp not null default getdate()
);

-- ---------------------------------------------------------------------------------------------
-- Members' points record, site messages, linked sites, the header's navigation and cities,
-- shopping carts, labels
-- ---------------------------------------------------------------------------------------------
CREATE TABLE HL_UserExpRecorde (
    ID serial primary key,
    UserID int not null,
    UserEP int not null default 0,
    CType int not null default 0,
    CreateTime timestamp not null default getdate(),
    Remark varchar(500) default ''
);
CREATE INDEX IX_HL_UserExpRecorde_UserID ON HL_UserExpRecorde (UserID);

CREATE TABLE HL_Message (
    MessageID serial primary key,
    Sender varchar(50) not null default '',
    Receiver varchar(50) not null default '',
    Title varchar(200) not null default '',
    Content text not null default '',
    SendTime timestamp not null default getdate(),
    IsRead smallint not null default 0,
    IsDelReceive smallint not null default 0,
    IsSend smallint not null default 1,
    IsDelSend smallint not null default 0,
    MessageType int not null default 1
);
CREATE INDEX IX_HL_Message_Receiver ON HL_Message (Receiver);

-- Linked sites that sign-in is passed on to (Integrate): members' interface and back-office sign-in.
CREATE TABLE HL_Interface (
    InterfaceID serial primary key,
    InterfaceName varchar(100) not null default '',
    InterfaceUrl varchar(500) not null default '',
    AdminInterfaceUrl varchar(500) not null default '',
    AdminLoginOpenType smallint not null default 0
);

CREATE TABLE HL_Navegate (
    id serial primary key,
    title varchar(100) not null default '',
    position varchar(50) not null default '',
    link varchar(500) not null default '',
    order_number bigint not null default 0,
    remark varchar(200) default ''
);

-- Cities, each on its own sub-domain of ShopRootUrl; Disable=1 lists it.
CREATE TABLE CM_Domain (
    DomainID serial primary key,
    DomainName varchar(50) not null default '',
    City varchar(50) not null default '',
    SortNumber int not null default 0,
    Disable smallint not null default 1
);

CREATE TABLE HLShop_ShoppingCarts (
    CartID serial primary key,
    userID int not null,
    productID int not null,
    productStocks int not null default 0,
    productPrice numeric(18,2) not null default 0,
    buyproductNum int not null default 1,
    productMoney numeric(18,2) not null default 0,
    InputTime timestamp not null default getdate(),
    UpdateTime timestamp not null default getdate()
);
CREATE INDEX IX_HLShop_ShoppingCarts_userID ON HLShop_ShoppingCarts (userID);

-- Labels in templates ({HL.Label ID="Name" }): Define is the definition as XML (LabelDataType,
-- SqlStr, parms), Template the static HTML or the XSLT for the query's rows.
CREATE TABLE HL_Label (
    ID serial primary key,
    Name varchar(100) not null default '',
    Type varchar(100) not null default '',
    LabelIntro varchar(500) default '',
    LabelDataType varchar(50) not null default 'static',
    LabelType varchar(50) default '',
    OutType varchar(50) default '',
    CacheTime int not null default 0,
    ConnStr varchar(500) default '',
    SqlStr text default '',
    PageSqlStr text default '',
    Define text default '',
    Template text default '',
    OutPutType varchar(50) default '',
    StaticOutPut varchar(200) default '',
    UpdateTime timestamp not null default getdate()
);

-- Page labels: reusable pieces of template ({HL.PageLabel ID="Name" }), Template their text.
CREATE TABLE HL_PageLabel (
    ID serial primary key,
    Name varchar(100) not null default '',
    Type varchar(100) not null default '',
    Template text not null default '',
    CreateTime timestamp not null default getdate()
);

-- ---------------------------------------------------------------------------------------------
-- Ads: zones and their ads (scripts under ~/AD/), regional ads, promotion clicks
-- ---------------------------------------------------------------------------------------------
CREATE TABLE HL_ADZone (
    ZoneID serial primary key,
    ZoneName varchar(100) not null default '',
    ZoneJsName varchar(200) not null default '',
    ZoneType int not null default 1,
    ZoneWidth int not null default 0,
    ZoneHeight int not null default 0,
    ZoneIntro varchar(500) default '',
    Active smallint not null default 1
);

CREATE TABLE HL_AD (
    ADID serial primary key,
    ZoneID varchar(200) not null default '',
    ADType int not null default 1,
    ADName varchar(100) not null default '',
    ImgUrl varchar(500) default '',
    ImgWidth int not null default 0,
    ImgHeight int not null default 0,
    FlashWmode int not null default 0,
    ADIntro text default '',
    LinkUrl varchar(500) default '',
    LinkTarget int not null default 1,
    LinkAlt varchar(200) default '',
    Priority int not null default 1,
    CountView smallint not null default 1,
    CountClick smallint not null default 1,
    Views int not null default 0,
    Clicks int not null default 0,
    AddTime timestamp not null default getdate(),
    EndTime timestamp,
    Passed smallint not null default 0
);

CREATE TABLE CM_Advertisement (
    AdID serial primary key,
    AdName varchar(100) not null default '',
    AdLocation varchar(50) not null default '',
    Province varchar(50) default '',
    City varchar(50) default '',
    Area varchar(50) default '',
    SortID int not null default -1,
    BeginTime timestamp,
    EndTime timestamp,
    LinkUrl varchar(500) default '',
    LinkTip varchar(200) default '',
    ImgPath varchar(500) default '',
    AdIntro text default '',
    Enabled smallint not null default 1,
    IsDel smallint not null default 1,
    CreateTime timestamp not null default getdate()
);

CREATE TABLE HL_AdsClickRecorde (
    ID serial primary key,
    CreateTime timestamp not null default getdate(),
    ComeIP varchar(50) default '',
    ComeUrl varchar(1000) default '',
    AddPoint int not null default 0,
    UserID int not null default 0
);


-- ---------------------------------------------------------------------------------------------
-- Provinces, cities and areas (a row with an empty Area is a city); Flag 1 = open on the site
-- ---------------------------------------------------------------------------------------------
CREATE TABLE HLShop_CityArea (
    ID serial primary key,
    Province varchar(50) not null default '',
    City varchar(50) not null default '',
    Area varchar(50) not null default '',
    AreaCode varchar(20) default '',
    Flag smallint not null default 1
);

-- ---------------------------------------------------------------------------------------------
-- Specials, template projects and their skins (CSS files under ~/Skin/<SkinDir>)
-- ---------------------------------------------------------------------------------------------
CREATE TABLE HL_Special (
    SpecialID serial primary key,
    ClassID varchar(50) default '',
    SpecialName varchar(100) not null default '',
    SpecialDir varchar(100) not null default '',
    Readme text default '',
    Tips varchar(500) default '',
    SpecialPicUrl varchar(500) default '',
    Template varchar(200) default '',
    SkinID int not null default -1,
    OpenType int not null default 0,
    MaxPerPage int not null default 20,
    OrderID int not null default 0,
    IsElite smallint not null default 0,
    IsVisible smallint not null default 1,
    CreateTime timestamp not null default getdate()
);

-- Template projects: Content is the project's settings as XML (TemplateDir, Intro, SkinDir,
-- TemplateSetList: the template file of each page), as in the project's .config file.
CREATE TABLE HL_TemplateProject (
    TemplateProjectID serial primary key,
    TemplateProjectName varchar(100) not null default '',
    Intro varchar(500) not null default '',
    Content text not null default '',
    SkinDir varchar(100) not null default '',
    IsDefault smallint not null default 0
);

CREATE TABLE HL_Skin (
    SkinID serial primary key,
    SkinName varchar(100) not null default '',
    SkinType varchar(50) not null default '',
    ProjectName varchar(100) not null default '',
    SkinPath varchar(200) not null default '',
    SkinPreviewImg varchar(500) default '',
    IsDefault smallint not null default 0,
    CreateTime timestamp not null default getdate()
);


-- ---------------------------------------------------------------------------------------------
-- Customer relations (CRM) of the shop owners: customers, their contacts, a company customer's
-- details, records of contact, appointment reminders and services. The coded columns hold
-- HL_Dictionary.FieldValue; Owner is the member's UserID, Inputer/Creater/Processor a UserName.
-- ---------------------------------------------------------------------------------------------
CREATE TABLE HL_Client (
    ClientID serial primary key,
    ParentID int not null default 0,
    ClientNum varchar(50) default '',
    ClientType varchar(50) default '',
    ClientName varchar(200) default '',
    ShortedForm varchar(100) default '',
    Area varchar(50) default '',
    ClientField varchar(50) default '',
    ValueLevel varchar(50) default '',
    CreditLevel varchar(50) default '',
    Importance varchar(50) default '',
    ConnectionLevel varchar(50) default '',
    GroupID varchar(50) default '',
    SourceType varchar(50) default '',
    PeriodType varchar(50) default '',
    Remark text default '',
    VisitTimes int not null default 0,
    LastVisitTime timestamp,
    LastRelationTime timestamp,
    CreateTime timestamp default getdate(),
    UpdateTime timestamp default getdate(),
    Owner int not null default 0,
    IsBusiness varchar(50) default ''
);
CREATE INDEX IX_HL_Client_Owner ON HL_Client (Owner);

CREATE TABLE HL_ClientContacter (
    ContacterID serial primary key,
    ClientID int not null default 0,
    Owner int not null default 0,
    UserName varchar(50) default '',
    TrueName varchar(50) default '',
    Title varchar(50) default '',
    UserType varchar(50) default '',
    Sex int not null default 0,
    Birthday timestamp,
    NativePlace varchar(100) default '',
    Nation varchar(50) default '',
    IDCard varchar(50) default '',
    Marriage int not null default 0,
    Family varchar(500) default '',
    Income varchar(50) default '',
    Education varchar(50) default '',
    GraduateFrom varchar(100) default '',
    InterestsOfLife varchar(500) default '',
    InterestsOfCulture varchar(500) default '',
    InterestsOfAmusement varchar(500) default '',
    InterestsOfSport varchar(500) default '',
    InterestsOfOther varchar(500) default '',
    Company varchar(200) default '',
    Department varchar(100) default '',
    Position varchar(100) default '',
    Operation varchar(200) default '',
    CompanyAddress varchar(200) default '',
    Country varchar(50) default '',
    Province varchar(50) default '',
    City varchar(50) default '',
    Districts varchar(50) default '',
    Address varchar(200) default '',
    ZipCode varchar(20) default '',
    HomePhone varchar(50) default '',
    OfficePhone varchar(50) default '',
    Mobile varchar(50) default '',
    Fax varchar(50) default '',
    Email varchar(100) default '',
    Homepage varchar(200) default '',
    QQ varchar(50) default '',
    MSN varchar(100) default '',
    Yahoo varchar(100) default '',
    UC varchar(50) default '',
    CreateTime timestamp default getdate(),
    UpdateTime timestamp default getdate()
);
CREATE INDEX IX_HL_ClientContacter_Client ON HL_ClientContacter (ClientID);

CREATE TABLE HL_ClientCompany (
    CompanyID serial primary key,
    ClientID int not null default 0,
    CompanyName varchar(200) default '',
    Country varchar(50) default '',
    Province varchar(50) default '',
    City varchar(50) default '',
    Districts varchar(50) default '',
    Address varchar(200) default '',
    ZipCode varchar(20) default '',
    Phone varchar(50) default '',
    Fax varchar(50) default '',
    Homepage varchar(200) default '',
    BankOfDeposit varchar(100) default '',
    BankAccount varchar(50) default '',
    TaxNum varchar(50) default '',
    StatusInField varchar(50) default '',
    CompanySize varchar(50) default '',
    BusinessScope text default '',
    AnnualSales varchar(50) default '',
    ManagementForms varchar(50) default '',
    RegisteredCapital varchar(50) default '',
    CompanyIntro text default '',
    CompanyPic varchar(200) default ''
);

CREATE TABLE HL_ClientAnnal (
    ClientAnnalID serial primary key,
    ClientID int not null default 0,
    Contacter varchar(50) default '',
    RelationType varchar(50) default '',
    RelationTime timestamp,
    AnnalTime timestamp default getdate(),
    AnnalContent text default '',
    Inputer varchar(50) default ''
);

CREATE TABLE HL_ClientRemindItem (
    RemindId serial primary key,
    CorrelativeClient int not null default 0,
    CorrelativeContacter varchar(50) default '',
    Creater varchar(50) default '',
    CreateTime timestamp default getdate(),
    RemindTime timestamp,
    RelationType varchar(50) default '',
    RemindContent text default '',
    RemindByEmail smallint not null default 0,
    RemindBySms smallint not null default 0,
    RemindByTips smallint not null default 0,
    Status smallint not null default 0
);

CREATE TABLE HL_ClientServiceItem (
    ItemID serial primary key,
    ClientID int not null default 0,
    ContacterID int not null default 0,
    ServiceTitle varchar(200) default '',
    ServiceType varchar(50) default '',
    ServiceMode varchar(50) default '',
    ServiceTime timestamp,
    TakeTime varchar(50) default '',
    ServiceContent text default '',
    ServiceResult varchar(50) default '',
    Remark varchar(500) default '',
    ServicePoint int not null default 0,
    Processor varchar(50) default '',
    Inputer varchar(50) default ''
);

-- ---------------------------------------------------------------------------------------------
-- Try-outs: products a seller offers for free trial (IsElite 1 = recommended on the seller's
-- other trials, 0 = listed on /Try/MytestList.aspx), members' applications (Through 0 waiting,
-- 1 approved, -1 refused; DeliverStatus 0 not sent, 1 sent, 2 received), their comments (audit
-- 1 = approved by the seller; Leavel the mark given) and the members' delivery addresses.
-- ---------------------------------------------------------------------------------------------
CREATE TABLE HLShop_TryProduct (
    TryID serial primary key,
    SalerID int not null default 0,
    ProductName varchar(100) not null default '',
    ClassID int not null default 0,
    ProductPlace varchar(1000) not null default '全国',
    ProductImagePath varchar(500) default '',
    ConsignmentType varchar(50) default '',
    ProductNum int not null default 0,
    marketPrice numeric(18,2) not null default 0,
    DiscountPrice numeric(18,2) not null default 0,
    Postage numeric(18,2) not null default 0,
    BeginDate timestamp not null default getdate(),
    EndDate timestamp not null default getdate(),
    ProductIntroduction text default '',
    BuyOnlineAddress varchar(500) default '',
    IsElite smallint not null default 0,
    Hits int not null default 0,
    CreateTime timestamp not null default getdate()
);
CREATE INDEX IX_HLShop_TryProduct_Saler ON HLShop_TryProduct (SalerID);

CREATE TABLE HLShop_TryAppcation (
    ApplicationID serial primary key,
    UserID int not null default 0,
    UserName varchar(50) not null default '',
    ProductID int not null default 0,
    AddressID int not null default 0,
    CreateTime timestamp not null default getdate(),
    ApplicationReason varchar(1000) default '',
    Through smallint not null default 0,
    DeliverStatus smallint not null default 0
);
CREATE INDEX IX_HLShop_TryAppcation_Product ON HLShop_TryAppcation (ProductID);
CREATE INDEX IX_HLShop_TryAppcation_User ON HLShop_TryAppcation (UserID);

CREATE TABLE HLShop_TryComment (
    CommentID serial primary key,
    UserID int not null default 0,
    ProductID int not null default 0,
    CreateTime timestamp not null default getdate(),
    Leavel int not null default 0,
    Content text default '',
    audit smallint not null default 0
);
CREATE INDEX IX_HLShop_TryComment_Product ON HLShop_TryComment (ProductID);

CREATE TABLE HLShop_Address (
    AddressID serial primary key,
    UserID int not null default 0,
    Province varchar(50) default '',
    City varchar(50) default '',
    ZipCode varchar(20) default '',
    Address varchar(255) default '',
    UserName varchar(50) default '',
    MobilePhone varchar(50) default '',
    ConectPhone varchar(50) default '',
    CMArea varchar(50) default '',
    Email varchar(200) default '',
    InputTime timestamp not null default getdate()
);
CREATE INDEX IX_HLShop_Address_User ON HLShop_Address (UserID);
-- ---------------------------------------------------------------------------------------------
-- Witkey tasks (Shop_Witkey): ww_TradeType 1 a reward task (ww_xsPrice, paid from ww_AliPay,
-- ww_PayMode 1), else a call for bids (price band ww_zbPrice, ww_PayMode 2); ww_Statu a number
-- (Shop_Witkey.StatuNames); ww_Complete counts the finished entries. Members who joined a task:
-- HLShop_WitkeyUser. Task types, two levels: HLShop_WitkeyType (TypeFId 0 at the top).
-- ---------------------------------------------------------------------------------------------
CREATE TABLE HLShop_Witkey (
    ww_ID serial primary key,
    ww_TradeType int not null default 1,
    ww_TypeID varchar(50) default '',
    ww_TaskTitle varchar(200) default '',
    ww_Content text default '',
    ww_WorkType1 varchar(50) default '',
    ww_WorkType2 varchar(50) default '',
    ww_Uid int not null default 0,
    ww_UserName varchar(50) default '',
    ww_CreateTime timestamp default getdate(),
    ww_EndTime timestamp,
    ww_zbPrice varchar(50) default '',
    ww_xsPrice numeric(18,2) not null default 0,
    ww_Statu int not null default 0,
    ww_Attachment varchar(500) default '',
    ww_PayMode int not null default 0,
    ww_AliPay varchar(100) default '',
    ww_Email varchar(200) default '',
    ww_Mobile varchar(50) default '',
    ww_Complete int not null default 0
);

CREATE TABLE HLShop_WitkeyUser (
    wu_ID serial primary key,
    ww_ID int not null,
    wu_Uid int not null,
    wu_CreateTime timestamp default getdate()
);

CREATE TABLE HLShop_WitkeyType (
    TypeID serial primary key,
    TypeName varchar(50) not null,
    TypeFId int not null default 0,
    OrderID int not null default 0
);
-- ---------------------------------------------------------------------------------------------
-- Stock and accounts (JXC): stock documents and their product lines, the chart of accounts,
-- vouchers and their lines, arrival-notice bookings
-- ---------------------------------------------------------------------------------------------
-- The kinds of stock movement a loss ('out') or overflow ('in') document names.
CREATE TABLE HLJXC_StockType (
    StockTypeID serial primary key,
    StockTypeName varchar(50) not null default '',
    StockTypeStatue varchar(10) not null default ''
);

-- A stock document: StockOrderType 'outSell' (a sale's stock-out, OrderID = HLShop_Order.OrderFormID),
-- 'bad' (loss), 'baoyi' (overflow), ...; StockStatus 0 waiting to go in, 1 in, 2 being handled, 3 out.
CREATE TABLE HLJXC_StockInfoOrder (
    InfoOrderID serial primary key,
    InfoNumber varchar(50) not null default '',
    OrderID int not null default 0,
    StockOrderType varchar(20) not null default '',
    StocktTypeID int not null default 0,
    StockStatus int not null default 0,
    StockDate timestamp,
    CreateDate timestamp not null default getdate(),
    UpdateDate timestamp,
    ReceiptDate timestamp,
    ReceiptEndDate timestamp,
    Fee numeric(18,2) not null default 0,
    ReceiptMoney numeric(18,2) not null default 0,
    AlreadyReceiptMoney numeric(18,2) not null default 0,
    TotalMoney numeric(18,2) not null default 0,
    Inputer varchar(50) default '',
    Remark text,
    OwnerID int not null default 0
);
CREATE INDEX IX_HLJXC_StockInfoOrder_Order ON HLJXC_StockInfoOrder (OrderID);

CREATE TABLE HLJXC_StockItemOrder (
    ItemOrderID serial primary key,
    InfoOrderID int not null default 0,
    InfoNumber varchar(50) default '',
    ProductID int not null default 0,
    StockCount int not null default 0,
    Price numeric(18,2) not null default 0
);
CREATE INDEX IX_HLJXC_StockItemOrder_Info ON HLJXC_StockItemOrder (InfoOrderID);

-- The documents' product lines with their document and product; Goods_serial is the product's number.
CREATE VIEW View_JXC_StockOrderInfoItemProduct AS
SELECT i.ItemOrderID, i.InfoOrderID, i.ProductID, i.StockCount, i.Price,
    s.InfoNumber, s.OrderID, s.StockOrderType, s.StocktTypeID, s.StockStatus, s.StockDate, s.CreateDate, s.OwnerID,
    p.ProductName, p.ProductType, p.ProductNum AS Goods_serial, p.ProductSmallImageUrl, p.PUnit AS Unit, p.StandPrice
FROM HLJXC_StockItemOrder i
JOIN HLJXC_StockInfoOrder s ON s.InfoOrderID = i.InfoOrderID
LEFT JOIN HLShop_Product p ON p.ProductID = i.ProductID;

-- The chart of accounts: top subjects have AccountSParentID 0; AccountSLend is 借 or 贷.
CREATE TABLE HLJXC_AccountSubject (
    AccountSubjectID serial primary key,
    AccountSParentID int not null default 0,
    AccountSRootID int not null default 0,
    AccountSDepth int not null default 0,
    AccountSNumber varchar(50) not null default '',
    AccountSName varchar(100) not null default '',
    AccountSSpell varchar(100) default '',
    AccountSLend varchar(10) default '',
    AccountSAuxiliaryCheck varchar(50) default '',
    Remark varchar(500) default ''
);

-- A member's voucher for a stock document (StockOrderID), and its lines (debit BorrowPrice, credit LoanPrice).
CREATE TABLE HLJXC_AccountAoucher (
    AccountAoucherID serial primary key,
    StockOrderID int not null default 0,
    AccountANumber varchar(50) not null default '',
    AccountACount int not null default 0,
    AccountAExplain varchar(500) default '',
    Inputer varchar(50) default '',
    IsCaudit smallint not null default 0,
    CauditName varchar(50) default '',
    CauditDate timestamp,
    IsAccount smallint not null default 0,
    AccountName varchar(50) default '',
    AccountDate timestamp,
    InputDate timestamp not null default getdate(),
    UpdateDate timestamp,
    OwnerID int not null default 0
);

CREATE TABLE HLJXC_AccountAoucherItem (
    AccountAItemID serial primary key,
    AccountAoucherID int not null default 0,
    AAItemAccountSID int not null default 0,
    AAItemExplain varchar(500) default '',
    BorrowPrice numeric(18,2) not null default 0,
    LoanPrice numeric(18,2) not null default 0
);
CREATE INDEX IX_HLJXC_AccountAoucherItem_Aoucher ON HLJXC_AccountAoucherItem (AccountAoucherID);

-- The voucher lines with their voucher and subject (the ledgers read this).
CREATE VIEW HLJXC_View_AccountAoucherItemSubjcet AS
SELECT a.AccountAoucherID, a.StockOrderID, a.AccountANumber, a.AccountACount, a.AccountAExplain, a.Inputer,
    a.IsCaudit, a.IsAccount, a.InputDate, a.OwnerID,
    i.AccountAItemID, i.AAItemAccountSID, i.AAItemExplain, i.BorrowPrice, i.LoanPrice,
    s.AccountSNumber, s.AccountSName, s.AccountSLend
FROM HLJXC_AccountAoucherItem i
JOIN HLJXC_AccountAoucher a ON a.AccountAoucherID = i.AccountAoucherID
LEFT JOIN HLJXC_AccountSubject s ON s.AccountSubjectID = i.AAItemAccountSID;

-- Arrival-notice bookings for products out of stock; NoticeStatue 0 = not yet answered.
CREATE TABLE HL_OutStockLog (
    OutStockLogID serial primary key,
    UserID int not null default 0,
    Email varchar(200) default '',
    MobilePhone varchar(50) default '',
    ProductID int not null default 0,
    BookCount int not null default 0,
    InputDate timestamp not null default getdate(),
    EmailStatus smallint not null default 0,
    MobileStatus smallint not null default 0,
    MessageStatus smallint not null default 0,
    NoticeStatue int not null default 0,
    NoticeDate timestamp
);
CREATE INDEX IX_HL_OutStockLog_Product ON HL_OutStockLog (ProductID, NoticeStatue);

-- ---------------------------------------------------------------------------------------------
-- Buying: product pictures, questions, favourites, ratings, carts' bundles, freight and payment
-- ways, addresses, deliveries, group-buy tier counts and coupons
-- ---------------------------------------------------------------------------------------------
-- Up to five pictures of a product (ImgPath1 is the main one).
CREATE TABLE HLShop_ProductImg (
    ImgID serial primary key,
    ProductID int not null default 0,
    SalerID int not null default 0,
    ImgPath1 varchar(500) default '',
    ImgPath2 varchar(500) default '',
    ImgPath3 varchar(500) default '',
    ImgPath4 varchar(500) default '',
    ImgPath5 varchar(500) default ''
);
CREATE INDEX IX_HLShop_ProductImg_Product ON HLShop_ProductImg (ProductID);

-- A shop's own product classes.
CREATE TABLE HLShop_ProductLikeCategory (
    ShopProductClassID serial primary key,
    ShopID int not null default 0,
    ShopProductClassName varchar(100) not null default '',
    OrderID int not null default 0
);

-- Questions on a product (M_UserType 'buyer') and the seller's answers ('saler', M_ReplayID: the question).
CREATE TABLE HLShop_Message (
    M_ID serial primary key,
    M_RequestID int not null default 0,
    M_ReplayID int not null default 0,
    M_Type int not null default 0,
    M_ProductID int not null default 0,
    M_ShopID int not null default 0,
    M_DateTime timestamp not null default getdate(),
    M_UserID int not null default 0,
    M_Status int not null default 0,
    M_Content text,
    M_ReceiverID int not null default 0,
    M_SenderName varchar(50) default '',
    M_ReceiverName varchar(50) default '',
    M_UserType varchar(20) default ''
);

-- A member's favourites: F_Type 0 a product, 1 a shop; F_ClassID the member's class for it
-- (HLShop_FProductClass / HLShop_FShopClass), -1 none.
CREATE TABLE HLShop_MyFavourite (
    F_ID serial primary key,
    F_UserID int not null default 0,
    F_Type int not null default 0,
    F_ProductID int not null default 0,
    F_ShopID int not null default 0,
    F_ClassID int not null default -1,
    F_AddTime timestamp not null default getdate()
);

CREATE TABLE HLShop_FShopClass (
    F_ShopClassID serial primary key,
    F_UserID int not null default 0,
    F_ShopClassName varchar(50) not null default '',
    F_ShopClassRemark varchar(200) default ''
);

CREATE TABLE HLShop_FProductClass (
    F_ProductClassID serial primary key,
    F_UserID int not null default 0,
    F_ProductClassName varchar(50) not null default '',
    F_ProductClassRemark varchar(200) default ''
);

-- Online payment gateways (UserID 0 the mall's own, else a seller's account) and the members'
-- payments through them (PayStatus 0 waiting, 1 paid; OrderFormID 0 a top-up).
CREATE TABLE HL_OnlinePaySeting (
    ID serial primary key,
    PayTitle varchar(100) not null default '',
    SysStr varchar(50) not null default '',
    PartnerID varchar(100) default '',
    PayKey varchar(100) default '',
    SellerEmail varchar(200) default '',
    IsActive smallint not null default 1,
    UserID int not null default 0,
    OrderID int not null default 0
);

CREATE TABLE HL_PayOnline (
    OnlinePayID serial primary key,
    UserID int not null default 0,
    UserName varchar(50) default '',
    OrderFormID int not null default 0,
    PayNum varchar(50) not null default '',
    eBankID int not null default 0,
    PayMoney numeric(18,2) not null default 0,
    MoneyTrue numeric(18,2) not null default 0,
    Remark varchar(500) default '',
    BankTradeNo varchar(100) default '',
    PayStatus int not null default 0,
    CreateTime timestamp not null default getdate(),
    PayTime timestamp
);
CREATE INDEX IX_HL_PayOnline_PayNum ON HL_PayOnline (PayNum);

-- Ratings after an order: the buyer rates the seller (JustSBCredit 0, JustValuerCredit 1) or the
-- seller the buyer (1, 0); CreditScore 1 good, 0 middle, -1 bad; ByValuerID is the one rated.
CREATE TABLE HLMall_Credit (
    CreditID serial primary key,
    OrderFormNum varchar(50) not null default '',
    ProductName varchar(500) default '',
    ValuerName varchar(50) default '',
    ValuerID int not null default 0,
    ByValuerID int not null default 0,
    JustSBCredit smallint not null default 0,
    JustValuerCredit smallint not null default 0,
    CreditScore int not null default 0,
    CreateTime timestamp not null default getdate(),
    Comment text,
    commentType varchar(20) default 'txt',
    commentTypeURL varchar(1000) default '',
    Explain text
);
CREATE INDEX IX_HLMall_Credit_ByValuer ON HLMall_Credit (ByValuerID);

-- Reviews of a product (State 1 shown, 0 hidden).
CREATE TABLE HLShop_Comment (
    Id serial primary key,
    UserName varchar(50) default '',
    ProductID int not null default 0,
    ShopID int not null default 0,
    DateTime timestamp not null default getdate(),
    Level int not null default 0,
    State int not null default 1,
    Content text
);

-- The parts sold with a main product as a bundle ("拼单"): yikouPrice is the bundle price of one
-- part, SecondaryCount how many go with the main product; PartKeys is the part as the publishing
-- pages list it: "ProductID,StandPrice,PartPrice,PUnit,Stocks,yikouPrice,SecondaryCount".
CREATE TABLE HL_GroupShopProduct (
    PartID serial primary key,
    UserID int not null default 0,
    MainProductID int not null default 0,
    SecondaryProductID int not null default 0,
    MainProName varchar(200) default '',
    SecondaryProName varchar(200) default '',
    yikouPrice numeric(18,2) not null default 0,
    SecondaryPrice numeric(18,2) not null default 0,
    PartKeys varchar(200) default '',
    SecondaryCount int not null default 1
);

-- A seller's freight templates; DeliverAraa is the XML of its ways of sending (see Shop_DeliverType).
CREATE TABLE HLShop_DeliverType (
    TypeID serial primary key,
    UserID int not null default 0,
    TypeName varchar(100) not null default '',
    Intro varchar(500) default '',
    DeliverAraa text default '',
    DefaultPrice numeric(18,2) not null default 0,
    Increment numeric(18,2) not null default 0,
    IsDisabled smallint not null default 0,
    InputTime timestamp not null default getdate(),
    -- the freight and way of charging the product import (Shop_GetProduct) reads
    Charge numeric(18,2) GENERATED ALWAYS AS (DefaultPrice) STORED,
    ChargeType int not null default 0
);

-- A seller's (UserID 0: the mall's) ways of payment: PayType 0 online, 1 balance, 2 offline.
CREATE TABLE HLShop_PayType (
    TypeID serial primary key,
    UserID int not null default 0,
    TypeName varchar(100) not null default '',
    PayType int not null default 0,
    OnlinePay varchar(50) default '',
    OutlinePay varchar(100) default '',
    Discount numeric(18,2) not null default 0,
    PayAccount varchar(200) default '',
    BussinessCount varchar(200) default '',
    BussinesMD5Key varchar(200) default '',
    payTypeFlag varchar(100) default '',
    MemberID int not null default 0,
    YunYingShangID varchar(100) default '',
    CompanyName varchar(200) default '',
    MailNotify smallint not null default 0,
    IsDefault smallint not null default 0,
    IsDisabled smallint not null default 0,
    Intro text default ''
);

-- The sending (or, with UserFieldName 'saler', the sending back) of an order's goods.
CREATE TABLE HLShop_DeliverItem (
    ItemID serial primary key,
    UserID int not null default 0,
    DeliverUserID int not null default 0,
    OrderID int not null default 0,
    DeliverType int not null default 0,
    DeliverTypeName varchar(100) default '',
    DeliverDate timestamp not null default getdate(),
    ExpressNumber varchar(100) default '',
    ExpressCompany varchar(100) default '',
    HandlerName varchar(50) default '',
    UpdatePerson varchar(50) default '',
    Remark varchar(500) default '',
    Receiver varchar(50) default '',
    Province varchar(50) default '',
    City varchar(50) default '',
    Area varchar(50) default '',
    Address varchar(255) default '',
    ZipCode varchar(20) default '',
    Mobile varchar(50) default '',
    Tel varchar(50) default '',
    Email varchar(200) default '',
    UserFieldName varchar(20) default '',
    Received smallint not null default 0,
    ReceiveDate timestamp
);
CREATE INDEX IX_HLShop_DeliverItem_Order ON HLShop_DeliverItem (OrderID);

-- How many buyers each tier of a group buy has (TeamNumN), and each member's booking.
CREATE TABLE HLShop_TeamRecords (
    RecordID serial primary key,
    ProductID int not null default 0,
    TeamNum1 int not null default 0,
    TeamNum2 int not null default 0,
    TeamNum3 int not null default 0,
    TeamNum4 int not null default 0,
    TeamNum5 int not null default 0
);
CREATE TABLE HLUser_RecordTeam (
    RecordID serial primary key,
    UserID int not null default 0,
    ProductID int not null default 0,
    TeamUserNum1 int not null default 0,
    TeamUserNum2 int not null default 0,
    TeamUserNum3 int not null default 0,
    TeamUserNum4 int not null default 0,
    TeamUserNum5 int not null default 0,
    TeamLeavel int not null default 0
);

-- The payments of orders (OrderAction): eBankID ShopBank (the member's balance), AliPay, OffLine;
-- MoneyTrue the money paid (less than 0: given back); Status pay, NotPaySaler (the mall still holds
-- it for the seller), return.
CREATE TABLE HLShop_PayInfo (
    PaymentID serial primary key,
    OrderFormNum varchar(50) not null default '',
    OrderFormID int not null default 0,
    UserID int not null default 0,
    UserName varchar(50) default '',
    SalerID int not null default 0,
    eBankID varchar(50) default '',
    MoneyPay numeric(18,2) not null default 0,
    MoneyTrue numeric(18,2) not null default 0,
    Fee numeric(18,2) not null default 0,
    Status varchar(20) default '',
    Remark varchar(500) default '',
    PayTime timestamp not null default getdate()
);
CREATE INDEX IX_HLShop_PayInfo_Num ON HLShop_PayInfo (OrderFormNum);

-- Coupons: a kind (worth CouponParvalue off an order of at least NeedsMoney, of one seller or,
-- SalerID 0, of any; GroupIDs "" or the member groups that may use it) and the ones members hold.
CREATE TABLE HLShop_Coupon (
    CouponID serial primary key,
    CouponName varchar(100) not null default '',
    CouponParvalue numeric(18,2) not null default 0,
    NeedsMoney numeric(18,2) not null default 0,
    SalerID int not null default 0,
    GroupIDs varchar(200) not null default '',
    BeginDate timestamp not null default getdate(),
    EndDate timestamp not null default getdate()
);
CREATE TABLE HLShop_CouponItem (
    CouponItemID serial primary key,
    CouponID int not null default 0,
    CouponNum varchar(50) not null default '',
    UserName varchar(50) not null default '',
    GetOrderID int not null default 0,
    UseOrderID int not null default 0,
    GetTime timestamp not null default getdate(),
    UseTime timestamp,
    MessageStatus smallint not null default 0,
    EmailStatus smallint not null default 0,
    MobileStatus smallint not null default 0
);

-- ---------------------------------------------------------------------------------------------
-- Prepaid point cards (CardState 0 unsold, 1 sold, 2 used, 3 expired) and hot search keywords
-- ---------------------------------------------------------------------------------------------
CREATE TABLE HL_Card (
    CardID serial primary key,
    CardNum varchar(50) not null,
    CardPassword varchar(50) not null default '',
    CardType int not null default 1,
    CardAgentName varchar(100) default '',
    CardValidNum int not null default 0,
    CardMoney numeric(18,2) not null default 0,
    CardValidUnit varchar(20) default '',
    CardEndDate timestamp,
    CardState int not null default 0,
    CreateTime timestamp not null default getdate(),
    SellTime timestamp
);
CREATE UNIQUE INDEX IX_HL_Card_CardNum ON HL_Card (CardNum);

CREATE TABLE HLShop_HotKey (
    ID serial primary key,
    KeyName varchar(100) not null default '',
    hits int not null default 0,
    search_url varchar(500) not null default ''
);

-- ---------------------------------------------------------------------------------------------
-- Trade records: members' money movements, orders' invoices, reviews after a trade
-- ---------------------------------------------------------------------------------------------
-- A member's money movement: cType 1 money in, 0 money out; uBalance the balance after it.
CREATE TABLE HL_AccountDetails (
    ID serial primary key,
    UserID int not null default 0,
    cMoney numeric(18,2) not null default 0,
    cType int not null default 0,
    uBalance numeric(18,2) not null default 0,
    CreateTime timestamp not null default getdate(),
    Remark varchar(500) default ''
);
CREATE INDEX IX_HL_AccountDetails_User ON HL_AccountDetails (UserID);

-- A buyer's (UserName) request for an invoice of an order, drawn by the seller (SalerID).
-- InvoiceType 0 local tax, 1 state tax, 2 VAT; InputTime asked, InvoiceDate drawn.
CREATE TABLE HLShop_InvoiceItem (
    ID serial primary key,
    OrderFormID int not null default 0,
    OrderFormNum varchar(50) default '',
    UserName varchar(50) default '',
    SalerID int not null default 0,
    InvoiceType int not null default 0,
    Invoicetitle varchar(200) default '',
    InvoiceContent varchar(500) default '',
    InvoiceMoney numeric(18,2) not null default 0,
    InvoiceNum varchar(100) default '',
    Inputer varchar(50) default '',
    InvoiceDrawer varchar(50) default '',
    InputTime timestamp not null default getdate(),
    InvoiceDate timestamp not null default getdate()
);
CREATE INDEX IX_HLShop_InvoiceItem_Order ON HLShop_InvoiceItem (OrderFormID);

-- A review after a trade, written by UserID/UserName of ReviewerID/ReviewerName (the one
-- reviewed): TransSize 0 the buyer reviews the seller, 1 the seller the buyer. ReviewStar 1 good,
-- 0 neutral, -1 bad; ReviewStatus 1 legal, 0 illegal.
CREATE TABLE HLShop_Review (
    ReviewsID serial primary key,
    ShopID int not null default 0,
    ProductID int not null default 0,
    UserID int not null default 0,
    OrderID int not null default 0,
    UserName varchar(50) default '',
    ReviewTitle varchar(100) default '',
    ReviewContent text default '',
    ReviewStar int not null default 0,
    ReviewDate timestamp not null default getdate(),
    TransSize int not null default 0,
    ReviewerID int not null default 0,
    ReviewerName varchar(50) default '',
    ReviewStatus int not null default 1,
    ReviewUpdateTimes int not null default 0
);

-- ---------------------------------------------------------------------------------------------
-- Selling: product attributes, buy requests and complaints
-- ---------------------------------------------------------------------------------------------
-- The attributes of each product type (Attributes_Type; a row with no name just holds the type).
-- Attributes_Methods 0 typed in, 1 chosen from Attributes_Value (one value a line), 2 several
-- lines of text; Attributes_Select 0 one value, 1 one of several, 2 several of several.
CREATE TABLE HLShop_ProductAttributes (
    Attributes_ID serial primary key,
    Attributes_Type varchar(100) not null default '',
    Attributes_Name varchar(100) not null default '',
    Attributes_Value text not null default '',
    Attributes_Methods varchar(10) not null default '0',
    Attributes_Select varchar(10) not null default '0'
);

-- What members ask to buy (求购): Status 1 waiting for review; valid ValidDate days from CreateDate.
CREATE TABLE HLShop_Request (
    RequestID serial primary key,
    RequesterID int not null default 0,
    RequestTitle varchar(200) not null default '',
    RequestCategoryID int not null default 0,
    Description text,
    UploadImageUrl varchar(500) default '',
    RequestPlace varchar(100) default '',
    Price numeric(18,2) not null default 0,
    ValidDate int not null default 0,
    Remark varchar(1000) default '',
    RequestNumber int not null default 0,
    Unit varchar(20) default '',
    Status int not null default 1,
    IsPick int not null default 0,
    RequestClick int not null default 0,
    CreateDate timestamp not null default getdate(),
    EndDate timestamp
);

-- Complaints (ComplainType 投诉) and reports (举报) of one member against another; Status 1 answered.
CREATE TABLE HLShop_Complain (
    ComplainID serial primary key,
    UserID int not null default 0,
    UserName varchar(50) default '',
    ComplainType varchar(20) not null default '',
    ComplainUserID int not null default 0,
    ComplainUserName varchar(50) default '',
    Reason text,
    Status smallint not null default 0,
    Result text,
    StartTime timestamp not null default getdate(),
    ResultTime timestamp
);

-- ---------------------------------------------------------------------------------------------
-- Visitors' messages to the mall (/Message.aspx, read on /SeltaRa/Mall_Message.aspx)
-- ---------------------------------------------------------------------------------------------
CREATE TABLE HLMall_Message (
    MessageID serial primary key,
    Title varchar(50) not null default '',
    ContactMen varchar(20) not null default '',
    Sex smallint not null default 0,
    CompanyName varchar(100) default '',
    Address varchar(100) default '',
    TelPhone varchar(50) default '',
    HomeTel varchar(50) default '',
    Facsimile varchar(50) default '',
    Website varchar(100) default '',
    Email varchar(100) default '',
    CreateTime timestamp not null default getdate(),
    Content varchar(500) default ''
);
