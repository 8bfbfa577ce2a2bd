/*
 * Administrator page for hot search keywords, all stored through one lazily created Shop_HotKey.
 * BindList fills the grid, and its DataBound handler writes every row into a JavaScript array
 * literal. The add button builds the search link from the chosen type and the URL-encoded keyword.
 * The edit command loads a row into the same form and swaps the add button for the update button.
 * Update keeps the link up to its last "=" and appends the new encoded keyword.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web;
using MelneNex.Data;
using MelneNex.Common;
using System.Text;

public partial class SeltaRa_Admin_HotKey : MelneNex.Web.Admin.Admin
{
    private Shop_HotKey _shk = null;
    /// <summary>
    /// Creates Shop_HotKey on first access and reuses it for the rest of the request.
    /// </summary>
    protected Shop_HotKey m_shk
    {
        get
        {
            if (_shk == null)
            {
                _shk = new Shop_HotKey(conn);
                return _shk;
            }
            else
            {
                return _shk;
            }
        }
    }
    protected string wherestr = "";
    protected string linkhead = "";
    protected bool tag = true;
    public string m_arrID = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            BindList();

        }
    }
  /// <summary>
  /// 绑定热点搜索关键词表
  /// </summary>
    protected void BindList()
    {
        QueryString();
        GridView1.DataSource = m_shk.GetAllHotKeys();
        GridView1.DataBind();
    }
    /// <summary>
    /// Turns a leading "and" into "Where": for example "and x=1" becomes "andand x=1", then "Where
    /// x=1". An empty value is left as it is.
    /// </summary>
    protected void QueryString()
    {
        if (wherestr != "")
        {
            wherestr = "and" + wherestr;
            wherestr = wherestr.Replace("andand", "Where");
        }
    }
    /// <summary>
    /// 绑定数据时执行事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void GridView1_DataBound(object sender, EventArgs e)
    {
        if (GridView1.Rows.Count > 0)
        {
            StringBuilder sb = new StringBuilder();
            foreach (GridViewRow dr in GridView1.Rows)
            {
                // The first control in cell 2 is cast directly to HyperLink; its URL and text go
                // into the script entry.
                HyperLink M_Hlink = (HyperLink)dr.Cells[2].Controls[0];//绑定的超链接
                string url = "";
                string text = "";
                if (M_Hlink != null)
                {
                    url = M_Hlink.NavigateUrl;//超链接URL
                    text = M_Hlink.Text;//超链接Text内容
                }
                // Each row adds an entry like HotKeyArray[5]=["text","cell 3 text","url"], indexed
                // by the cell 1 text.
                sb.Append("HotKeyArray[" + dr.Cells[1].Text + "]=[\"" + text + "\",\"" + dr.Cells[3].Text + "\",\"" + url + "\"];");

            }

            // The literal is written only when the grid has rows; otherwise it keeps its previous
            // text.
            JavascriptLiteral.Text = sb.ToString();
        }
    }

    //添加
    protected void AddNewHotKey_Click(object sender, EventArgs e)
    {
        string strKey_Name = hot_key_name.Text;//热点搜索关键词名称
        // Convert.ToInt32 throws on text that is not a number.
        int intKey_Hit = Convert.ToInt32(hot_key_hits.Text);//热点搜索关键词点击量
        string strKey_url = hot_key_url.Text;//热点关键词搜索对应的搜索链接
        // The typed URL is replaced: type "Product" and name "a b" give
        // "/Shop/Search/Product.aspx?title=a+b".
        strKey_url = "/Shop/Search/" + hot_key_type.SelectedValue + ".aspx?title=" + Server.UrlEncode(strKey_Name);
        if (m_shk.AddHotKey(strKey_Name, strKey_url, intKey_Hit))
        {
            this.WriteSuccessMsg("", Language.GetAdminMsg("Common/AddSuccess"), "Admin_HotKey.aspx");
        }

    }

    //批量删除
    protected void DelConditions_Click(object sender, EventArgs e)
    {
        this.WriteErrMsg("", Language.Get("Common/Fail", "0"), "");
    }
    //删除
    protected void DelButton_Click(object sender, EventArgs e)
    {
        this.WriteErrMsg("", Language.Get("Common/Fail", "0"), "");
    }
    //编辑
    protected void btn_update_Command(object sender, CommandEventArgs e)
    {
        btn_updateHotKey.Visible = true;
        AddNewHotKey.Visible = false;
        int hotkeyID = int.Parse(e.CommandArgument.ToString());
        // The hidden field keeps the id for the update postback.
        hotkey_id.Value = hotkeyID.ToString();
        DataTable dt = m_shk.getHotKeyByID(hotkeyID);
        if (dt.Rows.Count > 0)
        {
            hot_key_name.Text = dt.Rows[0]["KeyName"].ToString();
            hot_key_hits.Text = dt.Rows[0]["hits"].ToString();
            hot_key_url.Text = dt.Rows[0]["search_url"].ToString();

        }
    }
    //更新修改操作到数据库
    protected void btn_updateHotKey_Click(object sender, EventArgs e)
    {
        string strKey_Name = hot_key_name.Text;//热点搜索关键词名称
        int intKey_Hit = Convert.ToInt32(hot_key_hits.Text);//热点搜索关键词点击量
        string strKey_url = hot_key_url.Text;//热点关键词搜索对应的搜索链接
        int lastindex = strKey_url.LastIndexOf("=");
        int intHot_ID = int.Parse(hotkey_id.Value);
        // "…?title=old" becomes "…?title=new". With no "=", lastindex is -1 and the link becomes
        // just the encoded name.
        strKey_url = strKey_url.Substring(0, lastindex + 1) + Server.UrlEncode(strKey_Name);
        if (m_shk.UpdateHotKey(intHot_ID, strKey_Name, intKey_Hit, strKey_url))
        {
            this.WriteSuccessMsg("", Language.GetAdminMsg("Common/EditSuccess"), "Admin_HotKey.aspx");
        }
    }


    protected void Link_Command(object sender, CommandEventArgs e)
    {
        // On failure a message is shown; on success the grid is rebound to drop the row.
        if (!m_shk.DeleteHotKey(int.Parse(e.CommandArgument.ToString())))
        {
            this.WriteSuccessMsg("", Language.Get("Admin/Common/DeleteFail"), "");
        }
        else
        {
            BindList();
        }

    }
    protected void GridView1_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {

    }
}
