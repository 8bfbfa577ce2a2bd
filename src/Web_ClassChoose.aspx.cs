/*
 * Gates a class-choice page behind sign-in, then forwards the chosen class values and product type
 * to the product-adding page in its query string.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MelneNex.Data.Access;
using MelneNex.Data.Product;
using MelneNex.Web.Shop;
using MelneNex.Common.Content;
using MelneNex.Common;


public partial class Web_ClassChoose :MelneNex.Web.Shop.Shop 
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Any user ID below 1, including zero, counts as not signed in.
        if (user.UserID < 1)
        {
            Response .Redirect ("Passport/Login.aspx");
        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        // The values of Class_ParenID and hidenClass go through as class_id and t_classid.
        Response.Redirect("Add_Products.aspx?class_id=" + Class_ParenID.Value + "&t_classid=" + hidenClass.Value + "&showProType=" + ShowProType);
    }
}
