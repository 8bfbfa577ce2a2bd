using System.Threading;
using System.Web.UI;

// The pages call this class as MelneNex.Data.MessageBox (16 calls spell it out, and ManageAd.aspx.cs
// imports only MelneNex.Data), so it lives in that namespace; a MelneNex.Common.MessageBox beside it
// would make every page that imports both namespaces ambiguous.
namespace MelneNex.Data
{
    /// <summary>Client-side alerts: a script block registered on the page that runs once it has loaded.</summary>
    public static class MessageBox
    {
        private static int counter;

        private static void Register(Page page, string script)
        {
            if (page == null) return;
            string key = "MessageBox" + Interlocked.Increment(ref counter);
            page.ClientScript.RegisterStartupScript(page.GetType(), key, script, true);
        }

        /// <summary>Shows msg in an alert. msg is written into the script as the page hands it in (written
        /// for a script: "\\n" is a new line in the alert).</summary>
        public static void Show(Page page, string msg)
        {
            Register(page, "alert('" + msg + "');");
        }

        /// <summary>Shows msg in an alert, then goes to url (both written into the script as handed in).</summary>
        public static void ShowAndRedirect(Page page, string msg, string url)
        {
            Register(page, "alert('" + msg + "');window.location.href='" + url + "';");
        }
    }
}
