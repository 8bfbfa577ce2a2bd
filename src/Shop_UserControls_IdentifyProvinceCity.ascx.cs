/*
 * Lets the user pick a province and then a city from two dependent drop-down lists filled from
 * Shop_City data. On the first request Bind fills the province list and selects any value given
 * through SelectedProvince. It then fills the cities of that province and selects SelectedCity.
 * Later province changes rebuild the city list through GetCity. The setters only store a value for
 * Bind to use, while the getters read the live lists, so callers must set values before Bind runs.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Web;
public partial class Shop_UserControls_IdentifyProvinceCity : System.Web.UI.UserControl
{
    protected ScriptManager ScriptManager1;
    protected DropDownList Province;
    protected DropDownList City;
    protected UpdatePanel UpdatePanel1sa;

    private Conn conn = null;

    private Shop_City _city = null;
    /// <summary>
    /// Created on first access and reused for the rest of this control instance.
    /// </summary>
    protected Shop_City m_city
    {
        get
        {
            if (_city == null)
            {
                _city = new Shop_City();
                return _city;
            }
            else
                return _city;
        }
    }

    private string m_selectedProv;
    /// <summary>
    /// Reading returns the current list value; writing only records the province that BindProvince
    /// will select, so a write after binding has no visible effect.
    /// </summary>
    public string SelectedProvince { 
        get 
        { 
            return Province.SelectedValue; 
        } 
        set
        {
            m_selectedProv = value; 
        }
    
    
    }
    private string m_selectedCity;
    public string SelectedCity 
    { 
        get 
        { 
            return City.SelectedValue; 
        }
        set
        {
            m_selectedCity = value;
        }
    }

    /// <summary>
    /// Joins both values with no separator, e.g. province "X" and city "Y" give "XY".
    /// </summary>
    public string SelectedText
    {
        get
        {
            return Province.SelectedValue + City.SelectedValue;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            Bind();
        }
        this.Error += new EventHandler(Shop_UserControls_MelnenexProvinceCity_Error);
    }
    void Shop_UserControls_MelnenexProvinceCity_Error(object sender, EventArgs e)
    {
        if (conn != null)
            conn.CloseConn();
    }

    protected void Province_Changed(object seder, EventArgs e)
    {
        GetCity();
    }

    public void Bind()
    {
        BindProvince();
        BindCity();
    }

    protected void BindProvince()
    {
        DataTable dt_Province = m_city.GetAllProvince();
        Province.Items.Clear();
        ListItem item = new ListItem(Language.Get("Common/Choose"), "");
        Province.Items.Add(item);
        Province.DataSource = dt_Province;
        Province.DataTextField = "Province";
        Province.DataValueField = "Province";
        Province.DataBind();
        if (m_selectedProv != null && m_selectedProv != "")
        {
            foreach (ListItem li in Province.Items) li.Selected = (li.Value == m_selectedProv);
        }
    }

    protected void BindCity()
    {
        // Index 0 is treated as the placeholder, so cities load only when a real province is
        // selected.
        if (Province.SelectedIndex != 0)
        {
            GetCity();
            foreach (ListItem lic in City.Items)
            {
                if (lic.Value == m_selectedCity)
                {
                    lic.Selected = true;
                }
            }
        }
    }

    protected void GetCity()
    {
        City.Items.Clear();
        City.Items.Add(new ListItem(Language.Get("Common/Choose"), ""));
        if (Province.SelectedIndex != 0)
        {
            DataTable dt_city = m_city.GetCity(Province.SelectedValue);
            // A null or empty result leaves just the placeholder item.
            if (dt_city != null && dt_city.Rows.Count > 0)
            {
                City.DataSource = dt_city;
                City.DataTextField = "city";
                City.DataValueField = "city";
                City.DataBind();
            }

        }
    }
}
