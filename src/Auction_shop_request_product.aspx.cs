/*
 * Lets a logged-in member post a purchase request for a wanted product, with quantity, price,
 * validity, location, class and an optional picture. Page_Load wires a client-side preview for the
 * chosen file. On first load it also copies a class chosen elsewhere from the request into the
 * hidden class fields. submit_btn_click checks name length, location and class, and uploads the
 * picture through UploadPhoto when one is given. It then passes everything to
 * Shop_Request.AddRequest and answers with an alert script.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Data;
using MelneNex.Common;
using MelneNex.Web;
using System.Security.Principal;
using CA.Data.Model;
using CA.Data.Bll;
using System.Security.Cryptography;
using System.Web.Services;
using System.Web.Configuration;

public partial class Shop_Auction_shop_request_product : MelneNex.Web.Shop.Member.Member
{
    protected void Page_PreInit(object sender, EventArgs e)
    {
        try
        {
            // Template binding failures are shown as a template error message instead of being
            // thrown.
            MelneNex.Web.Template.BindTemplateToPage(this.Page, "RequestProduct");
        }
        catch (Exception ex)
        {
            WriteTemErrMsg(ex.Message.ToString());
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // The onchange script writes the browser-supplied file path into an img inside
        // previewImage and calls the page's ResizeImage to fit it within 100 by 100.
        FileUpload1.Attributes.Add("onchange", "document.getElementById('previewImage').innerHTML =" + "'预览<br><img src=\\''+this.value+'\\' width=100 height=100 onload=\\'ResizeImage(this, 100, 100);\\' align=absmiddle id=preview_img>';");
        if (!IsPostBack)
        {
            BandChangeClassData();
        }
    }

    //类别选择
    protected void BandChangeClassData()
    {
        string param = "";
        // The class name and ID come from the request fields h_c_p_className and h_c_p_classID.
        // The ID fills both ClassID, which the submit handler reads, and H_p_CLASSID.
        Reuqest_Class.Text = Request[param + "h_c_p_className"];
        if (Request["h_c_p_classID"] != null && Request["h_c_p_classID"] != "")
        {
            ClassID.Value = H_p_CLASSID.Value = Request["h_c_p_classID"];
        }
    }

    /// <summary>
    /// Counts display width: each character whose code is above 128 adds 2 and every other adds 1,
    /// so "ab" plus two CJK characters gives 1+1+2+2 = 6; a character with code exactly 128 adds 1.
    /// </summary>
    public int JustCharLenght(string StrChar)
    {
        int Char3Lenght, SpaceLenght, CharLenght, iLen, i;  //  define  variable  
        Char3Lenght = 0;   //  得到字长度 
        SpaceLenght = 0;   //  得到空格长度 
        CharLenght = 0;    //  得到混和字符长度 
        iLen = StrChar.Length;

        for (i = 0; i < iLen; i++)
        {
            if (Convert.ToInt32(Convert.ToChar(StrChar.Substring(i, 1))) > Convert.ToInt32(Convert.ToChar(128)))
            {
                Char3Lenght = Char3Lenght + 2;
            }
            else
            {
                CharLenght = CharLenght + 1;
            }
        }
        return Char3Lenght + CharLenght;
    }

    protected void submit_btn_click(object sender, EventArgs e)
    {
        string priceUnit = this.P_uint.Text;
        string productDescripe = this.ProductDescripe.Text;

        string product_CLASSID = this.H_p_CLASSID.Value;
        string productName = this.p_name.Text;
        // These numeric fields are parsed before any check below, so empty or non-numeric text
        // makes Convert throw a FormatException.
        int productNum = Convert.ToInt32(this.p_num.Text);
        decimal productPrice = Convert.ToDecimal(this.p_price.Text);
        int productValiday = Convert.ToInt32(this.p_validay.Text);
        string location_Code = "";

        // The limit of 40 is in JustCharLenght units, so 20 wide characters fit while 21 do not.
        if (JustCharLenght(p_name.Text) > 40)
        {

            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Test", "<script>alert('求购的商品名称长度不能超过40!');</script>");
            return;
        }
        DropDownList DropDownListProvince = (DropDownList)MelnenexProvinceCity1.FindControl("Province");
        DropDownList DropDownListCity = (DropDownList)MelnenexProvinceCity1.FindControl("City");
        // Index 0 of each list counts as no choice, so both a province and a city must be picked.
        if (DropDownListCity.SelectedIndex == 0 || DropDownListProvince.SelectedIndex == 0)
        {
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "alert", "<script>alert('请选择地点')</script>");
            return;
        }
        // The location code is the two selected values joined with no separator, e.g. province
        // "44" and city "03" give "4403".
        location_Code = DropDownListProvince.SelectedValue + DropDownListCity.SelectedValue;
        string productRemark = this.p_remark.Text;
        int shopMemberID = user.UserID;
        // ClassID is set by BandChangeClassData or the class picker; without it there is no class
        // ID to convert.
        if (ClassID.Value == null || ClassID.Value == "")
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Test", "<script>alert('请选择类目!');</script>");
            return;
        }
        int classID = Convert.ToInt32(ClassID.Value);
        int isPick = 1;
        string picUrl = "";
        // The picture is optional; without a file the request is stored with an empty picture
        // path.
        if (FileUpload1.FileName != "")
            picUrl = UploadPhoto();
        // 调用业务层组合参数的添加产品方法
        Shop_Request Shop_Request_add = new Shop_Request();
        // The member ID comes from the logged-in user; on success the alert script then sends the
        // browser to the member request list, and on failure it only shows a retry message.
        if (Shop_Request_add.AddRequest(shopMemberID, productName, classID, productDescripe, picUrl, location_Code, productPrice, productValiday, productRemark, productNum, 1, isPick, priceUnit))
        {
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "alert", "<script>alert(\"提交成功\");window.location.href='../Member/Shop_Request.aspx'</script>");
            return;
        }
        else
        {
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "alert", "<script>alert(\"提交失败,请稍候再试\");</script>");
            return;
        }

    }
    /// <summary>
    /// 上传图片并取得图片名
    /// </summary>
    /// <returns></returns>
    protected string UploadPhoto()
    {
        Watermark thumnailsModel = new Watermark();
        //图片设置
        DateTime pubTime = DateTime.Now;
        string fileNowDir = pubTime.ToString("yyyyMM");
        // Pictures go into one folder per month, named by four-digit year and two-digit month,
        // under UploadFile/ShopRequest.
        string photo_Flodder = Server.MapPath("~/UploadFile/ShopRequest/" + fileNowDir + "/");
        string photoName = thumnailsModel.UploadPic(FileUpload1.PostedFile, photo_Flodder, "", true, true, 220, 220);
        // Returns a site-rooted URL built from the same folder and the file name UploadPic
        // reports, not the physical path used for saving.
        return ("/UploadFile/ShopRequest/" + fileNowDir + "/" + photoName);
    }
}
