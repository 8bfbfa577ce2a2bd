/*
 * Shows one article channel: the cid query value picks a module whose title fills two controls and
 * whose articles are bound to artistList. This work runs in PreInit; Load only shows the city
 * area.
 */
using System;
using MelneNex.Common;
using System.Data;
using System.Collections.Generic;
using MelneNex.Web;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MelneNex.Data.Model;
using MelneNex.Data;

public partial class List : MelneNex.Web.Shop.Shop
{
    private Shop_Article _article = null;
    protected Shop_Article m_article
    {
        // Created on first use with the page's connection and reused for the rest of the request.
        get
        {
            if (_article == null)
            {
                _article = new Shop_Article(conn);
                return _article;
            }
            else
                return _article;
        }
    }

    protected void Page_PreInit(object sender, EventArgs e)
    {
        int cid = Fetch.GetID("cid");
        // A cid below 1 has no channel, so the no-data message is written before any query.
        if (cid < 1)
            WriteErrMsg("", MelneNex.Common.Language.Get("Common/NotData"), "");
        try
        {
        }
        catch (Exception ex)
        {
            WriteTemErrMsg(ex.Message.ToString());
        }
        // The module title is shown in both Literal1 and txtTitle.
        Literal1.Text = txtTitle.Text = Convert.ToString(conn.GetScalar("SELECT Title FROM HLShop_Module WHERE id=" + cid));
        // Only the ID, short title and update time of the channel's articles are read, and the
        // table is disposed once bound.
        DataTable dt = conn.GetDataTable("SELECT ArticleID, ShortTitle,UpdateTime FROM HLShop_IndexArticle WHERE ChannelID=" + cid);
        artistList.DataSource = dt;
        artistList.DataBind();
        dt.Dispose();
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        ShowCityArea();
    }
    public void ChangePage(object sender, EventArgs e)
    {
    }


}
