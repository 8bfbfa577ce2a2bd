/*
 * Shows a member's verification overview: a grid of the user's application records from
 * Shop_Application, plus hyperlinks for personal, company and brand-shop verification whose text
 * comes from Language message keys. Every Page_Load, postbacks included, rebinds the grid, reloads
 * the user info and sets ShowShop when the user has a shop.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Data.Model;
using MelneNex.Data.Bll;
using MelneNex.Common;
using MelneNex.Web.Shop.Member;
using MelneNex.Web;

public partial class Member_Shop_Identify : MelneNex.Web.Shop.Member.Member
{
    private MelneNex.Web.Shop_Application _application;

    /// <summary>
    /// Created on first access with the page's connection and reused for the rest of the request.
    /// </summary>
    protected Shop_Application m_Application
    {
        get
        {
            if (_application == null)
            {
                _application = new Shop_Application(conn);
                return _application;
            }
            else
            {
                return _application;
            }
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        InitPage();

        GetIdentifyStatus();

        string shopsql = "select shopid from hlshop_shop where  ShopOwnerID=" + user.UserID;

        int ss = conn.ExecuteCount(shopsql);

        // ShowShop becomes true when the user record has a positive ShopID or the ownership query
        // yields a positive count.
        if (user.ShopID > 0 || ss > 0)
        {
            this.ShowShop = true;
        }
    }

    protected void InitPage()
    {
        GridView1.DataSource = m_Application.GetApplicationTimeStatusByUserID(user.UserID);
        GridView1.DataBind();
    }

    /// <summary>
    /// Protected so the page markup can read it; it starts as false and is set only in Page_Load.
    /// </summary>
    protected bool ShowShop = false;

    protected void GetIdentifyStatus()
    {
        // Reloads the user before the verification flags are read.
        user.GetUserInfor();
        // Code 1 means passed and 9 gets its own in-progress message; any other value counts as
        // not passed. Only the states that are not passed get a link to the identify page, opened
        // in a new window.
        if (user.IdVerifiy == 1)
        {
            hlPersonIdentifyStatus.Text = Language.GetMemberMsg("Ventify/PassIDVentify");
        }
        else if (user.IdVerifiy == 9)
        {
            hlPersonIdentifyStatus.Text = Language.GetMemberMsg("Ventify/IDVentifing");
            hlPersonIdentifyStatus.NavigateUrl = "../Credit/Identify_user.aspx";
            hlPersonIdentifyStatus.Target = "_blank";
        }
        else
        {
            hlPersonIdentifyStatus.Text = Language.GetMemberMsg("Ventify/UnPassIDVentify");
            hlPersonIdentifyStatus.NavigateUrl = "../Credit/Identify_user.aspx";
            hlPersonIdentifyStatus.Target = "_blank";
        }

        if (user.CompanyVerifiy == 1)
        {
            hlCompanyIdentify.Text = Language.GetMemberMsg("Ventify/PassCompanyVentify");
        }
        else if (user.CompanyVerifiy == 9)
        {
            hlCompanyIdentify.Text = Language.GetMemberMsg("Ventify/CompanyVentifing");
            hlCompanyIdentify.NavigateUrl = "../Credit/Identify_company.aspx";
            hlCompanyIdentify.Target = "_blank";
        }
        else
        {
            hlCompanyIdentify.Text = Language.GetMemberMsg("Ventify/UnPassCompanyVentify");
            hlCompanyIdentify.NavigateUrl = "../Credit/Identify_company.aspx";
            hlCompanyIdentify.Target = "_blank";
        }

        // Brand-shop verification has no in-progress state and never gets a link; any value other
        // than 1 shows the not-passed text.
        if (user.BandShopVerifiy == 1)
        {
            BandShopIdentify.Text = Language.GetMemberMsg("Ventify/PassBandShopVerifiy");
        }
        else
        {
            BandShopIdentify.Text = Language.GetMemberMsg("Ventify/UnPassBandShopVerifiy");
        }
    }

    /// <summary>
    /// Maps the type codes "1" to "4" to message keys; any other input, including an unknown code,
    /// returns an empty string.
    /// </summary>
    protected string GetType(string str)
    {
        switch (str)
        {
            case "1":
                return Language.GetMemberMsg("Ventify/Type/Type1");
            case "2":
                return Language.GetMemberMsg("Ventify/Type/Type2");
            case "3":
                return Language.GetMemberMsg("Ventify/Type/Type3");
            case "4":
                return Language.GetMemberMsg("Ventify/Type/Type4");
            default:
                return "";
        }
    }
}
