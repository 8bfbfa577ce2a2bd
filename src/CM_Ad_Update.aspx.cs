/*
 * Admin form that adds or edits one advertisement, switched by the act query value. Add mode fills
 * defaults and the province list; edit mode loads the row for adid and rebuilds the province, city
 * and area lists to match it. The province, city and area lists cascade through GetCityByProvince
 * and GetAreaByCity or its add-side twin. A radio list valued 1, 2 or 3 sets how many levels are
 * shown, checked and saved. Saves go to CM_AD_Manage, and every outcome is reported through a
 * startup script registered under the key "msg".
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.DataHelper;

public partial class SeltaRa_CM_Ad_Update : MelneNex.Web.Admin.Admin
{
    private string areaAndSecondSortID;
    /// <summary>
    /// Set by Page_Load on every request, postbacks included, to "add" or "update".
    /// </summary>
    private string isAddOrUpdate;

    protected void Page_Load(object sender, EventArgs e)
    {

        // Any act value other than "add", including a missing one, leads to edit mode.
        if (Request.QueryString["act"] == "add")//添加
        {
            if (!IsPostBack)
            {
                AddTabel.Visible = true;
                UpdateTable.Visible = false;

                DefaultValue();//初始化
                GetAllProvince(ddlAddProvince);
            }
            // Set outside the IsPostBack check because page fields start empty on each request.
            IsAddOrUpdate = "add";
        }
        else//修改
        {
            if (!IsPostBack)
            {
                AddTabel.Visible = false;
                UpdateTable.Visible = true;

                // int.Parse throws if adid is missing or not a number.
                int adID = int.Parse(Request.QueryString["adid"]);

                GetAdvertisment(adID);//修改广告
            }
            IsAddOrUpdate = "update";
        }

        if (!IsPostBack)
        {
            // Added only on the first request; later postbacks rely on the controls keeping these
            // attributes.
            txtBeginTime.Attributes.Add("onclick", "SelectDate(" + this.txtBeginTime.UniqueID + ",'yyyy-MM-dd');");
            TxtEndTime.Attributes.Add("onclick", "SelectDate(" + this.TxtEndTime.UniqueID + ",'yyyy-MM-dd');");
        }
    }

    public string AreaAndSecondSortID
    {
        get { return areaAndSecondSortID; }
        set { areaAndSecondSortID = value; }
    }


    public string IsAddOrUpdate
    {
        get { return isAddOrUpdate; }
        set { isAddOrUpdate = value; }
    }



    /// <summary>
    /// 获取所有省份
    /// </summary>
    private void GetAllProvince(DropDownList tempP)
    {
        // The province name serves as both text and value, so the saved value is the name itself.
        tempP.DataSource = AD_Shop_City.GetAllProvince();
        tempP.DataTextField = "Province";
        tempP.DataValueField = "Province";
        tempP.DataBind();
        // The placeholder with an empty value at index 0 is what every SelectedIndex == 0 check in
        // this page treats as nothing chosen.
        tempP.Items.Insert(0, new ListItem("请选择省份...", ""));
    }



    /// <summary>
    /// 修改 - 页面初始化
    /// </summary>
    /// <param name="ad_id"></param>
    private void GetAdvertisment(int ad_id)
    {
        // Fills the edit controls from the first row returned for the ID; when no row comes back,
        // the controls keep their markup defaults.
        CM_AD_Manage adMange = new CM_AD_Manage();
        DataTable dt = adMange.GetAdByID(ad_id);

        if (dt != null && dt.Rows.Count > 0)
        {
            DataRow dr = dt.Rows[0];

            this.UtxtAdName.Text = dr["AdName"].ToString();
            this.UddlLocation.SelectedValue = dr["AdLocation"].ToString();

            // The level is taken from the most specific non-empty column: Area gives 3, City gives
            // 2, Province gives 1. For example, a row with a province and a city but an empty Area
            // shows the province and city lists and selects level 2.
            if (!string.IsNullOrEmpty(dr["Area"].ToString()) && dr["Area"].ToString() != "")
            {
                this.rblUpdateArea.SelectedValue = "3";
                ddlUpdateProvince.Visible = true;
                ddlUpdateCity.Visible = true;
                ddlUpdateArea.Visible = true;

                //广告对应的省、市、区
                GetAllProvince(ddlUpdateProvince);

                // Setting Selected moves SelectedIndex, which GetCityByProvince reads next; if no
                // item matches, the placeholder stays selected and the city list holds only its
                // placeholder.
                foreach (ListItem li in ddlUpdateProvince.Items)
                {
                    if (li.Value == dr["Province"].ToString())
                    {
                        li.Selected = true;
                        break;
                    }
                }

                // Cities must be bound after the province is selected and before the city loop,
                // and areas after the city is chosen, because each list is built from the one
                // above it.
                GetCityByProvince(ddlUpdateProvince, ddlUpdateCity, ddlUpdateArea);

                foreach (ListItem li in ddlUpdateCity.Items)
                {
                    if (li.Value == dr["City"].ToString())
                    {
                        li.Selected = true;
                        break;
                    }
                }

                GetAreaByCity();
                foreach (ListItem li in ddlUpdateArea.Items)
                {
                    if (li.Value == dr["Area"].ToString())
                    {
                        li.Selected = true;
                        break;
                    }
                }
            }
            else if (!string.IsNullOrEmpty(dr["City"].ToString()) && dr["City"].ToString() != "")
            {
                this.rblUpdateArea.SelectedValue = "2";
                ddlUpdateProvince.Visible = true;
                ddlUpdateCity.Visible = true;
                ddlUpdateArea.Visible = false;

                GetAllProvince(ddlUpdateProvince);

                foreach (ListItem li in ddlUpdateProvince.Items)
                {
                    if (li.Value == dr["Province"].ToString())
                    {
                        li.Selected = true;
                        break;
                    }
                }

                GetCityByProvince(ddlUpdateProvince, ddlUpdateCity, ddlUpdateArea);

                foreach (ListItem li in ddlUpdateCity.Items)
                {
                    if (li.Value == dr["City"].ToString())
                    {
                        li.Selected = true;
                        break;
                    }
                }
                // The area list is filled here too even though it stays hidden at level 2, so
                // switching the radio list to 3 shows real choices.
                GetAreaByCity();
            }
            else if (!string.IsNullOrEmpty(dr["Province"].ToString()) && dr["Province"].ToString() != "")
            {
                this.rblUpdateArea.SelectedValue = "1";
                ddlUpdateProvince.Visible = true;
                ddlUpdateCity.Visible = false;
                ddlUpdateArea.Visible = false;

                GetAllProvince(ddlUpdateProvince);

                foreach (ListItem li in ddlUpdateProvince.Items)
                {
                    if (li.Value == dr["Province"].ToString())
                    {
                        li.Selected = true;
                        break;
                    }
                }
            }

            // The dates are written as text in the current culture's format, and BtnUpdate_Click
            // parses them back with Convert.ToDateTime.
            this.UtxtBeginDate.Text = dr["BeginTime"].ToString();
            this.UtxtEndDate.Text = dr["EndTime"].ToString();
            this.UtxtLinkUrl.Text = dr["LinkUrl"].ToString();
            this.UtxtLinkTip.Text = dr["LinkTip"].ToString();
            // The hidden field keeps the stored image path so an edit without a new upload still
            // passes UpdateCheckData.
            this.ImgUrlUpdate.Value = dr["ImgPath"].ToString();
            this.PrevImg.ImageUrl = dr["ImgPath"].ToString();
            this.UtxtIntro.Text = dr["AdIntro"].ToString();
            // A stored 1 checks the box and any other number clears it; a non-numeric value
            // throws.
            this.UcbEnable.Checked = Convert.ToInt32(dr["Enabled"].ToString()) == 1 ? true : false;
        }
    }

    /// <summary>
    /// 添加广告 - 选择省份或市额时
    /// </summary>
    protected void ddlAddProvince_OnSelectedIndexChanged(object sender, EventArgs e)
    {
        GetCityByProvince(ddlAddProvince, ddlAddCity, ddlAddArea);
    }

    /// <summary>
    /// Works only on the edit lists; the add lists use ddlAddCity_OnSelectedIndexChanged, which
    /// repeats the same steps.
    /// </summary>
    private void GetAreaByCity()
    {
        // The city placeholder is selected, so the area list is reduced to its own placeholder.
        if (ddlUpdateCity.SelectedIndex == 0)
        {
            ddlUpdateArea.Items.Clear();
            ddlUpdateArea.Items.Add(new ListItem("请选择地区...", ""));
        }
        else
        {
            ddlUpdateArea.DataSource = AD_Shop_City.GetAllAreaByCity(ddlUpdateCity.SelectedValue);
            ddlUpdateArea.DataTextField = "Area";
            ddlUpdateArea.DataValueField = "Area";
            ddlUpdateArea.DataBind();
            // 去掉区县绑定的空行(添加)
            if (ddlUpdateArea.Items.Count > 0)
            {
                // Walks backwards so RemoveAt does not shift items that are still to be checked.
                // For example, areas A, empty, B become A, B, and the placeholder inserted below
                // gives placeholder, A, B.
                for (int i = (ddlUpdateArea.Items.Count - 1); i >= 0; i--)
                {
                    if (ddlUpdateArea.Items[i].Value == "" && ddlUpdateArea.Items[i].Text != "请选择地区...")
                    {
                        ddlUpdateArea.Items.RemoveAt(i);
                    }
                }
            }

            ddlUpdateArea.Items.Insert(0, new ListItem("请选择地区...", ""));
        }
    }

    /// <summary>
    /// 更新广告 - 选择省份或市额时
    /// </summary>
    protected void ddlUpdateProvince_OnSelectedIndexChanged(object sender, EventArgs e)
    {
        GetCityByProvince(ddlUpdateProvince, ddlUpdateCity, ddlUpdateArea);
    }

    /// <summary>
    /// 更新广告 - 选择市形成地区的变化
    /// </summary>
    protected void ddlUpdateCity_OnSelectedIndexChanged(object sender, EventArgs e)
    {
        GetAreaByCity();
    }

    /// <summary>
    /// 选择省份得到城市
    /// </summary>
    /// <param name="tempP">省份控件</param>
    /// <param name="tempC">市控件</param>
    /// <param name="tempA">区控件</param>
    private void GetCityByProvince(DropDownList tempP, DropDownList tempC, DropDownList tempA)
    {
        // Shared by the add and edit forms; in both branches the area list is reset because any
        // earlier area belongs to the old city.
        if (tempP.SelectedIndex == 0)
        {
            tempC.Items.Clear();
            tempC.Items.Add(new ListItem("请选择城市...", ""));

            tempA.Items.Clear();
            tempA.Items.Add(new ListItem("请选择地区...", ""));
        }
        else
        {
            tempC.DataSource = AD_Shop_City.GetCityByProvince(tempP.SelectedValue);
            tempC.DataTextField = "City";
            tempC.DataValueField = "City";
            tempC.DataBind();
            // 去掉市绑定的空行(添加)
            if (tempC.Items.Count > 0)
            {
                // Same backward removal of blank city values as in GetAreaByCity, done before the
                // placeholder is inserted at index 0.
                for (int i = (tempC.Items.Count - 1); i >= 0; i--)
                {
                    if (tempC.Items[i].Value == "" && tempC.Items[i].Text != "请选择城市...")
                    {
                        tempC.Items.RemoveAt(i);
                    }
                }
            }
            tempC.Items.Insert(0, new ListItem("请选择城市...", ""));

            tempA.Items.Clear();
            tempA.Items.Add(new ListItem("请选择地区...", ""));
        }
    }

    /// <summary>
    /// 添加时绑定市
    /// </summary>
    protected void ddlAddCity_OnSelectedIndexChanged(object sender, EventArgs e)
    {
        // Add-form copy of GetAreaByCity, working on ddlAddCity and ddlAddArea.
        if (ddlAddCity.SelectedIndex == 0)
        {
            ddlAddArea.Items.Clear();
            ddlAddArea.Items.Add(new ListItem("请选择地区...", ""));
        }
        else
        {
            ddlAddArea.DataSource = AD_Shop_City.GetAllAreaByCity(ddlAddCity.SelectedValue);
            ddlAddArea.DataTextField = "Area";
            ddlAddArea.DataValueField = "Area";
            ddlAddArea.DataBind();
            // 去掉区县绑定的空行(添加)
            if (ddlAddArea.Items.Count > 0)
            {
                for (int i = (ddlAddArea.Items.Count - 1); i >= 0; i--)
                {
                    if (ddlAddArea.Items[i].Value == "" && ddlAddArea.Items[i].Text != "请选择地区...")
                    {
                        ddlAddArea.Items.RemoveAt(i);
                    }
                }
            }
            ddlAddArea.Items.Insert(0, new ListItem("请选择地区...", ""));
        }
    }


    #region 操作

    /// <summary>
    /// 默认值
    /// </summary>
    private void DefaultValue()
    {
        // City and area start hidden, which matches radio value 1.
        ddlAddCity.Visible = false;
        ddlAddArea.Visible = false;

        // The end date defaults to one month after today, both written in the current culture's
        // short date format.
        this.txtBeginTime.Value = DateTime.Now.ToShortDateString();
        this.TxtEndTime.Text = DateTime.Now.AddMonths(1).ToShortDateString(); //结束时间默认为一个月

        txtLinkUrl.Text = "#";
        txtLinkTip.Text = "示例商家";
        cbEnable.Checked = true;
    }

    /// <summary>
    /// 添加 - 按选择显示
    /// </summary>
    protected void rblAddArea_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Only toggles visibility. Hidden lists keep their selection; the save stores only the
        // levels chosen.
        RadioButtonList rbl = (RadioButtonList)(sender);
        string tt = rbl.SelectedValue;
        switch (tt)
        {
            case "1":
                {
                    ddlAddProvince.Visible = true;
                    ddlAddCity.Visible = false;
                    ddlAddArea.Visible = false;
                    break;
                }
            case "2":
                {
                    ddlAddProvince.Visible = true;
                    ddlAddCity.Visible = true;
                    ddlAddArea.Visible = false;
                    break;
                }
            case "3":
                {
                    ddlAddProvince.Visible = true;
                    ddlAddCity.Visible = true;
                    ddlAddArea.Visible = true;

                    break;
                }
        }
    }

    /// <summary>
    /// 修改 - 按选择显示
    /// </summary>
    protected void rblUpdateArea_SelectedIndexChanged(object sender, EventArgs e)
    {
        RadioButtonList rbl = (RadioButtonList)(sender);
        string tt = rbl.SelectedValue;
        // Any value other than 1, 2 or 3 leaves the visibility as it was.
        switch (tt)
        {
            case "1":
                {

                    ddlUpdateProvince.Visible = true;
                    ddlUpdateCity.Visible = false;
                    ddlUpdateArea.Visible = false;
                    break;
                }
            case "2":
                {

                    ddlUpdateProvince.Visible = true;
                    ddlUpdateCity.Visible = true;
                    ddlUpdateArea.Visible = false;
                    break;
                }
            case "3":
                {

                    ddlUpdateProvince.Visible = true;
                    ddlUpdateCity.Visible = true;
                    ddlUpdateArea.Visible = true;
                    break;
                }
        }
    }

    #region 添加


    /// <summary>
    /// 添加 - 新增广告
    /// </summary>
    protected void ButAdd_Click(object sender, EventArgs e)
    {
        // The custom checks run before Page.IsValid, so their alert is shown instead of the
        // validator messages when both fail.
        switch (rblAddArea.SelectedValue)
        {
            case "1":
                if (ddlAddProvince.SelectedIndex == 0)
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>alert('请选择省份！');</script>");
                    return;
                }
                break;
            case "2":
                if (ddlAddProvince.SelectedIndex == 0)
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>alert('请选择省份！');</script>");
                    return;
                }
                if (ddlAddCity.SelectedIndex == 0)
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>alert('请选择城市！');</script>");
                    return;
                }
                break;
            case "3":
                if (ddlAddProvince.SelectedIndex == 0)
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>alert('请选择省份！');</script>");
                    return;
                }
                if (ddlAddCity.SelectedIndex == 0)
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>alert('请选择城市！');</script>");
                    return;
                }
                // An area is required only when the list has entries besides the placeholder, so a
                // city with no areas saves with an empty area.
                if (ddlAddArea.Items.Count > 1 && ddlAddArea.SelectedIndex == 0)//有这个区县的时候
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>alert('请选择地区！');</script>");
                    return;
                }
                break;
        }

        if (!Page.IsValid)
        {
            return;
        }

        CM_AD_Manage adMange = new CM_AD_Manage();
        // City is blanked at level 1 and area is sent only at level 3, so hidden lists never reach
        // storage. Convert.ToDateTime throws if either date text does not parse.
        if (adMange.AddAdvertisment(txtAdName.Text.Trim(), ddlLocation.SelectedValue, ddlAddProvince.SelectedValue, rblAddArea.SelectedValue == "1" ? "" : ddlAddCity.SelectedValue, rblAddArea.SelectedValue == "3" ? ddlAddArea.SelectedValue : "", -1, Convert.ToDateTime(this.txtBeginTime.Value), Convert.ToDateTime(TxtEndTime.Text), txtLinkUrl.Text.Trim(), txtLinkTip.Text.Trim(), ImgUrlAdd.Value, txtIntroduce.Text, (cbEnable.Checked ? 1 : 0)))
        {
            // On success the user chooses between reloading an empty add form and going to the
            // advertisement list.
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>if(confirm('是否继续添加？')){location.href='CM_Ad_Update.aspx?act=add&MenuID=7&MenuName=服务&FileName=添加广告'}else{location.href='CM_Ad_Manage.aspx?MenuID=7&MenuName=服务&FileName=添加广告'}</script>");
        }
        else
        {
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>alert('新增失败！');</script>");
        }
    }

    #endregion

    #region 更新

    /// <summary>
    /// 更新广告
    /// </summary>
    protected void BtnUpdate_Click(object sender, EventArgs e)
    {
        // Same level checks as the add form, except that level 3 checks only the province and the
        // city.
        switch (rblUpdateArea.SelectedValue)
        {
            case "1":
                if (ddlUpdateProvince.SelectedIndex == 0)
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>alert('请选择省份！');</script>");
                    return;
                }
                break;
            case "2":
                if (ddlUpdateProvince.SelectedIndex == 0)
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>alert('请选择省份！');</script>");
                    return;
                }
                if (ddlUpdateCity.SelectedIndex == 0)
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>alert('请选择城市！');</script>");
                    return;
                }
                break;
            case "3":
                if (ddlUpdateProvince.SelectedIndex == 0)
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>alert('请选择省份！');</script>");
                    return;
                }
                if (ddlUpdateCity.SelectedIndex == 0)
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>alert('请选择城市！');</script>");
                    return;
                }
                break;
        }

        // Because of the short-circuit, UpdateCheckData runs and registers its alert only after
        // the page validators pass.
        if (!Page.IsValid || !UpdateCheckData())
        {
            return;
        }

        CM_AD_Manage adMange = new CM_AD_Manage();
        // The ID is passed on as the raw adid query text, while Page_Load parsed it with
        // int.Parse.
        if (adMange.UpdateAdvertisment(Request.QueryString["adid"], UtxtAdName.Text.Trim(), UddlLocation.SelectedValue, ddlUpdateProvince.SelectedValue, rblUpdateArea.SelectedValue == "1" ? "" : ddlUpdateCity.SelectedValue, rblUpdateArea.SelectedValue == "3" ? ddlUpdateArea.SelectedValue : "", -1, Convert.ToDateTime(UtxtBeginDate.Text), Convert.ToDateTime(UtxtEndDate.Text), UtxtLinkUrl.Text.Trim(), UtxtLinkTip.Text.Trim(), ImgUrlUpdate.Value, UtxtIntro.Text, (UcbEnable.Checked ? 1 : 0)))
        {
            // The ID is URL-encoded before it is placed in the redirect URL inside the script.
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>if(confirm('是否继续修改？')){location.href='CM_Ad_Update.aspx?act=update&adid=" + HttpUtility.UrlEncode(Request.QueryString["adid"]) + "&MenuID=7&MenuName=服务&FileName=添加广告'}else{location.href='CM_Ad_Manage.aspx?MenuID=7&MenuName=服务&FileName=广告管理'}</script>");

        }
        else
        {
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>alert('修改失败！');</script>");
        }
    }

    /// <summary>
    /// 更新广告检查是否有问题
    /// </summary>
    private bool UpdateCheckData()
    {
        // A start date equal to the end date is accepted; only a start date after the end date is
        // rejected. Unparseable dates throw here.
        if (Convert.ToDateTime(UtxtBeginDate.Text) > Convert.ToDateTime(UtxtEndDate.Text))
        {
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>alert('开始时间不能大于结束时间！');</script>");
            return false;
        }
        // An empty image path fails, whether no image was ever loaded or the hidden field was
        // cleared.
        if (string.IsNullOrEmpty(ImgUrlUpdate.Value))
        {
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>alert('图片还没有上传！');</script>");
            return false;
        }
        return true;
    }
    #endregion

    #endregion

    private MelneNex.Web.Shop_City _AD_Shop_City = null;

    /// <summary>
    /// Returns the field when it is set; otherwise each access builds a new Shop_City, so
    /// GetCityByProvince and GetAreaByCity may each use a different instance.
    /// </summary>
    private MelneNex.Web.Shop_City AD_Shop_City
    {
        get
        {
            if (_AD_Shop_City != null)
            {
                return _AD_Shop_City;
            }
            return new MelneNex.Web.Shop_City();
        }
    }

}
