/*
 * Runs password recovery as three panels linked by session values. Page_Init calls SelectAction,
 * which tests posted fields rather than control events. A user name leads to ForgetPasswordNext1,
 * which shows the security question and stores GetPasswordUserName. Answer plus email lead to
 * ForgetPasswordNext2, which verifies both and either mails a check number or stores
 * GetPasswordUserID and shows Step3. The two new-password fields lead to ForgetPasswordNext3,
 * which needs GetPasswordUserID. A CheckNum and UserName pair in the query string goes to
 * EmailGetPWD, which compares it with the value SendEmailFindPassword stores and also sets
 * GetPasswordUserID.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;

using System.Security.Cryptography;
using System.Drawing.Imaging;

using MelneNex.Common;
using MelneNex.Web;

public class Passport_forget_password : MelneNex.Web.Shop.Shop, System.Web.SessionState.IRequiresSessionState 
{
     /// <summary>
     /// Created on first use by m_User with the page connection and reused for the rest of the
     /// request.
     /// </summary>
     private MelneNex.Web.UserBll _user;

     /// <summary>
     /// Return address from the ComeUrl query value; SelectAction defaults it to SiteUrl.
     /// </summary>
     string ComeUrl = "";
     /// <summary>
     /// Optional other query value, forwarded to Integrate.Send after a password change.
     /// </summary>
     string m_Other;

     protected System.Web.UI.HtmlControls.HtmlHead Head1;
     protected UserControls_cmpy_Top top1;
     protected System.Web.UI.WebControls.RequiredFieldValidator err1;
     protected System.Web.UI.WebControls.Label login_err_show;
     protected System.Web.UI.WebControls.TextBox UserName;
     protected System.Web.UI.WebControls.LinkButton forgetPasswordSubmit;
     protected System.Web.UI.WebControls.Panel Step1;
     protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
     protected System.Web.UI.WebControls.Label answer_err;
     protected System.Web.UI.WebControls.Literal Question;
     protected System.Web.UI.WebControls.TextBox Answer;
     protected System.Web.UI.WebControls.TextBox UserEmail;
     protected System.Web.UI.WebControls.LinkButton ConfirmAnswerBtn;
     protected System.Web.UI.WebControls.Panel Step2;
     protected System.Web.UI.WebControls.Label pwd_err;
     protected System.Web.UI.WebControls.TextBox userSetNewPassword;
     protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
     protected System.Web.UI.WebControls.TextBox userSetNewPassword1;
     protected System.Web.UI.WebControls.CompareValidator CompareValidator1;
     protected System.Web.UI.WebControls.LinkButton ConfirmNewPasswrodBtn;
     protected System.Web.UI.WebControls.Panel Step3;
     protected UserControls_CMYP_Foot Foot1;
     protected System.Web.UI.HtmlControls.HtmlForm form1;

     #region 属性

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
               {
                    return _user;
               }
          }
     }
     #endregion

     protected void Page_Init(object sender, EventArgs e)
     {
          // Running in Init sets panel visibility before Load and rendering.
          SelectAction();
          try
          {
          }
          catch (Exception ex)
          {

               WriteTemErrMsg(ex.Message.ToString());
          }
     }

     protected void SelectAction()
     {
          ComeUrl = Text.GetComeUrl(Fetch.Get("ComeUrl"));
          if (ComeUrl == String.Empty) ComeUrl = config["SiteUrl"].ToString();
          if (Fetch.Get("other") != String.Empty) m_Other = Fetch.Get("other");
          // The checks are independent ifs, so one request can run the query-string step and any
          // posted step whose fields are present.
          if (Fetch.Get("CheckNum") != String.Empty && Fetch.Get("UserName") != String.Empty)
          {
               EmailGetPWD();
          }
          if (isNext1Post())
          {
               ForgetPasswordNext1();
          }

          if (isNext2Post())
          {
               ForgetPasswordNext2();

          }

          if (isNext3Post())
          {

               ForgetPasswordNext3();
          }
     }

     protected bool isNext1Post()
     {
          if (Fetch.Post("UserName") != string.Empty)
          {
               return true;
          }
          else
          {
               return false;
          }
     }

     protected bool isNext2Post()
     {
          // Step 2 needs both Answer and UserEmail posted; either one alone runs nothing.
          if (Fetch.Post("Answer") != string.Empty && Fetch.Post("UserEmail") != string.Empty)
          {
               return true;
          }
          else
          {
               return false;
          }
     }

     protected bool isNext3Post()
     {
          // Step 3 runs when both new-password fields are non-empty; ForgetPasswordNext3 checks
          // that they are equal.
          if (Fetch.Post("userSetNewPassword")  != string.Empty && Fetch.Post("userSetNewPassword1")  != string.Empty)
          {
               return true;
          }
          else
          {
               return false;
          }
     }

     protected void Page_Load(object sender, EventArgs e)
     {

     }

     /// <summary>
     /// 邮件消息验证找到密码
     /// </summary>
     protected void EmailGetPWD()
     {
          string CheckNum = Fetch.Get("CheckNum");
          string userName = Fetch.Get("UserName");

          DataTable dt = m_User.GetUserByUserName(userName);
          if (dt.Rows.Count > 0)
          {
               // The stored CheckNum must be non-empty and equal to the query value, and
               // ActiveAccount must accept it. Only then is the user ID placed in session and
               // Step3 shown; otherwise the panels are left as they are.
               if (dt.Rows[0]["CheckNum"].ToString() == CheckNum && CheckNum != null && dt.Rows[0]["CheckNum"].ToString() != "")
               {
                    if (m_User.ActiveAccount(dt.Rows[0]["UserName"].ToString(), CheckNum,""))
                    {
                         this.Session["GetPasswordUserID"] = dt.Rows[0]["UserID"].ToString();
                         Step3.Visible = true;
                         Step1.Visible = false;
                         Step2.Visible = false;
                    }
               }
          }
     }

     protected void ForgetPasswordNext1()
     {
          string db_userName = Fetch.Post("UserName");
          // An unknown name is reported with NoUserName; a known one shows its Question and stores
          // the name as spelled in the database.
          DataTable dt = m_User.GetUserByUserName(db_userName);
          if (dt.Rows.Count > 0)
          {
               Step1.Visible = false;
               Step2.Visible = true;
               Step3.Visible = false;
               Question.Text = dt.Rows[0]["Question"].ToString();
               this.Session["GetPasswordUserName"] = dt.Rows[0]["UserName"].ToString();
          }
          else
          {
               WriteErrMsg("", Language.Get("PassPort/NoUserName"));
          }
     }

     protected void ForgetPasswordNext2()
     {
          // Without the step 1 session value, the page returns to Step1 instead of checking the
          // answer.
          if (this.Session["GetPasswordUserName"] == null)
          {
               Step1.Visible = true;
               Step2.Visible = false;
               Step3.Visible = false;
               return;
          }

          DataTable dt = m_User.GetUserByUserName(System.Convert.ToString(this.Session["GetPasswordUserName"]));
          // Exactly one matching row is required; zero or several rows clear the session name and
          // return to Step1.
          if (dt.Rows.Count == 1)
          {
               int db_userid = Convert.ToInt32(dt.Rows[0]["UserID"].ToString());
               String db_email = dt.Rows[0]["Email"].ToString();
               string db_answer = dt.Rows[0]["Answer"].ToString();

               // The posted answer is hashed with Md5 and compared by CheckMd5Text against the
               // stored Answer. The email must equal the stored one exactly, including case.
               if (!Text.CheckMd5Text(db_answer, Md5(Fetch.Post("Answer"), 32)))
               {
                    WriteErrMsg("", Language.Get("PassPort/AnswerErr"));
               }

               if (db_email != Fetch.Post("UserEmail"))
               {
                    WriteErrMsg("", Language.Get("PassPort/EmailNotRight"));
               }
               
               dt.Dispose();

               // WebLiveSet "0" mails a check number, and "1" skips the mail and opens Step3
               // directly; any other value leaves the panels as step 1 set them.
               if (config["WebLiveSet"].ToString() == "0")
               {
                    SendEmailFindPassword(db_userid, db_email);
               }
               else
               {
                    if (config["WebLiveSet"].ToString() == "1")
                    {
                         this.Session["GetPasswordUserID"] = db_userid.ToString();
                         Step3.Visible = true;
                         Step1.Visible = false;
                         Step2.Visible = false;
                         Step2.EnableViewState = false;
                    }
               }


          }
          else
          {
               Step1.Visible = true;
               Step2.Visible = false;
               Step3.Visible = false;
               this.Session["GetPasswordUserName"] = null;
          }
     }

     protected void ForgetPasswordNext3()
     {
          string newpass = Fetch.Post("userSetNewPassword").Trim();
          string newpass2 = Fetch.Post("userSetNewPassword1").Trim();

          // A mismatch and a length under 2 are reported first; checkpassword then applies the
          // stricter rules.
          if (newpass != newpass2)
               WriteErrMsg("", Language.Get("PassPort/rePasswordErr"));

          if (newpass.Length < 2)
          {
               WriteErrMsg("", Language.Get("PassPort/PasswordLengErr"));
          }

          // checkpassword is evaluated again for each branch, and the first matching code picks
          // the message.
          if (checkpassword(newpass) == 0 && checkpassword(newpass) != -1)
          {
               this.WriteErrMsg("", "密码长度不对");
          }
          else if (checkpassword(newpass) == 1 && checkpassword(newpass) != -1)
          {
               this.WriteErrMsg("", "密码不能全部是字符");
          }
          else if (checkpassword(newpass) == 2 && checkpassword(newpass) != -1)
          {
               this.WriteErrMsg("", "密码不能全部是数字");
          }
          else if (checkpassword(newpass) == 3 && checkpassword(newpass) != -1)
          {
               this.WriteErrMsg("", "您设置的密码有误，不能设置连续相同的字符或数字");
          }
          else if (checkpassword(newpass) == 4 || checkpassword(newpass) == 5 || checkpassword(newpass) == 6)
          {
               this.WriteErrMsg("", "您设置的密码有误，密码应该由6-16个英文字母、数字或符号组成!");
          }
          else if (this.Session["GetPasswordUserID"] == null)
          {
               Step1.Visible = false;
               Step2.Visible = true;
               Step3.Visible = false;
          }
          else
          {
               DataTable dt = m_User.GetUserByUserID(Convert.ToInt32(this.Session["GetPasswordUserID"]));

               // A session ID with no matching row clears that ID and returns to Step2.
               if (dt.Rows.Count == 0)
               {
                    Step1.Visible = false;
                    Step2.Visible = true;
                    Step3.Visible = false;
                    this.Session["GetPasswordUserID"] = null;
               }
               else
               {
                    string db_oldPassword = dt.Rows[0]["Password"].ToString();
                    int db_userid = Convert.ToInt32(dt.Rows[0]["UserID"].ToString());
                    string username = dt.Rows[0]["UserName"].ToString();
                    // The new password is stored as its Md5 value; the email, question and answer
                    // arguments are passed empty.
                    string encode_pass = Md5(newpass, 32);

                    if (m_User.UpdatePassport(db_userid, encode_pass,"","","") == true)
                    {

                         // Both session keys are cleared whether or not the update succeeds, so a
                         // further change needs the flow again from step 1.
                         this.Session["GetPasswordUserID"] = null;
                         this.Session["GetPasswordUserName"] = null;

                         if (config["HLIntegration"].ToString() == "1")
                         {
                              MelneNex.Web.Integrate Integrate = new MelneNex.Web.Integrate(conn);
                              Integrate.ComeUrl = ComeUrl;
                              Integrate.sendEnd = "<script>alert('" + Language.Get("PassPort/EditPWDSuccess") + "');top.location.href='{#GoUrl#}';</script>";
                              // The integration sender receives the new and old hashes in lower
                              // case, plus m_Other.
                              Integrate.Send("Modify", username, encode_pass.ToLower(), "", "", "", 0, db_oldPassword.ToLower(), m_Other);
                         }
                         else
                         {
                              if (ComeUrl == String.Empty) ComeUrl = config["SiteUrl"].ToString();
                              WriteSuccessMsg("", Language.Get("PassPort/EditPWDSuccess"), ComeUrl);
                         }
                    }
                    else
                    {
                         this.Session["GetPasswordUserID"] = null;
                         this.Session["GetPasswordUserName"] = null;
                         WriteErrMsg("", Language.Get("Common/Fail", ""));
                    }
               }
          }
     }

     /// <summary>
     /// Returns the first rule broken, in this order: 1 letters only; 2 digits only with an
     /// optional leading sign, which also matches an empty string; 0 length outside 6 to 16; 3 one
     /// repeated character; 4 to 6 a run inside the digit, lowercase or uppercase sequences. -1
     /// means acceptable. Because of this order, abc yields 1 rather than 0.
     /// </summary>
     public int checkpassword(string password)
     {
          Regex onlychar = new Regex("^[A-Za-z]+$");
          if (onlychar.IsMatch(password))
               return 1;
          else if (Regex.IsMatch(password, @"^([+-]?)\d*$"))
          {
               return 2;
          }

          // Example: ###### passes the letter and digit tests and has length 6. The loop never
          // finds a character unlike arr[0], so i reaches 6 and 3 is returned.
          char[] arr = password.ToCharArray();
          if (password.Length < 6 || password.Length > 16)
          {
               return 0;
          }
          int i = 0;
          for (; i < password.Length; i++)
          {
               if (arr[0] != arr[i])
               {
                    break;
               }
          }
          if (i == arr.Length)
          {
               return 3;
          }

          // IndexOf finds the password only when it appears as one contiguous run within the
          // sequence string.
          string used = "01234567890";
          if (used.IndexOf(password) != -1)
               return 4;

          string lwords = "abcdefghijklmnopqrstuvwxyz";
          if (lwords.IndexOf(password) != -1)
               return 5;

          string uwords = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
          if (uwords.IndexOf(password) != -1)
               return 6;
          return -1;
     }

     /// <summary>
     ///  用户通过验证码找回密码
     /// </summary>
     /// <param name="db_userid">用户ID</param>
     /// <param name="db_email">用户Email</param>
     protected void SendEmailFindPassword(int db_userid, string db_email)
     {
          string smtpserver = config["MailSmtpServer"].ToString();
          string mailusername = config["MailServerUserName"].ToString();
          string mailpassword = config["MailServerPassWord"].ToString();
          string sendemail = config["MailServerFrom"].ToString();
          string confirmUserMail = config["MessageOfConfrimPassword"].ToString();

          // The check number is stored as CheckNum before sending so that EmailGetPWD can match
          // it.
          string passNum = MakePassword();
          // Reads GetPasswordUserName from session; ForgetPasswordNext2, the only caller, requires
          // that value.
          string[] named = { config["SiteName"].ToString(), this.Session["GetPasswordUserName"].ToString() };
          string mailtitle = Language.Get("PassPort/GetPWDEmailTitle", named);
          string mailBox = confirmUserMail.Replace("{$CheckNum$}", passNum);
          mailBox = mailBox.Replace("{$UserName$}", this.Session["GetPasswordUserName"].ToString());
          mailBox = mailBox.Replace("{$SiteName$}", config["SiteName"].ToString());
          mailBox = mailBox.Replace("{$SiteUrl$}", config["SiteUrl"].ToString());
          mailBox = mailBox.Replace("{$InputTime$}", DateTime.Now.ToString());
          conn.Execute("Update [HL_User] Set CheckNum='" + passNum + "' Where UserID=" + db_userid);
          Email email = new Email();
          bool flag = email.SendEmail(smtpserver, mailusername, mailpassword, sendemail, mailBox, db_email, mailtitle);
          // The session name is cleared whatever the send result, so a retry starts at step 1.
          this.Session["GetPasswordUserName"] = null;
          if (flag)
          {
               if (ComeUrl == String.Empty) ComeUrl = config["SiteUrl"].ToString();
               WriteSuccessMsg("", Language.Get("PassPort/GetPasswrodSuccess"), ComeUrl);
          }
          else
          {
               WriteErrMsg("", "邮件发送失败！", "");
          }
     }


     /// <summary>
     /// Typed view of the request profile as DefaultProfile.
     /// </summary>
     protected DefaultProfile Profile
     {
          get { return (DefaultProfile)Context.Profile; }
     }


     protected ASP.global_asax ApplicationInstance
     {
          get { return (ASP.global_asax)Context.ApplicationInstance; }
     }
}
