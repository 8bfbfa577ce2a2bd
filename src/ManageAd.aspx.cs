/*
 * Lists ads for administrators and keeps each ad zone's script file in step with the ad table.
 * GridView1_DataBound turns the bound grid cells into display text: click rate, type label,
 * end-date status and zone links built by GetZoneNameByZoneID. The single-delete, approve,
 * unapprove and multi-delete handlers each check a power number and read each affected ad's row.
 * For every zone id in the ad's comma list they call DelZoneJSRow to cut that ad's marked block
 * out of the zone's script, and only approving then calls UpdateZoneJS to append a fresh block. In
 * all four the database change comes after the file edits, followed by AdDatasource.Update().
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;
using MelneNex.Data;
using MelneNex.Web;
using System.Text;
using System.IO;

/// <summary>
/// 管理广告
/// </summary>
public partial class SeltaRa_Admin_ManageAd : MelneNex.Web.Admin.Admin
{
    protected void Page_Load(object sender, EventArgs e)
    {
        //加载时验证权限
        if (!admin.CheckAdminPower(12))
        {
            // Power 12 gates viewing; a failed check logs the denied access, writes the rights
            // error page and returns.
            WriteLog("View", MelneNex.Common.Language.GetAdminMsg("Log/Access", "0"), "Ads");
            WriteRightErrMsg();
            return;
        }

    }
    /// <summary>
    /// Runs after the whole grid is bound and rewrites cells in place by fixed column index, so
    /// moving a column in the markup changes what each step reads.
    /// </summary>
    protected void GridView1_DataBound(object sender, EventArgs e)
    {


        for (int i = 0; i < this.GridView1.Rows.Count; i++)
        {
            // The counts are held as floats so the division below keeps its fraction; with int
            // operands 3 / 12 would give 0.
            float curAd = 0;
            float allAd = 0;
            // Cells 5 (clicks) and 7 (views) hold plain integers; cell 4 holds the zone ids.
            curAd = int.Parse(GridView1.Rows[i].Cells[5].Text);
            allAd = int.Parse(GridView1.Rows[i].Cells[7].Text);

            if (allAd != 0)
            {
                // Example: 3 clicks over 12 views gives 3 / 12 * 100 = 25, shown as 25%; a zero
                // view count takes the else branch instead of producing Infinity or NaN.
                float num = curAd / allAd * 100;
                GridView1.Rows[i].Cells[6].Text = num.ToString() + "%";
            }
            else
                GridView1.Rows[i].Cells[6].Text = "0%";


            // Cell 2 arrives as the numeric type code and is replaced by its label; any code
            // outside 1 to 5 shows the type-error text.
            string typeName = GridView1.Rows[i].Cells[2].Text.Trim();
            switch (typeName)
            {

                case "1"://图片
                    // For picture ads the address from the row's H_Img hidden field is written as
                    // an img tag inside the link's title attribute.
                    HiddenField h_img = (HiddenField)(GridView1.Rows[i].FindControl("H_Img"));
                    GridView1.Rows[i].Cells[2].Text = "<a href='javascript:void(0)' title='<img src=\"" + h_img.Value + "\"/>'> 图片</a>";
                    break;
                case "2"://动画
                    GridView1.Rows[i].Cells[2].Text = " 动画";
                    break;
                case "3"://文本
                    GridView1.Rows[i].Cells[2].Text = " 文本";
                    break;
                case "4"://代码
                    GridView1.Rows[i].Cells[2].Text = "代码";
                    break;
                case "5"://页面
                    GridView1.Rows[i].Cells[2].Text = " 页面";
                    break;
                default:
                    GridView1.Rows[i].Cells[2].Text = "类型错误";
                    break;
            }

            //到期广告列印成红色时判断用
            try
            {

                // If cell 8 does not parse as a date, the empty catch leaves its text as bound and
                // the loop continues with the zone column.
                DateTime tempEndtime = DateTime.Parse(GridView1.Rows[i].Cells[8].Text);
                // Today's date at midnight is compared with the end time, so an ad ending today
                // still shows as open and turns red only from the next day.
                if (DateTime.Now.Date > tempEndtime)
                {
                    GridView1.Rows[i].Cells[8].Text = tempEndtime.ToShortDateString() + "已经关闭";
                    GridView1.Rows[i].Cells[8].ForeColor = Color.Red;
                }
                else
                {
                    GridView1.Rows[i].Cells[8].Text = tempEndtime.ToShortDateString();
                }

            }
            catch { }

            // The zone id list in cell 4 becomes one edit link per zone found.
            GridView1.Rows[i].Cells[4].Text = GetZoneNameByZoneID(GridView1.Rows[i].Cells[4].Text);
        }
    }



    /// <summary>
    /// 通过ZoneID获取ZoneName列描述
    /// </summary>
    /// <param name="ZoneIDArray"></param>
    /// <returns>供DataBound方法调用，生成显示广告名称描述</returns>
    protected string GetZoneNameByZoneID(string ZoneIDArray)//返回前台以分号分隔的广告位名称
    {

        // A null or empty list returns the none text without a lookup; otherwise the whole id
        // string goes to GetZoneByZoneID and each returned row becomes a link to the zone edit
        // page followed by a line-break tag.
        if (ZoneIDArray != null && ZoneIDArray != "")
        {
            AdZoneBll adzOne = new AdZoneBll();
            DataTable dtable = adzOne.GetZoneByZoneID(ZoneIDArray);
            string value = "";
            if (dtable != null && dtable.Rows.Count > 0)
            {
                foreach (DataRow dr in dtable.Rows)
                {
                    value += string.Format("<a href=\"Admin_UpdateAdzone.aspx?UpdateZoneID={0}\">{1}</a><br/>", dr["ZoneID"].ToString(), dr["ZoneName"].ToString());

                }
            }
            // Ids that match no zone give an empty string, so the cell is blank rather than
            // showing the none text.
            return value;
        }
        else
            return "无";
    }

    /// <summary>
    /// Deletes one ad from a row command: power 14 is required, and the ad row is read before
    /// DeleteAd because the ad name and zone list needed for the script edits come from it.
    /// </summary>
    protected void GridView1_SelectedIndexChanged(object sender, CommandEventArgs e)
    {
        //验证权限
        if (!admin.CheckAdminPower(14))
        {
            MessageBox.Show(this, "对不起，你没有相应的权限,请跟系统超级管理员联系!");
            return;
        }
        int id = int.Parse(e.CommandArgument.ToString());

        AdBll ab = new AdBll();

        // Rows[0] assumes the ad exists; an id with no row throws here before any file is touched.
        DataRow dr = ab.GetSingeleAd(id).Rows[0];

        DateTime maxa = DateTime.Parse(dr["EndTime"].ToString());
        string aTime = maxa.ToShortDateString();

        string adtype = dr["ADType"].ToString();
        string adname = dr["ADName"].ToString();
        string imgUrl = dr["ImgUrl"].ToString();
        string imgWidth = dr["ImgWidth"].ToString();
        string imgHight = dr["ImgHeight"].ToString();
        string flashMode = dr["FlashWmode"].ToString();
        string adintro = dr["ADIntro"].ToString();
        string linkUrl = dr["LinkUrl"].ToString();
        string linkTarget = dr["LinkTarget"].ToString();
        string linkAlt = dr["LinkAlt"].ToString();
        string priority = dr["Priority"].ToString();
        string countView = dr["CountView"].ToString();
        string countClick = dr["CountClick"].ToString();
        string zoneID = dr["ZoneID"].ToString();
        // Example: a ZoneID value of 3,5, splits into 3, 5 and an empty entry; the empty one is
        // skipped below, so zones 3 and 5 each go through DelZoneJSRow.
        string[] a_zoneID = zoneID.Split(',');
        // Boolean columns read back as True or False; anything other than true, including an empty
        // value, becomes 0, so the script gets 1 or 0.
        if (countClick.ToLower() == "true") { countClick = "1"; } else { countClick = "0"; }
        if (countView.ToLower() == "true") { countView = "1"; } else { countView = "0"; }
        for (int i = 0; i < a_zoneID.Length; i++)
        {
            if (a_zoneID[i] != "")
            {
                DelZoneJSRow(id.ToString(), adtype, adname, imgUrl, imgWidth, imgHight, flashMode, adintro, linkUrl, linkTarget, linkAlt, priority, countView, countClick, a_zoneID[i], aTime);
            }
        }

        // DeleteAd runs after every zone file has been edited; a zone whose lookup fails is
        // skipped inside DelZoneJSRow and does not stop the deletion.
        ab.DeleteAd(id);

        //dataBind
        AdDatasource.Update();
    }

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Each row saves its background in a page-level script variable c on mouse over and
        // restores it on mouse out.
        e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
        e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
    }

    /// <summary>
    /// Approves every checked row; per ad and zone, DelZoneJSRow removes any existing block before
    /// UpdateZoneJS appends a new one, so approving an ad twice still leaves one block in the file.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)//审核广告
    {
        //验证权限
        if (!admin.CheckAdminPower(15))
        {
            MessageBox.Show(this, "对不起，你没有相应的权限,请跟系统超级管理员联系!");
            return;
        }
        string id = "";
        string aIdList = "";
        foreach (GridViewRow gr in this.GridView1.Rows)
        {
            CheckBox mycb = (CheckBox)gr.Cells[0].FindControl("CheckBox1");
            if (mycb.Checked)
            {
                // The id comes from the hfId hidden field in the first cell; Button3_Click reads
                // it from the text of cell 1 instead.
                int gridViewId = int.Parse(((HiddenField)gr.Cells[0].FindControl("hfId")).Value);

                // Ids collect with a trailing comma, as in 3,7, which is cut off before the list
                // reaches PassedAd.
                id = id + gridViewId.ToString() + ",";
                AdBll ab = new AdBll();

                DataRow dr = ab.GetSingeleAd(gridViewId).Rows[0];

                DateTime maxa = DateTime.Parse(dr["EndTime"].ToString());
                // The end date becomes a short date string in the server's culture and is written
                // into the script's EndTime field as text.
                string aTime = maxa.ToShortDateString();

                string adtype = dr["ADType"].ToString();
                string adname = dr["ADName"].ToString();
                string imgUrl = dr["ImgUrl"].ToString();
                string imgWidth = dr["ImgWidth"].ToString();
                string imgHight = dr["ImgHeight"].ToString();
                string flashMode = dr["FlashWmode"].ToString();
                string adintro = dr["ADIntro"].ToString();
                string linkUrl = dr["LinkUrl"].ToString();
                string linkTarget = dr["LinkTarget"].ToString();
                string linkAlt = dr["LinkAlt"].ToString();
                string priority = dr["Priority"].ToString();
                string countView = dr["CountView"].ToString();
                string countClick = dr["CountClick"].ToString();
                string zoneID = dr["ZoneID"].ToString();
                string[] a_zoneID = zoneID.Split(',');
                if (countClick.ToLower() == "true") { countClick = "1"; } else { countClick = "0"; }
                if (countView.ToLower() == "true") { countView = "1"; } else { countView = "0"; }
                for (int i = 0; i < a_zoneID.Length; i++)
                {
                    if (a_zoneID[i] != "")
                    {
                        DelZoneJSRow(gridViewId.ToString(), adtype, adname, imgUrl, imgWidth, imgHight, flashMode, adintro, linkUrl, linkTarget, linkAlt, priority, countView, countClick, a_zoneID[i], aTime);
                        UpdateZoneJS(gridViewId.ToString(), adtype, adname, imgUrl, imgWidth, imgHight, flashMode, adintro, linkUrl, linkTarget, linkAlt, priority, countView, countClick, a_zoneID[i], aTime);
                    }
                }


            }
        }//end foreach
        // With nothing checked the list stays empty, so PassedAd and the success message are
        // skipped, but the data source update below still runs.
        if (id != "")
        {
            // Example: 3,7, loses its last character and becomes 3,7.
            aIdList = id.Remove(id.Length - 1);
            AdBll ab = new AdBll();
            ab.PassedAd(true, aIdList);
            MessageBox.Show(this, "审核成功！");
        }
        //dataBind
        AdDatasource.Update();
    }
    //反审核广告
    protected void Button2_Click(object sender, EventArgs e)
    {
        //验证权限
        if (!admin.CheckAdminPower(15))
        {
            MessageBox.Show(this, "对不起，你没有相应的权限,请跟系统超级管理员联系!");
            return;
        }

        // Unapproving only removes each checked ad's blocks from its zone scripts, then marks the
        // ads not passed with PassedAd(false, ...), so the ads drop out of those zone files.
        string id = "";
        string aIdList = "";
        foreach (GridViewRow gr in this.GridView1.Rows)
        {
            CheckBox mycb = (CheckBox)gr.Cells[0].FindControl("CheckBox1");
            if (mycb.Checked)
            {
                int gridViewId = int.Parse(((HiddenField)gr.Cells[0].FindControl("hfId")).Value);

                id = id + gridViewId.ToString() + ",";
                AdBll ab = new AdBll();

                DataRow dr = ab.GetSingeleAd(gridViewId).Rows[0];

                DateTime maxa = DateTime.Parse(dr["EndTime"].ToString());
                string aTime = maxa.ToShortDateString();

                string adtype = dr["ADType"].ToString();
                string adname = dr["ADName"].ToString();
                string imgUrl = dr["ImgUrl"].ToString();
                string imgWidth = dr["ImgWidth"].ToString();
                string imgHight = dr["ImgHeight"].ToString();
                string flashMode = dr["FlashWmode"].ToString();
                string adintro = dr["ADIntro"].ToString();
                string linkUrl = dr["LinkUrl"].ToString();
                string linkTarget = dr["LinkTarget"].ToString();
                string linkAlt = dr["LinkAlt"].ToString();
                string priority = dr["Priority"].ToString();
                string countView = dr["CountView"].ToString();
                string countClick = dr["CountClick"].ToString();
                string zoneID = dr["ZoneID"].ToString();
                string[] a_zoneID = zoneID.Split(',');
                if (countClick.ToLower() == "true") { countClick = "1"; } else { countClick = "0"; }
                if (countView.ToLower() == "true") { countView = "1"; } else { countView = "0"; }
                for (int i = 0; i < a_zoneID.Length; i++)
                {
                    if (a_zoneID[i] != "")
                    {
                        DelZoneJSRow(gridViewId.ToString(), adtype, adname, imgUrl, imgWidth, imgHight, flashMode, adintro, linkUrl, linkTarget, linkAlt, priority, countView, countClick, a_zoneID[i], aTime);
                    }
                }


            }
        }//end foreach
        if (id != "")
        {
            aIdList = id.Remove(id.Length - 1);
            AdBll ab = new AdBll();
            ab.PassedAd(false, aIdList);
            MessageBox.Show(this, "反审核成功！");
        }
        //dataBind
        AdDatasource.Update();
    }
    /// <summary>
    /// Deletes every checked ad: power 14 is required, and each ad's zone blocks are removed before
    /// DeleteAds gets the comma-joined id list.
    /// </summary>
    protected void Button3_Click(object sender, EventArgs e)
    {
        //验证权限
        if (!admin.CheckAdminPower(14))
        {
            MessageBox.Show(this, "对不起，你没有相应的权限,请跟系统超级管理员联系!");
            return;
        }
        string oid = "";
        string aIdList = "";
        foreach (GridViewRow gr in this.GridView1.Rows)
        {
            CheckBox mycb = (CheckBox)gr.FindControl("CheckBox1");
            if (mycb.Checked)
            {
                oid = oid + gr.Cells[1].Text + ",";
                // Cell 1 must show the plain numeric id, since both the id list and int.Parse read
                // its text.
                int id = int.Parse(gr.Cells[1].Text);
                AdBll ab = new AdBll();
                DataRow dr = ab.GetSingeleAd(id).Rows[0];

                DateTime maxa = DateTime.Parse(dr["EndTime"].ToString());
                string aTime = maxa.ToShortDateString();

                string adtype = dr["ADType"].ToString();
                string adname = dr["ADName"].ToString();
                string imgUrl = dr["ImgUrl"].ToString();
                string imgWidth = dr["ImgWidth"].ToString();
                string imgHight = dr["ImgHeight"].ToString();
                string flashMode = dr["FlashWmode"].ToString();
                string adintro = dr["ADIntro"].ToString();
                string linkUrl = dr["LinkUrl"].ToString();
                string linkTarget = dr["LinkTarget"].ToString();
                string linkAlt = dr["LinkAlt"].ToString();
                string priority = dr["Priority"].ToString();
                string countView = dr["CountView"].ToString();
                string countClick = dr["CountClick"].ToString();
                string zoneID = dr["ZoneID"].ToString();
                string[] a_zoneID = zoneID.Split(',');
                if (countClick.ToLower() == "true") { countClick = "1"; } else { countClick = "0"; }
                if (countView.ToLower() == "true") { countView = "1"; } else { countView = "0"; }
                for (int i = 0; i < a_zoneID.Length; i++)
                {
                    if (a_zoneID[i] != "")
                    {
                        DelZoneJSRow(id.ToString(), adtype, adname, imgUrl, imgWidth, imgHight, flashMode, adintro, linkUrl, linkTarget, linkAlt, priority, countView, countClick, a_zoneID[i], aTime);
                    }
                }
            }
        }

        if (oid != "")
        {
            aIdList = oid.Remove(oid.Length - 1);
            AdBll ab = new AdBll();
            ab.DeleteAds(aIdList);
        }

        //dataBind
        AdDatasource.Update();
        // The success message shows even when no row was checked and nothing was deleted.
        MessageBox.Show(this, "删除成功");
    }

    /// <summary>
    /// 修改广告位的脚本
    /// </summary>
    /// <param name="adName"></param>
    /// <param name="adType"></param>
    /// <param name="imgUrl"></param>
    /// <param name="flashwMode"></param>
    /// <param name="adIntro"></param>
    /// <param name="linkTarget"></param>
    /// <param name="imgWidth"></param>
    /// <param name="imgHeight"></param>
    protected void UpdateZoneJS(string ADID, string ADType, string ADName,
        string ImgUrl, string ImgWidth, string ImgHeight, string FlashWmode, string ADIntro,
        string LinkUrl, string LinkTarget, string LinkAlt, string Priority, string CountView,
        string CountClick, string ZoneID, string EndTime)
    {

        // The zone script file sits in the AD folder one level above this page; this method
        // rewrites it with the ad's block at the end and the zone's Show() call moved after it.
        string zoneid = ZoneID.ToString();
        AdZoneBll az = new AdZoneBll();
        // The zone row supplies the file name; int.Parse and Rows[0] throw for a bad or unknown
        // zone id, and no catch here covers them.
        string Path = az.GetSingeAdZone(int.Parse(ZoneID)).Rows[0]["ZoneJsName"].ToString();
        Path = Server.MapPath("..") + "/AD/" + Path;

        StringBuilder str1 = new StringBuilder();
        StringBuilder strBld1 = new StringBuilder();
        string row;
        try
        {

            // Read and written back as GB2312.
            using (StreamReader sr = new StreamReader(Path, Encoding.GetEncoding("GB2312")))
            {
                // Lines are rejoined with \r\n, so the rebuilt text has uniform line endings
                // whatever the file held.
                while ((row = sr.ReadLine()) != null)
                {

                    strBld1.Append(row);
                    strBld1.Append("\r\n");

                }
                sr.Close();
            }
        }
        catch (Exception ex)
        {
            // A read failure is logged and shown but the method goes on, so the file is later
            // rewritten with only the new block and the Show() call.
            MelneNex.Common.StaticFun.WriteErrorLog(ex);
            MessageBox.Show(this, ex.Message);
        }

        try
        {
            // Removing the existing Show() call and appending one after the new block keeps that
            // call last in the file, after every AddAD line.
            strBld1.Replace("ZoneAD_" + zoneid + ".Show();", " ");

        }
        catch (Exception ex)
        {
            MelneNex.Common.StaticFun.WriteErrorLog(ex);
            MessageBox.Show(this, ex.Message);
        }

        try
        {
            string serverPort = "";//获取服务器端口
            if (HttpContext.Current.Request.Url.Port.ToString() != "80")
            {
                serverPort = ":" + HttpContext.Current.Request.Url.Port.ToString();
            }

            // The markers carry the ad name that DelZoneJSRow searches for; once the file is read
            // back line by line, the \n here becomes \r\n, matching that search.
            string startstr1 = startstr + ADName.Trim() + "\n";
            string endstr1 = endstr + ADName.Trim() + "\n";

            // Text fields are escaped for JavaScript's double-quoted strings.
            string str = " var objAD = new ObjectAD();\r\n"
                                     + "objAD.ADID           =" + ADID.ToString().Trim() + ";\r\n"
                                     + "objAD.ADType         =" + ADType.ToString().Trim() + ";\r\n"
                                     + "objAD.ADName         = \"" + HttpUtility.JavaScriptStringEncode(ADName.Trim()) + "\";\r\n"
                                     + "objAD.ImgUrl         = \"" + HttpUtility.JavaScriptStringEncode(ImgUrl.Trim()) + "\";\r\n"
                                     + "objAD.ImgWidth       = " + ImgWidth.ToString().Trim() + ";\r\n"
                                     + "objAD.ImgHeight      = " + ImgHeight.ToString().Trim() + ";\r\n"
                                     + "objAD.FlashWmode     = " + FlashWmode.ToString().Trim() + ";\r\n"
                                     + "objAD.ADIntro        = \"" + HttpUtility.JavaScriptStringEncode(ADIntro.Trim()) + "\";\r\n"
                                     + "objAD.LinkUrl        = \"" + HttpUtility.JavaScriptStringEncode(LinkUrl.ToString().Trim()) + "\";\r\n"
                                     + "objAD.LinkTarget     = " + LinkTarget.ToString().Trim() + ";\r\n"
                                     + "objAD.LinkAlt        = \"" + HttpUtility.JavaScriptStringEncode(LinkAlt.ToString().Trim()) + "\";\r\n"
                                     + "objAD.Priority       = " + Priority + ";\r\n"
                                     + "objAD.CountView      = " + CountView.ToString().Trim() + ";\r\n"
                                     + "objAD.CountClick     = " + CountClick.ToString().Trim() + ";\r\n"
                                     + "objAD.EndTime =\"" + EndTime.ToString().Trim() + "\";\r\n"
                                     + "objAD.InstallDir     =\"http://" + HttpContext.Current.Request.Url.Host.ToString() + serverPort + "/\";\r\n"
                                     + "objAD.ADDIR          =\"AD\"; \r\n"
                                     + "ZoneAD_" + zoneid.ToString().Trim() + ".AddAD(objAD);\r\n";
            // Numeric fields such as ADID, the sizes, Priority and the count flags go into the
            // block unquoted, so they must already be valid script literals; the callers turn the
            // count flags into 1 or 0.
            strBld1.Insert(strBld1.Length, startstr1 + str + endstr1);


        }
        catch (Exception ex)
        {
            MelneNex.Common.StaticFun.WriteErrorLog(ex);
            MessageBox.Show(this, ex.Message);
        }
        // The Show() call is appended even when building the block failed, so the zone file still
        // ends with it.
        strBld1.Insert(strBld1.Length, "ZoneAD_" + zoneid + ".Show();\r\n");
        try
        {

            using (StreamWriter sw = new StreamWriter(Path, false, Encoding.GetEncoding("GB2312")))  //不追加到文件，追加使用true
            {

                sw.WriteLine(strBld1);
                sw.Flush();
                sw.Close();

            }

        }
        catch (Exception ex)
        {
            MelneNex.Common.StaticFun.WriteErrorLog(ex);
            MessageBox.Show(this, ex.Message);
        }
    }
    /// <summary>
    /// 删除广告位JS中的相关内存
    /// </summary>
    /// <param name="ADID"></param>
    /// <param name="ADType"></param>
    /// <param name="ADName"></param>
    /// <param name="ImgUrl"></param>
    /// <param name="ImgWidth"></param>
    /// <param name="ImgHeight"></param>
    /// <param name="FlashWmode"></param>
    /// <param name="ADIntro"></param>
    /// <param name="LinkUrl"></param>
    /// <param name="LinkTarget"></param>
    /// <param name="LinkAlt"></param>
    /// <param name="Priority"></param>
    /// <param name="CountView"></param>
    /// <param name="CountClick"></param>
    /// <param name="ZoneID"></param>
    /// <param name="EndTime"></param>
    private void DelZoneJSRow(string ADID, string ADType, string ADName,
        string ImgUrl, string ImgWidth, string ImgHeight, string FlashWmode, string ADIntro,
        string LinkUrl, string LinkTarget, string LinkAlt, string Priority, string CountView,
        string CountClick, string ZoneID, string EndTime)
    {
        // Cuts one ad's block, from its start marker line through its end marker line, out of the
        // zone's script file and writes the rest back.
        string zoneid = ZoneID.ToString();
        AdZoneBll az = new AdZoneBll();
        string Path = "";
        try
        {
            // A bad zone id or missing zone row returns before the file is opened, so the callers'
            // zone loops go on.
            Path = az.GetSingeAdZone(int.Parse(ZoneID)).Rows[0]["ZoneJsName"].ToString();
        }
        catch { return; }
        Path = Server.MapPath("..") + "/AD/" + Path;
        StringBuilder str1 = new StringBuilder();
        StringBuilder strBld1 = new StringBuilder();
        string row;
        try
        {

            using (StreamReader sr = new StreamReader(Path, Encoding.GetEncoding("GB2312")))
            {
                while ((row = sr.ReadLine()) != null)
                {

                    strBld1.Append(row + "\r\n");

                }
                sr.Close();
            }
        }
        catch (Exception ex)
        {
            MelneNex.Common.StaticFun.WriteErrorLog(ex);
            MessageBox.Show(this, ex.Message);
        }
        try
        {

            // Whole marker lines, so that one ad's name is not found in another's that starts with it.
            string str = startstr.Trim() + ADName.Trim() + "\r\n";
            string str2 = endstr.Trim() + ADName.Trim() + "\r\n";
            string strvalue = "";
            string strTemp = strBld1.ToString();
            int firstIndex = strTemp.IndexOf(str);//起始位置
            // When the start marker is absent IndexOf gives -1 and the text is written back
            // unchanged.
            if (firstIndex > 0)
            {
                // The end marker search starts from the top of the file, so the end marker must
                // come after the start marker or Substring throws and the catch leaves the file as it is.
                strvalue = strTemp.Substring(firstIndex, strTemp.IndexOf(str2) - firstIndex + str2.Length);

                if (strTemp.Contains(strvalue))//存在时替换掉
                {
                    // Replace removes every identical copy of the cut text in one pass.
                    strTemp = strTemp.Replace(strvalue, "");
                }
            }

            // If reading failed, str1 stays empty and the write below empties the zone file.
            str1.Append(strTemp);

        }
        catch (Exception ex)
        {
            MelneNex.Common.StaticFun.WriteErrorLog(ex);
            MessageBox.Show(this, ex.Message);
            // A failure while cutting returns before the write, so the file keeps its old content.
            return;
        }
        try
        {

            using (StreamWriter sw = new StreamWriter(Path, false, Encoding.GetEncoding("GB2312")))  //不追加到文件，追加使用true
            {

                sw.WriteLine(str1);
                sw.Flush();
                sw.Close();

            }

        }
        catch (Exception ex)
        {
            MelneNex.Common.StaticFun.WriteErrorLog(ex);
            MessageBox.Show(this, ex.Message);
        }
    }

    /// <summary>
    /// Marker prefixes; followed by an ad name they form the lines that bracket that ad's block in
    /// a zone script.
    /// </summary>
    private string startstr = "//-----------------------开始";
    private string endstr = "//-----------------------结束";

}
