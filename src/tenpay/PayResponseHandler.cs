using System;
using System.Collections.Generic;
using System.Web;

namespace tenpay
{
    /// <summary>
    /// Tenpay's answer, brought back by the buyer's browser to the return page: the request's
    /// parameters (query and form), checked against their sign with the merchant's key.
    /// </summary>
    public class PayResponseHandler
    {
        private readonly HttpContext httpContext;
        private readonly Dictionary<string, string> parameters = new Dictionary<string, string>(StringComparer.Ordinal);
        private string key = "";

        public PayResponseHandler(HttpContext httpContext)
        {
            this.httpContext = httpContext;
            foreach (string name in httpContext.Request.QueryString.AllKeys)
                if (name != null) parameters[name] = httpContext.Request.QueryString[name];
            foreach (string name in httpContext.Request.Form.AllKeys)
                if (name != null) parameters[name] = httpContext.Request.Form[name];
        }

        public void setKey(string key)
        {
            this.key = key ?? "";
        }

        /// <summary>The parameter's value; "" when the answer has none.</summary>
        public string getParameter(string name)
        {
            string value;
            return parameters.TryGetValue(name, out value) && value != null ? value : "";
        }

        /// <summary>The answer carries the sign its parameters give with the key (PayRequestHandler.Sign).</summary>
        public bool isTenpaySign()
        {
            string sign = getParameter("sign");
            return sign != "" && string.Equals(PayRequestHandler.Sign(parameters, key), sign, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Ends the answer with a page that sends the buyer on to the show page.</summary>
        public void doShow(string show_url)
        {
            string url = HttpUtility.HtmlAttributeEncode(show_url);
            HttpResponse response = httpContext.Response;
            response.Clear();
            response.ContentType = "text/html";
            response.Write("<!DOCTYPE html><html><head><meta charset=\"utf-8\" /><meta http-equiv=\"refresh\" content=\"0;url=" + url
                + "\" /><title>财付通</title></head><body><a href=\"" + url + "\">" + HttpUtility.HtmlEncode(show_url) + "</a></body></html>");
            response.End();
        }
    }
}
