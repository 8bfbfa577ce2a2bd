/*
 * Adds or edits a city under a province through an admin form. On first load, Page_Load fills the
 * province list. When the query string Model is "_Edit", it then loads the record named by ID and
 * preselects its province, name and flag. Button_OK_Click reads the form and either updates that
 * record or adds a new one, using the same Model and ID values. It then shows a success message.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class SeltaRa_Admin_CityAreaEdit : MelneNex.Web.Admin.Admin
{

    #region ----初始设置----
    /// <summary>
    /// 获取当前Profile
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }
    /// <summary>
    /// 获取当前应用程序实例
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }
    #endregion
    #region ----初始化数据----
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Provinces are bound first so the edit branch can find the stored province among the
            // list items.
            AllCityBind();
            if (Request.QueryString["Model"].ToString() == "_Edit")
            {
                int id = int.Parse(Request.QueryString["ID"].ToString());
                MelneNex.Web.Shop_City bll = new MelneNex.Web.Shop_City();
                DataTable t = bll.GetCityByID(id);
                // Matches the province by display text from the first row returned.
                DropDownList_Province.Items.FindByText(t.Rows[0]["Province"].ToString()).Selected = true;
                TextBox_City.Text = t.Rows[0]["City"].ToString();
                // A true Flag maps to list value "1" and false to "0", the same encoding the
                // submit handler reads back.
                if (Convert.ToBoolean(t.Rows[0]["Flag"]))
                {
                    DropDownList_Flag.SelectedValue = "1";
                }
                else
                {
                    DropDownList_Flag.SelectedValue = "0";
                }

            }


        }
    }
    #endregion
    #region ----绑定---

    protected void AllCityBind()
    {
        MelneNex.Web.Shop_City bll = new MelneNex.Web.Shop_City();
        DropDownList_Province.DataSource = bll.GetAllProvince();
        DropDownList_Province.DataBind();

    }
    #endregion
    #region ---操作---
    #region  ----提交----
    protected void Button_OK_Click(object sender, EventArgs e)
    {
        string City = TextBox_City.Text;
        string Province = DropDownList_Province.SelectedValue;
        // Only "1" counts as true; any other selection gives false.
        bool flag = DropDownList_Flag.SelectedValue == "1";
        MelneNex.Web.Shop_City bll = new MelneNex.Web.Shop_City();
        if (City == "" || City == null)
        {
            this.WriteErrMsg("", "城市不能为空！", "");
        }
        if (Request.QueryString["Model"].ToString() == "_Edit")
        {
            int id = int.Parse(Request.QueryString["ID"].ToString());
            bll.UpdateCity(Province, City, "", "", flag, id);
        }
        else
        {
            bll.AddCity(Province, City, "", "", flag);
        }
        // The script sets the window's return value to true and closes it, for an opener that
        // showed this page as a dialog.
        this.WriteSuccessMsg("", "操作成功！", "javascript:{window.returnValue=true;window.close();}");
    }
    #endregion
    #endregion

}
