/*
 * Administers specials: it lists them, adds, edits and deletes them, and writes a static HTML copy
 * of one. Page_Load checks the Special power, reads the special directory from config and
 * SpecialID from the query, and runs CreateHtml whenever a CreateHtml parameter is present. On
 * first load it shows the list panel when tag is empty and the edit panel otherwise. The add and
 * update handlers check the directory and name before writing, and the grid handlers delete rows
 * and disable links by power.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.Admin;

public partial class SeltaRa_Admin_Special : Admin
{
    public int SpecialID;
    /// <summary>
    /// Filled from config on each load; CreateHtml uses it to build the URL of the page it saves.
    /// </summary>
    public string SiteSpecialDir = "";

    #region Fileds
    private FileIO _file = null;
    private SpecialBll _Special = null;
    private SkinBll _skin = null;
    #endregion

    #region Properties
    /// <summary>
    /// Each of the three properties here creates its object on first access and reuses it for the
    /// rest of the request.
    /// </summary>
    protected FileIO m_file
    {
        get
        {
            if (_file == null)
            {
                _file = new FileIO();
                return _file;
            }
            else
            {
                return _file;
            }
        }
    }

    protected SpecialBll m_Special
    {
        get
        {
            if (_Special == null)
            {
                _Special = new SpecialBll(conn);
                return _Special;
            }
            else
            {
                return _Special;
            }
        }
    }

    protected SkinBll m_skin
    {
        get
        {
            if (_skin == null)
            {
                _skin = new SkinBll(conn);
                return _skin;
            }
            else
            {
                return _skin;
            }
        }
    }
    #endregion

    #region Event handles
    protected void Page_Load(object sender, EventArgs e)
    {
        //判断是否有管理权限
        if (!admin.CheckAdminPower((int)AdminPower.Special))
        {
            WriteLog("View", Language.GetAdminMsg("Log/Access", "0"), "Special");
            WriteRightErrMsg();
        }

        SiteSpecialDir = config["SiteSpecialDir"].ToString();

        SpecialID = Fetch.GetID("SpecialID");

        // Checked before the IsPostBack return, so the HTML build also runs on postbacks whenever
        // the parameter is present.
        if (Request["CreateHtml"] != null)
        {
            CreateHtml();
        }

        if (IsPostBack) return;

        // An empty tag shows the list; any tag value opens the edit or add form.
        if (Fetch.Get("tag") == string.Empty)
        {
            Panel_List.Visible = true;
            Panel_EditADD.Visible = false;

            BindList();
        }
        else
        {
            //Special/
            SpecialDir.Text = config["SiteSpecialDir"].ToString();

            //检查是否登录且是否有编辑权限
            if (admin.CheckAdminPower((int)AdminPower.Special))
            {
                // Skins are bound before BindSingleSpecial so the saved SkinID can be selected in
                // the list.
                BandSkinDownList();
                //判断是否修改
                if (SpecialID != 0)
                {
                    Panel_List.Visible = false;
                    Panel_EditADD.Visible = true;
                    ButUpdate.Visible = true;
                    Butadd.Visible = false;
                    BindSingleSpecial();
                }
                else
                {
                    //新建
                    if (Request["Amalgamate"] == null)
                    {
                        Panel_List.Visible = false;
                        Panel_EditADD.Visible = true;
                    }
                    else
                    {
                        // An Amalgamate parameter hides both panels; in every new-special case
                        // only the add button is shown.
                        Panel_List.Visible = false;
                        Panel_EditADD.Visible = false;
                    }

                    ButUpdate.Visible = false;
                    Butadd.Visible = true;
                }
            }
            else
                WriteRightErrMsg();
        }

    }

    protected void BindList()
    {
        GridView1.DataSource = m_Special.GetAllSpcilaid();
        GridView1.DataBind();
    }

    /// <summary>
    ///生成HTML 
    /// </summary>
    protected void CreateHtml()
    {
        //检查是否登录且是否有编辑权限
        if (!admin.CheckAdminPower((int)AdminPower.Special))
        {
            WriteRightErrMsg();
        }

        if (SpecialID == 0)
            WriteErrMsg("", Language.GetAdminMsg("Common/LostParam", "SpecialID"), "");

        DataTable dt = m_Special.GetSpecialByID(SpecialID);
        string SpecialDir = "";
        if (dt.Rows.Count > 0)
            SpecialDir = dt.Rows[0]["SpecialDir"].ToString();
        else
            WriteErrMsg("", Language.GetAdminMsg("Common/NotData"), "");

        string Suffix = ".html";
        if (FileSuffix.Text != "") Suffix = FileSuffix.Text;

        // Fetches the rendered special page over HTTP. For SpecialID 3 the URL ends in
        // /Specail.aspx?ID=3 under SiteSpecialDir, and the output file is the special's directory
        // name plus the suffix, such as news.html when FileSuffix is empty.
        string url = Fetch.webDomain + "/" + SiteSpecialDir + "/Specail.aspx?ID=" + SpecialID;
        string fileName = SpecialDir + Suffix;
        string ContentText = null;
        // The same UTF-8 encoding is used to read the page and to write the file.
        System.Text.Encoding encod = System.Text.Encoding.GetEncoding("utf-8");
        // The fetch and the write are caught separately, so each failure reports its own exception
        // message.
        try
        {
            ContentText = m_file.GetUrlHtml(url, encod);
        }
        catch (System.Exception ex)
        {
            WriteErrMsg("", Language.GetAdminMsg("CreateHtml/CreateFail", ex.Message.ToString()), "");
        }
        try
        {
            // GetTruePath maps the relative file name to a disk path before writing.
            m_file.CreateFile(Fetch.GetTruePath(fileName), ContentText, encod, true);
        }
        catch (System.Exception ex)
        {
            WriteErrMsg("", Language.GetAdminMsg("CreateHtml/CreateFail", ex.Message.ToString()), "");
        }
        WriteSuccessMsg("", Language.GetAdminMsg("CreateHtml/CreateSuccess", fileName), "Admin_Special.aspx");
    }

    private void BandSkinDownList()
    {
        SkinID.DataSource = m_skin.GetProSkinBySkinType("Special");
        SkinID.DataTextField = "SkinName";
        SkinID.DataValueField = "SkinID";
        SkinID.DataBind();
    }

    protected void BindSingleSpecial()
    {

        DataTable dt = m_Special.GetSpecialByID(SpecialID);
        if (dt.Rows.Count == 0)
        {
            WriteErrMsg("", Language.GetAdminMsg("Common/NotData"), "");
        }
        else
        {
            DataRow dr = dt.Rows[0];
            // Boolean columns come back as True or False text, so the value is lower-cased before
            // the string compare.
            if (dr["IsElite"].ToString().ToLower() == "true") CBIsElite.Checked = true;
            else CBIsElite.Checked = false;

            MaxPerPage.Value = dr["MaxPerPage"].ToString();
            // The FindByValue check avoids setting SelectedValue to a value the list lacks, which
            // would throw.
            if (SkinID.Items.FindByValue(dr["SkinID"].ToString()) != null) SkinID.SelectedValue = dr["SkinID"].ToString();
            MaxPerPage.Value = dr["MaxPerPage"].ToString();
            RBTOpenType.SelectedIndex = RBTOpenType.Items.IndexOf(RBTOpenType.Items.FindByValue(dr["OpenType"].ToString()));
            Readme.Value = dr["Readme"].ToString();
            // IndexOf returns -1 for a missing item, which clears the selection.
            SkinID.SelectedIndex = SkinID.Items.IndexOf(SkinID.Items.FindByValue(dr["SkinID"].ToString()));
            SpecialDir.Text = dr["SpecialDir"].ToString();
            SpecialName.Text = dr["SpecialName"].ToString();
            SpecialPicUrl.Value = dr["SpecialPicUrl"].ToString();
            Template.Text = dr["Template"].ToString();
            Tips.Value = dr["Tips"].ToString();

            // IsVisible is only ever checked here; a false value leaves the box as it was.
            if (dr["IsVisible"].ToString().ToLower() == "true") IsVisible.Checked = true;

        }


    }
    /// <summary>
    /// Checks run in order: empty directory, repeated directory, then repeated name; each reports
    /// its error before the add is attempted.
    /// </summary>
    protected void Butadd_Click(object sender, EventArgs e)
    {

        if (SpecialDir.Text == "")
        {
            WriteErrMsg("", Language.GetAdminMsg("Special/SpecialDirEmpty"), "");
        }

        if (m_Special.GetSpcilaidByDir(SpecialDir.Text))
        {
            WriteErrMsg("", Language.GetAdminMsg("Special/SpecialDirRepeat"), "");
        }

        if (m_Special.isNameRepeat(SpecialName.Text))
        {
            WriteErrMsg("", Language.GetAdminMsg("Special/SpecialNameRepeat"), "");
        }

        bool isElite = false;
        if (CBIsElite.Checked)
            isElite = true;
        bool isVisible = false;
        if (IsVisible.Checked)
            isVisible = true;

        // int.Parse on open type, skin and MaxPerPage throws FormatException when a value is not a
        // whole number; success links back to the list.
        if (m_Special.AddSpeial("", isElite, isVisible, 40, int.Parse(RBTOpenType.SelectedValue), Tips.Value, Readme.Value, int.Parse(SkinID.SelectedValue), SpecialDir.Text, SpecialName.Text, SpecialPicUrl.Value, Template.Text, int.Parse(MaxPerPage.Value), 0))
        {
            WriteSuccessMsg("", Language.GetAdminMsg("Common/AddSuccess"), "Admin_Special.aspx");
        }
    }
    protected void ButUpdate_Click(object sender, EventArgs e)
    {

        if (SpecialDir.Text == "")
        {
            WriteErrMsg("", Language.GetAdminMsg("Special/SpecialDirEmpty"), "");
        }

        // These overloads also take SpecialID, unlike the calls in Butadd_Click.
        if (m_Special.GetSpcilaidByDir(SpecialDir.Text, SpecialID))
        {
            WriteErrMsg("", Language.GetAdminMsg("Special/SpecialDirRepeat"), "");
        }

        if (m_Special.isNameRepeat(SpecialName.Text, SpecialID))
        {
            WriteErrMsg("", Language.GetAdminMsg("Special/SpecialNameRepeat"), "");
        }
        bool isElite = false;
        if (CBIsElite.Checked)
            isElite = true;
        bool isVisible = false;
        if (IsVisible.Checked)
            isVisible = true;

        if (m_Special.UpdateSpecial("", isElite, isVisible, 40, int.Parse(RBTOpenType.SelectedValue), Tips.Value, Readme.Value, int.Parse(SkinID.SelectedValue), SpecialDir.Text, SpecialName.Text, SpecialPicUrl.Value, Template.Text, int.Parse(MaxPerPage.Value), SpecialID))
        {
            WriteSuccessMsg("", Language.GetAdminMsg("Common/EditSuccess"), "Admin_Special.aspx");
        }
    }

    protected void GridView1_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The ID is read from the text of the first cell of the selected row; selecting a row
        // deletes that special and rebinds the list.
        int Id = int.Parse(GridView1.SelectedRow.Cells[0].Text);
        if (m_Special.DeleteSpecial(Id))
            BindList();
        else
            WriteErrMsg("", Language.Get("Common/Fail", "未知"), "");
    }

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // The row's colour is saved in the script variable c on hover and restored on mouse out.
        e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
        e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");

        // All three checks ask for the same Special power, so the three buttons are enabled or
        // disabled together.
        bool deletePower = admin.CheckAdminPower((int)AdminPower.Special);
        bool modifyPower = admin.CheckAdminPower((int)AdminPower.Special);
        bool createPower = admin.CheckAdminPower((int)AdminPower.Special);

        if (!deletePower)
        {
            // FindControl returns null on rows without these controls, such as the header, so each
            // lookup is null-checked.
            LinkButton deleteBut = (LinkButton)e.Row.FindControl("deleteBut");
            if (deleteBut != null) deleteBut.Enabled = false;
        }
        if (!modifyPower)
        {
            HyperLink modifyBut = (HyperLink)e.Row.FindControl("modifyBut");
            if (modifyBut != null) modifyBut.Enabled = false;
        }
        if (!createPower)
        {
            HyperLink createBut = (HyperLink)e.Row.FindControl("createBut");
            if (createBut != null) createBut.Enabled = false;
        }
    }
    #endregion
}
