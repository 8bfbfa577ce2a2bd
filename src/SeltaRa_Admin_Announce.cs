/*
 * Admin page for announcements. On every load it checks the news-admin power and, when that fails,
 * logs the access and writes a rights error. With action=updateJs it rebuilds the home-page
 * announcement script through the lazily created business object and reports the outcome. It then
 * fills a textarea with the script-embedding snippet. When the grid binds, numeric type and
 * importance codes become localized text, long content is trimmed, and each row gets a hover
 * highlight.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Web.SessionState;
using MelneNex.Common;
/// <summary>
///公告管理 的摘要说明
/// </summary>
public class SeltaRa_Admin_Announce : MelneNex.Web.Admin.Admin, IRequiresSessionState
{

	private MelneNex.Web.AnnounceBll _shop_announce = null;
	protected GridView GridView1;

	protected Literal announce_js_code;

	protected ObjectDataSource ObjectDataSource1;

	protected new DefaultProfile Profile
	{
		get
		{
			return (DefaultProfile)Context.Profile;
		}
	}

	protected new ASP.global_asax ApplicationInstance
	{
		get
		{
			return (ASP.global_asax)Context.ApplicationInstance;
		}
	}

	/// <summary>
	/// Builds the AnnounceBll on first access from the page's conn, then returns that same instance
	/// for the rest of the request.
	/// </summary>
	protected MelneNex.Web.AnnounceBll shop_anounce
	{
		get
		{
			if (_shop_announce != null)
			{
				return _shop_announce;
			}
			else
			{
				_shop_announce = new MelneNex.Web.AnnounceBll(conn);
				return _shop_announce;
			}
		}
	}

	protected void Page_Load(object sender, System.EventArgs e)
	{
		//权限判断
		if (!admin.CheckAdminPower((int)ADMIN.NEWSADMIN))
		{
			WriteLog("View", Language.GetAdminMsg("Log/Access", "0"), "Announce");
			WriteRightErrMsg();
		}

		if (Request["action"] == "updateJs")
		{
			// res stays false when CreateAnnounceJs throws, so only a true result reaches the
			// success message.
			bool res = false;
			try
			{
				res = shop_anounce.CreateAnnounceJs((int)AnnounceType.HomePage);
			}
			catch (Exception ex)
			{
				WriteErrMsg("", Language.Get("Common/Fail", ex.Message.ToString()), "");
			}
			if (res)
			{
				WriteSuccessMsg("", Language.Get("Common/Success"), "Admin_Announce.aspx");
			}
			else
			{
				WriteErrMsg("", Language.Get("Common/Fail", "可能UploadFile文件夹没有可写权限!"), "");
			}
		}

		// The snippet is written whatever the action, so the embed code always points at
		// /UploadFile/announce.js.
		announce_js_code.Text = "<p><textarea style=\"width:100%;height:60px;\" ><!--公告JS代码开始-->" + "\r" + "\n" + "<script type='text/javascript' src='/UploadFile/announce.js' charset='gb2312' ></script>" + "\r" + "\n" + "<!--公告JS代码结束--></textarea></p>";
	}
	protected void GridView1_DataBound(object sender, EventArgs e)
	{
		foreach (GridViewRow gvr in GridView1.Rows)
		{
			// Checked per row: without the news-admin power, cell 10 of each row is disabled.
			if (!admin.CheckAdminPower((int)ADMIN.NEWSADMIN))
				gvr.Cells[10].Enabled = false;
			//公告类型
			switch (gvr.Cells[2].Text)
			{
				case "0": gvr.Cells[2].Text = Language.GetAdminMsg("Announce/AnnounceType/Type0"); break;
				case "1": gvr.Cells[2].Text = Language.GetAdminMsg("Announce/AnnounceType/Type1"); break;
				case "2": gvr.Cells[2].Text = Language.GetAdminMsg("Announce/AnnounceType/Type2"); break;
				// Unknown type codes fall back to the Type0 text, as do unknown importance codes
				// below.
				default: gvr.Cells[2].Text = Language.GetAdminMsg("Announce/AnnounceType/Type0"); break;
			}
			//重要
			switch (gvr.Cells[3].Text)
			{
				case "0": gvr.Cells[3].Text = Language.GetAdminMsg("Announce/AnnounceImportant/Important0"); break;
				case "1": gvr.Cells[3].Text = Language.GetAdminMsg("Announce/AnnounceImportant/Important1"); break;
				default: gvr.Cells[3].Text = Language.GetAdminMsg("Announce/AnnounceImportant/Important0"); break;
			}
			Label s = (Label)gvr.FindControl("Label1");
			// Only text longer than 20 characters is touched: HTML is stripped first, and if the
			// plain text is still over 20 characters its first 20 are kept plus "..."; a
			// 30-character string with 12 characters of tags ends up as its 18 plain characters.
			if (s.Text.Length > 20)
			{
				string plain = HtmlReplace(s.Text);
				s.Text = plain.Length > 20 ? plain.Substring(0, 20) + "..." : plain;
			}
		}
	}
	protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
	{
		// The previous background colour is saved in the page-global JavaScript variable c, which
		// onmouseout restores.
		e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
		e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
	}
}
