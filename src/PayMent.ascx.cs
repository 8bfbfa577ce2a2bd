/*
 * Checkout form control that fills payment-type, delivery-option and saved-address choices on the
 * first load, then handles postbacks that change the address or the delivery choice. Page_Load
 * runs the binders once: payment types come from the shop owner's configured types, delivery
 * options from the first product in ProductIDS, and the province, city and area drop-downs are
 * filled before the saved addresses so that an address can select values in them. The address,
 * region and delivery handlers call SelectDeliverItemByProvince with the hidden delivery pay type
 * and the current province, which keeps deliverType in step with the chosen region. ViewState
 * AddEdit records whether the next address submit inserts or updates.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.Shop;
public partial class UserControls_PayMent : Melnenex_ControlCache
{
    /// <summary>
    /// Shared connection passed to the delivery helper and the address-writing helper (shop_deliver
    /// and m_addr); the other lazily created helpers are built without it.
    /// </summary>
    private Conn conn = new MelneNex.Common.Conn();
    private Shop_DeliverType _shop_deliver = null;
    /// <summary>
    /// Created once per control instance on first access; every delivery lookup and province filter
    /// in this class goes through this instance.
    /// </summary>
    public Shop_DeliverType shop_deliver
    {
        get
        {
            if (this._shop_deliver == null)
            {
                this._shop_deliver = new Shop_DeliverType(conn);
            }
            return _shop_deliver;
        }
    }

    #region "成员变量"
    /// <summary>
    /// Backing fields for the public properties; shopID is parsed to an int in BindPayType, and
    /// DeliverType is converted to an int to pick the delivery options.
    /// </summary>
    protected string _shopID = string.Empty;
    protected string _UserID = string.Empty;
    protected string _ContacterName = string.Empty;
    protected string _Address = string.Empty;
    protected string _ZipCode = string.Empty;
    protected string _Mobile = string.Empty;
    protected string _Phone = string.Empty;
    protected string _Email = string.Empty;
    protected string _PayType = string.Empty;
    protected string _DeliverType = string.Empty;
    private Shop_PayType _shop_PayType = null;
    private Shop_DeliverType _Shop_DeliverType = null;
    private Shop_Address _shop_address = null;
    private Shop_Address _addr = null;
    #endregion

    #region 属性
    public string shopID
    {
        set
        {
            _shopID = value;
        }
        get
        {
            return _shopID;
        }
    }

    public string UserID
    {
        set
        {
            _UserID = value;
        }
        get
        {
            return _UserID;
        }
    }

    /// <summary>
    /// 联系人名
    /// </summary>
    public string shop_ContacterName
    {
        set
        {
            _ContacterName = value;
        }
        get
        {
            // Reads the text box on every get, so a value given through the setter is overwritten
            // and only the form's current contact name is returned.
            _ContacterName = ContacterName.Text;
            return _ContacterName;
        }
    }

    /// <summary>
    /// 联系地址
    /// </summary>
    public string shop_Address
    {
        get
        {
            return _Address;
        }
    }

    /// <summary>
    /// 邮政编码
    /// </summary>
    public string ZipCode
    {
        get
        {
            return _ZipCode;
        }
    }

    /// <summary>
    /// 手机
    /// </summary>
    public string Mobile
    {
        get
        {
            return _Mobile;
        }
    }

    /// <summary>
    /// 联系电话
    /// </summary>
    public string Phone
    {
        get
        {
            return _Phone;
        }
    }

    /// <summary>
    /// EMail
    /// </summary>
    public string shop_Email
    {
        get
        {
            return _Email;
        }
    }

    /// <summary>
    /// 付款方式
    /// </summary>
    public string PayType
    {
        get
        {
            return _PayType;
        }
    }

    /// <summary>
    /// 配送方式
    /// </summary>
    public string DeliverType
    {
        set
        {
            _DeliverType = value;
        }
        get
        {
            return _DeliverType;
        }
    }

    /// <summary>
    /// The lazily created helpers below share one pattern: the field is filled on first access and
    /// the same object is reused afterwards.
    /// </summary>
    protected Shop_PayType shop_PayType
    {
        get
        {
            if (this._shop_PayType == null)
            {
                this._shop_PayType = new Shop_PayType();
                return _shop_PayType;
            }
            else
            {
                return _shop_PayType;
            }
        }
    }

    protected Shop_DeliverType shop_deliverType
    {
        get
        {
            if (this._Shop_DeliverType == null)
            {
                this._Shop_DeliverType = new Shop_DeliverType();
                return this._Shop_DeliverType;
            }
            else
            {
                return this._Shop_DeliverType;
            }
        }
    }

    /// <summary>
    /// Address reads (the list and a single address) use this instance, while inserts, updates and
    /// the count check go through m_addr, which carries conn.
    /// </summary>
    protected Shop_Address shop_address
    {
        get
        {
            if (this._shop_address == null)
            {
                this._shop_address = new Shop_Address();
                return this._shop_address;
            }
            else
            {
                return this._shop_address;
            }
        }
    }

    protected Shop_Address m_addr
    {
        get
        {
            if (this._addr == null)
            {
                this._addr = new Shop_Address(conn);
                return this._addr;
            }
            else
            {
                return this._addr;
            }
        }
    }
    #endregion

    /// <summary>
    /// Binding happens only on the first request; on postbacks the event handlers update the lists
    /// instead. bindAddress runs after Bind because selecting an address sets a province value that
    /// must already exist in the list Bind has just filled.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            BindPayType();
            bindDeliverType();
            Bind();
            bindAddress();
        }
    }

    private void BindPayType()
    {
        // An empty shopID maps to shop 0.
        int ShopID = 0;
        if (shopID != string.Empty)
        {
            ShopID = int.Parse(shopID);
        }
        DataTable dtShop = this.shop_shop.GetShopByShopID(ShopID);
        int UserID = 0;
        // If the shop has no row or its owner ID is not an integer, the exception is swallowed and
        // UserID stays 0, so pay types are looked up for user 0.
        try
        {
            UserID = int.Parse(dtShop.Rows[0]["ShopOwnerID"].ToString());
        }
        catch
        {

        }

        // Each row becomes one list item showing TypeName, with TypeID as its value; the list is
        // cleared first so that rebinding does not duplicate entries.
        DataTable dtPayment = shop_PayType.GetPayTypeByUserID(UserID);
        paytype.Items.Clear();
        foreach (DataRow rowpayment in dtPayment.Rows)
        {
            ListItem item = new ListItem();
            item.Text = rowpayment["TypeName"].ToString();
            item.Value = rowpayment["TypeID"].ToString();
            this.paytype.Items.Add(item);
        }
    }

    #region "配送方式"
    private void bindDeliverType()
    {
        // Only the first ID in the comma-separated ProductIDS decides the delivery setup: for
        // "12,15" product 12 is read and 15 is ignored. The host must therefore set ProductIDS
        // before Page_Load.
        string[] productArr = ProductIDS.Split(',');
        int productId = 0;
        if (productArr.Length > 0)
        {
            productId = int.Parse(productArr[0]);
        }
        DataTable product = null;
        if (productId > 0)
        {
            product = this.shop_product.GetProductByProductID(productId);
        }
        if (product != null && product.Rows.Count > 0)
        {
            // The product's DeliverPayType is kept in the hidden field because the postback
            // handlers need it for province filtering, and this method does not run again on
            // postback.
            string deliverPayType = product.Rows[0]["DeliverPayType"].ToString();
            hfdeliverPayType.Value = deliverPayType;
            // Zero means the seller bears shipping: a fixed message replaces the delivery choice
            // and the confirmation panel is hidden.
            if (int.Parse(deliverPayType) == 0)
            {
                this.deliverInfo.InnerHtml = "卖家承担运费";
                this.confirDeliver.Visible = false;
            }
            else
            {                
                confirDeliver.Visible = true;

                int deliverIntType = MelneNex.Common.StaticFun.ToInt32(DeliverType);
                ArrayList al = this.shop_deliver.GetDeliverFashionName(deliverIntType);
                rblDeliverFashion.Items.Clear();
                if (al != null)
                {
                    for (int i = 0; i < al.Count; i++)
                    {
                        string item = al[i].ToString();
                        // Entries are pipe-separated; the second segment is the label and the
                        // whole string is the value, so "x|Express" shows as "Express" and posts
                        // back "x|Express". Entries without a pipe are skipped.
                        string[] itemArry = item.Split('|');
                        if (itemArry.Length > 1)
                        {
                            ListItem item1 = new ListItem();
                            item1.Text = itemArry[1].ToString();
                            item1.Value = item;
                            this.rblDeliverFashion.Items.Add(item1);
                        }
                    }
                }
                // The first option is preselected and its details are loaded into deliverType, so
                // deliverType reflects a choice before the user picks one.
                if (rblDeliverFashion.Items.Count > 0)
                {
                    rblDeliverFashion.Items[0].Selected = true;
                    this.shop_deliver.GetDeliverTypeInfoByFashionName(rblDeliverFashion.SelectedValue, this.deliverType);
                }
            }
        }
    }

    protected void rblDeliverFashion_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The selected value is the full pipe-separated entry and is passed unchanged to the
        // lookup. After the option's details load, the province filter is reapplied using the pay
        // type stored in the hidden field.
        string deliverTypeName = rblDeliverFashion.SelectedValue;
        if (!String.IsNullOrEmpty(deliverTypeName))
        {
            this.shop_deliver.GetDeliverTypeInfoByFashionName(deliverTypeName, this.deliverType);
            this.shop_deliver.SelectDeliverItemByProvince(hfdeliverPayType.Value,StaticFunApp.GetSelectValue(Province), this.deliverType);

        }
    }
    #endregion
    #region 地址相关
    #region "地址绑定"
    private void bindAddress()
    {
        // Addresses are loaded for shop.user.UserID, not for this control's UserID property.
        int UserID = shop.user.UserID;
        this.address_list.Items.Clear();
        DataTable dt = this.shop_address.GetAddress(UserID);
        foreach (DataRow item in dt.Rows)
        {
            string temp = item["Province"].ToString();
            string tempCity = item["City"].ToString();
            string tempArea = item["CMArea"].ToString();
            string tempAddress = item["Address"].ToString();
            // The parts are joined without separators. The item text is the recipient name, a
            // space and that joined string; the value is AddressID, which BindAdressText parses.
            string address = temp + tempCity + tempArea + tempAddress;
            ListItem li1 = new ListItem();
            li1.Text = item["UserName"].ToString() + " " + address;
            li1.Value = item["AddressID"].ToString();
            this.address_list.Items.Add(li1);
        }
        // The first address is selected and loaded into the form, which also switches the form to
        // edit mode.
        if (this.address_list.Items.Count > 0)
        {
            this.address_list.Items[0].Selected = true;
            this.BindAdressText();
        }
        // With no saved addresses, the form is shown straight away in add mode, so the next submit
        // inserts.
        if (dt.Rows.Count == 0)
        {
            this.show_new_address.Visible = true;
            this.ViewState["AddEdit"] = true;
        }
    }
    #endregion
    #region 新增，修改地址
    protected void BindAdressText()
    {
        // The selected value must be an integer AddressID, and only the first returned row is
        // read.
        DataTable dt = this.shop_address.GetAddressByID(int.Parse(this.address_list.SelectedValue));
        Label1.Text = dt.Rows[0]["Province"].ToString();
        ContacterName.Text = dt.Rows[0]["UserName"].ToString();
        TelBox.Text = dt.Rows[0]["MobilePhone"].ToString();
        HomePhoneBox.Text = dt.Rows[0]["ConectPhone"].ToString();
        string P = dt.Rows[0]["Province"].ToString();
        // Each list is rebuilt before its value is assigned, because a drop-down rejects a
        // SelectedValue that is not among its items. The order is province first, then GetCity for
        // that province, then City, then GetArea for that city, then the area.
        Province.SelectedValue = P.Trim();
        GetCity();
        BindArea();
        City.SelectedValue = dt.Rows[0]["City"].ToString();
        GetArea();
        ddlArea.SelectedValue = dt.Rows[0]["CMArea"].ToString();
        Address.Text = dt.Rows[0]["Address"].ToString();
        EmailBox.Text = dt.Rows[0]["Email"].ToString();
        zipCode.Text = dt.Rows[0]["ZipCode"].ToString();
        // Showing the form with the edit label and with AddEdit set to false makes the next
        // CmdNewAddress click update this address.
        this.show_new_address.Visible = true;
        this.CmdNewAddress.Text = "修改";
        this.ViewState["AddEdit"] = false;

        // Delivery options are refiltered for the loaded address's province.
        this.shop_deliver.SelectDeliverItemByProvince(hfdeliverPayType.Value, StaticFunApp.GetSelectValue(Province), this.deliverType);
    }
    #region "添加和修改通过 按钮ID来控制,添加的是 CmdNewAddress"
    protected void CmdNewAddress_Click(object sender, EventArgs e)
    {
        string add = "";
        string p = "";
        string al = "";
        add = Address.Text;
        p = Province.SelectedValue;
        al = City.SelectedValue;

        string a = "";
        // Area is optional; an empty selection is stored as an empty string.
        if (!string.IsNullOrEmpty(StaticFunApp.GetSelectValue(ddlArea)))
        {
            a = StaticFunApp.GetSelectValue(ddlArea);
        }
        // AddEdit must already be in ViewState, set by bindAddress, BindAdressText or
        // LinkAddress_Click; true inserts a new address and false updates the selected one.
        if ((bool)this.ViewState["AddEdit"])   //新增
        {
            // Each user may hold at most 10 addresses; at the limit nothing is saved and a browser
            // alert is registered instead.
            int MaxCount = 10;
            int currentUserID = shop.user.UserID;
            if (!m_addr.IsMaxCount(currentUserID, MaxCount))
            {
                m_addr.InsertAddress(currentUserID, ContacterName.Text, add, zipCode.Text, HomePhoneBox.Text, TelBox.Text, EmailBox.Text, p, al, a);
                this.show_new_address.Visible = false;
                // Rebinding reselects the first address, which refills the form and sets edit
                // mode.
                this.bindAddress();
            }
            else
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "Test", "<script>alert('最多只能添加10条记录!');</script>");
            }
        }
        else    //修改
        {
            if (!string.IsNullOrEmpty(address_list.SelectedValue))
            {
                // After the update the list is rebuilt, which selects the first address, so the
                // edited ID is reselected and its fields are reloaded.
                int address_id = StaticFun.ToInt32(address_list.SelectedValue);
                int temp = this.m_addr.UpdateAddressByAddressID(address_id, ContacterName.Text, Address.Text, zipCode.Text, HomePhoneBox.Text, TelBox.Text, EmailBox.Text, StaticFunApp.GetSelectValue(Province), StaticFunApp.GetSelectValue(City), StaticFunApp.GetSelectValue(ddlArea));
                this.show_new_address.Visible = false;

                this.bindAddress();
                address_list.SelectedValue = address_id.ToString();
                this.BindAdressText();
            }

        }
        // Hides the form in every branch, overriding the Visible = true that BindAdressText sets
        // during rebinding.
        this.show_new_address.Visible = false;
    }
    #endregion

    #region "添加修改 按钮ＩＤ通过 UpdatePanel来控制,就 LinkModify"
    protected void LinkAddress_Click(object sender, EventArgs e)
    {
        // Switches to add mode and clears the contact fields, so values loaded from the selected
        // address are not submitted as the new one.
        this.ViewState["AddEdit"] = true;
        this.CmdNewAddress.Text = "添加";
        //将收件人赋空值，以免与显示地址列表产生冲突
        this.ContacterName.Text = "";
        this.TelBox.Text = "";
        this.HomePhoneBox.Text = "";
        this.zipCode.Text = "";
        this.EmailBox.Text = "";
        // The province list is rebuilt, selecting m_selectedProv if it matches, and the cities
        // follow that province.
        BindProvince();
        BindCity();
        // The link toggles the form, so a second click hides it again.
        if (this.show_new_address.Visible)
        {
            this.show_new_address.Visible = false;
        }
        else
        {
            this.show_new_address.Visible = true;
        }

        this.shop_deliver.SelectDeliverItemByProvince(hfdeliverPayType.Value, StaticFunApp.GetSelectValue(Province), this.deliverType);
    }

    protected void address_list_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.BindAdressText();
    }
    #endregion
    #region 地址联动
    /// <summary>
    /// Order matters here: cities depend on the selected province, and areas depend on the selected
    /// city.
    /// </summary>
    public void Bind()
    {
        BindProvince();
        BindCity();
        BindArea();
    }

    private Shop_City _city = null;

    protected Shop_City m_city
    {
        get
        {
            if (this._city == null)
            {
                this._city = new Shop_City();
                return this._city;
            }
            else
            {
                return this._city;
            }
        }
    }
    /// <summary>
    /// Values given to the SelectedProvince and SelectedCity setters are only stored here and
    /// applied when BindProvince or BindCity rebuilds its list. The getters read the live
    /// drop-down, so a set value is not read back until such a rebind matches it.
    /// </summary>
    private string m_selectedProv;
    private string m_selectedCity;
    /// <summary>
    /// 收货地址的省份
    /// </summary>
    public string SelectedProvince
    {
        get { return this.Province.SelectedValue; }
        set { this.m_selectedProv = value; }
    }
    /// <summary>
    /// 收货地址的市级
    /// </summary>
    public string SelectedCity
    {
        get { return this.City.SelectedValue; }
        set { this.m_selectedCity = value; }
    }
    protected void BindProvince()
    {
        DataTable dt = m_city.GetAllProvince();
        Province.Items.Clear();
        // The placeholder has an empty value, which the other methods treat as "no province
        // chosen".
        Province.Items.Add(new ListItem("请选择", ""));
        foreach (DataRow dr in dt.Rows)
        {
            ListItem li = new ListItem();
            li.Text = dr["Province"].ToString();
            li.Value = dr["Province"].ToString();
            this.Province.Items.Add(li);
        }
        // Every item whose value equals m_selectedProv is marked; a null m_selectedProv matches
        // nothing.
        foreach (ListItem li in this.Province.Items)
        {
            if (li.Value == this.m_selectedProv)
            {
                li.Selected = true;
            }
        }
    }

    protected void BindCity()
    {
        // With no province chosen, the city list is reduced to its placeholder.
        if (!string.IsNullOrEmpty(Province.SelectedValue))
        {
            this.GetCity();
            foreach (ListItem li in this.City.Items)
            {
                if (li.Value == this.m_selectedCity)
                {
                    li.Selected = true;
                }
            }
        }
        else
        {
            City.Items.Clear();
            City.Items.Add(new ListItem("请选择", ""));
        }
    }
    Shop_Shop _shop_shop = null;

    protected Shop_Shop shop_shop
    {
        get
        {
            if (this._shop_shop == null)
            {
                this._shop_shop = new Shop_Shop();
                return this._shop_shop;
            }
            else
            {
                return this._shop_shop;
            }
        }
    }

    private MelneNex.Web.Shop.Shop _shop = null;

    protected MelneNex.Web.Shop.Shop shop
    {
        get
        {
            if (this._shop == null)
            {
                this._shop = new MelneNex.Web.Shop.Shop();
                return this._shop;
            }
            else
            {
                return this._shop;
            }
        }
    }
    protected void GetCity()
    {
        City.Items.Clear();
        City.Items.Add(new ListItem("请选择", ""));
        // Index 0 is the placeholder that BindProvince adds first, so cities are fetched only for
        // a real province.
        if (Province.SelectedIndex != 0)
        {
            DataTable dtcity = m_city.GetCity(Province.SelectedValue);
            if (dtcity != null && dtcity.Rows.Count > 0)
            {
                // City names serve as both text and value, and GetArea looks areas up by the
                // selected name.
                City.DataSource = dtcity;
                City.DataTextField = "city";
                City.DataValueField = "city";
                City.DataBind();

            }
        }
    }

    protected void GetArea()
    {
        this.ddlArea.Items.Clear();
        this.ddlArea.Items.Add(new ListItem("请选择", ""));
        // Areas are fetched only when a city is chosen; otherwise only the placeholder remains.
        if (!string.IsNullOrEmpty(StaticFunApp.GetSelectValue(City)))
        {
            DataTable dtarea = m_city.GetAllAreaByCity(StaticFunApp.GetSelectValue(City));
            if (dtarea != null && dtarea.Rows.Count > 0)
            {
                this.ddlArea.DataSource = dtarea;
                this.ddlArea.DataTextField = "area";
                this.ddlArea.DataValueField = "area";
                this.ddlArea.DataBind();
            }
        }
    }

    protected void BindArea()
    {
        if (!string.IsNullOrEmpty(StaticFunApp.GetSelectValue(City)))
        {
            GetArea();

            // Marks the first item matching the area list's current selection value and stops
            // there.
            foreach (ListItem li in ddlArea.Items)
            {
                if (li.Value.Equals(StaticFunApp.GetSelectValue(ddlArea)))
                {
                    li.Selected = true;
                    break;
                }
            }
        }
        else
        {
            ddlArea.Items.Clear();
            ddlArea.Items.Add(new ListItem("请选择", ""));
        }
    }

    protected void Province_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Label1 shows the chosen province, or the nationwide text when the placeholder is picked.
        if (Province.SelectedValue != "")
        {
            this.Label1.Text = Province.SelectedValue;
        }
        else
        {
            Label1.Text = "全国";
        }


        string p = StaticFunApp.GetSelectValue(Province);
        // Delivery options are refiltered for the new province before the city and area lists are
        // rebuilt.
        this.shop_deliver.SelectDeliverItemByProvince(hfdeliverPayType.Value, p, this.deliverType);

        // GetArea runs after GetCity so that the area list is reset to match the freshly rebuilt
        // city list.
        GetCity();
        GetArea();
    }

    protected void City_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Only the area list depends on the city; delivery options are filtered by province alone,
        // so they are left as they are.
        GetArea();
    }
    #endregion

    private string _ProductIDS;
    /// <summary>
    /// Comma-separated product IDs set by the host; bindDeliverType reads only the first one.
    /// </summary>
    public string ProductIDS
    {
        set
        {
            _ProductIDS = value;
        }
        get
        {
            return _ProductIDS;
        }
    }

    private Shop_Product _shop_product = null;

    protected Shop_Product shop_product
    {
        get
        {
            if (this._shop_product == null)
            {
                this._shop_product = new Shop_Product();
                return _shop_product;
            }
            else
            {
                return this._shop_product;
            }
        }
    }
    #endregion
    #endregion
}
