/*
 * Lets a logged-in member submit or edit a personal identity verification request made of true
 * name, ID card number, phones, email, sex, and front and back ID card images. Page_Load picks the
 * mode: if a type-1 application row exists for the user, Action becomes "Modify" and the form is
 * filled from that application, otherwise it is filled from the user's profile. SaveInfo_Click
 * validates with CheckInput, uploads new images through UploadPhoto and UploadPhotoBack, and falls
 * back to stored image paths through GetStoredPhoto. It then hands a detail string and two profile
 * update statements to Shop_Application to add or modify the application.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Data;

using MelneNex;

/*自定义命名空间*/
using MelneNex.Web.Shop.Member;


public partial class Credit_Identify_user : MelneNex.Web.Shop.Member.Member
{
    //捕获action参数
    public string Action = "";
    protected void Page_Init(object sender, EventArgs e)
    {
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        UserName.Text = user.UserName;
        // The query value survives only when the user has no type-1 application; for example
        // "?action=Pass" is replaced by "Modify" as soon as such a row exists. Because this runs
        // on every request, postbacks see the same Action as the first load.
        Action = Fetch.Get("action");
        //判断用户有没有提交过身份验证
        if (this.conn.ExecuteCount("Select Count(IdentifyID) From [HLShop_Application] Where IdentifyType=1 and UserID=" + user.UserID) > 0)
        {
            //已经提交过身份验证信息，显示信息，只能修改
            Action = "Modify";
        }

        // Form filling runs only on the first request, so values the user typed are not
        // overwritten when the page posts back.
        if (!IsPostBack)
        {
            // Choosing a file calls the page's client script function for that input, one function
            // for each image.
            fuIDCardImg.Attributes.Add("onchange", "return ShowUpdatePic(this);");
            fuIDCardImgBack.Attributes.Add("onchange", "return ShowUpdatePicBack(this);");
            // A member without an HL_UserInfo row gets the NotUserInfo message, with the user info
            // list page as the target.
            if (!(this.conn.ExecuteCount("Select Count(UserInfoID) From [HL_UserInfo] Where UserID=" + user.UserID) > 0))
            {
                this.WriteErrMsg("", MelneNex.Common.Language.Get("PassPort/NotUserInfo"), "/Member/Shop_UserInfoList.aspx");
            }

            if (Action == "Modify")
            {
                InitUserMifiy();
            }
            else
            {
                InitUserInfoPage();
            }
        }
    }

    /// <summary>
    /// Fills the form from the member's profile data for a first-time application.
    /// </summary>
    protected void InitUserInfoPage()
    {
        int UserID = user.UserID;

        TxtU_TrueName.Text = user.UserInforRes["TrueName"].ToString();
        TxtU_MobilePhone.Text = user.UserInforRes["MobilePhone"].ToString();
        TxtU_IDCard.Text = user.UserInforRes["IDCard"].ToString();
        Txt_HomePhone.Text = user.UserInforRes["HomePhone"].ToString();
        Email.Text = user.UserEmail;

        string sex = user.UserInforRes["Sex"].ToString();
        // Sex may be stored as a boolean or a number, so both "false" and "0" select the first
        // item. Any other value selects the second, matching SaveInfo_Click, which saves the first
        // item as 0 and the second as 1.
        if ((sex.Trim().ToLower() == "false") || (sex.Trim() == "0"))
        {
            RadioU_UserSex.Items[0].Selected = true;
        }
        else { RadioU_UserSex.Items[1].Selected = true; }
    }

