// Stands in for the Wuqi.Webdiyer AspNetPager paging control (no package is served): a small
// working pager with the members the pages use. Links: first / prev / page numbers / next / last,
// plus a page index box; they post back (PageChanged) or, with UrlPaging, go to ?page=N.
using System;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Wuqi.Webdiyer
{
    public enum ShowPageIndexBox { Never, Auto, Always }

    public enum PageIndexBoxType { TextBox, DropDownList }

    public class AspNetPager : WebControl, IPostBackEventHandler
    {
        /// <summary>
        /// Fixed at 10 here; in AspNetPager, NumericButtonCount is a settable property.
        /// </summary>
        const int NumericButtonCount = 10;

        public event EventHandler PageChanged;

        T Get<T>(string key, T fallback) { object o = ViewState[key]; return o == null ? fallback : (T)o; }

        public int RecordCount { get { return Get("RecordCount", 0); } set { ViewState["RecordCount"] = value; } }
        public int PageSize { get { return Get("PageSize", 10); } set { ViewState["PageSize"] = value; } }
        public bool AlwaysShow { get { return Get("AlwaysShow", false); } set { ViewState["AlwaysShow"] = value; } }
        public string FirstPageText { get { return Get("FirstPageText", "&lt;&lt;"); } set { ViewState["FirstPageText"] = value; } }
        public string PrevPageText { get { return Get("PrevPageText", "&lt;"); } set { ViewState["PrevPageText"] = value; } }
        public string NextPageText { get { return Get("NextPageText", "&gt;"); } set { ViewState["NextPageText"] = value; } }
        public string LastPageText { get { return Get("LastPageText", "&gt;&gt;"); } set { ViewState["LastPageText"] = value; } }
        public int ShowBoxThreshold { get { return Get("ShowBoxThreshold", 30); } set { ViewState["ShowBoxThreshold"] = value; } }
        public ShowPageIndexBox ShowPageIndexBox { get { return Get("ShowPageIndexBox", ShowPageIndexBox.Auto); } set { ViewState["ShowPageIndexBox"] = value; } }
        public PageIndexBoxType PageIndexBoxType { get { return Get("PageIndexBoxType", PageIndexBoxType.TextBox); } set { ViewState["PageIndexBoxType"] = value; } }
        public bool ShowNavigationToolTip { get { return Get("ShowNavigationToolTip", false); } set { ViewState["ShowNavigationToolTip"] = value; } }
        public bool UrlPaging { get { return Get("UrlPaging", false); } set { ViewState["UrlPaging"] = value; } }
        public string UrlPagingTarget { get { return Get("UrlPagingTarget", ""); } set { ViewState["UrlPagingTarget"] = value; } }
        public string TextBeforePageIndexBox { get { return Get("TextBeforePageIndexBox", ""); } set { ViewState["TextBeforePageIndexBox"] = value; } }
        public string TextAfterPageIndexBox { get { return Get("TextAfterPageIndexBox", ""); } set { ViewState["TextAfterPageIndexBox"] = value; } }
        public string SubmitButtonText { get { return Get("SubmitButtonText", "Go"); } set { ViewState["SubmitButtonText"] = value; } }

        public int PageCount { get { return Math.Max(1, (RecordCount + Math.Max(1, PageSize) - 1) / Math.Max(1, PageSize)); } }

        // 1-based; with UrlPaging the query string's "page" wins.
        public int CurrentPageIndex
        {
            get
            {
                int page;
                if (UrlPaging && HttpContext.Current != null && int.TryParse(HttpContext.Current.Request.QueryString["page"], out page)) return page;
                return Get("CurrentPageIndex", 1);
            }
            set { ViewState["CurrentPageIndex"] = value; }
        }

        protected virtual void OnPageChanged(EventArgs e)
        {
            if (PageChanged != null) PageChanged(this, e);
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            int page;
            if (!int.TryParse(eventArgument, out page)) return;
            CurrentPageIndex = Math.Max(1, Math.Min(page, PageCount));
            // Only PageChanged is raised, once CurrentPageIndex is already set and clamped; the
            // library's AspNetPager also raises PageChanging before the index changes.
            OnPageChanged(EventArgs.Empty);
        }

        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Div; } }

        protected override void Render(HtmlTextWriter writer)
        {
            if (AlwaysShow || PageCount > 1) base.Render(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            int count = PageCount, current = Math.Max(1, Math.Min(CurrentPageIndex, count));
            var sb = new StringBuilder();
            Link(sb, 1, FirstPageText, current > 1);
            Link(sb, current - 1, PrevPageText, current > 1);
            int first = Math.Max(1, Math.Min(current - NumericButtonCount / 2, count - NumericButtonCount + 1));
            for (int i = first; i <= count && i < first + NumericButtonCount; i++)
            {
                if (i == current) sb.Append("<span class=\"current\">").Append(i).Append("</span> ");
                else Link(sb, i, i.ToString(CultureInfo.InvariantCulture), true);
            }
            Link(sb, current + 1, NextPageText, current < count);
            Link(sb, count, LastPageText, current < count);
            if (ShowPageIndexBox == ShowPageIndexBox.Always || (ShowPageIndexBox == ShowPageIndexBox.Auto && count > ShowBoxThreshold))
                IndexBox(sb, current, count);
            writer.Write(sb.ToString());
        }

        void Link(StringBuilder sb, int page, string text, bool enabled)
        {
            if (!enabled) { sb.Append("<span class=\"disabled\">").Append(text).Append("</span> "); return; }
            sb.Append("<a href=\"").Append(HttpUtility.HtmlAttributeEncode(Href(page))).Append('"');
            if (UrlPaging && UrlPagingTarget != "") sb.Append(" target=\"").Append(HttpUtility.HtmlAttributeEncode(UrlPagingTarget)).Append('"');
            // The tooltip wording is fixed here, while AspNetPager takes it from its
            // NavigationToolTipTextFormatString property.
            if (ShowNavigationToolTip) sb.Append(" title=\"转到第").Append(page).Append("页\"");
            sb.Append('>').Append(text).Append("</a> ");
        }

        string Href(int page)
        {
            return UrlPaging ? PageUrl() + page : Page.ClientScript.GetPostBackClientHyperlink(this, page.ToString(CultureInfo.InvariantCulture));
        }

        // The current path and query string without "page", ending in "page=".
        string PageUrl()
        {
            var request = HttpContext.Current.Request;
            var sb = new StringBuilder(request.Path).Append('?');
            foreach (string key in request.QueryString.AllKeys)
            {
                if (key == null || key.Equals("page", StringComparison.OrdinalIgnoreCase)) continue;
                foreach (string v in request.QueryString.GetValues(key))
                    sb.Append(HttpUtility.UrlEncode(key)).Append('=').Append(HttpUtility.UrlEncode(v)).Append('&');
            }
            return sb.Append("page=").ToString();
        }

        // JavaScript that goes to the page number held by the expression 'value'.
        string GoScript(string value)
        {
            if (UrlPaging)
                return (UrlPagingTarget == "_blank" ? "window.open('" : "location.href=('") + HttpUtility.JavaScriptStringEncode(PageUrl()) + "'+" + value + ");";
            return Page.ClientScript.GetPostBackEventReference(this, "@PAGE@").Replace("'@PAGE@'", value) + ";";
        }

        void IndexBox(StringBuilder sb, int current, int count)
        {
            string id = ClientID + "_input";
            sb.Append(TextBeforePageIndexBox);
            if (PageIndexBoxType == PageIndexBoxType.DropDownList)
            {
                sb.Append("<select id=\"").Append(id).Append("\" onchange=\"").Append(HttpUtility.HtmlAttributeEncode(GoScript("this.value"))).Append("\">");
                for (int i = 1; i <= count; i++)
                    sb.Append("<option value=\"").Append(i).Append('"').Append(i == current ? " selected=\"selected\"" : "").Append('>').Append(i).Append("</option>");
                sb.Append("</select>").Append(TextAfterPageIndexBox);
            }
            else
            {
                sb.Append("<input type=\"text\" size=\"3\" id=\"").Append(id).Append("\" value=\"").Append(current).Append("\" />").Append(TextAfterPageIndexBox);
                sb.Append(" <input type=\"button\" value=\"").Append(HttpUtility.HtmlAttributeEncode(SubmitButtonText)).Append("\" onclick=\"")
                  .Append(HttpUtility.HtmlAttributeEncode(GoScript("document.getElementById('" + id + "').value"))).Append("\" />");
            }
        }
    }
}
