set search_path=dbo,public;

-- The rows a new site needs: settings, one administrator (admin / admin888, see db/admin.txt),
-- the groups, the dictionary the CRM pages list, and a little content for the home page.

INSERT INTO HL_Config (SiteName, SiteUrl, ShopRootUrl, InstallDir, SiteSpecialDir, TemplateDir, Index, otherTitle,
    MetaKeywords, MetaDescription, CloseMessage, WebLiveSet, CityArea, PromotionScope, SecurityKey, AdminSecurityKey,
    HLIntegration, EnableLoginCheckCode, TryLoginTimes, LoginInterval, LoginIPAccess, LoginIPBan, GuestBookShowIP,
    EnableReg, EnableRegCode, EnablePasswordCheck, EnableEmailOnce, RegIPOnce, RegNameMin, RegNameMax, RegNameSet,
    RegBanName, RegBanEmail, RegConfirm, RegQuestion, RegAnswer, RegAnswerCheck, RegPageSet, RegURLSet, RegURL,
    RegSendMsg, RegMsgContent, RegEmailContent, RegPresent1, RegPresent2, RegPresent3, RegPresent4,
    MailSmtpServer, MailServerFrom, MailServerUserName, MailServerPassWord, MailObject,
    MessageOfConfrimEmail, MessageOfConfrimPassword, MessageOfDeliver, MessageOfOrderConfirm, MessageOfPayMoney,
    MessageOfReceiveMoney, MessageOfRefund, MessageReturnGoods, AgreeReturnGoods,
    AlipayPartnerID, AlipayKey, AlipayEmail, PayWay, PayFee, OnlinePay, VoidPay, LeavePay,
    SaleDay, ShowAction, ShowPromote, ShowQQ, ShowScore, ShowTeam, ShowWW, Showstandprice,
    TeamSet, Team1Name, Team2Name, Team3Name, Team4Name, Team5Name,
    SamllPic_DefaultWidth, SamllPic_DefaultHieght, WatermarkText)
VALUES ('美乐商城', 'http://127.0.0.1:8080/', 'localhost', '/', 'Special/', '/Template/Default/', 'Index.html', '网上商城',
    '美乐商城,网上购物,开店,团购,拍卖', '美乐商城：在线购物、开店、团购、拍卖与会员服务的网上商城。',
    '网站正在维护，请稍后再来。', '0', '0', '10', 'melnenex-site-key', 'melnenex-admin-key',
    '0', '0', '5', '10', '', '', '0',
    '1', '0', '0', '1', '0', '3', '20', '0',
    'admin,administrator,system', '', '1', '', '', '0', '', '1', '',
    '0', '{$UserName$}，欢迎您注册成为{$SiteName$}的会员！', '<p>{$UserName$}，您好！欢迎您注册成为{$SiteName$}（{$SiteURL$}）的会员。</p><p>您的用户名：{$UserName$}<br />您的密码：{$Password$}<br />密码提示问题：{$Question$}<br />提示答案：{$Answer$}</p>', '0', '0', '0', '0',
    '127.0.0.1:2525', 'shop@localhost', '', '', '{$SiteName$}会员注册通知',
    '<p>{$UserName$}，您好！您在{$SiteName$}把电子邮件改为{$Email$}（{$InputTime$}）。</p><p>请打开以下链接确认：<a href="{$SiteURL$}Passport/ActiveAccount.aspx?CheckType=email&amp;UserName={$UserName$}&amp;CheckNum={$CheckNum$}">{$SiteURL$}Passport/ActiveAccount.aspx?CheckType=email&amp;UserName={$UserName$}&amp;CheckNum={$CheckNum$}</a></p>',
    '<p>{$UserName$}，您好！您在{$SiteName$}申请找回密码（{$InputTime$}）。</p><p>请打开以下链接设置新密码：<a href="{$SiteUrl$}Passport/forget_password.aspx?UserName={$UserName$}&amp;CheckNum={$CheckNum$}">{$SiteUrl$}Passport/forget_password.aspx?UserName={$UserName$}&amp;CheckNum={$CheckNum$}</a></p>', '您的订单{0}已发货。', '您的订单{0}已确认。', '您的订单{0}已付款。',
    '您的订单{0}的款项已收到。', '您的订单{0}已退款。', '您的订单{0}的退货已处理。', '收到商品七日内，商品完好可申请退货。',
    '2088000000000000', 'melnenexalipaykey000000000000000', 'pay@localhost', '1', '0', '1', '1', '1',
    '7|15|30|60', '1', '1', '1', '1', '1', '1', '1',
    '5', '两人团', '五人团', '十人团', '二十人团', '五十人团',
    '220', '220', '');

