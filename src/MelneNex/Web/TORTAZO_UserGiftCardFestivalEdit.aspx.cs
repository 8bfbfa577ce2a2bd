/*
 * Edits or creates a gift-card festival record with a name, a type and optional start and end days
 * given as month and day. Page_Load attaches date pickers and, when an id is in the query string,
 * loads that record. Add_Click validates the form, builds the model and then adds or updates it
 * through Blls.bllFestival, keyed by the hidden field h_id. Saving and returning both go back to
 * the festival list, anchored at this record.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MelneNex.Data;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;
using MelneNex.Common;
using MelneNex.Web.Admin;

namespace MelneNex.Web
{
    public class Admin_TORTAZO_UserGiftCardFestivalEdit : MelneNex.Web.Admin.Admin
    {
        protected HiddenField h_id;
        protected DropDownList ddl_FestivalType;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected TextBox txtFestivalName;
        protected RequiredFieldValidator rfv1;
        protected TextBox txtBeginTime;
        protected TextBox txtEndTime;
        protected Button Add;
        protected Button ButtonReturn;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!admin.CheckAdminPower(39))
            {
                WriteLog("Modidy", Language.GetAdminMsg("Log/Access", "0"), "TORTAZO_UserGiftCardFestivalEdit");
                WriteRightErrMsg();
            }
            if (!Page.IsPostBack)
            {
                txtBeginTime.Attributes.Add("onClick", "SelectDate(" + txtBeginTime.UniqueID + ",'MM-dd');");
                txtEndTime.Attributes.Add("onClick", "SelectDate(" + txtEndTime.UniqueID + ",'MM-dd');");
                string id = Fetch.Get("id");
                if (id != "")
                {
                    ShowInfo(id);
                }
            }

        }


        private void ShowInfo(string id)
        {
            UserGiftCardFestivalModel model = Blls.bllFestival.GetModel(id);
            // The hidden field holds the festival name, not the id. Add_Click later uses it as the
            // update key, and the return links use it as the anchor.
            h_id.Value = txtFestivalName.Text = model.FestivalName;
            StaticFunApp.ddlSelect(ddl_FestivalType, model.FestivalType.ToString());
        }

        protected void ButtonReturn_Click(object sender, EventArgs e)
        {
            // Anchors the list at the entry named in h_id; the anchor is empty for a new record.
            Response.Redirect("TORTAZO_UserGiftCardFestivalSet.aspx?MenuName=卡类管理&FileName=礼品卡节日管理#pos_" + h_id.Value);
        }

        protected void Add_Click(object sender, EventArgs e)
        {
            try
            {
                string tipScript = "";
                // Messages accumulate so that all missing fields are shown in one box. Each
                // message ends with a backslash-n sequence rather than a newline character.
                if (txtFestivalName.Text.Trim() == "") { tipScript += "请填写节日名称！\\n"; }
                // Start and end days are required only for festival type "1".
                if (StaticFunApp.GetSelectValue(ddl_FestivalType) == "1")
                {
                    if (txtBeginTime.Text.Trim() == "") tipScript += "请选择节日开始时间！\\n";
                    if (txtEndTime.Text.Trim() == "") tipScript += "请选择节日结束时间！\\n";
                }
                if (tipScript != "")
                {
                    MessageBox.Show(this, tipScript);
                    return;
                }

                UserGiftCardFestivalModel model = new UserGiftCardFestivalModel();
                model.FestivalName = txtFestivalName.Text.Trim();
                if (txtBeginTime.Text.Trim() != "")
                    model.FestivalBegin = Convert.ToDateTime(DateTime.Now.Year + "-" + txtBeginTime.Text);
                if (txtEndTime.Text.Trim() != "")
                    model.FestivalEnd = Convert.ToDateTime(DateTime.Now.Year + "-" + txtEndTime.Text);
                model.FestivalType = StaticFun.ToInt32(StaticFunApp.GetSelectValue(ddl_FestivalType));
                // An empty h_id means no record was loaded, so a new record is added.
                if (h_id.Value == "")
                {
                    Blls.bllFestival.Add(model);
                }
                else
                {
                    Blls.bllFestival.Update(model, h_id.Value);
                }

                WriteSuccessMsg("", "保存成功！", "TORTAZO_UserGiftCardFestivalSet.aspx?MenuName=卡类管理&FileName=礼品卡节日管理#pos_" + model.FestivalName);
            }
            catch (Exception)
            {
                MessageBox.Show(this, "保存出错！");
            }
        }
    }
}
