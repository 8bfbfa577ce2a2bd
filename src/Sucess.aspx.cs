/*
 * Page with an empty Load handler that exposes a product ID taken from the productID query value.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Common;
using System.Security.Cryptography;
using System.Web.Services;
using System.Web.Configuration;
using MelneNex.Web;

public partial class Sucess : System.Web.UI.Page
{
    private int _productid = -1;

    //订单交易编号ID
    public int Productid
    {
        get
        {
            // A non-empty query value wins and overwrites the field, throwing if not numeric;
            // otherwise the last set value, or -1, is returned.
            string ss = Request.QueryString["productID"];
            if (!string.IsNullOrEmpty(ss))
            {
                this._productid = Convert.ToInt32(ss);
                return this._productid;
            }
            else
                return this._productid;
        }
        set
        {
            this._productid = value;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
