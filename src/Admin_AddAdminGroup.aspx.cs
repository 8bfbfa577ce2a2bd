/*
 * Creates or edits an admin group: its name, remark, access flag, member admins and a power string
 * built from 47 checkboxes. Page_Load logs and reports an error for anyone who is not a super
 * admin, fills ListUser with all admins, and, when the AdminGroupID request value is nonzero,
 * loads that group through BindBaseDate and shows the update button in place of the add button.
 * Button_Command collects the selected admin IDs, the access flag and the GetPower string, then
 * calls AddAdminGroup or UpdateGroup depending on the command name. GetPower and SetPower both
 * walk the array from GetCheckBoxes, so the nth segment of a stored power string always maps to
 * the same box.
 */
using System;
using MelneNex.Common;
using System.Data;
using System.Text;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MelneNex.Web;

public class SeltaRa_Admin_AddAdminGroup : MelneNex.Web.Admin.Admin
{
    protected TextBox TxtGroupName;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected ListBox ListUser;
    protected TextBox TxtRemark;
    protected CheckBox CheckAccess;
    /// <summary>
    /// cb_all is not in GetCheckBoxes, so its state never enters or comes back from the stored
    /// power string.
    /// </summary>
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
    /// Set from the AdminGroupID request value on every load; zero means a new group is being
    /// added.
    /// </summary>
    private int adminGroupId;
    /// <summary>
    /// Creates the AdminGroupBll on first use with the page's connection and returns the same
    /// instance after that.
    /// </summary>
    protected AdminGroupBll m_adminGroup
    {
        get
        {
            if (_adminGroup == null)
            {
                return _adminGroup = new AdminGroupBll(conn);
            }
            return _adminGroup;
        }
    }

    /// <summary>
    /// Lazily created in the same way as m_adminGroup and reused for the rest of the request.
    /// </summary>
    protected AdminBll m_admin
    {
        get
        {
            if (_admin == null)
            {
                return _admin = new AdminBll(conn);
            }
            return _admin;
        }
    }

    private AdminGroupBll _adminGroup = null;
    private AdminBll _admin = null;

    protected void Page_Load(object sender, System.EventArgs e)
    {
       
        adminGroupId = Fetch.GetID("AdminGroupID");
        
        // A non-super-admin gets a View log entry carrying the requested group ID, followed by the
        // rights error message.
        if (!admin.CheckSuperAdmin())
        {
            WriteLog("View", Language.GetAdminMsg("Log/Access", adminGroupId.ToString()), "AdminGroup");
            WriteRightErrMsg();
        }

        //判断是否是POST返回
        if (!IsPostBack)
        {
            // The list values are Admin_ID, which is what BindBaseDate matches against and what
            // Button_Command joins into the member list.
            DataTable dtUser = m_admin.GetAllAdmin();
            ListUser.DataSource = dtUser;
            ListUser.DataTextField = "UserName";
            ListUser.DataValueField = "Admin_ID";
            ListUser.DataBind();

            // A nonzero ID puts the page into edit mode: the group's saved values are loaded and
            // only the update button is shown.
            if (adminGroupId != 0)
            {
                BindBaseDate(adminGroupId);
                ButUpdate.Visible = true;
                ButAdd.Visible = false;
            }
            CheckAccess.Attributes.Add("onclick", "return ShowRowPower()");
        }
    }

