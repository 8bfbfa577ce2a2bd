/*
 * Lists gift card categories page by page, with an optional keyword filter on FestivalName. The
 * search button puts the keyword into the query string by redirect. BindData therefore always
 * reads the filter and page number from the URL and restores the text box from it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Common;
using static MelneNex.Data.Bll.Blls;
using MelneNex.Data.Model;

public class Admin_TORTAZO_UserGiftCardCategorySet : MelneNex.Web.Admin.Admin
{
    protected TextBox txtKeywords;
    protected Button Button_Search;
    protected Repeater Repeater_Festival;
    protected Wuqi.Webdiyer.AspNetPager AspNetPager1;
  
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.admin.CheckAdminPower((int)MelneNex.Common.AdminPurview.卡类管理))
        {
            base.WriteLog("Modidy", MelneNex.Common.Language.GetAdminMsg("Log/Access", "0"), "TORTAZO_UserGiftCardCategorySet");
            this.WriteRightErrMsg();
        }
        if (!Page.IsPostBack)
        {
            try
            {
                BindData();
            }
            // The rights page ends the request by aborting it: that is no load error to report.
            catch (Exception ex) when (!(ex is System.Threading.ThreadAbortException))
            {
                this.WriteErrMsg("", "页面出错：" + ex.Message, Fetch.Referrer);
                this.WriteLog("数据加载失败", "进入页面", this.GetType().Module.ToString());
            }

        }
    }

    

    protected void Button_Search_Click(object sender, EventArgs e)
    {
        string keywords = txtKeywords.Text.Trim();
        Response.Redirect("TORTAZO_UserGiftCardCategorySet.aspx?MenuID=5&MenuName=卡类管理&FileName=礼品卡类别管理&keywords=" + keywords
             );
    }

    protected void BindData()
    {

        string keywords = Fetch.Get("keywords");
        int pageIndex = Fetch.GetID("page");

        // A page value of 0 becomes 1, the first page.
        if (pageIndex == 0) pageIndex = 1;

        #region 查询条件处理

        int pageSize = 20;
        string sqlWhere = "";


        if (keywords != "")
        {
            txtKeywords.Text = keywords;
            // The condition has no leading AND because it is the whole filter passed to
            // PageOrderList; apostrophes are doubled for the SQL literal.
            sqlWhere += " FestivalName like '%" + keywords.Replace("'", "''") + "%'";
        }
        #endregion

        DataSet ds = MelneNex.Data.Bll.Blls.bllGiftCategory.PageOrderList(pageSize,pageIndex,"rowid",0,sqlWhere);


        StaticFunApp.AspNetPage(pageIndex, pageSize, ds, this.Repeater_Festival, AspNetPager1);


    }

    protected string GetDelLink(object obj)
    {
        // Builds a javascript: link that calls Deleteid with the row ID: 7 gives
        // "javascript:Deleteid(7)".
        return string.Format("javascript:Deleteid({0})", obj);
    }

    protected string GetDate(object month, object day, object type)
    {
        // A month-day text is built only when StaticFun.IsNull(type) returns "1": month 5 and day
        // 1 give "5月1日". Any other type gives "".
        if (StaticFun.IsNull(type) == "1")
        {
            return string.Format("{0}月{1}日", month, day);
        }
        return "";
    }

}
