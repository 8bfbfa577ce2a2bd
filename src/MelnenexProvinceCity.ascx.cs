/*
 * Drives three linked drop-down lists for province, city and area, filled from lookups on a
 * Shop_City object that is created on first use. On the first request Bind fills them in that
 * order, and each step reads the selection left by the step before. Preset values given through
 * the SelectedProvince, SelectedCity and SelectedArea setters are stored in fields and applied
 * when Bind runs. Changing the province refills city and area, and changing the city refills only
 * area. Each list starts with a "choose" item whose value is empty, and the code tests whether a
 * parent list's selected index is 0 to decide if a real choice was made.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Web;
using MelneNex.Common;

public partial class Shop_UserControls_MelnenexProvinceCity : System.Web.UI.UserControl
{
    private Conn conn = null;
    /// <summary>
    /// Preset province that BindProvince selects by value. The getter overwrites it with the live
    /// selection once the province list has items.
    /// </summary>
    private string m_selectedProv = "";
    private string m_selectedArea = "";
    private MelneNex.Web.Shop_City _city;
    /// <summary>
    /// Created on first access and then reused for the rest of this control's lifetime.
    /// </summary>
    protected MelneNex.Web.Shop_City m_city
    {
        get
        {
            if (_city==null)
            {
                _city = new MelneNex.Web.Shop_City();    
                return _city;
            }else{
                 return _city;
            }
        }
    }
    public string SelectedProvince
    {
        get
        {
            // Before the list is filled, the stored preset is returned instead of the list's
            // selection.
            if (Province.Items.Count > 0)
            {
                m_selectedProv = Province.SelectedValue;
            }
            return m_selectedProv;
        }
        set
        {
            m_selectedProv = value;
        }
    }

    private string m_selectedCity = "";
    public string SelectedCity
    {
        get
        {
            // Unlike the setter, which only stores a preset for BindCity, the getter reads the
            // list's current selection.
            return City.SelectedValue;
        }
        set
        {
            m_selectedCity = value;
        }
    }

    public string SelectedText
    {
        get
        {
            // Joins the two values with no separator, so province "Hubei" and city "Wuhan" give
            // "HubeiWuhan".
            return this.Province.SelectedValue + this.City.SelectedValue;
        }
    }

    public string SelectedArea
    {
        get
        {
            return ddlArea.SelectedValue;
        }
        set
        {
            m_selectedArea = value;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // Binding only on the first request keeps a postback from resetting the lists to their
        // presets.
        if (!IsPostBack)
        {
            this.Bind();
        }
        // This handler is attached again on every load, including postbacks.
        this.Error += new EventHandler(Shop_UserControls_MelnenexProvinceCity_Error);
    }
    void Shop_UserControls_MelnenexProvinceCity_Error(object sender, EventArgs e)
    {
        if (conn != null)
            conn.CloseConn();
    }
    /// <summary>
    /// City must be refilled before area because GetArea reads City's selection. Right after the
    /// refill, City sits on its first item, the choose item, so area is left with only its own
    /// choose item.
    /// </summary>
    protected void Province_Changed(Object seder, EventArgs e)
    {
        GetCity();
        GetArea();
    }
    /// <summary>
    /// The order matters: BindCity checks the province selection and BindArea checks the city
    /// selection.
    /// </summary>
    public void Bind()
    {
        BindProvince();
        BindCity();
        BindArea();
    }
    protected void BindProvince()
    {
        DataTable dt = m_city.GetAllProvince();
        Province.Items.Clear();
        ListItem item = new ListItem(Language.Get("Common/Choose"), "");
        Province.Items.Add(item);
        Province.DataSource = dt;
        Province.DataTextField = "Province";
        Province.DataValueField = "Province";
        Province.DataBind();
        // Items are matched by value. If nothing matches, the list keeps its default selection.
        if (m_selectedProv != null && m_selectedProv != "")
        {
            foreach (ListItem i in Province.Items)
            {
                if (i.Value == m_selectedProv)
                {
                    i.Selected = true;
                    break;
                }
            }
        }
    }
    protected void BindCity()
    {
        // Index 0 is the choose item, so cities are loaded only when a real province is selected.
        if (Province.SelectedIndex!=0)
        {
             GetCity();
            foreach (ListItem item in City.Items)
            {
                // With no preset city, the empty value matches the choose item, which then stays
                // selected.
                if(item.Value==m_selectedCity)
                {
                    item.Selected = true;
                    break;
                }
            }
        }
        else
        {
            City.Items.Clear();
            City.Items.Add(new ListItem(Language.Get("Common/Choose"), ""));
        }
     
    }
    protected void GetCity()
    {
        City.Items.Clear();
        City.Items.Add(new ListItem(Language.Get("Common/Choose"), ""));
        // A null or empty result leaves only the choose item in the list.
        if (Province.SelectedIndex!=0)
        {    
            DataTable dt = m_city.GetCity(Province.SelectedValue);
            if (dt != null && dt.Rows.Count > 0)
            {
                City.DataSource = dt;
                City.DataTextField = "city";
                City.DataValueField = "city";
                City.DataBind();
            }
        }
    }
    protected void GetArea()
    {
        ddlArea.Items.Clear();
        ddlArea.Items.Add(new ListItem(Language.Get("Common/Choose"), ""));//请选择区/县
        // The same rule as for cities: areas are loaded only for a real city, and an empty lookup
        // leaves just the choose item.
        if (City.SelectedIndex!=0)
        {

            DataTable dt = m_city.GetAllAreaByCity(City.SelectedValue);
            if (dt != null && dt.Rows.Count > 0)
            {
                ddlArea.DataSource = dt;
                ddlArea.DataTextField = "area";
                ddlArea.DataValueField = "area";
                ddlArea.DataBind();
            }
        }
    }
    protected void BindArea()
    {
        if (City.SelectedIndex != 0)
        {
            GetArea();
            foreach (ListItem item in ddlArea.Items)
            {
                // Equals compares exact text, so a preset such as "Jiangan" must match the bound
                // area value character for character.
                if (item.Value.Equals(m_selectedArea))
                {
                    item.Selected = true;
                    break;
                }
            }
        }
        else
        {
            ddlArea.Items.Clear();
            ddlArea.Items.Add(new ListItem(Language.Get("Common/Choose"), ""));
        }
    }

    /// <summary>
    /// Only the area list depends on the city, so the province and city lists are left as they are.
    /// </summary>
    protected void City_Changed(Object seder, EventArgs e)
    {
        GetArea();
    }
}
