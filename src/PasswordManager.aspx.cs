/*
 * Lets a signed-in member change the password or set the security question and answer.
 * Page_PreInit reads the return URL and the optional other value, then SelectAction runs at most
 * one posted action: answer check, question save or password change, tested in that order. Answer
 * check and question save are linked across requests by Session["QuestionAnswerID"], which must
 * hold the current user's ID before a new question is stored. Answers and passwords are hashed
 * with Md5 before comparison or storage, and when HLIntegration is 1 the change is also sent
 * through Integrate.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Common;
using System.Text.RegularExpressions;

public partial class Passport_PasswordManager : MelneNex.Web.Shop.Member.Member
{
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// Passed unchanged to Integrate.Send, and left empty when the request has no other value.
    /// </summary>
    private string other = ""; 
    private string m_ComeUrl = "";

    #region 页面执行顺序
    protected void Page_PreInit(object sender, EventArgs e)
    {
        if (Fetch.Get("other") != string.Empty)
            other = Fetch.Get("other");
        // Falls back to the configured SiteUrl when Text.GetComeUrl yields an empty string.
        m_ComeUrl = Text.GetComeUrl(Fetch.Get("ComeUrl"));
        if (m_ComeUrl == string.Empty)
            m_ComeUrl = config["SiteUrl"].ToString();
        // Runs during PreInit, so a posted action is handled before Page_Load sets up the visible
        // zones.
        SelectAction();
        try
        {

        }
        catch (Exception ex)
        {
            WriteTemErrMsg(ex.Message.ToString());
        }
    }
    #endregion



    #region 引入必须类
    private MelneNex.Web.UserBll _user;
    /// <summary>
    /// Creates the UserBll on first use over the page's conn and reuses it for the rest of the
    /// request.
    /// </summary>
    protected MelneNex.Web.UserBll m_User
    {
        get
        {
            if (_user == null)
            {
                _user = new MelneNex.Web.UserBll(conn);
                return _user;
            }
            else
                return _user;
        }
    }

    #endregion

    #region Select:选择哪个动作
    /// <summary>
    /// Action Select
    /// </summary>
    protected void SelectAction()
    {
        // Only the first matching check runs, so a request carrying H_UserAnswer never reaches the
        // question save or password change even if those fields are also set.
        if (ModifyQuestionPost())
        {
            ModifyQuestion();
        }
        else if (QuestionSavePost())
        {
            SaveQuestion();
        }
        else if (ModifyPWDPost())
        {
            ModifyPWD();
        }
    }
    #endregion

    #region Post 值检查
    protected bool ModifyQuestionPost()
    {
        if (Fetch.GetOrPost("H_UserAnswer") != string.Empty)
        {
            return true;
        }
        return false;
    }

    protected bool QuestionSavePost()
    {
        // All three fields must be non-empty, so a missing email alone stops the save from being
        // selected.
        if (Fetch.GetOrPost("H_SaveQuestion") != string.Empty
            && Fetch.GetOrPost("H_SaveAnswer") != string.Empty
            && Fetch.GetOrPost("H_UserEmail") != string.Empty)
        {
            return true;
        }
        return false;
    }

    protected bool ModifyPWDPost()
    {
        if (Fetch.GetOrPost("H_OldPassword") != string.Empty
            && Fetch.GetOrPost("H_NewPassword") != string.Empty
            && Fetch.GetOrPost("H_RePassword") != string.Empty)
        {
            return true;
        }
        return false;
    }
    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        // Zone setup happens only on the first request. On postbacks the visibility set by the
        // actions is kept.
        if (!IsPostBack)
        {
            if (Fetch.Get("action") == "edit")
            {
                ModifyQuestionZone.Visible = true;
                ChangePasswordZone.Visible = false;

                H_SaveQuestion.DataSource = GetQuestionList();
                H_SaveQuestion.DataBind();
                DataTable dt = m_User.GetUserByUserID(user.UserID);
                if (!(dt.Rows.Count > 0))
                    WriteErrMsg("", Language.Get("Common/NotData"), "");
                // A user with no stored question or answer skips verification: the session key is
                // set here so SaveQuestion will accept the next post directly.
                if (dt.Rows[0]["Question"].ToString() == string.Empty || dt.Rows[0]["Answer"].ToString() == string.Empty)
                {
                    Session["QuestionAnswerID"] = user.UserID.ToString();
                    SaveQuestionZone.Visible = true;
                    EditQuestionZone.Visible = false;
                }
                H_UserQuestion.Text = dt.Rows[0]["Question"].ToString();
            }
            else
            {
                ModifyQuestionZone.Visible = false;
                ChangePasswordZone.Visible = true;
            }
        }
    }

    protected void ModifyQuestion()
    {
        string UserAnswer = Fetch.Post("H_UserAnswer");

        DataTable dt = m_User.GetUserByUserID(user.UserID);
        if (!(dt.Rows.Count > 0))
            WriteErrMsg("", Language.Get("Common/NotData"), "");
        if (dt.Rows[0]["Question"].ToString() == string.Empty || dt.Rows[0]["Answer"].ToString() == string.Empty)
        {
            Session["QuestionAnswerID"] = user.UserID.ToString();
            SaveQuestionZone.Visible = true;
            fieldId.Visible = true;
            EditQuestionZone.Visible = false;
        }
        else
        {
            // The answer is hashed to 32 characters before being compared with the stored Answer
            // column.
            UserAnswer = Md5(UserAnswer, 32);

            if (!Text.CheckMd5Text(dt.Rows[0]["Answer"].ToString(), UserAnswer))
            {
                WriteErrMsg("", Language.Get("PassPort/AnswerErr"), "");
            }
            // Marks this user as verified for the following SaveQuestion post and prefills the
            // form with the stored email.
            Session["QuestionAnswerID"] = user.UserID.ToString();

            SaveQuestionZone.Visible = true;            
            fieldId.Visible = true;
            fieldzq.Visible = false;
            EditQuestionZone.Visible = false;
            H_UserEmail.Text = dt.Rows[0]["Email"].ToString();
        }
    }

    protected void SaveQuestion()
    {
        string SaveQuestion = Fetch.GetOrPost("H_SaveQuestion");
        string SaveAnswer = Fetch.GetOrPost("H_SaveAnswer");
        string UserEmail = Fetch.GetOrPost("H_UserEmail");

        if (SaveQuestion == string.Empty)
            WriteErrMsg("", Language.Get("Common/Fail", "请选择问题！"), "");
        // Rejects a save unless ModifyQuestion or Page_Load set the session key for this same
        // user. A key holding another user's ID is cleared before the error is written.
        if (Session["QuestionAnswerID"] == null)
            WriteErrMsg("", Language.Get("Common/Fail", ""), "?action=edit");
        if (Session["QuestionAnswerID"].ToString() != user.UserID.ToString())
        {
            Session["QuestionAnswerID"] = null;
            WriteErrMsg("", Language.Get("Common/Fail", ""), "?action=edit");
        }

        DataTable dt = m_User.GetUserByUserID(user.UserID);
        if (!(dt.Rows.Count > 0))
            WriteErrMsg("", Language.Get("Common/NotData"), "");
        // An email equal to the stored one, ignoring case, is replaced with an empty string, so
        // UpdatePassport and Integrate receive an empty email when it was not changed.
        if (UserEmail.ToLower() == dt.Rows[0]["Email"].ToString().ToLower())
        {
            UserEmail = "";
        }

        SaveAnswer = Md5(SaveAnswer, 32);
        // The empty second argument is the password slot, so only email, question and the hashed
        // answer are passed. The session key is cleared after success, so another save needs a new
        // check.
        if (m_User.UpdatePassport(user.UserID, "", UserEmail, SaveQuestion, SaveAnswer))
        {
            Session["QuestionAnswerID"] = null;
            if (config["HLIntegration"].ToString() == "1")
            {
                MelneNex.Web.Integrate working = new MelneNex.Web.Integrate(conn);
                working.ComeUrl = m_ComeUrl;
                working.Send("Modify", user.UserName, user.Password, UserEmail, SaveQuestion, SaveAnswer, 0, user.Password, other);
            }
            else {

                if (m_ComeUrl == "")
                {
                    m_ComeUrl = "/";
                }
                WriteSuccessMsg("", Language.Get("Common/Success"), m_ComeUrl);
            }
        }
        else
        {
            WriteErrMsg("", Language.Get("Common/Fail"), "");
        }
    }
    /// <summary>
    /// Returns a rule code for a new password: 1 for letters only, 2 for digits only or an optional
    /// sign plus digits, 0 for a length outside 6 to 20, 3 for one repeated character, 4, 5 or 6
    /// when the whole password sits inside a digit or alphabet run, and -1 when all checks pass.
    /// The checks run in that order, so "abc" yields 1 rather than 0, and an empty string matches
    /// the digit pattern and yields 2.
    /// </summary>
    public int checkpassword(string password) {
        Regex oRegex = new Regex("^[A-Za-z]+$");/*  ^[A-Za-z]+$    */
        if (oRegex.IsMatch(password))
        {
            //"仅输入了字母";
            return 1;
        }
        if (Regex.IsMatch(password, @"^([+-]?)\d*$"))
        {
            //"仅输入了数字";
            return 2;
        }
        
        char[] chars = password.ToCharArray();
        
        if (chars.Length < 6 || chars.Length > 20)
        { return 0; }
        int i = 0;

        // Stops at the first character that differs from the first one. i reaches the length only
        // when all characters are equal; for example, "######" returns 3.
        for (; i < chars.Length; i++)
        {
            if (chars[0] != chars[i])
                break;
        }
        if (i == chars.Length)
        {
            //"不能包含重复相同字符来设置密码";
            return 3;
        }
        
        string nexnum = "01234567890";

        // IndexOf with the password as its argument tests whether the whole password occurs inside
        // the sequence, not whether the sequence occurs inside the password.
        if (nexnum.IndexOf(password) != -1)
        {
            // "包含连续数字";
            return 4;
        }
        
        string nexchar = "abcdefghijklmnopqrstuvwxyz";
        if (nexchar.IndexOf(password) != -1)
        {
            // "包含连续小写字母";
            return 5;
        }
        string exnexchar = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        if (exnexchar.IndexOf(password) != -1)
        {
            //"包含连续大写字母";
            return 6;
        }
        return -1;
    }
    protected void ModifyPWD()
    {
        string OldPassword = Fetch.GetOrPost("H_OldPassword");
        string NewPassword = Fetch.GetOrPost("H_NewPassword");
        string RePassword = Fetch.GetOrPost("H_RePassword");
        
        // Each branch calls checkpassword again and registers an alert script for codes 0 to 6.
        // Only -1 reaches the save branch.
        if (checkpassword(NewPassword) == 0 && checkpassword(NewPassword) != -1)
        {
            Page.ClientScript.RegisterStartupScript(this.GetType(), "Test", "<script>alert('密码长度不对!');</script>");
        }
        else if (checkpassword(NewPassword) == 1 && checkpassword(NewPassword) != -1)
        {
            Page.ClientScript.RegisterStartupScript(this.GetType(), "Test", "<script>alert('不能全部是字符!');</script>");
        }
        else if (checkpassword(NewPassword) == 2 && checkpassword(NewPassword) != -1)
        {
            Page.ClientScript.RegisterStartupScript(this.GetType(), "Test", "<script>alert('不能全部是数字!');</script>");
        }
        else if (checkpassword(NewPassword) == 3 && checkpassword(NewPassword) != -1)
        {
            Page.ClientScript.RegisterStartupScript(this.GetType(), "Test", "<script>alert('您设置的密码有误，不能设置连续相同的字符或数字');</script>");
        }
        else if (checkpassword(NewPassword) == 4 || checkpassword(NewPassword) == 5 || checkpassword(NewPassword) == 6)
        {
           Page.ClientScript.RegisterStartupScript(this.GetType(), "Test", "<script>alert('您设置的密码有误，密码应该由6-16个英文字母、数字或符号组成!');</script>");
        }
        else
        {

            // The steps run in this order: confirm the two new values match, verify the hashed old
            // password against the stored Password column, then store the hashed new password with
            // empty email, question and answer.
            if (NewPassword != RePassword)
                WriteErrMsg("", Language.Get("PassPort/rePasswordErr"), "");

            OldPassword = Md5(OldPassword, 32);
            DataTable dt = m_User.GetUserByUserID(user.UserID);
            if (!(dt.Rows.Count > 0))
                WriteErrMsg("", Language.Get("Common/NotData"), "");
            if (!Text.CheckMd5Text(dt.Rows[0]["Password"].ToString(), OldPassword))
            {
                WriteErrMsg("", Language.Get("PassPort/PasswordErr"), "");
            }

            NewPassword = Md5(NewPassword, 32);
            if (m_User.UpdatePassport(user.UserID, NewPassword, "", "", ""))
            {
                if (config["HLIntegration"].ToString() == "1")
                {
                    MelneNex.Web.Integrate working = new MelneNex.Web.Integrate(conn);
                    working.ComeUrl = m_ComeUrl;
                    // Sends the hashed new password together with user.Password as held by the
                    // member object.
                    working.Send("Modify", user.UserName, NewPassword, "", "", "", 0, user.Password, other);
                }
                else
                {
                    WriteSuccessMsg("", Language.Get("Common/Success"), m_ComeUrl);
                }
            }
            else
            {
                WriteErrMsg("", Language.Get("Common/Fail"), "");
            }
        }
    }
    /// <summary>
    /// Both return buttons redirect to the same passport index page.
    /// </summary>
    protected void returnBt_Click(object sender, EventArgs e)
    {

        Response.Redirect("/Member/PassportIndex.aspx");
    }
    protected void returnBt2_Click(object sender, EventArgs e)
    {
        Response.Redirect("/Member/PassportIndex.aspx");
    }
}
