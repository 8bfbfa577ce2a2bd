/*
 * Shows one request record chosen by RequestID, together with the requester's profile and credit,
 * and lets visitors leave a message. Page_PreInit binds the RequestDetail template before the page
 * builds its controls. Page_Load parses RequestID on every request, but only the first load does
 * the rest: it reads the row through Shop_Request, fills labels and hidden fields, loads the
 * requester's profile through UserInfoBll, and increments the click count. LeaveMessage reads
 * those hidden fields (shop, request, requester ID and nickname) on postback to build the
 * Shop_Message record. ShowEidtProudctLink and BandRequest_Class write HTML straight to the
 * response.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using MelneNex.Common;
using MelneNex.Web.Shop;
using MelneNex.Web;
namespace MelneNex.Web.Shop
{
    public partial class Shop_Auction_request_item_detail : MelneNex.Web.Shop.Shop
    {
        /// <summary>
        /// Remaining time taken from the LeftTime column and clamped at 0. It is set only on the
        /// first load, so it stays 0 on postbacks.
        /// </summary>
        public int m_lefttime = 0;
        public string PUnit = "";
        /// <summary>
        /// RequesterID of the loaded row; ShowEidtProudctLink compares the current user with it. It
        /// is filled only on the first load, so it is 0 during a postback.
        /// </summary>
        public int m_salerid = 0;
        /// <summary>
        /// Category ID text from the row, echoed into h_ClassID. BandRequest_Class parses a
        /// category ID with int.Parse, which throws on non-numeric text.
        /// </summary>
        public string ClassID = "0";
        public int RequestID = 0;
        /// <summary>
        /// Template binding errors are caught and passed to WriteTemErrMsg, so a bad template does
        /// not stop the page here.
        /// </summary>
        protected void Page_PreInit(Object sender, EventArgs e)
        {
            try
            {
           
                MelneNex.Web.Template.BindTemplateToPage(Page, "RequestDetail");
            }
            catch (Exception ex)
            {
                WriteTemErrMsg(ex.Message.ToString());
            }

        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included.
            ShowCityArea();
            // Request[...] also searches form, cookie and server values, but the parse reads only
            // the query string. If the value comes from elsewhere, QueryString gives null and
            // Convert.ToInt32(null) returns 0.
            if (Request["RequestID"] != null && Request["RequestID"] != "")
                RequestID = Convert.ToInt32(Request.QueryString["RequestID"]);
            if (!IsPostBack)
            {
                // Response.End ends the request, so no later code runs with an ID of 0 or with an
                // empty table.
                if (RequestID == 0)
                {
                    Response.Write("对不起，没有你所要请求的求购商品");
                    Response.End();
                }

                h_product_id.Value = RequestID.ToString();
                MelneNex.Web.Shop_Request request = new MelneNex.Web.Shop_Request();
                DataTable dt = request.GetRequestByID(RequestID);
                if (dt.Rows.Count == 0)
                {
                    Response.Write("对不起，找不到你所要请求的求购商品数据");
                    Response.End();
                }
                // A negative value, for example -5, is shown as 0.
                m_lefttime = Convert.ToInt32(dt.Rows[0]["LeftTime"]);
                if (m_lefttime < 0)
                {
                    m_lefttime = 0;
                }
                m_salerid = int.Parse(dt.Rows[0]["RequesterID"].ToString());
                product_name.Text = dt.Rows[0]["RequestTitle"].ToString();
                product_image.Attributes.Add("onload", "ResizeImage(this,200,200)");

                // File.Exists runs only when the URL column is empty. It then tests a folder path,
                // for which it returns false, so the placeholder is chosen exactly when
                // UploadImageUrl is empty. A non-empty URL is used as stored.
                if (dt.Rows[0]["UploadImageUrl"].ToString() == "" && !File.Exists(Server.MapPath("") + "//" + dt.Rows[0]["UploadImageUrl"].ToString()))
                    Showproduct_image.HRef = product_image.ImageUrl = "Images/nopicture.gif";
                else
                    Showproduct_image.HRef = product_image.ImageUrl = dt.Rows[0]["UploadImageUrl"].ToString();
                ClassID = dt.Rows[0]["RequestCategoryID"].ToString();

                h_ClassID.Value = ClassID.ToString();

                product_place.Text = dt.Rows[0]["RequestPlace"].ToString();
                product_num.Text = dt.Rows[0]["RequestNumber"].ToString();
                product_hits.Text = dt.Rows[0]["RequestClick"].ToString();
                product_intro.Text = dt.Rows[0]["Description"].ToString();
                product_price.Text = dt.Rows[0]["Price"].ToString();
                Product_Remark.Text = dt.Rows[0]["Remark"].ToString();
                Product_CreateDate.Text = "开始时间：" + dt.Rows[0]["CreateDate"].ToString();
                Product_EndDate.Text = "结束时间：" + dt.Rows[0]["EndDate"].ToString();
                PUnit = dt.Rows[0]["Unit"].ToString();


                // After sign-in, the login link returns to the page's full current URL.
                userlogin.NavigateUrl = "Passport/Login.aspx?ComeUrl=" + this.Page.Request.Url.ToString();


                // These hidden fields survive the postback and carry the request ID, price, title
                // and requester ID to LeaveMessage.
                h_product_id.Value = RequestID.ToString();
                h_product_price.Value = product_price.Text;
                h_productname.Value = product_name.Text;
                h_saler_id.Value = m_salerid.ToString();
                // The requester sees a different message-button caption from the one other
                // visitors see.
                if (user != null)
                {
                    if (user.UserID == m_salerid)
                        GuestBook.Text = "向所有买家留言";
                    else
                        GuestBook.Text = "向求购者买家留言";
                }


                UserInfoBll userInfo = new UserInfoBll();
                DataTable saleShopInfo = new DataTable();
                // The block below reads row 0 of this table, so it assumes the requester has a
                // profile row.
                saleShopInfo = userInfo.GetShopUserBaseInfoByUserID(m_salerid);

                ConectMe1.UserID = m_salerid;

                // Profile details are filled only for a signed-in visitor (UserID above 0);
                // anonymous visitors get none of them.
                if (user.UserID > 0)
                {
                    int sShopID = Convert.ToInt32(saleShopInfo.Rows[0]["ShopID"].ToString());

                    // A ShopID of 0 or less makes the link use the requester's user ID and leaves
                    // h_shop_id empty, which LeaveMessage then reads as shop 0.
                    if (sShopID > 0)
                    {
                        GoToShop.NavigateUrl = "Shop/" + saleShopInfo.Rows[0]["ShopID"].ToString();
                        h_shop_id.Value = sShopID.ToString();
                    }
                    else
                        GoToShop.NavigateUrl = "Shop/" + m_salerid;
                    shop_ownername.Text = saleShopInfo.Rows[0]["UserName"].ToString();
                    h_saler_nickname.Value = shop_ownername.Text;

                    shop_ownername.NavigateUrl = "Shop/" + m_salerid;
                    // Each credit label shows the number followed by a displayStar call with the
                    // same value as an integer. A credit of 12 renders "12&nbsp;" followed by
                    // displayStar(12).
                    shop_saler_credit.Text = saleShopInfo.Rows[0]["SaleCrediet"].ToString()
                                 + "&nbsp;<script type='text/javascript'>displayStar("
                         + Convert.ToInt32(saleShopInfo.Rows[0]["SaleCrediet"])
                         + ")</script>";
                    shop_buyer_credit.NavigateUrl = shop_saler_credit.NavigateUrl = "Shop/" + m_salerid;
                    shop_buyer_credit.Text = saleShopInfo.Rows[0]["BuyCrediet"].ToString()
                             + "&nbsp;<script type='text/javascript'>displayStar("
                             + Convert.ToInt32(saleShopInfo.Rows[0]["BuyCrediet"])
                             + ")</script>";


                    ShowMemberIdentify1.PersonIdentify = saleShopInfo.Rows[0]["AuthenticationType"].ToString();
                    ShowMemberIdentify1.CompanyIdentify = saleShopInfo.Rows[0]["CompanyIdentify"].ToString();
                    ShowMemberIdentify1.MobileIdentify = saleShopInfo.Rows[0]["MobileIdentify"].ToString();
                    ShowMemberIdentify1.BandShopIdentify = saleShopInfo.Rows[0]["BandShopIdentify"].ToString();
                    ShowMemberIdentify1.PrePayIdentify = saleShopInfo.Rows[0]["OtherIdentify1"].ToString();

                    saler_reg_date.Text = saleShopInfo.Rows[0]["RegTime"].ToString();
                }




                Message_Content.Attributes.Add("onClick", "displayMessageBtn();");

                // Each first-load view adds one to the request's click count; postbacks do not.
                request.UpdateRequestClick(RequestID);
                if (user != null)
                {
                    Message_Panel1.Visible = false;
                    Message_Panel2.Visible = true;
                }

            }
        }
        /// <summary>
        /// 留言向卖家发站内短信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void LeaveMessage(object sender, EventArgs e)
        {
            // A wrong captcha gets an alert and a step back in history. With a correct one, a
            // message is inserted only if the user is set, the content is non-empty and UserName
            // is non-empty; if any of these fail, nothing is inserted.
            if (CheckValidateCode())
            {
                int saler_shopID = 0;//留言卖家店铺ID
                int saler_userID = 0;//留言卖家ID
                int buyer_userID = 0;//留言买家ID
                int requestID = 0;//商品ID

                string buyOrSaler = "saler";
                string messageContent = Message_Content.Text;
                //如果会员已经登录

                if (user != null && messageContent != "" && user.UserName != "")
                {

                    buyer_userID = user.UserID;

                    // An empty hidden field leaves its ID at 0.
                    if (h_shop_id.Value != "")
                        saler_shopID = Convert.ToInt32(h_shop_id.Value);
                    if (h_product_id.Value != "")
                        requestID = Convert.ToInt32(h_product_id.Value);
                    if (h_saler_id.Value != "")
                        saler_userID = Convert.ToInt32(h_saler_id.Value);
                    // The requester writing on their own request is tagged "buyer", and everyone
                    // else "saler". The record carries this marker along with both user IDs.
                    if (user.UserID == saler_userID)
                        buyOrSaler = "buyer";

                    Shop_Message sm = new Shop_Message();
                    messageContent = Server.HtmlEncode(messageContent);
                    // The request ID goes in twice: from h_product_id and from the RequestID field
                    // parsed in Page_Load. On a normal postback both hold the same query value.
                    sm.InsertMessage(2, requestID, saler_shopID, buyer_userID, false, messageContent, user.UserName, saler_userID, h_saler_nickname.Value, buyOrSaler, RequestID);
                    // After the alert, history.go(-1) returns the browser to the previous page;
                    // Response.End stops the rest of the page from rendering.
                    Response.Write("<script>alert('留言成功!');history.go(-1);</script>");
                    Response.End();
                }
            }
            else
            {
                Response.Write("<script>alert('验证码出错!请重新填写！');history.go(-1);</script>");
                Response.End();
            }
        }
        public bool CheckValidateCode()
        {
            // The comparison ignores case. With no code in the session, the check fails.
            return this.Session["CheckCode"] != null && string.Compare(this.Session["CheckCode"].ToString(), CheckCode.Text, true) == 0;
        }

        /// <summary>
        /// Writes a complaint link for this request, or an edit link when the current user is the
        /// requester. Because m_salerid is set only on the first load, a postback always writes the
        /// complaint link.
        /// </summary>
        public  void ShowEidtProudctLink()
        {
            string Retstr = "<a href=\"Member/Shop_Complain.aspx?type=myRequest&RequestID="+RequestID.ToString()+"\">举报该求购商品</a>";
            if (user != null)
            {
                if (user.UserID == m_salerid)
                    Retstr = "<a href=\"shop_request_productEdit.aspx?RequestProductID=" + RequestID.ToString() + "\">编辑</a>";
            }
            Response.Write(Retstr);
        }
        /// <summary>
        /// Writes a breadcrumb list: a fixed link to all categories, then one Browse_Offer link per
        /// returned path row, in the order the rows come back. int.Parse throws on a non-numeric
        /// ClassID.
        /// </summary>
        protected void BandRequest_Class(string ClassID)
        {
            MelneNex.Web.Shop_Class shop_class = new MelneNex.Web.Shop_Class();
            DataTable dt = shop_class.GetClassMapPathByParentID(int.Parse(ClassID));
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("<ul class=\"PathLinks\">");
            strBuilder.Append("  <li><a href=\"CategoryList.aspx\" target='_self'>所有分类</a></li>");
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    strBuilder.Append("<li><a href=\"Browse_Offer.aspx?ClassID=" + dt.Rows[i]["ClassID"].ToString() + "\">" + dt.Rows[i]["ClassName"].ToString() + "</a></li>");

                }
            }
            strBuilder.Append("</ul>");

            Response.Write(strBuilder.ToString());
        }


    }
}
