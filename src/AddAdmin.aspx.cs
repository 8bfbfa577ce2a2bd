/*
 * Creates a new administrator account or edits an existing one, depending on whether the "AdminID"
 * value fetched by `Fetch.GetID` is zero. On the first request, `Page_Load` fills the group list
 * and province list and then either loads the stored account through `BindBaseData` or fills
 * defaults. `Button_Command` checks that the user name is unique and hashes a new password with a
 * fresh random code. It also collects the selected groups, area and permission string, then calls
 * `AddAdmin` or `UpdateAdmin`. Permissions travel as one "|"-separated string of "1"/"0" flags;
 * `GetPower` builds it and `SetPower` reads it back, both following the box order fixed in
 * `GetCheckBoxes`.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Web.Admin;
using MelneNex.Web.Shop;

public class SeltaRa_Admin_AddAdmin : MelneNex.Web.Admin.Admin
{
    protected ScriptManager ScriptManager1;
    protected TextBox TxtUserName;
    protected RequiredFieldValidator rfv1;
    protected TextBox TxtEndDate;
    protected CheckBox CheckDisable;
    protected TextBox TxtPassWord;
    protected Label passtishi;
    protected TextBox TxtLastLogin;
    protected TextBox TxtLastLoginIP;
    protected TextBox TxtLoginTimes;
    protected RangeValidator RangeValidator1;
    protected TextBox TxtAcceptIP;
    protected TextBox TxtLoginDate;
    protected TextBox TxtLoginIP;
    protected ListBox ListGroup;
    protected TextBox TxtRemark;
    protected CheckBox CheckAccess;
    protected CheckBox CheckCityArea;
    protected HtmlTableRow trCityArea_1;
    protected DropDownList DropDownList_Province;
    protected DropDownList DropDownList_City;
    protected HtmlTableCell tdCity;
    protected UpdatePanel UpdatePanel1;
    protected HtmlTableRow trCityArea_2;
    protected CheckBox cb_all;
    protected CheckBox cb_MS;
    protected CheckBox cb_Channel;
    protected CheckBox cb_announce;
    protected CheckBox cb_advertisement;
    protected CheckBox cb_conformity;
    protected CheckBox cb_CheckUser;
    protected CheckBox cb_Pass;
    protected CheckBox cb_Group;
    protected CheckBox cb_ShortMessage;
    protected CheckBox cb_Email;
    protected CheckBox cb_ShopArticle;
    protected CheckBox cb_Project;
    protected CheckBox cb_SiteSkin;
    protected CheckBox cb_Team;
    protected CheckBox cb_DefindLable;
    protected CheckBox cb_DeFindPage;
    protected CheckBox cb_SetiSpecial;
    protected CheckBox cb_ShopManage;
    protected CheckBox cb_ShopMessage;
    protected CheckBox cb_ShopRequest;
    protected CheckBox cb_ShopProduct;
    protected CheckBox cb_ShopOrder;
    protected CheckBox cb_ShopSale;
    protected CheckBox cb_ShopReview;
    protected CheckBox cb_Pic;
    protected CheckBox cb_ShopArea;
    protected CheckBox cb_ShopCard;
    protected CheckBox cb_ShopMoney;
    protected CheckBox cb_SitePayType;
    protected CheckBox cb_ShopBank;
    protected CheckBox cb_ShopPayType;
    protected CheckBox cb_ShopDelive;
    protected CheckBox cb_ShopVipUser;
    protected CheckBox cb_ShopVipLevel;
    protected CheckBox cb_ShopSetup;
    protected CheckBox cb_MobileMessage;
    protected CheckBox cb_SubSite;
    protected CheckBox cb_Witkey;
    protected CheckBox cb_vipcardmanage;
    protected CheckBox cb_giftcardmanage;
    protected CheckBox cb_lotterymanage;
    protected CheckBox cb_tryclothesmanage;
    protected CheckBox cb_couponmanage;
    protected CheckBox cb_financemanage;
    protected CheckBox cb_useclientrelation;
    protected CheckBox cb_stockmanage;
    protected CheckBox cb_jxcmanage;
    protected Panel PanelPower;
    protected HtmlTableRow rowpower;
    protected Button ButAdd;
    protected Button ButUpdate;

    /// <summary>
    /// Business objects are created on first use over the page's shared `conn` and reused for the
    /// rest of the request.
    /// </summary>
    private AdminGroupBll _adminGroup = null;
    private AdminBll _admin = null;
    protected AdminGroupBll m_adminGroup
    {
        get
        {
            if (_adminGroup == null)
            {
                _adminGroup = new AdminGroupBll(conn);
                return _adminGroup;
            }
            else
            {
                return _adminGroup;
            }
        }
    }
    protected AdminBll m_admin
    {
        get
        {
            if (_admin == null)
            {
                _admin = new AdminBll(conn);
                return _admin;
            }
            else
            {
                return _admin;
            }
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Zero means add mode; any other value means the page edits that administrator. The value
        // is also written into the access log entry below.
        int id = Fetch.GetID("AdminID");
        MelneNex.Web.SiteConfigBll SiteConfig = new MelneNex.Web.SiteConfigBll();
        // Only super administrators may use the page; anyone else gets an access log entry and a
        // rights error.
        if (!admin.CheckSuperAdmin())
        {
            WriteLog("View", Language.GetAdminMsg("Log/Access", id.ToString()), "Administrator");
            WriteRightErrMsg();
        }
        // The controls are filled only on the first request; on postbacks they keep the values
        // posted back.
        if (!IsPostBack)
        {
            //绑定省市联动
            if (SiteConfig.GetSiteString("SiteConfigInfo/CityArea") == "0")
            {
                // A site setting of "0" turns the province/city feature off, so both area rows are
                // hidden and the province list is never bound.
                trCityArea_1.Visible = false;
                trCityArea_2.Visible = false;
            }
            else
                ProvinceBind();
            DataTable dt = m_adminGroup.GetAllAdminGroup();
            ListGroup.DataSource = dt;
            ListGroup.DataTextField = "AdminGroupName";
            ListGroup.DataValueField = "AdminGourpID";

            // Clicking either date box opens the client-side date picker, which is passed the
            // control's `UniqueID` twice.
            TxtEndDate.Attributes.Add("onClick", "show_cele_date(" + TxtEndDate.UniqueID + ",'','',"+ TxtEndDate.UniqueID +");");
            TxtLastLogin.Attributes.Add("onClick", "show_cele_date(" + TxtLastLogin.UniqueID + ",'','',"+TxtLastLogin.UniqueID+");");
            ListGroup.DataBind();
            // This must follow `DataBind`, because the list has no items before binding. It
            // removes the group item matching both that text and the value "1", so that group
            // cannot be picked from the list.
            ListGroup.Items.Remove(new ListItem("分站管理员", "1"));
            // Edit mode runs after the group list and province list are bound, because
            // `BindBaseData` selects items inside them.
            if (id != 0)
            {
                BindBaseData(id);
                ButUpdate.Visible = true;
                ButAdd.Visible = false;
                passtishi.Visible = true;
            }
            else
            {
                // New-account defaults: both login dates are now and the login count is 0. The end
                // date is 365 days ahead, e.g. created on the 1st of March, it ends on the 1st of
                // March of the next year (or the 29th of February in a leap year).
                TxtLoginDate.Text = TxtLastLogin.Text = DateTime.Now.ToString();
                TxtLastLogin.ReadOnly = TxtLastLoginIP.ReadOnly = TxtLoginIP.ReadOnly = true;
                TxtEndDate.Text = DateTime.Now.AddDays(365).ToShortDateString();
                TxtLoginTimes.Text = "0";
                passtishi.Visible = false;
            }
        }
        // These client handlers are attached on every request, not only the first. Which script
        // runs depends on whether the city area feature is on.
        if (SiteConfig.GetSiteString("SiteConfigInfo/CityArea") == "0")
            CheckAccess.Attributes.Add("onClick", "return ShowRowPower()");
        else
            CheckAccess.Attributes.Add("onClick", "return ShowRowPowerByCity()");
        CheckCityArea.Attributes.Add("onClick", "return ShowPower()");
    }
    /// <summary>
    /// Both lists get a placeholder with an empty value at index 0. The city list holds only that
    /// placeholder until a province is chosen.
    /// </summary>
    protected void ProvinceBind()
    {
        MelneNex.Web.Shop_City shopcity = new MelneNex.Web.Shop_City(conn);
        DropDownList_Province.DataSource = shopcity.GetAllProvince();
        DropDownList_Province.DataBind();
        DropDownList_Province.Items.Insert(0, new ListItem("－请选择－", ""));//压入第一项
        DropDownList_City.Items.Insert(0, new ListItem("－请选择－", ""));
    }
    /// <summary>
    /// `DataBind` replaces the city items, so the placeholder must be inserted again after each
    /// rebind.
    /// </summary>
    protected void DropDownList_Province_SelectedIndexChanged(object sender, EventArgs e)
    {
        MelneNex.Web.Shop_City shopcity = new MelneNex.Web.Shop_City(conn);
        DropDownList_City.DataSource = shopcity.GetCityByProvince(DropDownList_Province.SelectedValue);
        DropDownList_City.DataBind();
        DropDownList_City.Items.Insert(0, new ListItem("－请选择－", ""));//压入第一项
    }
    /// <summary>
    /// Copies one administrator's stored row into the form; if no row exists for the id, the form
    /// is left as it is.
    /// </summary>
    protected void BindBaseData(int AdminID)
    {
        DataTable dt = m_admin.GetAdminByAdminID(AdminID);
        if (dt.Rows.Count > 0)
        {
            DataTable dr = m_adminGroup.GetAdminGroupByAdminID(AdminID);
            // Marks every list item whose trimmed value equals one of the admin's group ids, so
            // several groups can end up selected.
            for (int i = 0; i < dr.Rows.Count; i++)
            {
                foreach (ListItem li in ListGroup.Items)
                {
                    if (li.Value.Trim() == dr.Rows[i]["AdminGourpID"].ToString().Trim())
                    {
                        li.Selected = true;
                    }
                }
            }


            MelneNex.Web.SiteConfigBll SiteConfig = new MelneNex.Web.SiteConfigBll();
            // Area data is only restored when the feature is on and the admin's first user-group
            // row has `GroupID` "1". That is the same value `Button_Command` stores when
            // `CheckCityArea` is checked.
            if (SiteConfig.GetSiteString("SiteConfigInfo/CityArea") != "0")
            {
                DataTable dtCityArea = m_admin.GetAdminUserGroupByAdminID(AdminID);
                if (dtCityArea.Rows.Count > 0)
                {
                    if (dtCityArea.Rows[0]["GroupID"].ToString() == "1")
                    {
                        CheckCityArea.Checked = true;
                        // In area mode the permission row is hidden and the area row shown
                        // instead.
                        rowpower.Attributes.Add("style", "display:none;");
                        trCityArea_2.Attributes.Add("style", "display:block;");//绑定城市名称
                        DropDownList_Province.Items.FindByValue(dt.Rows[0]["ProvinceArea"].ToString()).Selected = true;
                        // The city list is bound only for a non-empty stored city, using the
                        // province selected just above.
                        if (dt.Rows[0]["CityArea"].ToString() != "")
                        {
                            MelneNex.Web.Shop_City shopcity = new MelneNex.Web.Shop_City(conn);
                            DropDownList_City.DataSource = shopcity.GetCityByProvince(DropDownList_Province.SelectedValue);
                            DropDownList_City.DataBind();
                            DropDownList_City.Items.Insert(0, new ListItem("－请选择－", ""));//压入第一项
                            DropDownList_City.Items.FindByValue(dt.Rows[0]["CityArea"].ToString()).Selected = true;
                        }
                    }
                }
            }
            string Power = dt.Rows[0]["Power"].ToString();
            // Access "1" checks the box and hides the per-permission row.
            if (dt.Rows[0]["Access"].ToString() == "1")
            {
                CheckAccess.Checked = true;
                rowpower.Style.Add("display", "none");
            }
            TxtRemark.Text = dt.Rows[0]["Remark"].ToString();
            TxtAcceptIP.Text = dt.Rows[0]["AcceptIP"].ToString();
            TxtEndDate.Text = dt.Rows[0]["EndDate"].ToString();
            TxtLastLogin.Text = dt.Rows[0]["LastLogin"].ToString();
            TxtLastLoginIP.Text = dt.Rows[0]["LastLoginIP"].ToString();
            TxtLoginDate.Text = dt.Rows[0]["LoginDate"].ToString();
            TxtLoginIP.Text = dt.Rows[0]["LoginIP"].ToString();
            TxtLoginTimes.Text = dt.Rows[0]["LoginTimes"].ToString();
            TxtUserName.Text = dt.Rows[0]["UserName"].ToString();
            // This runs after `GetCheckBoxes` can reach all boxes, and it fills them from the
            // stored string.
            SetPower(Power);
            // A boolean column prints as "True" or "False", so it is lowered before comparing.
            if (dt.Rows[0]["disable"].ToString().ToLower() == "true")
                CheckDisable.Checked = true;
        }
    }
    /// <summary>
    /// Shared handler for both buttons: `CommandName` "add" inserts a new account, and any other
    /// command updates the account named by "AdminID".
    /// </summary>
    protected void Button_Command(Object sender, CommandEventArgs e)
    {
        int id = Fetch.GetID("AdminID");
        //验证用户名是否存在
        DataTable dtadmin = m_admin.GetAdminByAdminName(TxtUserName.Text);
        // In add mode any existing row with this name is reported. In edit mode only a row with
        // another `Admin_ID` is reported; e.g. editing id 5 and finding the name under `Admin_ID`
        // 5 is allowed.
        if (id == 0)
        {
            if (dtadmin.Rows.Count > 0)
            {
                this.WriteErrMsg("", "此管理员已存在!", "");
            }
        }
        else
        {
            if (dtadmin.Rows.Count > 0)
            {
                if (id != int.Parse(dtadmin.Rows[0]["Admin_ID"].ToString()))
                {
                    this.WriteErrMsg("", "此管理员已存在!", "");
                }
            }
        }


        
        DateTime LastLoginDate;
        // If a date box does not parse, `TryParse` leaves the value as `DateTime.MinValue`.
        DateTime.TryParse(TxtLastLogin.Text, out LastLoginDate);
        DateTime LoginDate;
        DateTime.TryParse(TxtLoginDate.Text, out LoginDate);
        DateTime EndDate;
        DateTime.TryParse(TxtEndDate.Text, out EndDate);
        bool IsDisable = false;
        if (CheckDisable.Checked)
            IsDisable = true;
        // The name is stored HTML-encoded, and so is the password before it is hashed.
        string UserName = Server.HtmlEncode(TxtUserName.Text);
        string pwd = "";
        if (TxtPassWord.Text == "" || TxtPassWord.Text == null)
        {
            pwd = "";
        }
        else
        {
            pwd = Server.HtmlEncode(TxtPassWord.Text);
        }

        string RandCode;
        string NewPassword;
        // A new password gets a fresh random code, and the hash is made from both; the code and
        // the hash are passed on together. With no password, add mode reports an error, while edit
        // mode passes empty strings for both.
        if (pwd !="")
        {
             RandCode = this.MakePassword();
             NewPassword = m_admin.CreatePassWord(pwd, RandCode);
        }
        else
        {
            if (id == 0)
            {
                this.WriteErrMsg("", "密码不能为空！", "");
            }
            RandCode = "";
            NewPassword = "";
        }

        
        string Power = GetPower();
        string GroupID = "";
        // Selected group values are joined with commas and the trailing comma is cut, e.g. "2,5,"
        // becomes "2,5". With nothing selected the result is "".
        foreach (ListItem li in ListGroup.Items)
        {
            if (li.Selected)
                GroupID = GroupID + li.Value + ",";

        }

        if (GroupID.Length > 1)
            GroupID = GroupID.Remove(GroupID.Length - 1);
        int Access = 0;
        if (CheckAccess.Checked)
            Access = 1;

        MelneNex.Web.SiteConfigBll SiteConfig = new MelneNex.Web.SiteConfigBll();
        // When area mode is on and checked, the list selections are discarded and the group
        // becomes "1".
        if (SiteConfig.GetSiteString("SiteConfigInfo/CityArea") != "0")
        {
            if (CheckCityArea.Checked)
            {
                GroupID = "1";
            }
        }
        int LoginTime = 0;
        // An empty count gives 0.
        if (TxtLoginTimes.Text != "")
        {
            LoginTime = int.Parse( TxtLoginTimes.Text);
        }
        string ProvinceArea="";
        string CityArea="";
        // The area is taken only when `CheckCityArea` is checked; otherwise both values are empty
        // strings. The placeholder item yields "".
        if (CheckCityArea.Checked)
        {
            ProvinceArea = DropDownList_Province.SelectedValue;
            CityArea = DropDownList_City.SelectedValue;
        }
        // `AddAdmin` and `UpdateAdmin` take the same values in different positional orders, so
        // arguments must be matched to each signature separately.
        if (e.CommandName == "add")
        {
            if (m_admin.AddAdmin(UserName, NewPassword, Access, TxtAcceptIP.Text, LoginTime, LastLoginDate, TxtLastLoginIP.Text, LoginDate, TxtLoginIP.Text, RandCode, IsDisable, EndDate, TxtRemark.Text, GroupID, Power, ProvinceArea, CityArea))
            {
                WriteLog("AddNew", Language.GetAdminMsg("Log/ObjectName", "0"), "Administrator");
                this.WriteSuccessMsg("", "增加管理员成功!", "Admin_Administrator.aspx");
            }
            else
            {
                this.WriteErrMsg("", "对不起，增加管理员失败，请重新操作!", "");
            }
        }
        else
        {
            if (m_admin.UpdateAdmin(id, UserName, NewPassword, TxtLastLoginIP.Text, RandCode, TxtAcceptIP.Text, IsDisable, EndDate, LoginTime, LastLoginDate, LoginDate, TxtLoginIP.Text, Access, TxtRemark.Text, GroupID, Power, ProvinceArea, CityArea))
            {
                WriteLog("Modify", Language.GetAdminMsg("Log/ObjectID", id.ToString()), "Administrator");
                //删除管理员加盟商关系
                if(!CheckCityArea.Checked)
                {
                  m_admin.DeleteAdminUserGroupByAdminID(id); 
                }
                this.WriteSuccessMsg("", "修改管理员成功!", "Admin_Administrator.aspx");
            }
            else
            {
                this.WriteErrMsg("", "对不起，修改管理员失败，请重新操作!", "");
            }
        }
    }
    protected string getcb(CheckBox cb)
    {
        if (cb.Checked)
        {
            return "1";
        }
        else
            return "0";
    }
    /// <summary>
    /// Only "1" after trimming checks the box; any other text unchecks it. A null value throws
    /// inside the try and leaves the box unchanged.
    /// </summary>
    protected void setcb(CheckBox cb, string val)
    {
        try
        {
            if (val.Trim() == "1")
                cb.Checked = true;
            else
                cb.Checked = false;
        }
        catch { }
    }
    /// <summary>
    /// The array index is the field position in the stored permission string. Reordering or
    /// inserting boxes would shift the meaning of strings already saved, so new boxes belong at the
    /// end. `cb_all` is not part of the string.
    /// </summary>
    protected CheckBox[] GetCheckBoxes()
    {
        CheckBox[] cbs = new CheckBox[47];

        cbs[0] = cb_MS;
        cbs[1] = cb_Channel;
        cbs[2] = cb_announce;
        cbs[3] = cb_advertisement;
        cbs[4] = cb_conformity;
        cbs[5] = cb_CheckUser;
        cbs[6] = cb_Pass;
        cbs[7] = cb_Group;
        cbs[8] = cb_ShortMessage;
        cbs[9] = cb_Email;
        cbs[10] = cb_ShopArticle;
        cbs[11] = cb_Project;
        cbs[12] = cb_SiteSkin;
        cbs[13] = cb_Team;
        cbs[14] = cb_DefindLable;
        cbs[15] = cb_DeFindPage;
        cbs[16] = cb_SetiSpecial;
        cbs[17] = cb_ShopManage;
        cbs[18] = cb_ShopMessage;
        cbs[19] = cb_ShopRequest;
        cbs[20] = cb_ShopProduct;
        cbs[21] = cb_ShopOrder;
        cbs[22] = cb_ShopSale;
        cbs[23] = cb_ShopReview;
        cbs[24] = cb_Pic;
        cbs[25] = cb_ShopArea;
        cbs[26] = cb_ShopCard;
        cbs[27] = cb_ShopMoney;
        cbs[28] = cb_SitePayType;
        cbs[29] = cb_ShopBank;
        cbs[30] = cb_ShopPayType;
        cbs[31] = cb_ShopDelive;
        cbs[32] = cb_ShopVipUser;
        cbs[33] = cb_ShopVipLevel;
        cbs[34] = cb_ShopSetup;
        cbs[35] = cb_MobileMessage;
        cbs[36] = cb_SubSite;
        cbs[37] = cb_Witkey;
        cbs[38] = cb_vipcardmanage;
        cbs[39] = cb_giftcardmanage;
        cbs[40] = cb_lotterymanage;
        cbs[41] = cb_tryclothesmanage;
        cbs[42] = cb_couponmanage;
        cbs[43] = cb_financemanage;
        cbs[44] = cb_useclientrelation;
        cbs[45] = cb_stockmanage;
        cbs[46] = cb_jxcmanage;
        return cbs;
    }
    /// <summary>
    /// All 47 flags are joined with 46 separators; the last flag is appended outside the loop so
    /// there is no trailing "|". For example, only `cb_MS` checked gives "1|0|0|…|0".
    /// </summary>
    protected string GetPower()
    {
        System.Text.StringBuilder Power = new System.Text.StringBuilder();
        CheckBox[] cbs = GetCheckBoxes();
        int i = 0;
        for (; i < cbs.Length - 1; i++)
        {
            Power.Append(getcb(cbs[i]) + "|");
        }
        Power.Append(getcb(cbs[i]));
        return Power.ToString();
    }
    protected void SetPower(string Power)
    {
        // Only the first character of each field is kept, so "1x" reads as 1. An empty field is left
        // empty and clears its box.
        string[] Powers = Power.Split('|');
        for (int i = 0; i < Powers.Length; i++)
        {
            if (Powers[i].Length > 0)
                Powers[i] = Powers[i].Substring(0, 1);
        }
        // A string with fewer than 47 fields throws on the first missing index; the catch keeps
        // the boxes already set and leaves the rest unchanged. With 40 fields, boxes 0–39 are set
        // and 40–46 keep their state. Extra fields are ignored.
        try
        {
            CheckBox[] cbs = GetCheckBoxes();
            for (int i = 0; i < cbs.Length; i++)
            {
                setcb(cbs[i], Powers[i]);
            }
        }
        catch { }
    }


}
