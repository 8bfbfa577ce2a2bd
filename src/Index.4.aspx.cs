/*
 * Member home page that decides which menu blocks of the bound template are visible. Page_Init
 * binds the MemberIndex template, hides the blocks that the user's group power string does not
 * grant, and hides the seller-side blocks for the guest account. Page_Load then shows the shop
 * links for users who own a shop and toggles the OpenShop element. It runs the power check a
 * second time, so those hides override anything shown earlier. Finally it copies the mainurl tail
 * of the request URL into m_mainUrl.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.Admin;
using MelneNex.Web.Shop.Member;



    public partial class Member_Index : Member
    {
        /// <summary>
        /// Holds everything in the request URL after the last mainurl= occurrence; it stays empty
        /// when no mainurl value is given.
        /// </summary>
        public string m_mainUrl = "";
        /// <summary>
        /// Shop of the current user; zero or less means the user has no shop.
        /// </summary>
        public int m_shopid = 0;

        protected void Page_Init(object sender, EventArgs e)
        {
            // Any exception in these steps is reduced to its message and passed to WriteTemErrMsg,
            // and the steps after the failing one do not run.
            try
            {
                Template.BindTemplateToPage(this.Page, "MemberIndex");
                ShowBuyerSaler();                
                ShowPreView();//初始化游客模式
            }
            catch (Exception er)
            {
                WriteTemErrMsg(er.Message.ToString());
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            bool isShowOpenShopLink = true;
            m_shopid = user.ShopID;
            Control Lmyshop = this.Page.FindControl("Lmyshop");
            // With a shop, both links carry its ID and the user as seller; for example, ShopID 12
            // and UserID 5 give ShopIndex.aspx?ShopID=12&SalerID=5, and the hidden ExistShop field
            // is set to 1.
            if (m_shopid > 0)
            {
                isShowOpenShopLink = false;
                goMyShop.Visible = true;
                this.ExistShop.Value = "1";
                goMyShop.NavigateUrl = "../Store/ShopIndex.aspx?ShopID=" + m_shopid.ToString() + "&SalerID=" + user.UserID + "";
                RepairMyShop.NavigateUrl = "../Store/ShopEdit.aspx?ShopID=" + m_shopid.ToString() + "&SalerID=" + user.UserID + "";
                RepairMyShop.Visible = true;
                Lmyshop.Visible = true;
            }
            else {
                Lmyshop.Visible = false;
            }
            
            // The open-shop element is shown only when the user has no shop; the null check lets a
            // template leave it out.
            HtmlGenericControl addShop = (HtmlGenericControl)this.Page.FindControl("OpenShop");
            if(addShop!=null)
                addShop.Visible = isShowOpenShopLink;

            // ShowBuyerSaler runs again here as the first operand, so Lmyshop, made visible above,
            // is hidden once more when the group power lacks allowopenshop or showsaler.
            if (this.ShowBuyerSaler() && m_shopid > 0)
            {
                HtmlGenericControl OpenshopLi = (HtmlGenericControl)this.Page.FindControl("Lmyshop");
                if (OpenshopLi != null)
                    OpenshopLi.Visible = true;
            }

            if (Fetch.Get("mainurl") != String.Empty)
            {
                string url = this.Page.Request.Url.ToString();
                // The search runs on the lower-cased URL but the cut comes from the original, so
                // case is kept. The offset of 8 skips the seven letters of mainurl and the equals
                // sign, so Index.aspx?mainurl=Order.aspx?id=3 yields Order.aspx?id=3, including
                // any later parameters.
                int index = url.ToLower().LastIndexOf("mainurl");
                string mainURL = url.Substring(index + 8);
                m_mainUrl = mainURL;
            }
        }

        protected bool ShowBuyerSaler()
        {
            // Each right is tested with Contains on the whole power string, so a name matches
            // anywhere in it, including inside a longer name.
            string GroupPower = user.GetGroupPower("GroupPower");//功能权限

            //购物新模块新需增加
            if (!GroupPower.Contains("showbuy"))
            {
                // Controls looked up here without a null check must exist in the bound template,
                // otherwise a NullReferenceException is raised.
                this.Page.FindControl("Lbuyer").Visible = false;
            }

            //客户管理
            if (!GroupPower.Contains("showsaler")||!GroupPower.Contains("useclientrelation"))
            {
                this.Page.FindControl("LClientRelation").Visible = false;
            }

            //我要开店
            Control Lmyshop = this.Page.FindControl("Lmyshop");
            if (!GroupPower.Contains("allowopenshop"))
                Lmyshop.Visible = false;
            

            //当系统参数设定中允许“增值操作赠送积分”时显示该列
            if (StaticFun.IsNull(StaticFunApp.ShopConfig["ShowScore"]) == "1")
            {
                // The present-exp column is shown only when the shop setting ShowScore is 1;
                // nothing here hides it.
                this.Page.FindControl("L_a_PresentExp").Visible = true;
            }

            //如果控制不允许销售则隐藏销售中心和管理商铺和申请开店
            if (!GroupPower.Contains("showsaler"))
            {
                // Without the seller right, the seller, shop-management and open-shop blocks are
                // all hidden, whatever allowopenshop grants.
                this.Page.FindControl("Lsaler").Visible = false;
                this.Page.FindControl("Lmanageshop").Visible = false;
                Lmyshop.Visible = false;
            }

            // 控制库存管理
            if (!GroupPower.Contains("stockmanage"))
            {
                this.Page.FindControl("LStock").Visible = false;
            }

            //控制销售工具
            if (GroupPower.Contains("promotionmanage"))
            {
                // Promotion tools are only ever made visible here, each behind a null check, so a
                // template may leave any of them out.
                if (this.Page.FindControl("LPromotion_ProductScore") != null)
                    this.Page.FindControl("LPromotion_ProductScore").Visible = true;
                if (this.Page.FindControl("LPromotion_ProductPromotion") != null)
                    this.Page.FindControl("LPromotion_ProductPromotion").Visible = true;
                if (this.Page.FindControl("LPromotion_ManageOrder") != null)
                    this.Page.FindControl("LPromotion_ManageOrder").Visible = true;
                if (this.Page.FindControl("LPromotion_SaleView") != null)
                    this.Page.FindControl("LPromotion_SaleView").Visible = true;
                if (this.Page.FindControl("LPromotion_SaleOrderView") != null)
                    this.Page.FindControl("LPromotion_SaleOrderView").Visible = true;
            }

            //控制财务管理
            if (!GroupPower.Contains("financemanage"))
            {
                this.Page.FindControl("LFinance").Visible = false;
            }            
           
            return false;
        }

        public void ShowPreView()
        {
            // Only the account whose user name is the guest name gets the seller, open-shop,
            // shop-management and credit-management blocks hidden.
            if (user.UserName == "游客")
            {
                Control Lsaler = this.Page.FindControl("Lsaler");
                Control Lmyshop = this.Page.FindControl("Lmyshop");
                Control Lmanageshop = this.Page.FindControl("Lmanageshop");
                Control Lmanagecredit = this.Page.FindControl("LManagecredit");
                Lsaler.Visible = false;
                Lmyshop.Visible = false;
                Lmanageshop.Visible = false;
                Lmanagecredit.Visible = false;

            }
        }
    }
