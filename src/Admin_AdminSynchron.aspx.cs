/*
 * Pushes one record, chosen by the ID query value, to the external integration as an admin action.
 * The page checks admin rights, a positive ID and that the HLIntegration setting is not "0". It
 * then configures an Integrate with the admin security key and the "admin" interface type and
 * sends. Any error text left in ErrMsg is shown.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Common;
using MelneNex.Web;

public partial class SeltaRa_Admin_AdminSynchron : MelneNex.Web.Admin.Admin
{
    protected void Page_Load(object sender, EventArgs e)
    {
        //权限判断
        if (!admin.CheckAdminPower(4))//会员整合设置
        {
            WriteLog("View", Language.GetAdminMsg("Log/Access", "0"), "AdminSynchron");
            WriteRightErrMsg();
        }

        int ID = Fetch.GetID("ID");

        if (!(ID > 0))
        {
            WriteErrMsg("", Language.GetAdminMsg("Common/LostParam", "ID"), "");
        }
        if (config["HLIntegration"].ToString() == "0")
        {
            WriteErrMsg("", Language.GetAdminMsg("Integrate/IntegrateClose"), "");
        }
        Integrate Inte = new Integrate(conn);
        Inte.AdminSecurityKey = config["AdminSecurityKey"].ToString();
        Inte.InterfaceType = "admin";
        Inte.SendSingle(ID);
        if (Inte.ErrMsg != null)
        {
            WriteErrMsg("", Inte.ErrMsg, "");
        }
    }
}
