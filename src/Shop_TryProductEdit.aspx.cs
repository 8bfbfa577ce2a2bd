/*
 * Lets a logged-in member edit one of their own try-product records. Page_Load reads ProductID
 * from the query string and loads the matching row for the current user into dt on every request.
 * On the first load it fills the class, province and city lists and then copies the row into the
 * form. ButEdit_Click checks each field, counting failures in tag, and only when none fail does it
 * build a ProductTry and call UpdateProductTry. BindCity and IsSelectCity use ShowPlace and
 * StrProvince to render the city checkboxes, so ShowEditProductInfo must run before BindCity.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelneNex.Web;
using MelneNex.Data.SqlClient;
using MelneNex.Web.Shop.Member;
using MelneNex.Common;

public partial class Member_Shop_TryProductEdit : MelneNex.Web.Shop.Member.Member
{
    protected ScriptManager ScriptManager1;
    protected TextBox ProductNameBox;
    protected Label LbProError;
    protected DropDownList DropClass;
    protected DropDownList DropProvince;
    protected DataList DataList1;
    protected UpdatePanel UpdatePanel1;
    protected FileUpload FileUpload1;
    protected Label lbFileError;
    protected RadioButtonList RadioButtonList1;
    protected TextBox ProductNumBox;
    protected Label lbNumError;
    protected TextBox PriceBox;
    protected Label lbPriceError;
    protected TextBox DisCountBox;
    protected Label lbDisError;
    protected TextBox PostageBox;
    protected Label lbPostError;
    protected Label lbBeginError;
    protected Label lbEndError;
    protected TextBox FCKeditor1;
    protected Label lbErrorNum;
    protected Button ButEdit;

    /// <summary>
    /// Stays 0 when the query string has no ProductID or it cannot be parsed as an integer.
    /// </summary>
    protected int ProductID = 0;
    /// <summary>
    /// BeginDate, EndDate, StrImagePath and ShowPlace are set only by ShowEditProductInfo, so they
    /// are empty strings on postbacks.
    /// </summary>
    public string BeginDate = "";
    public string EndDate = "";
    public string StrImagePath = "";
    public string StrProvince = "";
    public string ShowPlace = "";
    /// <summary>
    /// Reloaded on every request, including postbacks, so ButEdit_Click can fall back to the stored
    /// image path and check whether the record exists.
    /// </summary>
    protected System.Data.DataTable dt = null;
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!user.CheckUserLogin())
        {
            // Sends a visitor who is not logged in to the login page, passing the current URL as
            // ComeUrl so they can come back.
            this.WriteErrMsg("", Language.GetMemberMsg("Common/NotLogin"), this.InstallDir + "Passport/Login.aspx?ComeUrl=" + Server.UrlEncode(Fetch.CurrentUrl));
        }
        if (Request.QueryString["ProductID"] != null)
        {
            try
            {
                // A non-numeric value is logged and replaced with 0, and the lookup below then
                // runs with TryID=0.
                ProductID = int.Parse(Request.QueryString["ProductID"]);
            }
            catch (Exception ex)
            {
                StaticFun.WriteErrorLog(ex, new string[] { "正常操作" });
                ProductID = 0;
            }
        }

        // The SalerID filter limits the result to rows owned by the current user, so another
        // user's TryID gives an empty table.
        dt = conn.GetDataTable("select * from HLShop_TryProduct where TryID=" + ProductID + " and SalerID=" + user.UserID);

        if (!IsPostBack)
        {
            // The order matters: class and province lists must be filled before
            // ShowEditProductInfo sets their SelectedValue, and BindCity runs last so it uses the
            // saved province.
            BindShopClass();    //绑定产品类型
            BindProvince();     //绑定省份信息
            ShowEditProductInfo();//显示修改的产品信息
            BindCity(DropProvince.SelectedValue);
        }
        //点击浏览按钮预览图片
        FileUpload1.Attributes.Add("onchange", "previewImg(this.value);");
    }

    #region 显示修改的产品信息
    public void ShowEditProductInfo()
    {
        if (dt != null && dt.Rows.Count > 0)
        {
            ProductNameBox.Text = dt.Rows[0]["ProductName"].ToString();				//产品名称
            DropClass.SelectedValue = dt.Rows[0]["ClassID"].ToString();					//产品分类

            ShowPlace = dt.Rows[0]["ProductPlace"].ToString();
            // ProductPlace holds either the word for nationwide or a province followed by its
            // cities, e.g. "P,C1,C2" selects province P here.
            if (ShowPlace.Split(',')[0] != "全国")
            {
                DropProvince.SelectedValue = ShowPlace.Split(',')[0];
            }
            else
            {
                DropProvince.SelectedIndex = 0;
            }

            StrImagePath = dt.Rows[0]["ProductImagePath"].ToString();
            RadioButtonList1.SelectedValue = dt.Rows[0]["ConsignmentType"].ToString();	//配送方式
            ProductNumBox.Text = dt.Rows[0]["ProductNum"].ToString();					//产品数量
            PriceBox.Text = dt.Rows[0]["marketPrice"].ToString();						//产品市场价
            DisCountBox.Text = dt.Rows[0]["DiscountPrice"].ToString();					//产品折扣价			
            PostageBox.Text = dt.Rows[0]["Postage"].ToString();						//邮费
            BeginDate = dt.Rows[0]["BeginDate"].ToString();					//产品开始日期
            EndDate = dt.Rows[0]["Enddate"].ToString();						//产品结束日期
            FCKeditor1.Text = dt.Rows[0]["ProductIntroduction"].ToString();	//产品简介
        }
    }
    #endregion

    #region 绑定类型
    public void BindShopClass()
    {
        // Builds a flat list in which each top-level class is followed by its subclasses.
        System.Data.DataTable dtClass = this.conn.GetDataTable("select * from HLShop_Class where ParentID=0");
        foreach (System.Data.DataRow dr in dtClass.Rows)
        {
            // Top-level classes get the value "0", so choosing one saves ClassID 0 on update; only
            // subclasses carry their real ClassID.
            System.Web.UI.WebControls.ListItem li = new System.Web.UI.WebControls.ListItem(dr["ClassName"].ToString(), "0");
            DropClass.Items.Add(li);
            CategoryBind(int.Parse(dr["ClassID"].ToString()));
        }
        dtClass.Dispose();
    }
    public void CategoryBind(int ClassID)//二级类别
    {
        System.Data.DataTable dtcategory = conn.GetDataTable("select * from HLShop_Class where ParentID=" + ClassID);
        if (dtcategory != null && dtcategory.Rows.Count > 0)
        {
            foreach (System.Data.DataRow dr in dtcategory.Rows)
            {
                // The "-----" prefix indents subclasses under their parent in the dropdown.
                System.Web.UI.WebControls.ListItem li = new System.Web.UI.WebControls.ListItem("-----" + dr["ClassName"].ToString(), dr["ClassID"].ToString());
                DropClass.Items.Add(li);
            }
        }
        dtcategory.Dispose();
    }
    #endregion

    #region 绑定省份
    public void BindProvince()
    {
        // Grouping by Province gives one list entry per distinct province.
        System.Data.DataTable dtProvince = conn.GetDataTable("select Province from HLShop_CityArea group by Province");
        DropProvince.DataSource = dtProvince;
        DropProvince.DataTextField = "Province";
        DropProvince.DataValueField = "Province";
        DropProvince.DataBind();
        // Defaults to the first province; ShowEditProductInfo may change this afterwards.
        DropProvince.SelectedIndex = 0;
        dtProvince.Dispose();
    }
    #endregion

    #region 绑定市
    public void BindCity(string Value)
    {
        // Single quotes in the province are doubled before they go into the SQL literal, and only
        // rows with an empty Area are listed.
        System.Data.DataTable dtCity = conn.GetDataTable("select City from HLShop_CityArea where Province='" + (Value ?? "").Replace("'", "''") + "' and Area=''");
        if (dtCity != null && dtCity.Rows.Count > 0)
        {
            //使用编辑的隐藏域保存省份信息
            StrProvince = Value;
            DataList1.DataSource = dtCity;
            DataList1.DataBind();
        }
        dtCity.Dispose();
    }
    #endregion
    #region 判断发货地是否选择市
    /// <summary>
    /// Returns the checked attribute text for one city checkbox. With ShowPlace "P,C1,C2", C2 gives
    /// "checked" and C3 gives "". A nationwide value, a province without cities, or an empty
    /// ShowPlace (as on postbacks) checks every city.
    /// </summary>
    public string IsSelectCity(string CityValue)
    {
        string AllValue = "checked";//全选
        string[] checkarray = ShowPlace.Split(',');
        if (checkarray[0] != "全国" && checkarray.Length > 1)
        {
            AllValue = "";//只选中保存的市
            // Starts at 1 because element 0 is the province.
            for (int i = 1; i < checkarray.Length; i++)
            {
                if (checkarray[i] == CityValue)
                {
                    AllValue = "checked";
                    break;
                }
            }
        }
        return AllValue;
        
    }
    #endregion
    /// <summary>
    /// 绑定区域
    /// </summary>
    protected void DropProvince_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Rebuilds the city checkboxes for the newly chosen province.
        BindCity(DropProvince.SelectedValue);
    }//end 绑定区域

    #region 取得图片路径
    /// <summary>
    /// Returns "" when no file was posted, the "格式错误" marker for a disallowed extension, or
    /// otherwise whatever UploadTryProduct returns; ButEdit_Click branches on these three cases.
    /// </summary>
    public string GetImagePath()
    {
        if (this.FileUpload1.HasFile)
        {
            string strName = this.FileUpload1.PostedFile.FileName;
            string fileName = strName.Substring(strName.LastIndexOf("\\") + 1);
            // Takes the text after the last dot, compared case-insensitively, so "photo.Jpg"
            // passes. A name without a dot uses the whole name as the extension.
            string sExt = strName.Substring(strName.LastIndexOf(".") + 1);
            if (sExt.ToUpper() == "JPG" || sExt.ToUpper() == "GIF" || sExt.ToUpper() == "PNG")
            {
                UpLoadFile Upload = new UpLoadFile();
                // AllowUploadSize is treated as kilobytes, e.g. 500 allows files up to 512000
                // bytes.
                if (this.FileUpload1.PostedFile.ContentLength > System.Convert.ToInt32(user.GetGroupPower("AllowUploadSize")) * 1024)
                {
                    this.WriteErrMsg("", Language.Get("Shop/Product/UpLoadTypeLarget", user.GetGroupPower("AllowUploadSize")), "");
                }
                return Upload.UploadTryProduct(this.FileUpload1, this.config, "");
            }
            else
            {
                return "格式错误";
            }
        }
        else
            return "";
    }
    #endregion
    #region 修改产品信息
    protected void ButEdit_Click(object sender, EventArgs e)
    {
        // Counts failed checks. Every check still runs so all error labels are filled in one
        // postback.
        int tag = 0;
        #region 检测产品名称
        String pName = ProductNameBox.Text;
        if (pName == "")
        {
            LbProError.Text = "产品名称不能为空！";
            tag++;
        }
        else if (pName.Length > 100)
        {
            LbProError.Text = "产品名称不能超过100字！";
            tag++;
        }
        else
        {
            LbProError.Text = "";
        }
        #endregion
        #region 检测产品数量
        int productNum = 0;
        try
        {
            // Text that cannot be parsed is logged and treated as 0, which then fails the
            // greater-than-zero check.
            productNum = int.Parse(ProductNumBox.Text);
        }
        catch(Exception ex)
        {
            StaticFun.WriteErrorLog(ex, new string[] { "正常操作" });
            productNum = 0;
        }
        if (productNum <= 0)
        {
            lbNumError.Text = "产品数量必须为大于0的整数";
            tag++;
        }
        else
        {
            lbNumError.Text = "";
        }
        #endregion
        #region 检测市场价
        decimal marketPrice = 0;
        try
        {
            marketPrice = decimal.Parse(PriceBox.Text);
        }
        catch (Exception ex)
        {
            StaticFun.WriteErrorLog(ex, new string[] { "正常操作" });
            marketPrice = 0;
        }
        if ( marketPrice <= 0)
        {
            lbPriceError.Text = "市场价必须为大于0的数";
            tag++;
        }
        else
        {
            lbPriceError.Text = "";
        }
        #endregion
        #region 检测折扣价
        decimal disCount = 0;
        try
        {
            disCount = decimal.Parse(DisCountBox.Text);
        }
        catch (Exception ex)
        {
            StaticFun.WriteErrorLog(ex, new string[] { "正常操作" });
            disCount = 0;
        }
        // The discount may be 0 but not negative, unlike the market price, which must be above 0.
        if (disCount<0)
        {
            lbDisError.Text = "折扣价必须为大于等于0的数";
            tag++;
        }
        else
        {
            lbDisError.Text = "";
        }
        #endregion
        #region 检测邮费
        decimal postage = 0;
        try
        {
            postage = decimal.Parse(PostageBox.Text);
        }
        catch (Exception ex)
        {
            StaticFun.WriteErrorLog(ex, new string[] { "正常操作" });
            postage = 0;
        }
        if (postage < 0)
        {
            lbPostError.Text = "需付邮费必须大于等于0的数";
            tag++;
        }
        else
        {
            lbPostError.Text = "";
        }
        #endregion
        #region 格式化时间
        DateTime begd = DateTime.Now;
        // Defaults to 100 days ahead, so a missing or bad start date does not also trigger the
        // start-after-end check.
        DateTime startDate = begd.AddDays(100);
        if (Request.Form["BeginDate"] != ""&&Request.Form["BeginDate"]!=null)
        {
            try
            {
                startDate = DateTime.Parse(Request.Form["BeginDate"]);
                lbBeginError.Text = "";
            }
            catch (FormatException)
            {
                tag++;
                lbBeginError.Text = "开始时间格式错误！";
            }
        }
        else
        {
            tag++;
            lbBeginError.Text = "开始时间不能为空！";
        }
        // Defaults to the current time, so a missing or bad end date also fails the
        // not-in-the-past check below and is counted twice.
        DateTime endDate = DateTime.Now;
        if (Request.Form["EndDateBox"] != ""&&Request.Form["EndDateBox"]!=null)
        {
            try
            {
                endDate = DateTime.Parse(Request.Form["EndDateBox"]);
                lbEndError.Text = "";
            }
            catch (FormatException)
            {
                tag++;
                lbEndError.Text = "结束时间格式错误！";
            }
        }
        else
        {
            tag++;
            lbEndError.Text = "结束时间不能为空！";
        }
        // Example: a start a week away with an end tomorrow passes this test and fails the next
        // one.
        if (endDate < DateTime.Now)
        {
            lbEndError.Text = "结束时间必须大于等于现在的时间";
            tag++;
        }
        else if (startDate > endDate)
        {
            // Skips the ordering error when the start date already has its own error, so one field
            // is not reported twice.
            if (lbBeginError.Text == "")
            {
                lbBeginError.Text = "开始时间不能大于结束时间";
                tag++;
            }
        }
        else
        {
            lbBeginError.Text = "";
        }
        #endregion
        #region 检查上传文件格式
        string strPath = "";
        string imagePath = GetImagePath();
        if (imagePath == "格式错误")
        {
            lbFileError.Text = "图片格式错误！";
            tag++;
        }
        else if (imagePath != "")
        {
            strPath = imagePath;
            lbFileError.Text = "";
        }
        else
        {
            // No new file keeps the stored image path, which needs dt to hold a row.
            strPath = dt.Rows[0]["ProductImagePath"].ToString();
            lbFileError.Text = "";
        }
        #endregion
        if (tag > 0)
        {
            // With three failed checks this shows "共：3处错误！".
            lbErrorNum.Text = "共：" + tag.ToString() + "处错误！";
        }
        else
        {
            ProductTry myProductTry = new ProductTry();
            if (Request.QueryString["ProductID"] != null)
            {
                try
                {
                    // The query ID is used only when dt found the user's row; otherwise TryID is
                    // set to 0.
                    myProductTry.TryID = dt.Rows.Count > 0 ? int.Parse(Request.QueryString["ProductID"]) : 0;
                }
                catch (Exception ex)
                {
                    StaticFun.WriteErrorLog(ex, new string[] { "正常操作" });
                    myProductTry.TryID = 0;
                }
            }
            string strPOPlace = "";
            //取得发货地
            if (Fetch.GetOrPost("CheckCity") != "")
            {
                // Saves the province followed by the posted CheckCity value, the same comma format
                // that ShowEditProductInfo and IsSelectCity split. A province with no cities is
                // saved alone, and nothing checked means nationwide.
                strPOPlace = DropProvince.SelectedValue + "," + Fetch.GetOrPost("CheckCity");
            }
            else if (Fetch.GetOrPost("CheckProvince") != "")
            {
                strPOPlace = Fetch.GetOrPost("CheckProvince");
            }
            else
            {
                strPOPlace = "全国";
            }

            myProductTry.ProductName = ProductNameBox.Text;                 //产品名
            myProductTry.ClassID = int.Parse(DropClass.SelectedValue);      //产品类别
            myProductTry.ProductPlace = strPOPlace;
            myProductTry.ProductImagePath = strPath;                        //产品图片
            myProductTry.ConsignmentType = RadioButtonList1.SelectedValue;  //配送方式
            // These fields are parsed again from the text boxes; the checks above have already
            // confirmed they hold valid values.
            myProductTry.ProductNum = int.Parse(ProductNumBox.Text);        //产品数量
            myProductTry.marketPrice = decimal.Parse(PriceBox.Text);                 //产品市场价
            myProductTry.Postage = decimal.Parse(PostageBox.Text);
            myProductTry.DiscountPrice = decimal.Parse(DisCountBox.Text);    //产品折扣价	
            // Reads the same raw form fields that the date checks parsed.
            myProductTry.BeginDate = Convert.ToDateTime(Request.Form["BeginDate"]);	//产品开始时间
            myProductTry.EndDate = Convert.ToDateTime(Request.Form["EndDateBox"]); //产品结束时间
            myProductTry.ProductIntroduction = FCKeditor1.Text;					    //产品简介
            int result = myProductTry.UpdateProductTry(myProductTry.TryID, myProductTry.ProductName,
                                                myProductTry.ClassID, myProductTry.ProductPlace, myProductTry.ProductImagePath,
                                                myProductTry.ConsignmentType, myProductTry.ProductNum, myProductTry.marketPrice,
                                                myProductTry.DiscountPrice, myProductTry.Postage, myProductTry.BeginDate, myProductTry.EndDate,
                                                myProductTry.ProductIntroduction);
            // Only a return of 1 counts as success and goes to Shop_TryManagement.aspx; any other
            // value shows the generic failure message.
            if (result == 1)
                this.WriteSuccessMsg("", Language.Get("Shop/Product/OKEdit"), "Shop_TryManagement.aspx");
            else
                this.WriteErrMsg("", Language.Get("Common/Fail", "0"), "");
        }
    }

    #endregion
}
