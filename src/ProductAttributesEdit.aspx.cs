/*
 * One edit page for product attributes and attribute types, driven by the "Model" query value:
 * _Add, _Edit, _AddType or _EditType. InitialPage hides table rows and preloads fields for that
 * mode. Button_OK_Click switches on the same value to save. A repeater lists every HLShop_spec row
 * with a checkbox named "boxs". While it binds, Checkboxz pre-checks the specs already linked to
 * the type. Saving a type adds links for checked specs; when editing a type, unchecked specs are
 * unlinked.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web;
using MelneNex.Data;
using MelneNex.Common;
using Wuqi.Webdiyer;

public partial class SeltaRa_Admin_ProductAttributesEdit : MelneNex.Web.Admin.Admin
{ 
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Must run before BindSpec, because Checkboxz reads TextBox_Type.Text, which
            // InitialPage fills in _EditType mode.
            InitialPage();
            BindSpec();
        }
    }
      protected void BindSpec()
      {
          // Every spec row is shown with a checkbox whose value is the spec id read back on save.
          Repeater1.DataSource =conn.GetDataTable("select * from HLShop_spec");
          Repeater1.DataBind();
      }
    protected void InitialPage()
    {
        Shop_ProductAttributes shp = new Shop_ProductAttributes();
        // The Model value must be present, since ToString is called on it directly.
        string Model = Request.QueryString["Model"].ToString(); 
        switch (Model)
        {
            case "_Add":
                TextBox_Type.Visible = false;
                tr5.Visible = false;
                DropDownList_Type.DataSource = shp.GetAllAttributesType();
                DropDownList_Type.DataBind();
                DropDownList_Type.Items.Insert(0, new ListItem("－请选择－", ""));
                // Preselects the type named by the TypeName query value; that value must match a
                // list item, or FindByValue returns null.
                DropDownList_Type.Items.FindByValue(Request.QueryString["TypeName"].ToString()).Selected = true;
                break;
            case "_AddType":
                // Type-only modes hide attribute rows tr1 to tr4 and make the type name editable.
                TextBox_Type.ReadOnly = false;
                DropDownList_Type.Visible = false;
                tr1.Visible = false;
                tr2.Visible = false;
                tr3.Visible = false;
                tr4.Visible = false;
                TextBox_Type.BackColor = System.Drawing.Color.Empty;
                break;
            case "_EditType":
                TextBox_Type.ReadOnly = false;
                DropDownList_Type.Visible = false;
                tr1.Visible = false;
                tr2.Visible = false;
                tr3.Visible = false;
                tr4.Visible = false;
                TextBox_Type.BackColor = System.Drawing.Color.Empty;
                // The Type query value is the current type name; Button_OK_Click uses it again as
                // the old name when renaming.
                TextBox_Type.Text = Request.QueryString["Type"].ToString();
                break;
            case "_Edit":
                tr5.Visible = false;
                DropDownList_Type.Visible = false;
                int Id = Convert.ToInt32(Request.QueryString["Id"]);
                // Assumes the Id exists, since only row 0 is read.
                DataTable dt = shp.GetAttributesById(Id);
                TextBox_Type.Text = dt.Rows[0]["Attributes_Type"].ToString();
                TextBox_Name.Text = dt.Rows[0]["Attributes_Name"].ToString();
                TextBox_Value.Text = dt.Rows[0]["Attributes_Value"].ToString();
                // The stored Methods and Select values must be among the radio list items.
                RadioButtonList_Methods.Items.FindByValue(dt.Rows[0]["Attributes_Methods"].ToString()).Selected = true;
                RadioButtonList_Select.Items.FindByValue(dt.Rows[0]["Attributes_Select"].ToString()).Selected = true;
                // Methods "1" is the only choice that lets the value be typed, matching
                // RadioButtonList_Methods_SelectedIndexChanged.
                if (dt.Rows[0]["Attributes_Methods"].ToString() == "1")
                {
                    TextBox_Value.ReadOnly = false;
                    TextBox_Value.BackColor = System.Drawing.Color.White;
                }
                break;
        }
    }
    //选中商品规制对应的类型
      public bool Checkboxz(object sp_id)
      {
          // Returns true only in _EditType mode and only when a link row exists for this type name
          // and spec id; in every other mode all boxes start unchecked.
          if (Request.QueryString["Model"].ToString() == "_EditType")
          {
              Shop_ProductAttributes shp = new Shop_ProductAttributes();
              DataTable dt = shp.GetType_SpecByTypeName(TextBox_Type.Text, Convert.ToInt32(sp_id));
              if (dt!=null&&dt.Rows.Count!=0)
              {
                  return true;
              }
          }
          return false;
      }
    protected void Button_OK_Click(object sender, EventArgs e)
    {
        Shop_ProductAttributes shp = new Shop_ProductAttributes();
        string Model = Request.QueryString["Model"].ToString(); 
        switch (Model)
        {
            case "_Add":
                if (DropDownList_Type.SelectedValue == "")
                {
                    this.WriteErrMsg("", "商品类型名称不能为空！", "");
                }
                if (TextBox_Name.Text.Trim() == "")
                {
                    this.WriteErrMsg("", "商品属性名称不能为空！", "");
                }
                // Methods 0 and 2 keep no typed value, so any text left in the box is cleared
                // before saving.
                if (RadioButtonList_Methods.SelectedValue == "0" || RadioButtonList_Methods.SelectedValue == "2")
                {
                    TextBox_Value.Text = "";
                }
                if (shp.AddAttributes(DropDownList_Type.SelectedValue, TextBox_Name.Text.Trim(), TextBox_Value.Text.Trim(), RadioButtonList_Methods.SelectedValue, RadioButtonList_Select.SelectedValue))
                {
                    // Returns to the attribute list filtered by the chosen type.
                    this.WriteSuccessMsg("", "添加成功！", "Admin_ProductAttributesList.aspx?Type=" + DropDownList_Type.SelectedValue);
                }
                break;
            case "_Edit":
                int Id = Convert.ToInt32(Request.QueryString["Id"]);
                DropDownList_Type.Visible = false;
                if (TextBox_Name.Text.Trim() == "")
                {
                    this.WriteErrMsg("", "商品属性名称不能为空！", "");
                }
                if (RadioButtonList_Methods.SelectedValue == "0" || RadioButtonList_Methods.SelectedValue == "2")
                {
                    TextBox_Value.Text = "";
                }
                if (shp.UpdateAttributes(TextBox_Name.Text.Trim(), TextBox_Value.Text.Trim(), Id, RadioButtonList_Methods.SelectedValue, RadioButtonList_Select.SelectedValue))
                {
                    this.WriteSuccessMsg("", "编辑成功！", "Admin_ProductAttributesList.aspx?Type=" + TextBox_Type.Text.Trim());
                }
                break;
            case "_AddType":
                if (TextBox_Type.Text.Trim() == "")
                {
                    this.WriteErrMsg("", "商品类型名称不能为空！", "");
                }
                // Refuses a type name that already has attribute rows.
                if (shp.GetAttributesByType(TextBox_Type.Text.Trim()).Rows.Count > 0)
                {
                    this.WriteErrMsg("", "该商品类型名称已存在，不能重复！", "");
                }
                // A new type is stored as an attribute row carrying the type name, with Methods
                // and Select both "0".
                if (shp.AddAttributes(TextBox_Type.Text.Trim(), TextBox_Name.Text.Trim(), TextBox_Value.Text.Trim(), "0", "0"))
                {
                      // Links each checked spec to the new type name; unchecked specs get no link.
                      foreach (RepeaterItem ri in Repeater1.Items)
                      {
                         
                              HtmlInputCheckBox cb = (HtmlInputCheckBox)ri.FindControl("boxs");
                              if (cb.Checked)
                              {
                                  shp.GetAddtype_spec(TextBox_Type.Text.Trim(), Convert.ToInt32(cb.Value));
                              }
                      }
                    this.WriteSuccessMsg("", "添加成功！", "Admin_ProductAttributes.aspx");
                }
                break;
            case "_EditType":
                string Type = Request.QueryString["Type"].ToString();
                if (TextBox_Type.Text.Trim() == "")
                {
                    this.WriteErrMsg("", "商品类型名称不能为空！", "Admin_ProductAttributes.aspx");
                }
                // The duplicate check runs only when the name changes, so saving under the same
                // name is allowed.
                if (!Type.Equals(TextBox_Type.Text.Trim()))
                {
                    if (shp.GetAttributesByType(TextBox_Type.Text.Trim()).Rows.Count > 0)
                    {
                        this.WriteErrMsg("", "该商品类型名称已存在，不能重复！", "Admin_ProductAttributes.aspx");
                    }
                }
                // The spec links are synchronised only after the rename succeeds.
                if (shp.UpdateType(TextBox_Type.Text.Trim(), Type))
                {
                    foreach (RepeaterItem ri in Repeater1.Items)
                    {

                        HtmlInputCheckBox cb = (HtmlInputCheckBox)ri.FindControl("boxs");
                        if (cb.Checked)
                        {
                         // UpdateType has moved the links to the new name, so they are looked up under it.
                         DataTable dt= shp.GetType_SpecByTypeName(TextBox_Type.Text.Trim(), Convert.ToInt32(cb.Value));
                         // A link is added only when none exists, so re-saving does not create
                         // duplicates.
                         if (dt.Rows.Count == 0)
                         {
                             shp.GetAddtype_spec(TextBox_Type.Text.Trim(), Convert.ToInt32(cb.Value));
                         } 
                        }
                        else
                        {
                            // Unchecked specs are unlinked, so the stored links end up matching
                            // the checkboxes.
                            shp.Getdeletetype_spec(TextBox_Type.Text, Convert.ToInt32(cb.Value));
                        }

                        
                    }
                    this.WriteSuccessMsg("", "编辑成功！", "Admin_ProductAttributes.aspx");
                }
                break;
        }
    }
    protected void RadioButtonList_Methods_SelectedIndexChanged(object sender, EventArgs e)
    {
        // ReadOnly is reset first, so only choice "1" leaves the value editable; "0" and "2" lock
        // it and grey it out.
        TextBox_Value.ReadOnly = false;
        switch (RadioButtonList_Methods.SelectedValue)
        {
            case "0":
                TextBox_Value.ReadOnly = true;
                TextBox_Value.BackColor = System.Drawing.Color.LightGray;
                break;
            case "1":
                TextBox_Value.BackColor = System.Drawing.Color.White;
                break;
            case "2":
                TextBox_Value.ReadOnly = true;
                TextBox_Value.BackColor = System.Drawing.Color.LightGray;
                break;
        }
    }
}