INSERT INTO HLShop_Config (PayWay, PayFee, OnlinePay, VoidPay, LeavePay, SaleDay, ShowAction, ShowPromote, ShowQQ,
    ShowScore, ShowTeam, ShowWW, ShowShop, Showstandprice, TeamSet, Team1Name, Team2Name, Team3Name, Team4Name,
    Team5Name, FahuoTiem)
VALUES ('1', '0', '1', '1', '1', '7|15|30|60', '1', '1', '1',
    '1', '1', '1', '1', '1', '5', '两人团', '五人团', '十人团', '二十人团',
    '五十人团', '7');

-- Administrators: group 1 the sub-site administrators (分站管理员, set by the city-area box), group 2
-- holding every right (Access 1), and the super administrator.
INSERT INTO HL_AdminGroup (GroupID, GroupName, Description, AdminPower, Access) VALUES
(1, '分站管理员', '城市分站的管理员', '', 0),
(2, '系统管理员', '拥有全部后台权限', '', 1);
SELECT setval(pg_get_serial_sequence('hl_admingroup', 'groupid'), 2);

INSERT INTO HL_Admin (AdminName, Password, GroupIDs, IsSuperAdmin, IsLocked, Remark)
VALUES ('admin', '7fef6171469e80d32c0559f88b377245', '2', 1, 0, '超级管理员');

-- Member groups; GroupPower is the comma list of power names the pages check.
INSERT INTO HL_Group (GroupID, GroupName, GroupIntro, GroupType, GroupPower, AllowUploadSize, maxpaytype, maxproduct, Locked, IsShow, OrderID) VALUES
(1, '普通会员', '注册后的默认会员组，可以购物和开店', 0, 'showbuy,showsaler,allowopenshop,allowsaleproduct,allowpublishmarketprice,allowIntegral,allowmedia,showgiftcard,showvipcard', 1024, 5, 100, 0, 1, 1),
(2, '商家会员', '商家会员，可以使用客户关系、库存、财务和促销管理', 1, 'showbuy,showsaler,allowopenshop,allowsaleproduct,allowpublishmarketprice,allowIntegral,allowmedia,useclientrelation,stockmanage,financemanage,promotionmanage,showgiftcard,showvipcard', 4096, 10, 1000, 0, 1, 2);

-- Announcements
INSERT INTO HL_Announce (AnnounceTitle, AnnounceContent, AnnounceOwner, AnnounceType, AnnounceImportant, AnnounceBegin, AnnounceEnd, AddTime) VALUES
('美乐商城正式上线', '<p>美乐商城今天正式上线，欢迎各位会员注册、开店和购物。</p>', 'admin', 0, 1, getdate() - interval '3 day', getdate() + interval '10 year', getdate() - interval '3 day'),
('新会员注册送积分', '<p>即日起新会员注册即可获得积分奖励，积分可在购物时抵扣现金。</p>', 'admin', 0, 0, getdate() - interval '2 day', getdate() + interval '10 year', getdate() - interval '2 day'),
('商家入驻指南', '<p>开店只需三步：注册会员、填写店铺资料、发布商品。</p>', 'admin', 0, 0, getdate() - interval '1 day', getdate() + interval '10 year', getdate() - interval '1 day');

-- Article channels: 19 商城资讯 and 20 行业动态 are the home page's two lists.
INSERT INTO HLShop_Module (id, Title, Description, IsActive, OrderID) VALUES
(19, '商城资讯', '商城的新闻与活动', 1, 1),
(20, '行业动态', '行业新闻与趋势', 1, 2);

