/*
 * Shows how many messages are addressed to the signed-in user. On every load it reads the user ID
 * from a cookie and looks up the user name. It then counts the HL_Message rows whose Receiver
 * equals that name and puts the number in the label.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using MelneNex.Common;

public partial class UserControls_StandInformation : System.Web.UI.UserControl
{
    Conn conn = new Conn();

    protected void Page_Load(object sender, EventArgs e)
    {
        GetMessageCount();
    }

    public void GetMessageCount()
    {
        // int.Parse throws if the cookie value is not an integer, and a missing cookie causes a
        // null reference.
        DataSet ds = conn.GetDataSet("select UserName from HL_User where UserID=" + int.Parse(Request.Cookies["Melnenex_UserID"].Value));
        string strName = ds.Tables[0].Rows[0]["UserName"].ToString();
        // Single quotes in the name are doubled so the name fits inside the quoted SQL string.
        DataSet ds2 = conn.GetDataSet("select count(*) as Count from HL_Message where Receiver='" + strName.Replace("'", "''") + "'");
        InformationCount.Text = ds2.Tables[0].Rows[0]["Count"].ToString();
    }
}
