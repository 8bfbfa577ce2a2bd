/*
 * Admin page for the city area list. It checks rights, shows all cities in a grid with province
 * and city filters, and bulk-deletes rows of HLShop_CityArea or sets their Flag column. The
 * current filters (Province, City, Flag) are kept in ViewState, so each filter handler can rebuild
 * the grid from the other two; the first load seeds all three with empty strings. Row commands
 * carry the row ID in CommandName. The bulk buttons read comma-separated IDs from the posted "id"
 * field and reduce them to integers through GetIdList before building SQL.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web;
using MelneNex.Common;

public class SeltaRa_Admin_CityArea : MelneNex.Web.Admin.Admin
{
    protected DropDownList DropDownList_Province;

    protected DropDownList DropDownList_City;

    protected Button Button_All;

    protected Button Button_Add;

    protected LinkButton LinkButton0;

    protected LinkButton LinkButton1;

    protected GridView GridView_CityArea;

    protected Button Button_Check_Open;

    protected Button Button_Check_Close;

    protected Button Button_Delete;
		                
    





    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)         //if 语句：如果页面是自己回发则不执行，如果是第一次加载则执行，，用于在页面上显示变量原始值。判断是否为页面的第一次加载，防止数据重复加载

        {

            AdminGroup();

            AllCityBind();

            ViewState["Province"] = "";

            ViewState["City"] = "";

            ViewState["Flag"] = "";

        }
    }

    /// <summary>
    /// Each missing right hides the matching buttons. The CityAreaManage check covers the whole
    /// page, and the two check buttons share one right.
    /// </summary>
    protected void AdminGroup()
    {
        if (!this.admin.CheckAdminPower((int)AdminPurview.CityAreaManage))
        {
            WriteRightErrMsg();
        }
        if (!this.admin.CheckAdminPower((int)AdminPurview.CityAreaAdd))
        {
            Button_Add.Visible = false;
        }
        if (!this.admin.CheckAdminPower((int)AdminPurview.CityAreaDel))
        {
            Button_Delete.Visible = false;
        }
        if (!this.admin.CheckAdminPower((int)AdminPurview.CityAreaCheck))
        {
            Button_Check_Open.Visible = false;
            Button_Check_Close.Visible = false;
        }
    }

    /// <summary>
    /// Binds the full city list, refills the province list and puts an empty-valued placeholder at
    /// index 0 of both lists. The insert comes after DataBind because binding replaces the items;
    /// the empty value is what the province handler treats as no province.
    /// </summary>
    protected void AllCityBind()
    {
        GridView_CityArea.DataSource = Shop_City.instance.GetAllCity();

        GridView_CityArea.DataBind();



        DropDownList_Province.DataSource = Shop_City.instance.GetAllProvince();

        DropDownList_Province.DataBind();

        DropDownList_Province.Items.Insert(0, new ListItem("－请选择－", ""));



        DropDownList_City.Items.Insert(0, new ListItem("－请选择－", ""));

    }

    /// <summary>
    /// Filters the grid by all three criteria and stores them back in ViewState, so from here on
    /// Flag is held as an int.
    /// </summary>
    protected void InitPage(string Province, string City, int Flag)
    {
        Shop_City shop_City = new Shop_City();

        GridView_CityArea.DataSource = shop_City.GetCityByWhere(Province, City, Flag);

        GridView_CityArea.DataBind();



        ViewState["Province"] = Province;

        ViewState["City"] = City;

        ViewState["Flag"] = Flag;
    }

    /// <summary>
    /// CommandName is "0" or "1" for the two status links. The chosen link turns red and only the
    /// button for rows of that status is enabled. Flag is stored before InitPage converts it, so
    /// Convert.ToInt32 reads the same command text: "1" gives 1.
    /// </summary>
    protected void LinkButton_Command(object sender, CommandEventArgs e)
    {
        ViewState["Flag"] = e.CommandName;



        LinkButton0.ForeColor = System.Drawing.Color.Black;

        LinkButton1.ForeColor = System.Drawing.Color.Black;



        Button_Check_Open.Enabled = false;

        Button_Check_Close.Enabled = false;



        switch (e.CommandName)
        {

            case "0":

                LinkButton0.ForeColor = System.Drawing.Color.Red;

                Button_Check_Open.Enabled = true;

                break;

            case "1":

                LinkButton1.ForeColor = System.Drawing.Color.Red;

                Button_Check_Close.Enabled = true;

                break;

        }



        // Province and City come from ViewState, which Page_Load seeds on the first load, so
        // ToString finds a value here.
        InitPage(ViewState["Province"].ToString(), ViewState["City"].ToString(), Convert.ToInt32(ViewState["Flag"]));
    }

    /// <summary>
    /// Choosing a province rebinds the grid for that province and reloads the city list; an empty
    /// choice clears the cities instead. City is reset because the previous city may not belong to
    /// the new province.
    /// </summary>
    protected void DropDownList_Province_SelectedIndexChanged(object sender, EventArgs e)
    {
        string Province = DropDownList_Province.SelectedValue;

        Shop_City shop_City = new Shop_City();

        GridView_CityArea.DataSource = shop_City.GetCityListByProvince(Province);

        GridView_CityArea.DataBind();



        if (Province != "")
        {
            DropDownList_City.DataSource = shop_City.GetCityByProvince(Province);

            DropDownList_City.DataBind();
        }
        else
        {
            DropDownList_City.Items.Clear();
        }

        DropDownList_City.Items.Insert(0, new ListItem("－请选择－", ""));

        ViewState["City"] = "";



        ViewState["Province"] = Province;
    }

    protected void DropDownList_City_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Reads the province stored by the province handler, not the dropdown.
        string Province = ViewState["Province"].ToString();

        string City = DropDownList_City.SelectedValue;



        Shop_City shop_City = new Shop_City();

        // The stored Flag is not used here; the status argument is the literal 2.
        GridView_CityArea.DataSource = shop_City.GetCityByWhere(Province, City, 2);

        GridView_CityArea.DataBind();



        ViewState["City"] = City;
    }

    protected void Button_Add_Click(object sender, EventArgs e)
    {
        Server.Transfer("Admin_CityAreaEdit.aspx?Model=_Add");
    }

    /// <summary>
    /// Resets everything to the first-load state. Clearing the city list after AllCityBind leaves
    /// it empty until a province is picked.
    /// </summary>
    protected void Button_All_Click(object sender, EventArgs e)
    {
        AllCityBind();

        ViewState["Province"] = "";

        ViewState["City"] = "";

        ViewState["Flag"] = "";



        DropDownList_City.Items.Clear();
    }

    protected void LinkButton_Edit_Command(object sender, CommandEventArgs e)
    {
        if (!this.admin.CheckAdminPower((int)AdminPurview.CityAreaAdd))
        {
            WriteRightErrMsg();
        }
        // int.Parse throws a FormatException when CommandName is not a number.
        Server.Transfer("Admin_CityAreaEdit.aspx?Model=_Edit&&ID=" + int.Parse(e.CommandName));
    }

    protected void LinkButton_Delete_Command(object sender, CommandEventArgs e)
    {
        if (!this.admin.CheckAdminPower((int)AdminPurview.CityAreaDel))
        {
            WriteRightErrMsg();
        }
        Shop_City shop_City = new Shop_City();

        shop_City.DeleteCity(int.Parse(e.CommandName));



        // Redirecting starts a fresh first load, so the grid shows all cities again and the
        // filters reset.
        Response.Redirect("Admin_CityArea.aspx");
    }

    protected void Button_Delete_Click(object sender, EventArgs e)
    {
        // When several inputs named "id" are posted, ASP.NET joins their values with commas, and
        // GetIdList splits them again.
        if (Request["id"] != null && Request["id"] != string.Empty)
        {
            string ID = GetIdList(Request["id"].ToString());

            string sqlString = "DELETE FROM [HLShop_CityArea] WHERE [ID] IN(" + ID + ")";

            // The empty-ID check comes first, so no SQL runs when nothing parsed. The success
            // message appears only if at least one row was affected.
            bool result = ID != "" && conn.Execute(sqlString) >= 1;

            if (result)
            {
                WriteSuccessMsg("", Language.GetAdminMsg("Common/DeleteSuccess"), "Admin_CityArea.aspx");
            }
        }
    }

    protected void Button_Check_Open_Click(object sender, EventArgs e)
    {
        if (Request["id"] != null && Request["id"] != string.Empty && Request["id"].ToString() != "")
        {
            string ID = GetIdList(Request["id"].ToString());

            // Sets Flag to 1 for the selected rows; the Close handler below does the same with 0.
            string sqlString = "UPDATE [HLShop_CityArea] SET [Flag] = 1 WHERE [ID] IN(" + ID + ")";

            bool result = ID != "" && conn.Execute(sqlString) >= 1;

            if (result)
            {
                WriteSuccessMsg("", Language.GetAdminMsg("Common/CheckSuccess"), "Admin_CityArea.aspx");
            }
        }
    }

    protected void Button_Check_Close_Click(object sender, EventArgs e)
    {
        if (Request["id"] != null && Request["id"] != string.Empty && Request["id"].ToString() != "")
        {
            string ID = GetIdList(Request["id"].ToString());

            string sqlString = "UPDATE [HLShop_CityArea] SET [Flag] = 0 WHERE [ID] IN(" + ID + ")";

            bool result = ID != "" && conn.Execute(sqlString) >= 1;

            if (result)
            {
                WriteSuccessMsg("", Language.GetAdminMsg("Common/CheckSuccess"), "Admin_CityArea.aspx");
            }
        }
    }

    /// <summary>
    /// Keeps only the parts that parse as int and rejoins them, so the IN list holds numbers only.
    /// Example: " 3, x,12" gives "3,12" and "007" becomes "7". Input with no number gives "", which
    /// callers check before executing.
    /// </summary>
    private static string GetIdList(string ids)
    {
        ArrayList list = new ArrayList();
        foreach (string part in ids.Split(','))
        {
            int id;
            if (int.TryParse(part.Trim(), out id))
            {
                list.Add(id.ToString());
            }
        }
        return string.Join(",", (string[])list.ToArray(typeof(string)));
    }
}
