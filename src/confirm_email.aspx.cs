/*
 * Lets a signed-in member replace their email address. Page_Load shows the current name and
 * address on first load and keeps the old address in the H_Email hidden field. ConfirmBtn_Click
 * validates the new address and requires it to differ from H_Email and be unused by any account.
 * It then mails a template filled with a fresh check number and stores the address and check
 * number on the user's HL_User row.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Text.RegularExpressions;
using MelneNex.Common;

public class Passport_confirm_email : MelneNex.Web.Shop.Member.Member, System.Web.SessionState.IRequiresSessionState 
{
     protected System.Web.UI.HtmlControls.HtmlHead Head1;
     protected UserControls_cmpy_Top Top1;
     protected System.Web.UI.WebControls.Literal UserName;
     protected System.Web.UI.WebControls.Literal OldEmail;
     protected System.Web.UI.WebControls.TextBox NewEmail;
     protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
     protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
     protected System.Web.UI.WebControls.Button ConfirmBtn;
     protected System.Web.UI.WebControls.HiddenField H_Email;
     protected UserControls_CMYP_Foot Foot1;
     protected System.Web.UI.HtmlControls.HtmlForm form1;

     protected void Page_PreInit(object sender, EventArgs e)
     {
          try
          {

          }
          catch (Exception ex)
          {

               WriteTemErrMsg(ex.Message.ToString());
          }
     }

     protected void Page_Load(object sender, EventArgs e)
     {
          if (!IsPostBack)
          {               
               // H_Email keeps the address as loaded so that the click handler can tell an
               // unchanged entry from a new one.
               H_Email.Value = OldEmail.Text = user.UserEmail;
               UserName.Text = user.UserName;
          }
     }

     protected void ConfirmBtn_Click(object sender, EventArgs e)
     {
          string strEmail = NewEmail.Text.Trim();
          //验证邮箱
          string strRegex = @"^([a-z0-9A-Z]+[-|\.]?)+[a-z0-9A-Z]@([a-z0-9A-Z]+(-[a-z0-9A-Z]+)?\.)+[a-zA-Z]{2,}$";
          // The pattern accepts a local part of letter-or-digit runs, each optionally followed by
          // -, | or ., ending in a letter or digit. The domain must be dot-terminated labels
          // followed by two or more letters.
          bool isCorrect = Regex.IsMatch(strEmail, strRegex);
          if(!isCorrect){
               WriteErrMsg("","邮箱格式错误!","/Passport/confirm_email.aspx");
          }
          
          MelneNex.Web.UserBll bll = new MelneNex.Web.UserBll(conn);
          // Proceeds only for an address that differs from H_Email and that CheckUserExist reports
          // unused; in the else branch, only the unchanged case reports EmailExist.
          if (H_Email.Value != strEmail && bll.CheckUserExist("Email", strEmail) == false)
          {
               string s_MessageOfConfrimPassword = "";
               // MakePassword supplies the check number that goes into the mail and is stored as
               // CheckNum.
               string s_CheckNum = Text.MakePassword();
               string s_InputTime = Text.Md5(s_CheckNum);
               string s_MessageOfConfrimEmail = config["MessageOfConfrimEmail"].ToString();
               string s_SiteUrl = config["SiteUrl"].ToString();
               string s_SiteName = config["SiteName"].ToString();
               string s_MailTitle = s_SiteName + "Email绑定确认邮件";

               // The placeholders in MessageOfConfrimEmail are replaced one after another; a
               // placeholder absent from the template leaves the text unchanged.
               s_MessageOfConfrimPassword = s_MessageOfConfrimEmail.Replace("{$CheckNum$}",s_CheckNum);
               s_MessageOfConfrimPassword = s_MessageOfConfrimPassword.Replace("{$UserName$}", user.UserName);
               s_MessageOfConfrimPassword = s_MessageOfConfrimPassword.Replace("{$SiteURL$}", s_SiteUrl);
               s_MessageOfConfrimPassword = s_MessageOfConfrimPassword.Replace("{$SiteName$}", s_SiteName);
               s_MessageOfConfrimPassword = s_MessageOfConfrimPassword.Replace("{$Email$}", strEmail);
               s_MessageOfConfrimPassword = s_MessageOfConfrimPassword.Replace("{$InputTime$}", DateTime.Now.ToString());
               
               

               try
               {
                    Email email = new Email();
                    // The mail goes out before the update, so if SendEmail throws, the catch logs
                    // it and the stored email stays as it was.
                    email.SendEmail("smtp.163.com", "shopmailer@mail.example", "YOUR_SMTP_PASSWORD", "shopmailer@mail.example", s_MessageOfConfrimPassword, strEmail, s_MailTitle);

                    //更新数据
                    string sql;
                    // Single quotes in the address are doubled for the SQL literal.
                    sql = "update HL_User set Email='" + strEmail.Replace("'", "''") + "', CheckNum='" + s_CheckNum + "' where UserID= " + user.UserID;
                    int ER = conn.Execute(sql);

                    if (config["HLIntegration"].ToString() == "1")
                    {
                         MelneNex.Web.Integrate Integrate = new MelneNex.Web.Integrate(conn);
                         Integrate.ComeUrl = Fetch.CurrentUrl;
                         // sendEnd is a script that alerts success and moves the top window to
                         // {#GoUrl#}.
                         Integrate.sendEnd = "<script>alert('" + Language.Get("Common/Success") + "');top.location.href='{#GoUrl#}';</script>";
                         Integrate.Send("Modify", user.UserName, user.Password, strEmail, "", "", 0, "", "");
                    }
                    else
                    {
                         WriteSuccessMsg("", "修改成功!", "../Member/Index.aspx?mainurl=Shop_UserInfoList.aspx");
                    }
                    
                    
               }
               catch (Exception x)
               {

                    // An exception from sending, the update or the hand-off is written to the
                    // error log; no message is shown here.
                    MelneNex.Common.StaticFun.WriteErrorLog(x);
               }
          }
          else
          {
               if(strEmail == H_Email.Value){
                    WriteErrMsg("", Language.Get("PassPort/EmailExist"), "/Passport/confirm_email.aspx");
               }
          }
     }

     protected DefaultProfile Profile
     {
          get { return (DefaultProfile)Context.Profile; }
     }


     protected ASP.global_asax ApplicationInstance
     {
          get { return (ASP.global_asax)Context.ApplicationInstance; }
     }
}
