/*
 * Lets a logged-in seller with an open shop publish a new product listing. Page_PreInit checks the
 * login, binds the page template and fills the bundle-candidate list from the user-ID cookie. On
 * first load, Page_Load checks the shop, fills the type, delivery and payment lists, and hooks
 * each picture input to a hidden upload button. Each upload button stores one picture path in a
 * hidden field and in view state, and Button_Submit_Click later reads those paths back. The
 * attribute-type handler builds raw form fields and keeps their row count in view state under
 * "HtmlTable"; submit then reads those fields from Request.Form by name. On submit, CheckInput
 * validates by product type, prices and dates are chosen by type, and the product, its bundle
 * parts and its five picture paths are written.
 */
using System;
using System.Data;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class Web_SaleProduct : MelneNex.Web.Shop.Shop
{
    /// <summary>
    /// Filled by CheckInput only for product type "3", and only when all five team names are
    /// non-blank, as the names joined by commas. Button_Submit_Click passes it to AddProduct after
    /// CheckInput has run, so the call order matters; in every other case it stays empty.
    /// </summary>
    string Cs_TeamName = string.Empty;
    string Cs_Title = string.Empty;
    string Cs_Content = string.Empty;
    bool Needinvoid=false;
    /// <summary>
    /// Runs before Page_Load on every request, postbacks included, so the bundle list is rebound
    /// each time the user-ID cookie holds a value.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        // A user who is not logged in gets a message whose link goes to the login page, with
        // ComeUrl pointing back to this page under InstallDir.
        if (!user.CheckUserLogin())
        {
            WriteErrMsg("",
                 MelneNex.Common.Language.GetMemberMsg("Common/NotLogin"),
                                       "Passport/Login.aspx?ComeUrl=" + InstallDir + "SaleProduct.aspx");
        }
        // An exception from template binding is caught, and only its message is shown through
        // WriteTemErrMsg.
        try
        {
        MelneNex.Web.Template.BindTemplateToPage(this.Page, "SaleProduct");
        }
        catch (Exception ex)
        {
            WriteTemErrMsg(ex.Message.ToString());
        }
        // Reads the user-ID cookie twice. A null or empty value skips the bundle list; any other
        // value must parse as an integer, or int.Parse throws.
        if (MelneNex.Common.Fetch.GetCookies("Melnenex_UserID") != null && MelneNex.Common.Fetch.GetCookies("Melnenex_UserID") != "")
        {
            ShowZHProduct(int.Parse(MelneNex.Common.Fetch.GetCookies("Melnenex_UserID")));
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on every request, before the first-load-only block.
        ShowCityArea();
        if (!IsPostBack)
        {
            // Unlike Page_PreInit, this parse has no empty check, so the cookie must hold an
            // integer whenever the page is first loaded.
            int userid=int.Parse(MelneNex.Common.Fetch.GetCookies("Melnenex_UserID"));
            // A user without an open shop gets a message that links to the shop-opening page.
            if (!OpenShop(userid))
            {
                WriteErrMsg("", MelneNex.Common.Language.Get("Member/Common/NoShop"), "/Member/Shop_OpenShop.aspx");
            }

            // Order on first load: types, quota and options first, then delivery types, then pay
            // types. The last two call the data layer with the shared connection.
            Initpage();
            BindDeliverType();
            BindPayType();
          

            // Zero dynamic attribute rows until DropDownList_Attributes_SelectedIndexChanged sets
            // a real count. The submit loop reads this value back, so it must exist before any
            // postback.
            this.ViewState["HtmlTable"] = 0;
            // Addright_Click parses these two boxes as decimal and int, so they start as "0"
            // rather than empty.
            priceBox.Text = "0";
            CountBox.Text = "0";

            // Each picture input posts back through its own upload button when a file is chosen.
            // The script gets ClientID because that is the id the button renders with in the
            // browser.
            FileUpload1.Attributes.Add("onchange",
                "SubmitPicFile('" + btnUploadPic1.ClientID + "');");
            FileUpload2.Attributes.Add("onchange",
              "SubmitPicFile('" + btnUploadPic2.ClientID + "');");
            FileUpload3.Attributes.Add("onchange",
               "SubmitPicFile('" + btnUploadPic3.ClientID + "');");
            FileUpload4.Attributes.Add("onchange",
                "SubmitPicFile('" + btnUploadPic4.ClientID + "');");
            FileUpload5.Attributes.Add("onchange",
                "SubmitPicFile('" + btnUploadPic5.ClientID + "');");

            // Every preview slot shows the same placeholder image until a picture is uploaded into
            // it.
            string showdefault = "<img src='UpLoadFile/ShopPic/default_goods_image.gif' width='100px' height='100px' border=0>";

            previewImage.InnerHtml = showdefault;
            showviewImage2.InnerHtml = showdefault;
            showviewImage3.InnerHtml = showdefault;
            showviewImage4.InnerHtml = showdefault;
            showviewImage5.InnerHtml = showdefault;
        }

        // Attached on every request, postbacks included. The yyyy/MM/dd text is later joined with
        // an hour and a minute and parsed by Convert.ToDateTime on submit.
        PublishStartDay.Attributes.Add("onclick", "SelectDate(" + PublishStartDay.UniqueID + ",'yyyy/MM/dd');");
        BeginTimeDay.Attributes.Add("onclick", "SelectDate(" + BeginTimeDay.UniqueID + ",'yyyy/MM/dd');");
        EndTimeDay.Attributes.Add("onclick", "SelectDate(" + EndTimeDay.UniqueID + ",'yyyy/MM/dd');");

    }
    /// <summary>
    /// True when JustOpenShop reports that the user has an open shop; Page_Load shows an error when
    /// it returns false.
    /// </summary>
    public bool OpenShop(int UserID)
    {
        MelneNex.Web.Shop_Product ways = new MelneNex.Web.Shop_Product();
        return ways.JustOpenShop(UserID);
    }
    /// <summary>
    /// Runs only on first load. It fills the attribute-type list, enforces the group's product
    /// quota, hides options the group may not use, prunes disabled product types, and loads team
    /// names, team count, default region and validity days from shopconfig.
    /// </summary>
    protected void Initpage()
    {
        MelneNex.Web.Shop_ProductAttributes attr = new MelneNex.Web.Shop_ProductAttributes();
        DropDownList_Attributes.DataSource = attr.GetAllAttributesType();
        DropDownList_Attributes.DataBind();
        // A blank first entry lets DropDownList_Attributes_SelectedIndexChanged see "" and clear
        // the dynamic form.
        DropDownList_Attributes.Items.Insert(0, new ListItem("－请选择商品类型－", ""));

        // With the allowsaleproduct power, a positive maxproduct is a cap on listed products. For
        // example, maxproduct 10 with 10 products already counted shows the SlalerProdNumErr
        // message; 0 means no cap is checked.
        if (user.CheckGroupPower("allowsaleproduct"))
        {
            int maxproduct = MelneNex.Common.Text.ToInt32(user.GetGroupPower("maxproduct"));
            if (maxproduct > 0)
            {
                MelneNex.Web.Shop_Product objsaler = new MelneNex.Web.Shop_Product(conn);
                if (maxproduct <= objsaler.CountUserProductNum(user.UserID))
                    WriteErrMsg("", MelneNex.Common.Language.Get("Shop/Product/SlalerProdNumErr", maxproduct.ToString()), "");
            }
        }
        else
        {
            // Without that power, a user whose ShopID is zero or below gets the not-allowed
            // message.
            if (user.ShopID <= 0)
                WriteErrMsg("", MelneNex.Common.Language.Get("Shop/Product/NotAllowSale"), "");
        }
        if (!user.CheckGroupPower("allowpublishmarketprice"))
        {
            ShowMarketPrice.Visible = false;
        }
        if (!user.CheckGroupPower("allowmedia"))
        {
            upload_video_tr.Style["display"] = "none";
        }
        if (!user.CheckGroupPower("allowIntegral"))
        {
            ShowIntegral.Visible = false;
        }
        // Removes product-type options that shopconfig turns off: value "1" unless Showstandprice
        // is "1", "2" unless ShowAction is, "3" unless ShowTeam is, and "4" unless ShowPromote is.
        if(shopconfig["Showstandprice"].ToString()!= "1")
        {
            for (int i=0;i < RadioButtonList_ProductType.Items.Count;i++)
            {
                if(RadioButtonList_ProductType.Items[i].Value=="1")
                    RadioButtonList_ProductType.Items.Remove(RadioButtonList_ProductType.Items[i]);
            }
        }
        if (shopconfig["ShowAction"].ToString() != "1")
        {
            for (int i = 0; i < RadioButtonList_ProductType.Items.Count; i++)
            {
                if (RadioButtonList_ProductType.Items[i].Value == "2")
                    RadioButtonList_ProductType.Items.Remove(RadioButtonList_ProductType.Items[i]);
            }
        }
        if (shopconfig["ShowTeam"].ToString() != "1")
        {
            for (int i = 0; i < RadioButtonList_ProductType.Items.Count; i++)
            {
                if (RadioButtonList_ProductType.Items[i].Value == "3")
                    RadioButtonList_ProductType.Items.Remove(RadioButtonList_ProductType.Items[i]);
            }
        }
        if (shopconfig["ShowPromote"].ToString() != "1")
        {
            for (int i = 0; i < RadioButtonList_ProductType.Items.Count; i++)
            {
                if (RadioButtonList_ProductType.Items[i].Value == "4")
                    RadioButtonList_ProductType.Items.Remove(RadioButtonList_ProductType.Items[i]);
            }
        }
        // The five team-name boxes start from shopconfig. For type "3", CheckInput requires all
        // five to be non-blank.
        TeamName1.Text = shopconfig["Team1Name"].ToString();
        TeamName2.Text = shopconfig["Team2Name"].ToString();
        TeamName3.Text = shopconfig["Team3Name"].ToString();
        TeamName4.Text = shopconfig["Team4Name"].ToString();
        TeamName5.Text = shopconfig["Team5Name"].ToString();
        // DropTeamNum gets the choices 1 through TeamSet; for example, TeamSet 3 gives "1", "2"
        // and "3". Zero or less leaves the list empty.
        int TeamSet = Convert.ToInt32(shopconfig["TeamSet"]);
        for (int i = 1; i <= TeamSet; i++)
        {
            ListItem temp = new ListItem(i.ToString(), i.ToString());
            DropTeamNum.Items.Add(temp);
        }
        // The region picker defaults to the province and city in the user's profile.
        ProvinceCity.SelectedProvince = user.UserInforRes["Province"].ToString();
        ProvinceCity.SelectedCity = user.UserInforRes["City"].ToString();
        string []salesDay=new string []{};
        // SaleDay is a '|'-separated list of day counts; for example, "7|15|30" adds three
        // choices. Submit parses the selected value as a double and as an int, so each entry must
        // be a whole number. An empty SaleDay leaves the list empty.
        string daytemp= shopconfig["SaleDay"].ToString();
        if (daytemp != "")
        {
          salesDay=  daytemp.Split('|');
          for (int i = 0; i < salesDay.Length; i++)
          {
              ValidDay.Items.Add(salesDay[i]);
          }
        }
    }
    /// <summary>
    /// Loads the user's delivery types, with -1 and 0 as the type and status arguments, and
    /// pre-selects all of them. When none exist, a notice is shown instead of the list.
    /// </summary>
    protected void BindDeliverType()
    {

        MelneNex.Web.Shop_DeliverType ways = new MelneNex.Web.Shop_DeliverType(conn);
        DataTable dt = ways.GetDeliverTypeByUserIDTypeIDStatus(user.UserID, -1, 0);

        if (dt.Rows.Count > 0)
        {
            CheckBoxList_DeliverType.DataSource = dt;
            CheckBoxList_DeliverType.DataTextField = "typename";
            CheckBoxList_DeliverType.DataValueField = "typeid";
            CheckBoxList_DeliverType.DataBind();

            foreach (ListItem item in CheckBoxList_DeliverType.Items)
            {
                item.Selected = true;
            }
        }
        else
        {
            deliverText.Text = MelneNex.Common.Language.Get("Shop/Product/NoDeliverType");

        }
    }

    /// <summary>
    /// Binds the user's enabled pay types and, only when at least one exists, inserts a fixed
    /// account-payment entry at index 0 with value "0", selected by default. Submit joins the
    /// selected values with '|'.
    /// </summary>
    protected void BindPayType()
    {
        MelneNex.Web.Shop_PayType ways = new MelneNex.Web.Shop_PayType(conn);
        DataTable dt = ways.GetUnDisabledPayTypeByUserID(user.UserID);
        if (dt.Rows.Count > 0)
        {
            CheckBoxList_OnlinePayType.DataSource = dt;
            CheckBoxList_OnlinePayType.DataTextField = "typename";
            CheckBoxList_OnlinePayType.DataValueField = "typeid";
            CheckBoxList_OnlinePayType.DataBind();
            CheckBoxList_OnlinePayType.Items.Insert(0, "商城帐户支付");
            CheckBoxList_OnlinePayType.Items[0].Value = "0";
            CheckBoxList_OnlinePayType.Items[0].Selected = true;
        }
        else
        {
            paytypeText.Text = MelneNex.Common.Language.Get("Shop/Product/没有设置支付方式");
        }
    }

    /// <summary>
    /// Flattens colour, size and dynamic-attribute input first, then runs CheckInput. Only when
    /// CheckInput passes does it upload files, derive prices and dates by type, add the product,
    /// raise the class count, add bundle parts, store the five picture paths and show the success
    /// message.
    /// </summary>
    protected void Button_Submit_Click(object sender, EventArgs e)
    {
        string colorsum = "";
        // Colours are collected only when RadioButtonList_Color is "1". For example, two checked
        // values a and b build "a|b|", and the trailing '|' is then cut to give "a|b".
        if (RadioButtonList_Color.SelectedValue == "1")
        {
            string strc = "";
            // 加载选择的颜色
            for (int i = 0; i < CheckBoxList_Color.Items.Count; i++)
            {
                if (CheckBoxList_Color.Items[i].Selected == true)
                {
                    strc = strc + CheckBoxList_Color.Items[i].Value + "|";
                }
            }
            // 除去最后一个字符，得到用|分隔的选项
            if (strc != "")
            {
                colorsum = strc.Substring(0, strc.Length - 1);
            }
        }
        string sizesum = "";
        if (RadioButtonList_Size.SelectedValue == "1")
        {
            // The last character of the client-built size string is dropped as a trailing
            // separator; when "1" is chosen and the field is empty, sizesum stays "".
            if (Text_SizeSum.Value != "")
                sizesum = Text_SizeSum.Value.Substring(0, Text_SizeSum.Value.Length - 1);
        }
        // 加载动态的表单属性
        int n = int.Parse(this.ViewState["HtmlTable"].ToString());
        // For each index below the stored row count, the first posted field found among TextBox_i,
        // DropDownList_i and CheckBoxList_i supplies the value, labelled by HiddenField_i in
        // <strong>. For example, label "X：" with text "y" adds "<strong>X：</strong>y|". Empty text
        // or list values are skipped, and the trailing '|' is kept.
        string paramsName = "";
        for (int i = 0; i < n; i++)
        {
            if (Request.Form["TextBox_" + i] != null)
            {
                if (Request.Form["TextBox_" + i].ToString() != "")
                {
                    paramsName = paramsName + "<strong>" + Request.Form["HiddenField_" + i].ToString() + "</strong>" + Request.Form["TextBox_" + i].ToString() + "|";
                }
            }
            else if (Request.Form["DropDownList_" + i] != null)
            {
                if (Request.Form["DropDownList_" + i].ToString() != "")
                {
                    paramsName = paramsName + "<strong>" + Request.Form["HiddenField_" + i].ToString() + "</strong>" + Request.Form["DropDownList_" + i].ToString() + "|";
                }
            }
            else if (Request.Form["CheckBoxList_" + i] != null)
            {
                // The browser posts same-named checkbox values joined by commas, so "a,b" is
                // stored as "a / b".
                string strsv = Request.Form["CheckBoxList_" + i].Replace(",", " / ");
                paramsName = paramsName + "<strong>" + Request.Form["HiddenField_" + i].ToString() + "</strong>" + strsv + "|";
            }
        }
        // Stays 0 and goes to AddProduct as the weight.
        decimal weights = 0;
        // 检查输入
        if (CheckInput())
        {
            // A file in FileUpload1 is uploaded again here. With no file, the path typed in
            // ImgPath is used instead.
            string imgpaths = string.Empty;
            imgpaths = UploadPicMakeSamllPic();
            if (imgpaths == string.Empty)
            {
                imgpaths = ImgPath.Text;
            }

            // "url" uses the typed link. "file" uploads and falls back to the typed link when no
            // file was chosen. Any other choice leaves the path empty.
            string videoPath = string.Empty;
            if (proudct_video_type.SelectedValue == "url")
                videoPath = Product_VideoUrl.Text;
            else if (proudct_video_type.SelectedValue == "file")
            {
                videoPath = UploadVideo();
                if (videoPath == string.Empty)
                    videoPath = Product_VideoUrl.Text;
            }
            MelneNex.Web.Shop_Product productBll = new MelneNex.Web.Shop_Product(conn);
            DateTime datetimePublis = System.DateTime.Now;

            // Choice "2" schedules publication: the picked day plus the hour and minute lists, for
            // example day + " 9:30:00". Other choices keep the current time.
            if (ProductPublishTime.SelectedValue == "2")
            {
                datetimePublis = System.Convert.ToDateTime(this.PublishStartDay.Value + " " + this.PublishStartHour.SelectedValue + ":" + this.PublishStartMin.SelectedValue + ":00");
            }
            // The end time is the publish time plus the selected number of days, so ValidDay must
            // hold a number here.
            DateTime datetimeEnds = datetimePublis.AddDays(double.Parse(ValidDay.SelectedValue));
              bool Publish = true;
              // Choice "0" saves the product without publishing it, which also skips the class
              // count increase below.
              if (ProductPublishTime.SelectedValue == "0") Publish = false;
              // Price by type: "1" uses the stand price for both priceinfo and Customprice. "2"
              // uses the auction start price. "3" uses the original price, while auctionprice
              // takes the chosen tier's price. "4" uses the promote price for all three. In every
              // type except "3", auctionprice stays equal to the stand price.
              decimal priceinfo = MelneNex.Common.Text.ToDecimal(StandPrice.Text);
              decimal promoteprice = MelneNex.Common.Text.ToDecimal(PromotePrice.Text);
            decimal Customprice=priceinfo; //自定义支付的价格
            decimal auctionprice = priceinfo;
            if (RadioButtonList_ProductType.SelectedValue == "1")
                priceinfo = MelneNex.Common.Text.ToDecimal(StandPrice.Text);
            else if (RadioButtonList_ProductType.SelectedValue == "2")
            {
                priceinfo = Customprice = MelneNex.Common.Text.ToDecimal(AuctionPrice.Text);
                              
            }
            else if (RadioButtonList_ProductType.SelectedValue == "3")
            {
                // DropTeamNum picks which tier price is used for the deposit check below; a value
                // outside 1 to 5 leaves auctionprice at the stand price.
                switch (MelneNex.Common.Text.ToInt32(DropTeamNum.SelectedValue))
                {
                    case 1:
                        auctionprice = MelneNex.Common.Text.ToDecimal(TeamPrice1.Text);
                        break;
                    case 2:
                        auctionprice = MelneNex.Common.Text.ToDecimal(TeamPrice2.Text);
                        break;
                    case 3:
                        auctionprice = MelneNex.Common.Text.ToDecimal(TeamPrice3.Text);
                        break;
                    case 4:
                        auctionprice = MelneNex.Common.Text.ToDecimal(TeamPrice4.Text);
                        break;
                    case 5:
                        auctionprice = MelneNex.Common.Text.ToDecimal(TeamPrice5.Text);
                        break;
                }
                priceinfo = Customprice = MelneNex.Common.Text.ToDecimal(OriginallyPrice.Text);
                // The deposit, OrderMoneyPercent percent of the original price, may not exceed the
                // chosen tier price. For example, 50 percent of 200 is 100, which is above a tier
                // price of 80, so an error is shown. CheckInput has already made sure the percent
                // text converts for type "3".
                if (OrderMoneyPercent.Text != "")
                {
                    decimal intpertemp = Convert.ToDecimal(OrderMoneyPercent.Text);
                    if (intpertemp > 0)
                    {
                        if ((intpertemp / 100) * priceinfo > auctionprice)
                        {
                            WriteErrMsg("", MelneNex.Common.Language.Get("Shop/Product/RatePrice"), "");
                        }
                    }
                }
            }
            else if (RadioButtonList_ProductType.SelectedValue == "4")
            {
                decimal PromotePrices=MelneNex.Common.Text.ToDecimal(PromotePrice.Text);
                Customprice = PromotePrices;
                priceinfo = PromotePrices;
                promoteprice =PromotePrices;
                // Type "4" replaces both publish and end times with the begin and end pickers, and
                // Valids is forced to 0 below.
                datetimePublis = System.Convert.ToDateTime(this.BeginTimeDay.Value + " " + this.BeginTimeHour.SelectedValue + ":" + this.BeginTimeMM.SelectedValue + ":00");
                datetimeEnds = System.Convert.ToDateTime(this.EndTimeDay.Value + " " + this.EndTimeHour.SelectedValue + ":" + this.EndTimeMM.SelectedValue + ":00");

            }
            //自定义支付方式
            System.Text.StringBuilder builder=new System.Text.StringBuilder ();
            // Selected pay-type values are joined with '|', for example "0|3", and the trailing
            // '|' is removed. The same string fills two AddProduct arguments.
            foreach (ListItem item in this.CheckBoxList_OnlinePayType.Items)
            {
                if (item.Selected)
                {
                    builder.Append(item.Value + "|");
                }
            }
            if (builder.Length > 0) builder.Remove(builder.Length - 1, 1);
            // A percent below 1 is stored as 0; for example, 0.5 becomes 0, while 1 and above are
            // kept.
            decimal percent = MelneNex.Common.Text.ToDecimal(OrderMoneyPercent.Text);
            if (percent < 1) percent = 0;
            int Valids=int.Parse(ValidDay.SelectedValue);
            if (RadioButtonList_ProductType.SelectedValue == "4")
            {
                Valids = 0;
            }
            // The arguments are positional and must stay in the order AddProduct expects; the
            // literals fill slots this page does not set. SelectedValue on the delivery list gives
            // only the first selected type's value. NeedInvoice and Guarantee values must convert
            // with Convert.ToBoolean. The returned table's first row supplies the new ProductID.
            DataTable dt = productBll.AddProduct(user.ShopID, user.UserID, 0, ProvinceCity.SelectedText, "", MelneNex.Common.Text.ToInt32(ClassID.Value), ProductName.Text, "", ProductStandard.Text, "",
                "", ProductDescripe.Text, imgpaths, RadioButtonList_ProductType.SelectedValue,
                Customprice, MelneNex.Common.Text.ToDecimal(AuctionPrice.Text),
                MelneNex.Common.Text.ToDecimal(AuctionAddPrice.Text),
                MelneNex.Common.Text.ToDecimal(MarketPrice.Text),
                priceinfo, Cs_TeamName, MelneNex.Common.Text.ToInt32(DropTeamNum.SelectedValue),
                MelneNex.Common.Text.ToDecimal(TeamPrice1.Text), percent,
                MelneNex.Common.Text.ToInt32(TeamNumber1.Text), MelneNex.Common.Text.ToDecimal(TeamPrice2.Text), MelneNex.Common.Text.ToInt32(TeamNumber2.Text),
               MelneNex.Common.Text.ToDecimal(TeamPrice3.Text), MelneNex.Common.Text.ToInt32(TeamNumber3.Text), MelneNex.Common.Text.ToDecimal(TeamPrice4.Text),
               MelneNex.Common.Text.ToInt32(TeamNumber4.Text), MelneNex.Common.Text.ToDecimal(TeamPrice5.Text), MelneNex.Common.Text.ToInt32(TeamNumber5.Text),
               IsElite.Checked, MelneNex.Common.Text.ToInt32(ProductStock.Text), true, KeyWord.Text, user.UserName, 0, 0, "",
               CheckBoxList_DeliverType.SelectedValue, "", System.Convert.ToBoolean(NeedInvoice.SelectedValue), System.Convert.ToBoolean(Guarantee.SelectedValue), Valids,
               AutoPostBack.Checked, UserRemark.Text, System.Convert.ToInt32(Radio_DeliverPayType.SelectedValue),
               builder.ToString() ,builder.ToString() ,0,0, false, false,0,
               datetimePublis, datetimeEnds, 0, Publish, MelneNex.Common.Text.ToInt32(TemplateID.SelectedValue), 
               MelneNex.Common.Text.ToInt32(SkinID.SelectedValue),
               MelneNex.Common.Text.ToInt32(TxtDiscount.Text), MelneNex.Common.Text.ToInt32(TxtPresentExp.Text), MelneNex.Common.Text.ToInt32(TxtPresentPoint.Text),
                                MelneNex.Common.Text.ToDecimal(TxtPresentMoney.Text), MelneNex.Common.Text.ToInt32(TxtDiscount1.Text), MelneNex.Common.Text.ToInt32(TxtPresentExp1.Text),
                                MelneNex.Common.Text.ToInt32(TxtPresentPoint1.Text), MelneNex.Common.Text.ToDecimal(TxtPresentMoney1.Text), MelneNex.Common.Text.ToInt32(TxtDiscount2.Text), 
                                MelneNex.Common.Text.ToInt32(TxtPresentExp2.Text), MelneNex.Common.Text.ToInt32(TxtPresentPoint2.Text), MelneNex.Common.Text.ToDecimal(TxtPresentMoney2.Text), 
                                MelneNex.Common.Text.ToInt32(TxtDiscount3.Text), MelneNex.Common.Text.ToInt32(TxtPresentExp3.Text), MelneNex.Common.Text.ToInt32(TxtPresentPoint3.Text), 
                                MelneNex.Common.Text.ToDecimal(TxtPresentMoney3.Text),TxtPuint.Text, ProductPublishTime.SelectedValue, imgpaths,MelneNex.Common.Text.ToDecimal(TxtTaxRate.Text),videoPath,ProvinceCity.SelectedProvince,
                                ProvinceCity.SelectedCity, colorsum, sizesum,paramsName, weights,"默认","默认",CustomPrice.Text,CheckBox_Integral.Checked);
            // 商品发布时，类别数+1
            if (Publish)
            {
                // The class's item count rises only for a product published now or on a schedule,
                // not for one saved with choice "0".
                MelneNex.Web.Shop_Class shopclass = new MelneNex.Web.Shop_Class(conn);
                shopclass.UpdateItemCountByClassIDType(MelneNex.Common.Text.ToInt32(ClassID.Value), "addproduct");
            }

            // The cookie must hold an integer here; it becomes the seller ID for the bundle and
            // picture rows.
            int UserID = int.Parse(MelneNex.Common.Fetch.GetCookies("Melnenex_UserID"));
            int ProductID = int.Parse(dt.Rows[0]["ProductID"].ToString());
            // 添加组合商品
            for (int i = 0; i < listGet.Items.Count; i++)
            {
                //获取选项文本的值
                string text = listGet.Items[i].Value;
                // After Addright_Click, a value is the five list fields plus the entered price and
                // count. For example, "12,30,,x,8,25,2" adds part 12 at price 25 with count 2; the
                // empty third field becomes "0" first. The display text up to the '￥' sign is used
                // as the part name.
                string[] partKeys = text.Split(',');

                string partText = listGet.Items[i].Text.ToString();
                string[] partNames = partText.Split('￥');
                if (partKeys[1] == null || partKeys[1] == "")
                {
                    partKeys[1] = "0";
                }
                if (partKeys[2] == null || partKeys[2] == "")
                {
                    partKeys[2] = "0";
                }
                productBll.AddGroupProduct(UserID, ProductID, int.Parse(partKeys[0]), ProductName.Text, partNames[0], decimal.Parse(partKeys[5]), decimal.Parse(partKeys[2]), partKeys[3], int.Parse(partKeys[6]));
                // Also writes the entered bundle price into the part product's own PartPrice.
                int r = conn.Execute("update HLShop_Product set PartPrice=" + decimal.Parse(partKeys[5]) + " where ProductID=" + int.Parse(partKeys[0]) + "");
            }

            // Picture paths come from the hidden fields set by the upload buttons; an empty slot
            // is stored as an empty string.
            string[] str = new string[5];
            str[0] = Hidden1.Value.Trim();
            if (str[0] == string.Empty)
            {
                str[0] = "";
            }
            str[1] = Hidden2.Value.Trim();
            if (str[1] == string.Empty)
            {
                str[1] = "";
            }
            str[2] = Hidden3.Value.Trim();
            if (str[2] == string.Empty)
            {
                str[2] = "";
            }
            str[3] = Hidden4.Value.Trim();
            if (str[3] == string.Empty)
            {
                str[3] = "";
            }
            str[4] = Hidden5.Value.Trim();
            if (str[4] == string.Empty)
            {
                str[4] = "";
            }
            // One row holds all five paths for the new product, with each single quote doubled for
            // the SQL string literal.
            int result = conn.Execute("insert into HLShop_ProductImg(ProductID,SalerID,ImgPath1,Imgpath2,ImgPath3,ImgPath4,ImgPath5) values(" + ProductID + ","
                + UserID + ",'" + str[0].Replace("'", "''") + "','" + str[1].Replace("'", "''") + "','" + str[2].Replace("'", "''") + "','" + str[3].Replace("'", "''") + "','" + str[4].Replace("'", "''") + "')");
            // The message carries a script that asks whether to add another product and reloads
            // this page if so; the link goes to the new product's page.
            WriteSuccessMsg("", "成功发布产品！<script>if(confirm('成功发布产品!是否继续发布?')){window.location.href='SaleProduct.aspx';}</script>", "/ShowProduct.aspx?ProductID=" + dt.Rows[0]["ProductID"].ToString());

        }
    }
    
    
    //上传图片并生成略缩图
    protected void btnUploadPic_Click(object sender, EventArgs e)
    {
        // Uploads first and then deletes the previous slot-1 file if the hidden field still names
        // it. With no file chosen, the result is "", so the old file is still deleted and the slot
        // is cleared.
        string strTemp = UploadPicMakeSamllPic();
        string hv = Hidden1.Value.Trim();
        DeletePreviousPic("UploadedPic1", hv);
        this.ViewState["UploadedPic1"] = strTemp;
        Hidden1.Value = strTemp;
        previewImage.InnerHtml = "";
        // Leading and trailing slashes and backslashes are trimmed for src. Only this first
        // preview gets a mousemove handler, which shows the DelDiv element and stores this path in
        // its path attribute.
        previewImage.InnerHtml = "<img onmousemove=\"var pl=$(this).css('left');var pr=$(this).css('right');$('#DelDiv').show().css('left',pl).css('height',pr);$('#DelDiv').attr('path','" +strTemp  + "');\" src='" + strTemp.Trim('\\', '/') + "' width='100px' height='100px' border=0>";
    }
    //上传图片并生成略缩图
    protected void btnUploadPic2_Click(object sender, EventArgs e)
    {
        // Same steps as slot 1, for FileUpload2, Hidden2 and the UploadedPic2 key, but the preview
        // has no hover handler.
        string strTemp = UploadPicMakeSamllPic2();
        string hv = Hidden2.Value.Trim();
        DeletePreviousPic("UploadedPic2", hv);
        this.ViewState["UploadedPic2"] = strTemp;
        Hidden2.Value = strTemp;
        showviewImage2.InnerHtml = "";
        showviewImage2.InnerHtml = "<img src='" + strTemp.Trim('\\', '/') + "' width='100px' height='100px' border=0>";
    }
    //上传图片并生成略缩图
    protected void btnUploadPic3_Click(object sender, EventArgs e)
    {
        // Slot 3 follows the same steps with FileUpload3, Hidden3 and the UploadedPic3 key.
        string strTemp = UploadPicMakeSamllPic3();
        string hv = Hidden3.Value.Trim();
        DeletePreviousPic("UploadedPic3", hv);
        this.ViewState["UploadedPic3"] = strTemp;
        Hidden3.Value = strTemp;
        showviewImage3.InnerHtml = "";
        showviewImage3.InnerHtml = "<img src='" + strTemp.Trim('\\', '/') + "' width='100px' height='100px' border=0>";
    }
    //上传图片并生成略缩图
    protected void btnUploadPic4_Click(object sender, EventArgs e)
    {
        // Slot 4 follows the same steps with FileUpload4, Hidden4 and the UploadedPic4 key.
        string strTemp = UploadPicMakeSamllPic4();
        string hv = Hidden4.Value.Trim();
        DeletePreviousPic("UploadedPic4", hv);
        this.ViewState["UploadedPic4"] = strTemp;
        Hidden4.Value = strTemp;
        showviewImage4.InnerHtml = "";
        showviewImage4.InnerHtml = "<img src='" + strTemp.Trim('\\', '/') + "' width='100px' height='100px' border=0>";
    }
    //上传图片并生成略缩图
    protected void btnUploadPic5_Click(object sender, EventArgs e)
    {
        // Slot 5 follows the same steps with FileUpload5, Hidden5 and the UploadedPic5 key.
        string strTemp = UploadPicMakeSamllPic5();
        string hv = Hidden5.Value.Trim();
        DeletePreviousPic("UploadedPic5", hv);
        this.ViewState["UploadedPic5"] = strTemp;
        Hidden5.Value = strTemp;
        showviewImage5.InnerHtml = "";
        showviewImage5.InnerHtml = "<img src='" + strTemp.Trim('\\', '/') + "' width='100px' height='100px' border=0>";
    }

    // 删除本页此前上传的图片
    private void DeletePreviousPic(string key, string hv)
    {
        // A file is deleted only when the hidden field's value equals the path this page stored
        // under the same view-state key. Backslashes at both ends are trimmed before mapping under
        // the site root; for example, "\a\b.jpg" becomes "~\a\b.jpg".
        string previous = this.ViewState[key] as string;
        if (!string.IsNullOrEmpty(hv) && !string.IsNullOrEmpty(previous) && hv == previous.Trim())
        {
            System.IO.File.Delete(Server.MapPath(@"~\" + hv.Trim('\\')));
        }
    }

    /// <summary>
    /// 上传图片并生成缩略图
    /// </summary>
    /// <returns></returns>
    private string UploadPicMakeSamllPic()
    {
        // The AllowUploadSize group power is in kilobytes; for example, 500 allows 512000 bytes,
        // and a larger file triggers the size message. Returns the stored picture path, or "" when
        // no file was posted.
        if (FileUpload1.HasFile)
        {
            MelneNex.Web.UpLoadFile objUpLoadfile = new MelneNex.Web.UpLoadFile();
            if (FileUpload1.PostedFile.ContentLength > Convert.ToInt32(user.GetGroupPower("AllowUploadSize")) * 1024)
            {
                WriteErrMsg("", MelneNex.Common.Language.Get("Shop/Product/UpLoadTypeLarget", user.GetGroupPower("AllowUploadSize")), "");
            }
            return objUpLoadfile.UploadPic(FileUpload1, this.config, "");
        }
        else
        {
            return "";
        }
    }
    /// <summary>
    /// 上传图片并生成缩略图2
    /// </summary>
    /// <returns></returns>
    private string UploadPicMakeSamllPic2()
    {
        // Same size rule and return value as the slot-1 upload, for FileUpload2.
        if (FileUpload2.HasFile)
        {
            MelneNex.Web.UpLoadFile objUpLoadfile = new MelneNex.Web.UpLoadFile();
            if (FileUpload2.PostedFile.ContentLength > Convert.ToInt32(user.GetGroupPower("AllowUploadSize")) * 1024)
            {
                WriteErrMsg("", MelneNex.Common.Language.Get("Shop/Product/UpLoadTypeLarget", user.GetGroupPower("AllowUploadSize")), "");
            }
            return objUpLoadfile.UploadPic(FileUpload2, this.config, "");
        }
        else
        {
            return "";
        }
    }
    private string UploadPicMakeSamllPic3()
    {
        // Same size rule and return value, for FileUpload3.
        if (FileUpload3.HasFile)
        {
            MelneNex.Web.UpLoadFile objUpLoadfile = new MelneNex.Web.UpLoadFile();
            if (FileUpload3.PostedFile.ContentLength > Convert.ToInt32(user.GetGroupPower("AllowUploadSize")) * 1024)
            {
                WriteErrMsg("", MelneNex.Common.Language.Get("Shop/Product/UpLoadTypeLarget", user.GetGroupPower("AllowUploadSize")), "");
            }
            return objUpLoadfile.UploadPic(FileUpload3, this.config, "");
        }
        else
        {
            return "";
        }
    }
    private string UploadPicMakeSamllPic4()
    {
        // Same size rule and return value, for FileUpload4.
        if (FileUpload4.HasFile)
        {
            MelneNex.Web.UpLoadFile objUpLoadfile = new MelneNex.Web.UpLoadFile();
            if (FileUpload4.PostedFile.ContentLength > Convert.ToInt32(user.GetGroupPower("AllowUploadSize")) * 1024)
            {
                WriteErrMsg("", MelneNex.Common.Language.Get("Shop/Product/UpLoadTypeLarget", user.GetGroupPower("AllowUploadSize")), "");
            }
            return objUpLoadfile.UploadPic(FileUpload4, this.config, "");
        }
        else
        {
            return "";
        }
    }
    private string UploadPicMakeSamllPic5()
    {
        // Same size rule and return value, for FileUpload5.
        if (FileUpload5.HasFile)
        {
            MelneNex.Web.UpLoadFile objUpLoadfile = new MelneNex.Web.UpLoadFile();
            if (FileUpload5.PostedFile.ContentLength > Convert.ToInt32(user.GetGroupPower("AllowUploadSize")) * 1024)
            {
                WriteErrMsg("", MelneNex.Common.Language.Get("Shop/Product/UpLoadTypeLarget", user.GetGroupPower("AllowUploadSize")), "");
            }
            return objUpLoadfile.UploadPic(FileUpload5, this.config, "");
        }
        else
        {
            return "";
        }
    }

    // 上传视频文件
    private string UploadVideo()
    {
        // Videos use the same AllowUploadSize kilobyte limit as pictures; returns "" when no file
        // was posted.
        if (FileUploadVideo.HasFile)
        {
            MelneNex.Web.UpLoadFile upload = new MelneNex.Web.UpLoadFile();
            if (FileUploadVideo.PostedFile.ContentLength > Convert.ToInt32(user.GetGroupPower("AllowUploadSize")) * 1024)
            {
                WriteErrMsg("", MelneNex.Common.Language.Get("Shop/Product/UpLoadTypeLarget", user.GetGroupPower("AllowUploadSize")), "");
            }
            return upload.UploadVideo(FileUploadVideo, this.config, "");
        }
        else
        {
            return "";
        }
    }
    /// <summary>
    /// 检查输入
    /// </summary>
    /// <returns></returns>
    public bool CheckInput()
    {
        // Collects error messages in strErr, each ending with "<br/>", and shows them together
        // through WriteErrMsg at the end. Some price checks instead register an alert script and
        // return false at once, before the collected messages are shown.
        string strErr = string.Empty;
        string ProductType = RadioButtonList_ProductType.SelectedValue;
        decimal OriginallyPrice11 = 0;
        // A delivery type is required unless Radio_DeliverPayType is "0".
        if (CheckBoxList_DeliverType.SelectedIndex == -1 && Radio_DeliverPayType.SelectedValue != "0")
            strErr = strErr + MelneNex.Common.Language.Get("Shop/Deliver/DeliverTypeNull") + "<br/>";
        if (ClassID.Value == string.Empty)
            strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/ClassNull") + "<br/>";
        if (ProvinceCity.SelectedText == string.Empty)
            strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/ProductNameNull") + "<br/>";
        if (TxtPuint.Text == string.Empty)
            strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/PuintNull") + "<br/>";
        if (ProductType == string.Empty)
            strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/ProductTypeNull") + "<br/>";
        if (!MelneNex.Common.Text.IsNumber(ProductStock.Text))
            strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/Stock") + "<br/>";
        // Auction: start price and increment must both convert and both be above zero.
        if (ProductType == "2")
        {
            try
            {
                Convert.ToDecimal(AuctionPrice.Text);
                Convert.ToDecimal(AuctionAddPrice.Text);
            }
            catch
            {
                strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/AuctionPriceErr") + "<br/>";
            }
            if (MelneNex.Common.Text.ToDecimal(AuctionPrice.Text) <= 0)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Test", "<script>alert('起拍价必须大于0!');</script>");
                return false;
            }
            if (MelneNex.Common.Text.ToDecimal(AuctionAddPrice.Text) <= 0)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Test", "<script>alert('起副价必须大于0!');</script>");
                return false;
            }
        }
        else if (ProductType == "3")
        {
            // Team buy: the original price must be above zero. All five team names are required
            // even when fewer tiers are used, and each tier up to DropTeamNum must have a decimal
            // price and an integer size.
            try
            {
                Convert.ToDecimal(OriginallyPrice.Text);
            }
            catch (Exception ex)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Test", "<script>alert('商品原价必须大于0!');</script>");
                return false;
            }
            if (decimal.Parse(OriginallyPrice.Text) <= 0)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Test", "<script>alert('商品原价必须大于0!');</script>");
                return false;
            }
             if (TeamName1.Text.Trim() == "" || TeamName2.Text.Trim() == "" || TeamName3.Text.Trim() == "" || TeamName4.Text.Trim() == "" || TeamName5.Text.Trim() == "")
                strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/TeamNameNull") + "<br/>";
            else
                Cs_TeamName = TeamName1.Text + "," + TeamName2.Text + "," + TeamName3.Text + "," + TeamName4.Text + "," + TeamName5.Text;

            try
            {
                OriginallyPrice11 = Convert.ToDecimal(OriginallyPrice.Text);
                if (OriginallyPrice11 <= 0) strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/OriginallyPriceNull") + "<br/>";
            }
            catch
            {
                strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/OriginallyPriceErr") + "<br/>";
            }
            try
            {
                Convert.ToDecimal(OrderMoneyPercent.Text);
            }
            catch
            {
                strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/OrderMoneyPercentErr") + "<br/>";
            }
            // DropTeamNum must hold an integer here; Convert.ToInt32 throws on an empty value.
            int teamnumber = Convert.ToInt32(DropTeamNum.SelectedValue);
            if (teamnumber >= 1)
            {
                try
                {
                    Convert.ToDecimal(TeamPrice1.Text);
                }
                catch
                {
                    strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/TeamPriceErr", TeamName1.Text) + "<br/>";
                }
                try
                {
                    Convert.ToInt32(TeamNumber1.Text);
                }
                catch
                {
                    strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/TeamNumberErr", TeamName1.Text) + "<br/>";
                }
            }
            if (teamnumber >= 2)
            {
                try
                {
                    Convert.ToDecimal(TeamPrice2.Text);
                }
                catch
                {
                    strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/TeamPriceErr", TeamPrice2.Text) + "<br/>";
                }
                try
                {
                    Convert.ToInt32(TeamNumber2.Text);
                }
                catch
                {
                    strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/TeamNumberErr", TeamName2.Text) + "<br/>";
                }
            }
            if (teamnumber >= 3)
            {
                try
                {
                    Convert.ToDecimal(TeamPrice3.Text);
                }
                catch
                {
                    strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/TeamPriceErr", TeamPrice3.Text) + "<br/>";
                }
                try
                {
                    Convert.ToInt32(TeamNumber3.Text);
                }
                catch
                {
                    strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/TeamNumberErr", TeamNumber3.Text) + "<br/>";
                }
            }
            if (teamnumber >= 4)
            {
                try
                {
                    Convert.ToDecimal(TeamPrice4.Text);
                }
                catch
                {
                    strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/TeamPriceErr", TeamPrice4.Text) + "<br/>";
                }
                try
                {
                    Convert.ToInt32(TeamNumber4.Text);
                }
                catch
                {
                    strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/TeamNumberErr", TeamNumber4.Text) + "<br/>";
                }
            }
            if (teamnumber >= 5)
            {
                try
                {
                    Convert.ToDecimal(TeamPrice5.Text);
                }
                catch
                {
                    strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/TeamPriceErr", TeamPrice5.Text) + "<br/>";
                }
                try
                {
                    Convert.ToInt32(TeamNumber5.Text);
                }
                catch
                {
                    strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/TeamNumberErr", TeamNumber5.Text) + "<br/>";
                }
            }
            // 检查价格$数量
            if (MelneNex.Common.Text.ToDecimal(TeamNumber1.Text) <= 1)
                strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/TeamNumberErr", TeamName1.Text) + "<br/>";
            // For k tiers, sizes must rise strictly, prices must fall strictly, tier 1 must cost
            // less than the original price, and the top tier's size may not exceed stock. For
            // example, original 100, sizes 2,5,10, prices 90,80,70 and stock 20 pass; changing
            // price 2 to 95 fails.
            switch (teamnumber)
            {
                case 1:
                    if (MelneNex.Common.Text.ToDecimal(TeamPrice1.Text) >= OriginallyPrice11)
                        strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/TeamPriceErr", TeamName1.Text) + "<br/>";
                    if (Convert.ToInt32(TeamNumber1.Text) > Convert.ToInt32(ProductStock.Text))
                        strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/StockErr") + "<br/>";
                    break;
                case 2:
                    if (MelneNex.Common.Text.ToInt32(TeamNumber2.Text) <= MelneNex.Common.Text.ToInt32(TeamNumber1.Text))
                        strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/TeamNumberErr", TeamName2.Text) + "<br/>";
                    if ((MelneNex.Common.Text.ToDecimal(TeamPrice2.Text) >= MelneNex.Common.Text.ToDecimal(TeamPrice1.Text)) || (MelneNex.Common.Text.ToDecimal(TeamPrice1.Text) >= OriginallyPrice11))
                        strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/TeamPriceErr", "") + "<br/>";
                    if (Convert.ToInt32(TeamNumber2.Text) > Convert.ToInt32(ProductStock.Text))
                        strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/StockErr") + "<br/>";
                    break;
                case 3:
                    if ((MelneNex.Common.Text.ToInt32(TeamNumber3.Text) <= MelneNex.Common.Text.ToInt32(TeamNumber2.Text)) || (MelneNex.Common.Text.ToInt32(TeamNumber2.Text) <= MelneNex.Common.Text.ToInt32(TeamNumber1.Text)))
                        strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/TeamNumberErr", "") + "<br/>";
                    if ((MelneNex.Common.Text.ToDecimal(TeamPrice3.Text) >= MelneNex.Common.Text.ToDecimal(TeamPrice2.Text)) || (MelneNex.Common.Text.ToDecimal(TeamPrice2.Text) >= MelneNex.Common.Text.ToDecimal(TeamPrice1.Text)) || (MelneNex.Common.Text.ToDecimal(TeamPrice1.Text) >= OriginallyPrice11))
                        strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/TeamPriceErr", "") + "<br/>";
                    if (Convert.ToInt32(TeamNumber3.Text) > Convert.ToInt32(ProductStock.Text))
                        strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/StockErr") + "<br/>";
                    break;
                case 4:
                    if ((MelneNex.Common.Text.ToInt32(TeamNumber4.Text) <= MelneNex.Common.Text.ToInt32(TeamNumber3.Text)) || (MelneNex.Common.Text.ToInt32(TeamNumber3.Text) <= MelneNex.Common.Text.ToInt32(TeamNumber2.Text)) || (MelneNex.Common.Text.ToInt32(TeamNumber2.Text) <= MelneNex.Common.Text.ToInt32(TeamNumber1.Text)))
                        strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/TeamNumberErr", "") + "<br/>";
                    if ((MelneNex.Common.Text.ToDecimal(TeamPrice4.Text) >= MelneNex.Common.Text.ToDecimal(TeamPrice3.Text)) || (MelneNex.Common.Text.ToDecimal(TeamPrice3.Text) >= MelneNex.Common.Text.ToDecimal(TeamPrice2.Text)) || (MelneNex.Common.Text.ToDecimal(TeamPrice2.Text) >= MelneNex.Common.Text.ToDecimal(TeamPrice1.Text)) || (MelneNex.Common.Text.ToDecimal(TeamPrice1.Text) >= OriginallyPrice11))
                        strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/TeamPriceErr", "") + "<br/>";
                    if (Convert.ToInt32(TeamNumber4.Text) > Convert.ToInt32(ProductStock.Text))
                        strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/StockErr") + "<br/>";
                    break;
                case 5:
                    if ((MelneNex.Common.Text.ToInt32(TeamNumber5.Text) <= MelneNex.Common.Text.ToInt32(TeamNumber4.Text)) || (MelneNex.Common.Text.ToInt32(TeamNumber4.Text) <= MelneNex.Common.Text.ToInt32(TeamNumber3.Text)) || (MelneNex.Common.Text.ToInt32(TeamNumber3.Text) <= MelneNex.Common.Text.ToInt32(TeamNumber2.Text)) || (MelneNex.Common.Text.ToInt32(TeamNumber2.Text) <= MelneNex.Common.Text.ToInt32(TeamNumber1.Text)))
                        strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/TeamNumberErr", "") + "<br/>";
                    if ((MelneNex.Common.Text.ToDecimal(TeamPrice5.Text) >= MelneNex.Common.Text.ToDecimal(TeamPrice4.Text)) || (MelneNex.Common.Text.ToDecimal(TeamPrice4.Text) >= MelneNex.Common.Text.ToDecimal(TeamPrice3.Text)) || (MelneNex.Common.Text.ToDecimal(TeamPrice3.Text) >= MelneNex.Common.Text.ToDecimal(TeamPrice2.Text)) || (MelneNex.Common.Text.ToDecimal(TeamPrice2.Text) >= MelneNex.Common.Text.ToDecimal(TeamPrice1.Text)) || (MelneNex.Common.Text.ToDecimal(TeamPrice1.Text) >= OriginallyPrice11))
                        strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/TeamPriceErr", "") + "<br/>";
                    if (Convert.ToInt32(TeamNumber5.Text) > Convert.ToInt32(ProductStock.Text))
                        strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/StockErr") + "<br/>";
                    break;
                default:
                    break;
            }
        }
        else if (ProductType == "4")
        {
            // Promotion: the promote price must convert and be above zero.
            try
            {
                Convert.ToDecimal(PromotePrice.Text);
            }
            catch
            {
                strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/PromotePriceErr") + "<br/>";
            }
            if (MelneNex.Common.Text.ToDecimal(PromotePrice.Text) <= 0)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Test", "<script>alert('秒杀价必须大于0!');</script>");
                return false;
            }
        }
        else
        {
            // Any other type, including "1" and an empty choice, requires a stand price above
            // zero.
            try
            {
                Convert.ToDecimal(StandPrice.Text);
            }
            catch
            {
                strErr = strErr + MelneNex.Common.Language.Get("Shop/Product/StandPriceErr") + "<br/>";
            }
            if (MelneNex.Common.Text.ToDecimal(StandPrice.Text) <= 0)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Test", "<script>alert('一口价必须大于0!');</script>");
                return false;
            }
        }
        // Every collected message is shown together in one error page.
        if (strErr.Trim().Length > 0)
        {
            WriteErrMsg("", strErr, "");
            return false;
        }
        else return true;
    }

    /// <summary>
    /// Builds the attribute form for the chosen type. A blank choice hides the form and resets the
    /// stored count to 0. Controls are created only in this handler, so on later postbacks their
    /// values reach submit only through Request.Form. The number of table rows is stored under
    /// "HtmlTable" for the submit loop.
    /// </summary>
    protected void DropDownList_Attributes_SelectedIndexChanged(object sender, EventArgs e)
    {
        AttributesDiv.Visible = true;
        if (DropDownList_Attributes.SelectedValue == "")
        {
            AttributesDiv.Visible = false;
            this.ViewState["HtmlTable"] = 0;
            return;
        }
        AttributesPanel.Controls.Clear();
        MelneNex.Web.Shop_ProductAttributes pro_item = new MelneNex.Web.Shop_ProductAttributes();
        DataTable all_attributes_dt = pro_item.GetAttributesNameByAttributesType(DropDownList_Attributes.SelectedValue);
        HtmlTable table = new HtmlTable();
        // Suffix shared by a row's Label_, HiddenField_ and input IDs; it rises once per data row.
        int count_label = 0;
        #region 动态生城商品属性表单
        // 动态生城商品属性表单
        foreach (DataRow dr in all_attributes_dt.Rows)
        {
            if (dr["Attributes_Select"].ToString() != "" || dr["Attributes_Select"].ToString() != null)
            {
                // 创建单元格
                HtmlTableCell cell_Attributes_Name = new HtmlTableCell();
                HtmlTableCell cell_Attributes_Value = new HtmlTableCell();
                HtmlTableCell cell_Attributes_Value1 = new HtmlTableCell();
                // 创建表格行
                HtmlTableRow row_Attributes = new HtmlTableRow();
                // 设置属性的列宽和样式
                cell_Attributes_Name.Style.Add("width", "80px");
                cell_Attributes_Name.Style.Add("font-weight", "bold");
                cell_Attributes_Name.Style.Add("text-align", "right");
                cell_Attributes_Value.Style.Add("text-align", "left");
                // 创建属性lable，赋值，添加
                Label lb = new Label();
                lb.ID = "Label_" + count_label;
                HiddenField hi = new HiddenField();
                hi.ID = "HiddenField_" + count_label;
                TextBox tb = new TextBox();
                tb.ID = "TextBox_" + count_label;
                tb.Width = 200;
                // For list attributes, the label and hidden name are added only when the attribute
                // has values; other input methods always get them.
                if (dr["Attributes_Methods"].ToString() == "从列表中选择")
                {
                    if (dr["Attributes_Value"].ToString() != "")
                    {
                        lb.Text = dr["Attributes_Name"].ToString() + "：";
                        cell_Attributes_Name.Controls.Add(lb);
                        // The hidden field carries the attribute name, and submit uses it as the
                        // bold label.
                        hi.Value = dr["Attributes_Name"].ToString() + "：";
                        cell_Attributes_Value1.Controls.Add(hi);
                    }
                }
                else
                {
                    lb.Text = dr["Attributes_Name"].ToString() + "：";
                    cell_Attributes_Name.Controls.Add(lb);
                    hi.Value = dr["Attributes_Name"].ToString() + "：";
                    cell_Attributes_Value1.Controls.Add(hi);
                }
                row_Attributes.Controls.Add(cell_Attributes_Name);
                row_Attributes.Controls.Add(cell_Attributes_Value1);
                // 根据属性类型来输出选择框
                if (dr["Attributes_Select"].ToString() == "唯一属性")
                {
                    switch (dr["Attributes_Methods"].ToString())
                    {
                        case "手工录入":
                            cell_Attributes_Value.Controls.Add(tb);
                            break;
                        case "从列表中选择":
                            DropDownList dl = new DropDownList();
                            dl.ID = "DropDownList_" + count_label;
                            if (dr["Attributes_Value"].ToString() != "" && dr["Attributes_Value"].ToString() != null)
                            {
                                // Values are stored one per line; for example, "a\r\nb" becomes
                                // "a|b" and then two list items.
                                string str = dr["Attributes_Value"].ToString().Replace("\r\n", "|");
                                string[] items = str.Split('|');
                                foreach (string str1 in items)
                                {
                                    string strTemp = str1;
                                    ListItem temp = new ListItem();
                                    temp.Text = strTemp;
                                    temp.Value = strTemp;
                                    dl.Items.Add(temp);
                                }
                            }
                            dl.Items.Insert(0, new ListItem("－请选择－", ""));
                            cell_Attributes_Value.Controls.Add(dl);
                            break;
                        case "多行文本框":
                            tb.TextMode = TextBoxMode.MultiLine;
                            tb.Width = 200;
                            tb.Height = 60;
                            cell_Attributes_Value.Controls.Add(tb);
                            break;
                    }
                    row_Attributes.Controls.Add(cell_Attributes_Value);
                    table.Controls.Add(row_Attributes);
                    AttributesPanel.Controls.Add(table);
                }
                // The single-choice kind builds the same inputs as the unique kind, with the same
                // IDs.
                if (dr["Attributes_Select"].ToString() == "单选属性")
                {
                    switch (dr["Attributes_Methods"].ToString())
                    {
                        case "手工录入":
                            cell_Attributes_Value.Controls.Add(tb);
                            break;
                        case "从列表中选择":
                            DropDownList dl = new DropDownList();
                            dl.ID = "DropDownList_" + count_label;
                            if (dr["Attributes_Value"].ToString() != "" && dr["Attributes_Value"].ToString() != null)
                            {
                                string str = dr["Attributes_Value"].ToString().Replace("\r\n", "|");
                                string[] items = str.Split('|');
                                foreach (string str1 in items)
                                {
                                    string strTemp = str1;
                                    ListItem temp = new ListItem();
                                    temp.Text = strTemp;
                                    temp.Value = strTemp;
                                    dl.Items.Add(temp);
                                }
                            }
                            dl.Items.Insert(0, new ListItem("－请选择－", ""));
                            cell_Attributes_Value.Controls.Add(dl);
                            break;
                        case "多行文本框":
                            tb.TextMode = TextBoxMode.MultiLine;
                            tb.Width = 200;
                            tb.Height = 60;
                            cell_Attributes_Value.Controls.Add(tb);
                            break;
                    }
                    row_Attributes.Controls.Add(cell_Attributes_Value);
                    table.Controls.Add(row_Attributes);
                    AttributesPanel.Controls.Add(table);
                }
                if (dr["Attributes_Select"].ToString() == "复选属性")
                {
                    switch (dr["Attributes_Methods"].ToString())
                    {
                        case "手工录入":
                            cell_Attributes_Value.Controls.Add(tb);
                            break;
                        // Multiple choices are written as raw checkbox HTML sharing the name
                        // CheckBoxList_n, so the browser posts every checked value under that one
                        // name, joined by commas.
                        case "从列表中选择":
                            string str0 = "";
                            CheckBoxList cl = new CheckBoxList();
                            cl.ID = "CheckBoxList_" + count_label;
                            if (dr["Attributes_Value"].ToString() != "" && dr["Attributes_Value"].ToString() != null)
                            {
                                string str = dr["Attributes_Value"].ToString().Replace("\r\n", "|");
                                string[] items = str.Split('|');
                                foreach (string str1 in items)
                                {
                                    string strTemp = str1;
                                    ListItem temp = new ListItem();
                                    temp.Text = strTemp;
                                    temp.Value = strTemp;
                                    cl.Items.Add(temp);
                                    str0 = str0 + "<input name='CheckBoxList_" + count_label + "' type='checkbox'  id='CheckBoxList_" + count_label + "' value='" + strTemp + "' >" + strTemp + "  ";
                                }
                            }
                            cell_Attributes_Value.InnerHtml = str0;
                            break;
                        case "多行文本框":
                            tb.TextMode = TextBoxMode.MultiLine;
                            tb.Width = 200;
                            tb.Height = 60;
                            cell_Attributes_Value.Controls.Add(tb);
                            break;
                    }
                    row_Attributes.Controls.Add(cell_Attributes_Value);
                    table.Controls.Add(row_Attributes);
                    AttributesPanel.Controls.Add(table);
                }
            }
        count_label = count_label + 1;
        }
        // 动态控件表格的预表格数
        this.ViewState["HtmlTable"] = table.Controls.Count;
        #endregion
    }
    /// <summary>
    /// Binds the seller's products for bundling. Each value is a comma-separated string; the move
    /// and selection handlers read field 1 as the price and field 4 as the stock.
    /// </summary>
    public void ShowZHProduct(int SalerID)
    {
        //组合商品显示选择
        MelneNex.Web.Shop_Product product = new MelneNex.Web.Shop_Product();
        listGoods.DataSource = product.GetListSalerProduct(SalerID);
        listGoods.DataTextField = "ProductPrice";
        listGoods.DataValueField = "GetStrchar";
        listGoods.DataBind();
    }

    /// <summary>
    /// Moves the selected candidates into the bundle list. A text already present there is
    /// rejected. The price and count boxes must parse, the count may not exceed stock field 4, and
    /// ",price,count" is appended to the value. For example, "12,30,,x,8" with price 25 and count 2
    /// becomes "12,30,,x,8,25,2".
    /// </summary>
    protected void Addright_Click(object sender, EventArgs e)
    {
        // 搭配商品
        listGet.SelectedIndex = -1;
        for (int i = 0; i < listGoods.Items.Count; i++)
        {

            if (listGoods.Items[i].Selected == true)
            {
                for (int j = 0; j < listGet.Items.Count; j++)
                {
                    if (listGoods.Items[i].Text == listGet.Items[j].Text)
                    {
                        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Test", "<script>alert('不能重复添加商品！');</script>");
                        return;
                    }
                }

                decimal price = 0;
                int count = 0;
                try
                {
                    price = decimal.Parse(priceBox.Text);
                }
                catch
                {
                    // A parse failure is reported through WriteSuccessMsg, and the handler returns
                    // without moving anything.
                    WriteSuccessMsg("", "输入配件价格无效!", "");
                    return;
                }
                try
                {
                    count = int.Parse(CountBox.Text);
                }
                catch
                {
                    WriteSuccessMsg("", "输入配件数量不是有效数量！", "");
                    return;
                }

                //获取选项文本的值
                string text = listGoods.Items[i].Value;
                string[] partKeys = text.Split(',');

                // 判断商品数是否够
                if (int.Parse(partKeys[4]) < count)
                {
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Test", "<script>alert('该商品数只有" + partKeys[4] + "！');</script>");
                    return;
                }

                listGoods.Items[i].Value = listGoods.Items[i].Value + "," + priceBox.Text + "," + CountBox.Text;
                listGet.Items.Add(listGoods.Items[i]);
                listGet.SelectedIndex = -1;
                listGoods.Items.Remove(listGoods.Items[i]);
            }
        }
    }

    /// <summary>
    /// Moves selected bundle parts back to the candidate list, keeping only the first five value
    /// fields so the appended price and count are dropped.
    /// </summary>
    protected void Addleft_Click(object sender, EventArgs e)
    { //搭配商品
        listGoods.SelectedIndex = -1;
        for (int i = 0; i < listGet.Items.Count; i++)
        {
            if (listGet.Items[i].Selected == true)
            {
                //获取选项文本的值
                string text = listGet.Items[i].Value;
                string[] partKeys = text.Split(',');

                listGet.Items[i].Value = partKeys[0] + "," + partKeys[1] + "," + partKeys[2] + "," + partKeys[3] + "," + partKeys[4];
                listGoods.Items.Add(listGet.Items[i]);
                listGoods.SelectedIndex = -1;
                listGet.Items.Remove(listGet.Items[i]);
            }
        }
    }
    public bool Isnumberic(object number)
    {
        try
        {
            double dNum = Convert.ToDouble(number);
            return true;
        }
        catch
        {
            return false;
        }
    }
    /// <summary>
    /// Copies field 1 into priceBox and field 4 into CountBox; with several items selected, the
    /// last one wins.
    /// </summary>
    protected void listGoods_SelectedIndexChanged(object sender, EventArgs e)
    {
        listGet.SelectedIndex = -1;
        for (int i = 0; i < listGoods.Items.Count; i++)
        {
            if (listGoods.Items[i].Selected == true)
            {
                //获取选项文本的值
                string text = listGoods.Items[i].Value;
                string[] partKeys = text.Split(',');
                priceBox.Text = partKeys[1];
                CountBox.Text = partKeys[4];
            }
        }

    }
    /// <summary>
    /// Also reads fields 1 and 4, which are the list's own price and stock, not the bundle price
    /// and count appended in fields 5 and 6.
    /// </summary>
    protected void listGet_SelectedIndexChanged(object sender, EventArgs e)
    {
        listGoods.SelectedIndex = -1;
        for (int i = 0; i < listGet.Items.Count; i++)
        {
            if (listGet.Items[i].Selected == true)
            {
                //获取选项文本的值
                string text = listGet.Items[i].Value;
                string[] partKeys = text.Split(',');
                priceBox.Text = partKeys[1];
                CountBox.Text = partKeys[4];
            }
        }
    }

  
    // 开启和关闭发票选项
    protected void NeedInvoice_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Keeps the two invoice options exclusive and mirrors whether the first one is selected
        // into Needinvoid, which resets with each request.
        if (NeedInvoice.Items[0].Selected)
        {
            NeedInvoice.Items[1].Selected = false;
            Needinvoid = true;
        }
        else
        {
            NeedInvoice.Items[0].Selected = false;
            Needinvoid = false;
        }
    }
   

    /// <summary>
    /// Sets a session flag before sending the user to the payment-type page.
    /// </summary>
    protected void LbtPay_Click(object sender, EventArgs e)
    {
        Session["JuseSaleProduct"] = true;
        Response.Redirect("/Member/Shop_PaymentType.aspx");
    }
}
