/*
 * Lets a logged-in seller edit one of their own products: it loads the product row, fills the form
 * from it, and writes the edited values back on submit. Page_Load puts the owned row in
 * ProductInfo, and nearly every other method reads it. On the first request it fills the form, the
 * part lists and the five picture slots. Picture handlers upload files and keep the slot paths in
 * hidden fields, and ViewState lists which paths may be deleted. Button_Submit_Click calls
 * CheckInput, then saves the product, its parts and its picture row.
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
using MelneNex.Web;
using MelneNex.Web.Shop;
using System.Text;

public partial class Web_EditProduct : Shop
{
    /// <summary>
    /// The product row being edited. It is set only when Page_Load finds the product and the row's
    /// SalerID equals the current user's ID; otherwise it stays null. Initpage, BindDeliverType,
    /// BindPayType, UploadVideo, CheckInput and the submit handler all index into it without a null
    /// check.
    /// </summary>
    DataRow ProductInfo = null;
    protected void Page_PreInit(object sender, EventArgs e)
    {
        // Login is checked in PreInit so a user who is not logged in gets the error before the
        // template is bound. The return URL points at SaleProduct.aspx under InstallDir.
        if (!user.CheckUserLogin())
        {
            WriteErrMsg("", Language.GetMemberMsg("Common/NotLogin"),
                "Passport/Login.aspx?ComeUrl=" + InstallDir + "SaleProduct.aspx");
        }
        // Binds the page to the template key "EditProduct". Any exception is reported through
        // WriteTemErrMsg with only its message.
        try
        {
            MelneNex.Web.Template.BindTemplateToPage(Page, "EditProduct");
        }
        catch (Exception ex)
        {
            WriteTemErrMsg(ex.Message.ToString());
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on every request, postbacks included, before the product is loaded.
        ShowCityArea();
       Shop_Product tmpProduct=new Shop_Product(conn);
       // Both the ID checked here and the one used by the image and part code come from
       // Fetch.GetID("ProductID").
       DataTable productDt = tmpProduct.GetProductByProductID(Fetch.GetID("ProductID"));
       // Ownership check: the row is accepted only if it exists and its SalerID matches
       // user.UserID. For example, SalerID 7 with user 9 goes to the NotData error and a redirect
       // target of Member/Index.aspx.
       if (productDt.Rows.Count > 0 && Convert.ToInt32(productDt.Rows[0]["SalerID"]) == user.UserID)
       {
           ProductInfo = productDt.Rows[0];
       }
       else
           WriteErrMsg("", Language.Get("Common/NotData"), "Member/Index.aspx");
        // Control state survives postbacks, so form filling, list binding and the picture lookup
        // run only on the first request.
        if (!IsPostBack)
        {
            // Initpage runs before showMoreImage, and showMoreImage sets showImage1.ImageUrl in
            // all of its branches. The small-image URL Initpage puts in showImage1 is therefore
            // replaced, though the one in ImgPath.Text stays.
            Initpage();
            BindDeliverType();
            BindPayType();
            // Zero attribute controls exist until DropDownList_Attributes_SelectedIndexChanged
            // builds the attribute table. The submit handler reads this count to know how many
            // posted attribute fields to probe.
            ViewState["HtmlTable"] = 0;
            // The seller's products come from the user-ID cookie, not from user.UserID; int.Parse
            // needs that cookie to hold a number.
            ShowMainProduct(int.Parse(Fetch.GetCookies("Melnenex_UserID")));
            ShowPartProduct(Fetch.GetID("ProductID"));
            showMoreImage();
            priceBox.Text = "0";
            CountBox.Text = "0";
            // Goes backwards so that removing listGoods.Items[i] does not shift items still to be
            // visited. Each item's value is comma-separated, and field 0 is compared as a product
            // ID.
            for (int i = listGoods.Items.Count - 1; i >= 0; i--)
            {
                ListItem goodsItem = listGoods.Items[i];
                string goodsValue = listGoods.Items[i].Value;
                string[] goodsParts = goodsValue.Split(',');
                if (listGet.Items.Count > 0)
                {
                    for (int j = 0; j < listGet.Items.Count; j++)
                    {
                        string getValue = listGet.Items[j].Value;
                        string[] getParts = getValue.Split(',');
                        // Takes out of the candidate list any product already listed as a part of
                        // this product. Field 0 of both values must parse as an int.
                        if (int.Parse(goodsParts[0]) == int.Parse(getParts[0]))
                        {
                            listGoods.Items.Remove(goodsItem);
                        }
                    }
                }
                if (goodsParts[0] != "")
                {
                    // A product cannot be offered as a part of itself. For example, while editing
                    // product 42, an item whose value begins "42," is removed.
                    if (Fetch.GetID("ProductID") == int.Parse(goodsParts[0]))
                    {
                        listGoods.Items.Remove(goodsItem);
                    }
                }
            }
            // Each file input's change event calls the client function SubmitPicFile with the
            // ClientID of its own upload button. Input 1 goes to btnUploadPic1, input 5 to
            // btnUploadPic5.
            FileUpload1.Attributes.Add("onchange", "SubmitPicFile('" + btnUploadPic1.ClientID + "');");
            FileUpload2.Attributes.Add("onchange", "SubmitPicFile('" + btnUploadPic2.ClientID + "');");
            FileUpload3.Attributes.Add("onchange", "SubmitPicFile('" + btnUploadPic3.ClientID + "');");
            FileUpload4.Attributes.Add("onchange", "SubmitPicFile('" + btnUploadPic4.ClientID + "');");
            FileUpload5.Attributes.Add("onchange", "SubmitPicFile('" + btnUploadPic5.ClientID + "');");
        }
        // These date-picker handlers are attached on every request, not only the first. They pass
        // the field's UniqueID and the pattern yyyy/MM/dd to SelectDate.
        PublishStartDay.Attributes.Add("onclick", "SelectDate(" + PublishStartDay.UniqueID + ",'yyyy/MM/dd');");
        BeginTimeDay.Attributes.Add("onclick", "SelectDate(" + BeginTimeDay.UniqueID + ",'yyyy/MM/dd');");
        EndTimeDay.Attributes.Add("onclick", "SelectDate(" + EndTimeDay.UniqueID + ",'yyyy/MM/dd');");
       
           
    }

    /// <summary>
    /// Fills the five picture slots from the product's row in HLShop_ProductImg. Each slot has a
    /// hidden field, which the submit handler saves, and an image control for display.
    /// </summary>
    public void showMoreImage()
    {
        DataSet ds = conn.GetDataSet("select * from HLShop_ProductImg where ProductID=" + Fetch.GetID("ProductID"));
        // With no image row, every slot gets the placeholder path Images/nopicture.gif.
        if (ds != null && !string.IsNullOrEmpty(ds.ToString()) && ds.Tables[0].Rows.Count > 0)
        {
            // A slot shows its stored path only when the column is neither DBNull nor an empty
            // string; otherwise it falls back to the placeholder.
            if (ds.Tables[0].Rows[0]["ImgPath1"] != System.DBNull.Value && ds.Tables[0].Rows[0]["ImgPath1"].ToString() != "")
            {
                Hidden1.Value = ds.Tables[0].Rows[0]["ImgPath1"].ToString();
                showImage1.ImageUrl = ds.Tables[0].Rows[0]["ImgPath1"].ToString();
            }
            else
            {
                Hidden1.Value = "Images/nopicture.gif";
                showImage1.ImageUrl = "Images/nopicture.gif";
            }
            if (ds.Tables[0].Rows[0]["ImgPath2"] != System.DBNull.Value && ds.Tables[0].Rows[0]["ImgPath2"].ToString() != "")
            {
                Hidden2.Value = ds.Tables[0].Rows[0]["ImgPath2"].ToString();
                showImage2.ImageUrl = ds.Tables[0].Rows[0]["ImgPath2"].ToString();
            }
            else
            {
                Hidden2.Value = "Images/nopicture.gif";
                showImage2.ImageUrl = "Images/nopicture.gif";
            }
            if (ds.Tables[0].Rows[0]["ImgPath3"] != System.DBNull.Value && ds.Tables[0].Rows[0]["ImgPath3"].ToString() != "")
            {
                Hidden3.Value = ds.Tables[0].Rows[0]["ImgPath3"].ToString();
                showImage3.ImageUrl = ds.Tables[0].Rows[0]["ImgPath3"].ToString();
            }
            else
            {
                Hidden3.Value = "Images/nopicture.gif";
                showImage3.ImageUrl = "Images/nopicture.gif";
            }
            if (ds.Tables[0].Rows[0]["ImgPath4"] != System.DBNull.Value && ds.Tables[0].Rows[0]["ImgPath4"].ToString() != "")
            {
                Hidden4.Value = ds.Tables[0].Rows[0]["ImgPath4"].ToString();
                showImage4.ImageUrl = ds.Tables[0].Rows[0]["ImgPath4"].ToString();
            }
            else
            {
                Hidden4.Value = "Images/nopicture.gif";
                showImage4.ImageUrl = "Images/nopicture.gif";
            }
            if (ds.Tables[0].Rows[0]["ImgPath5"] != System.DBNull.Value && ds.Tables[0].Rows[0]["ImgPath5"].ToString() != "")
            {
                Hidden5.Value = ds.Tables[0].Rows[0]["ImgPath5"].ToString();
                showImage5.ImageUrl = ds.Tables[0].Rows[0]["ImgPath5"].ToString();
            }
            else
            {
                Hidden5.Value = "Images/nopicture.gif";
                showImage5.ImageUrl = "Images/nopicture.gif";
            }
        }
        else
        {
            Hidden1.Value = "Images/nopicture.gif";
            Hidden2.Value = "Images/nopicture.gif";
            Hidden3.Value = "Images/nopicture.gif";
            Hidden4.Value = "Images/nopicture.gif";
            Hidden5.Value = "Images/nopicture.gif";
            showImage1.ImageUrl = "Images/nopicture.gif";
            showImage2.ImageUrl = "Images/nopicture.gif";
            showImage3.ImageUrl = "Images/nopicture.gif";
            showImage4.ImageUrl = "Images/nopicture.gif";
            showImage5.ImageUrl = "Images/nopicture.gif";
        }
        // Records the five starting paths, joined by "|", as the list IsProductImgPath checks
        // before a file is deleted. With two real pictures it reads like
        // "/UpLoadFile/Product/a.jpg|/UpLoadFile/Product/b.jpg|Images/nopicture.gif|Images/nopicture.gif|Images/nopicture.gif".
        ViewState["ProductImgPaths"] = Hidden1.Value + "|" + Hidden2.Value + "|" + Hidden3.Value + "|" + Hidden4.Value + "|" + Hidden5.Value;


    }


    protected void btnUploadPic_Click(object sender, EventArgs e)
    {
        // Returns an empty string when FileUpload1 has no file. The code below still clears
        // Hidden1 and the preview in that case.
        string fileName = UploadPicMakeSamllPic();
        Response.Write("<script>var a='" + fileName + "';</script>");
        string path = Hidden1.Value.Trim();
        // The old slot-1 file is deleted only if IsProductImgPath accepts it, which rules out the
        // placeholder and any path not recorded for this page. Unlike slots 2–5, the delete here
        // has no try/catch, so an exception from File.Delete propagates out of the handler.
        if (!string.IsNullOrEmpty(path) && IsProductImgPath(path))
        {
            System.IO.File.Delete(Server.MapPath("~\\" + path.Trim('\\')));
        }
        // The new upload is added to the deletable list so that a later upload into the same slot
        // can remove it.
        AddProductImgPath(fileName);
        Hidden1.Value = fileName;
        previewImage.InnerHtml = "";
        // The preview image has a mousemove handler. It shows the #DelDiv element at the image's
        // position and stores the file path in its path attribute.
        previewImage.InnerHtml = "<img onmousemove=\"var pl=$(this).css('left');var pr=$(this).css('right');$('#DelDiv').show().css('left',pl).css('height',pr);$('#DelDiv').attr('path','" + fileName.Trim('\\', '/') + "');\" src='"+ fileName.Trim('\\', '/') + "' width='100px' height='100px' border=0>";
    }
    protected void btnUploadPic2_Click(object sender, EventArgs e)
    {
        string fileName = UploadPicMakeSamllPic2();
        string path = Hidden2.Value.Trim();
        // Same replace sequence as slot 1. Here any exception from File.Delete is swallowed, so
        // the new picture is still recorded even if the old file remains.
        if (!string.IsNullOrEmpty(path) && IsProductImgPath(path))
        {
            try
            {
                System.IO.File.Delete(Server.MapPath("~\\" + path.Trim('\\')));
            }
            catch { }
        }
        AddProductImgPath(fileName);
        Hidden2.Value = fileName;
        showviewImage2.InnerHtml = "";
        // The file name is trimmed of leading and trailing slashes and backslashes before it is
        // used as the relative src of the preview.
        showviewImage2.InnerHtml = "<img src='" + fileName.Trim('\\', '/') + "' width='100px' height='100px' border=0>";
    }
    protected void btnUploadPic3_Click(object sender, EventArgs e)
    {
        string fileName = UploadPicMakeSamllPic3();
        string path = Hidden3.Value.Trim();
        // Slot 3 follows the same sequence: delete the old file only if it is recorded, swallow
        // delete errors, record the new path.
        if (!string.IsNullOrEmpty(path) && IsProductImgPath(path))
        {
            try
            {
                System.IO.File.Delete(Server.MapPath("~\\" + path.Trim('\\')));
            }
            catch { }
        }
        AddProductImgPath(fileName);
        Hidden3.Value = fileName;
        showviewImage3.InnerHtml = "";
        showviewImage3.InnerHtml = "<img src='" + fileName.Trim('\\', '/') + "' width='100px' height='100px' border=0>";
    }
    protected void btnUploadPic4_Click(object sender, EventArgs e)
    {
        string fileName = UploadPicMakeSamllPic4();
        string path = Hidden4.Value.Trim();
        // Slot 4 follows the same sequence as slots 2 and 3.
        if (!string.IsNullOrEmpty(path) && IsProductImgPath(path))
        {
            try
            {
                System.IO.File.Delete(Server.MapPath("~\\" + path.Trim('\\')));
            }
            catch { }
        }
        AddProductImgPath(fileName);
        Hidden4.Value = fileName;
        showviewImage4.InnerHtml = "";
        showviewImage4.InnerHtml = "<img src='" + fileName.Trim('\\', '/') + "' width='100px' height='100px' border=0>";
    }
    protected void btnUploadPic5_Click(object sender, EventArgs e)
    {
        string fileName = UploadPicMakeSamllPic5();
        string path = Hidden5.Value.Trim();
        // Slot 5 follows the same sequence as slots 2 to 4.
        if (!string.IsNullOrEmpty(path) && IsProductImgPath(path))
        {
            try
            {
                System.IO.File.Delete(Server.MapPath("~\\" + path.Trim('\\')));
            }
            catch { }
        }
        AddProductImgPath(fileName);
        Hidden5.Value = fileName;
        showviewImage5.InnerHtml = "";
        showviewImage5.InnerHtml = "<img src='" + fileName.Trim('\\', '/') + "' width='100px' height='100px' border=0>";
    }

    /// <summary>
    /// Decides whether a picture path may be deleted from disk. The path must start with
    /// "/UpLoadFile/Product/", contain no "..", and equal one of the "|"-separated entries in
    /// ViewState["ProductImgPaths"]. For example, "/UpLoadFile/Product/x.jpg" passes only if
    /// showMoreImage or AddProductImgPath recorded it. "Images/nopicture.gif" fails the prefix
    /// test.
    /// </summary>
    private bool IsProductImgPath(string path)
    {
        // Only a picture in the product upload folder may be deleted.
        if (!path.StartsWith("/UpLoadFile/Product/") || path.Contains("..")) return false;
        // If nothing was recorded, for example when ViewState was never set, nothing may be
        // deleted.
        string known = ViewState["ProductImgPaths"] as string;
        if (string.IsNullOrEmpty(known)) return false;
        foreach (string p in known.Split('|'))
        {
            if (p.Trim() == path) return true;
        }
        return false;
    }

    /// <summary>
    /// Appends a path to the deletable list. Empty results from uploads with no file are not added.
    /// If the list is still null, the result begins with an empty entry such as
    /// "|/UpLoadFile/Product/n.jpg", and an empty entry can never pass the prefix check.
    /// </summary>
    private void AddProductImgPath(string path)
    {
        if (!string.IsNullOrEmpty(path))
            ViewState["ProductImgPaths"] = (ViewState["ProductImgPaths"] as string) + "|" + path;
    }


    /// <summary>
    /// 上传图片和生成缩图
    /// </summary>
    private string UploadPicMakeSamllPic()
    {
        // Handles slot 1. The submit handler also calls it to get the main image, so a file chosen
        // in FileUpload1 is uploaded on submit as well.
        if (FileUpload1.HasFile)
        {
            UpLoadFile upload = new UpLoadFile();
            //判断上传文件的大小，如果大于当前会员组允许大小，则给出提示
            if (FileUpload1.PostedFile.ContentLength > Convert.ToInt32(user.GetGroupPower("AllowUploadSize")) * 1024)
            {
                WriteErrMsg("", Language.Get("Shop/Product/UpLoadTypeLarget", user.GetGroupPower("AllowUploadSize")), "");
            }
            // The path UploadPic returns is what the callers store in the hidden field and in the
            // deletable list.
            return upload.UploadPic(FileUpload1, config, "");
        }
        else
        {
            return "";
        }
    }

    /// <summary>
    /// Same as UploadPicMakeSamllPic but for FileUpload2: the same per-group size check, and an
    /// empty string when no file is posted.
    /// </summary>
    private string UploadPicMakeSamllPic2()
    {
        if (FileUpload2.HasFile)
        {
            UpLoadFile upload = new UpLoadFile();
            //判断上传文件的大小，如果大于当前会员组允许大小，则给出提示
            if (FileUpload2.PostedFile.ContentLength > Convert.ToInt32(user.GetGroupPower("AllowUploadSize")) * 1024)
            {
                WriteErrMsg("", Language.Get("Shop/Product/UpLoadTypeLarget", user.GetGroupPower("AllowUploadSize")), "");
            }
            return upload.UploadPic(FileUpload2, config, "");
        }
        else
        {
            return "";
        }
    }
    /// <summary>
    /// Upload routine for FileUpload3, with the same size rule and empty result.
    /// </summary>
    private string UploadPicMakeSamllPic3()
    {
        if (FileUpload3.HasFile)
        {
            UpLoadFile upload = new UpLoadFile();
            //判断上传文件的大小，如果大于当前会员组允许大小，则给出提示
            if (FileUpload3.PostedFile.ContentLength > Convert.ToInt32(user.GetGroupPower("AllowUploadSize")) * 1024)
            {
                WriteErrMsg("", Language.Get("Shop/Product/UpLoadTypeLarget", user.GetGroupPower("AllowUploadSize")), "");
            }
            return upload.UploadPic(FileUpload3, config, "");
        }
        else
        {
            return "";
        }
    }
    /// <summary>
    /// Upload routine for FileUpload4, with the same size rule and empty result.
    /// </summary>
    private string UploadPicMakeSamllPic4()
    {
        if (FileUpload4.HasFile)
        {
            UpLoadFile upload = new UpLoadFile();
            //判断上传文件的大小，如果大于当前会员组允许大小，则给出提示
            if (FileUpload4.PostedFile.ContentLength > Convert.ToInt32(user.GetGroupPower("AllowUploadSize")) * 1024)
            {
                WriteErrMsg("", Language.Get("Shop/Product/UpLoadTypeLarget", user.GetGroupPower("AllowUploadSize")), "");
            }
            return upload.UploadPic(FileUpload4, config, "");
        }
        else
        {
            return "";
        }
    }
    /// <summary>
    /// Upload routine for FileUpload5, with the same size rule and empty result.
    /// </summary>
    private string UploadPicMakeSamllPic5()
    {
        if (FileUpload5.HasFile)
        {
            UpLoadFile upload = new UpLoadFile();
            //判断上传文件的大小，如果大于当前会员组允许大小，则给出提示
            if (FileUpload5.PostedFile.ContentLength > Convert.ToInt32(user.GetGroupPower("AllowUploadSize")) * 1024)
            {
                WriteErrMsg("", Language.Get("Shop/Product/UpLoadTypeLarget", user.GetGroupPower("AllowUploadSize")), "");
            }
            return upload.UploadPic(FileUpload5, config, "");
        }
        else
        {
            return "";
        }
    }
    /// <summary>
    /// Returns the Money value from the first row of GetPartMoney for the product. It returns 0
    /// when ExistProduct is false, and expects at least one row otherwise.
    /// </summary>
    public decimal jisuanPart(int ProductID)
    {
        decimal res = 0;
        Shop_Product MainPro = new Shop_Product();
        if (MainPro.ExistProduct(ProductID))
        {
            DataSet ds = MainPro.GetPartMoney(ProductID);
            res = decimal.Parse(ds.Tables[0].Rows[0]["Money"].ToString());

        }
        return res;
    }

    /// <summary>
    /// Fills the candidate list with the user's products. Each item's value comes from the
    /// GetStrchar column, a comma string in which the handlers read field 0 as the product ID,
    /// field 1 as the price and field 4 as the available count.
    /// </summary>
    public void ShowMainProduct(int UserID)
    {
        Shop_Product SalerPro = new Shop_Product();
        listGoods.DataValueField = "GetStrchar";
        listGoods.DataTextField = "ProductPrice";
        listGoods.DataSource = SalerPro.GetEditSalerProduct(UserID);
        listGoods.DataBind();
    }

    /// <summary>
    /// Fills the chosen-parts list from the product's stored parts. Each value comes from PartKeys,
    /// and the submit handler reads up to field 6 of it.
    /// </summary>
    public void ShowPartProduct(int ProductID)
    {
        Shop_Product GroupPro = new Shop_Product();
        listGet.DataTextField = "SecondaryProName";
        listGet.DataValueField = "PartKeys";
        listGet.DataSource = GroupPro.GetEditPartProduct(ProductID);
        listGet.DataBind();
    }




    #region 初始化页面参数

    /// <summary>
    /// Fills the edit form from ProductInfo and applies the edit and product-type rules. Page_Load
    /// calls it only on the first request, after ProductInfo is set.
    /// </summary>
    protected void Initpage()
    {
        Shop_ProductAttributes pa = new Shop_ProductAttributes();
        DropDownList_Attributes.DataSource = pa.GetAllAttributesType();
        DropDownList_Attributes.DataBind();
        // The empty-valued first item is the "no type" choice.
        // DropDownList_Attributes_SelectedIndexChanged hides the attribute area when it is
        // selected.
        DropDownList_Attributes.Items.Insert(0, new ListItem("－请选择商品类型－", ""));

        //初始化时依据规则判断是否拥有编辑商品的权限
        bool is_Edit=false;

        // Editing is allowed if any one condition holds: single sell enabled, sale enabled,
        // EndDate in the future, or BeginDate in the past. Only a product with both flags "False",
        // a future BeginDate and a past EndDate reaches CantEdit.
        if (ProductInfo["EnableSingleSell"].ToString() == "True" || ProductInfo["EnableSale"].ToString() == "True" || Convert.ToDateTime(ProductInfo["EndDate"]) > System.DateTime.Now || Convert.ToDateTime(ProductInfo["BeginDate"]) < System.DateTime.Now)
            is_Edit = true;

        if (!is_Edit)
            WriteErrMsg("",Language.Get("Shop/Product/CantEdit"),"");

        // Each product type is rejected when its shop switch is not "1": type 1 by Showstandprice,
        // 2 by ShowAction, 3 by ShowTeam, 4 by ShowPromote.
        if (shopconfig["Showstandprice"].ToString() != "1")
        {
            if (ProductInfo["ProductType"].ToString() == "1")
            {
                WriteErrMsg("", Language.Get("Common/Fail", "系统不支持一口价"), "");
            }
        }

        if (shopconfig["ShowAction"].ToString() != "1")
        {
            if (ProductInfo["ProductType"].ToString() == "2")
            {
                WriteErrMsg("", Language.Get("Common/Fail", "系统不支持拍卖"), "");
            }
        }

        if (shopconfig["ShowTeam"].ToString() != "1")
        {
            if (ProductInfo["ProductType"].ToString() == "3")
            {
                WriteErrMsg("", Language.Get("Common/Fail", "系统不支持团购"), "");
            }
        }

        if (shopconfig["ShowPromote"].ToString() != "1")
        {
            if (ProductInfo["ProductType"].ToString() == "4")
            {
                WriteErrMsg("", Language.Get("Common/Fail", "系统不支持秒杀"), "");
            }
        }

        //绑定表单信息
        LabProductType.Text = TextFormat.GetProductType(ProductInfo["ProductType"].ToString());
        ClassID.Value = ProductInfo["ClassID"].ToString();
        ProductName.Text = ProductInfo["ProductName"].ToString();
        KeyWord.Text = ProductInfo["Keyword"].ToString();
        ProductDescripe.Text = ProductInfo["ProductIntro"].ToString();
        MarketPrice.Text = ProductInfo["MemberPrice"].ToString();
         string str=ProductInfo["UploadFiles"].ToString();
         Product_VideoUrl.Text = str;
        StandPrice.Text = ProductInfo["StandPrice"].ToString();
        TxtPuint.Text = ProductInfo["PUnit"].ToString();
        ProductStock.Text = ProductInfo["Stocks"].ToString();
        UserRemark.Text = ProductInfo["Remark"].ToString();
        CustomPrice.Text = ProductInfo["CustomPrice"].ToString();
        TxtTaxRate.Text = ProductInfo["TaxRate"].ToString();
        OrderMoneyPercent.Text = ProductInfo["TempSubScriptionRate"].ToString();
        // Sets the radio list through Text, so the stored DeliverPayType must equal one of the
        // item values.
        Radio_DeliverPayType.Text = ProductInfo["DeliverPayType"].ToString();

        // A value that bool.Parse cannot read, such as an empty string or "1", is logged and
        // treated as false instead of stopping the page.
        bool integral = false;
        try
        {
            integral = bool.Parse(ProductInfo["IntegraUse"].ToString());
        }
        catch (Exception ex)
        {
            StaticFun.WriteErrorLog(ex, "正常数据转换");
            integral = false;
        }
        CheckBox_Integral.Checked = integral;

        // Types 2 and 3 hide the part bundle table.
        if (ProductInfo["ProductType"].ToString() == "2" || ProductInfo["ProductType"].ToString() == "3")
        {
            SalseZuheTable.Visible = false;
        }

        string[] colors;
        // Stored colours are "|"-separated item values, and each one is ticked in
        // CheckBoxList_Color. FindByValue returns null for a value with no matching item, so every
        // stored colour must exist in the list.
        if (ProductInfo["Color"] != null && ProductInfo["Color"].ToString() != "")
        {
            RadioButtonList_Color.SelectedValue = "1";
            ColorDiv.Attributes.Add("style", "");
            colors = ProductInfo["Color"].ToString().Split('|');
            foreach (string color in colors)
            {
                CheckBoxList_Color.Items.FindByValue(color).Selected = true;
            }
        }
        if (ProductInfo["Size"] != null && ProductInfo["Size"].ToString() != "")
        {
            SizeDiv.Attributes.Add("style", "");
            RadioButtonList_Size.SelectedValue = "1";
            // A comma is appended because the submit handler strips the last character of
            // Text_SizeSum. For example, "S,M" becomes "S,M," here and is saved back as "S,M".
            Text_SizeSum.Value = ProductInfo["Size"].ToString() + ",";
        }
        //判断图片URL类型
        if (ProductInfo["ProductSmallImageUrl"] != DBNull.Value)
        {
            // ImgPath.Text keeps the stored small-image URL. The submit handler falls back to it
            // when no new main image is uploaded.
            if (!string.IsNullOrEmpty(ProductInfo["ProductSmallImageUrl"].ToString()))
                ImgPath.Text = showImage1.ImageUrl = ProductInfo["ProductSmallImageUrl"].ToString();
            else showImage1.ImageUrl = "/images/nopicture.gif";
        }
        else 
        {
            showImage1.ImageUrl = "/images/nopicture.gif";
        }

        // The first item stands for ProductStandard "1" and the second for any other value. The
        // two items are set explicitly so only one is selected.
        if (ProductInfo["ProductStandard"].ToString() == "1")
        {
            ProductStandard.Items[0].Selected = true;
            ProductStandard.Items[1].Selected = false;
        }
        else
        {
            ProductStandard.Items[1].Selected = true;
            ProductStandard.Items[0].Selected = false;
        }
        // Item 0 is selected when the stored flag is true. The submit handler reads the chosen
        // value back with Convert.ToBoolean, so these item values must be boolean strings.
        if (Convert.ToBoolean(ProductInfo["NeedInvoice"]))
        {
            NeedInvoice.Items[0].Selected = true;
            NeedInvoice.Items[1].Selected = false;
        }
        else
        {
            NeedInvoice.Items[1].Selected = true;
            NeedInvoice.Items[0].Selected = false;
        }
        if (Convert.ToBoolean(ProductInfo["Guarantee"]))
        {
            Guarantee.Items[0].Selected = true;
            Guarantee.Items[1].Selected = false;
        }
        else
        {
            Guarantee.Items[1].Selected = true;
            Guarantee.Items[0].Selected = false;
        }

        IsElite.Checked = Convert.ToBoolean(ProductInfo["IsElite"]);
        AutoPostBack.Checked = Convert.ToBoolean(ProductInfo["AutoPostBack"]);

        // The offered validity periods come from the shop setting SaleDay, split on "|". For
        // example, "7|15|30" adds three items.
        string saleDay = shopconfig["SaleDay"].ToString();
        if (saleDay != "")
        {
            string[] ss = saleDay.Split('|');
            for (int i = 0; i < ss.Length; i++)
            {
                ValidDay.Items.Add(ss[i]);
            }
        }
        // The stored ValidDay is expected to be one of the SaleDay values added above.
        ValidDay.SelectedValue = ProductInfo["ValidDay"].ToString();
        // Publish mode: "2" if BeginDate is in the future, "1" if it has passed. With no BeginDate
        // it is "0" when single sell is enabled, else "1". The submit handler reads "2" as
        // "schedule from the picker" and "0" as "not on sale".
        if (ProductInfo["BeginDate"] != DBNull.Value)
        {
            if (Convert.ToDateTime(ProductInfo["BeginDate"]) > DateTime.Now)
                ProductPublishTime.Text = "2";
            else
                ProductPublishTime.Text = "1";
        }
        else
        {
            if(ProductInfo["EnableSingleSell"].ToString() == "True")                
                ProductPublishTime.Text = "0";
            else
                ProductPublishTime.Text = "1";
        }

        ProvinceCity.SelectedProvince = ProductInfo["Province"].ToString();
        ProvinceCity.SelectedCity = ProductInfo["City"].ToString();

        // Fills the scheduled-start hour, minute and day from BeginDate. The hour and minute are
        // unpadded strings, such as "9" and "5".
        if (ProductInfo["BeginDate"] != DBNull.Value)
        {
            BindDrList(this.PublishStartHour, ((DateTime)ProductInfo["BeginDate"]).Hour.ToString());
            BindDrList(this.PublishStartMin, ((DateTime)ProductInfo["BeginDate"]).Minute.ToString());
            PublishStartDay.Value = ((DateTime)ProductInfo["BeginDate"]).ToShortDateString();
        }

        //根据获得的商品类型初始化表格显示

        //一口价显示方式
        if (ProductInfo["ProductType"].ToString() == "1")
        {           
            display_productType_2.Visible = false;
            display_productType_3.Visible = false;
            display_productType_4.Visible = false;
        }
        //拍卖显示方式
        else if (ProductInfo["ProductType"].ToString() == "2")
        {
            display_productType_1.Visible = false;
            display_productType_3.Visible = false;
            display_productType_4.Visible = false;
            AuctionPrice.Text = ProductInfo["AuctionStartPrice"].ToString();
            AuctionAddPrice.Text = ProductInfo["ImcrementPrice"].ToString();
        }
        //团购显示方式
        else if (ProductInfo["ProductType"].ToString() == "3")
        {
            display_productType_1.Visible = false;
            display_productType_2.Visible = false;
            display_productType_4.Visible = false;
            OriginallyPrice.Text = ProductInfo["StandPrice"].ToString();
            TeamName1.Text = shopconfig["Team1Name"].ToString();
            TeamName2.Text = shopconfig["Team2Name"].ToString();
            TeamName3.Text = shopconfig["Team3Name"].ToString();
            TeamName4.Text = shopconfig["Team4Name"].ToString();
            TeamName5.Text = shopconfig["Team5Name"].ToString();

            // DropTeamNum offers 1 up to TeamSet. With TeamSet 3 its items are "1", "2" and "3".
            int TeamSet = Convert.ToInt32(shopconfig["TeamSet"]);

            for (int i = 1; i <= TeamSet; i++)
            {
                ListItem li = new ListItem(i.ToString(), i.ToString());
                DropTeamNum.Items.Add(li);
            }
            // Emits a startup script that calls the client function setTeamNum with the stored
            // TeamNum, inserted into the script unquoted.
            setTeamNum.Text = "<script language=javascript>setTeamNum(" + ProductInfo["TeamNum"] + ");</script>";

            TeamNumber1.Text = ProductInfo["TeamNumber1"].ToString();
            TeamNumber2.Text = ProductInfo["TeamNumber2"].ToString();
            TeamNumber3.Text = ProductInfo["TeamNumber3"].ToString();
            TeamNumber4.Text = ProductInfo["TeamNumber4"].ToString();
            TeamNumber5.Text = ProductInfo["TeamNumber5"].ToString();

            TeamPrice1.Text = ProductInfo["TeamPrice1"].ToString();
            TeamPrice2.Text = ProductInfo["TeamPrice2"].ToString();
            TeamPrice3.Text = ProductInfo["TeamPrice3"].ToString();
            TeamPrice4.Text = ProductInfo["TeamPrice4"].ToString();
            TeamPrice5.Text = ProductInfo["TeamPrice5"].ToString();
        }
        //秒杀显示方式
        else if (ProductInfo["ProductType"].ToString() == "4")
        {
            PromotePrice.Text = ProductInfo["StandPrice"].ToString();
            display_productType_4.Visible = true;
            display_productType_1.Visible = false;
            display_productType_2.Visible = false;
            display_productType_3.Visible = false;
            trHavaTime.Visible = false;
            trTime.Visible = false;
            BeginTimeDay.Value = Convert.ToDateTime(ProductInfo["BeginDate"]).ToString("yyyy-MM-dd");
            BeginTimeHour.SelectedValue = Convert.ToDateTime(ProductInfo["BeginDate"]).Hour.ToString();
            BeginTimeMM.SelectedValue = Convert.ToDateTime(ProductInfo["BeginDate"]).Minute.ToString();
            EndTimeDay.Value = Convert.ToDateTime(ProductInfo["EndDate"]).ToString("yyyy-MM-dd");
            EndTimeHour.SelectedValue = Convert.ToDateTime(ProductInfo["EndDate"]).Hour.ToString();
            EndTimeMM.SelectedValue = Convert.ToDateTime(ProductInfo["EndDate"]).Minute.ToString();
        }

        //判断是否限制会员发布商品的价格
        if (!user.CheckGroupPower("allowpublishmarketprice"))
        {
            ShowMarketPrice.Visible = false;
        }

        //判断是否开启商品积分功能
        if (!user.CheckGroupPower("allowIntegral"))
        {
            ShowIntegral.Visible = false;
        }
    }
    /// <summary>
    /// Selects the first item whose value equals p exactly and stops there. Hour 9 matches only an
    /// item valued "9", not "09". When nothing matches, the selection is left unchanged.
    /// </summary>
    private void BindDrList(DropDownList PublishStartHour, string p)
    {
        foreach (ListItem li in PublishStartHour.Items)
        {
            if (li.Value.Equals(p))
            {
                li.Selected = true;
                break;
            }
        }
    }
    #endregion

    /// <summary>
    /// Lists the seller's delivery types by calling GetDeliverTypeByUserIDTypeIDStatus with type -1
    /// and status 0. It then ticks the product's stored type, or the first item if none matches.
    /// </summary>
    protected void BindDeliverType()
    {
        Shop_DeliverType dt = new Shop_DeliverType(conn);
        DataTable dt_deliverType = dt.GetDeliverTypeByUserIDTypeIDStatus(user.UserID, -1, 0);
        if (dt_deliverType.Rows.Count > 0)
        {
            bool flag = false;
            CheckBoxList_DeliverType.DataSource = dt_deliverType;
            CheckBoxList_DeliverType.DataTextField = "typename";
            CheckBoxList_DeliverType.DataValueField = "typeid";
            CheckBoxList_DeliverType.DataBind();
            foreach (ListItem li in CheckBoxList_DeliverType.Items)
            {
                // String.Equals(object) is true only when the column value is a string equal to
                // the item value. When no item matches, flag stays false and item 0 is ticked.
                if (li.Value.Equals(ProductInfo["DeliverType"]))
                {
                    li.Selected = true;
                    flag = true;
                    break;
                }
            }
            if (!flag)
            {
                CheckBoxList_DeliverType.Items[0].Selected = true;
            }
        }
    }

    /// <summary>
    /// Lists the seller's enabled payment types and ticks those found in the stored PayType string.
    /// </summary>
    protected void BindPayType()
    {


        Shop_PayType pt = new Shop_PayType(conn);
        DataTable dt_payType = pt.GetUnDisabledPayTypeByUserID(user.UserID);
        if (dt_payType.Rows.Count > 0)
        {
            CheckBoxList_OnlinePayType.DataSource = dt_payType;
            CheckBoxList_OnlinePayType.DataTextField = "typename";
            CheckBoxList_OnlinePayType.DataValueField = "typeid";
            CheckBoxList_OnlinePayType.DataBind();
            string str = ProductInfo["PayType"].ToString();
            foreach (ListItem li in CheckBoxList_OnlinePayType.Items)
            {
                // Matching is substring containment, not a split. A stored "12|3" ticks the items
                // valued "12" and "3", and also an item valued "1" or "2".
                if (str.Contains(li.Value)) li.Selected = true;
            }
        }
    }

    /// <summary>
    /// Saves the edit. It gathers colours, sizes and attributes, validates with CheckInput, chooses
    /// the image, video, dates and prices, calls UpdateProduct, then writes parts and pictures.
    /// </summary>
    protected void Button_Submit_Click(object sender, EventArgs e)
    {
        string color = "";
        // Colours are saved only when the colour switch is "1". Ticked values are joined with "|"
        // and the trailing "|" is removed; ticking Red and Blue gives "Red|Blue".
        if (RadioButtonList_Color.SelectedValue == "1")
        {
            string colorList = "";
            for (int i = 0; i < CheckBoxList_Color.Items.Count; i++)
            {
                if (CheckBoxList_Color.Items[i].Selected)
                {
                    colorList += CheckBoxList_Color.Items[i].Value + "|";
                }
            }
            if (colorList != "")
            {
                color = colorList.Substring(0, colorList.Length - 1);
            }
        }
        string size = "";
        // Drops the last character, which is the trailing comma set by Initpage or by client
        // script.
        if (RadioButtonList_Size.SelectedValue == "1" && Text_SizeSum.Value.Length > 0)
        {
            size = Text_SizeSum.Value.Substring(0, Text_SizeSum.Value.Length - 1);
        }
        //获取属性表格中的控件状态
        int TableControlCounts = int.Parse(ViewState["HtmlTable"].ToString());
        string AddAttributes = "";
        for (int i = 0; i < TableControlCounts; i++)
        {
            if (Request.Form["TextBox_" + i] != null)
            {
                if (Request.Form["TextBox_" + i].ToString() != "")
                {
                    // Each filled attribute adds "<strong>" + label + "</strong>" + value + "|".
                    // The label comes from the matching HiddenField_i, for example
                    // "<strong>Weight：</strong>2kg|".
                    AddAttributes = AddAttributes + "<strong>" + Request.Form["HiddenField_" + i].ToString() + "</strong>" + Request.Form["TextBox_" + i].ToString() + "|";
                }
            }
            else if (Request.Form["DropDownList_" + i] != null)
            {
                if (Request.Form["DropDownList_" + i].ToString() != "")
                {
                    AddAttributes = AddAttributes + "<strong>" + Request.Form["HiddenField_" + i].ToString() + "</strong>" + Request.Form["DropDownList_" + i].ToString() + "|";
                }
            }
            else if (Request.Form["CheckBoxList_" + i] != null)
            {
                // The raw checkboxes share the name CheckBoxList_i, so ticked values post
                // comma-joined. "Red,Blue" is stored as "Red / Blue".
                string str = Request.Form["CheckBoxList_" + i].Replace(",", " / ");
                AddAttributes = AddAttributes + "<strong>" + Request.Form["HiddenField_" + i].ToString() + "</strong>" + str + "|";
            }
        }
        // When no attribute field was filled, the stored Attributes value is kept.
        if (AddAttributes == "" && ProductInfo["Attributes"] != null)
        {
            AddAttributes = ProductInfo["Attributes"].ToString();
        }

        // CheckInput must run first. Besides validating, for group buys it sets Cs_TeamName, which
        // is passed to UpdateProduct below.
        if (CheckInput())
        {
            string MainImg = string.Empty;
            // Main image order: a file newly uploaded through FileUpload1, then ImgPath.Text, then
            // the stored ProductSmallImageUrl.
            MainImg = UploadPicMakeSamllPic();
            if (string.IsNullOrEmpty(MainImg)) MainImg = ImgPath.Text;
            if (string.IsNullOrEmpty(MainImg)) MainImg = ProductInfo["ProductSmallImageUrl"].ToString();
            string videoPath = "";
            // Video order: a new upload, then the URL typed in Product_VideoUrl, then the stored
            // UploadFiles value.
            videoPath = UploadVideo();
            if (string.IsNullOrEmpty(videoPath)) videoPath = Product_VideoUrl.Text;
            if (string.IsNullOrEmpty(videoPath)) videoPath = ProductInfo["UploadFiles"].ToString();

            Shop_Product mp = new Shop_Product(conn);
            // Keeps the stored BeginDate only while the product is live, meaning it began and has
            // not ended. Otherwise the product restarts now. For example, begun yesterday and
            // ending next week keeps yesterday; an EndDate already passed gives DateTime.Now.
            DateTime BeginDate = Convert.ToDateTime(ProductInfo["BeginDate"]) <= DateTime.Now && Convert.ToDateTime(ProductInfo["EndDate"]) > DateTime.Now ? Convert.ToDateTime(ProductInfo["BeginDate"]) : DateTime.Now;
            if (ProductPublishTime.SelectedValue == "2")
                BeginDate = Convert.ToDateTime(this.PublishStartDay.Value + " " + PublishStartHour.SelectedValue + ":" + PublishStartMin.SelectedValue + ":00");

            // The end is the start plus the chosen number of days, so a start of 1 June 10:00 with
            // ValidDay 7 ends 8 June 10:00. Type 4 replaces both dates below.
            DateTime EndDate = BeginDate.AddDays(Convert.ToInt32(ValidDay.SelectedValue));
            bool IsSold = true;
            if (ProductPublishTime.SelectedValue == "0")
                IsSold = false;

            decimal NewStandPrice, NewCurrentPrice;
            // Both prices start from StandPrice. Types 2, 3 and 4 then take the standard price
            // from their own box and keep the stored CurrentPrice.
            NewStandPrice = NewCurrentPrice = Text.ToDecimal(StandPrice.Text);

            if (ProductInfo["ProductType"].ToString() == "1")
            {
                NewCurrentPrice = NewStandPrice = Text.ToDecimal(StandPrice.Text);
            }
            else if (ProductInfo["ProductType"].ToString() == "2")
            {
                NewStandPrice = Text.ToDecimal(AuctionPrice.Text);
                NewCurrentPrice = Convert.ToDecimal(ProductInfo["CurrentPrice"]);
            }
            else if (ProductInfo["ProductType"].ToString() == "3")
            {
                NewStandPrice = Text.ToDecimal(OriginallyPrice.Text);
                NewCurrentPrice = Convert.ToDecimal(ProductInfo["CurrentPrice"]);
            }
            else if (ProductInfo["ProductType"].ToString() == "4")
            {
                NewStandPrice = Text.ToDecimal(PromotePrice.Text);
                NewCurrentPrice = Convert.ToDecimal(ProductInfo["CurrentPrice"]);
                BeginDate = Convert.ToDateTime(BeginTimeDay.Value + " " + BeginTimeHour.SelectedValue + ":" + BeginTimeMM.SelectedValue + ":00");
                EndDate = Convert.ToDateTime(EndTimeDay.Value + " " + EndTimeHour.SelectedValue + ":" + EndTimeMM.SelectedValue + ":00");
            }

            StringBuilder payTypeStr = new StringBuilder();
            foreach (ListItem li in CheckBoxList_OnlinePayType.Items)
            {
                if (li.Selected)
                {
                    payTypeStr.Append(li.Value + "|");
                }
            }
            // Removes the trailing "|", so ticking types 1 and 3 gives "1|3", the format
            // BindPayType searches.
            if (payTypeStr.Length > 0) payTypeStr.Remove(payTypeStr.Length - 1, 1);

            bool result = mp.UpdateProduct(int.Parse(ProductInfo["ProductID"].ToString()),
                 ProvinceCity.SelectedText             //所在地区
                , Text.ToInt32(ClassID.Value)        //类别ID 
                , ProductName.Text     //商品名称
                , ProductStandard.Text      //商品标准
                , ProductDescripe.Text     //商品描述
                , MainImg    //商品预览图片地址小
               , ProductInfo["ProductType"].ToString()        //商品类型
               , NewStandPrice            //标准价格
               , Text.ToDecimal(AuctionPrice.Text)        //一口价格
               , Text.ToDecimal(AuctionAddPrice.Text)        //市场价格
               , Text.ToDecimal(MarketPrice.Text)        //会员价格
               , Cs_TeamName     //团购名称
               , Text.ToInt32(DropTeamNum.SelectedValue) //团购用户数量
               , Text.ToDecimal(TeamPrice1.Text)                     //团购价格

               , Text.ToDecimal(OrderMoneyPercent.Text)  //预订金比例
               , Text.ToInt32(TeamNumber1.Text)                      //团购人数1
               , Text.ToDecimal(TeamPrice2.Text)                    //团购价格1
               , Text.ToInt32(TeamNumber2.Text)                     //团购人数2
               , Text.ToDecimal(TeamPrice3.Text)                     //团购价格2
               , Text.ToInt32(TeamNumber3.Text)                     //团购人数3
               , Text.ToDecimal(TeamPrice4.Text)                    //团购价格3
               , Text.ToInt32(TeamNumber4.Text)                     //团购人数4
               , Text.ToDecimal(TeamPrice5.Text)                     //团购价格4
               , Text.ToInt32(TeamNumber5.Text)                     //团购人数5
               , IsElite.Checked                //是否推荐商品
               , Text.ToInt32(ProductStock.Text)                   //商品数量
               , Convert.ToBoolean(ProductInfo["EnableSale"]) //是否允许出售
               , CheckBoxList_DeliverType.SelectedValue //配送方式
               , ""   //快递方式
               , Convert.ToBoolean(NeedInvoice.SelectedValue) //是否有发票
               , Convert.ToBoolean(Guarantee.SelectedValue) //是否有质量担保
               , Text.ToInt32(ValidDay.SelectedValue) //有效天数
               , AutoPostBack.Checked //是否自动补商品
               , UserRemark.Text //备注
               , Convert.ToInt32(Radio_DeliverPayType.SelectedValue)  //运费支付方式
               , "" //物流方式 
               , payTypeStr.ToString() //支付方式
               , Text.ToInt32(TemplateID.SelectedValue) //模板id 
               , Text.ToInt32(SkinID.SelectedValue)//皮肤ID
               , Text.ToInt32(TxtDiscount.Text) //Discount
               , Text.ToInt32(TxtPresentExp.Text) //PresentExp
               , Text.ToInt32(TxtPresentPoint.Text) //PresentPoint
               , Text.ToDecimal(TxtPresentMoney.Text) //PresentMoney
               , Text.ToInt32(TxtDiscount1.Text) //Discount
               , Text.ToInt32(TxtPresentExp1.Text) //PresentExp
               , Text.ToInt32(TxtPresentPoint1.Text) //PresentPoint
               , Text.ToDecimal(TxtPresentMoney1.Text) //PresentMoney
               , Text.ToInt32(TxtDiscount2.Text) //Discount
               , Text.ToInt32(TxtPresentExp2.Text) //PresentExp
               , Text.ToInt32(TxtPresentPoint2.Text) //PresentPoint
               , Text.ToDecimal(TxtPresentMoney2.Text) //PresentMoney
               , Text.ToInt32(TxtDiscount3.Text) //Discount
               , Text.ToInt32(TxtPresentExp3.Text) //PresentExp
               , Text.ToInt32(TxtPresentPoint3.Text) //PresentPoint
               , Text.ToDecimal(TxtPresentMoney3.Text) //PresentMoney
               ,TxtPuint.Text //计量单位
               , ProductPublishTime.SelectedValue  //上架方式
               ,MainImg //商品视频图片
               , Text.ToDecimal(TxtTaxRate.Text) //税率
               , IsSold //是否有售
               , videoPath //商品视频文件路径
               ,"" //视频文件原始名
               ,KeyWord.Text //关键词
               ,BeginDate //发布时间
                ,EndDate  //结束时间
               ,ProvinceCity.SelectedProvince //省份
               ,ProvinceCity.SelectedCity //城市
               ,"" //专区分类字段
               ,"" ,"" ,"" ,"" ,"" ,"" ,"" ,"" 
               , color, size//颜色
               , AddAttributes, CustomPrice.Text    //custom_price
               , CheckBox_Integral.Checked   //CheckBox_Integral
                );

            // Any change of start date resets the sales cycle: Cycle goes up by one, CurrentPrice
            // returns to StandPrice, and BuyTimes and the five team counters go to zero. This runs
            // whatever UpdateProduct returned.
            if (BeginDate != Convert.ToDateTime(ProductInfo["BeginDate"]))
            {
                conn.Execute("Update HLShop_Product Set Cycle=Cycle+1,CurrentPrice=StandPrice,BuyTimes=0,TeamCurrentNumber1=0,TeamCurrentNumber2=0,TeamCurrentNumber3=0,TeamCurrentNumber4=0,TeamCurrentNumber5=0 Where ProductID=" + ProductInfo["ProductID"]);
            }

            Shop_Product sp = new Shop_Product();
            int SaleProUserID = int.Parse(Fetch.GetCookies("Melnenex_UserID"));
            int SaleProId = Fetch.GetID("ProductID");
            // Saves each listed part that ExistPart does not report. The value needs at least
            // seven comma fields. Field 0 is the part ID, 2 and 3 come from the source string, and
            // 5 and 6 are the price and count added by Addright_Click. The part name is the text
            // before the "￥" sign.
            for (int i = 0; i < listGet.Items.Count; i++)
            {
                string partValue = listGet.Items[i].Value;
                string[] partKeys = partValue.Split(',');
                string partText = listGet.Items[i].Text;
                string[] partNames = partText.Split('￥');
                // Empty fields 1 and 2 become "0" so the decimal.Parse of field 2 below does not
                // fail on an empty string.
                if (partKeys[1] == null || partKeys[1] == "")
                {
                    partKeys[1] = "0";
                }
                if (partKeys[2] == null || partKeys[2] == "")
                {
                    partKeys[2] = "0";
                }
                if (!sp.ExistPart(int.Parse(partKeys[0])))
                {
                    mp.AddGroupProduct(SaleProUserID, SaleProId, int.Parse(partKeys[0]), ProductName.Text.ToString(), partNames[0], decimal.Parse(partKeys[5]), decimal.Parse(partKeys[2]), partKeys[3], int.Parse(partKeys[6]));
                }
            }
            Shop_Product ip = new Shop_Product();
            int PicUserID = int.Parse(Fetch.GetCookies("Melnenex_UserID"));
            // All five hidden fields are saved. A slot still on the placeholder path is a
            // non-empty string, so it is written too.
            string[] ProductImgs = new string[5];
            ProductImgs[0] = Hidden1.Value;
            ProductImgs[1] = Hidden2.Value;
            ProductImgs[2] = Hidden3.Value;
            ProductImgs[3] = Hidden4.Value;
            ProductImgs[4] = Hidden5.Value;
            Response.Write("<script>var a = '" + Hidden1.Value + Hidden2.Value + Hidden3.Value + Hidden4.Value + Hidden5.Value + "'</script>");
            // Each non-empty slot is updated in its own statement. Single quotes in paths are
            // doubled for the SQL string literal.
            if (ip.ExistProductImg(SaleProId))
            {
                if (ProductImgs[0] != "")
                {
                    int rows = conn.Execute("update HLShop_ProductImg set Imgpath1='" + ProductImgs[0].Replace("'", "''") + "' where ProductID=" + SaleProId + "");
                }
                if (ProductImgs[1] != "")
                {
                    int rows = conn.Execute("update HLShop_ProductImg set Imgpath2='" + ProductImgs[1].Replace("'", "''") + "' where ProductID=" + SaleProId + "");
                }
                if (ProductImgs[2] != "")
                {
                    int rows = conn.Execute("update HLShop_ProductImg set Imgpath3='" + ProductImgs[2].Replace("'", "''") + "' where ProductID=" + SaleProId + "");
                }
                if (ProductImgs[3] != "")
                {
                    int rows = conn.Execute("update HLShop_ProductImg set Imgpath4='" + ProductImgs[3].Replace("'", "''") + "' where ProductID=" + SaleProId + "");
                }
                if (ProductImgs[4] != "")
                {
                    int rows = conn.Execute("update HLShop_ProductImg set Imgpath5='" + ProductImgs[4].Replace("'", "''") + "' where ProductID=" + SaleProId + "");
                }
            }
            else
            {
                // First save for this product: one row with the seller ID and all five paths.
                int rows = conn.Execute("insert into HLShop_ProductImg(ProductID,SalerID,ImgPath1,ImgPath2,Imgpath3,ImgPath4,ImgPath5) values(" + SaleProId + "," + PicUserID + ",'" + ProductImgs[0].Replace("'", "''") + "','" + ProductImgs[1].Replace("'", "''") + "','" + ProductImgs[2].Replace("'", "''") + "','" + ProductImgs[3].Replace("'", "''") + "','" + ProductImgs[4].Replace("'", "''") + "')");
            }

            // Only UpdateProduct's result decides the message. The cycle reset, part and picture
            // writes above have already run either way.
            if (result)
                WriteSuccessMsg("", Language.Get("Shop/Product/OKEdit"), "/ShowProduct.aspx?ProductID=" + ProductInfo["ProductID"]);
            else
                WriteErrMsg("", Language.Get("Common/Fail", "0"), "");
        }
    }
    /// <summary>
    /// Uploads a new video file with the same per-group size limit as pictures. The stored
    /// UploadFiles value is passed to UploadVideo as its third argument.
    /// </summary>
    private string UploadVideo()
    {
        if (FileUploadVideo.HasFile)
        {
            int filesize = Convert.ToInt32(user.GetGroupPower("AllowUploadSize")) * 1024;
            UpLoadFile upload = new UpLoadFile();

            //判断上传文件的大小，如果大于当前会员组允许大小，则给出提示
            if (FileUploadVideo.PostedFile.ContentLength > filesize)
            {
                WriteErrMsg("", Language.Get("Shop/Product/UpLoadTypeLarget", user.GetGroupPower("AllowUploadSize")), "");
            }

           string str=ProductInfo["UploadFiles"].ToString();
            return upload.UploadVideo(FileUploadVideo, config,str);
        }
        else
        {
            return "";
        }
    }
  
    #region 不同商品类型的表单验证
    /// <summary>
    /// Validates the form for the stored product type and returns true only if nothing failed. Most
    /// problems are added to errmsg and shown together at the end. A price that cannot be parsed
    /// for types 2 or 1/4 calls WriteErrMsg and returns false at once, and a non-positive price
    /// registers an alert and returns false.
    /// </summary>
    public bool CheckInput()
    {
        string errmsg = string.Empty;
        string ProductType = ProductInfo["ProductType"].ToString();
        decimal ProductMoney = 0;
        // A delivery type is required unless the freight payment choice is "0".
        if (CheckBoxList_DeliverType.SelectedIndex == -1 && Radio_DeliverPayType.SelectedValue != "0") errmsg += Language.Get("Shop/Deliver/DeliverTypeNull") + "<br/>";

        if (ClassID.Value == string.Empty)
            errmsg += Language.Get("Shop/Product/ClassNull") + "<br/>";
        if (ProvinceCity.SelectedText == string.Empty)
            errmsg += Language.Get("Shop/Product/ProductNameNull") + "<br/>";

        if (TxtPuint.Text == string.Empty)
            errmsg += Language.Get("Shop/Product/PuintNull") + "<br/>";

        if (ProductType == string.Empty)
            errmsg += Language.Get("Shop/Product/ProductTypeNull") + "<br/>";

        if (!Text.IsNumber(ProductStock.Text))
            errmsg += Language.Get("Shop/Product/Stock") + "<br/>";

        // Auction: the start price and the increment must both parse and be greater than 0.
        if (ProductType == "2")
        {
            try
            {
                Convert.ToDecimal(AuctionPrice.Text);
                Convert.ToDecimal(AuctionAddPrice.Text);
            }
            catch
            {
                errmsg += Language.Get("Shop/Product/AuctionPriceErr") + "<br/>";
                WriteErrMsg("", errmsg, "");
                return false;
            }

            if (decimal.Parse(AuctionPrice.Text) <= 0)
            {
                // Every alert in this method uses the key "Test". ClientScript registers a given
                // type and key only once per request.
                Page.ClientScript.RegisterStartupScript(GetType(), "Test", "<script>alert('起拍价必须大于0!');</script>");
                return false;
            }

            if (decimal.Parse(AuctionAddPrice.Text) <= 0)
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Test", "<script>alert('幅度价必须大于0!');</script>");
                return false;
            }
        }
        else if (ProductType == "3")
        {
            try
            {
                Convert.ToDecimal(OriginallyPrice.Text);
            }
            catch (Exception ex)
            {
                StaticFun.WriteErrorLog(ex, "正常数据转换");
                Page.ClientScript.RegisterStartupScript(GetType(), "Test", "<script>alert('商品原价必须大于0!');</script>");
                return false;
            }
            if (decimal.Parse(OriginallyPrice.Text) <= 0)
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Test", "<script>alert('商品原价必须大于0!');</script>");
                return false;
            }
            // All five tier names must be non-empty. When they are, they are joined with commas
            // into Cs_TeamName for UpdateProduct.
            if (TeamName1.Text.Trim() == "" || TeamName2.Text.Trim() == "" || TeamName3.Text.Trim() == "" || TeamName4.Text.Trim() == "" || TeamName5.Text.Trim() == "")
                errmsg += Language.Get("Shop/Product/TeamNameNull") + "<br/>";
            else
                Cs_TeamName = TeamName1.Text + "," + TeamName2.Text + "," + TeamName3.Text + "," + TeamName4.Text + "," + TeamName5.Text;

            try
            {
                ProductMoney = Convert.ToDecimal( OriginallyPrice.Text);
                if (ProductMoney <= 0) errmsg += Language.Get("Shop/Product/OriginallyPriceNull") + "<br/>"; 
            }
            catch { errmsg += Language.Get("Shop/Product/OriginallyPriceErr") + "<br/>"; }

            try
            {
                Convert.ToDecimal(OrderMoneyPercent.Text);
            }
            catch { errmsg += Language.Get("Shop/Product/OrderMoneyPercentErr") + "<br/>"; }


            // The number of active tiers decides which TeamPrice and TeamNumber boxes must parse.
            // A choice of 2 checks only tiers 1 and 2.
            int dropValue = Convert.ToInt32(DropTeamNum.SelectedValue);

            if (dropValue >= 1)
            {
                try
                {
                    Convert.ToDecimal(TeamPrice1.Text);
                }
                catch { errmsg += Language.Get("Shop/Product/TeamPriceErr", TeamName1.Text) + "<br/>"; }
                try
                {
                    Convert.ToInt32(TeamNumber1.Text);
                }
                catch { errmsg += Language.Get("Shop/Product/TeamNumberErr", TeamName1.Text) + "<br/>"; }
            }
            if (dropValue >= 2)
            {
                try
                {
                    Convert.ToDecimal(TeamPrice2.Text);
                }
                catch { errmsg += Language.Get("Shop/Product/TeamPriceErr", TeamPrice2.Text) + "<br/>"; }
                try
                {
                    Convert.ToInt32(TeamNumber2.Text);
                }
                catch { errmsg += Language.Get("Shop/Product/TeamNumberErr", TeamName2.Text) + "<br/>"; }
            }
            if (dropValue >= 3)
            {
                try
                {
                    Convert.ToDecimal(TeamPrice3.Text);
                }
                catch { errmsg += Language.Get("Shop/Product/TeamPriceErr", TeamPrice3.Text) + "<br/>"; }
                try
                {
                    Convert.ToInt32(TeamNumber3.Text);
                }
                catch { errmsg += Language.Get("Shop/Product/TeamNumberErr", TeamNumber3.Text) + "<br/>"; }
            }

            if (dropValue >= 4)
            {
                try
                {
                    Convert.ToDecimal(TeamPrice4.Text);
                }
                catch { errmsg += Language.Get("Shop/Product/TeamPriceErr", TeamPrice4.Text) + "<br/>"; }
                try
                {
                    Convert.ToInt32(TeamNumber4.Text);
                }
                catch { errmsg += Language.Get("Shop/Product/TeamNumberErr", TeamNumber4.Text) + "<br/>"; }
            }
            if (dropValue >= 5)
            {
                try
                {
                    Convert.ToDecimal(TeamPrice5.Text);
                }
                catch { errmsg += Language.Get("Shop/Product/TeamPriceErr", TeamPrice5.Text) + "<br/>"; }
                try
                {
                    Convert.ToInt32(TeamNumber5.Text);
                }
                catch { errmsg += Language.Get("Shop/Product/TeamNumberErr", TeamNumber5.Text) + "<br/>"; }
            }

            // Tier 1's head count must be positive whatever number of tiers is chosen.
            if (Text.ToDecimal(TeamNumber1.Text) <= 0)
                errmsg += Language.Get("Shop/Product/TeamNumberErr", TeamName1.Text) + "<br/>";

            // Tier rules: head counts strictly rise, prices strictly fall, tier 1 costs less than
            // the original price, and the top tier's count must not exceed stock. With original
            // 100, counts 10 and 20 and prices 90 and 80 pass. Counts 10 and 10, or a tier-2 price
            // of 95 after 90, fail.
            switch (dropValue)
            {
                case 1:
                    if (Convert.ToDecimal(TeamPrice1.Text) >= ProductMoney)
                        errmsg += Language.Get("Shop/Product/TeamPriceErr", TeamName1.Text) + "<br/>";

                    if (Convert.ToInt32(TeamNumber1.Text) > Convert.ToInt32(ProductStock.Text))
                        errmsg += Language.Get("Shop/Product/StockErr") + "<br/>";
                    break;
                case 2:
                    if (Text.ToInt32(TeamNumber2.Text) <= Text.ToInt32(TeamNumber1.Text))
                        errmsg += Language.Get("Shop/Product/TeamNumberErr", TeamName2.Text) + "<br/>";

                    if (Text.ToDecimal(TeamPrice2.Text) >= Text.ToDecimal(TeamPrice1.Text) || Text.ToDecimal(TeamPrice1.Text) >= ProductMoney)
                        errmsg += Language.Get("Shop/Product/TeamPriceErr","") + "<br/>";

                    if (Convert.ToInt32(TeamNumber2.Text) > Convert.ToInt32(ProductStock.Text))
                        errmsg += Language.Get("Shop/Product/StockErr") + "<br/>";
                    break;
                case 3:
                    if (Text.ToInt32(TeamNumber3.Text) <= Text.ToInt32(TeamNumber2.Text) || Text.ToInt32(TeamNumber2.Text) <= Text.ToInt32(TeamNumber1.Text))
                        errmsg += Language.Get("Shop/Product/TeamNumberErr", "") + "<br/>";

                    if (Text.ToDecimal(TeamPrice3.Text) >= Text.ToDecimal(TeamPrice2.Text) || Text.ToDecimal(TeamPrice2.Text) >= Text.ToDecimal(TeamPrice1.Text) || Text.ToDecimal(TeamPrice1.Text) >= ProductMoney)
                        errmsg += Language.Get("Shop/Product/TeamPriceErr", "") + "<br/>";

                    if (Convert.ToInt32(TeamNumber3.Text) > Convert.ToInt32(ProductStock.Text))
                        errmsg += Language.Get("Shop/Product/StockErr") + "<br/>";
                    break;
                case 4:
                    if (Text.ToInt32(TeamNumber4.Text) <= Text.ToInt32(TeamNumber3.Text) || Text.ToInt32(TeamNumber3.Text) <= Text.ToInt32(TeamNumber2.Text) || Text.ToInt32(TeamNumber2.Text) <= Text.ToInt32(TeamNumber1.Text))
                        errmsg += Language.Get("Shop/Product/TeamNumberErr", "") + "<br/>";

                    if (Text.ToDecimal(TeamPrice4.Text) >= Text.ToDecimal(TeamPrice3.Text) || Text.ToDecimal(TeamPrice3.Text) >= Text.ToDecimal(TeamPrice2.Text) || Text.ToDecimal(TeamPrice2.Text) >= Text.ToDecimal(TeamPrice1.Text) || Text.ToDecimal(TeamPrice1.Text) >= ProductMoney)
                        errmsg += Language.Get("Shop/Product/TeamPriceErr", "") + "<br/>";

                    if (Convert.ToInt32(TeamNumber4.Text) > Convert.ToInt32(ProductStock.Text))
                        errmsg += Language.Get("Shop/Product/StockErr") + "<br/>";
                    break;
                case 5:
                    if (Text.ToInt32(TeamNumber5.Text) <= Text.ToInt32(TeamNumber4.Text) || Text.ToInt32(TeamNumber4.Text) <= Text.ToInt32(TeamNumber3.Text) || Text.ToInt32(TeamNumber3.Text) <= Text.ToInt32(TeamNumber2.Text) || Text.ToInt32(TeamNumber2.Text) <= Text.ToInt32(TeamNumber1.Text))
                        errmsg += Language.Get("Shop/Product/TeamNumberErr", "") + "<br/>";

                    if (Text.ToDecimal(TeamPrice5.Text) >= Text.ToDecimal(TeamPrice4.Text) || Text.ToDecimal(TeamPrice4.Text) >= Text.ToDecimal(TeamPrice3.Text) || Text.ToDecimal(TeamPrice3.Text) >= Text.ToDecimal(TeamPrice2.Text) || Text.ToDecimal(TeamPrice2.Text) >= Text.ToDecimal(TeamPrice1.Text) || Text.ToDecimal(TeamPrice1.Text) >= ProductMoney)
                        errmsg += Language.Get("Shop/Product/TeamPriceErr", "") + "<br/>";

                    if (Convert.ToInt32(TeamNumber5.Text) > Convert.ToInt32(ProductStock.Text))
                        errmsg += Language.Get("Shop/Product/StockErr") + "<br/>";
                    break;
            }
        }
        else
        {
            // Every other type, including 4, is checked on StandPrice, not on PromotePrice.
            try
            {
                Convert.ToDecimal(StandPrice.Text);
            }
            catch
            {
                errmsg += Language.Get("Shop/Product/StandPriceErr") + "<br/>";
                WriteErrMsg("", errmsg, "");
                return false;
            }
            if (decimal.Parse(StandPrice.Text) <= 0)
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Test", "<script>alert('一口价必须大于0!');</script>");
                return false;
            }
        }

        // Every collected message is shown at once through WriteErrMsg, separated by <br/>.
        if (errmsg.Trim().Length > 0)
        {
            WriteErrMsg("", errmsg, "");
            return false;
        }
        else
            return true;
    }
    #endregion

    /// <summary>
    /// Builds one table row of input controls for each attribute of the chosen type. Control IDs
    /// end in a running index, and the submit handler reads the posted fields by those names.
    /// </summary>
    protected void DropDownList_Attributes_SelectedIndexChanged(object sender, EventArgs e)
    {
        AttributesDiv.Visible = true;

        // The empty first item hides the area and resets the count, so the submit handler probes
        // no attribute fields.
        if (DropDownList_Attributes.SelectedValue == "")
        {
            AttributesDiv.Visible = false;
            ViewState["HtmlTable"] = 0;
        }
        else
        {
            //清空表格内控件
            AttributesPanel.Controls.Clear();

            Shop_ProductAttributes productAttributes = new Shop_ProductAttributes();
            DataTable GetAttributesNameByType = productAttributes.GetAttributesNameByAttributesType(this.DropDownList_Attributes.SelectedValue);
            HtmlTable table = new HtmlTable();
            // The index rises once per data row, whether or not a table row is added, so control
            // names follow the data row order.
            int HtmlControlID = 0;
            foreach (DataRow dr in GetAttributesNameByType.Rows)
            {
                if (dr["Attributes_Select"].ToString() != "" || dr["Attributes_Select"].ToString() != null)
                {
                    HtmlTableCell td1 = new HtmlTableCell();
                    HtmlTableCell td2 = new HtmlTableCell();
                    HtmlTableCell td3 = new HtmlTableCell();
                    HtmlTableRow tr = new HtmlTableRow();
                    td1.Style.Add("width", "80px");
                    td1.Style.Add("font-weight", "bold");
                    td1.Style.Add("text-align", "right");
                    td2.Style.Add("text-align", "left");
                    Label Label = new Label();
                    Label.ID = "Label_" + HtmlControlID;
                    HiddenField HiddenField = new HiddenField();
                    HiddenField.ID = "HiddenField_" + HtmlControlID;
                    TextBox TextBox = new TextBox();
                    TextBox.ID = "TextBox_" + HtmlControlID;
                    TextBox.Width = 200;
                    // For the list-selection method, the label and hidden label are added only
                    // when the attribute has values. The other methods always add them.
                    if (dr["Attributes_Methods"].ToString() == "从列表中选择")
                    {
                        if (dr["Attributes_Value"].ToString() != "")
                        {
                            Label.Text = dr["Attributes_Name"].ToString() + "：";
                            td1.Controls.Add(Label);
                            HiddenField.Value = dr["Attributes_Name"].ToString() + "：";
                            td3.Controls.Add(HiddenField);
                        }
                    }
                    else
                    {
                        Label.Text = dr["Attributes_Name"].ToString() + "：";
                        td1.Controls.Add(Label);
                        HiddenField.Value = dr["Attributes_Name"].ToString() + "：";
                        td3.Controls.Add(HiddenField);
                    }
                    tr.Controls.Add(td1);
                    // Cells are added in the order label, hidden label, then input.
                    tr.Controls.Add(td3);

                    //表格内添加控件区分单选复选
                    if (dr["Attributes_Select"].ToString() == "唯一属性")
                    {
                        switch (dr["Attributes_Methods"].ToString())
                        {
                            case "手工录入":
                                td2.Controls.Add(TextBox);
                                break;

                            case "从列表中选择":
                                DropDownList DropDownList = new DropDownList();
                                DropDownList.ID = "DropDownList_" + HtmlControlID;
                                if (dr["Attributes_Value"].ToString() != "" && dr["Attributes_Value"].ToString() != null)
                                {
                                    // Values may be separated by CRLF or "|". CRLF is turned into
                                    // "|" before the split, so "Red\r\nBlue|Green" gives three
                                    // items.
                                    string[] Array = dr["Attributes_Value"].ToString().Replace("\r\n", "|").Split('|');
                                    foreach (string varl in Array)
                                    {
                                        ListItem li1 = new ListItem();
                                        li1.Text = varl;
                                        li1.Value = varl;
                                        DropDownList.Items.Add(li1);
                                    }
                                }
                                // The empty first item is the default, and an empty posted value
                                // is skipped by the submit handler.
                                DropDownList.Items.Insert(0, new ListItem("－请选择－", ""));
                                td2.Controls.Add(DropDownList);
                                break;
                            case "多行文本框":
                                TextBox.TextMode = TextBoxMode.MultiLine;
                                TextBox.Width = 200;
                                TextBox.Height = 60;
                                td2.Controls.Add(TextBox);
                                break;
                        }
                        tr.Controls.Add(td2);
                        table.Controls.Add(tr);
                        AttributesPanel.Controls.Add(table);
                    }
                    if (dr["Attributes_Select"].ToString() == "单选属性")
                    {
                        switch (dr["Attributes_Methods"].ToString())
                        {
                            case "手工录入":
                                td2.Controls.Add(TextBox);
                                break;

                            case "从列表中选择":
                                DropDownList DropDownList = new DropDownList();
                                DropDownList.ID = "DropDownList_" + HtmlControlID;
                                if (dr["Attributes_Value"].ToString() != "" && dr["Attributes_Value"].ToString() != null)
                                {
                                    string[] Array = dr["Attributes_Value"].ToString().Replace("\r\n", "|").Split('|');
                                    foreach (string varl in Array)
                                    {
                                        ListItem li1 = new ListItem();
                                        li1.Text = varl;
                                        li1.Value = varl;
                                        DropDownList.Items.Add(li1);
                                    }
                                }
                                DropDownList.Items.Insert(0, new ListItem("－请选择－", ""));
                                td2.Controls.Add(DropDownList);
                                break;
                            case "多行文本框":
                                TextBox.TextMode = TextBoxMode.MultiLine;
                                TextBox.Width = 200;
                                TextBox.Height = 60;
                                td2.Controls.Add(TextBox);
                                break;
                        }
                        tr.Controls.Add(td2);
                        table.Controls.Add(tr);
                        AttributesPanel.Controls.Add(table);
                    }
                    if (dr["Attributes_Select"].ToString() == "复选属性")
                    {
                        switch (dr["Attributes_Methods"].ToString())
                        {
                            case "手工录入":
                                td2.Controls.Add(TextBox);
                                break;
                            case "从列表中选择":
                                string str = "";
                                CheckBoxList CheckBoxList = new CheckBoxList();
                                CheckBoxList.ID = "CheckBoxList_" + HtmlControlID;
                                if (dr["Attributes_Value"].ToString() != "" && dr["Attributes_Value"].ToString() != null)
                                {
                                    string[] Array = dr["Attributes_Value"].ToString().Replace("\r\n", "|").Split('|');
                                    foreach (string varl in Array)
                                    {
                                        ListItem li1 = new ListItem();
                                        li1.Text = varl;
                                        li1.Value = varl;
                                        CheckBoxList.Items.Add(li1);
                                        // The checkboxes are written as raw HTML inputs sharing
                                        // one name, and td2.InnerHtml replaces the cell content
                                        // with them. Only the posted form values reach the submit
                                        // handler.
                                        str = str + "<input name='CheckBoxList_" + HtmlControlID + "' type='checkbox'  id='CheckBoxList_" + HtmlControlID + "' value='" + varl + "' >" + varl + "  ";
                                    }
                                }
                                td2.InnerHtml = str;
                                break;
                            case "多行文本框":
                                TextBox.TextMode = TextBoxMode.MultiLine;
                                TextBox.Width = 200;
                                TextBox.Height = 60;
                                td2.Controls.Add(TextBox);
                                break;
                        }
                        tr.Controls.Add(td2);
                        table.Controls.Add(tr);
                        AttributesPanel.Controls.Add(table);
                    }
                }
                HtmlControlID = HtmlControlID + 1;
            }
            // Saves the number of table rows as the count of indexes the submit handler will
            // probe.
            ViewState["HtmlTable"] = table.Controls.Count;
        }

    }



    /// <summary>
    /// Tier names joined with commas. Only CheckInput sets it, for valid group buys, and the submit
    /// handler passes it to UpdateProduct.
    /// </summary>
    private string Cs_TeamName = string.Empty;

    /// <summary>
    /// Moves each selected candidate into the parts list, after the count check and the ExistPart
    /// check. It stores the chosen price and count in the item value and calls EditMainPartProduct
    /// at once, before the main form is saved.
    /// </summary>
    protected void Addright_Click(object sender, EventArgs e)
    {
        Shop_Product proInfo = new Shop_Product();
        for (int i = 0; i < listGoods.Items.Count; i++)
        {
            if (listGoods.Items[i].Selected)
            {
                string itemValue = listGoods.Items[i].Value;
                string[] parts = itemValue.Split(',');

                // Field 4 is the available count. The entered count must parse and must not exceed
                // it; with 5 available, a count of 6 triggers the alert.
                string price = "" + parts[0] + "," + parts[1] + "," + parts[2] + "," + parts[3] + "," + parts[4] + "";
                int CountBoxValue;
                try
                {
                    CountBoxValue = int.Parse(CountBox.Text);
                }
                catch (Exception ex)
                {
                    Page.ClientScript.RegisterStartupScript(GetType(), "Test", "<script>alert('输入配件数量不是有效数量！');</script>");
                    StaticFun.WriteErrorLog(ex, "正常数据转换");
                    return;
                }
                if (CountBoxValue > int.Parse(parts[4]))
                {
                    Page.ClientScript.RegisterStartupScript(GetType(), "Test", "<script>alert('该商品数只有" + parts[4] + "！');</script>");
                    return;
                }

                if (proInfo.ExistPart(int.Parse(parts[0])))
                {
                    LbError.Text = "该配件已被使用";
                    return;
                }
                else
                {
                    // A value that already has more than five fields is rebuilt from its first
                    // five, so old price and count fields are replaced. For example, "12,30,a,b,5"
                    // with price 25 and count 2 becomes "12,30,a,b,5,25,2".
                    if (parts.Length > 5)
                        listGoods.Items[i].Value = price + "," + priceBox.Text + "," + CountBox.Text;
                    else
                        listGoods.Items[i].Value = listGoods.Items[i].Value + "," + priceBox.Text + "," + CountBox.Text;
                    int SetTotal = proInfo.EditMainPartProduct(int.Parse(parts[0]), decimal.Parse(priceBox.Text));
                    // Puts the item's own price, field 1, back in priceBox after the chosen price
                    // has been used.
                    priceBox.Text = parts[1];
                    listGet.Items.Add(listGoods.Items[i]);
                    listGet.SelectedIndex = -1;
                    listGoods.Items.Remove(listGoods.Items[i]);
                }
            }
        }
    }
    /// <summary>
    /// Moves each selected part back to the candidate list. It deletes its stored part record if
    /// one exists and sets its price to 0 through EditMainPartProduct at once.
    /// </summary>
    protected void Addleft_Click(object sender, EventArgs e)
    {
        Shop_Product proInfo = new Shop_Product();
        for (int i = 0; i < listGet.Items.Count; i++)
        {
            if (listGet.Items[i].Selected)
            {
                //把组合商品的配件取出
                string itemValue = listGet.Items[i].Value;
                string[] parts = itemValue.Split(',');
                priceBox.Text = parts[1];
                listGoods.Items.Add(listGet.Items[i]);
                listGoods.SelectedIndex = -1;
                if (proInfo.ExistPart(int.Parse(parts[0])))
                {
                    int delIs = proInfo.DeletePartProduct(int.Parse(parts[0]), Fetch.GetID("ProductID"));
                }
                int SetTotal = proInfo.EditMainPartProduct(int.Parse(parts[0]), 0);
                listGet.Items.Remove(listGet.Items[i]);
            }
        }
    }
    /// <summary>
    /// Shows the selected item's field 1 as the price and field 4 as the count. When several items
    /// are selected, the last one wins.
    /// </summary>
    protected void listGoods_SelectedIndexChanged(object sender, EventArgs e)
    {
        LbError.Text = "";
        for (int i = 0; i < listGoods.Items.Count; i++)
        {
            if (listGoods.Items[i].Selected)
            {
                if (listGoods.Items[i].Value != "")
                {
                    string itemValue = listGoods.Items[i].Value;
                    string[] parts = itemValue.Split(',');
                    priceBox.Text = parts[1];
                    CountBox.Text = parts[4];
                }
            }
        }
    }
    protected void listGet_SelectedIndexChanged(object sender, EventArgs e)
    {
        LbError.Text = "";
        // Shows fields 1 and 4 for parts as well: the item's own price and its original count, not
        // the price and count chosen when it was added.
        for (int i = 0; i < listGet.Items.Count; i++)
        {
            if (listGet.Items[i].Selected)
            {
                if (listGet.Items[i].Value != "")
                {
                    string itemValue = listGet.Items[i].Value;
                    string[] parts = itemValue.Split(',');
                    priceBox.Text = parts[1];
                    CountBox.Text = parts[4];
                }
            }
        }
    }

    /// <summary>
    /// Sets a session flag and sends the user to the payment type page.
    /// </summary>
    protected void LbtPay_Click(object sender, EventArgs e)
    {
        Session["JuseSaleProduct"] = true;
        Response.Redirect("/Member/Shop_PaymentType.aspx");
    }
}
