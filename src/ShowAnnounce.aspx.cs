/*
 * Shows one announcement chosen by the id request value. It loads the row through AnnounceBll,
 * fills the title, author, date and read-count labels, hides the content once AnnounceEnd has
 * passed, and then calls UpdateAnnounceReaded for the same id.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Web.Shop;
using MelneNex.Data;
using MelneNex.Web;

public partial class ShowAnnounce : MelneNex.Web.Shop.Shop
{
    protected void Page_Init(object sender, EventArgs e)
    {
 
        // Only a positive result from Fetch.GetID leads to a lookup; otherwise the labels are left
        // as they are.
        int AnnounceID = Fetch.GetID("id");
        if (AnnounceID > 0)
        {
            AnnounceBll ab = new AnnounceBll(this.conn);
            DataTable dt = ab.GetAnnounceByAnnounceID(AnnounceID);
            // Exactly one row is required; zero or several rows lead to the NotData error message.
            if (dt.Rows.Count == 1)
            {
                string AnnounceTitle = dt.Rows[0]["AnnounceTitle"].ToString();
                string AnnounceContent = dt.Rows[0]["AnnounceContent"].ToString();
                Authour.Text = dt.Rows[0]["AnnounceOwner"].ToString();
                string writedate = dt.Rows[0]["AddTime"].ToString();
                if (writedate != "" || writedate != null)
                {
                    // A date that DateTime.Parse rejects is ignored, and WriteDate keeps its
                    // default text.
                    try
                    {
                        WriteDate.Text = DateTime.Parse(dt.Rows[0]["AddTime"].ToString()).ToShortDateString();
                    }
                    catch
                    {

                    }
                }

                this.AnnounceTitle.Text = AnnounceTitle;
                // A null AnnounceEnd becomes one minute from now, so it always passes the check
                // below and the announcement never expires.
                DateTime expireDate = dt.Rows[0]["AnnounceEnd"] == DBNull.Value ? DateTime.Now.AddMinutes(1d) : Convert.ToDateTime(dt.Rows[0]["AnnounceEnd"].ToString());
                if (expireDate >= DateTime.Now)
                {
                    this.AnnounceContent.Text = AnnounceContent;
                }
                else
                {
                    // An expired announcement still shows its title, author, date and count; only
                    // the body is replaced with the expiry notice.
                    this.AnnounceContent.Text = "该公告已过期！";
                }

                // Hits shows the count read before UpdateAnnounceReaded is called for this id.
                Hits.Text = dt.Rows[0]["AnnounceReadCount"].ToString();
                ab.UpdateAnnounceReaded(AnnounceID);
            }
            else
            {
                WriteErrMsg("", Language.Get("Common/NotData"), "");
            }
        }
        
    }

    protected void Page_Load(object sender, EventArgs e)
    {


    }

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
}
