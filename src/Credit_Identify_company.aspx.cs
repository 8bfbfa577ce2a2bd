/*
 * Handles the company identification form. It loads a member's existing company application into
 * the fields, takes an upload of the licence picture, and saves the form as a new or changed
 * application. Page_Load counts the member's type-2 applications on every request and sets Action
 * to "Modify" when one exists; SaveInfo_Click depends on this. Application details are saved as a
 * single '$'-separated string built by AddCompanyIdentifyDetail, and GetContentByName reads each
 * field back by key. The licence picture path is kept in hfUploadPicPath, which carries it from
 * the upload postbacks or the initial load to the save.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web;
using MelneNex.Web.DataHelper;
using MelneNex.Common;
using MelneNex.Web.Shop;
using MelneNex.Web.Shop.Member;

public partial class Credit_Identify_company : MelneNex.Web.Shop.Member.Member
{
    /// <summary>
    /// Empty for a first application and "Modify" when a company application already exists; a new
    /// page instance serves each request, so Page_Load sets this again every time.
    /// </summary>
    public string Action = "";
    /// <summary>
    /// 2 identifies company applications and matches the literal in the count query in Page_Load.
    /// </summary>
    public int IdentifyType = 2; 
    protected void Page_PreInit(object sender, EventArgs e)
    {
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        UserName.Text = base.user.UserName;
        // This runs outside the IsPostBack check because SaveInfo_Click, which runs after Load on
        // a postback, needs Action.
        string sqlstr = "Select Count(IdentifyID) From [HLShop_Application] Where IdentifyType=2 and UserID=" + this.user.UserID;
        if (conn.ExecuteCount(sqlstr) > 0)
            Action = "Modify";
        if (!IsPostBack)
        {
            // The file input's change event calls the client function SavePic and passes it the
            // ClientID of btnSavaImg.
            FileUpload1.Attributes.Add("onchange", "return SavePic('" + btnSavaImg.ClientID + "')");
            // A member with no HL_UserInfo row gets an error and a link to the user info list.
            if (conn.ExecuteCount("Select Count(UserInfoID) From [HL_UserInfo] Where UserID=" + this.user.UserID) <= 0)
            {
                this.WriteErrMsg("", Language.Get("PassPort/NotUserInfo"), "/Member/Index.aspx?mainurl=Shop_UserInfoList.aspx");
            }
            // The region defaults to the member profile; for Modify, InitUserMifiy then replaces
            // it with the stored company region.
            MelnenexProvinceCity1.SelectedProvince = base.user.UserInforRes["Province"].ToString();
            MelnenexProvinceCity1.SelectedCity = base.user.UserInforRes["City"].ToString();
            MelnenexProvinceCity1.SelectedArea = base.user.UserInforRes["CMArea"].ToString();
            if (Action == "Modify")
            {
                InitUserMifiy();
            }
        }
    }
    /// <summary>
    /// Reads the first application row, splits IdentifyDetail on '$' and fills each control by key.
    /// Status sets whether SaveInfo can be clicked.
    /// </summary>
    protected void InitUserMifiy()
    {
        string Status = "0";
        int thisUserID = base.user.UserID;
        Shop_Application ap = new Shop_Application(conn);
        DataTable dt = ap.GetApplicationByUserIDType(thisUserID, IdentifyType);
        if (dt != null && dt.Rows.Count >= 1)
        {
            string IdentifyDetail = dt.Rows[0]["IdentifyDetail"].ToString();
            string[] strContentArr = IdentifyDetail.Split('$');
            Status = dt.Rows[0]["Status"].ToString();
            string pic = Shop_Application.GetContentByName("CompanylicenseUpload", strContentArr);
            Uri picUri;
            // An empty or blank path shows the placeholder. An absolute URI with a scheme other
            // than http or https, such as "javascript:…", also shows it. Paths that do not parse
            // as absolute URIs are kept as they are.
            if (string.IsNullOrEmpty(pic) || pic.Trim() == "")
            {
                pic = "../images/show_nopic.gif";
            }
            else if (Uri.TryCreate(pic.Trim(), UriKind.Absolute, out picUri) && picUri.Scheme != Uri.UriSchemeHttp && picUri.Scheme != Uri.UriSchemeHttps)
            {
                pic = "../images/show_nopic.gif";
            }
            // The stored path goes into the hidden field, so saving without a new upload submits
            // the same picture again.
            hfUploadPicPath.Value = pic;
            IDPhoto.ImageUrl = pic;
            // The URL is JavaScript-string-encoded before it goes into the quoted location.href
            // literal, so quote characters cannot end that literal.
            IDPhoto.Attributes.Add("onClick", "{location.href='" + HttpUtility.JavaScriptStringEncode(IDPhoto.ImageUrl) + "'}");
            // The name stored on the application replaces the session user name set in Page_Load.
            UserName.Text = dt.Rows[0]["UserName"].ToString();
            CompanyName.Text = Shop_Application.GetContentByName("CompanyName", strContentArr);
            CompanyType.SelectedValue = Shop_Application.GetContentByName("CompayType", strContentArr);
            LienceName.Text = Shop_Application.GetContentByName("CompanylicenseName", strContentArr);
            MelnenexProvinceCity1.SelectedProvince = Shop_Application.GetContentByName("CompanyProvince", strContentArr);
            MelnenexProvinceCity1.SelectedCity = Shop_Application.GetContentByName("CompanyCity", strContentArr);
            MelnenexProvinceCity1.SelectedArea = Shop_Application.GetContentByName("CompanyArea", strContentArr);
            CompanyAddrss.Text = Shop_Application.GetContentByName("CompanyAddress", strContentArr);
            CompanyRange.Text = Shop_Application.GetContentByName("CompanyRange", strContentArr);
            LienceNum.Text = Shop_Application.GetContentByName("CompanylicenseNum", strContentArr);
            ContacterName.Text = Shop_Application.GetContentByName("ContacterName", strContentArr);
            ContacterPhone.Text = Shop_Application.GetContentByName("ContacterPhone", strContentArr);
            ContacterMobilePhone.Text = Shop_Application.GetContentByName("ContacterMobile", strContentArr);
            Email.Text = Shop_Application.GetContentByName("ContacterEmail", strContentArr);
            Fax.Text = Shop_Application.GetContentByName("ContacterFax", strContentArr);
            ContacterIDNum.Text = Shop_Application.GetContentByName("ContacterIDCardNum", strContentArr);
            // Only statuses "0", "9" and "-1" leave saving enabled; a row with status "2", for
            // example, disables SaveInfo.
            if (Status == "0" || Status == "9" || Status == "-1")
            {
                SaveInfo.Enabled = true;
            }
            else
            {
                SaveInfo.Enabled = false;
            }
        }
    }
    
    protected void SaveInfo_Click(object sender, EventArgs e)
    {
        if (Action == "Pass")
        {
            WriteErrMsg("", Language.GetMemberMsg("Ventify/NotModify"), "");
        }
        int thisUserID = base.user.UserID;
        string thisUserName = base.user.UserName;
        string attCompanyName = CompanyName.Text;
        string attCompayType = CompanyType.SelectedValue;
        string attCompanylicenseName = LienceName.Text;
        string CompanyProvince = MelnenexProvinceCity1.SelectedProvince;
        string CompanyCity = "";
        string CompanyArea = "";
        // City and area are read only when a province is selected; otherwise both are saved as
        // empty strings.
        if (!string.IsNullOrEmpty(CompanyProvince))
        {
            CompanyCity = MelnenexProvinceCity1.SelectedCity;
            CompanyArea = MelnenexProvinceCity1.SelectedArea;
        }
        string CompanyAddress = CompanyAddrss.Text;
        string CompanyRange = this.CompanyRange.Text;
        string CompanylicenseNum = LienceNum.Text;
        string ContacterName = this.ContacterName.Text;
        string ContacterIDCardNum = this.ContacterIDNum.Text;
        string ContacterPhone = this.ContacterPhone.Text;
        string ContacterMobile = ContacterMobilePhone.Text;
        string ContacterEmail = Email.Text;
        string ContacterFax = Fax.Text;
        // The picture path comes from the hidden field, which the upload handlers or InitUserMifiy
        // fill, and not from FileUpload1.
        string CompanylicenseUpload = hfUploadPicPath.Value;
        Shop_Application ap = new Shop_Application(conn);
        string AttContent = ap.AddCompanyIdentifyDetail(attCompanyName, attCompanylicenseName, CompanylicenseNum, ContacterName, CompanyAddress, ContacterPhone, ContacterMobile, ContacterFax, CompanyAddress, CompanyProvince, CompanyCity, ContacterIDCardNum, attCompayType, CompanyRange, CompanylicenseUpload, ContacterEmail,CompanyArea);
        bool flag = false;
        if (Action == "Modify")
        {
            // When modifying, an empty path reports a failure only if a file was also posted,
            // which means an upload did not record its path. For a new application, any empty path
            // reports the failure.
            if ((CompanylicenseUpload == "" || CompanylicenseUpload == null) && FileUpload1.PostedFile.FileName != "")
            {
                WriteErrMsg("", Language.GetMemberMsg("Ventify/UploadFail"), "");
            }
            // The application is looked up again; if no row is found, the form is added as a new
            // application even in Modify mode.
            DataTable idTable = ap.GetApplicationByUserIDType(thisUserID, IdentifyType);
            if (idTable != null && idTable.Rows.Count >= 1)
            {
                int thisIdentifyID = int.Parse(idTable.Rows[0]["IdentifyID"].ToString());
                flag = ap.ModifyApplication(thisIdentifyID, thisUserID, thisUserName, IdentifyType, AttContent, "",CompanylicenseUpload);
            }
            else
            {
                flag = ap.AddApplication(thisUserID, thisUserName, IdentifyType, AttContent, "",CompanylicenseUpload);
            }
        }
        else
        {
            if (CompanylicenseUpload == "" || CompanylicenseUpload == null)
            {
                WriteErrMsg("", Language.GetMemberMsg("Ventify/UploadFail"), "");
            }
            flag = ap.AddApplication(thisUserID, thisUserName, IdentifyType, AttContent, "",CompanylicenseUpload);
        }
        // flag is the result of ModifyApplication or AddApplication; on success the member is
        // pointed to the Shop_Identify list.
        if (flag)
        {
            WriteSuccessMsg("", Language.GetMemberMsg("Ventify/IDVentifing"), "/Member/Index.aspx?mainurl=Shop_Identify.aspx");
        }
        else
        {
            WriteErrMsg("", Language.GetMemberMsg("Common/Fail", ""), "");
        }
    }
    /// <summary>
    /// Stores the path that UploadPhoto returns and previews it under "..\"; an empty result leaves
    /// the preview URL as just "..\".
    /// </summary>
    protected void btnSavaImg_Click(object sender, EventArgs e)
    {
        hfUploadPicPath.Value = UploadPhoto();
        IDPhoto.ImageUrl = @"..\" + hfUploadPicPath.Value;
    }

    /// <summary>
    /// Size is limited to 120000 bytes, with "120K" in the message. An empty upload or a missing
    /// file name returns "". The saved name is fixed per user and extension: user 42 uploading
    /// scan.PNG gives "\UploadFile\CompanyLience\Company_42.PNG", so a later upload with the same
    /// extension reuses that name.
    /// </summary>
    protected string UploadPhoto()
    {
        int length = FileUpload1.PostedFile.ContentLength;
        int maxLength = 120000;
        if (length > maxLength)
        {
            this.WriteErrMsg("", Language.GetMemberMsg("Ventify/UploadTooBig", "120K"), "");
        }else if(length<=0||FileUpload1.PostedFile.FileName=="")
        {
            return "";
        }
        string upFileName = FileUpload1.PostedFile.FileName;
        // The extension is taken from the last dot; a name without a dot gives "" and fails the
        // check below.
        int dotIndex = upFileName.LastIndexOf(".");
        upFileName = dotIndex >= 0 ? upFileName.Substring(dotIndex) : "";
        // The comparison is made after ToUpper, so ".jpg" and ".JPG" both pass, while ".jpeg" does
        // not pass this check.
        if (upFileName.ToUpper() != ".JPG" && upFileName.ToUpper() != ".GIF" && upFileName.ToUpper() != ".PNG")
        {
            this.WriteErrMsg("", "营业执照图片格式不正确！(图片格式为JPG、GIF、PNG)", "");
        }
        upFileName = "Company_" + base.user.UserID + upFileName;
        string Path = "\\UploadFile\\CompanyLience\\";
        UpLoadFile upfunc = new UpLoadFile();
        // This second list of suffixes is applied by UpLoadFile, on top of the extension check
        // above (it takes the PNG that check allows).
        upfunc.Suffix = "gif|jpg|jpeg|bmp|png";
        upfunc.myfile = FileUpload1;
        // UpLoad reports success as a bool; on failure its reason is in ErrString and "" is
        // returned.
        bool result = upfunc.UpLoad(Path + upFileName);
        if (result)
            return Path + upFileName;
        else
        {
            this.WriteErrMsg("", Language.Get("Common/Fail", upfunc.ErrString), "");
            return "";
        }
    }
    /// <summary>
    /// A second upload handler: it writes a status text, previews under "../" and clears the hidden
    /// path when the upload returns nothing.
    /// </summary>
    protected void UpdoadPic_Click(object sender, EventArgs e)
    {
        string uploadphipath = UploadPhoto();
        if (uploadphipath != null && uploadphipath != "")
        {
            UploadPicMsg.Text = "成功上传图片";
            hfUploadPicPath.Value = uploadphipath;
            IDPhoto.ImageUrl = @"../" + uploadphipath;
        }
        else
        {
            UploadPicMsg.Text = "图片上传失败";
            hfUploadPicPath.Value = "";
        }
    }
}
