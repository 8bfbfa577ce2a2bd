/*
 * Loads one article during PreInit from the id query value, counts the view, then fills the page's
 * title, channel link, previous and next links, author, date, hit count and body from the first
 * returned row. An article whose LinkType is "1" and whose content is empty is instead sent to its
 * LinkUrl, or shown the not-found message, and the response ends before any display field is set.
 * Page_Load then only renders the city area.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Data;
using MelneNex.Web;
using MelneNex.Web.Shop;

public partial class ShowArticle : MelneNex.Web.Shop.Shop
{
    protected void Page_PreInit(object sender, EventArgs e)
    {
        try
        {
        }
        catch (Exception Ex)
        {
            WriteTemErrMsg(Ex.Message.ToString());
        }
        // Only a positive id goes on; a result of zero or less skips all loading and leaves every
        // control with its markup default, without an error message.
        int ArticleID = Fetch.GetID("id");

        if (ArticleID > 0)
        {
            string TemplatePath = "";

            Shop_Article _Article = new Shop_Article(conn);
            DataTable dt = _Article.GetArticleByArticleID(ArticleID);
            if (dt.Rows.Count > 0)
            {
                //阅读量加1
                _Article.UpdateHits(ArticleID);

                if (dt.Rows[0]["TemplatePath"].ToString() != "") TemplatePath = dt.Rows[0]["TemplatePath"].ToString();
                string ShortTitle = dt.Rows[0]["ShortTitle"].ToString();
                string LogTitle = dt.Rows[0]["LognTitle"].ToString();
                string LinkType = dt.Rows[0]["LinkType"].ToString();
                string Content = dt.Rows[0]["ArticleContent"].ToString();
                pTitle.Text = ShortTitle;
                // The channel link points to the list page for the article's ChannelID, and its
                // text is the Title looked up in HLShop_Module for that same id.
                ArticleNav.Text = "<a href='List.aspx?CID=" + dt.Rows[0]["ChannelID"].ToString() + "'>" + Convert.ToString(conn.GetScalar("SELECT Title FROM HLShop_Module WHERE id=" + dt.Rows[0]["ChannelID"].ToString())) + "</a>";
                // The column is cast straight to int, so it must hold an int value; a Status of 0
                // later swaps the body for a fixed notice.
                int Status = (int)dt.Rows[0]["Status"];

                DataTable NextPrev;
                // The true call fills the previous link and the false call below fills the next
                // one; a null or empty table leaves that link with its markup defaults.
                NextPrev = _Article.GetArticlePrevAndNextByArticleId(ArticleID, true);
                if (NextPrev != null)
                {
                    if (NextPrev.Rows.Count > 0)
                    {
                        ArticlePrev.Text = Language.Get("Common/Previous") + NextPrev.Rows[0]["ShortTitle"].ToString();
                        ArticlePrev.NavigateUrl = "ShowArticle.aspx?id=" + NextPrev.Rows[0]["ArticleID"].ToString();
                    }
                    NextPrev.Dispose();
                }

                NextPrev = _Article.GetArticlePrevAndNextByArticleId(ArticleID, false);
                if (NextPrev != null)
                {
                    if (NextPrev.Rows.Count > 0)
                    {
                        ArticleNext.Text = Language.Get("Common/Next") + NextPrev.Rows[0]["ShortTitle"].ToString();
                        ArticleNext.NavigateUrl = "ShowArticle.aspx?id=" + NextPrev.Rows[0]["ArticleID"].ToString();
                    }
                    NextPrev.Dispose();
                }
                // The hit has already been counted above, so linked articles also gain a view
                // before the redirect or message.
                if ((LinkType == "1" && (string.IsNullOrEmpty(Content) || Content == "")))
                {
                    string LinkUrl = dt.Rows[0]["LinkUrl"].ToString();
                    if (LinkUrl != "")
                    {
                        Response.Redirect(LinkUrl);
                    }
                    else
                    {
                        WriteErrMsg("", Language.Get("Common/NotData"), "");
                    }
                    dt.Dispose();
                    // Ending the response stops the rest of the page lifecycle, so title, author,
                    // date and body are never filled for this case.
                    Response.End();
                    return;
                }
                // The long title wins over the short one; when both are empty ArticleTitle keeps
                // its markup text.
                if (LogTitle.Length > 0) ArticleTitle.Text = LogTitle;
                else if (ShortTitle.Length > 0) ArticleTitle.Text = ShortTitle;

                Authour.Text = dt.Rows[0]["Editor"].ToString();
                WriteDate.Text = dt.Rows[0]["InputTime"].ToString();
                if (Status == 0)
                {
                    ArticleContent.Text = "该文章已过期或尚未通过审核！";
                }
                else
                {
                    // Any Status other than 0 shows the stored content as it is, without encoding.
                    ArticleContent.Text = Content;
                }
                Hits.Text = dt.Rows[0]["Hits"].ToString();
                dt.Dispose();
            }
            else
            {
                // A positive id with no matching row shows the same not-found message as an empty
                // link target.
                WriteErrMsg("", Language.Get("Common/NotData"), "");
            }
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        ShowCityArea();
    }
}
