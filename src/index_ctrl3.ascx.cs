/*
 * Loads shop info for one class through CM_ProductsBll, using selectcount and selectindex, and
 * pads it through PlusTable with its extra true argument. It binds the result on the first load to
 * one of two repeaters chosen by isGetB. GetDisplay and GetClassName turn a row id into markup
 * fragments.
 */
using MelneNex.Common;
using MelneNex.Web.DataHelper;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data;

public partial class UserControls_index_ctrl3 : System.Web.UI.UserControl
{
    public bool isGetB { get; set; }
    public int classid { get; set; }        //分类id
    public int selectcount { get; set; } //查询数量
    public int selectindex { get; set; } //查询开端
    public int datacount { get; set; } //查询后追加空数量（适用于样式里的格子数量判断）
    public int floor { get; set; }
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            DataTable dt = CM_ProductsBll.instance.GetShopInfoByClassID(classid, selectcount, selectindex);
            dt = StaticFun.PlusTable(dt, datacount, true);

            // True binds Repeater_F_b; false binds Repeater_F_cb. The other repeater is left
            // unbound.
            if (isGetB)
            {
                Repeater_F_b.DataSource = dt;
                Repeater_F_b.DataBind();
            }
            else
            {
                Repeater_F_cb.DataSource = dt;
                Repeater_F_cb.DataBind();
            }

        }
    }

    protected string GetDisplay(Object rowid)
    {
        // A row id that StaticFun.IsNull turns into "0" keeps the element visible; any other value
        // hides it with display:none.
        return StaticFun.IsNull(rowid) == "0" ? "" : " style=\"display:none;\"";
    }

    protected string GetClassName(Object rowid)
    {
        // The "0" row id also gets the extra "on" class; every other row gets only "pointer".
        return StaticFun.IsNull(rowid) == "0" ? "on pointer" : "pointer";
    }
}
