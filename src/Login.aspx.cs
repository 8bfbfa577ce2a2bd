/*
 * Authenticates a visitor from one of three request shapes, then redirects or hands off to the
 * integration sender. Page_Init runs SelectLoginWay before Page_Load. Posted UserName/UserPassword
 * go through InitOutLogin, and H_UserName/H_UserPassword go through InitLogin with the check code.
 * On a first, non-postback load, mlname/mlpassword go through InitLogin without it. Each entry
 * fills the shared LoginUserName, LoginPassword, UCUserName and UCPassword fields and ends in
 * CheckLogin, which applies the IP lists, the LoginTimes cookie limit and the optional UCenter
 * call before user.UserLogin. Each entry is followed by Response.End, so the form does not render
 * after a login attempt.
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

using MelneNex.Common;
using MelneNex.Web;

public class Passport_Login : MelneNex.Web.Shop.Shop, System.Web.SessionState.IRequiresSessionState
{

     /// <summary>
     /// Lifetime read from CookieDate on the external path; it stays 0 otherwise and is passed
     /// unchanged to Integrate.Send.
     /// </summary>
     public int CookiesTime = 0;
     public string LoginUserName;
     /// <summary>
     /// Holds the plain password until InitLogin or InitOutLogin replaces it with its Md5 value;
     /// CheckLogin assigns it to user.Password in that hashed form.
     /// </summary>
     public string LoginPassword;

     /// <summary>
     /// The Other value from an external request, forwarded unchanged to Integrate.Send.
     /// </summary>
     public string m_Other = "";

     /// <summary>
     /// 传递过来的用户名 UCenter用户名
     /// </summary>
     public string UCUserName;
     /// <summary>
     /// 传递过来的密码 UCenter密码
     /// </summary>
     public string UCPassword;

     /// <summary>
     /// Plain copy of the submitted password, kept after LoginPassword is hashed; Integrate.Send
     /// receives both.
     /// </summary>
     public string Opwd = "";

     private string LoginErrString = "";
     /// <summary>
     /// Set to 1 only on the external path; CheckLogin then passes Login.aspx as an extra argument
     /// with the lockout message.
     /// </summary>
     private int isOutWebSite = 0;
     /// <summary>
     /// Return address. GetComeUrl filters each raw ComeUrl value, and a blank result falls back to
     /// SiteUrl or /Index.aspx depending on the branch.
     /// </summary>
     private string m_ComeUrl = "";

     protected UserControls_cmpy_Top Top1;
     protected System.Web.UI.HtmlControls.HtmlGenericControl div;
     protected System.Web.UI.WebControls.TextBox H_UserName;
     protected System.Web.UI.WebControls.TextBox H_UserPassword;
     protected System.Web.UI.WebControls.TextBox CheckCode;
     protected System.Web.UI.WebControls.Panel checkcode_panel;
     protected System.Web.UI.WebControls.PlaceHolder show_checkcode;
     protected System.Web.UI.WebControls.Button LoginButton;
     protected System.Web.UI.WebControls.HyperLink hlforgetpwd;
     protected System.Web.UI.HtmlControls.HtmlGenericControl login_form;
     protected System.Web.UI.WebControls.HiddenField H_ComeUrl;
     protected UserControls_CMYP_Foot Foot1;
     protected System.Web.UI.HtmlControls.HtmlForm form1;


     protected void Page_Init(object sender, EventArgs e)
     {
          // Runs during Init so credential posts are handled, and the response ended, before
          // Page_Load or any control events.
          SelectLoginWay();
     }

     protected void SelectLoginWay()
     {
          LoginUserName = Fetch.Post("UserName");
          LoginPassword = Fetch.Post("UserPassword");
          Opwd = Fetch.Post("UserPassword");

          // Both fields must be non-empty; a post carrying only one of them falls through to the
          // checks below.
          if (LoginUserName != string.Empty && LoginPassword != string.Empty)
          {
               UCUserName = LoginUserName;
               UCPassword = LoginPassword;
               // Marking the request as external before InitOutLogin selects the Login.aspx
               // variant of the attempt-limit message in CheckLogin.
               isOutWebSite = 1;
               InitOutLogin();
               Response.End();
          }



          // A visitor who is already signed in goes straight to the filtered ComeUrl, or to
          // /Index.aspx when it is blank, without seeing the form.
          if (user.CheckUserLogin())
          {
               m_ComeUrl = Text.GetComeUrl(Fetch.GetOrPost("ComeUrl"));

               if (m_ComeUrl.Trim() == "") m_ComeUrl = "/Index.aspx";
               try {
                    Response.Redirect(m_ComeUrl, true);
               }catch(Exception)
               {
                    Response.Redirect(m_ComeUrl, true);
               }

                
          }


          // GetOrPost accepts the form-page field names from either the query string or the posted
          // form.
          LoginUserName = Fetch.GetOrPost("H_UserName");
          LoginPassword = Fetch.GetOrPost("H_UserPassword");
          Opwd = Fetch.GetOrPost("H_UserPassword");

          if (LoginUserName != string.Empty && LoginPassword != string.Empty)
          {
               UCUserName = LoginUserName;
               UCPassword = LoginPassword;
               // false keeps the check-code test active for this path.
               InitLogin(false);
               Response.End();
          }





     }

     protected void Page_Load(object sender, EventArgs e)
     {
          if (!IsPostBack)
          {
               // The Request indexer also searches the query string, form and cookies, so either
               // source can supply mlname and mlpassword; both must be present.
               if (Request["mlname"] != null && Request["mlpassword"] != null)
               {
                    // Values are trimmed here, and InitLogin(true) skips the check code, unlike
                    // the H_ fields path.
                    LoginUserName = Request["mlname"].Trim();
                    LoginPassword = Request["mlpassword"].Trim();
                    UCUserName = LoginUserName;
                    UCPassword = LoginPassword;
                    InitLogin(true);
                    Response.End();
               }

               H_UserPassword.Attributes.Add("onkeydown", "keydown();");
               H_UserName.Attributes.Add("onmouseover", "this.select()");

               // Only the value "1" shows the check-code placeholder.
               if (StaticFun.IsNull(config["EnableLoginCheckCode"]) == "1")
               {
                    show_checkcode.Visible = true;
               }
               else
               {
                    show_checkcode.Visible = false;
               }
               
               m_ComeUrl = Text.GetComeUrl(Fetch.GetOrPost("ComeUrl"));
               if (m_ComeUrl != string.Empty)
               {               
                    this.LoginErrString = Language.Get("PassPort/notLogin");
                   
               }

               // The hidden field carries the filtered return address into the next post, where
               // InitLogin reads it back.
               H_ComeUrl.Value = m_ComeUrl;

               // Stores the referring page in a lastRequest cookie kept for 10 days.
               if (Request.UrlReferrer != null)
               {
                    Response.Cookies["lastRequest"].Value = Request.UrlReferrer.AbsoluteUri;
                    Response.Cookies["lastRequest"].Expires = DateTime.Now.AddDays(10);
               }

          }
     }

     protected void InitLogin(bool nocheckCode)
     {
          // An empty name or password is reported through WriteErrMsg before any check-code or
          // database work.
          if (LoginUserName == "")
          {
               WriteErrMsg("", Language.Get("PassPort/UserNameNull"));
          }

          if (LoginPassword == "")
          {
               WriteErrMsg("", Language.Get("PassPort/PasswordNull"));
          }

          // The code is required only when nocheckCode is false and EnableLoginCheckCode is "1".
          // An empty code and one rejected by CheckValidateCode give the same CheckCodeErr
          // message.
          if (!nocheckCode && config["EnableLoginCheckCode"].ToString() == "1")
          {
               string str_ValidateCode = Fetch.Post("CheckCode");
               if (str_ValidateCode == string.Empty)
               {
                    WriteErrMsg("", Language.Get("PassPort/CheckCodeErr"));
               }
               if (CheckValidateCode(str_ValidateCode) == false)
               {
                    WriteErrMsg("", Language.Get("PassPort/CheckCodeErr"));
               }
          }

          // Hashes the trimmed password; UCPassword still holds the untrimmed plain value for the
          // UCenter call.
          LoginPassword = Md5(LoginPassword.Trim(), 32);

         

          // The return address comes from the posted H_ComeUrl hidden field, not from the ComeUrl
          // query value.
          m_ComeUrl = Text.GetComeUrl(Fetch.Post("H_ComeUrl"));

          CheckLogin();
     }

     #region 外部网站
     protected void InitOutLogin()
     {
          // External logins require HLIntegration to be "1"; otherwise PoassPortNotStart is
          // reported.
          if (StaticFun.IsNull(config["HLIntegration"]) != "1")
          {
               WriteErrMsg("", Language.Get("Common/PoassPortNotStart"));
          }

          //判断编码
          string sCode = Fetch.GetOrPost("Code");
          // The user name is decoded as GB2312 by default; a Code value of utf-8 or utf8, in any
          // letter case, selects UTF-8.
          System.Text.Encoding encoding = System.Text.Encoding.GetEncoding("gb2312");
          if (sCode != string.Empty)
          {
               if (sCode.ToLower() == "utf-8" || sCode.ToLower() == "utf8")
               {
                    encoding = System.Text.Encoding.UTF8;
               }
          }

          // Only UserName is read with the chosen encoding; the password uses the default reading.
          LoginUserName = Fetch.GetOrPost("UserName", encoding);
          LoginPassword = Fetch.GetOrPost("UserPassword");
          Opwd = Fetch.GetOrPost("UserPassword");

          // An empty password stays empty rather than being hashed.
          if (LoginPassword != string.Empty)
               LoginPassword = Md5(LoginPassword, 32);

          if (Fetch.GetOrPost("CookieDate") != string.Empty)
          {
               CookiesTime = StaticFun.ToInt32(Fetch.GetOrPost("CookieDate"));
          }

          m_ComeUrl = Text.GetComeUrl(Fetch.GetOrPost("ComeUrl"));
          m_Other = Fetch.GetOrPost("Other");

          CheckLogin();
     }
     #endregion

     /// <summary>
     /// 登录
     /// </summary>
     public void CheckLogin()
     {
          // TryLoginTimes caps failed attempts. A blank value, or one whose conversion throws,
          // leaves it at 0, and the lockout block below runs only above 0.
          int _trylogin = 0;                //默认可登录次数
          if (StaticFun.IsNull(config["TryLoginTimes"]) != "")
          {
               try
               {
                    _trylogin = StaticFun.ToInt32(config["TryLoginTimes"]);
               }
               catch
               {

               }
          }
          // LoginInterval minutes are only inserted into the lockout message here; GetLoginTimes
          // reads the setting again for the cookie expiry.
          int _loginminute = 0;             //限制登录时间段
          try
          {
               _loginminute = StaticFun.ToInt32(config["LoginInterval"]);
          }
          catch
          {

          }
          string _logip = StaticFun.IsNull(config["LoginIPBan"]);                                     //限制登录IP(不许登录)
          string _logipright = StaticFun.IsNull(config["LoginIPAccess"]);                        //允许登录IP(可以登录)
          string _logue = StaticFun.IsNull(config["SiteUrl"]);                  //当前网址
          string _lname = Page.Request.UserHostAddress;
          string _logtd = StaticFun.IsNull(System.DateTime.Now);                                 //登录时间
          string _logshowip = StaticFun.IsNull(config["GuestBookShowIP"]);

          // Both IP settings are tested with Contains against the whole configured string. An
          // allow list requires the caller's address to occur in it, and the ban list is checked
          // afterwards, so an address in both is refused.
          if (!string.IsNullOrEmpty(_logipright))
          {
               if (!_logipright.Contains(GetIP()))
               {
                    WriteErrMsg("", Language.Get("PassPort/IPIsLocked"));
               }
          }

          if (!string.IsNullOrEmpty(_logip))
          {
               if (_logip.Contains(GetIP()))
               {
                    WriteErrMsg("", Language.Get("PassPort/IPIsLocked"));
               }
          }

          if (_trylogin > 0)
          {
               // Example: TryLoginTimes 5 and a LoginTimes cookie of 5 gives 5 >= 5, so
               // LoginTimesErr is written with the LoginInterval minutes.
               if (GetLoginTimes >= _trylogin)
               {
                    if (isOutWebSite == 1)
                    {
                         WriteErrMsg("", Language.Get("PassPort/LoginTimesErr", _loginminute.ToString()), "Login.aspx");
                    }
                    else
                    {
                         WriteErrMsg("", Language.Get("PassPort/LoginTimesErr", _loginminute.ToString()));
                    }
               }
          }

          // user.Password receives the Md5 value, not the plain text.
          user.UserName = LoginUserName;
          user.Password = LoginPassword;


          // RegPresent3 and RegPresent4 are passed to AddUser when a UCenter account has no local
          // record.
          int reg1 = StaticFun.ToInt32(config["RegPresent1"]);
          int reg2 = StaticFun.ToInt32(config["RegPresent2"]);
          int reg3 = StaticFun.ToInt32(config["RegPresent3"]);
          int reg4 = StaticFun.ToInt32(config["RegPresent4"]);

          MelneNex.Web.UserBll Userbll = new MelneNex.Web.UserBll();


          string syn_str = "";
          MelneNex.Common.AppSetings Appsetting = new AppSetings();
          if(Appsetting.GetConfig("UC_ONorOFF")!=null)
          {
               // UCenter is consulted only when UC_ONorOFF is exactly "ON", and it is called with
               // the plain UCUserName and UCPassword, not the hashed fields.
               if (Appsetting.GetConfig("UC_ONorOFF") == "ON")
               {
                    ucApi.RTN_UserLogin uc_result = ucApi.Func.uc_user_login(UCUserName, UCPassword);
                    // Negative Uid values are UCenter error codes; -1 also deletes any local user
                    // row with the same name before reporting.
                    if (uc_result.Uid == -1)
                    {

                         System.Data.DataTable tbluser = Userbll.GetUserByUserName(UCUserName);
                         if (tbluser.Rows.Count > 0)
                         {
                              Userbll.Delete(Convert.ToInt32(tbluser.Rows[0]["UserID"]));
                         }
                         WriteErrMsg("", "用户不存在，或者被删除");
                    }
                    else if (uc_result.Uid == -2)
                    {
                         WriteErrMsg("", "密码错");
                    }
                    else if (uc_result.Uid == -3)
                    {
                         WriteErrMsg("", "安全提问错");
                    }
                    else if (uc_result.Uid == -4)
                    {
                         WriteErrMsg("", "用户或密码为空");
                    }
                    else
                    {
                         //登录成功
                         System.Data.DataTable tbluser = Userbll.GetUserByUserID(uc_result.Uid);
                         // On success, a local user is created under the UCenter Uid when none
                         // exists. Otherwise the local password and email are overwritten, keeping
                         // the stored Question and Answer.
                         if (tbluser.Rows.Count <= 0)
                         {//添加用户
                              Userbll.AddUser(uc_result.Uid, user.UserName, user.Password, uc_result.Email, "", "", 1, 1, reg4, 0, reg3, Fetch.UserIp);
                         }
                         else 
                         {//更新到用本地
                              Userbll.UpdatePassport(uc_result.Uid, user.Password, uc_result.Email, tbluser.Rows[0]["Question"].ToString(), tbluser.Rows[0]["Answer"].ToString());
                         }

                         // The synlogin markup is written into the response for the browser to
                         // load; a non-empty value later switches the final redirect to a meta
                         // refresh.
                         syn_str = ucApi.Func.uc_user_synlogin(uc_result.Uid);
                         Response.Write(syn_str);
                    }
               }
          }


         

          // Local authentication runs on every path, including after a UCenter success. Only a
          // failure here increments LoginTimes, and only when a cap is set.
          if (!user.UserLogin())
          {
               if (_trylogin > 0)
               {
                    GetLoginTimes += 1;
               }
               WriteErrMsg("", user.ErrMsg);
          }
         
          if (m_ComeUrl == string.Empty) m_ComeUrl = _logue;
         
          // The integration hand-off runs only when HLIntegration is "1" and GuestBookShowIP is
          // not "1". The sender gets the hashed and plain passwords plus CookiesTime and m_Other.
          if (config["HLIntegration"].ToString() == "1" && _logshowip != "1")
          {
               MelneNex.Web.Integrate Integrate = new MelneNex.Web.Integrate(conn);
               Integrate.ComeUrl = m_ComeUrl;
               Integrate.Send("Login", LoginUserName, LoginPassword, "", "", "", CookiesTime, Opwd, m_Other);
          }
          else
          {

               // This branch rereads ComeUrl from the request, replacing the H_ComeUrl or SiteUrl
               // value set above, and uses /Index.aspx when it is blank.
               m_ComeUrl = Text.GetComeUrl(Fetch.GetOrPost("ComeUrl"));
               
               if (m_ComeUrl.Trim() == "") m_ComeUrl = "/Index.aspx";
               // A browser does not render the body of a 302, so after sync markup is written a
               // zero-delay meta refresh with the attribute-encoded URL is used instead.
               if (!string.IsNullOrEmpty(syn_str))
               {
                    Response.Write("<meta http-equiv=\"refresh\" content=\"0;url=" + HttpUtility.HtmlAttributeEncode(m_ComeUrl) + "\" />");
                    Response.End();
               }
               try
               {
                    Response.Redirect(m_ComeUrl, true);
               }
               catch (Exception)
               {
                    Response.Redirect(m_ComeUrl, true);
               }

          }
     }

     /// <summary>
     /// 获取IP
     /// </summary>
     /// <returns></returns>
     public string GetIP()
     {
          return Fetch.UserIp;
     }

     /// <summary>
     /// 直接操作Cookie
     /// </summary>
     public int GetLoginTimes
     {
          get
          {
               // Reading has a side effect: with no LoginTimes cookie, it issues one set to "0",
               // expiring after LoginInterval minutes when that is positive, and returns 0.
               if (Fetch.GetCookies("LoginTimes") == string.Empty)
               {
                    Response.Cookies["LoginTimes"].Value = "0";
                    int _loginminute = StaticFun.ToInt32(config["LoginInterval"]);
                    if (_loginminute > 0)
                         Response.Cookies["LoginTimes"].Expires = DateTime.Now.AddMinutes(_loginminute);
                    return 0;
               }
               else
               {
                    return StaticFun.ToInt32(Fetch.GetCookies("LoginTimes"));
               }
          }
          set
          {
               // The setter writes only the value; Expires is set only where the getter first
               // creates the cookie.
               Response.Cookies["LoginTimes"].Value = StaticFun.IsNull(value);
          }
     }


     /// <summary>
     /// Typed view of the request profile as DefaultProfile.
     /// </summary>
     protected DefaultProfile Profile
     {
          get { return (DefaultProfile)Context.Profile; }
     }


     /// <summary>
     /// Typed view of the application instance as the global_asax class.
     /// </summary>
     protected ASP.global_asax ApplicationInstance
     {
          get { return (ASP.global_asax)Context.ApplicationInstance; }
     }
}
