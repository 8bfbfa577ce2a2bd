/*
 * Handles the link that activates an account or confirms an email. It reads CheckNum, UserName and
 * CheckType from the request, looks the user up through a lazily created UserBll, and asks it to
 * check the code. The outcome picks a localized success or failure message that points back to the
 * configured SiteUrl.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.SessionState;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Data;

/// <summary>
/// Ths Page used to check Identity
/// </summary>
public partial class Passport_ActiveAccount : MelneNex.Web.Shop.Shop,IRequiresSessionState
{
	private UserBll _user;
	/// <summary>
	/// Creates the UserBll on first use over the page's conn and reuses it for the rest of the
	/// request.
	/// </summary>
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


    protected void Page_Load(object sender, EventArgs e)
    {
        bool flag = false;
        string checkType = "";
        
        // Both values must be present. Otherwise flag stays false and checkType stays empty, so
        // only the generic activation failure message is written.
        if (Fetch.Get("CheckNum","string")!=string.Empty && Fetch.Get("UserName")!=string.Empty)
        {
            string CheckNum = Server.HtmlEncode(Fetch.Get("CheckNum"));
            string UserName = Server.HtmlEncode(Fetch.Get("UserName"));

            // Any CheckType other than email, including none at all, is treated as account
            // activation.
            if (Fetch.Get("CheckType") == "email")
            {
                checkType = "ConfirmEmail";
            }
            else
            {
                checkType = "ActiveAccount";
            }

            DataTable dt = m_User.GetUserByUserName(UserName);

            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["CheckNum"].ToString() != null)
                {
                    // Passes the user name as stored in the row, not the encoded request value,
                    // together with the encoded code and the chosen check type; flag becomes true
                    // only when this returns true.
                    if (m_User.ActiveAccount(dt.Rows[0]["UserName"].ToString(), CheckNum, checkType))
                        flag = true;
                }
            }
        }

        if (flag)
        {
            if (checkType == "ConfirmEmail")
                WriteSuccessMsg("", Language.Get("PassPort/BindEmailOK"), config["SiteUrl"].ToString());
            WriteSuccessMsg("", Language.Get("PassPort/ActiveAccountOK"), config["SiteUrl"].ToString());
        }
        else
        {
            if (checkType == "ConfirmEmail")
                WriteSuccessMsg("", Language.Get("PassPort/BindEmailFail"), config["SiteUrl"].ToString());
            WriteErrMsg("", Language.Get("PassPort/ActiveAccountFail"), config["SiteUrl"].ToString());
        }
    }

}