    /// <summary>
    /// Fills the form from the first type-1 application row. Text fields still come from the
    /// profile; the images come from the stored detail string.
    /// </summary>
    protected void InitUserMifiy()
    {
        int UserID = user.UserID;
        MelneNex.Web.Shop_Application api = new MelneNex.Web.Shop_Application(conn);
        DataTable dt = api.GetApplicationByUserIDType(UserID, 1);

        string Status = "0";
        if (dt != null && dt.Rows.Count >= 1)
        {
            string Detail = dt.Rows[0]["IdentifyDetail"].ToString();
            // The detail string holds '$'-separated entries, which GetContentByName searches by
            // name, such as "IDCardUploadUrl".
            string[] DArry = Detail.Split('$');
            Status = dt.Rows[0]["Status"].ToString();
            UserName.Text = dt.Rows[0]["UserName"].ToString();
            TxtU_TrueName.Text = user.UserInforRes["TrueName"].ToString();
            TxtU_IDCard.Text = user.UserInforRes["IDCard"].ToString();
            Txt_HomePhone.Text = user.UserInforRes["HomePhone"].ToString();
            TxtU_MobilePhone.Text = user.UserInforRes["MobilePhone"].ToString();
            Email.Text = user.UserEmail;

            string sex = user.UserInforRes["Sex"].ToString();
            if ((sex.Trim().ToLower() == "false") || (sex.Trim() == "0"))
            {
                RadioU_UserSex.Items[0].Selected = true;
            }
            else { RadioU_UserSex.Items[1].Selected = true; }

            string Photo = MelneNex.Web.Shop_Application.GetContentByName("IDCardUploadUrl", DArry);
            if (string.IsNullOrEmpty(Photo) || Photo == "")
            {
                Photo = "/images/show_nopic.gif";
            }
            else { Photo = Photo.Replace('\\', '/'); }
            hfIDCardImg.Value = Photo;
            IDCardImg.Src = ".." + Photo;

            string Photo_Back = MelneNex.Web.Shop_Application.GetContentByName("IDCardUploadUrlBack", DArry);
            if (string.IsNullOrEmpty(Photo_Back) || Photo_Back == "")
            {
                Photo_Back = "/images/show_nopic.gif";
            }
            else { Photo_Back = Photo_Back.Replace('\\', '/'); }
            hfIDCardImgBack.Value = Photo_Back;
            IDCardImgBack.Src = ".." + Photo_Back;

            // Editing is allowed only for status "0" or "-1"; any other value, such as "1",
            // disables the save button.
            if (Status == "0" || Status == "-1")
            {
                SaveInfo.Enabled = true;
            }
            else
            {
                SaveInfo.Enabled = false;
            }
        }
    }

