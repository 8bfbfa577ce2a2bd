/*
 * Edits one gift card face value record, or creates a new one. On first load it fills the festival
 * list and, for a positive "id" query value, loads the record into the form. The hidden field h_id
 * keeps the record ID across postbacks. Saving checks the inputs, adds or updates depending on
 * whether h_id is empty, and returns to the list page anchored at the record.
 */
using System;
using System.Web;
using System.Data.OleDb;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Data;
using MelneNex.Data.Model;
using MelneNex.Web.Admin;

public partial class Admin_TORTAZO_UserGiftCardFaceValueEdit : MelneNex.Web.Admin.Admin
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Permission 39 is required; otherwise an access entry is logged and the rights error
        // message is written.
        if (!admin.CheckAdminPower(39))
        {
            WriteLog("Modidy", Language.GetAdminMsg("Log/Access", "0"), "TORTAZO_UserGiftCardFaceValueEdit");
            WriteRightErrMsg();
        }
        if (!this.Page.IsPostBack)
        {
            StaticFunApp.bindTableToDropDownList(this.ddl_FestivalName, MelneNex.Data.Bll.Blls.bllFestival.GetDropDownListData(""), true, false);

            long id = Fetch.GetID("id");
            if (id > 0)
                ShowInfo(id);

        }
    }

    private void ShowInfo(long id)
    {
        UserGiftCardFaceValueModel model = MelneNex.Data.Bll.Blls.bllGiftFaceValue.GetModel(id);
        if (model != null)
        {
            // The ID kept here decides on save whether this is an update or a new record.
            this.h_id.Value = model.id.ToString();
            this.txtDiscountRate.Text = model.DiscountRate.ToString();
            this.txtFaceValue.Text = model.FaceValue.ToString2();
            StaticFunApp.ddlSelect(this.ddl_FestivalName, model.FestivalName);
        }
    }

    protected void ButtonReturn_Click(object sender, EventArgs e)
    {
        // The "#pos_" anchor scrolls the list page to the edited record.
        Response.Redirect("TORTAZO_UserGiftCardFaceValueSet.aspx?MenuID=5&MenuName=网站&FileName=礼品卡面值管理#pos_" + this.h_id.Value);
    }


    protected void Add_Click(object sender, EventArgs e)
    {
        string msg = "";
        if (StaticFunApp.GetSelectValue(this.ddl_FestivalName) == "")
            msg += "请选择节日！\\n";
        if (this.txtFaceValue.Text.Trim() == "")
            msg += "请填写面值！\\n";
        // All failed checks are gathered into one message. The rate must be 0 to 100 inclusive, so
        // 120 or -5 is rejected.
        if (this.txtDiscountRate.Text.Trim() == "")
            msg += "请填写奖励比率！\\n";
        else if (this.txtDiscountRate.Text.ToInt32() < 0 || this.txtDiscountRate.Text.ToInt32() > 100)
        {
            msg += "请填写正确的奖励比率,0-100之间！\\n";
        }
        if (msg != "")
        {
            MessageBox.Show(this, msg);
            return;
        }

        UserGiftCardFaceValueModel model = new UserGiftCardFaceValueModel();
        model.DiscountRate = this.txtDiscountRate.Text.Trim().ToInt32();
        model.FaceValue = this.txtFaceValue.Text.Trim().ToDecimal2();
        model.FestivalName = StaticFunApp.GetSelectValue(this.ddl_FestivalName);

        // An empty h_id means the record was never loaded, so it is added; otherwise the stored ID
        // is parsed and the record is updated.
        if (this.h_id.Value == "")
        {
            MelneNex.Data.Bll.Blls.bllGiftFaceValue.Add(model);
        }
        else
        {
            model.id = long.Parse(this.h_id.Value);
            MelneNex.Data.Bll.Blls.bllGiftFaceValue.Update(model);
        }

        MessageBox.ShowAndRedirect(this, "保存成功！", "TORTAZO_UserGiftCardFaceValueSet.aspx?MenuID=5&MenuName=网站&FileName=礼品卡面值管理#pos_" + model.id);
    }
}
