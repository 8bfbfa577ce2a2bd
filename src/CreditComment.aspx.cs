/*
 * Runs the page where a buyer or seller rates the other side of a finished order, and edits a
 * rating already left. Page_Load reads the order's two party ids through GetSalerBuyID and rejects
 * users who do not match the claimed role. It then fills ByValuerID and the two role flags that
 * butOK_Click later writes into the new HLMall_Credit row. On first load the page shows the other
 * party, the shop and the products, and in edit mode it also reloads the stored rating.
 * butOK_Click checks the grade and content, builds the stored comment HTML, and then updates or
 * inserts the row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web;
using MelneNex.Data;
using MelneNex.Common;

public partial class Member_Credit : MelneNex.Web.Shop.Shop
{
    public string ShopAdImage = "";
    /// <summary>
    /// Holds the last OrderFormNum read from the query string. It stays empty when the parameter is
    /// absent, so the order lookups then match on an empty number.
    /// </summary>
    private string _OrderFormNum = "";
    /// <summary>
    /// 订单号
    /// </summary>
    public string OrderFormNum
    {
        get
        {
            if (Request.QueryString["OrderFormNum"] != null)
            {
                _OrderFormNum = Request.QueryString["OrderFormNum"];
            }
            return _OrderFormNum;
        }
    }
    /// <summary>
    /// -1 means the role parameter is absent. 1 marks the current user as the seller and 0 as the
    /// buyer.
    /// </summary>
    private int _IsSaler = -1;
    /// <summary>
    /// 卖家买家
    /// </summary>
    public int IsSaler
    {
        get
        {
            if (Request.QueryString["IsBuySaler"] != null)
            {
                // int.Parse throws a FormatException on a non-numeric IsBuySaler value. It is not
                // caught here.
                _IsSaler = int.Parse(Request.QueryString["IsBuySaler"]);
            }
            return _IsSaler;
        }
    }

    /// <summary>
    /// User id of the party being rated. Page_Load sets it and the insert in butOK_Click stores it.
    /// </summary>
    private int _ByValuerID = 0;
    public int ByValuerID
    {
        get
        {
            return _ByValuerID;
        }
        set
        {
            _ByValuerID = value;
        }
    }
    /// <summary>
    /// Role flags stored with a new rating. Page_Load sets JustSBCredit=1/JustValuerCredit=0 when
    /// the rater is the seller, and the reverse when the rater is the buyer.
    /// </summary>
    protected int JustValuerCredit=1;
    protected int JustSBCredit=0;

    private int _CreditInfoID = 0;
    public int CreditInfoID
    {
        get
        {
            if (Request.QueryString["CreditInfoID"] != null)
            {
                string creditid = Request.QueryString["CreditInfoID"].ToString();
                // An empty CreditInfoID value is skipped, so the id stays 0 and the edit load is
                // not run.
                if (!string.IsNullOrEmpty(creditid))
                {
                    _CreditInfoID = Convert.ToInt32(creditid);
                }
            }

            return _CreditInfoID;
        }
    }

    private string _actioninfo = "";
    /// <summary>
    /// 当前页面操作信息
    /// </summary>
    public string actioninfo
    {
        // The value is compared against "editinfo" throughout the page to choose between editing
        // an existing rating and creating a new one.
        get
        {
            _actioninfo = ActionTabInfo;
            return _actioninfo;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        //1:卖家 0：买家
        int[] partyIds = GetSalerBuyID();
        // partyIds[0] is the order's buyer (UserID) and partyIds[1] its seller (SalerID). The id
        // matching the claimed role must be the current user. When IsSaler is -1 neither test
        // applies, so the request continues to the branches below.
        if ((IsSaler == 1 && partyIds[1] != user.UserID) || (IsSaler == 0 && partyIds[0] != user.UserID))
        {
            this.WriteErrMsg("", "你没有权限进去评价！", "");
            return;
        }
        // The rated party is the opposite side. For example, an order with UserID=7 and
        // SalerID=12, viewed by user 12 with IsBuySaler=1, gives ByValuerID=7, JustSBCredit=1 and
        // JustValuerCredit=0. Each GetSalerBuyID call runs its query again.
        if (IsSaler == 1)
        {
            ByValuerID = GetSalerBuyID()[0];
            JustSBCredit = 1;
            JustValuerCredit = 0;
        }
        else if (IsSaler == 0)
        {
            ByValuerID = GetSalerBuyID()[1];
            JustSBCredit = 0;
            JustValuerCredit = 1;
        }

        if (!IsPostBack)
        {
            if (actioninfo == "editinfo")
            {
                // Edit mode loads the order display first. It then overwrites the form with the
                // stored rating, but only when a CreditInfoID was supplied.
                if (user.UserID > 0)
                {
                    ShowUserInfo();
                    ShowProductName();
                    if (CreditInfoID > 0)
                    {
                        InitCreditInfo();
                    }
                }
            }
            else
            {
                if (IsSaler != -1)
                {

                    #region 只有交易成功后才可以评价
                    
                    //初始字段的值
                    int deliverStatus = 0;

                    int status = 0;

                    // Order number quotes are doubled by SqlEscape before being placed inside the
                    // SQL string literal.
                    string sql = "select DeliverStatus,Status from HLShop_Order where OrderFormNum='" + SqlEscape(OrderFormNum) + "'";

                    DataTable dt_status = conn.GetDataTable(sql);

                    if (dt_status != null && dt_status.Rows.Count > 0)
                    {
                        //得到订单的状态
                        if (dt_status.Rows[0]["DeliverStatus"] != DBNull.Value)
                        {
                            deliverStatus = Convert.ToInt32(dt_status.Rows[0]["DeliverStatus"].ToString());
                        }
                        if (dt_status.Rows[0]["Status"] != DBNull.Value)
                        {
                            status = Convert.ToInt32(dt_status.Rows[0]["Status"].ToString());
                        }

                        //以交易完成为评价条件
                        if (status != 2)
                        {
                            this.WriteErrMsg("", "该订单未完成,还不能评价！", "");
                        }
                        
                    }
                    
                    #endregion

                    ShowUserInfo();
                    ShowProductName();
                }
                else
                    this.WriteErrMsg("", "你没有权限进去评价！", "");
            }
        }
    }

    /// <summary>
    /// 买卖信息
    /// </summary>
    public void ShowUserInfo()
    {
        //默认图像
        ShopAdImage = "../Images/nopicture.gif";
        // When the current user is the buyer (index 0), the seller's name is shown. Otherwise the
        // buyer's name is shown. In both branches the shop row is looked up by the seller id
        // (index 1), so the shop link and image always belong to the seller's shop.
        if (GetSalerBuyID()[0] == user.UserID)
        {
            DataTable dtItem = conn.GetDataTable("select UserName from HL_User where UserID=" + GetSalerBuyID()[1]);
            ltrBuy.Text = "被评价的卖家:";
            // Assumes the HL_User row exists; an empty result throws here.
            lbWho.Text = dtItem.Rows[0]["UserName"].ToString();

            DataTable dt = conn.GetDataTable("select * from HLShop_Shop where ShopOwnerID=" + GetSalerBuyID()[1]);
            if (dt != null && dt.Rows.Count != 0)
            {
                ltrshop.Text = "<a href='../Store/ShopIndex.aspx?ShopID=" + dt.Rows[0]["ShopID"].ToString() + "' target='_blank'>" + dt.Rows[0]["ShopName"].ToString() + "</a>";
                // headImg keeps its markup source unless the shop has an image URL.
                if (dt.Rows[0]["ShopImageUrl"] != DBNull.Value)
                {
                    headImg.Src = dt.Rows[0]["ShopImageUrl"].ToString();
                }
            }
            dt.Dispose();
            dtItem.Dispose();
        }
        else
        {
            DataTable dtItem = conn.GetDataTable("select UserName from HL_User where UserID=" + GetSalerBuyID()[0]);
            ltrBuy.Text = "被评价的买家:";
            lbWho.Text = dtItem.Rows[0]["UserName"].ToString();

            DataTable dt = conn.GetDataTable("select * from HLShop_Shop where ShopOwnerID=" + GetSalerBuyID()[1]);
            if (dt != null && dt.Rows.Count != 0)
            {
                ltrshop.Text = "<a href='../Store/ShopIndex.aspx?ShopID=" + dt.Rows[0]["ShopID"].ToString() + "' target='_blank'>" + dt.Rows[0]["ShopName"].ToString() + "</a>";
                if (dt.Rows[0]["ShopImageUrl"] != DBNull.Value)
                {
                    headImg.Src = dt.Rows[0]["ShopImageUrl"].ToString();
                }
            }
            dt.Dispose();
            dtItem.Dispose();
        }
    }

    /// <summary>
    /// 根据订单号返回买卖家信息
    /// </summary>
    /// <returns></returns>
    public int[] GetSalerBuyID()
    {
        // Both entries stay 0 when no order matches, and 0 then fails the permission check in
        // Page_Load for any logged-in user.
        int[] ids = new int[2];
        DataTable dt = conn.GetDataTable("select UserID,SalerID from HLShop_Order where  OrderFormNum='" + SqlEscape(OrderFormNum) + "'");
        if (dt != null && dt.Rows.Count > 0)
        {
            ids[0] = int.Parse(dt.Rows[0]["UserID"].ToString());
            ids[1] = int.Parse(dt.Rows[0]["SalerID"].ToString());
        }
        dt.Dispose();
       
        return ids;
    }
    /// <summary>
    /// 产品名称
    /// </summary>
    public void ShowProductName()
    {
        // Joins order items to products so that each item of the order appears in Repeater1.
        DataTable dt = conn.GetDataTable("select a.ProductName as ProName,b.ProductID as PID,* from HLShop_OrderItem as a,HLShop_Product as b where a.ProductID=b.ProductID and a.OrderFormNum='" + SqlEscape(OrderFormNum) + "'");
        Repeater1.DataSource = dt;
        Repeater1.DataBind();
        // Product names are appended with no separator, for example "A" and "B" give "AB". The
        // result is kept in the hidden field and stored as ProductName by the insert in
        // butOK_Click.
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            HiProductName.Value = HiProductName.Value + dt.Rows[i]["ProName"].ToString();
        }
        dt.Dispose();
    }

    /// <summary>
    /// 修改加载评价信息
    /// </summary>
    protected void InitCreditInfo()
    {
        // Only the grade is reset on edit: the good grade is forced and the other two are
        // disabled, so an edited rating can only be saved as good (score 1).
        if (CreditInfoID > 0)
        {
            string sql = "select * from HLMall_Credit where CreditID=" + CreditInfoID;
            DataTable dt = conn.GetDataTable(sql);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    RadioOk.Checked = true;
                    Radionormal.Enabled = false;
                    Radiobad.Enabled = false;

                    string strValueName = "";
                    if (dt.Columns.Contains("ValuerName"))
                    {
                        if (dr["ValuerName"] != DBNull.Value)
                        {
                            strValueName = dr["ValuerName"].ToString().Trim();
                        }
                    }
                    // An empty stored ValuerName means the rating was saved anonymously, because
                    // butOK_Click leaves CreditName empty when CheckNotName is checked.
                    if (string.IsNullOrEmpty(strValueName))
                    {
                        CheckNotName.Checked = true;
                    }

                    string strcmttype = "";
                    if (dt.Columns.Contains("commentType"))
                    {
                        if (dr["commentType"] != DBNull.Value)
                        {
                            strcmttype = dr["commentType"].ToString().Trim();
                        }
                    }

                    string strcmttypeurl = "";
                    if (dt.Columns.Contains("commentTypeURL"))
                    {
                        if (dr["commentTypeURL"] != DBNull.Value)
                        {
                            strcmttypeurl = dr["commentTypeURL"].ToString().Trim();
                        }
                    }

                    string strComment = "";
                    if(dt.Columns.Contains("Comment"))
                    {
                        if (dr["Comment"] != DBNull.Value)
                        {
                            strComment = dr["Comment"].ToString();
                        }
                    }
                    //默认是文本
                    for (int i = 0; i < RBLCommentType.Items.Count; i++)
                    {
                        RBLCommentType.Items[i].Selected = false;
                    }
                    StaticFunApp.rblSelect(RBLCommentType, strcmttype);
                    switch (strcmttype)
                    {
                        //默认文本
                        case "txt":
                            txtCommentBox.Text = HttpUtility.HtmlDecode(strComment);
                            break;
                        //图片
                        case "picture":
                            string[] arrPic=strcmttypeurl.Split(new char[]{'$'});
                            string strimgurl=StaticFun.GetContentByName("picture",arrPic);
                            string strimgdesc=StaticFun.GetContentByName("pictureText",arrPic);
                            if (!string.IsNullOrEmpty(strimgurl))
                            {
                                // The stored file name is kept in the hidden field, so a later
                                // edit can reuse it when no new file is uploaded.
                                hfCommentPicture.Value = strimgurl;
                            }
                            txtCommentPicture.Text = strimgdesc;
                            break;
                        //视频
                        case "video":
                            txtCommentVideo.Text = strcmttypeurl;
                            break;

                        default:
                            break;
                    }

                }
            }
        }
    }

    /// <summary>
    /// 评价
    /// </summary>
    protected void butOK_Click(object sender, EventArgs e)
    {
        // -2 means no grade was chosen. The grades map to 1 (good), 0 (normal) and -1 (bad).
        int score = -2;
        int status = 0;//判断是否已评价
         
        string rblCmtType = StaticFun.GetRBLValue(RBLCommentType);
        // Only text and picture descriptions are length-limited. For video the tested string is
        // "", so the check never fails.
        if ((rblCmtType == "txt" ? txtCommentBox.Text : rblCmtType == "picture" ? txtCommentPicture.Text : "").Length > 250)
        {
            ClientScript.RegisterClientScriptBlock(typeof(System.Web.UI.Page), "", "<script>alert('评价内容已超过250字！')</script>");
            return;
        }
        if(Radionormal.Checked)
        {
            if (rblCmtType == "txt")
            {
                // The hint text shown in the box counts as empty, so a normal or bad grade needs a
                // real reason when the type is text.
                if (txtCommentBox.Text == "" || txtCommentBox.Text == "咳咳！你给对方中评，需要说明理由哦")
                {
                    ClientScript.RegisterClientScriptBlock(typeof(System.Web.UI.Page), "", "<script>alert('你给对方中评，需要说明理由！')</script>");
                    return;
                }
            }
            score=0;
        }
        else if(Radiobad.Checked)
        {
            if (rblCmtType == "txt")
            {
                if (txtCommentBox.Text == "" || txtCommentBox.Text == "咳咳！你给对方差评，需要说明理由哦")
                {
                    ClientScript.RegisterClientScriptBlock(typeof(System.Web.UI.Page), "", "<script>alert('你给对方差评，需要说明理由！')</script>");
                    return;
                }
            }
            score = -1;
        }
        else if (RadioOk.Checked)
        {
            if (rblCmtType == "txt")
            {
                // For a good grade the hint text is cleared, so it is not saved as the comment.
                if (txtCommentBox.Text == "写点评价吧！你评价对对方有很大的帮助哦")
                    txtCommentBox.Text = "";
            }

            score = 1;
        }

        if (score == -2)
        {
            MessageBox.Show(this, "请选择评价等级！");
            return;
        }
        string pic_url = "";
        //图片
        if (rblCmtType == "picture")
        {
            // In edit mode a picture rating may keep its earlier file from hfCommentPicture when
            // nothing new is uploaded. A new rating must always upload a file.
            if (actioninfo == "editinfo")
            {
                if (FileUpload1.HasFile)
                {
                    UploadFile my = new UploadFile("/UpLoadFile/CommentPicture");
                    my.Extension = ".png,.jpg,.gif,.bmp";
                    //不压缩图片
                    string result = my.DoUploadFile(FileUpload1, true);
                    // DoUploadFile returns an empty string on success and an error text otherwise.
                    // On success my.FileName is the saved name under /UpLoadFile/CommentPicture.
                    if (result != "")
                    {
                        MessageBox.Show(this, "保存图片失败！操作取消：" + result);
                        return;
                    }
                    else
                    {
                        pic_url = my.FileName;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(hfCommentPicture.Value))
                    {
                        pic_url = hfCommentPicture.Value;
                    }
                    else
                    {
                        MessageBox.Show(this, "请选择一张图片上传。");
                        return;
                    }
                }
            }
            else
            {
                if (FileUpload1.HasFile)
                {
                    UploadFile my = new UploadFile("/UpLoadFile/CommentPicture");
                    my.Extension = ".png,.jpg,.gif,.bmp";
                    //不压缩图片
                    string result = my.DoUploadFile(FileUpload1, true);
                    if (result != "")
                    {
                        MessageBox.Show(this, "保存图片失败！操作取消：" + result);
                        return;
                    }
                    else
                    {
                        pic_url = my.FileName;
                    }
                }
                else
                {
                    MessageBox.Show(this, "请选择一张图片上传。");
                    return;
                }
            }
            
        }


        
        string comment = "";
        string cmtURL="";
        // comment holds the HTML shown to readers, and cmtURL holds the raw values that
        // InitCreditInfo reads back. User text is HTML-encoded, while attribute values use
        // attribute encoding.
        switch (rblCmtType)
        {
            case "txt":
                if (txtCommentBox.Text.Trim() != "")
                    comment = HttpUtility.HtmlEncode(txtCommentBox.Text);
                break;
            case "picture":
                if (pic_url != "")
                {
                    cmtURL = rblCmtType + "#" + pic_url + "$pictureText#" + txtCommentPicture.Text;
                    comment = "<img style=\"width:480px;height:400px\" src=\"/UpLoadFile/CommentPicture/" + HttpUtility.HtmlAttributeEncode(pic_url) + "\"/><br/>" + HttpUtility.HtmlEncode(txtCommentPicture.Text);
                }
                break;
            case "video":
                if (txtCommentVideo.Text.Trim() != "")
                {
                    cmtURL = txtCommentVideo.Text;
                    comment = "<embed src=\"" + HttpUtility.HtmlAttributeEncode(txtCommentVideo.Text) + "\" quality=\"high\" width=\"480\" height=\"400\" align=\"middle\" allowscriptaccess=\"sameDomain\" allowfullscreen=\"true\" mode=\"transparent\" type=\"application/x-shockwave-flash\"></embed>";
                }
                break;

            default:
                break;
        }
        // A good grade may be saved with no content. Normal or bad grades need some content of the
        // chosen type.
        if (comment == "" && score < 1)
        {
            MessageBox.Show(this, "您选择了差评或中评，请填写理由！");
            return;
        }

        string CreditName = "";

        // An empty ValuerName marks the rating as anonymous.
        if (!CheckNotName.Checked)
        {
            CreditName = user.UserName;
        }
        if (actioninfo == "editinfo")
        {
            // The ValuerID condition limits the update to a rating written by the current user.
            // Zero affected rows shows the failure message with a link back to the edit form.
            string strsql = @"UPDATE [HLMall_Credit] SET [ValuerName] ='"
                      + SqlEscape(CreditName) + @"',[ValuerID] ="
                      + user.UserID + @" ,[CreditScore]= "
                      + score + @" ,[Comment] ='"
                      + SqlEscape(comment) + @"',[commentType] = '"
                      + SqlEscape(rblCmtType) + @"',[commentTypeURL] = '"
                      + SqlEscape(cmtURL) + @"' WHERE CreditID=" + CreditInfoID + " AND ValuerID=" + user.UserID;

            int cc = conn.Execute(strsql);
            if (cc > 0)
            {
                this.WriteSuccessMsg("", "评价信息修改成功！", "Shop_myRate.aspx");
            }
            else
            {
                string url = "CreditComment.aspx?OrderFormNum=" + OrderFormNum + "&Action=editinfo&CreditInfoID=" + CreditInfoID;
                this.WriteSuccessMsg("", "评价信息修改失败！", url);
            }
        }
        else
        {
            // Repeats the completed-order check on submit, and rejects a submission that carries
            // no role.
            if (IsSaler == -1 || conn.ExecuteCount("select count(*) from HLShop_Order where OrderFormNum='" + SqlEscape(OrderFormNum) + "' and Status=2") == 0)
            {
                this.WriteErrMsg("", "该订单未完成,还不能评价！", "");
                return;
            }
            // JustCommented allows one rating per user per order. A second submit is refused
            // rather than inserted.
            if (!JustCommented())
            {

                try
                {
                    // The time is written as DateTime.Now formatted by the server's current
                    // culture. Each user-entered string goes through SqlEscape, and the numeric
                    // values are inserted as they are.
                    status = conn.Execute("insert into HLMall_Credit (OrderFormNum,ProductName,ValuerName,ValuerID,ByValuerID,JustSBCredit,JustValuerCredit,CreditScore,CreateTime,Comment,commentType,commentTypeURL) values('" + SqlEscape(OrderFormNum) + "','" + SqlEscape(HiProductName.Value) + "','" + SqlEscape(CreditName) + "'," + user.UserID + "," + ByValuerID + "," + JustSBCredit + "," + JustValuerCredit + "," + score + ",'" + DateTime.Now + "','" + SqlEscape(comment) + "','" + SqlEscape(rblCmtType) + "','" + SqlEscape(cmtURL) + "')");
                }
                catch (Exception ex)
                {
                    // An insert error is logged and treated as 0 rows, so the user gets the
                    // failure alert.
                    StaticFun.WriteErrorLog(ex, new string[] { "正常操作" });
                    status = 0;
                }
                if (status > 0)
                {
                    this.WriteSuccessMsg("", "评价成功！", "Shop_myRate.aspx");
                }
                else
                {
                    ClientScript.RegisterClientScriptBlock(typeof(System.Web.UI.Page), "", "<script>alert('评价失败！')</script>");
                }
            }
            else
            {
                ClientScript.RegisterClientScriptBlock(typeof(System.Web.UI.Page), "", "<script>alert('你已评价，不需再评价！')</script>");
            }
        }
    }

    /// <summary>
    /// 判断是否已评价
    /// </summary>
    /// <returns></returns>
    public bool JustCommented()
    {
        // Counts ratings by the current user for this order number, whatever the role or target.
        int status = conn.ExecuteCount("select count(*) from HLMall_Credit where ValuerID=" + user.UserID + " and OrderFormNum='" + SqlEscape(OrderFormNum) + "'");
        if (status > 0)
        {
            return true;
        }
        return false;
    }

    private static string SqlEscape(string value)
    {
        // Doubles single quotes, for example "O'Neil" becomes "O''Neil". A null value becomes "".
        return value == null ? "" : value.Replace("'", "''");
    }
}
