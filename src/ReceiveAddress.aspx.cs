/*
 * Manages the signed-in member's shipping addresses through one list and one form. A request with
 * Action=delete and a nonzero aid deletes that address and skips all binding. Otherwise the first
 * load lists the addresses, fills the form for Action=modify, and sets the region picker from the
 * member's profile. Selecting or editing a grid row copies its cells into the same form, and the
 * hidden editAddressID field carries the chosen address ID to the modify handler. The Add and
 * Modify buttons swap visibility to show which save applies, and every successful save or delete
 * ends with a message that points back to this page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web.Shop.Member;
using MelneNex.Web;
using MelneNex.Common;
using MelneNex.Data;

public partial class Member_Shop_ReceiveAddress : MelneNex.Web.Shop.Member.Member
{
    /// <summary>
    /// Created on first use with the page's connection and shared by every handler, so all address
    /// calls in a request use the same Shop_Address.
    /// </summary>
    private Shop_Address _addr;
    protected Shop_Address m_addr
    {
        get
        {
            if (_addr == null)
            { _addr = new Shop_Address(conn);return _addr; }
            else
            { return _addr; }
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        //验证删除
        if (Fetch.Get("Action") == "delete" && Fetch.GetID("aid") != 0)
        {
            int id = Fetch.GetID("aid");
            #region　删除收货地址
            // The bare catch drops any error, and the page then renders with nothing bound. A
            // ThreadAbortException from the message calls is still rethrown by the runtime when
            // the catch ends.
            try
            {
                if (m_addr.DeleteAddress(id, base.user.UserID))
                {
                    WriteSuccessMsg("", Language.GetMemberMsg("Common/DeleteSuccess"), "Shop_ReceiveAddress.aspx");
                }
                else
                {
                    WriteErrMsg("",Language.Get("Common/Fail"), "");
                }
            }
            catch
            {
            }
            #endregion
        }
        else
        {
            if (!IsPostBack)
            {
                BindPage();
                // GetUserInfor loads UserInforRes, which the three region lines read next.
                base.user.GetUserInfor();
                MelneNexProvinceCity1.SelectedProvince = base.user.UserInforRes["Province"].ToString();
                MelneNexProvinceCity1.SelectedCity = base.user.UserInforRes["City"].ToString();
                MelneNexProvinceCity1.SelectedArea = base.user.UserInforRes["CMArea"].ToString();
            }
        }
    }

    /// <summary>
    /// 绑定数据
    /// </summary>
    protected void BindPage()
    {
        GridView1.DataSource = m_addr.GetAddress(base.user.UserID);
       
        GridView1.DataBind();

        //绑定修改数据
        #region 绑定修改数据
        if (Fetch.GetID("aid") != 0 && Fetch.Get("Action") == "modify")
        {
            DataTable dt = m_addr.GetAddressByID(Fetch.GetID("aid"), base.user.UserID);
            // The lookup passes the member's ID along with aid, and if no row comes back the
            // no-data message is shown.
            if (dt.Rows.Count > 0)
            {
                TxtUserName.Text = dt.Rows[0]["UserName"].ToString();
               
                TxtAddress.Text = dt.Rows[0]["Address"].ToString();
                
                TxtEmail.Text = dt.Rows[0]["Email"].ToString();

                TxtZipCode.Text = dt.Rows[0]["ZipCode"].ToString();

                TxtPhone.Text= dt.Rows[0]["ConectPhone"].ToString();

                TxtMoblephone.Text = dt.Rows[0]["MobilePhone"].ToString();

                // Hiding Add and showing Modify routes the next save to ButModifyAddress_Click.
                ButAddress.Visible = false;
                ButModify.Visible = true;
                editAddressID.Value = Fetch.GetID("aid").ToString(); // the address the save updates
            }
            else
            {
                WriteErrMsg("",Language.Get("Common/NotData"), "");
            }
        }
        else
        {
            //第一次进入该页面前读取用户信息表(hl_userInfo)中用户的email，便于修改
            this.TxtEmail.Text = base.user.UserEmail;
        }
        #endregion
    }

    /// <summary>
    /// 创建新的收货地址
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void ButAddress_Click(object sender, EventArgs e)
    {
        if (Page.IsValid)
        {
            string str_address = "";
            string province = "";
            string city = "";
            string area = "";
            // Addrnum sets the per-member limit; text that int.Parse rejects leaves 10. For
            // example, "abc" gives 10 and "5" gives 5.
            int intAddressNum = 10;
            try
            {
                intAddressNum = int.Parse(this.Addrnum.Text);
            }
            catch { }
            str_address = this.TxtAddress.Text;
            province = MelneNexProvinceCity1.SelectedProvince;
            city = MelneNexProvinceCity1.SelectedCity;
            area = MelneNexProvinceCity1.SelectedArea;
            // The count check runs before the insert, so a member already at the limit gets the
            // AddNoMore message and nothing is written.
            if (!m_addr.IsMaxCount(base.user.UserID, intAddressNum))
            {
                this.m_addr.InsertAddress(base.user.UserID, this.TxtUserName.Text, str_address, this.TxtZipCode.Text, this.TxtPhone.Text, TxtMoblephone.Text, this.TxtEmail.Text, province, city, area);
                this.ButModify.Visible = false;
                this.WriteSuccessMsg("",Language.GetMemberMsg("Common/AddSuccess"), "Shop_ReceiveAddress.aspx");
            }
            else
            {
                //一个用户最多设置收货地址
                this.WriteErrMsg("", Language.GetMemberMsg("Address/AddNoMore"), "");
            }
        }
    }

    protected void ButModifyAddress_Click(object sender, EventArgs e)
    {
        // The address ID comes from editAddressID, which is set by BindPage or a grid row handler;
        // int.Parse throws if it is empty. The field is reset to 0 after saving.
        if (Page.IsValid)
        {
            //录入收货地址信息
            string str_address = this.TxtAddress.Text;
            //调用修改收货地址接口
            m_addr.UpdateAddress(base.user.UserID, this.Server.HtmlEncode(this.TxtUserName.Text), str_address, this.TxtZipCode.Text, this.TxtPhone.Text, this.Server.HtmlEncode(TxtMoblephone.Text), this.TxtEmail.Text, int.Parse(this.editAddressID.Value.ToString()), MelneNexProvinceCity1.SelectedProvince, MelneNexProvinceCity1.SelectedCity, MelneNexProvinceCity1.SelectedArea);
            this.ButAddress.Visible = true;
            this.ButModify.Visible = false;
            editAddressID.Value = "0";
            WriteSuccessMsg("",Language.GetMemberMsg("Common/EditSuccess"), "Shop_ReceiveAddress.aspx");
        }
    }

    /// <summary>
    /// 执行数据表中进行删除一行数据操作后引发的事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void GridView1_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        // The ID comes from the row's hdAddressID hidden field, not a grid DataKey, and the delete
        // also passes the member's ID.
        HiddenField hfAddressID = (HiddenField)GridView1.Rows[e.RowIndex].FindControl("hdAddressID");
        m_addr.DeleteAddress(int.Parse(hfAddressID.Value), base.user.UserID);
        WriteSuccessMsg("",Language.GetMemberMsg("Common/DeleteSuccess"), "Shop_ReceiveAddress.aspx");
    }

    /// <summary>
    /// 数据表进行编辑一行数据操作后引发的事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void GridView1_RowEditing(object sender, GridViewEditEventArgs e)
    {
        string tel1 = "";
        string tel2 = "";
        // Cells are read by position: 0 is the name, 1 holds the region literals, 2 the address, 3
        // the phone, 4 the mobile and 6 the email. Reordering the grid columns changes what lands
        // in each box.
        GridViewRow row = GridView1.Rows[e.NewEditIndex];

        this.TxtUserName.Text = row.Cells[0].Text.ToString();

        this.MelneNexProvinceCity1.SelectedProvince = ((Literal)row.Cells[1].FindControl("Province")).Text.ToString();
        this.MelneNexProvinceCity1.SelectedCity = ((Literal)row.Cells[1].FindControl("City")).Text.ToString();
        this.MelneNexProvinceCity1.SelectedArea = ((Literal)row.Cells[1].FindControl("ltrArea")).Text.ToString();
        // Bind runs after all three selections are set, so the picker redraws with province, city
        // and area together.
        this.MelneNexProvinceCity1.Bind();

        this.TxtAddress.Text = row.Cells[2].Text.ToString();

        this.TxtEmail.Text = row.Cells[6].Text.ToString();

        Label lbZipCode = (Label)row.FindControl("lbZipCode");
  
        this.TxtZipCode.Text = lbZipCode.Text;
        HiddenField htxtAddressID = (HiddenField)row.FindControl("hdAddressID");
        this.editAddressID.Value = htxtAddressID.Value;
        tel1 = row.Cells[3].Text.ToString();
        tel2 = row.Cells[4].Text.ToString();

        // An empty bound cell's Text is "&nbsp;", so it is mapped back to an empty box instead of
        // being shown literally.
        if (tel1.Equals("&nbsp;"))
        {
            this.TxtPhone.Text = "";
        }
        else
        {
            this.TxtPhone.Text = tel1;
        }

        if (tel2.Equals("&nbsp;"))
        {
            this.TxtMoblephone.Text = "";
        }
        else
        {
            this.TxtMoblephone.Text = tel2;
        }

        this.ButModify.Visible = true;
        this.ButAddress.Visible = false;
    }

    /// <summary>
    /// Does the same copy into the form as RowEditing, for a row picked with the grid's select
    /// command, and likewise switches to Modify.
    /// </summary>
    protected void GridView1_SelectedIndexChanging(object sender, GridViewSelectEventArgs e)
    {
        string tel1 = "";
        string tel2 = "";
        GridViewRow row = GridView1.Rows[e.NewSelectedIndex];

        this.TxtUserName.Text = row.Cells[0].Text.ToString();

        this.MelneNexProvinceCity1.SelectedProvince = ((Literal)row.Cells[1].FindControl("Province")).Text.ToString();
        this.MelneNexProvinceCity1.SelectedCity = ((Literal)row.Cells[1].FindControl("City")).Text.ToString();
        this.MelneNexProvinceCity1.SelectedArea = ((Literal)row.Cells[1].FindControl("ltrArea")).Text.ToString();
        this.MelneNexProvinceCity1.Bind();

        this.TxtAddress.Text = row.Cells[2].Text.ToString();


        this.TxtEmail.Text = row.Cells[6].Text.ToString();

        Label lbZipCode = (Label)row.FindControl("lbZipCode");

        this.TxtZipCode.Text = lbZipCode.Text;
        HiddenField htxtAddressID = (HiddenField)row.FindControl("hdAddressID");
        this.editAddressID.Value = htxtAddressID.Value;

        tel1 = row.Cells[3].Text.ToString();
        tel2 = row.Cells[4].Text.ToString();

        if (tel1.Equals("&nbsp;"))
        {
            this.TxtPhone.Text = "";
        }
        else
        {
            this.TxtPhone.Text = tel1;
        }

        if (tel2.Equals("&nbsp;"))
        {
            this.TxtMoblephone.Text = "";
        }
        else
        {
            this.TxtMoblephone.Text = tel2;
        }

        this.ButModify.Visible = true;
        this.ButAddress.Visible = false;
    }
}
