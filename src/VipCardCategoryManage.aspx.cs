/*
 * Serves an admin page listing VIP card categories, optionally filtered by a keyword. Search
 * redirects with the keyword in the query string, and the first load of the new request reads it
 * back into the text box and the SQL condition. Errors during loading are shown in a message box.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Data;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;

public partial class Admin_TORTAZO_VipCardCategoryManage : MelneNex.Web.Admin.Admin
{
    MelneNex.Data.Bll.UserCardCategory bllCategory = MelneNex.Data.Bll.UserCardCategory.instance;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Without power 38, an access log entry is written before the rights error output.
        if (!admin.CheckAdminPower(38))
        {
            WriteLog("Modidy", MelneNex.Common.Language.GetAdminMsg("Log/Access", "0"), "TORTAZO_VipCardCategoryManage");
            WriteRightErrMsg();
        }
        if (!IsPostBack)
        {
            try
            {
                BindData();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "数据加载失败！\n" + ex.Message);
            }
        }
    }

    protected void Button_Search_Click(object sender, EventArgs e)
    {
        string keywords = txtKeywords.Text.Trim();
        // The keyword goes into the redirect URL as typed, so BindData on the next request finds
        // it through the query string.
        Response.Redirect("TORTAZO_VipCardCategoryManage.aspx?MenuID=5&MenuName=网站&FileName=VIP卡类别管理&keywords=" + keywords);
    }
    protected void BindData()
    {
        string keywords = Fetch.Get("keywords");  //关键词

        string strWhere = " ";

        //关键词查询
        if (keywords != "")
        {
            txtKeywords.Text = keywords;
            // Single quotes are doubled to keep the keyword inside the SQL literal, and the
            // wildcards match names containing it. With no keyword, strWhere stays " ".
            strWhere += " CardCategoryName like '%" + (keywords ?? "").Replace("'", "''") + "%'";

        }

        //列表绑定
        DataTable dtl = bllCategory.GetListRowid(int.MaxValue, strWhere, "rowid asc").Tables[0];
        Repeater_CompareSet.DataSource = dtl;
        Repeater_CompareSet.DataBind();
    }
    protected string GetDel(object obj)
    {
        // Wraps the value in double quotes, so 7 becomes "7" and null becomes "".
        return string.Format("\"{0}\"", obj);
    }
}