INSERT INTO HLShop_IndexArticle (ChannelID, ClassID, ArticleType, ShortTitle, LongTitle, ArticleContent, Editor, Hits, Status, InputTime, UpdateTime) VALUES
(19, 0, 'Text', '商城春季促销活动开始', '美乐商城春季促销活动今日开始', '<p>春季促销活动期间，全场商品满百减十。</p>', 'admin', 0, 1, getdate() - interval '3 day', getdate() - interval '3 day'),
(19, 0, 'Text', '会员积分规则说明', '美乐商城会员积分规则说明', '<p>每消费一元可获得一个积分。</p>', 'admin', 0, 1, getdate() - interval '2 day', getdate() - interval '2 day'),
(19, 0, 'Text', '支付方式全面升级', '美乐商城支付方式全面升级', '<p>现已支持支付宝和财付通在线支付。</p>', 'admin', 0, 1, getdate() - interval '1 day', getdate() - interval '1 day'),
(20, 0, 'Text', '网上零售额稳步增长', '今年网上零售额稳步增长', '<p>网上零售继续保持稳步增长。</p>', 'admin', 0, 1, getdate() - interval '3 day', getdate() - interval '3 day'),
(20, 0, 'Text', '服装行业换季上新', '服装行业迎来换季上新高峰', '<p>各大品牌陆续发布新一季服装。</p>', 'admin', 0, 1, getdate() - interval '2 day', getdate() - interval '2 day'),
(20, 0, 'Text', '数码产品价格走势', '近期数码产品价格走势分析', '<p>手机与平板电脑价格总体平稳。</p>', 'admin', 0, 1, getdate() - interval '1 day', getdate() - interval '1 day');

-- Product classes: ParentPath is '0' followed by the ancestors' ids.
INSERT INTO HLShop_Class (ClassID, ClassName, ParentID, ParentPath, Depth, RootID, OrderByID, OrderID, Child, ShowOnTop, ItemListOrderType, Attributes_Type) VALUES
(1, '服装服饰', 0, '0',     0, 1, 1, 1, 2, 1, 2, '服装'),
(2, '女装',     1, '0,1',   1, 1, 1, 1, 1, 1, 2, '服装'),
(3, '男装',     1, '0,1',   1, 1, 2, 2, 0, 1, 2, '服装'),
(4, '连衣裙',   2, '0,1,2', 2, 1, 1, 1, 0, 1, 2, '服装'),
(5, '数码家电', 0, '0',     0, 5, 2, 2, 1, 1, 2, '数码'),
(6, '手机',     5, '0,5',   1, 5, 1, 1, 0, 1, 2, '数码');

-- Product specifications by class type (Attributes_Type).
INSERT INTO HLShop_spec (sp_id, sp_name, sp_sort) VALUES (1, '颜色', 1), (2, '尺码', 2);
INSERT INTO HLshop_spec_value (sp_id, sp_value_name, sp_value_sort) VALUES
(1, '红色', 1), (1, '黑色', 2), (1, '白色', 3), (2, 'S', 1), (2, 'M', 2), (2, 'L', 3), (2, 'XL', 4);
INSERT INTO HLShop_Type_Spec (Attributes_Type, sp_id) VALUES ('服装', 1), ('服装', 2), ('数码', 1);