    /// <summary>
    /// Does nothing when no group row is found. Otherwise it marks every ListUser item whose
    /// trimmed value equals a member's Admin_ID, then fills the access box, remark, name and the
    /// power boxes.
    /// </summary>
    protected void BindBaseDate(int AdminGroupID)
    {
        DataTable dt = m_adminGroup.GetAdminGroupByID(AdminGroupID);

        if (dt.Rows.Count > 0)
        {

            DataTable dt2 = m_admin.GetAdminByGroupID(AdminGroupID);//使用AdminGroupID字段查询出相应的Admin_ID值

            for (int i = 0; i < dt2.Rows.Count; i++)
            {
                //循环判断
                foreach (System.Web.UI.WebControls.ListItem lt in ListUser.Items)
                {
                    if (lt.Value.Trim() == dt2.Rows[i]["Admin_ID"].ToString().Trim())
                    {
                        lt.Selected = true;
                    }
                }
            }
            string Power = dt.Rows[0]["Power"].ToString();
            // Only the text "1" counts as full access. Any other value unchecks the box and makes
            // the rowpower row visible.
            if (dt.Rows[0]["Access"].ToString() == "1")
            {
                CheckAccess.Checked = true;
            }
            else
            {
                CheckAccess.Checked = false;
                rowpower.Visible = true;
            }

            TxtRemark.Text = dt.Rows[0]["Remark"].ToString();
            TxtGroupName.Text = dt.Rows[0]["AdminGroupName"].ToString();
            SetPower(Power);
        }
    }
    /// <summary>
    /// Reads the group ID from the request again instead of using the adminGroupId field, so add
    /// and update both depend on the current query string.
    /// </summary>
    protected void Button_Command(Object sender, System.Web.UI.WebControls.CommandEventArgs e)
    {
        int AdminGroupId = Fetch.GetID("AdminGroupID");
      
        string Power = GetPower();

        // Builds a comma-separated list of the selected Admin_ID values. For example, selecting 3
        // and 7 gives "3,7," here and "3,7" after the trim below. With nothing selected it stays
        // empty.
        string strUserName = "";
        //获取写入 AdminByGroupID 字段的 管理员ID值
        foreach (System.Web.UI.WebControls.ListItem lt in ListUser.Items)
        {
            if (lt.Selected)
                strUserName += (lt.Value + ",");
        }
        // Drops the trailing comma. A single selection "5," has length 2, so it becomes "5". The
        // empty string is left unchanged.
        if (strUserName.Length > 1)
            strUserName = strUserName.Remove(strUserName.Length - 1);

        int access = 0;
        if (CheckAccess.Checked) access = 1;
        // Only the command name "add" creates a group; any other command updates the group
        // identified by AdminGroupId.
        if (e.CommandName == "add")
        {
            if (m_adminGroup.AddAdminGroup(TxtGroupName.Text, access, TxtRemark.Text, Power, strUserName))
            {
               
                // The add log records object ID "0" rather than the new group's ID.
                WriteLog("AddNew", Language.GetAdminMsg("Log/ObjectID", "0"), "AdminGroup");
                WriteSuccessMsg("", Language.GetAdminMsg("Common/AddSuccess"), "Admin_AdminGroup.aspx");
            }
            else
            {
                WriteErrMsg("", Language.GetAdminMsg("Common/AddFail", "未知"), "");
            }
        }
        else
        {
            
            if (m_adminGroup.UpdateGroup(TxtGroupName.Text, access, TxtRemark.Text, Power, AdminGroupId, strUserName))
            {
                WriteLog("Modify", Language.GetAdminMsg("Log/ObjectID", AdminGroupId.ToString()), "AdminGroup");
                WriteSuccessMsg("", Language.GetAdminMsg("Common/EditSuccess"), "Admin_AdminGroup.aspx");
            }
            else
            {
                WriteErrMsg("", Language.GetAdminMsg("Common/EditFail", "未知"), "");
            }
        }
    }


    /// <summary>
    /// Maps one box to the "1" or "0" segment that GetPower uses.
    /// </summary>
    protected string getcb(System.Web.UI.WebControls.CheckBox cb)
    {
        if (cb.Checked)
        {
            return "1";
        }
        else return "0";
    }

    /// <summary>
    /// After trimming, only "1" checks the box and anything else unchecks it. An exception, such as
    /// from a null value, is swallowed and leaves the box unchanged.
    /// </summary>
    protected void setcb(System.Web.UI.WebControls.CheckBox cb, string val)
    {
        try
        {
            if (val.Trim() == "1")
                cb.Checked = true;
            else cb.Checked = false;
        }
        catch { }
    }
    /// <summary>
    /// The array position of each box is its segment index in the power string. A new box has to be
    /// appended at the end, and reordering existing entries would make saved strings set the wrong
    /// boxes.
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
    /// Joins all 47 box states with "|" and adds no trailing separator. For example, if only cb_MS
    /// and cb_Channel are checked, the result is "1|1|0|…|0" with 47 segments.
    /// </summary>
    protected string GetPower()
    {
        StringBuilder sb = new StringBuilder();
        CheckBox[] cbs = GetCheckBoxes();
        int i = 0;
        for (; i < cbs.Length - 1; i++)
        {
            sb.Append(getcb(cbs[i]) + "|");
        }
        sb.Append(getcb(cbs[i]));
        return sb.ToString();
    }
    protected void SetPower(string Power)
    {
        // Each segment is cut to its first character before use. An empty segment is left empty
        // and clears its box.
        string[] ps = Power.Split('|');
        int i = 0;
        for (; i < ps.Length; i++)
        {
            if (ps[i].Length > 0)
                ps[i] = ps[i].Substring(0, 1);
        }
        try
        {
            // If the stored string has fewer than 47 segments, ps[i] throws at the first missing
            // index. The empty catch then stops the loop, so later boxes keep their current state;
            // for example, "1|0" sets only the first two boxes. Extra segments are ignored.
            CheckBox[] cbs = GetCheckBoxes();
            i = 0;
            for (; i < cbs.Length; i++)
            {
                setcb(cbs[i], ps[i]);
            }
        }
        catch
        {
        }
    }
}
