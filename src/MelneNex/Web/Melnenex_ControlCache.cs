using System.Web.UI;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>The base of the site's user controls.</summary>
    public class Melnenex_ControlCache : UserControl
    {
        protected Conn conn = new Conn();
    }
}