    /// <summary>
    /// 保存资料
    /// </summary>
    protected void SaveInfo_Click(object sender, EventArgs e)
    {
        //认证通过不能修改资料
        if (Action == "Pass")
        {
            // Action is "Pass" only when it came from the query string and the user has no
            // application yet.
            this.WriteErrMsg("", MelneNex.Common.Language.GetMemberMsg("Ventify/NotModify"), "/Member/Shop_Identify.aspx");
        }

        //判断参数是否完整
        if (CheckInput())
        {
            int UserID = user.UserID;
            string UserName = user.UserName;
            // An empty result means no new front image was posted, so the path already saved in
            // the application is reused.
            string Photo = UploadPhoto();//身份证上传图片
            if (Photo == "")
            {
                Photo = GetStoredPhoto("IDCardUploadUrl");
            }

            string Photo_Back = UploadPhotoBack();//身份证上传反面图片
            if (Photo_Back == "")
            {
                Photo_Back = GetStoredPhoto("IDCardUploadUrlBack");
            }

            String MobilePhone = TxtU_MobilePhone.Text;
            String HomePhone = Txt_HomePhone.Text;
            //写入认证记录
            MelneNex.Web.Shop_Application Application = new MelneNex.Web.Shop_Application(conn);

            // The detail string is built from the form values and the chosen image paths, and it
            // replaces the stored detail on save.
            string Detail = Application.AddPersonIdentifyDetail(TxtU_TrueName.Text, TxtU_IDCard.Text, Photo, Photo_Back, HomePhone, MobilePhone);

            int sex = 0;
            if (RadioU_UserSex.Items[0].Selected) { sex = 0; } else { sex = 1; }

            string email = Email.Text.Trim().ToString();

            // Single quotes in text are doubled before they are put into the statement. Sex and
            // UserID are integers. Both statements go to the Shop_Application call rather than
            // being run here.
            string strHL_User = "Update [HL_User] Set [Sex]=" + sex + ",[Email]='" + email.Replace("'", "''") + "' Where UserID=" + UserID;
            string strHL_UserInfo = "Update [HL_UserInfo] Set [TrueName]='" + TxtU_TrueName.Text.Replace("'", "''") + "',[MobilePhone]='" + MobilePhone.Replace("'", "''") + "',[HomePhone]='" + HomePhone.Replace("'", "''") + "',[IDCard]='" + TxtU_IDCard.Text.Replace("'", "''") + "',[sex]=" + sex + ",AuthenticationType=9 Where UserID=" + UserID;

            //认证资料提交成功，申请成功
            bool IsApplySuccess = false;
            //判断是否修改
            if (Action == "Modify")
            {
                //判断图片是否上传
                if ((Photo == "" || Photo == null) && fuIDCardImg.PostedFile.FileName != "")
                {
                    err_tips.Text = MelneNex.Common.Language.GetMemberMsg("Ventify/UploadFail");
                    err_tips.CssClass = "tips_wrong";
                    return;
                }

                //判断图片（反面）是否上传
                if ((Photo_Back == "" || Photo_Back == null) && fuIDCardImgBack.PostedFile.FileName != "")
                {
                    err_tips.Text = MelneNex.Common.Language.GetMemberMsg("Ventify/UploadFail");
                    err_tips.CssClass = "tips_wrong";
                    return;
                }

                //获取认证实体
                DataTable dtApply = Application.GetApplicationByUserIDType(UserID, 1);
                // If the application row is gone by save time, a new application is added instead.
                if (dtApply != null && dtApply.Rows.Count >= 1)
                {
                    int Identify = int.Parse(dtApply.Rows[0]["IdentifyID"].ToString());
                    IsApplySuccess = Application.ModifyApplication(Identify, UserID, UserName, 1, Detail, "", Photo, strHL_User, strHL_UserInfo);
                }
                else
                {
                    IsApplySuccess = Application.AddApplication(UserID, UserName, 1, Detail, "", Photo, strHL_User, strHL_UserInfo);
                }
            }
            else
            {
                // A new application needs a front image path. CheckInput has already required both
                // file names outside Modify mode.
                if (Photo == "" || Photo == null)
                {
                    err_tips.Text = MelneNex.Common.Language.GetMemberMsg("Ventify/UploadFail");
                    err_tips.CssClass = "tips_wrong";
                    return;
                }
                IsApplySuccess = Application.AddApplication(UserID, UserName, 1, Detail, "", Photo, strHL_User, strHL_UserInfo);
            }

            if (IsApplySuccess)
            {
                //success
                this.WriteSuccessMsg("", MelneNex.Common.Language.GetMemberMsg("Ventify/IDVentifing"), "/Member/Index.aspx?mainurl=Shop_Identify.aspx");
            }
            else
            {
                //error
                err_tips.Text = Language.Get("Common/Fail", "");
                err_tips.CssClass = "tips_wrong";
            }
        }
        else
        {
            err_tips.Text = MelneNex.Common.Language.GetMemberMsg("Ventify/LostParam");
            err_tips.CssClass = "tips_wrong";
        }

    }

    /// <summary>
    /// Re-reads the user's type-1 application on each call and returns the named image path with
    /// forward slashes, or "" when there is no row or no entry.
    /// </summary>
    private string GetStoredPhoto(string name)
    {
        MelneNex.Web.Shop_Application api = new MelneNex.Web.Shop_Application(conn);
        DataTable dt = api.GetApplicationByUserIDType(user.UserID, 1);
        if (dt != null && dt.Rows.Count >= 1)
        {
            string[] DArry = dt.Rows[0]["IdentifyDetail"].ToString().Split('$');
            string Photo = MelneNex.Web.Shop_Application.GetContentByName(name, DArry);
            if (!string.IsNullOrEmpty(Photo))
            {
                return Photo.Replace('\\', '/');
            }
        }
        return "";
    }

    protected bool CheckInput()
    {
        // When all four values are present the input passes. Otherwise it passes only in Modify
        // mode with name and ID card filled. Every branch inside that case returns true, so images
        // are optional when editing. A new applicant without a back image fails, and
        // SaveInfo_Click shows LostParam.
        if (TxtU_TrueName.Text == "" || TxtU_IDCard.Text == ""
            || fuIDCardImg.FileName == "" || fuIDCardImgBack.FileName == "")
        {
            if (Action == "Modify" && TxtU_TrueName.Text != "" && TxtU_IDCard.Text != "")
            {
                //判断身份证照片是否修改
                if (fuIDCardImg.FileName == "")
                {
                    return true;
                }
                //判断身份证照片反面是否修改
                if (fuIDCardImgBack.FileName == "")
                {
                    return true;
                }
                return true;
            }
            else { return false; }
        }
        else
        { return true; }

    }

