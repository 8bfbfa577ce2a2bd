/*
 * Shows one user's stored certification application to an admin and records the admin's review
 * status and remark. Page_Load checks the admin's power and, on the first request only, fills the
 * checker name and calls InitPage. InitPage loads the first row for the user id and type in the
 * query string, splits its packed detail text and HTML-encodes each field into the literals. It
 * also stores the record id and the image path in hidden fields. BtnConfirm_Click runs on a later
 * postback and reads those hidden fields and the review controls back, so a save needs the page to
 * have been loaded first.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelneNex.Common;
using MelneNex.Web.Components;
using MelneNex.Data.Model;
using MelneNex.Data.Bll;
using MelneNex.Web;
using MelneNex.Web.Admin;
using MelneNex.Data.Sql;

public class SeltaRa_Admin_Application : MelneNex.Web.Admin.Admin
{
    #region 自定义控件
    protected ScriptManager ScriptManager1;
    protected HyperLink PersonIdentify;
    protected Literal CompanyName;
    protected Literal ltrCompanyType;
    protected Literal ltrProvinceCityArea;
    protected Literal CompanyAddrss;
    protected Literal LienceName;
    protected Literal CompanyRange;
    protected Literal LienceNum;
    protected Literal Fax;
    protected Literal ContacterName;
    protected Literal ContacterIDNum;
    protected Literal ContacterPhone;
    protected Literal ContacterMobilePhone;
    protected Literal Email;
    protected System.Web.UI.WebControls.Image LienceImg;
    protected RadioButtonList Status;
    protected TextBox Remark;
    protected Literal Checker;
    protected HiddenField IdentifyID;
    protected HiddenField UploadImageUrl;
    protected Label err_tips;
    protected Button BtnConfirm;
    #endregion

    /// <summary>
    /// The getter ignores this field's old value and re-reads "userid" from the request on every
    /// access, so each use reflects the current URL.
    /// </summary>
    private int _m_userID = 0;
    public int m_userID
    {
        get
        {
            _m_userID = Fetch.GetID("userid");
            return _m_userID;
        }
    }

    /// <summary>
    /// Like m_userID, this is re-read from the request ("type") on every access rather than cached.
    /// </summary>
    private int _m_type = 0;
    public int m_type
    {
        get
        {
            _m_type = Fetch.GetID("type");
            return _m_type;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower(MelneNex.Data.Bll.PowerCheckPoint.BuyerCheckManage.value))
        {
            base.WriteLog("View", MelneNex.Common.Language.GetAdminMsg("Log/Access", m_userID.ToString()), "认证审核");
            base.WriteRightErrMsg();
        }
        // Page state is filled only on the first request, because the click handler later reads
        // Checker.Text back as the checker name.
        if (!IsPostBack)
        {
            Checker.Text = admin.AdminName;
            InitPage();
        }
    }

    protected void InitPage()
    {
        // The identity link always uses type=1, whatever type this page was opened with.
        PersonIdentify.NavigateUrl = "Admin_ShopIdentifyUser.aspx?type=1&userid=" + m_userID.ToString();
        Shop_Application proxy = new Shop_Application(this.conn);
        // Only the first row is used when the lookup returns several.
        DataTable dt = proxy.GetApplicationByUserIDType(m_userID, m_type); 
        if (dt.Rows.Count >= 1)
        {
            string identifyDetail = dt.Rows[0]["IdentifyDetail"].ToString();
            // IdentifyDetail packs every form field into one '$'-separated string, and each field
            // below is picked out of the pieces by its name.
            string[] detailArray = identifyDetail.Split('$');
            // Each value is applicant-entered text and goes into a Literal, which renders its text
            // as-is, so it is HTML-encoded first.
            CompanyName.Text = Server.HtmlEncode(Shop_Application.GetContentByName("CompanyName",detailArray));
            ltrCompanyType.Text = Server.HtmlEncode(Shop_Application.GetContentByName("CompayType", detailArray));
            LienceName.Text = Server.HtmlEncode(Shop_Application.GetContentByName("CompanylicenseName",detailArray));
            CompanyRange.Text = Server.HtmlEncode(Shop_Application.GetContentByName("CompanyRange",detailArray));
            LienceNum.Text = Server.HtmlEncode(Shop_Application.GetContentByName("CompanylicenseNum",detailArray));
            ContacterName.Text = Server.HtmlEncode(Shop_Application.GetContentByName("ContacterName", detailArray));
            ContacterPhone.Text = Server.HtmlEncode(Shop_Application.GetContentByName("ContacterPhone",detailArray));
            ContacterMobilePhone.Text = Server.HtmlEncode(Shop_Application.GetContentByName("ContacterMobile",detailArray));
            Email.Text = Server.HtmlEncode(Shop_Application.GetContentByName("ContacterEmail",detailArray));
            Fax.Text = Server.HtmlEncode(Shop_Application.GetContentByName("ContacterFax",detailArray));
            string cityProvince = Shop_Application.GetContentByName("CompanyProvince",detailArray);
            string cityCity = Shop_Application.GetContentByName("CompanyCity",detailArray);
            string cityArea = Shop_Application.GetContentByName("CompanyArea", detailArray);
            // The three parts are joined with no separator and encoded once; for example "A", "B"
            // and "C" display as "ABC".
            ltrProvinceCityArea.Text = Server.HtmlEncode(cityProvince + cityCity + cityArea);
            CompanyAddrss.Text = Server.HtmlEncode(Shop_Application.GetContentByName("CompanyAddress",detailArray));
            ContacterIDNum.Text = Server.HtmlEncode(Shop_Application.GetContentByName("ContacterIDCardNum",detailArray));
            string uploadimgUrl = Shop_Application.GetContentByName("CompanylicenseUpload",detailArray);
            // With no uploaded file a placeholder image is shown. Otherwise backslashes become
            // forward slashes so a stored path such as "Upload\x\a.jpg" works as the URL
            // "Upload/x/a.jpg".
            if (string.IsNullOrEmpty(uploadimgUrl))
            {
                uploadimgUrl = "/Images/show_nopic.gif";
            }
            else
            {
                uploadimgUrl = uploadimgUrl.Replace('\\', '/');
            }
            UploadImageUrl.Value = uploadimgUrl;
            LienceImg.ImageUrl = uploadimgUrl;
            // Setting Text on the radio list selects the item whose value equals the stored
            // status.
            Status.Text = dt.Rows[0]["Status"].ToString();
            // The record id is kept in a hidden field so the confirm handler gets it back on
            // postback.
            IdentifyID.Value = dt.Rows[0]["IdentifyID"].ToString();
            Remark.Text = dt.Rows[0]["Remark"].ToString();
        }
        else
        {
            LienceImg.ImageUrl = "/Images/show_nopic.gif";
            // With no application row, a placeholder image is set and the admin is sent back to
            // the review list.
            WriteErrMsg("", "您还没有申请企业认证信息？", "Admin_ShopUserCheck.aspx");
        }
    }

    protected void BtnConfirm_Click(object sender, EventArgs e)
    {
        string remark = Remark.Text;
        // A status must be selected, because int.Parse cannot read the empty SelectedValue.
        int status = int.Parse(Status.SelectedValue);
        string checker = Checker.Text;
        int identifyID = 0;
        // The id is parsed only when it is non-empty and numeric; otherwise it stays 0 and nothing
        // is saved.
        if (IdentifyID.Value!="" && MelneNex.Common.Text.IsNumber(IdentifyID.Value))
        {
            identifyID = int.Parse(IdentifyID.Value);
        }
        Shop_Application proxy = new Shop_Application(this.conn);
        if (identifyID != 0)
        {
            // The user id and type come from the query string again, so the postback URL must
            // still carry them. A success message appears only when the update returns true.
            bool result = Shop_Application.instance.CheckUpdateApplication(m_userID, identifyID, m_type, remark, checker, status);
            if (result)
            {
                WriteSuccessMsg("", MelneNex.Common.Language.GetAdminMsg("Common/EditSuccess"),"Admin_ShopUserCheck.aspx");
            }
        }
    }
}
