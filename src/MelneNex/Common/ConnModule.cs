using System;
using System.Web;

namespace MelneNex.Common
{
    /// <summary>At the end of each request, disposes the Conn objects the request opened (web.config httpModules).</summary>
    public class ConnModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.EndRequest += delegate(object sender, EventArgs e)
            {
                Conn.DisposeRequestConns(((HttpApplication)sender).Context);
            };
        }

        public void Dispose()
        {
        }
    }
}
