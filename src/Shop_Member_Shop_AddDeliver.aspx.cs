/*
 * Form page where a member creates or edits a delivery template with four carrier sections, each
 * holding a default fee, an increment and optional per-area rows. On a first request GetData
 * builds each section's HTML from a format string with two slots. It fills them empty or, when
 * action=save names a stored template, from the template's XML through BindDataToPage, which also
 * emits script calls that recreate the area rows in the browser. The checkbox markup for each
 * carrier is built the same way. On postback SetData inserts or updates the template from the
 * posted fields, then redirects to the template list unless it stops to show an alert.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using MelneNex.Common;
using MelneNex.Data;

public partial class Shop_Member_Shop_AddDeliver : MelneNex.Web.Shop.Member.Member
{
    protected string defaultstyle = "";
    /// <summary>
    /// Current member's ID, set on every load and used for both the lookup and the insert.
    /// </summary>
    public int m_UserID = 0;

    protected void Page_Load(object sender, EventArgs e)
    {
        // The inherited connection serves only the skin lookup and is closed straight after.
        MelneNex.Web.SysLabel myLable = new MelneNex.Web.SysLabel(conn);
        defaultstyle = myLable.GetDefaultIndexCss("Member");
        conn.CloseConn();
        m_UserID = user.UserID;

        // A first request renders the form; every postback goes to SetData instead, so the form
        // HTML is not rebuilt then.
        if (!IsPostBack)
        {
            GetData();
        } else {
            SetData();
        }

    }
    //通过get传递参数过来后创建页面初始数据
    protected void GetData() {
        //新增方式
        string strOrdPostItemC = "<ol id=\"postFastItems\" prefix=\"postFast\"><li id=\"defaultPostFastItem\" style=\"background:#F3FEED;\">" + Language.GetMemberMsg("Deliver/SetFreight")
                + "<input type=\"text\" id=\"defaultPostFastFee\" name=\"postfast_default\" {0} size=\"6\" maxlength=\"6\" class=\"required validate-float-range-0.01-999.99\" title=\"" + Language.GetMemberMsg("Deliver/LargeFreight") + "\"/>" + Language.Get("Compare/Yuan") + ",&nbsp;&nbsp;&nbsp;&nbsp;" + Language.GetMemberMsg("Deliver/OneFreight")
                + "<input type=\"text\" id=\"defaultPostFastIncrement\" name=\"postfast_increment\" {1} size=\"6\" maxlength=\"6\" value=\"0.0\"  title='" + Language.GetMemberMsg("Deliver/SmallFreight") + "'/>" + Language.Get("Compare/Yuan") + "</li></ol>";
        // Each section string has {0} and {1} slots inside its two input tags for the fee and
        // increment value attributes. The strings contain no other braces, and each must pass
        // through string.Format exactly once, either in BindDataToPage or in the first-load branch
        // below.
        string strOrdItemC = "<ol id=\"ordItems\" prefix=\"ord\"><li id=\"defaultOrdItem\" style=\"background:#F3FEED;\">" + Language.GetMemberMsg("Deliver/SetFreight")
            + "<input type=\"text\" id=\"defaultOrdFee\" name=\"ordpost_default\" {0} size=\"6\" maxlength=\"6\"  title=\"" + Language.GetMemberMsg("Deliver/LargeFreight") + "\"/>" + Language.Get("Compare/Yuan") + ",&nbsp;&nbsp;&nbsp;&nbsp;" + Language.GetMemberMsg("Deliver/OneFreight")
            + "<input type=\"text\" id=\"defaultOrdIncrement\" name=\"ordpost_increment\" {1} size=\"6\" maxlength=\"6\" value=\"0.0\" title='" + Language.GetMemberMsg("Deliver/SmallFreight") + "'/>" + Language.Get("Compare/Yuan") + "</li></ol>";
        string strCorpFastItemC = "<ol id=\"corpFastItems\" prefix=\"corpFast\"><li id=\"defaultCorpFastItem\" style=\"background:#F3FEED;\">" + Language.GetMemberMsg("Deliver/SetFreight")
            + "<input type=\"text\" id=\"defaultCorpFastFee\" name=\"corpfast_default\" {0} size=\"6\" maxlength=\"6\"  title=\"" + Language.GetMemberMsg("Deliver/LargeFreight") + "\"/>" + Language.Get("Compare/Yuan") + ",&nbsp;&nbsp;&nbsp;&nbsp;" + Language.GetMemberMsg("Deliver/OneFreight")
            + "<input type=\"text\" id=\"defaultCorpFastIncrement\" name=\"corpfast_increment\" {1} size=\"6\" maxlength=\"6\" value=\"0.0\" title='" + Language.GetMemberMsg("Deliver/SmallFreight") + "'/>" + Language.Get("Compare/Yuan") + "</li></ol>";
        string strEmsItemC = "<ol id=\"emsItems\" prefix=\"ems\"><li id=\"defaultEmsItem\" style=\"background:#F3FEED;\">" + Language.GetMemberMsg("Deliver/SetFreight")
            + "<input type=\"text\" id=\"defaultEmsFee\" name=\"ems_default\" {0} size=\"6\" maxlength=\"6\"  title=\"" + Language.GetMemberMsg("Deliver/LargeFreight") + "\"/>" + Language.Get("Compare/Yuan") + "，&nbsp;&nbsp;&nbsp;&nbsp;" + Language.GetMemberMsg("Deliver/OneFreight")
            + "<input type=\"text\" id=\"defaultEmsIncrement\" name=\"ems_default_increment\" {1} size=\"6\" maxlength=\"6\" value=\"0.0\" title='" + Language.GetMemberMsg("Deliver/SmallFreight") + "'/>" + Language.Get("Compare/Yuan") + "</li></ol>";
        //默认加载方式
        bool bFirstLoad = true;
        // The checkbox markup uses {0} for the checked attribute, and its onclick shows or hides
        // that carrier's area.
        string hasOrdinaryStr = "<input id=\"hasOrdinary\" name=\"has_ordinary\" type=\"checkbox\" value=\"true\" {0} onclick=\"displayArea(this, _$('ordArea'))\" />";
        string hasPostFastStr = "<input id=\"hasPostFast\" name=\"has_post_fast\" type=\"checkbox\" value=\"true\" {0} onclick=\"displayArea(this, _$('postFastArea'))\" />";
        string hasCorpFastStr = "<input id=\"hasCorpFast\" name=\"has_corp_fast\" type=\"checkbox\" value=\"true\" {0} onclick=\"displayArea(this, _$('corpFastArea'))\" />";
        string hasEmsStr = "<input id=\"hasEms\" name=\"has_ems\" type=\"checkbox\" value=\"true\" {0} onclick=\"displayArea(this, _$('emsArea'))\" />";
        //如果参数不为空，调用GetPostageTemplate方法并将取回的值写入页面
        if (Request["action"] != null && Request["action"] != "")
        {
            // Only action=save with a non-empty DeliverID loads data. int.Parse throws on a
            // non-numeric ID, and the lookup receives m_UserID along with the ID.
            if (Request["action"] == "save" && Request["DeliverID"] != null && Request["DeliverID"] != "")
            {
                int iDeliverID = int.Parse(Request["DeliverID"]);
                MelneNex.Web.Shop_DeliverType myType = new MelneNex.Web.Shop_DeliverType();
                DataTable dtx = myType.GetDeliverTypeByUserIDTypeID(m_UserID, Request["DeliverID"]);
                if (dtx != null && dtx.Rows.Count > 0)
                {
                    //名称和备注
                    this.deliver_project_name.Text = dtx.Rows[0]["TypeName"].ToString();
                    this.deliver_msg.Text = dtx.Rows[0]["Intro"].ToString();

                    // The stored XML is read as root/project/deliver elements told apart by their
                    // name attribute, one per carrier; an empty string keeps the defaults, and
                    // malformed XML makes LoadXml throw.
                    string strPostages = dtx.Rows[0]["DeliverAraa"].ToString();
                    if (strPostages != "")
                    {
                        XmlDocument xd = new XmlDocument();
                        xd.LoadXml(strPostages);

                        //平邮(Element/mail)
                        XmlNode mail = xd.SelectSingleNode("root/project/deliver[@name=\"平邮\"]");
                        //邮政快递（Element/express）
                        XmlNode express = xd.SelectSingleNode("root/project/deliver[@name=\"邮政快递\"]");
                        //其它快递（Element/quick）
                        XmlNode quick = xd.SelectSingleNode("root/project/deliver[@name=\"其它快递\"]");
                        //EMS(Element/ems)
                        XmlNode ems = xd.SelectSingleNode("root/project/deliver[@name=\"EMS\"]");

                        //根据各个要素来构建页面上的相应的部分，同时根据构建出的代码替换掉默认的运费代码部分
                        //并且绑定相应的数据到构建出来的html代码中
                        strEmsItemC = BindDataToPage(strEmsItemC, ems, "emsItems", "emsPrefix");
                        // Carriers map to sections as follows: 平邮 to ordItems, 邮政快递 to
                        // postFastItems, 其它快递 to corpFastItems and EMS to emsItems; a carrier
                        // missing from the XML gets empty slots.
                        strCorpFastItemC = BindDataToPage(strCorpFastItemC, quick, "corpFastItems", "corpFastPrefix");
                        strOrdItemC = BindDataToPage(strOrdItemC, mail, "ordItems", "ordPrefix");
                        strOrdPostItemC = BindDataToPage(strOrdPostItemC, express, "postFastItems", "postFastPrefix");

                        //当模板数据中存在相应的数据的时候，选择checkBox
                        bFirstLoad = false;
                        // Setting bFirstLoad to false keeps the branch below from formatting the
                        // sections a second time; a checkbox is ticked only when its carrier
                        // exists in the XML.
                        if (mail != null) this.hasOrdinary.Text = string.Format(hasOrdinaryStr, "checked");
                        if (express != null) this.hasPostFast.Text = string.Format(hasPostFastStr, "checked");
                        if (quick != null) this.hasCorpFast.Text = string.Format(hasCorpFastStr, "checked");
                        if (ems != null) this.hasEms.Text = string.Format(hasEmsStr, "checked");
                    }

                }
            }
        }
        
        //如果还是首次加载页面的话,那么需要将页面上的默认的运费设置部分代码显示在页面上
        //否则，通过bindDataToPage方法来将构建出来模板运费设置部分显示
        if (bFirstLoad)
        {
            //设置默认运费
            strEmsItemC = string.Format(strEmsItemC, "", "");
            strCorpFastItemC = string.Format(strCorpFastItemC, "", "");
            strOrdItemC = string.Format(strOrdItemC, "", "");
            strOrdPostItemC = string.Format(strOrdPostItemC, "", "");
        }
        this.ordpost_update.Text = strOrdItemC;
        this.postfast_update.Text = strOrdPostItemC;
        this.ems_update.Text = strEmsItemC;
        this.corpfast_update.Text = strCorpFastItemC;
        
        //复选框显示
        
        if (this.hasOrdinary.Text == "")
        {
            // Checkboxes not ticked above still have empty text and receive the unchecked markup
            // here.
            this.hasOrdinary.Text = string.Format(hasOrdinaryStr, "");
        }
        if (this.hasPostFast.Text == "")
        {
            this.hasPostFast.Text = string.Format(hasPostFastStr, "");
        }
        if (this.hasCorpFast.Text == "")
        {
            this.hasCorpFast.Text = string.Format(hasCorpFastStr, "");
        }
        if (this.hasEms.Text == "")
        {
            this.hasEms.Text = string.Format(hasEmsStr, "");
        }
    }

    /// <summary>
    /// 打印前语句创建页面上的运费控件部分代码，并为其绑定相应数据
    /// </summary>
    /// <param name="ReplaceStr">需要插入数据的页面上预置语句</param>
    /// <param name="xn">下面层次的条目</param>
    /// <param name="ItemType">标签类型到页面 如"postItems"</param>
    /// <param name="ItemPrefix">使用的前缀　如"post"</param>
    /// <returns></returns>
    protected string BindDataToPage(string ReplaceStr, XmlNode xn, string ItemType, string ItemPrefix)
    {
        // With a node, both slots become HTML-attribute-encoded value attributes, so default="8"
        // and defIncrement="2" yield value="8" and value="2". Both attributes must be present,
        // otherwise reading Value throws.
        if (xn != null)
        {
            ReplaceStr = string.Format(ReplaceStr
                                , "value=\"" + HttpUtility.HtmlAttributeEncode(xn.Attributes["default"].Value) + "\""
                                , "value=\"" + HttpUtility.HtmlAttributeEncode(xn.Attributes["defIncrement"].Value) + "\"");

            // Any child node, not only item elements, opens the script block, and every item must
            // have area, price and increment children, otherwise SelectSingleNode returns null and
            // InnerXml throws.
            if (xn.HasChildNodes)
            {
                //获取下面层次的条目
                XmlNodeList xlmailList = xn.SelectNodes("item");
                // Values are JS-encoded twice because they sit in single quotes inside the
                // double-quoted string that setTimeout evaluates, so they are unescaped twice:
                // O'Hare is written as O\\\'Hare, read as O\'Hare in the string and runs as
                // O'Hare.
                ReplaceStr += "<script type=\"text/javascript\">" + Environment.NewLine;
                // Each item becomes a delayed createPostageItem call with the section's list
                // element, the three values and the prefix as a bare script identifier; timeout is
                // a variable the client page must define.
                foreach (XmlNode iMail in xlmailList)
                {
                    //取得新条目的源头，用于写入页面上预置的运费设置控件
                    ReplaceStr += "window.setTimeout(\"createPostageItem(_$('" + ItemType + "'), '"
                    + JsEncode(JsEncode(iMail.SelectSingleNode("area").InnerXml)) + "', '"
                    + JsEncode(JsEncode(iMail.SelectSingleNode("price").InnerXml)) + "', '"
                    + JsEncode(JsEncode(iMail.SelectSingleNode("increment").InnerXml)) + "', "
                    + ItemPrefix + ");\", timeout)" + Environment.NewLine;

                }
                ReplaceStr += "</script>" + Environment.NewLine;
            }
        }
        else
        {
            // A carrier absent from the XML keeps its inputs without values, as on a first load.
            ReplaceStr = string.Format(ReplaceStr, "", "");
        }
        return ReplaceStr;
    }

    /// <summary>
    /// Backslashes are escaped first so that backslashes added by later steps are not doubled; &lt;
    /// and &gt; become \x3C and \x3E so no closing script tag can appear, and line breaks become \r
    /// and \n.
    /// </summary>
    private static string JsEncode(string s)
    {
        return s.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\"")
            .Replace("<", "\\x3C").Replace(">", "\\x3E").Replace("\r", "\\r").Replace("\n", "\\n");
    }

    //设置POST/GET来的相应的运费数据
    protected void SetData()
    {
        // Without an action, nothing is saved and no redirect happens.
        if (Request["action"] != null)
        {
            MelneNex.Web.Shop_DeliverType deliverType = new MelneNex.Web.Shop_DeliverType();
            switch (Request["action"])
            {
                case "add":
                    //添加运费模板的时候需要先判断是否已经超过添加的上限
                    if (!deliverType.CheckSalerDeliverTypeLimit(4, m_UserID))
                    {
                        Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "alert", "<script>alert(\"" + Language.GetMemberMsg("Deliver/NotDe") + "\");</script>");
                        return;
                    }
                    else
                    {
                        // The insert uses only the posted name and note, with zero for the two
                        // numeric arguments.
                        deliverType.InsertDeliverType(false, Request["deliver_project_name"], 0, 0, Request["deliver_msg"], m_UserID, true);
                        // Coming from the publish page, a success alert closes the window and
                        // loads Add_Products.aspx, and the method returns before the redirect.
                        if (Request["from"] == "publish") {
                            Page.ClientScript.RegisterStartupScript(Page.GetType(),"alert","<script>alert('"+MelneNex.Common.Language.GetAdminMsg("Common/AddSuccess")+"');window.close();window.location.href='../Add_Products.aspx';</script>");
                            return;
                        }
                    }
                    break;
                case "save":
                    //更新操作
                    if (Request["DeliverID"] != null && Request["DeliverID"] != "")
                    {
                        // int.Parse throws on a non-numeric DeliverID; an empty one skips the
                        // update but still redirects.
                        int iDeliverTypeID = int.Parse(Request["DeliverID"]);
                        deliverType.UpDateDeliverType(iDeliverTypeID, false, Request["deliver_project_name"], 0, 0, Request["deliver_msg"]);
                    }
                    break;
            }
            // Reached after a save, an add not coming from the publish page, or any other action
            // value.
            Response.Redirect("Shop_DeliverType.aspx");
        }
    }
}
