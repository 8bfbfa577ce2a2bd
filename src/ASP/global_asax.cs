namespace ASP
{
    /// <summary>The site's application class, as the pages' ApplicationInstance properties name it.</summary>
    public class global_asax : System.Web.HttpApplication
    {
    }
}
