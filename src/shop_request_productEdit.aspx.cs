/*
 * Lets a member edit an existing purchase request in the shop. On first load, BandDataBase reads
 * the record named by the RequestProductID query value and fills the form. It also splits the
 * stored place into a province and a city, and builds a category path label. On submit,
 * submit_btn_click reads the form back and joins province and city again. It then calls
 * UploadPhoto, keeping the old image if it returns an empty path, and updates the record with
 * RequestID, redirecting on success.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using MelneNex.Web.Shop;
using MelneNex.Common;
using MelneNex.Web;

public partial class Shop_Auction_shop_request_productEdit : MelneNex.Web.Shop.Shop
{
    /// <summary>
    /// Set on every request, including postbacks. The update in submit_btn_click depends on this
    /// value, because BandDataBase only runs on the first load.
    /// </summary>
    public int RequestID = Fetch.GetID("RequestProductID");
    protected void Page_PreInit(object sender, EventArgs e)
    {
        try
        {
            // Runs in PreInit, ahead of Load. Any failure is passed to WriteTemErrMsg instead of
            // being thrown.
            MelneNex.Web.Template.BindTemplateToPage(this.Page, "RequestProduct");
        }
        catch (Exception ex)
        {
            WriteTemErrMsg(ex.Message);
        }
    }
    //第一次加载页面
    protected void Page_Load(object sender, EventArgs e)
    {
     
        // Runs on every request, before the first-load check, so the province and city lists are
        // set up on postbacks too.
        ShowCityArea();
        FileUpload1.Attributes.Add("onchange", "document.getElementById('previewImage').innerHTML ='预览<br><img src=\\''+this.value+'\\' width=100 height=100 onload=\\'ResizeImage(this, 100, 100);\\' align=absmiddle id=preview_img>';");
        //判断是否是首次加载
        if (!IsPostBack)
        {
           BandDataBase();
        }
    }
    /// <summary>
    /// 绑定求购产品编辑
    /// </summary>
    protected void BandDataBase()
    {
        //获得产品的IDRequestProductID
        if (Request["RequestProductID"] != null && Request["RequestProductID"] != "")
        {
            RequestID = int.Parse(Request["RequestProductID"]);
            //通过ID获得相应的纪录
            Shop_Request shop = new Shop_Request();
            DataTable dt = shop.GetRequestByID(RequestID);
            if (dt.Rows.Count > 0)
            {
                //绑定原有的图片
                string Product_Logo = dt.Rows[0]["UploadImageUrl"].ToString();
                // The hidden field carries the current image path into the postback, where it is
                // the fallback if no new file is uploaded.
                H_ProductImg.Value = Product_Logo;
                //绑定产品的相应信息给各个控件。
                p_name.Text = dt.Rows[0]["RequestTitle"].ToString();
                ProductDescripe.Text = dt.Rows[0]["Description"].ToString();
                p_num.Text = dt.Rows[0]["RequestNumber"].ToString();
                p_price.Text = dt.Rows[0]["Price"].ToString();
                p_remark.Text = dt.Rows[0]["Remark"].ToString();
                P_uint.Text = dt.Rows[0]["Unit"].ToString();
                p_validay.Text = dt.Rows[0]["ValidDate"].ToString();
                ProductImg.ImageUrl = Product_Logo;
                //拆分地点
                string p = "";
                string c = "";
                string n = dt.Rows[0]["RequestPlace"].ToString();
                // the place is the province and the city run together: the longest province it begins with
                foreach (DataRow province in new Shop_City().GetAllProvince().Rows)
                    if (n.StartsWith(province["Province"].ToString()) && province["Province"].ToString().Length > p.Length) p = province["Province"].ToString();
                // Whatever follows the matched province is taken as the city. For "ProvinceXCityY"
                // with "ProvinceX" matched, c is "CityY". If no province matches, p stays "" and
                // the whole place becomes the city.
                c = n.Substring(p.Length);
                System.Web.UI.WebControls.DropDownList D_Province = (System.Web.UI.WebControls.DropDownList)MelnenexProvinceCity1.FindControl("Province");
                System.Web.UI.WebControls.DropDownList D_City = (System.Web.UI.WebControls.DropDownList)MelnenexProvinceCity1.FindControl("City");
                MelnenexProvinceCity1.SelectedProvince = p;
                MelnenexProvinceCity1.SelectedCity = c;
                //判断是否不是从ShopClassChoose传来
                if (Request.UrlReferrer == null || !(Request.UrlReferrer.ToString().Contains("ShopClassChoose.aspx")))
                {
                    string ss = "";
                    int TopClassID = int.Parse(dt.Rows[0]["RequestCategoryID"].ToString());
                    ClassID.Value = TopClassID.ToString();
                    //定义客户端JS方法
                    setclass.Text = " <script type=\"text/javascript\">setTimeout('setClassName(\\'" + ClassID.Value + "\\')',10);</script>";
                    Shop_Class Topclass = new Shop_Class();
                    System.Data.DataTable para_Topclass = Topclass.GetClassByClassID(TopClassID);
                    if (para_Topclass.Rows.Count > 0)
                    {
                        // Appends the category's own id to its parent path. A parent path of "1,5"
                        // with id 12 gives "1,5,12". If the category is not found, ss stays "".
                        ss += para_Topclass.Rows[0]["parentpath"].ToString() + "," + TopClassID.ToString();
                    }
                    string[] classanemlist = ss.Split(',');
                    for (int i = 0; i < classanemlist.Length; i++)
                    {
                        // Empty segments, such as the single "" produced when ss is empty, are
                        // skipped without a lookup.
                        if (classanemlist[i] != "")
                        {
                            System.Data.DataTable para_Topclass1 = Topclass.GetClassByClassID(int.Parse(classanemlist[i]));
                            if (para_Topclass1.Rows.Count > 0)
                            {
                                //绑定类别中的数据
                                ClassName.Text += para_Topclass1.Rows[0]["classname"].ToString() + "->";
                            }
                        }
                    }
                    // Removes the trailing "->" left by the loop. An empty label is left
                    // unchanged.
                    if (ClassName.Text.Contains("->")) ClassName.Text = ClassName.Text.Remove(ClassName.Text.Length - 2);
                }
                else
                {
                    ClassName.Text = Request["h_c_p_className"];
                }
            }
        }
    }
    /// <summary>
    /// 保存数据
    /// </summary>
    protected void submit_btn_click(object sender, EventArgs e)
    {
        //获得产品的相应参数
        string unit = P_uint.Text;
        string RequestContent = ProductDescripe.Text;
        string ProductsubClass = ClassID.Value.Trim();
        string RequestTitle = p_name.Text;
        // These conversions run before the place check, so they happen even when no place is
        // chosen.
        int RequestNumber = System.Convert.ToInt32(p_num.Text);
        decimal ProductPrice = System.Convert.ToDecimal(p_price.Text);
        int addday = System.Convert.ToInt32(p_validay.Text);
        string ProductPlace = "";
        //获取省市
        System.Web.UI.WebControls.DropDownList DropDownList4 = (System.Web.UI.WebControls.DropDownList)MelnenexProvinceCity1.FindControl("Province");
        System.Web.UI.WebControls.DropDownList DropDownList5 = (System.Web.UI.WebControls.DropDownList)MelnenexProvinceCity1.FindControl("City");
        if (DropDownList5.SelectedValue == "" || DropDownList4.SelectedValue == "")
        {
            err_tips.Text = "请选择地点";
        }
        else
        {
            // Joins province and city with no separator, which is the form that the prefix split
            // in BandDataBase takes apart.
            ProductPlace = DropDownList4.SelectedValue + DropDownList5.SelectedValue;
            string ProductRemark = p_remark.Text;
            int UserID = user.UserID;
            int Category = System.Convert.ToInt32(ClassID.Value);
            int Status = 1;  //待审核
            //首先进行图片的上传
            string Uploadpath = "";
            Uploadpath = UploadPhoto();
            // An empty upload result keeps the image path from the hidden field.
            if (Uploadpath == "")
            {
                Uploadpath = H_ProductImg.Value;
            }
            //调用添加到数据库函数
            Shop_Request shop = new Shop_Request();
            // Uses RequestID from the field initializer, because BandDataBase does not run on
            // postback.
            if (shop.UpdateRequest( RequestTitle, Category, RequestContent, Uploadpath, ProductPlace, ProductPrice, addday, ProductRemark, RequestNumber,1,Status,unit,RequestID,UserID))
                Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "alert", "<script>alert(\"提交成功\");window.location.href='../Member/Shop_Request.aspx'</script>");    //添加成功
            else
                    err_tips.Text = "提交失败";
        }

    }
    
    /// <summary>
    /// 图片的上传
    /// </summary>
    /// <returns>保存到数据库中的字段值</returns>
    protected string UploadPhoto()
    {
        //首先进行图片的上传
        UpLoadFile uptofile = new UpLoadFile();
        uptofile.SaveInFoder = "/UploadFile/ShopRequest/";
        string RecLogopath = H_ProductImg.Value;
        // A value equal to the bare folder path is treated as no previous image, so "" is passed
        // to UploadPic.
        if (RecLogopath == "/UpLoadFile/ShopRequest/")
            RecLogopath = "";
        return uptofile.UploadPic(FileUpload1, config, RecLogopath);
    }
}
