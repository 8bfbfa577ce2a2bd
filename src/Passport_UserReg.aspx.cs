/*
 * Handles new-member sign-up. Page_Init refuses registration when HL_Group is empty, then
 * SelectRegWay routes the request. Ajax name and code checks are answered directly. A signed
 * outside post (UserName, Password, Email) goes through InitOutReg. The page's own form post (H_
 * fields) goes through InitReg. Both fill the shared Reg* fields and call RegUser, which validates
 * the input, collects optional profile columns, creates the account through ucApi.Func or locally,
 * sends the RegConfirm notice, logs the user in and reports the result. Requests that reach
 * Page_Load get the blank form prepared by InitPage.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Data;
using MelneNex.Web;
using System.Text.RegularExpressions;

public partial class Passport_UserReg : MelneNex.Web.Shop.Shop
{
    /// <summary>
    /// Set to 1 only in SelectRegWay before InitOutReg; RegUser reads it to skip the RePassword
    /// match, which outside posts do not send.
    /// </summary>
    private int isOutWebSite = 0;
    /// <summary>
    /// Return address after sign-up; RegUser may replace it per RegURLSet and falls back to SiteUrl
    /// when it is empty.
    /// </summary>
    private string m_ComeUrl = "";
    /// <summary>
    /// Free-form value from the caller, passed unchanged to Integrate.Send.
    /// </summary>
    private string RegOther = "";
    

    /// <summary>
    /// Created on first access with the page's shared conn and reused for the rest of the request;
    /// the three properties below follow the same lazy pattern.
    /// </summary>
    private UserBll _user;
    protected UserBll m_User
    {
        get
        {
            if (_user == null)
            {
                _user = new UserBll(conn);
                return _user;
            }
            else
                return _user;
        }
    }


    private MessageBll _msg;
    protected MessageBll m_msg
    {
        get
        {
            if (_msg == null)
            {
                _msg = new MessageBll(conn);
                return _msg;
            }
            else
                return _msg;
        }
    }


    private Email _email;
    protected Email m_email
    {
        get
        {
            if (_email == null)
            {
                _email = new Email();
                return _email;
            }
            else
                return _email;
        }
    }

    private MobileMessage _mmsg;
    protected MobileMessage m_mmsg
    {
        get
        {
            if (_mmsg == null)
            {
                _mmsg = new MobileMessage();
                return _mmsg;
            }
            else
                return _mmsg;
        }
    }
    /// <summary>
    /// Filled only when RegConfirm is "3", where it becomes the SMS target.
    /// </summary>
    private string MobilePhone = "";
    private string fields = "";
    private string fields_infr = "";
    private IDbDataParameter[] param = null;
    private IDbDataParameter[] param_infr = null;
    private ArrayList al = new ArrayList();
    private ArrayList al_infr = new ArrayList();

    /// <summary>
    /// RegPassword and RegAnswer hold the values stored with the account: InitReg hashes them with
    /// Md5, while InitOutReg keeps them as received. O_RegPassword, Regpwd and O_RegAnswer keep the
    /// posted text for the messages and the ucApi call.
    /// </summary>
    private string RegUserName = "";
    private string RegPassword = "";
    private string O_RegPassword = "";
    private string RegQuestion = "";
    private string O_RegAnswer = "";
    private string RegAnswer = "";
    private string RegEmail = "";
    private int RegSex = 0;
    private string Regpwd = "";
    /// <summary>
    /// The group check runs before SelectRegWay, because SelectRegWay can process a whole
    /// registration during Init. The member selector is shown only when JustMenberType finds a
    /// group with IsShow set.
    /// </summary>
    protected void Page_Init(object sender, EventArgs e)
    {
        if (!ExistGroup())
        {
            WriteErrMsg("", "对不起，该网站的管理员已禁用注册！", "");
        }
        else
        {
            SelectRegWay();
            if (JustMenberType())
            {
                tabMember.Visible = true;
                DataBindMenber();
            }
            else
                tabMember.Visible = false;
        }
    }

    /// <summary>
    /// Returns the DataPath of a freshly created ShopConfigBll.
    /// </summary>
    public string GetShopConfigPath()
    {
        ShopConfigBll sc = new ShopConfigBll();
        return sc.DataPath;
    }


    /// <summary>
    /// 判断是否有会员组可供选择，如果没有选择的话，就不显示这个选项．
    /// </summary>
    public bool JustMenberType()
    {
        // Counts rows whose IsShow text is "1". An empty table, or one with only hidden groups,
        // yields false, so ExistGroup can pass while the selector stays hidden and RegUser keeps
        // GroupId 1.
        int flag = 0;
        DataTable dt = conn.GetDataTable("select * from HL_Group");
        if (dt.Rows.Count > 0)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["IsShow"].ToString() == "1")
                {
                    flag = flag + 1;
                }
            }
            if (flag > 0)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Counts all groups regardless of IsShow.
    /// </summary>
    public bool ExistGroup()
    {
        return conn.ExecuteCount("select count(*) from HL_Group") > 0;
    }
    /// <summary>
    /// 动态会价组制动Radio List
    /// </summary>
    protected void DataBindMenber()
    {
        
        // Only groups with IsShow=1 are bound; preselecting the first item makes the form post
        // carry a group id that RegUser can parse.
        RadioMemberList.DataTextField = "GroupName";
        RadioMemberList.DataValueField = "GroupID";
        RadioMemberList.DataSource = conn.GetDataSet("select GroupName,GroupID from HL_Group where IsShow=1");
        RadioMemberList.DataBind();
        if (RadioMemberList.Items.Count > 0)
        {
            RadioMemberList.Items[0].Selected = true;
        }
        


    }

    /// <summary>
    /// EnableReg is checked first. The Ajax actions CheckReg and CheckCode write their answer and
    /// end the response.
    /// </summary>
    protected void SelectRegWay()
    {
        if (config["EnableReg"].ToString() != "1")
            WriteErrMsg("", Language.Get("PassPort/CloseReg"), "");
        if (Fetch.Get("Action") == "CheckReg")
            CheckUserReg();
        if (Fetch.Get("Action") == "CheckCode")
            CheckCertifyCode();
        // The outside-post test comes before the login check, so an existing login session in the
        // browser does not block a server-to-server registration.
        if (isOutWebPost())
        {
            isOutWebSite = 1;
            InitOutReg();
            Response.End();
        }
        if (user.CheckUserLogin())
            WriteErrMsg("", Language.Get("PassPort/isLogin"), "");
        if (isPost())
        {
            InitReg();
            Response.End();
        }

        // When RegPageSet names another page (compared case-insensitively with the current URL),
        // visitors are redirected there instead of seeing this form.
        if (!String.IsNullOrEmpty(config["RegPageSet"].ToString()))
        {
            if (config["RegPageSet"].ToString().ToLower() != Fetch.CurrentUrl.ToLower())
            {
                Response.Redirect(config["RegPageSet"].ToString());
                Response.End();
            }
        }
    }

    /// <summary>
    /// 第三方系统注册接口
    /// </summary>
    protected void InitOutReg()
    {
        // Outside registration is accepted only when HLIntegration is "1".
        if (config["HLIntegration"].ToString() != "1")
        {
            WriteErrMsg("", Language.Get("Common/PoassPortNotStart"), "");
        }
        String code = Fetch.GetOrPost("Code");
        // The encoding defaults to gb2312; a Code of "utf-8" or "utf8" in any letter case switches
        // to UTF-8. UserName and Question are read with that encoding.
        Encoding myEncoding = Encoding.GetEncoding("gb2312");
        string UserNameUtf8 = "";
        if (code != string.Empty)
        {
            if (code.ToLower() == "utf-8"||code.ToLower() == "utf8")
            {
                myEncoding = Encoding.UTF8;
            }
        }
        RegUserName = Fetch.GetOrPost("UserName",myEncoding);
        // The name is URL-decoded again with the same encoding; this decoded form, lowercased, is
        // what the signature covers.
        UserNameUtf8 = HttpUtility.UrlDecode(RegUserName, myEncoding);
        RegPassword = Fetch.GetOrPost("Password");
        RegQuestion = Fetch.GetOrPost("Question", myEncoding);
        RegAnswer = Fetch.GetOrPost("Answer");
        RegEmail = Fetch.GetOrPost("Email");
        RegOther = Fetch.GetOrPost("Other");


        // Sex is converted only when present; a non-numeric value makes Convert.ToInt32 throw.
        if (Fetch.GetOrPost("Sex") != string.Empty)
            RegSex = Convert.ToInt32(Fetch.GetOrPost("Sex"));
        m_ComeUrl = Text.GetComeUrl(Fetch.GetOrPost("ComeUrl"));
        string O_sign = Fetch.GetOrPost("Sign");
        // The expected signature is the 32-character Md5 of the lowercased name, then the password
        // as received, then SecurityKey. For example, name "Bob", password "x1" and key K give
        // Md5("bobx1K"); Text.CheckMd5Text compares it with the posted Sign.
        string N_sign = Md5(UserNameUtf8.ToLower() + RegPassword + config["SecurityKey"].ToString(), 32);
        if (!Text.CheckMd5Text(O_sign, N_sign))
        {
            WriteErrMsg("", Language.Get("PassPort/VerifiyErr"), "");
        }
        // The password is not hashed here: all three password fields get the received value, so
        // the account stores what the caller sent.
        O_RegPassword = RegPassword;
        Regpwd = RegPassword;
        O_RegAnswer = RegAnswer;
        RegUser();
    }

    /// <summary>
    /// pasport 普通注册接口
    /// </summary>
    protected void InitReg()
    {
        RegUserName = Fetch.Post("H_UserName");
        RegQuestion = Fetch.Post("H_UserQuestion");
        RegPassword = Fetch.Post("H_UserPassword");
        Regpwd = RegPassword;
        O_RegPassword = RegPassword;
        // The plain password is kept in Regpwd and O_RegPassword before RegPassword is replaced by
        // its Md5 hash.
        RegPassword = Md5(RegPassword, 32);
        O_RegAnswer = Fetch.Post("H_UserAnswer");
        // An empty answer stays empty instead of becoming the hash of an empty string.
        if(O_RegAnswer!=string.Empty)
            RegAnswer = Md5(O_RegAnswer, 32);
        else
            RegAnswer = "";
        RegEmail = Fetch.Post("H_UserEmail");
        // H_UserSex must be numeric; Convert.ToInt32 throws on an empty or non-numeric value.
        RegSex = Convert.ToInt32(Fetch.Post("H_UserSex"));
        RegOther = Fetch.GetOrPost("H_Other");

        // The captcha is checked only when EnableRegCode is "1".
        if (config["EnableRegCode"].ToString() == "1")
        {
            if (!CheckValidateCode(Fetch.Post("CheckCode")))
            {
                WriteErrMsg("", Language.Get("PassPort/CheckCodeErr"), "");
            }
        }
        
        
        m_ComeUrl = Text.GetComeUrl(Fetch.GetOrPost("H_ComeUrl"));
        RegUser();
    }
    protected bool isOutWebPost()
    {
        // All three fields must be non-empty in the POST body; query-string values do not count
        // here, even though InitOutReg reads them with GetOrPost.
        if (Fetch.Post("UserName") != string.Empty && Fetch.Post("Password") != string.Empty && Fetch.Post("Email") != string.Empty)
        {
            return true;
        }
        else
            return false;
    }

    protected bool isPost()
    {
        if (Fetch.Post("H_UserName") != string.Empty && Fetch.Post("H_UserPassword") != string.Empty && Fetch.Post("H_UserEmail") != string.Empty)
        {
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Reached only when Init did not end the response. The hidden H_ComeUrl gets the cleaned
    /// ComeUrl; on a first visit InitPage then replaces it with the raw value or the referrer.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        H_ComeUrl.Value = m_ComeUrl = Text.GetComeUrl(Fetch.GetOrPost("ComeUrl"));
        if (!IsPostBack)
        {
            InitPage();
        }
    }

    /// <summary>
    /// 开始注册用户
    /// </summary>
    protected void RegUser()
    {

        if (m_User.CheckUserExist("UserName", RegUserName))
            WriteErrMsg("", Language.Get("PassPort/UserNameExist"), "");
        if (CheckBanUserRegName(RegUserName))
        {
            WriteErrMsg("", Language.Get("PassPort/NameRestric"), "");
        }
        // RegNameSet "1" requires digits only. "2" requires a name that CheckChineaseName accepts.
        // "3" rejects such names. Any other value applies no rule.
        string RegNameSet = config["RegNameSet"].ToString();
        if (RegNameSet != "0" && RegNameSet != null)
        {
            switch (RegNameSet)
            {
                case "1"://必须是数字
                    if (!Text.IsNumber(RegUserName))
                        WriteErrMsg("", Language.GetAdminMsg("PassPort/NameNumber"), "");
                    break;
                case "2"://必须是汉字
                    if (!Text.CheckChineaseName(RegUserName))
                        WriteErrMsg("", Language.GetAdminMsg("PassPort/NameEn"), "");
                    break;
                case "3"://必须是字母
                    if (Text.CheckChineaseName(RegUserName))
                        WriteErrMsg("", Language.GetAdminMsg("PassPort/NameCn"), "");
                    break;
            }
        }
        // The defaults 1 and 50 hold when parsing fails. If only RegNameMax fails, RegNameMin
        // keeps its parsed value and the maximum stays 50.
        int RegNameMin = 1;
        int RegNameMax = 50;
        try
        {
            RegNameMin = Convert.ToInt32(config["RegNameMin"].ToString());
            RegNameMax = Convert.ToInt32(config["RegNameMax"].ToString());
        }
        catch
        {
        }
        if (!CheckNameLength(RegUserName, RegNameMin, RegNameMax))
        {
            WriteErrMsg("", Language.Get("PassPort/NameLengErr"), "");
        }
        // Only form registrations must match the RePassword field, read from query or post.
        if (isOutWebSite == 0)
        {
            if (O_RegPassword != Fetch.GetOrPost("RePassword"))
            {
                WriteErrMsg("", Language.Get("PassPort/rePasswordErr"), "");
            }
        }
        if (O_RegPassword.Length < 2)
        {
            WriteErrMsg("", Language.Get("PassPort/PasswordLengErr"), "");
        }

        // checkpassword codes map to messages: 0 length, 1 letters only, 2 digits only, 3 one
        // repeated character, and 4 to 6 share one message for runs of consecutive characters.
        // Only -1 reaches the else branch, which holds the rest of registration. Because the
        // letter and digit tests run before the length test, "abc" is reported as letters only.
        if (checkpassword(O_RegPassword) == 0 && checkpassword(O_RegPassword) != -1)
            WriteErrMsg("", "密码长度不对", "");
        else if (checkpassword(O_RegPassword) == 1 && checkpassword(O_RegPassword) != -1)
            WriteErrMsg("", "密码不能全部是字符", "");
        else if (checkpassword(O_RegPassword) == 2 && checkpassword(O_RegPassword) != -1)
            WriteErrMsg("", "密码不能全部是数字", "");
        else if (checkpassword(O_RegPassword) == 3 && checkpassword(O_RegPassword) != -1)
            WriteErrMsg("", "您设置的密码有误，不能设置连续相同的字符或数字", "");
        else if (checkpassword(O_RegPassword) == 4 || checkpassword(O_RegPassword) == 5 || checkpassword(O_RegPassword) == 6)
            WriteErrMsg("", "您设置的密码有误，密码应该由6-16个英文字母、数字或符号组成!", "");
        else
        {
        // RegIPOnce is a number of minutes. The newest HL_User row with the same RegIP blocks the
        // request while its RegTime plus that interval is later than now. For example, with 30
        // minutes, a registration at 10:00 blocks until 10:30, so a request at 10:20 is refused. A
        // non-numeric setting leaves Ipmin at 0 and skips the check.
        if (config["RegIPOnce"].ToString() != string.Empty && config["RegIPOnce"].ToString() != "0")
        {
            int Ipmin = 0;
            try
            {
                Ipmin = Convert.ToInt32(config["RegIPOnce"].ToString());
            }
            catch
            { }
            if (Ipmin > 0)
            {
                DataTable dt_ip = conn.GetDataTable("Select Top 1 RegIP,RegTime From [HL_User] Where RegIP='" + (Fetch.UserIp ?? "").Replace("'", "''") + "' Order By UserID Desc");
                if (dt_ip.Rows.Count > 0)
                {
                    if (Convert.ToDateTime(dt_ip.Rows[0]["RegTime"].ToString()).AddMinutes(Ipmin) > DateTime.Now)
                    {
                        WriteErrMsg("", Language.Get("PassPort/IPRegTime",Ipmin.ToString()), "");
                    }
                }
            }
        }
        if (String.IsNullOrEmpty(RegEmail))
            WriteErrMsg("", Language.Get("PassPort/EmailNull"), "");
        if (!Text.CheckEmail(RegEmail))
        {
            WriteErrMsg("", Language.Get("PassPort/EmailErr"), "");
        }
        AppSetings setting = new AppSetings();
        // Email uniqueness is enforced when EnableEmailOnce is "0". With UC_ONorOFF set to ON,
        // ucApi codes -4, -5 and -6 each get their own message; otherwise the local HL_User table
        // is checked.
        if (config["EnableEmailOnce"].ToString() == "0")
        {
            if (setting.GetConfig("UC_ONorOFF") == "ON")
            {
                int emailCheck = ucApi.Func.uc_user_checkemail(RegEmail);
                if (emailCheck == -4)
                    WriteErrMsg("", "Email 格式有误", "");
                else if (emailCheck == -5)
                    WriteErrMsg("", "Email 不允许注册", "");
                else if (emailCheck == -6)
                    WriteErrMsg("", "Email已经存在", "");
            }
            else
            {
                if (m_User.CheckUserExist("Email", RegEmail))
                {
                    WriteErrMsg("", Language.Get("PassPort/EmailExist"), "");
                }

            }
        }
        if (config["RegBanEmail"].ToString() != "")
        {
            string EmailArr = config["RegBanEmail"].ToString();
            if (EmailArr != string.Empty)
            {
                string[] arr = EmailArr.Split(',');
                bool isBan = false;
                for (int i = 0; i < arr.Length; i++)
                {
                    if (RegEmail.Substring(RegEmail.IndexOf("@") + 1).ToLower() == arr[i].Trim().ToLower())
                    {
                        isBan = true;
                        break;
                    }
                }
                if (isBan)
                    WriteErrMsg("", Language.Get("PassPort/EmailRestric"), "");
            }
        }
        
        // All four settings must parse as integers. RegPresent1 becomes GoldCoin and RegPresent2
        // becomes Ticket. RegPresent3 and RegPresent4 go to AddUser, and RegPresent4 is also the
        // experience amount added below.
        int RegPresent1 = Convert.ToInt32(config["RegPresent1"].ToString());
        int RegPresent2 = Convert.ToInt32(config["RegPresent2"].ToString());
        int RegPresent3 = Convert.ToInt32(config["RegPresent3"].ToString());
        int RegPresent4 = Convert.ToInt32(config["RegPresent4"].ToString());
        // GroupId stays 1 unless selectable groups exist and the posted radio value parses as an
        // integer.
        int GroupId = 1;
        if (JustMenberType())
        {
            
            int postedGroupId;
            if (int.TryParse(Fetch.Post("RadioMemberList"), out postedGroupId))
                GroupId = postedGroupId;
        }
        int Locked = 0;
        string checkNum = "";
        // RegConfirm "1" needs no check. "2" locks the account and makes a check number. "3" does
        // the same and also requires a valid MobilePhone. "4" locks without a number for admin
        // review. The group query below also locks the account when the chosen group has Locked=1,
        // whatever RegConfirm says.
        string c = config["RegConfirm"].ToString();
        switch (c)
        {
            case "1":
                break;
            case "2":
                Locked = 1;
                checkNum = MakePassword();
                break;
            case "3":
                MobilePhone = Fetch.Post("MobilePhone");
                if (MobilePhone == string.Empty)
                    WriteErrMsg("", Language.Get("PassPort/NeadMobile"), "");
                if (!Text.CheckMobilePhone(MobilePhone))
                    WriteErrMsg("", Language.Get("PassPort/MobileErr"), "");
                Locked = 1;
                checkNum = MakePassword();
                break;
            case "4":
                Locked = 1;
                break;
        }
        // GroupId is an int, so only digits are concatenated into this query.
        if (conn.ExecuteCount("select count(Locked) from HL_Group where GroupID=" + GroupId + " and Locked=1") > 0)
        {
            Locked = 1;
        }

        // Each posted, non-empty profile value adds a placeholder and a parameter to the
        // HL_UserInfo lists.
        GetOptionalParam("HL_UserInfo","MobilePhone", DbType.String);
        GetOptionalParam("HL_UserInfo", "Country", DbType.String);
        GetOptionalParam("HL_UserInfo", "City", DbType.String);
        GetOptionalParam("HL_UserInfo", "ZipCode", DbType.String);
        GetOptionalParam("HL_UserInfo", "Address", DbType.String);
        GetOptionalParam("HL_UserInfo", "ComeFrom", DbType.String);
        GetOptionalParam("HL_UserInfo", "Birthday", DbType.String);
        GetOptionalParam("HL_UserInfo", "Nation", DbType.String);
        GetOptionalParam("HL_UserInfo", "TrueName", DbType.String);
        GetOptionalParam("HL_UserInfo", "IDCard", DbType.String);
        GetOptionalParam("HL_UserInfo", "Eductation", DbType.String);
        GetOptionalParam("HL_UserInfo", "GraduteSchool", DbType.String);
        GetOptionalParam("HL_UserInfo", "ICQ", DbType.String);
        GetOptionalParam("HL_UserInfo", "OICQ", DbType.String);
        GetOptionalParam("HL_UserInfo", "MSN", DbType.String);
        GetOptionalParam("HL_UserInfo", "HomePage", DbType.String);
        GetOptionalParam("HL_UserInfo", "HomePhone", DbType.String);
        GetOptionalParam("HL_UserInfo", "Fax", DbType.String);
        GetOptionalParam("HL_UserInfo", "Taobaowangwang", DbType.String);
        GetOptionalParam("HL_UserInfo", "IDCardPhoto", DbType.String);

        //扩展字段
        if (checkNum != string.Empty)
        {
            fields += "@CheckNum,";
            al.Add(conn.CreateParameter("@CheckNum", DbType.String, checkNum));
        }
        if (RegPresent2 > 0)
        {
            fields += "@Ticket,";
            al.Add(conn.CreateParameter("@Ticket", DbType.Int32, RegPresent2));
        }
        if (RegPresent1 > 0)
        {
            fields += "@GoldCoin,";
            al.Add(conn.CreateParameter("@GoldCoin", DbType.Int32, RegPresent1));
        }

        //扩展字段
        if (al != null && fields != "")
        {
            fields = fields.Remove(fields.Length - 1);
            param = new IDbDataParameter[al.Count];
            al.CopyTo(param, 0);
        }
        if (al_infr != null && fields_infr != "")
        {
            fields_infr = fields_infr.Remove(fields_infr.Length - 1);
            param_infr = new IDbDataParameter[al_infr.Count];
            al_infr.CopyTo(param_infr, 0);
        }
        bool addResult = false;
        int userid = 0;
        string serialnumber = "";
        // On the ucApi path, SerialNumber is the newest row's value plus 1, or 1000000 when there
        // are no rows or the value is null. ucApi registration returns the new id, and -1 to -6
        // each map to a refusal message. The returned id is used for AddUser and for experience.
        // The uc_user_synlogin output is registered as a startup script.
        if (setting.GetConfig("UC_ONorOFF") == "ON")
        {
            DataTable dt = DbHelperSQL.GetDataTable("select top 1 SerialNumber " +
" from HL_User " +
" order by UserID Desc");
            if (dt.Rows.Count <= 0 || dt.Rows[0]["SerialNumber"] is DBNull)
            {
                serialnumber = "1000000";
            }
            else
            {
                serialnumber = (Convert.ToInt64(dt.Rows[0]["SerialNumber"]) + 1).ToString();
            }

            int UcUserRegResult = ucApi.Func.uc_user_register(RegUserName, Regpwd, RegEmail);
            if (UcUserRegResult == -1)
                WriteErrMsg("", "用户名不合法", "");
            else if (UcUserRegResult == -2)
                WriteErrMsg("", "包含不允许注册的词语", "");
            else if (UcUserRegResult == -3)
                WriteErrMsg("", "用户名已经存在", "");
            else if (UcUserRegResult == -4)
                WriteErrMsg("", "Email 格式有误", "");
            else if (UcUserRegResult == -5)
                WriteErrMsg("", "Email 不允许注册", "");
            else if (UcUserRegResult == -6)
                WriteErrMsg("", "该 Email 已经被注册", "");
            else
            {
                addResult = m_User.AddUser(serialnumber, UcUserRegResult, RegUserName, RegPassword, RegEmail,
                RegQuestion, RegAnswer, RegSex, GroupId, RegPresent4, Locked, RegPresent3, Fetch.UserIp, fields, fields_infr, param, param_infr);
            }
           
            if (RegPresent4 > 0)
            {
                UserExpAction ueact = new UserExpAction(conn);
                ueact.AddUserExp(UcUserRegResult, RegPresent4, 1, Language.Get("PassPort/AddUserExp"));
            }
            string synlogin = ucApi.Func.uc_user_synlogin(UcUserRegResult);
            ClientScript.RegisterStartupScript(GetType(), "synlogin", synlogin);

        }
        else
        {
            // On the local path, UserID is the current maximum plus 1; MAX over an empty table
            // gives null, which yields 1. SerialNumber comes from the newest row plus 1, or
            // 1000000.
            DataTable dt = DbHelperSQL.GetDataTable("select top 1 max(UserID) as UserID," +
            "(select top 1 b.SerialNumber from HL_User as b order by b.UserID Desc) as SerialNumber " +
            " from dbo.HL_User");

            if (dt.Rows[0]["UserID"] is DBNull || dt.Rows.Count <= 0)
            {
                userid = 1;
            }
            else
            {
                userid = Convert.ToInt32(dt.Rows[0]["UserID"]) + 1;
            }
            if (dt.Rows[0]["SerialNumber"] is DBNull || dt.Rows.Count <= 0)
            {
                serialnumber = "1000000";
            }
            else
            {
                serialnumber = (Convert.ToInt32(dt.Rows[0]["SerialNumber"]) + 1).ToString();
            }
            addResult = m_User.AddUser(serialnumber, userid, RegUserName, RegPassword, RegEmail,
                RegQuestion, RegAnswer, RegSex, GroupId, RegPresent4, Locked, RegPresent3, Fetch.UserIp, fields, fields_infr, param, param_infr);
            if (RegPresent4 > 0)
            {
                UserExpAction ueact = new UserExpAction(conn);
                ueact.AddUserExp(userid, RegPresent4, 1, Language.Get("PassPort/AddUserExp"));
            }
        }

        if (!addResult)
        {
            WriteErrMsg("", Language.Get("PassPort/RegFail"), "");
        }
        string mail_smtp = config["MailSmtpServer"].ToString();
        string mail_user = config["MailServerUserName"].ToString();
        string mail_pwd = config["MailServerPassWord"].ToString();
        string mail_from = config["MailServerFrom"].ToString();
        string mail_subject = config["MailObject"].ToString();
        string mail_content = config["RegEmailContent"].ToString();

        // Only {$SiteName$} is substituted in the subject.
        mail_subject = mail_subject.Replace("{$SiteName$}", config["SiteName"].ToString());
        // RegConfirm "1" mails the credentials. "2" mails them with {$CheckNum$}. "3" sends the
        // same template by SMS to MobilePhone. "4" posts an internal message to the admin with the
        // HTML-encoded user name. Any other value sends nothing.
        switch (c)
        {
            case "1"://无需验证
                mail_content = mail_content.Replace("{$UserName$}", RegUserName);
                mail_content = mail_content.Replace("{$Password$}", O_RegPassword);
                mail_content = mail_content.Replace("{$Question$}", RegQuestion);
                mail_content = mail_content.Replace("{$Answer$}", O_RegAnswer);
                mail_content = mail_content.Replace("{$SiteURL$}", config["SiteUrl"].ToString());
                mail_content = mail_content.Replace("{$SiteName$}", config["SiteName"].ToString());
                m_email.SendEmail(mail_smtp, mail_user, mail_pwd, mail_from, mail_content, RegEmail, mail_subject);
                break;
            case "2"://邮件验证
                mail_content = mail_content.Replace("{$CheckNum$}", checkNum);
                mail_content = mail_content.Replace("{$UserName$}", RegUserName);
                mail_content = mail_content.Replace("{$Password$}", O_RegPassword);
                mail_content = mail_content.Replace("{$Question$}", RegQuestion);
                mail_content = mail_content.Replace("{$Answer$}", O_RegAnswer);
                mail_content = mail_content.Replace("{$SiteURL$}", config["SiteUrl"].ToString());
                mail_content = mail_content.Replace("{$SiteName$}", config["SiteName"].ToString());
                m_email.SendEmail(mail_smtp, mail_user, mail_pwd, mail_from, mail_content, RegEmail, mail_subject);
                break;
            case "3"://手机短信验证
                mail_content = mail_content.Replace("{$CheckNum$}", checkNum);
                mail_content = mail_content.Replace("{$UserName$}", RegUserName);
                mail_content = mail_content.Replace("{$Password$}", O_RegPassword);
                mail_content = mail_content.Replace("{$Question$}", RegQuestion);
                mail_content = mail_content.Replace("{$Answer$}", O_RegAnswer);
                mail_content = mail_content.Replace("{$SiteURL$}", config["SiteUrl"].ToString());
                mail_content = mail_content.Replace("{$SiteName$}", config["SiteName"].ToString());
                m_mmsg.Send(MobilePhone, mail_content, RegUserName);
                break;
            case "4"://管理员审核
                m_msg.AddMessage(Language.Get("Mobile/UserName"), "Users",
                    Language.Get("Admin/Mobile/UserClass"),
                    "<b>" + HttpUtility.HtmlEncode(RegUserName) + "</b> " + Language.Get("Admin/Mobile/Cfin"),
                    0, 0, 1, 0, Language.Get("Admin/Mobile/Admin"), "", 1);
                break;
        }
        // With RegSendMsg set to "1", a system message goes to the new user. Placeholders are
        // filled only when the template is non-empty; this template uses {$SiteUrl$}, while the
        // mail uses {$SiteURL$}.
        if (config["RegSendMsg"].ToString() == "1")
        {
            string msgContent = config["RegMsgContent"].ToString();
            if (msgContent != string.Empty)
            {
                msgContent = msgContent.Replace("{$UserName$}", RegUserName);
                msgContent = msgContent.Replace("{$SiteName$}", config["SiteName"].ToString());
                msgContent = msgContent.Replace("{$SiteUrl$}", config["SiteUrl"].ToString());
                msgContent = msgContent.Replace("{$Password$}", O_RegPassword);
                msgContent = msgContent.Replace("{$Question$}", RegQuestion);
                msgContent = msgContent.Replace("{$Answer$}", O_RegAnswer);
            }
            m_msg.AddMessage(Language.Get("Admin/Mobile/SAdmin"), "Users",
                Language.Get("Admin/Mobile/Syst"), msgContent,
                0, 0, 1, 0, RegUserName, "", 1);
        }

        // RegURLSet "1" returns to SiteUrl and "2" returns to RegURL; other values keep the
        // incoming ComeUrl, with an empty result falling back to SiteUrl.
        if (config["RegURLSet"].ToString() != string.Empty)
        {
            switch (config["RegURLSet"].ToString())
            {
                case "1":
                    m_ComeUrl = config["SiteUrl"].ToString();
                    break;
                case "2":
                    m_ComeUrl = config["RegURL"].ToString();
                    break;
            }
        }
        if (m_ComeUrl == string.Empty)
            m_ComeUrl = config["SiteUrl"].ToString();

        // Logs in with the stored password form so that user.UserID is filled for the HL_UserInfo
        // insert below.
        user.UserName = RegUserName;
        user.Password = RegPassword;
        user.UserLogin();

        // When no profile fields were posted, a bare HL_UserInfo row keyed by the new UserID is
        // inserted here.
        if (fields_infr == "")
            conn.Execute("insert into HL_UserInfo (UserID) values(" + user.UserID + ")");

        // With HLIntegration set to "1", Integrate sends a "Reg" event carrying both the stored
        // and the plain password. Its sendEnd script combines the success text ({$ComeUrl}
        // replaced) with a top-level redirect. Otherwise the success message is extended according
        // to RegConfirm.
        if (config["HLIntegration"].ToString() == "1")
        {
            Integrate Jifen = new Integrate(conn);
            Jifen.ComeUrl = m_ComeUrl;
            Jifen.sendEnd = Language.Get("PassPort/RegSuccess").Replace("{$ComeUrl}", m_ComeUrl) + ";top.location.href='" + m_ComeUrl + "';";
            Jifen.Send("Reg", RegUserName, RegPassword, RegEmail, RegQuestion, RegAnswer, 0, O_RegPassword, RegOther);
        }
        else
        {
            string Reslut = "注册成功！欢迎您的加入";
            if (c == "2")
                Reslut += Language.Get("PassPort/SendCheckEmail");
            if (c == "3")
                Reslut += Language.Get("PassPort/SendCheckMobilePhone");
            if (c == "4")
                Reslut += Language.Get("PassPort/WaifCheck");
            WriteSuccessMsg("", Reslut, m_ComeUrl);
        }
        }
    }

    /// <summary>
    /// 初始化网站数据
    /// </summary>
    protected void InitPage()
    {
        string closeInfo = config["CloseMessage"].ToString();
        string IsSetup = config["SiteName"].ToString();
        // The registration agreement text gets the site name substituted.
        string PageContent = RegProtocal.Get();
        if (PageContent.Contains("{$SiteName$}"))
            PageContent = PageContent.Replace("{$SiteName$}", IsSetup);
        string EnableEmailOnce = config["EnableEmailOnce"].ToString();
        string EnablePasswordCheck = config["EnablePasswordCheck"].ToString();
        string RegAnswerCheck = config["RegAnswerCheck"].ToString();
        string RegCheckQ = config["RegQuestion"].ToString();
        string RegCheckA = config["RegAnswer"].ToString();
        string EnableRegCode = config["EnableRegCode"].ToString();
        string RegSet = config["RegNameSet"].ToString();
        // The captcha block is hidden only when EnableRegCode is exactly "0".
        if (EnableRegCode == "0")
            EnableRegCheckCode.Visible = false;
        else
            EnableRegCheckCode.Visible = true;
        H_UserQuestion.DataSource = GetQuestionList();
        H_UserQuestion.DataBind();

        DateTime T = System.DateTime.Now;
        // ComeUrl falls back to the referrer. A missing referrer makes ToString throw, which the
        // empty catch absorbs, leaving the value empty. Each '&' is stored as "---" in the hidden
        // field.
        m_ComeUrl = Fetch.GetOrPost("ComeUrl");
        if (m_ComeUrl == string.Empty)
        {
            try
            {
                m_ComeUrl = Request.UrlReferrer.ToString();
            }
            catch
            {
            }
        }
        if (m_ComeUrl != string.Empty)
            H_ComeUrl.Value = m_ComeUrl.Replace("&", "---");
        int RegNameMin = 1;
        int RegNameMax = 50;
        try
        {
            RegNameMin = Convert.ToInt32(config["RegNameMin"]);
            RegNameMax = Convert.ToInt32(config["RegNameMax"]);
        }
        catch
        {
            RegNameMin = 1;
            RegNameMax = 50;
        }
        // The extra question block appears only when RegAnswerCheck is "1" and both the question
        // and the answer are configured.
        if (RegAnswerCheck == "1" && RegCheckA != "" && RegCheckQ != "")
        {
            RegProtected.Visible = true;
            RegCheckQuestion.Text = RegCheckQ;
        }
        else
            RegProtected.Visible = false;
        if (EnablePasswordCheck == "1")
            ShowPasswordCheck.Visible = true;
        else
            ShowPasswordCheck.Visible = false;

        // Blocking paste and the context menu makes the confirmation password be typed by hand.
        RePassword.Attributes.Add("onpaste", "return false");
        RePassword.Attributes.Add("oncontextmenu", "return false");
    }

    /// <summary>
    /// 检测用户名是否含有被禁用的词
    /// </summary>
    /// <param name="username">用户名</param>
    protected bool CheckBanUserRegName(string username)
    {
        // Any entry in the comma list found anywhere in the name bans it, ignoring case, so
        // "admin" bans "SuperAdmin1". An empty entry, such as one after a trailing comma, matches
        // every name, since every string contains the empty string.
        string UserArray = config["RegBanName"].ToString();
        if (UserArray == string.Empty)
        {
            return false;
        }
        else
        {
            string[] arry = UserArray.Split(',');
            for (int i = 0; i < arry.Length; i++)
            {
                if (username.ToLower().Contains(arry[i].Trim().ToLower()))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// 获取用户可选参数
    /// </summary>
    /// <param name="paramname">参数名</param>
    protected void GetOptionalParam(string tablename, string paramname, DbType db_type)
    {
       
        // An empty table name means hl_user. "hl_userinfo" in any letter case fills the _infr
        // lists; every other name fills the HL_User lists. Only non-empty posted values are added,
        // under the same name with "@" prepended.
        if(tablename==string.Empty)
            tablename="hl_user";
        if (tablename.ToLower() == "hl_userinfo")
        {
            if (Fetch.Post(paramname) != string.Empty)
            {
                fields_infr = fields_infr + "@" + paramname + ",";
                al_infr.Add(conn.CreateParameter("@" + paramname + "", db_type, Fetch.Post(paramname)));
            }
        }
        else
        {
            if (Fetch.Post(paramname) != string.Empty)
            {
                fields = fields + "@" + paramname + ",";
                al.Add(conn.CreateParameter("@" + paramname + "", db_type, Fetch.Post(paramname)));
            }
        }
    }

    /// <summary>
    /// Ajax 检测用户是否注册
    /// </summary>
    protected void CheckUserReg()
    {
        // Writes "True" or "False". With ucApi enabled, only a return value of 1 counts as
        // available. Otherwise, a banned name or an existing user name gives False.
        bool IsOk = true;
        string regname = Text.ReplaceBadChar(Fetch.Get("UserName"));
        AppSetings setting = new AppSetings();
        if (setting.GetConfig("UC_ONorOFF") == "ON")
        {
            int returnVal = ucApi.Func.uc_user_checkname(regname);
            if (returnVal == 1)
                IsOk = true;
            else
                IsOk = false;
        }
        else
        {
            IsOk = !CheckBanUserRegName(regname);
            if (IsOk)
            {
                UserBll m_User = new UserBll(conn);
                IsOk = !m_User.CheckUserExist("UserName", regname);
                IsOk = !m_User.CheckUserExist("UserName", regname);
            }
        }
        Response.Write(IsOk);
        Finish();
        Response.End();
    }
    public void CheckCertifyCode()
    {
        // Writes the boolean result of the captcha check for the posted ValidateCode, then ends
        // the response.
        Response.Write(CheckValidateCode(Fetch.Get("ValidateCode")));
        Response.End();
    }

    /// <summary>
    /// Tests run in order and the first hit returns: letters only gives 1; digits with an optional
    /// leading sign (or an empty string) give 2; a length outside 6 to 16 gives 0; the same
    /// character repeated, for example "######", gives 3. Then come the three ascending-sequence
    /// lookups, and -1 means accepted.
    /// </summary>
    public int checkpassword(string password)
    {
        Regex reg = new Regex("^[A-Za-z]+$");
        if (reg.IsMatch(password))
        {
            return 1;//密码不能全部是字符
        }
        if (Regex.IsMatch(password, @"^([+-]?)\d*$"))
        {
            return 2;//密码不能全部是数字
        }
      
            char[] pw = password.ToCharArray();
            if (password.Length<6 || password.Length>16)
            {
                return 0;//密码长短不合格
            }
            int i = 0;
            for (; i < password.Length; i++)
            {
                if (pw[0] != pw[i])
                {
                    break;
                }
            }
            // i reaches the full length only when the loop never broke, meaning every character
            // equals the first.
            if (i == pw.Length)
            {
                return 3;//密码不能连续相同字符或数字
            }
           string sequence = "01234567890";
            // IndexOf finds the whole password as a contiguous run inside the sequence string.
            if (sequence.IndexOf(password) != -1)
            {
                return 4;//密码不能递加数字
            }
            string sequence1 = "abcdefghijklmnopqrstuvwxyz";
            if (sequence1.IndexOf(password) != -1)
            {
                return 5;//密码不能递加字母
            }
            string sequence2 = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            if (sequence2.IndexOf(password) != -1)
            {
                return 6;//密码不能递加英文大写
            }
            return -1;//密码没问题      
    }
}
