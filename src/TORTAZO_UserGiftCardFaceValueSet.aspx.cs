/*
 * Lists gift card face values twenty per page, with an optional keyword filter that travels in the
 * query string. The search button redirects with the keywords, and BindData reads them and the
 * page number back from the URL on the next load.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Wuqi.Webdiyer;
using MelneNex.Web;
using MelneNex.Common;
using MelneNex.Data.Bll;
using System.Data.SqlClient;

public partial class Admin_TORTAZO_UserGiftCardFaceValueSet : MelneNex.Web.Admin.Admin
{
    protected void Page_Load(object sender, EventArgs e)
    {
        //加载时验证权限
        if (!admin.CheckAdminPower(39))
        {
            WriteLog("Modidy", MelneNex.Common.Language.GetAdminMsg("Log/Access", "0"), "TORTAZO_UserGiftCardFaceValueSet");
            WriteRightErrMsg();
        }
        if (!IsPostBack)
        {
            try
            {
                BindData();
            }
            // The rights page ends the request by aborting it: that is no load error to report.
            catch (Exception ex) when (!(ex is System.Threading.ThreadAbortException))
            {
                WriteErrMsg("", "页面出错：" + ex.Message, Fetch.Referrer);
                WriteLog("数据加载失败", "进入页面", this.GetType().Module.ToString());
            }
        }
    }

    protected void Button_Search_Click(object sender, EventArgs e)
    {
        string keywords = txtKeywords.Text.Trim();
        // Redirecting instead of binding here puts the keywords in the URL, so a reload keeps the
        // filter.
        Response.Redirect("TORTAZO_UserGiftCardFaceValueSet.aspx?MenuID=5&MenuName=卡类管理&FileName=礼品卡面值管理&keywords=" + keywords);
    }

    /// <summary>
    /// 显示数据
    /// </summary>
    protected void BindData()
    {
        string keywords = Fetch.Get("keywords");
        int pageIndex = Fetch.GetID("page");
        // A missing or zero page number means the first page.
        if (pageIndex == 0) pageIndex = 1;
        int pageSize = 20;
        string where = "";

        if (keywords != "")
        {
            // The box is refilled from the URL so the search field shows the active keywords;
            // quotes are doubled for the LIKE text.
            txtKeywords.Text = keywords;
            where += " FestivalName like '%" + keywords.Replace("'", "''") + "%'";
        }
        //6_礼品卡类型[TORTAZO_GiftType]   ********** 11_礼品卡面值档位 [TORTAZO_GiftFaceValue] 
        DataSet ds = Blls.bllGiftFaceValue.PageOrderList(pageSize, pageIndex, "rowid", 0, where);
        StaticFunApp.AspNetPage(pageIndex, pageSize, ds, Repeater_Festival, AspNetPager1);
    }
    protected string GetDelLink(object obj)
    {
        // Example: an id of 15 gives javascript:Deleteid(15).
        return string.Format("javascript:Deleteid({0})", obj);
    }


}
