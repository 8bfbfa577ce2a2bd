/*
 * Lists advertisements one page at a time, filters them by name and by province, city and area,
 * and lets an administrator enable, disable or delete the ticked rows or delete a single row. The
 * "page" query value picks the page, and each "请选择..." entry at index 0 of a dropdown means no
 * filter, which is how QueryString decides which clauses to add. Choosing a province rebinds the
 * city list, and choosing a city rebinds the area list, from the Shop_City helper. GetPageLink
 * turns AllCount and the page size into a prev/next bar with windows of up to ten numbered links
 * built by GetPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelneNex.Common;

public partial class SeltaRa_CM_Ad_Manage : MelneNex.Web.Admin.Admin
{
    #region 上方法重载 和调用实例
    /// <summary>
    /// Profile 使用特性提示
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }
    /// <summary>
    /// ApplicationInstance 使用特性提示
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }
    #endregion END

    /// <summary>
    /// 控件
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txtAdName;
    protected global::System.Web.UI.WebControls.DropDownList ddlProvince;
    protected global::System.Web.UI.WebControls.DropDownList ddlSearchCity;
    protected global::System.Web.UI.WebControls.DropDownList ddlSearchArea;
    protected global::System.Web.UI.WebControls.Button btnSearch;
    protected global::System.Web.UI.WebControls.Button Button_Add;
    protected global::System.Web.UI.WebControls.GridView GridView1;
    protected global::System.Web.UI.WebControls.Literal ltrPage;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl ThreeDiv;
    protected Button Button1;
    protected Button Button2;
    protected Button Button3;
    /// <summary>
    /// 返回总条数
    /// </summary>
    private int _allCount = -1;
    /// <summary>
    /// 返回总条数
    /// </summary>
    protected new int AllCount { get { if (_allCount == -1) {
                // Counted once per page instance and cached in _allCount, with -1 meaning not yet
                // counted; rows at the four listed AdLocation values are left out and only IsDel=1
                // rows count, and the search conditions from QueryString are not applied, so the
                // page links reflect this total.
                _allCount = conn.ExecuteCount(@"select  count(*)   from CM_Advertisement
                                            where AdLocation!='版位一' and AdLocation!='版位二' and AdLocation!='版位三' 
                                            and AdLocation!='版位四'  and IsDel=1"); return _allCount;
            } else { return _allCount; }} set { _allCount = value; }
    }
    /// <summary>
    /// 默认每页记录数
    /// </summary>
    private int _returnDataCountForEach = 10;
    /// <summary>
    /// 默认每页记录数
    /// </summary>
    protected new int ReturnDataCountForEach { get { return _returnDataCountForEach; } set { _returnDataCountForEach = value; } }
    /// <summary>
    /// 城市类型实例
    /// </summary>
    private MelneNex.Web.Shop_City _AD_Shop_City = null;
    /// <summary>
    /// 城市类型实例
    /// </summary>
    private MelneNex.Web.Shop_City AD_Shop_City { get { if (_AD_Shop_City != null) { return _AD_Shop_City; } else { return new MelneNex.Web.Shop_City(); } } }
    /// <summary>
    /// 页面加载函数
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Everything is built only on the first load; on postbacks the event handlers below rebind
        // what they change.
        if (!IsPostBack)
        {
            GetAllProvince();
            DefaultValue();
            GetAllAd();
            GetPageLink();
        }
    }
    /// <summary>
    /// 默认值
    /// </summary>
    private void DefaultValue()
    {
        //让下拉列表显示“请选择”
        ddlSearchCity.Items.Insert(0, new ListItem("请选择...", ""));
        // With a placeholder at index 0 in every dropdown, an untouched form makes QueryString
        // return an empty string.
        ddlSearchArea.Items.Insert(0, new ListItem("请选择...", ""));
    }
    /// <summary>
    /// 获取所有省份
    /// </summary>
    private void GetAllProvince()
    {
        // When _AD_Shop_City is null, AD_Shop_City hands out a new Shop_City on each access
        // without storing it.
        ddlProvince.DataSource = AD_Shop_City.GetAllProvince();
        ddlProvince.DataTextField = "Province";
        ddlProvince.DataValueField = "Province";
        ddlProvince.DataBind();
        // Inserted after DataBind, which replaces the bound items, so the placeholder stays at
        // index 0.
        ddlProvince.Items.Insert(0, new ListItem("请选择...", ""));
    }
    /// <summary>
    /// 省选中时 选中城市
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void ddlProvince_OnSelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlProvince.SelectedIndex == 0)
        {
            // Going back to the placeholder empties the city list apart from its own placeholder.
            ddlSearchCity.Items.Clear();
            ddlSearchCity.Items.Insert(0, new ListItem("请选择...", ""));
        }
        else
        {
            //绑定城市
            ddlSearchCity.DataSource = AD_Shop_City.GetCityByProvince(ddlProvince.SelectedValue);
            ddlSearchCity.DataTextField = "City";
            ddlSearchCity.DataValueField = "City";
            ddlSearchCity.DataBind();
            ddlSearchCity.Items.Insert(0, new ListItem("请选择...", ""));
            // Selection is reset to the placeholder, so the city filter stays off until a city is
            // picked.
            ddlSearchCity.SelectedIndex = 0;
        }
    }
    /// <summary>
    /// 市选中时 选中地区
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void ddlSearchCity_OnSelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlSearchCity.SelectedIndex == 0)
        {
            ddlSearchArea.Items.Clear();
            ddlSearchArea.Items.Insert(0, new ListItem("请选择...", ""));
        }
        else
        {
            //绑定地区
            ddlSearchArea.DataSource = AD_Shop_City.GetAllAreaByCity(ddlSearchCity.SelectedValue);
            ddlSearchArea.DataTextField = "Area";
            ddlSearchArea.DataValueField = "Area";
            ddlSearchArea.DataBind();
            ddlSearchArea.Items.Insert(0, new ListItem("请选择...", ""));
            // As with cities, the area filter starts off after each rebind.
            ddlSearchArea.SelectedIndex = 0;
        }
    }
    /// <summary>
    /// 获取所有广告
    /// </summary>
    private void GetAllAd()
    {
        // Uses the page number from the URL, the page size of 10 and the current filter fragment.
        int pageindex = ValidateQueString();
        //新的方法,分页存储
        GridView1.DataSource = new MelneNex.Web.DataHelper.CM_AD_Manage().GetAllAd(ReturnDataCountForEach, pageindex, QueryString());
        GridView1.DataBind();
    }
    /// <summary>
    /// 添加广告
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Button_Add_Click(object sender, EventArgs e)
    {
        Response.Redirect("CM_Ad_Update.aspx?act=add&MenuID=7&MenuName=服务&FileName=添加广告");
    }
    /// <summary>
    /// 条件查询
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        // A new search always shows page 1 and does not rebuild the links in ltrPage.
        int pageindex = 1;
        GridView1.DataSource = new MelneNex.Web.DataHelper.CM_AD_Manage().GetAllAd(ReturnDataCountForEach, pageindex, QueryString());
        GridView1.DataBind();
    }
    /// <summary>
    /// 拼SQL条件
    /// </summary>
    /// <returns></returns>
    private string QueryString()
    {
        // Builds a WHERE fragment that GetAllAd receives as its condition argument; each clause
        // starts with " and ", and single quotes are doubled, so a name of a'b gives " and AdName
        // like '%a''b%' ".
        string query = "";
        if (!string.IsNullOrEmpty(txtAdName.Text.Trim()))
        {
            query += " and AdName like '%" + txtAdName.Text.Trim().Replace("'", "''") + "%' ";
        }
        if (ddlProvince.SelectedIndex != 0)
        {
            query += " and Province ='" + ddlProvince.SelectedValue.Replace("'", "''") + "' ";
        }
        if (ddlSearchCity.SelectedIndex != 0)
        {
            query += " and City ='" + ddlSearchCity.SelectedValue.Replace("'", "''") + "' ";
        }
        if (ddlSearchArea.SelectedIndex != 0)
        {
            query += " and Area ='" + ddlSearchArea.SelectedValue.Replace("'", "''") + "' ";
        }
        return query;
    }
    /// <summary>
    /// GridView绑定数据事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        //部分代码块
        //加入鼠标指针悬停样式控制 , 以及显示分割线
        e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
        // The row's own background is stored in the page-level script variable c on hover and put
        // back when the pointer leaves.
        e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
    }
    /// <summary>
    /// 启用
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Button1_Click(object sender, EventArgs e)
    {
        // Without power 3 the browser gets an alert and nothing changes.
        if (!admin.CheckAdminPower(3))
        {
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "alert", "<script>alert('对不起，你没有相应的权限,请跟系统超级管理员联系!');</script>");
            return;
        }
        //实现循环gridview选中checkbox项.
        string id = string.Empty;
        foreach (GridViewRow row in GridView1.Rows)
        {
            CheckBox chck = (CheckBox)row.Cells[0].FindControl("CheckBox1");
            if (chck.Checked == true)
            {
                HiddenField hf = (HiddenField)row.Cells[0].FindControl("hfId");

                int adId;
                // Only hidden values that parse as integers reach the id list; for checked rows
                // with IDs 5 and 9 it becomes "5,9,".
                if (int.TryParse(hf.Value, out adId))
                {
                    id += adId + ",";
                }
            }
        }
        if (id != string.Empty)
        {
            #region 拆分值

            // Dropping the trailing comma turns "5,9," into "5,9" for the IN list.
            id = id.Substring(0, id.Length - 1);
            #endregion

            #region 循环修改
            conn.Execute("UPDATE CM_Advertisement set Enabled=1  where AdID in (" + id + ")");
            #endregion

            #region 显示绑定GridView
            // The grid is reloaded for the current page so the new Enabled values show.
            GetAllAd();
            #endregion

        }
        else
        {
            // Shown when no row was ticked or no ticked row held a numeric ID.
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>alert('修改失败！');</script>");
        }
    }
    /// <summary>
    /// 屏蔽
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Button2_Click(object sender, EventArgs e)
    {
        // Same power check and ID collection as Button1_Click, but the ticked ads are set to
        // Enabled=0.
        if (!admin.CheckAdminPower(3))
        {
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "alert", "<script>alert('对不起，你没有相应的权限,请跟系统超级管理员联系!');</script>");
            return;
        }
        //实现循环gridview选中checkbox项.
        string id = string.Empty;
        foreach (GridViewRow row in GridView1.Rows)
        {
            CheckBox chck = (CheckBox)row.Cells[0].FindControl("CheckBox1");
            if (chck.Checked == true)
            {
                HiddenField hf = (HiddenField)row.Cells[0].FindControl("hfId");

                int adId;
                if (int.TryParse(hf.Value, out adId))
                {
                    id += adId + ",";
                }
            }
        }
        if (id != string.Empty)
        {
            #region 拆分值

            id = id.Substring(0, id.Length - 1);
            #endregion

            #region 循环修改
            conn.Execute("UPDATE CM_Advertisement set Enabled=0  where AdID in (" + id + ")");
            #endregion

            #region 显示绑定GridView
            GetAllAd();
            #endregion

        }
        else
        {
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>alert('修改失败！');</script>");
        }
    }
    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Button3_Click(object sender, EventArgs e)
    {
        // Same power check and ID collection as Button1_Click, but the ticked rows are removed
        // from CM_Advertisement.
        if (!admin.CheckAdminPower(3))
        {
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "alert", "<script>alert('对不起，你没有相应的权限,请跟系统超级管理员联系!');</script>");
            return;
        }
        //实现循环gridview选中checkbox项.
        string id = string.Empty;
        foreach (GridViewRow row in GridView1.Rows)
        {
            CheckBox chck = (CheckBox)row.Cells[0].FindControl("CheckBox1");
            if (chck.Checked == true)
            {
                HiddenField hf = (HiddenField)row.Cells[0].FindControl("hfId");

                int adId;
                if (int.TryParse(hf.Value, out adId))
                {
                    id += adId + ",";
                }
            }
        }
        if (id != string.Empty)
        {
            #region 拆分值

            id = id.Substring(0, id.Length - 1);
            #endregion

            #region 循环修改
            conn.Execute("delete CM_Advertisement where AdID in (" + id + ")");
            #endregion

            #region 显示绑定GridView
            GetAllAd();
            #endregion

        }
        else
        {
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>alert('请选择删除的数据！');</script>");
        }
    }
    //返回分页数字
    private string GetPage(int yushu, int page, int last, int allpage)
    {
        // GetPage writes yushu consecutive page links numbered after last, marking the current
        // page with class cur; for page 33, last 30 and yushu 5 it writes links 31 to 35 with 33
        // marked.
        string getpage = "";
        string url = Request.Url.ToString().ToLower();
        int point = url.LastIndexOf("page=");
        int backpoint = GetDeletePoint(point, url);
        string befrurlq;
        // Links are the URL before "?" plus "?page=N", so other query parameters are not carried
        // into them.
        if (Request.Url.ToString().IndexOf("?") > 0)
        {
            befrurlq = Request.Url.ToString().Remove(Request.Url.ToString().IndexOf("?"));
        }
        else
        {
            befrurlq = Request.Url.ToString();
        }
        for (int i = 1; i <= yushu; i++)
        {
            if (page == last && page != allpage && page % 10 != 0)
            {
                getpage += "<li class='" + (page == (last + i - 1) ? "cur" : "") + "'><a  href='" + befrurlq + "?page="
                                        + (last + i) + "'>" + (last + i) + "</a></li>";
            }
            else if (page == last && page == allpage)
            {
                // When the current page is both the window start and the last page, the start
                // moves back ten: for page 30 of 30, the first pass gives 21 and later passes fall
                // to the else branch with last at 20, so the links run 21 to 30 and 30 is marked.
                last -= 10;
                getpage += "<li class='" + (page == (last + i) ? "cur" : "") + "'><a  href='" + befrurlq + "?page="
                                        + (last + i) + "'>" + (last + i) + "</a></li>";
            }
            else if (page == last && page != allpage && page % 10 == 0)
            {
                // Same shift for a page that is a multiple of ten below the last page: page 20 of
                // 35 with last 20 gives links 11 to 20, and 20 is marked.
                last -= 10;
                getpage += "<li class='" + (page == (last + i - 1) ? "cur" : "") + "'><a  href='" + befrurlq + "?page="
                                        + (last + i) + "'>" + (last + i) + "</a></li>";
            }
            else
            {
                getpage += "<li class='" + (page == (last + i) ? "cur" : "") + "'><a  href='" + befrurlq + "?page="
                                        + (last + i) + "'>" + (last + i) + "</a></li>";
            }
        }
        return getpage;
    }
    //获取页码连接
    private void GetPageLink()
    {
        string url = Request.Url.ToString().ToLower();
        int point = url.LastIndexOf("page=");
        int backpoint = GetDeletePoint(point, url);
        string urlquery;
        if (Request.Url.ToString().IndexOf("?") > 0)
        {
            urlquery = Request.Url.ToString().Remove(Request.Url.ToString().IndexOf("?"));
        }
        else
        {
            urlquery = Request.Url.ToString();
        }
        int pageindex = ValidateQueString();
        int returnendint = AllCount;
        //判断是不是最后一页 如果能整除 则为最后一页
        int onemorepageforcount = (AllCount + ReturnDataCountForEach - 1) / ReturnDataCountForEach;
        if (onemorepageforcount == 0)
        {
            // With no ads, only inactive previous and next links are shown.
            ltrPage.Text = "<li class='xyue'><a  href='javascript:;'>上一页</a></li>" + "<li class='xyue'><a  href='javascript:'>下一页</a></li>";
            return;
        }
        else
        {
            if (pageindex <= onemorepageforcount && pageindex > 0)
            {
            }
            else
            {
                // A page number below 1 or above the page count leaves ltrPage as it was.
                return;
            }
        }
        string getpagelink = "";
        getpagelink += (pageindex != 1) ? "<li class='xyue'><a  href='" + urlquery + "?page=" + (pageindex - 1) + "'>上一页</a></li>"
                                        : "<li class='xyue'><a  href='javascript:;'>上一页</a></li>";
        if (pageindex > 0 && pageindex <= 10)
        {
            // Pages 1 to 10 show the first window, which holds 10 links, or all pages when fewer
            // than 10 exist.
            int testyu = (onemorepageforcount / 10) > 0 ? 10 : onemorepageforcount;
            getpagelink += GetPage(testyu, pageindex, 0, onemorepageforcount);
        }
        else if (pageindex > 10 && pageindex <= 10 * (onemorepageforcount / 10))
        {
            // Middle windows start at the lower multiple of ten: page 15 gives last 10 and links
            // 11 to 20.
            int testlast = 10 * (pageindex / 10);
            getpagelink += GetPage(10, pageindex, testlast, onemorepageforcount);
        }
        else if (pageindex > 10 * (onemorepageforcount / 10) && pageindex <= onemorepageforcount)
        {
            // The final partial window: 35 pages and page 33 give 5 links after 30.
            int testyu = onemorepageforcount % 10;
            int testlast = 10 * (onemorepageforcount / 10);
            getpagelink += GetPage(testyu, pageindex, testlast, onemorepageforcount);
        }
        // The next link is inactive only on the last page.
        getpagelink += (onemorepageforcount == pageindex) ? "<li class='xyue'><a  href='javascript:'>下一页</a></li>"
                                         : "<li class='xyue'><a  href='" + urlquery + "?page=" + (pageindex + 1) + "'>下一页</a></li>";
        ltrPage.Text = getpagelink;
    }
    /// <summary>
    /// 返回删除点
    /// </summary>
    /// <param name="begin"></param>
    /// <param name="url"></param>
    /// <returns></returns>
    private int GetDeletePoint(int begin, string url)
    {
        // Returns begin unchanged when it is 0 or below, such as -1 when "page=" is absent;
        // otherwise it returns the index of the last '&' after begin, or begin+1 when none
        // follows.
        int result = begin;
        if (begin > 0)
        {
            result = begin + 1;
            for (int i = (begin + 1); i < url.Length; i++)
            {
                if (url[i] == '&')
                {
                    result = i;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// 验证页码
    /// </summary>
    /// <returns></returns>
    private int ValidateQueString()
    {
        string pageindex = Request.QueryString["page"];
        int result = 1;
        // A missing or non-numeric page value gives 1; numeric values such as 0 or -2 pass through
        // as they are.
        if (!string.IsNullOrEmpty(pageindex))
        {
            if (int.TryParse(pageindex, out result))
            {
                return result;
            }
            else
                return 1;
        }
        else
            return 1;
    }
    /// <summary>
    /// GV1行命名
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        if (e.CommandName == "del")
        {
            int adId;
            // The delete runs only when the argument parses as an integer, and zero affected rows
            // also counts as a failure.
            if (!int.TryParse(e.CommandArgument.ToString(), out adId) || conn.Execute("delete CM_Advertisement where AdID=" + adId) <= 0)
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>alert('删除失败！');</script>");
            }
            else
            {
                // After a delete that removed a row, the grid is reloaded for the current page.
                GetAllAd();
            }
        }
    }
}
