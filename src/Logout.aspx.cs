/*
 * Signs the visitor out and sends them back to a return address: the filtered ComeUrl value, else
 * the referrer, else SiteUrl. When UC_ONorOFF is "ON", UCenter's sync-logout markup is written
 * first. Then user.Logout runs, and the page ends through the integration sender, a meta refresh,
 * or a success message.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Web;

public class Passport_Logout : MelneNex.Web.Shop.Shop, System.Web.SessionState.IRequiresSessionState 
{
     protected void Page_Load(object sender, EventArgs e)
     {
          string ComeUrl = Text.GetComeUrl(Fetch.GetOrPost("ComeUrl"));
          if (ComeUrl == string.Empty)
          {
               try
               {
                    // UrlReferrer is null when no referrer is sent; the empty catch leaves ComeUrl
                    // empty so that SiteUrl is used.
                    ComeUrl = Page.Request.UrlReferrer.ToString();
               }
               catch
               {
               }
          }

          if (ComeUrl == string.Empty)
          {
               ComeUrl = config["SiteUrl"].ToString();
          }
          string syn_str = "";
          AppSetings appsetins = new AppSetings();
          if (appsetins.GetConfig("UC_ONorOFF") == "ON")
          {
               syn_str = ucApi.Func.uc_user_synlogout();
               Response.Write(syn_str);
          }

          user.Logout();

          if (config["HLIntegration"].ToString() == "1")
          {
               MelneNex.Web.Integrate Integrate = new MelneNex.Web.Integrate(conn);
               Integrate.ComeUrl = ComeUrl;
               Integrate.Send("Logout", "", "", "", "", "", 0, "", "");
          }
          else
          {
               // A meta refresh replaces the success page so the sync markup sits in a page the
               // browser renders.
               if (!string.IsNullOrEmpty(syn_str))
               {
                    Response.Write("<meta http-equiv=\"refresh\" content=\"0;url=" + HttpUtility.HtmlAttributeEncode(ComeUrl) + "\" />");
                    Response.End();
               }
               WriteSuccessMsg("", Language.Get("PassPort/LogoutSuccess"), ComeUrl);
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
