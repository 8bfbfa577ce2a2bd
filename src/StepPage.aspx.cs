/*
 * Binds the TeamBuy template to the page during Init and passes any exception message to
 * WriteTemErrMsg instead of failing. The city area is filled only on the first, non-postback load.
 */
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.Shop;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Tuan_StepPage : Shop
{
    protected void Page_Init(object sender, EventArgs e)
    {
        try
        {
            //参数1:当前页,  参数2:要显示的模板页
            Template.BindTemplateToPage(Page, "TeamBuy");
        }
        catch (Exception ex)
        {
            WriteTemErrMsg(ex.Message.ToString());
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            this.ShowCityArea();
        }
    }
}
