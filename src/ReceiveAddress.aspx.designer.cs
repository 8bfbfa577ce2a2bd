public partial class Member_Shop_ReceiveAddress
{
    protected global::System.Web.UI.WebControls.GridView GridView1;

    protected global::System.Web.UI.WebControls.Label Addrnum;

    protected global::System.Web.UI.WebControls.TextBox TxtUserName;

    protected global::Shop_UserControls_MelnenexProvinceCity MelneNexProvinceCity1;

    protected global::System.Web.UI.WebControls.TextBox TxtAddress;

    protected global::System.Web.UI.WebControls.TextBox TxtZipCode;

    protected global::System.Web.UI.WebControls.TextBox TxtPhone;

    protected global::System.Web.UI.WebControls.TextBox TxtMoblephone;

    protected global::System.Web.UI.WebControls.TextBox TxtEmail;

    protected global::System.Web.UI.WebControls.HiddenField editAddressID;

    protected global::System.Web.UI.WebControls.Button ButAddress;

    protected global::System.Web.UI.WebControls.Button ButModify;
}