    /// <summary>
    /// Saves the back image and returns its relative path, or "" when nothing was posted.
    /// </summary>
    protected string UploadPhotoBack()
    {
        //检查文件大小
        int UploadSize = fuIDCardImgBack.PostedFile.ContentLength;
        // The limit is 120 * 1000 = 120000 bytes; a 150000-byte file gets the UploadTooBig
        // message.
        if (UploadSize > ((120 * 1000)))
        {
            this.WriteErrMsg("", MelneNex.Common.Language.GetMemberMsg("Ventify/UploadTooBig", "120K"), "");
        }
        else if (UploadSize <= 0 || fuIDCardImgBack.PostedFile.FileName == "")
        {
            return "";
        }

        //检查是图片格式
        string FileName = fuIDCardImgBack.PostedFile.FileName;
        // Only the text from the last dot is checked. "scan.front.JPG" gives ".JPG" and passes,
        // while a name without a dot gives "" and fails.
        int DotIndex = FileName.LastIndexOf(".");
        FileName = DotIndex >= 0 ? FileName.Substring(DotIndex) : "";
        if ((FileName.ToUpper() != ".JPG") && (FileName.ToUpper() != ".GIF") && (FileName.ToUpper() != ".PNG"))
        {
            this.WriteErrMsg("", "身份证背面图片格式不正确！(图片格式为JPG、GIF、PNG)", "");
        }
        // The file name is fixed for each user, for example "User_42back.jpg" for user 42. A
        // re-upload with the same extension reuses that name.
        FileName = "User_" + user.UserID + "back" + FileName;

        // The path is relative and uses backslashes. It is stored as it is and turned into forward
        // slashes when read back.
        string[] DirArry = { "\\UploadFile\\IDCardPic\\" };
        string UploadDir = DirArry[0];


        MelneNex.Web.UpLoadFile MyUpfile = new MelneNex.Web.UpLoadFile();

        // The upload helper applies its own suffix list on top of the extension check above.
        MyUpfile.Suffix = "gif|jpg|jpeg|bmp|png";
        MyUpfile.myfile = fuIDCardImgBack;
        bool isOk = MyUpfile.UpLoad(UploadDir + FileName);
        if (isOk)
        {
            return UploadDir + FileName;
        }
        else
        {
            this.WriteErrMsg("", MelneNex.Common.Language.Get("Common/Fail", MyUpfile.ErrString), "");
            return "";
        }
    }

    /// <summary>
    /// Saves the front image the same way as UploadPhotoBack, without the "back" part in the name.
    /// </summary>
    protected string UploadPhoto()
    {
        //检查文件大小
        int UploadSize = fuIDCardImg.PostedFile.ContentLength;
        if (UploadSize > ((120 * 1000)))
        {
            this.WriteErrMsg("", MelneNex.Common.Language.GetMemberMsg("Ventify/UploadTooBig", "120K"), "");
        }
        else if (UploadSize <= 0 || fuIDCardImg.PostedFile.FileName == "")
        {
            return "";
        }

        //检查是图片格式
        string FileName = fuIDCardImg.PostedFile.FileName;
        int DotIndex = FileName.LastIndexOf(".");
        FileName = DotIndex >= 0 ? FileName.Substring(DotIndex) : "";
        if ((FileName.ToUpper() != ".JPG") && (FileName.ToUpper() != ".GIF") && (FileName.ToUpper() != ".PNG"))
        {
            this.WriteErrMsg("", "身份证正面图片格式不正确！(图片格式为JPG、GIF、PNG)", "");
        }
        // For user 42 with a ".png" file, this gives "User_42.png".
        FileName = "User_" + user.UserID + FileName;

        string[] DirArry = { "\\UploadFile\\IDCardPic\\" };
        string UploadDir = DirArry[0];


        MelneNex.Web.UpLoadFile MyUpfile = new MelneNex.Web.UpLoadFile();

        MyUpfile.Suffix = "gif|jpg|jpeg|bmp|png";
        MyUpfile.myfile = fuIDCardImg;
        bool isOk = MyUpfile.UpLoad(UploadDir + FileName);
        if (isOk)
        {
            string filePath = UploadDir + FileName;
            return filePath;
        }
        else
        {
            this.WriteErrMsg("", MelneNex.Common.Language.Get("Common/Fail", MyUpfile.ErrString), "");
            return "";
        }
    }
}
