<%@ WebHandler Language="C#" Class="TORTAZOWebserviceMemberHandler" %>
using System.Web;
using WebApp_deploy;

// Hands the request to TORTAZOWebserviceMember by the method named in ?action=; only a signed-in
// member is answered, as on the member centre's pages.
public class TORTAZOWebserviceMemberHandler : IHttpHandler
{
    public bool IsReusable { get { return false; } }

    public void ProcessRequest(HttpContext context)
    {
        if (!new MelneNex.Web.OnlineUser().CheckUserLogin())
        {
            context.Response.StatusCode = 403;
            return;
        }
        TORTAZOWebserviceMember service = TORTAZOWebserviceMember.instance;
        switch (context.Request.QueryString["action"])
        {
            case "GetCardInfo": service.GetCardInfo(context); break;
            case "GetCardBalance": service.GetCardBalance(context); break;
            case "GetGiftValuesByFestivalName": service.GetGiftValuesByFestivalName(context); break;
            case "GetUserIDByUserName": service.GetUserIDByUserName(context); break;
            default: context.Response.StatusCode = 404; break;
        }
    }
}
