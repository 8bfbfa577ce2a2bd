/*
 * Static helpers for ASP.NET Web Forms pages. They set up an AspNetPager and bind one page of rows
 * to a GridView or Repeater, fill list controls from dictionary data or a given table, and set or
 * read the selected items. The ShopConfig and SiteConfig properties keep the first config row in a
 * static field after a cache lookup, so each is loaded at most once per application domain. The
 * thumbnail routine takes its default size from SiteConfig, makes a "_small" copy of each product
 * image and writes the new path back to the product row. Most list helpers are extension methods
 * on the control they act on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Wuqi.Webdiyer;
using System.Data;
using System.Web.UI.WebControls;
using MelneNex.Common;
using MelneNex.Data.Bll;
using System.Linq.Expressions;
using System.Data.SqlClient;

/// <summary>
/// 应用程序的静态方法
/// </summary>
public static class StaticFunApp
{
    /// <summary>
    /// Expects a DataSet of two tables: table 0 holds the rows of the current page, and the first
    /// cell of table 1 holds the total row count. The pager works out the page count from that
    /// total and PageSize. PageIndex is not read here; with UrlPaging on, the pager takes the
    /// current page from the query string.
    /// </summary>
    public static void AspNetPage(int PageIndex, int PageSize, DataSet ds, GridView GridView1, AspNetPager AspNetPager1)
    {
        AspNetPager1.RecordCount = Convert.ToInt32(ds.Tables[1].Rows[0][0].ToString());
        AspNetPager1.PageSize = PageSize;
        AspNetPager1.LastPageText = "尾页";
        AspNetPager1.FirstPageText = "首页";
        AspNetPager1.PrevPageText = "上一页";
        AspNetPager1.NextPageText = "下一页";
        // In Auto mode the page-index box, a drop-down here, appears only once the page count goes
        // past this threshold.
        AspNetPager1.ShowBoxThreshold = 15;
        AspNetPager1.ShowPageIndexBox = ShowPageIndexBox.Auto;
        AspNetPager1.PageIndexBoxType = PageIndexBoxType.DropDownList;
        AspNetPager1.ShowNavigationToolTip = true;
        AspNetPager1.UrlPaging = true;
        AspNetPager1.UrlPagingTarget = "_self";
        AspNetPager1.TextBeforePageIndexBox = "转到第";
        AspNetPager1.TextAfterPageIndexBox = "页";
        AspNetPager1.SubmitButtonText = "跳转";     
        GridView1.DataSource = ds.Tables[0].DefaultView;
        GridView1.DataBind();
    }

    /// <summary>
    /// Same pager set-up as the GridView overload, binding table 0 to a Repeater instead.
    /// </summary>
    public static void AspNetPage(int PageIndex, int PageSize, DataSet ds, Repeater Repeater1, AspNetPager AspNetPager1)
    {
        AspNetPager1.RecordCount = Convert.ToInt32(ds.Tables[1].Rows[0][0].ToString());
        AspNetPager1.PageSize = PageSize;
        AspNetPager1.LastPageText = "尾页";
        AspNetPager1.FirstPageText = "首页";
        AspNetPager1.PrevPageText = "上一页";
        AspNetPager1.NextPageText = "下一页";
        AspNetPager1.ShowBoxThreshold = 15;
        AspNetPager1.ShowPageIndexBox = ShowPageIndexBox.Auto;
        AspNetPager1.PageIndexBoxType = PageIndexBoxType.DropDownList;
        AspNetPager1.ShowNavigationToolTip = true;
        AspNetPager1.UrlPaging = true;
        AspNetPager1.UrlPagingTarget = "_self";
        AspNetPager1.TextBeforePageIndexBox = "转到第";
        AspNetPager1.TextAfterPageIndexBox = "页";
        AspNetPager1.SubmitButtonText = "跳转";
        Repeater1.DataSource = ds.Tables[0].DefaultView;
        Repeater1.DataBind();
    }
    /// <summary>
    /// Binds the dictionary entries for a table and field to a radio list, with FieldText as the
    /// item text and FieldValue as the value. When isNeedSelect is set, the first item is selected
    /// if any exist.
    /// </summary>
    public static void bindDataToRadioButtonList(this RadioButtonList rbl, string Dic_TableName, string Dic_FieldName, bool isNeedSelect)
    {
        DataTable dt = Dictionary.instance.GetDataByTable_Field(Dic_TableName, Dic_FieldName).Tables[0];
        if (dt == null || rbl == null) { return; }

        string Title = "";
        // A table with no columns gets the two columns the binding names, so the list binds with
        // no items instead of failing on missing fields.
        if (dt.Columns.Count == 0) { dt.Columns.Add("FieldValue"); dt.Columns.Add("FieldText"); }
        else { if (dt.Rows.Count > 0) { Title = dt.Rows[0]["Title"].ToString(); } }

        rbl.DataSource = dt;
        rbl.DataTextField = "FieldText";
        rbl.DataValueField = "FieldValue";
        rbl.DataBind();
        if (isNeedSelect) { if (rbl.Items.Count > 0) { rbl.Items[0].Selected = true; } }
    }

    /// <summary>
    /// Binds the same dictionary data as the radio-list binder, with one extra row whose value is
    /// "" inserted at index 0 before binding.
    /// </summary>
    public static void bindDataToDropDownList(this DropDownList ddl, string Dic_TableName, string Dic_FieldName, bool isNeedShowEmpty, bool isNeedShowAll)
    {
        DataTable dt = Dictionary.instance.GetDataByTable_Field(Dic_TableName, Dic_FieldName).Tables[0];
        if (dt == null || ddl == null) { return; }

        string Title = "";
        if (dt.Columns.Count == 0) { dt.Columns.Add("FieldValue"); dt.Columns.Add("FieldText"); }
        else { if (dt.Rows.Count > 0) { Title = dt.Rows[0]["Title"].ToString(); } }

        DataRow dr;
        // Exactly one leading row is added. isNeedShowEmpty wins and adds the choose prompt.
        // Otherwise isNeedShowAll adds "--Title--", or "--全部--" when there is no title, and the
        // remaining case adds a plain "全部". For example, Title "颜色" with (false, true) gives
        // "--颜色--".
        if (isNeedShowEmpty)
        {
            dr = dt.NewRow();
            dr["FieldValue"] = "";
            dr["FieldText"] = string.Format("--请选择--", Title);
            dt.Rows.InsertAt(dr, 0);
        }
        else
        {
            if (isNeedShowAll)
            {
                dr = dt.NewRow();
                dr["FieldValue"] = "";
                dr["FieldText"] = string.Format("--{0}--", Title == "" ? "全部" : Title);
                dt.Rows.InsertAt(dr, 0);
            }
            else
            {
                dr = dt.NewRow();
                dr["FieldValue"] = "";
                dr["FieldText"] = "全部";
                dt.Rows.InsertAt(dr, 0);
            }
        }
        ddl.DataSource = dt;
        ddl.DataTextField = "FieldText";
        ddl.DataValueField = "FieldValue";
        ddl.DataBind();
    }

    /// <summary>
    /// Follows the same leading-row rules as bindDataToDropDownList, but on the caller's table,
    /// which is changed in place: the extra row stays in dataTable after the call. Title stays
    /// empty here, so the show-all row reads "--全部--".
    /// </summary>
    public static void bindTableToDropDownList(this DropDownList ddl, DataTable dataTable, bool isNeedShowEmpty, bool isNeedShowAll)
    {
        if (dataTable == null || ddl == null) { return; }

        string Title = "";
        if (dataTable.Columns.Count == 0) { dataTable.Columns.Add("FieldValue"); dataTable.Columns.Add("FieldText"); }
        else { }

        DataRow dr;
        if (isNeedShowEmpty)
        {
            dr = dataTable.NewRow();
            dr["FieldValue"] = "";
            dr["FieldText"] = string.Format("--请选择--", Title);
            dataTable.Rows.InsertAt(dr, 0);
        }
        else
        {
            if (isNeedShowAll)
            {
                dr = dataTable.NewRow();
                dr["FieldValue"] = "";
                dr["FieldText"] = string.Format("--{0}--", Title == "" ? "全部" : Title);
                dataTable.Rows.InsertAt(dr, 0);
            }
            else
            {
                dr = dataTable.NewRow();
                dr["FieldValue"] = "";
                dr["FieldText"] = "全部";
                dataTable.Rows.InsertAt(dr, 0);
            }
        }
        ddl.DataSource = dataTable;
        ddl.DataTextField = "FieldText";
        ddl.DataValueField = "FieldValue";
        ddl.DataBind();
    }

    /// <summary>
    /// Clears every selection first, then selects the first item whose value equals selectValue;
    /// with no match, nothing stays selected. Any exception, such as one from a null list, is
    /// caught and ignored.
    /// </summary>
    public static void ddlSelect(this DropDownList ddl, string selectValue)
    {
        try
        {
            for (int i = 0; i < ddl.Items.Count; i++)
            {
                ddl.Items[i].Selected = false;
            }            
            for (int i = 0; i < ddl.Items.Count; i++)
            {
                if (ddl.Items[i].Value == selectValue)
                {
                    ddl.Items[i].Selected = true;
                    break;
                }
            }
        }
        catch
        {

        }
    }

    /// <summary>
    /// Unlike ddlSelect, earlier selections are not cleared, and every item with a matching value
    /// is marked selected.
    /// </summary>
    public static void rblSelect(this RadioButtonList rbl, string selectvalue)
    {
        try
        {
            for (int i = 0; i < rbl.Items.Count; i++)
            {
                if (rbl.Items[i].Value == selectvalue)
                {
                    rbl.Items[i].Selected = true;
                }
            }
        }
        catch { }
    }

    /// <summary>
    /// Joins the values of checked items with commas in list order and cuts off the trailing comma.
    /// For example, checked "1" and "3" give "1,3"; no checked items give "".
    /// </summary>
    public static string cblSelectValue(this CheckBoxList cbl)
    {
        string valueString = "";
        try
        {
            for (int i = 0; i < cbl.Items.Count; i++)
            {
                if (cbl.Items[i].Selected)
                {
                    valueString += cbl.Items[i].Value + ",";
                }
            }
            if (valueString != "")
            {
                valueString = valueString.Substring(0, valueString.Length - 1);
            }
        }
        catch
        { }

        return valueString;
    }

    /// <summary>
    /// Takes a comma-separated list in the form cblSelectValue returns and checks the first item
    /// matching each part. Items not named keep their current state, and a value without a comma is
    /// matched whole.
    /// </summary>
    public static void cblSelect(this CheckBoxList cbl,string value)
    {
        try
        {
            if (value.Contains(","))
            {
                string[] strSource = value.Split(new string[]{","},StringSplitOptions.None);
                for (int i = 0; i < strSource.Length; i++)
                {
                    for (int j = 0; j < cbl.Items.Count; j++)
                    {
                        if (cbl.Items[j].Value == strSource[i])
                        {
                            cbl.Items[j].Selected = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int j = 0; j < cbl.Items.Count; j++)
                {
                    if (cbl.Items[j].Value == value)
                    {
                        cbl.Items[j].Selected = true;
                        break;
                    }
                }
            }
        }
        catch
        { }
    }

    /// <summary>
    /// Once loaded, this row is kept for the life of the application domain; the cache is read only
    /// while the field is null.
    /// </summary>
    private static DataRow _ShopConfig = null;
    public static DataRow ShopConfig
    {
        get
        {
            if (_ShopConfig == null)
            {
                // On a cache miss, the first row of the config table is loaded and cached with a
                // dependency on the shop config file, so a change to that file drops the cache
                // entry. The static field keeps its row either way.
                object config = DataCache.GetCache("shopconfig");
                if (config == null)
                {
                    config = new MelneNex.Web.ShopConfigBll().GetConfig().Rows[0];
                    if (config != null)
                    {
                        int hour = ConfigHelper.GetConfigInt("config");
                        DataCache.SetCacheDepFile("shopconfig", config, DataCache.shopconfigfile);
                    }
                }
                _ShopConfig = (DataRow)config;
            }
            return _ShopConfig;
        }
    }

    /// <summary>
    /// Loads the site config row the same lazy way as ShopConfig, caching it against the site
    /// config file.
    /// </summary>
    private static DataRow _SiteConfig = null;
    public static DataRow SiteConfig
    {
        get
        {
            if (_SiteConfig == null)
            {
                object config = DataCache.GetCache("siteconfig");
                if (config == null)
                {
                    config = new MelneNex.Web.SiteConfigBll().GetSiteConfig().Rows[0];
                    if (config != null)
                    {
                        int hour = ConfigHelper.GetConfigInt("config");
                        DataCache.SetCacheDepFile("siteconfig", config, DataCache.siteconfigfile);
                    }
                }
                _SiteConfig = (DataRow)config;
            }
            return _SiteConfig;
        }
    }

    /// <summary>
    /// Returns "" when the list is null, empty or has no selection, or when the selected value
    /// equals the first optional argument, so a placeholder can count as no choice. For example,
    /// GetSelectValue("0") with value "0" selected gives "".
    /// </summary>
    public static string GetSelectValue(this DropDownList ddl, params string[] defaultvalue)
    {
        if (ddl == null || ddl.Items.Count <= 0 || ddl.SelectedIndex < 0) { return ""; }
        if (defaultvalue.Length > 0 && ddl.SelectedValue == defaultvalue[0]) { return ""; }
        return StaticFun.IsNull(ddl.SelectedValue);
    }

    /// <summary>
    /// Uses the same rules as GetSelectValue but compares the selected item's text.
    /// </summary>
    public static string GetSelectText(this DropDownList ddl, params string[] defaultvalue)
    {
        if (ddl == null || ddl.Items.Count <= 0 || ddl.SelectedIndex < 0) { return ""; }
        if (defaultvalue.Length > 0 && ddl.SelectedItem.Text == defaultvalue[0]) { return ""; }
        return StaticFun.IsNull(ddl.SelectedItem.Text);
    }

    /// <summary>
    /// 为所有商品生成缩略图
    /// </summary>
    /// <returns></returns>
    public static bool CreateSmallImageForAllGoods()
    {
        StaticFun.UpdateProductImage();
        MelneNex.Web.Watermark w = new MelneNex.Web.Watermark();
        // A configured width or height under 10 falls back to 220 pixels.
        int width = StaticFun.ToInt32(SiteConfig["SamllPic_DefaultWidth"]);
        int height = StaticFun.ToInt32(SiteConfig["SamllPic_DefaultHieght"]);
        if (width < 10) width = 220;
        if (height < 10) height = 220;
        DataTable dt = Conn.Query(" SELECT ProductID,productimageurl,productsmallimageurl FROM HLShop_Product hp").Tables[0];
        Conn conn = new Conn();        
        try
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Rows with no image are skipped. A stored path gets a leading slash, and any
                // "_small" is removed, so the source is the full image even when the row already
                // points at a thumbnail.
                if (dt.Rows[i]["productimageurl"] == DBNull.Value) { continue; }                
                string definedFileName = StaticFun.IsNull(dt.Rows[i]["productimageurl"]);
                string oldPath = definedFileName.StartsWith("/") ? definedFileName : "/" + definedFileName;
                oldPath = oldPath.Replace("_small", "");
                string extension = System.IO.Path.GetExtension(definedFileName);
                // Puts "_small" before the extension: "Images/Product/a.jpg" becomes
                // "/Images/Product/a_small.jpg".
                string newPath = string.Format("{0}_small{1}", oldPath.Substring(0, oldPath.Length - extension.Length), extension);
                string smallFile = HttpContext.Current.Server.MapPath(newPath);
                // Any existing thumbnail file is removed before it is made again.
                if (System.IO.File.Exists(smallFile)) System.IO.File.Delete(smallFile);
                bool res = w.CreateSmallPic(oldPath, newPath, width, height);
                if (res)//修改数据库 需要带上 Images/Product字样 去掉"/"
                {
                    // Single quotes in the path are doubled to fit inside the SQL string literal.
                    conn.Execute(string.Format("update HLShop_Product set productimageurl='{0}' where ProductID={1}", newPath.TrimStart('/').Replace("'", "''"), dt.Rows[i]["ProductID"]));
                }
            }
        }
        catch
        {
            // Any exception ends the loop with false; rows updated before it keep their new paths.
            return false;
        }
        return true;
    }

    /// <summary>
    /// Writes each argument, passed through StaticFun.IsNull, followed by "&lt;br&gt;"; with no
    /// arguments it writes a single "&lt;br&gt;".
    /// </summary>
    public static void WriteLine(this HttpResponse Response, params object[] content)
    {
        if (content.Length == 0) { Response.Write("<br>"); return; }
        foreach (object c in content)
        {
            Response.Write(StaticFun.IsNull(c) + "<br>");
        }
    }
}
