/*
 * Shows and reviews one user's identity verification for admins. Page_Load checks permission 5,
 * reads userid and type from the query string and reports a parameter error if either is 0, then
 * fills the form through InitPage on the first request. With no stored application, InitPage only
 * shows the user name and a placeholder photo; otherwise it unpacks the stored '$'-separated
 * detail fields, status, remark, editor and both ID photos. SaveInfo_Click writes the chosen
 * status, remark and checker back, keyed by the application ID kept in the hidden field
 * H_IdentifyID.
 */
using System;
using System.Web;
using System.Data;
using MelneNex.Data;
using MelneNex.Web;
using MelneNex.Common;

public partial class SeltaRa_Admin_ShopIdentifyUser : MelneNex.Web.Admin.Admin
{
    #region 页面变量
    int m_userID = 0;
    int m_type = 0;
    # endregion
    #region 页面
    protected void Page_Load(object sender, EventArgs e)
    {
        if (admin.CheckAdminPower(5) == false)
        {
            this.WriteLog("View", MelneNex.Common.Language.GetAdminMsg("Log/Access", "0"), "Identify");
            WriteRightErrMsg();
        }


        // This repeats the permission test so that the status list is disabled for an admin
        // without right 5.
        if (admin.CheckAdminPower(5) == false) Status.Enabled = false;

        m_userID = MelneNex.Common.Fetch.GetID("userid");//修改帐号的编号
        m_type = MelneNex.Common.Fetch.GetID("type");//1-企业帐号，2-个人帐号

        // Both IDs must be nonzero, since 0 is the value the code treats as absent.
        if (m_userID == 0 || m_type == 0)
        {
            this.WriteErrMsg("", MelneNex.Common.Language.GetAdminMsg("Common/ParamErr"), "");//参数错误
        }


        if (!Page.IsPostBack)
        {
            // The checker defaults to the signed-in admin, and InitPage may replace it with the
            // stored editor.
            Checker.Text = admin.AdminName;
            InitPage();

        }
    }
    #endregion
    #region 调用方法-绑定值
    /// <summary>
    /// 根据用户ID和帐号类型绑定明细数据
    /// </summary>
    protected void InitPage()
    {
        CompanyIdentify.NavigateUrl = "Admin_Application.aspx?type=2&userid=" + MelneNex.Common.Fetch.GetID("userid");

        Shop_Application MelneNex_Application = new Shop_Application(conn);
        DataTable dt = MelneNex_Application.GetApplicationByUserIDType(m_userID, m_type);

        if (dt.Rows.Count < 1)
        {
            UserIdentifyTitle.Text = "设置用户身份认证";
            UserBll userb = new UserBll(conn);
            TxtUserName.Text = userb.GetUserNameByID(m_userID);
            IDPhoto.ImageUrl = "/Images/show_nopic.gif";
        }
        else
        {
            UserIdentifyTitle.Text = "审核用户身份认证的申请信息";
            string detail = dt.Rows[0]["IdentifyDetail"].ToString();
            // The detail column holds fields joined by '$', which GetContentByName then looks up
            // by name in the split array.
            string[] detailArr = detail.Split('$');

            // The application ID is kept in a hidden field so SaveInfo_Click can find the record
            // on postback.
            H_IdentifyID.Value = dt.Rows[0]["IdentifyID"].ToString();

            TxtUserName.Text = dt.Rows[0]["UserName"].ToString();
            lblTrueName.Text = Shop_Application.GetContentByName("TrueName", detailArr);
            lblIDCardNum.Text = Shop_Application.GetContentByName("IDCardNum", detailArr);
            lblHomePhone.Text = Shop_Application.GetContentByName("HomePhone", detailArr);
            lblMobilePhone.Text = Shop_Application.GetContentByName("Mobile", detailArr);

            if (!string.IsNullOrEmpty(dt.Rows[0]["Editor"].ToString()))
            {
                Checker.Text = dt.Rows[0]["Editor"].ToString();
            }

            string statu = dt.Rows[0]["Status"].ToString().ToLower().Trim();

            if (statu == "1")//审核通过
            {
                Status.Items[0].Selected = true;
            }
            else//待审核、审核中、审核未通过都当做审核中
            {
                Status.Items[1].Selected = true;
            }

            Remark.Text = dt.Rows[0]["Remark"].ToString();

            //正面头像
            string IDPhotoStr = Shop_Application.GetContentByName("IDCardUploadUrl", detailArr);
            if (string.IsNullOrEmpty(IDPhotoStr)) //如果用户没有上传头像，则显示默认头像
            {
                IDPhotoStr = "/Images/show_nopic.gif";
            }
            else
            {
                // Stored paths may use backslashes, which become URL slashes, e.g.
                // "\UploadFile\a.jpg" becomes "/UploadFile/a.jpg".
                IDPhotoStr = IDPhotoStr.Replace('\\', '/');
            }

            IDPhoto.ImageUrl = IDPhotoStr;

            //背面头像
            string IDPhotoStr_Back = Shop_Application.GetContentByName("IDCardUploadUrlBack", detailArr);
            if (string.IsNullOrEmpty(IDPhotoStr_Back)) //如果用户没有上传头像，则显示默认头像
            {
                IDPhotoStr_Back = "/Images/show_nopic.gif";
            }
            else
            {
                IDPhotoStr_Back = IDPhotoStr_Back.Replace('\\', '/');
            }

            imgIDCardImgBack.ImageUrl = IDPhotoStr_Back; 
        }
    }
    #endregion
    #region 保存用户身份认证的信息
    protected void SaveInfo_Click(object sender, EventArgs e)
    {
        string content = Remark.Text;

        if (!String.IsNullOrEmpty(content))
        {
            // Remarks longer than 200 characters are reported as too long, while an empty remark
            // is allowed.
            if (Remark.Text.Length > 200)
            {
                this.WriteErrMsg("", MelneNex.Common.Language.GetAdminMsg("Common/TooLong"), ""); //太长了
            }
        }

        int Status_ = int.Parse(Status.SelectedValue);
        string checker = Checker.Text;
        int identifyID = 0;
        // The ID is parsed only when the hidden field is non-empty and numeric; otherwise it stays
        // 0.
        if (H_IdentifyID.Value != "" && Text.IsNumber(H_IdentifyID.Value))
        {
            identifyID = StaticFun.ToInt32(H_IdentifyID.Value);
        }
        //如果都合法
        if (identifyID != 0)
        {
            // With no application loaded the ID is 0, so nothing is saved or shown; the third
            // argument is always the constant 1.
            bool Status = Shop_Application.instance.CheckUpdateApplication(m_userID, identifyID, 1, content, checker, Status_); //审核用户身份认证的申请信息
            if (Status == true)
            {
                this.WriteSuccessMsg("", MelneNex.Common.Language.GetAdminMsg("Common/EditSuccess"),
                    "Admin_ShopUserCheck.aspx?MenuID=2&MenuName=会员&FileName=会员认证"); //申请信息更新成功
            }
        }
    }
    #endregion
}
