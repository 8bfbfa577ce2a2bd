/*
 * Serves an admin page to list, add, edit and delete navigation links in a grid. It goes through a
 * navigation business object that is created lazily on a connection owned by the page. Each
 * handler reads and checks its input, calls the business object, reports the outcome, and rebinds
 * the grid from the full link list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Data;
using MelneNex.Common;
using System.Web.Configuration;
using MelneNex.Web;

public partial class Admin_navegate_link : MelneNex.Web.Admin.Admin
{
    /// <summary>
    /// Created with each page instance and handed to the business object on first use.
    /// </summary>
    Conn conn = new Conn();


    protected MelneNex.Web.DataHelper.HL_NavegateBll m_navegate
    {
        // Builds the business object once per request and reuses it for every handler.
        get
        {
            if (_navegate == null)
            {
                _navegate = new MelneNex.Web.DataHelper.HL_NavegateBll(conn);
            }
            return _navegate;
        }
    }
    MelneNex.Web.DataHelper.HL_NavegateBll _navegate = null;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.IsPostBack)
        {
            bind();
        }

    }
    //绑定数据
    protected void bind()
    {

        DataTable Links = m_navegate.GetLinksAll();

        // DataKeyNames is set before binding so that DataKeys[rowIndex] gives each row's id to the
        // update and delete handlers.
        gv_navegate.DataKeyNames = new string[] { "id" };
        gv_navegate.DataSource = Links;
        gv_navegate.DataBind();

    }
    //设置Gridview显示为不可编辑状态
    protected void gv_navegate_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
    {
        // An EditIndex of -1 leaves edit mode, and the rebind redraws the rows in the new mode.
        gv_navegate.EditIndex = -1;
        bind();
    }
    //设置Gridview显示为编辑状态
    protected void gv_navegate_RowEditing(object sender, GridViewEditEventArgs e)
    {
        gv_navegate.EditIndex = e.NewEditIndex;
        bind();
    }
    //更新链接
    protected void gv_navegate_RowUpdating(object sender, GridViewUpdateEventArgs e)
    {
        try
        {
            // A missing text box or a non-numeric order number throws here. The catch below then
            // shows the input message and cancels the update.
            long id = Convert.ToInt64(gv_navegate.DataKeys[e.RowIndex].Value);

            string title = ((TextBox)gv_navegate.Rows[e.RowIndex].FindControl("txtTitle")).Text.ToString();
            string link = ((TextBox)gv_navegate.Rows[e.RowIndex].FindControl("txtLink")).Text.ToString();
            string position = ((TextBox)gv_navegate.Rows[e.RowIndex].FindControl("txtPosition")).Text;
            long order_number = Convert.ToInt64(((TextBox)gv_navegate.Rows[e.RowIndex].FindControl("txtOrderNumber")).Text);
            // Title and link must be non-empty and the order number positive, so an order of "0"
            // is rejected. The values are taken untrimmed here, unlike when adding.
            if (title == "" || link == "" || order_number <= 0)
            {
                MessageBox.Show(this, "请填写完整信息！");
                e.Cancel = true;
            }
            else
            {
                bool result = m_navegate.UpdateLink(id, title, position, link, order_number, "");
                if (result)
                {
                    Response.Write("修改成功");
                }
                else
                {
                    MessageBox.Show(this, "修改失败！");
                }
            }
        }
        catch (Exception)
        {
            MessageBox.Show(this, "请输入正确的内容！谢谢！");
            e.Cancel = true;
        }
        // The grid leaves edit mode and is reloaded whatever the outcome.
        gv_navegate.EditIndex = -1;
        bind();
    }

    protected void btn_addLink_Click(object sender, EventArgs e)
    {
        try
        {
            string title = TextBoxTitle.Text.Trim();
            string link = TextBoxLink.Text.Trim();
            string position = TextBoxPosition.Text.Trim();
            // Convert.ToInt64 throws on empty or non-numeric text, and the catch below reports it.
            long order_number = Convert.ToInt64(TextBoxOrderNumber.Text.Trim());
            if (title == "" || link == "" || order_number <= 0)
            {
                MessageBox.Show(this, "请填写完整信息！");
            }
            else
            {
                // The last argument is fixed description text that every added link receives.
                bool result = m_navegate.AddLink(title, position, link, order_number, "添加的导航");
                if (result)
                {
                    Response.Write("添加成功");
                }
                else
                {
                    MessageBox.Show(this, "添加失败！请查看是否有重复");
                }
            }
        }
        catch (Exception)
        {
            MessageBox.Show(this, "请输入正确的内容！谢谢！");
        }
        bind();
    }
    protected void gv_navegate_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        try
        {
            long id = Convert.ToInt64(gv_navegate.DataKeys[e.RowIndex].Value);
            // The grid is rebound only after a successful delete; on failure it keeps its current
            // rows.
            bool result = m_navegate.DeleteLink(id);
            if (result)
            {
                MessageBox.Show(this, "删除成功");
                gv_navegate.EditIndex = -1;
                bind();
            }
            else
            {
                MessageBox.Show(this, "删除失败！");
            }
        }
        catch (Exception)
        {
            MessageBox.Show(this, "删除出错！");
            e.Cancel = true;
        }



    }
}