-- The data dictionary: the choices of the CRM pages' lists. FieldValue is unique over the
-- whole dictionary, so each list has its own range of numbers; IsBusiness and the unsolved
-- Result keep the values the CRM pages write themselves (IsBusiness_0/1, Result_no). Table and column
-- names are in lower case, as the dictionary page lists them (PostgreSQL's names); the pages look them up in any case.
INSERT INTO HL_Dictionary (TableName, FieldName, Title, FieldText, FieldValue) VALUES
('hl_client', 'clienttype', '客户类别', '个人客户', '101'),
('hl_client', 'clienttype', '客户类别', '企业客户', '102'),
('hl_client', 'area', '区域', '华东', '111'),
('hl_client', 'area', '区域', '华南', '112'),
('hl_client', 'area', '区域', '华北', '113'),
('hl_client', 'area', '区域', '西部', '114'),
('hl_client', 'clientfield', '行业', '零售', '121'),
('hl_client', 'clientfield', '行业', '批发', '122'),
('hl_client', 'clientfield', '行业', '制造', '123'),
('hl_client', 'valuelevel', '价值评估', '高', '131'),
('hl_client', 'valuelevel', '价值评估', '中', '132'),
('hl_client', 'valuelevel', '价值评估', '低', '133'),
('hl_client', 'creditlevel', '信用等级', '良好', '141'),
('hl_client', 'creditlevel', '信用等级', '一般', '142'),
('hl_client', 'creditlevel', '信用等级', '较差', '143'),
('hl_client', 'importance', '重要程度', '重要', '151'),
('hl_client', 'importance', '重要程度', '普通', '152'),
('hl_client', 'connectionlevel', '关系等级', '密切', '161'),
('hl_client', 'connectionlevel', '关系等级', '一般关系', '162'),
('hl_client', 'connectionlevel', '关系等级', '较少联系', '163'),
('hl_client', 'groupid', '客户组', 'VIP客户', '171'),
('hl_client', 'groupid', '客户组', '普通客户', '172'),
('hl_client', 'sourcetype', '客户来源', '电话来访', '181'),
('hl_client', 'sourcetype', '客户来源', '网络', '182'),
('hl_client', 'sourcetype', '客户来源', '朋友介绍', '183'),
('hl_client', 'periodtype', '阶段', '潜在客户', '191'),
('hl_client', 'periodtype', '阶段', '意向客户', '192'),
('hl_client', 'periodtype', '阶段', '成交客户', '193'),
('hl_client', 'isbusiness', '是否成交', '已成交', 'IsBusiness_1'),
('hl_client', 'isbusiness', '是否成交', '未成交', 'IsBusiness_0'),
('hl_clientcontacter', 'sex', '性别', '男', '211'),
('hl_clientcontacter', 'sex', '性别', '女', '212'),
('hl_clientcontacter', 'marriage', '婚姻状况', '未婚', '221'),
('hl_clientcontacter', 'marriage', '婚姻状况', '已婚', '222'),
('hl_clientcontacter', 'usertype', '联系人类型', '决策人', '231'),
('hl_clientcontacter', 'usertype', '联系人类型', '联系人', '232'),
('hl_clientcontacter', 'income', '收入', '3000元以下', '241'),
('hl_clientcontacter', 'income', '收入', '3000-8000元', '242'),
('hl_clientcontacter', 'income', '收入', '8000元以上', '243'),
('hl_clientcontacter', 'education', '学历', '高中', '251'),
('hl_clientcontacter', 'education', '学历', '本科', '252'),
('hl_clientcontacter', 'education', '学历', '研究生', '253'),
('hl_clientcompany', 'statusinfield', '行业地位', '领先', '261'),
('hl_clientcompany', 'statusinfield', '行业地位', '中等', '262'),
('hl_clientcompany', 'companysize', '公司规模', '50人以下', '271'),
('hl_clientcompany', 'companysize', '公司规模', '50-500人', '272'),
('hl_clientcompany', 'companysize', '公司规模', '500人以上', '273'),
('hl_clientcompany', 'managementforms', '经营形式', '国有', '281'),
('hl_clientcompany', 'managementforms', '经营形式', '民营', '282'),
('hl_clientcompany', 'managementforms', '经营形式', '外资', '283'),
('hl_clientserviceitem', 'servicetype', '服务类型', '咨询', '291'),
('hl_clientserviceitem', 'servicetype', '服务类型', '投诉', '292'),
('hl_clientserviceitem', 'servicetype', '服务类型', '售后', '293'),
('hl_clientserviceitem', 'servicemode', '服务方式', '电话服务', '301'),
('hl_clientserviceitem', 'servicemode', '服务方式', '上门服务', '302'),
('hl_clientserviceitem', 'servicemode', '服务方式', '在线服务', '303'),
('hl_clientserviceitem', 'taketime', '花费时间', '半小时以内', '311'),
('hl_clientserviceitem', 'taketime', '花费时间', '一小时', '312'),
('hl_clientserviceitem', 'taketime', '花费时间', '半天', '313'),
('hl_clientserviceitem', 'result', '服务结果', '已解决', '321'),
('hl_clientserviceitem', 'result', '服务结果', '未解决', 'Result_no'),
('hl_clientannal', 'relationtype', '联系方式', '电话联系', '331'),
('hl_clientannal', 'relationtype', '联系方式', '上门拜访', '332'),
('hl_clientannal', 'relationtype', '联系方式', '邮件联系', '333');
-- Ads: one banner zone (script AD/Zone_Banner.js) with an approved picture ad
INSERT INTO HL_ADZone (ZoneID, ZoneName, ZoneJsName, ZoneType, ZoneWidth, ZoneHeight, ZoneIntro, Active) VALUES
(1, '首页横幅', 'Zone_Banner.js', 1, 760, 90, '首页顶部的横幅广告', 1);
INSERT INTO HL_AD (ADID, ZoneID, ADType, ADName, ImgUrl, ImgWidth, ImgHeight, LinkUrl, LinkTarget, LinkAlt, Priority, EndTime, Passed) VALUES
(1, '1', 1, '美乐商城开业', '/AD/Images/banner.gif', 760, 90, '/index.aspx', 1, '美乐商城开业大酬宾', 1, getdate() + interval '10 year', 1);

-- Regional ads
INSERT INTO CM_Advertisement (AdName, AdLocation, Province, City, Area, BeginTime, EndTime, LinkUrl, LinkTip, ImgPath, AdIntro, Enabled) VALUES
('北京地区推荐', '首页横幅', '北京市', '', '', getdate(), getdate() + interval '1 year', '/index.aspx', '示例商家', '/AD/Images/banner.gif', '北京地区的推荐商家', 1);

-- Provinces, cities and areas
INSERT INTO HLShop_CityArea (Province, City, Area, Flag) VALUES
('北京市', '北京市', '', 1), ('北京市', '北京市', '东城区', 1), ('北京市', '北京市', '西城区', 1), ('北京市', '北京市', '朝阳区', 1),
('上海市', '上海市', '', 1), ('上海市', '上海市', '黄浦区', 1), ('上海市', '上海市', '浦东新区', 1),
('广东省', '广州市', '', 1), ('广东省', '广州市', '天河区', 1), ('广东省', '广州市', '越秀区', 1),
('广东省', '深圳市', '', 1), ('广东省', '深圳市', '南山区', 1), ('广东省', '深圳市', '福田区', 1),
('浙江省', '杭州市', '', 1), ('浙江省', '杭州市', '西湖区', 1), ('浙江省', '杭州市', '上城区', 1), ('浙江省', '宁波市', '', 0),
('北京市', '北京市', '海淀区', 1), ('江苏省', '南京市', '', 1), ('江苏省', '南京市', '玄武区', 1), ('江苏省', '苏州市', '', 0);

-- The template project in use and its special skin
-- (a project's name is also its template folder: Template/<name>/<name>.config holds its settings)
INSERT INTO HL_TemplateProject (TemplateProjectName, Intro, Content, SkinDir, IsDefault) VALUES ('Default', '默认方案',
    '<TemplateDir>/Template/Default/</TemplateDir><Intro>默认方案</Intro><SkinDir>Default</SkinDir><TemplateSetList><UserReg>UserReg.html</UserReg><Login>Login.html</Login><Password>Password.html</Password><Passport>Passport.html</Passport><ShowProduct>ShowProduct.html</ShowProduct><Sell>Sell.html</Sell><ProductCompare>ProductCompare.html</ProductCompare><Browseoffer>Browseoffer.html</Browseoffer><PublishPreview>PublishPreview.html</PublishPreview><EditProduct>EditProduct.html</EditProduct><SaleProduct>SaleProduct.html</SaleProduct><ClassChoose>ClassChoose.html</ClassChoose><RequestProduct>RequestProduct.html</RequestProduct><CategoryList>CategoryList.html</CategoryList><ProductList>ProductList.html</ProductList><ShopList>ShopList.html</ShopList><ShopIndex>ShopIndex.html</ShopIndex><ShopBuy>ShopBuy.html</ShopBuy><Index>Index.html</Index><SpecialDefault>SpecialDefault.html</SpecialDefault><SearchProduct>SearchProduct.html</SearchProduct><SearchShop>SearchShop.html</SearchShop><Article>Article.html</Article><ArticleList>ArticleList.html</ArticleList><Announce>Announce.html</Announce><ShopReview>ShopReview.html</ShopReview><ShopIntro>ShopIntro.html</ShopIntro><SeniorShopIndex>SeniorShopIndex.html</SeniorShopIndex><CommonShopIndex>CommonShopIndex.html</CommonShopIndex><ShopAllMessage>ShopAllMessage.html</ShopAllMessage><MemberIndex>MemberIndex.html</MemberIndex><IdentifySuccess>IdentifySuccess.html</IdentifySuccess><IdentifyCompany>IdentifyCompany.html</IdentifyCompany><IdentifyUser>IdentifyUser.html</IdentifyUser><IdentifyAgree>IdentifyAgree.html</IdentifyAgree><IdentifyChoose>IdentifyChoose.html</IdentifyChoose><IdentifyAlert>IdentifyAlert.html</IdentifyAlert><ShopingCar>ShopingCar.html</ShopingCar><AdminError>AdminError.html</AdminError><AdminSuccess>AdminSuccess.html</AdminSuccess><ShopError>ShopError.html</ShopError><ShopSuccess>ShopSuccess.html</ShopSuccess><MemberError>MemberError.html</MemberError><MemberSuccess>MemberSuccess.html</MemberSuccess></TemplateSetList>',
    'Default', 1);
INSERT INTO HL_Skin (SkinName, SkinType, ProjectName, SkinPath, IsDefault) VALUES
('专题默认风格', 'Special', 'Default', '/Special/default.css', 1),
('店铺默认风格', 'Shop', 'Default', '/Shop/default.css', 1),
('会员中心默认风格', 'Member', 'Default', '/Member/default.css', 1);
UPDATE HL_Config SET WebMaster='站长', WebMasterEmail='webmaster@localhost',
    CopyRight='版权所有 &copy; 美乐商城';

-- Specials
INSERT INTO HL_Special (SpecialName, SpecialDir, Readme, Tips, SkinID, OpenType, MaxPerPage, IsElite, IsVisible) VALUES
('春季促销专题', 'spring', '<p>春季促销活动的文章汇总。</p>', '春季促销', -1, 0, 20, 1, 1);


-- Gift-card holidays with their card designs and face values; VIP-card categories and the cards on sale.
INSERT INTO TORTAZO_UserGiftCardFestival (FestivalName, FestivalType, FestivalBegin, FestivalEnd) VALUES
('春节', 1, make_date(extract(year FROM getdate())::int, 1, 20), make_date(extract(year FROM getdate())::int, 2, 20)),
('生日', 0, NULL, NULL);
INSERT INTO TORTAZO_UserGiftCardCategory (FestivalName, Title, Picture) VALUES
('春节', '新春快乐', ''),
('春节', '恭喜发财', ''),
('生日', '生日快乐', '');
INSERT INTO TORTAZO_UserGiftCardFaceValue (FestivalName, FaceValue, DiscountRate) VALUES
('春节', 100, 5), ('春节', 200, 8), ('生日', 50, 0), ('生日', 100, 3);
INSERT INTO TORTAZO_UserCardCategory (CardCategory, CardCategoryName) VALUES
('silver', '银卡'), ('gold', '金卡');
INSERT INTO TORTAZO_UserCardStore (CardCategory, FaceValue, DiscountRate) VALUES
('silver', 100, 5), ('gold', 500, 10);

-- Stock and accounts (JXC): the kinds of loss and overflow, and the chart of accounts. A top subject's
-- number is its root id, its depth and "01"; a child's is its parent's and a two-digit suffix from 10 on.
-- The sales vouchers book on 应收账款, 商品销售收入, 运输费, 发票费 and 手续费 by name.
INSERT INTO HLJXC_StockType (StockTypeName, StockTypeStatue) VALUES
('报损出库', 'out'), ('盘亏出库', 'out'), ('报溢入库', 'in'), ('盘盈入库', 'in');
INSERT INTO HLJXC_AccountSubject (AccountSParentID, AccountSRootID, AccountSDepth, AccountSNumber, AccountSName, AccountSSpell, AccountSLend, AccountSAuxiliaryCheck) VALUES
(0, 1, 0, '1001', '资产', 'zc', '借', '无'),
(0, 2, 0, '2001', '负债', 'fz', '贷', '无'),
(0, 3, 0, '3001', '损益', 'sy', '贷', '无');
INSERT INTO HLJXC_AccountSubject (AccountSParentID, AccountSRootID, AccountSDepth, AccountSNumber, AccountSName, AccountSSpell, AccountSLend, AccountSAuxiliaryCheck)
SELECT p.AccountSubjectID, p.AccountSRootID, 1, p.AccountSNumber || c.suffix, c.name, c.spell, c.lend, c.aux
FROM (VALUES ('1001', '10', '应收账款', 'yszk', '借', '客户'), ('1001', '11', '库存商品', 'kcsp', '借', '无'),
             ('2001', '10', '应付账款', 'yfzk', '贷', '供应商'),
             ('3001', '10', '商品销售收入', 'spxssr', '贷', '无'), ('3001', '11', '运输费', 'ysf', '贷', '无'),
             ('3001', '12', '发票费', 'fpf', '贷', '无'), ('3001', '13', '手续费', 'sxf', '贷', '无')) AS c(parent, suffix, name, spell, lend, aux)
JOIN HLJXC_AccountSubject p ON p.AccountSNumber = c.parent
ORDER BY c.parent, c.suffix;

-- The serials continue after the ids given above.
DO $$
BEGIN
  PERFORM setval(pg_get_serial_sequence('hl_group', 'groupid'), (SELECT max(GroupID) FROM HL_Group));
  PERFORM setval(pg_get_serial_sequence('hlshop_module', 'id'), (SELECT max(id) FROM HLShop_Module));
  PERFORM setval(pg_get_serial_sequence('hlshop_class', 'classid'), (SELECT max(ClassID) FROM HLShop_Class));
  PERFORM setval(pg_get_serial_sequence('hlshop_spec', 'sp_id'), 2);
  PERFORM setval(pg_get_serial_sequence('hl_adzone', 'zoneid'), (SELECT max(ZoneID) FROM HL_ADZone));
  PERFORM setval(pg_get_serial_sequence('hl_ad', 'adid'), (SELECT max(ADID) FROM HL_AD));
END $$;

-- The site header: navigation links and the hot cities.
INSERT INTO HL_Navegate (title, position, link, order_number, remark) VALUES
('首页', 'top', '/index.aspx', 1, ''),
('商品', 'top', '/ProductList.aspx', 2, ''),
('店铺', 'top', '/Search_Shop.aspx', 3, ''),
('团购', 'top', '/Tuan/Index.aspx', 4, ''),
('积分换购', 'top', '/ProductList.aspx?showProType=5', 5, '');
INSERT INTO CM_Domain (DomainName, City, SortNumber, Disable) VALUES
('beijing', '北京', 2, 1),
('shanghai', '上海', 1, 1);

-- Witkey task types: the top ones (TypeFId 0) and those under them.
INSERT INTO HLShop_WitkeyType (TypeID, TypeName, TypeFId, OrderID) VALUES
(1, '设计', 0, 1), (2, '文案', 0, 2), (3, '程序开发', 0, 3),
(4, '标志设计', 1, 1), (5, '网页设计', 1, 2),
(6, '起名', 2, 1), (7, '广告语', 2, 2),
(8, '网站开发', 3, 1), (9, '软件开发', 3, 2);
SELECT setval(pg_get_serial_sequence('hlshop_witkeytype', 'typeid'), (SELECT max(TypeID) FROM HLShop_WitkeyType));
-- Shop groups (their closing dates are in web/App_Data/CloseDate.xml) and hot search keywords.
INSERT INTO HL_ShopGroup (GroupName, GroupIntro, Power, IsUseSecUrl) VALUES
('普通店铺', '新开店铺的默认分组', 'changeskin,showShopInfo', 0),
('认证店铺', '修改资料需重新审核', 'needcheck,changeskin,showShopInfo', 1);
INSERT INTO HLShop_HotKey (KeyName, hits, search_url) VALUES
('手机', 120, '/Shop/Search/Search_Product.aspx?title=%e6%89%8b%e6%9c%ba'),
('连衣裙', 80, '/Shop/Search/Search_Product.aspx?title=%e8%bf%9e%e8%a1%a3%e8%a3%99');

-- The mall's online payment gateway (the member's top-up, AddAccount.aspx, pays through ID 1).
INSERT INTO HL_OnlinePaySeting (ID, PayTitle, SysStr, PartnerID, PayKey, SellerEmail, IsActive, UserID, OrderID) VALUES
(1, '支付宝', 'alipay', '2088000000000000', 'melnenexalipaykey000000000000000', 'pay@localhost', 1, 0, 1);
SELECT setval(pg_get_serial_sequence('hl_onlinepayseting', 'id'), (SELECT max(ID) FROM HL_OnlinePaySeting));
