/*
 * Code-behind for a seller page that bulk-imports products from an uploaded CSV or XLS file for
 * the logged-in member. On the first load it fills three lists: special category, delivery type
 * and pay type. A postback from the Next button checks these choices and the category, then saves
 * the upload next to the page. It reads the first table from the file and inserts one product per
 * row through a shared connection inside a single transaction. The saved file is deleted
 * afterwards.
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
using MelneNex.Common;
using System.IO;
using System.Data.OleDb;
using MelneNex.Data;
using System.Data.SqlClient;

using MelneNex.Web.Shop.Member;

public partial class Member_Shop_GetProduct : MelneNex.Web.Shop.Member.Member
{
    /// <summary>
    /// Set again on every request, postbacks included, by Page_Load; the binding helpers and
    /// ButNext_Click read it, so it must be set before either runs.
    /// </summary>
    int UserID = 0;
    protected void Page_Load(object sender, EventArgs e)
    {
        UserID = user.UserID;
        // Lists are bound only on the first request; on postback their items and selections come
        // back from view state, so rebinding here would lose the user's choices before
        // ButNext_Click reads them.
        if (!IsPostBack)
        {
            BadnSpecail();
            BandDevliver();
            BandPayType();
        }
    }
    private void BandDevliver() {
        MelneNex.Web.Shop_DeliverType dt = new MelneNex.Web.Shop_DeliverType();
        // Delivery types are loaded per user, so the list only offers methods this seller has set
        // up; the import later looks the chosen one up again to get its charge.
        dDiverType.DataSource = dt.GetDeliverTypeByUserID(UserID);
        dDiverType.DataTextField = "TypeName";
        dDiverType.DataValueField = "TypeID";
        dDiverType.DataBind();
    }
    private void BandPayType() {
        MelneNex.Web.Shop_PayType pt = new MelneNex.Web.Shop_PayType();
        // Pay types are a multi-select list whose selected values become a comma-separated ID
        // string in ButNext_Click.
        dPayType.DataSource = pt.GetUnDisabledPayTypeByUserID(UserID);
        dPayType.DataTextField = "TypeName";
        dPayType.DataValueField = "TypeID";
        dPayType.DataBind();
    }
    private void BadnSpecail() {
        // Special categories are not filtered by user; the single selected value is applied to
        // every imported row.
        dspecal.DataSource = new MelneNex.Web.SpecialBll().GetAllSpcilNameID();
        dspecal.DataTextField = "SpecialName";
        dspecal.DataValueField = "SpecialID";
        dspecal.DataBind();
    }
    /// <summary>
    /// Checks run in order and the first failure writes an alert script and returns, leaving the
    /// rest of the page to render normally. Nothing is saved to disk before all the selection
    /// checks and the extension check pass.
    /// </summary>
    protected void ButNext_Click(object sender, EventArgs e)
    {
        //判断是否选择excel文件
        if (this.FileOfExecl.PostedFile.FileName == null || this.FileOfExecl.PostedFile.FileName == "")
        {
            Response.Write("<script>alert('请选择execl文件')</script>");
            return;
        }
        if (string.IsNullOrEmpty(this.ClassID.Value))
        {
            Response.Write("<script>alert('请选择类目')</script>");
            return;
        }
        // A selected value of "0" counts as no delivery method chosen.
        if (this.dDiverType.SelectedValue == "0")
        {
            Response.Write("<script>alert('请选择物流方式')</script>");
            return;
        }
        // Collects selected pay type IDs, each followed by a comma. For example, items 3 and 5
        // selected give "3,5," and a count of 2. Both branches below append the same way.
        string payTypeIDs = "";
        int payTypeCount = 0;
        foreach (ListItem item in dPayType.Items)
        {
            if (item.Selected)
            {
                if (payTypeIDs == "")
                {
                    payTypeIDs += item.Value + ",";
                }
                else
                {
                    payTypeIDs = payTypeIDs + item.Value + ",";
                }
                payTypeCount++;
            }
        }
        if (payTypeCount == 0)
        {
            Response.Write("<script>alert('请选择付款方式')</script>");
            return;
        }
        // Trims the final comma, so "3,5," becomes "3,5"; the earlier count check means at least
        // one ID is present here.
        if (payTypeIDs.IndexOf(",") > -1)
        {
            payTypeIDs = payTypeIDs.Remove(payTypeIDs.LastIndexOf(","));
        }
        // GetFileName keeps only the name part, so a client that sends a full local path still
        // yields a plain file name.
        string filename = Path.GetFileName(FileOfExecl.PostedFile.FileName);
        string extention = Path.GetExtension(filename);

        //判断文件格式是否为csv或excel
        if (extention != ".csv" && extention != ".xls")
        {
            Response.Write("<script>alert('文件格式不正确')</script>");
            return;
        }

        // The upload is saved in the page's own folder under its client file name, replacing any
        // file of that name; the finally block below removes it again.
        string fullpath = Path.Combine(Server.MapPath("."), filename);
        FileOfExecl.PostedFile.SaveAs(fullpath);
        int startParentPath = fullpath.LastIndexOf("\\");
        string folderPath = Path.GetDirectoryName(fullpath);

        try
        {
            DataTable dt = new DataTable();
            ReadExcel re = null;
            DataSet ds = new DataSet();
            //读取数据出错模块
            if (extention == ".csv")
            {
                // CSV reading is given the folder and file name separately, while Excel reading
                // takes the full path.
                re = new ReadExcel(folderPath, filename);
                ds = re.Csv();
            }
            else
            {
                re = new ReadExcel(fullpath);
                ds = re.Execl();
            }
            // An empty or unreadable result ends the import; the finally block still deletes the
            // saved file.
            if (ds == null || ds.Tables.Count == 0)
            {
                Response.Write("<script>alert('无法正确读取execel文件')</script>");
                return;
            }
            #region 判断文件格式，并做出相应的处理
            {//处理文件，并执行对应的数据操作
                dt = ds.Tables[0];
                try
                {
                    // The category comes from a hidden field checked only for emptiness above; a
                    // non-numeric value throws here and lands in the catch below.
                    int ClassIDNum = int.Parse(this.ClassID.Value);//类目id
                    int _ShopID = user.ShopID;
                    string _UserName = user.UserName;

                    //首先需要看看卖家是否给了支持此种物流的方法
                    MelneNex.Web.Shop_DeliverType dt_dal = new MelneNex.Web.Shop_DeliverType();
                    // Reads the charge and charge type of the chosen delivery method from the
                    // first returned row; these two values and the method ID are stored on every
                    // product in the file.
                    DataTable dt_deliver = dt_dal.GetDeliverTypeByUserIDTypeID(UserID, this.dDiverType.SelectedValue);
                    decimal DeliverPrice = decimal.Parse(dt_deliver.Rows[0]["Charge"].ToString());//邮费
                    int chargeType = int.Parse(dt_deliver.Rows[0]["ChargeType"].ToString());//计费方式
                    int DeliverType = int.Parse(this.dDiverType.SelectedValue);//物流方式


                    // The quota check runs only when the member's group allows selling and has a
                    // positive maxproduct. The import is refused when existing products plus all
                    // table rows reach the limit. For example, a limit of 100, 90 existing
                    // products and 10 rows gives 100 <= 100, so the file is refused. Rows that the
                    // loop later skips are still counted.
                    if (user.CheckGroupPower("allowsaleproduct"))
                    {
                        int maxProduct = Text.ToInt32(user.GetGroupPower("maxproduct"));
                        if (maxProduct > 0)
                        {
                            MelneNex.Web.Shop_Product Productobj = new MelneNex.Web.Shop_Product(conn);
                            if (maxProduct <= Productobj.CountUserProductNum(user.UserID) + dt.Rows.Count)//超过允许最大产品数
                            {
                                Response.Write("<script>alert('导入商品超过允许数量')</script>");
                                return;
                            }
                        }
                    }
                    //开始记录导入商品的数量=0 
                    int total = 0;
                    // Every AddProduct call shares this transaction on conn, so a parse error or
                    // insert failure in any row rolls back the rows already inserted.
                    conn.BeginTransaction();//一行出错则整个文件都不导入
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow row = dt.Rows[i];
                        // The loop stops at the first row with an empty stock cell; later rows are
                        // neither imported nor counted, so a blank line ends the data.
                        if (row == null || Convert.ToString(row["库存量"]) == "") break;



                        //自动重发 toAuto 
                        Boolean toAuto = row["自动重发"].ToString() == "1" ? true : false;
                        // Numeric and date cells go through Parse with the server's culture, and
                        // an empty or malformed cell throws. That exception rolls back the whole
                        // file rather than skipping the row.
                        int amount = int.Parse(row["库存量"].ToString()); // totalNum 
                        decimal beginPrice = decimal.Parse(row["起拍价"].ToString());//beginPrice 
                        DateTime beginTime = DateTime.Parse(row["开始日期"].ToString());//beginTime 
                        int brandID = 0;//brandID 
                        int specialID = int.Parse(this.dspecal.SelectedValue);// specialID 
                        string city = row["所在城市"].ToString(); //city 
                        DateTime createDate = DateTime.Now;  //createDate 
                        decimal goUBuyPrice = decimal.Parse(row["一口价"].ToString()); // globUBuyPrice 
                        int discount = int.Parse(row["折扣"].ToString()); // discount 
                        int disToManjianType = 0; //disToManjianType 
                        int disToManjianValue = 0; //disToManjianValue 
                        int disToValue = 0; //disToValue 
                        bool existProSpec = false; //existProSpec 
                        bool existProSpecAsset = false; //existProSpecAsset 
                        DateTime finishTime = DateTime.Parse(row["结束日期"].ToString()); //finishTime 
                        bool hasFixturePackage = row["是否有保修"].ToString() == "1" ? true : false;//hasFixturePackage

                        int vistsCount = 0; //vistsCount 
                        decimal incrementRate = decimal.Parse(row["加价幅度"].ToString()); // incrementRate
                        Boolean isColinvestigation = false; //isColinvestigation
                        bool isPublish = false; //isPublish 
                        string storeKeyword = row["关键字"].ToString(); //storeKeyword 
                        int limitCount = int.Parse(row["限制购买量"].ToString()); //limitCount 

                        decimal platfromPrice = 0;//platfromPrice 
                        // The reference price column is optional. A missing column or a DBNull
                        // cell leaves 0, while any other value must parse as a decimal.
                        if (dt.Columns.Contains("参考价"))
                        {
                            if (row["参考价"] != DBNull.Value)
                            {
                                platfromPrice = decimal.Parse(row["参考价"].ToString());//platfromPrice
                            }
                        }
                        bool ProductIssueInvoice = row["是否开发票"].ToString() == "1" ? true : false;//ProductIssueInvoice 
                        bool isGroupUp = false;//isGroupUp 
                        int ManufactureDateMonth = 0;//ManufactureDateMonth 
                        int ManufactureDateYear = 0;//ManufactureDateYear 
                        int ExpiratioDate3Month = 0;//ExpiratioDate3Month 
                        int ExpiratioDate3Year = 0;//ExpiratioDate3Year 
                        int ExpiratioDate6Month = 0;//ExpiratioDate6Month 
                        int ExpiratioDate6Year = 0;//ExpiratioDate6Year 
                        int ExpiratioDate12Month = 0;//ExpiratioDate12Month 
                        int ExpiratioDate12Year = 0;//ExpiratioDate12Year 
                        int ExpiratioDate24Month = 0;//ExpiratioDate24Month 
                        int ExpiratioDate24Year = 0;//ExpiratioDate24Year 
                        int ExpiratioDateMonth = 0;//ExpiratioDateMonth 
                        int ExpiratioDateYear = 0;//ExpiratioDateYear 

                        string manufacturerName = row["生产者名称"].ToString();//manufacturerName 

                        string productImg = row["商品图片"].ToString();//productImg 
                        string pruductIntro = row["商品介绍"].ToString();//pruductIntro 
                        string pruductKeyword = "";//pruductKeyword 
                        string productName = row["商品名称"].ToString();//productName 
                        string productNumber = row["商品编号"].ToString();//productNumber 
                        string productPlace = row["商品所在地"].ToString();//productPlace 
                        string productsmallimg = row["商品略缩图"].ToString();//productsmallimg 
                        string productSpec = row["商品属性"].ToString();//productSpec 
                        int productType = int.Parse(row["商品类型"].ToString());//productType 
                        string productVideo = "";//productVideo 
                        string province = row["所在省份"].ToString();//province 
                        string unit = row["单位"].ToString();//unit 
                        string Visual = row["备注"].ToString();//Visual 
                        int available = 0;//available 
                        int userID = UserID;//userID 
                        int shopId = _ShopID;//shopId 
                        int classid = ClassIDNum;//classid 

                        int takeTicketType = 0;
                        int validTypeDays = int.Parse(row["有效期"].ToString());
                        // The group-buy price reuses the fixed-price column, and the group-buy
                        // quantity reuses the stock column, so both match the plain-sale values.
                        decimal globUBuyPrice_tuangou = decimal.Parse(row["一口价"].ToString());
                        int specialState = 0;
                        int tuangouNum = int.Parse(row["库存量"].ToString());
                        decimal taxRate = decimal.Parse(row["税率"].ToString());
                        int currTuanCount0 = int.Parse(row["团购1当前参加数目"].ToString());
                        int currTuanCount1 = int.Parse(row["团购2当前参加数目"].ToString());
                        int currTuanCount2 = int.Parse(row["团购3当前参加数目"].ToString());
                        int currTuanCount3 = int.Parse(row["团购4当前参加数目"].ToString());
                        int currTuanCount4 = int.Parse(row["团购5当前参加数目"].ToString());
                        string tuanName0 = row["团购名称"].ToString();
                        int tuanCount0 = int.Parse(row["团购档次"].ToString());
                        int tuanmincount0 = int.Parse(row["团购1最低参团数目"].ToString());
                        int tuanmincount1 = int.Parse(row["团购2最低参团数目"].ToString());
                        int tuanmincount2 = int.Parse(row["团购3最低参团数目"].ToString());
                        int tuanmincount3 = int.Parse(row["团购4最低参团数目"].ToString());
                        int tuanmincount4 = int.Parse(row["团购5最低参团数目"].ToString());
                        decimal tuanPrice0 = decimal.Parse(row["团购价1"].ToString());
                        decimal tuanPrice1 = decimal.Parse(row["团购价2"].ToString());
                        decimal tuanPrice2 = decimal.Parse(row["团购价3"].ToString());
                        decimal tuanPrice3 = decimal.Parse(row["团购价4"].ToString());
                        decimal tuanPrice4 = decimal.Parse(row["团购价5"].ToString());
                        int VistsCountTuan0 = 0;
                        decimal bindTuanSet = decimal.Parse(row["团购预付金比例"].ToString());
                        string BrandName = row["商品品牌"].ToString();
                        DateTime canUpdateTime = DateTime.Now;
                        string totalTangouconut = "";
                        int Weight = int.Parse(row["重量"].ToString());

                        // One insert per row through the transactional connection. The same pay
                        // type ID string fills two parameters, and the delivery type and charge
                        // are passed as text. The many zero, false and empty values are constants
                        // this import always supplies.
                        new MelneNex.Web.Shop_Product(conn).AddProduct(_ShopID, UserID, specialID, productPlace, productNumber, ClassIDNum,
                            productName, pruductKeyword, productSpec, manufacturerName, BrandName, pruductIntro, productImg,
                            productType.ToString(), globUBuyPrice_tuangou, beginPrice, incrementRate, platfromPrice, goUBuyPrice,
                            tuanName0, tuanCount0, tuanPrice0, bindTuanSet, tuanmincount0, tuanPrice1, tuanmincount1,
                            tuanPrice2, tuanmincount2, tuanPrice3, tuanmincount3, tuanPrice4, tuanmincount4,
                            isColinvestigation, tuangouNum, existProSpec, storeKeyword, _UserName, available, Weight, productVideo,
                            DeliverType.ToString(), DeliverPrice.ToString(), ProductIssueInvoice, hasFixturePackage, validTypeDays,
                            toAuto, Visual, chargeType, payTypeIDs, payTypeIDs, vistsCount, brandID, isGroupUp, isPublish,
                            specialState, beginTime, finishTime, limitCount, existProSpecAsset, VistsCountTuan0, takeTicketType,
                            discount,
                            ManufactureDateMonth, ExpiratioDate24Month, ExpiratioDate6Month, disToManjianType,
                            ManufactureDateYear, ExpiratioDate24Year, ExpiratioDate6Year, disToManjianValue,
                            ExpiratioDate3Month, ExpiratioDateMonth, ExpiratioDate12Month, disToValue,
                            ExpiratioDate3Year, ExpiratioDateYear, ExpiratioDate12Year,
                            unit, "", productsmallimg, taxRate, totalTangouconut, province, city,
                            "", "", "", new Decimal(0), "默认", "默认", "", false);
                        // Counts only rows actually passed to AddProduct, which is the number
                        // reported below.
                        total++;//导入数量+1
                    }
                    // Rows become permanent only here, after every row has been inserted without
                    // an exception.
                    conn.Commit();

                    Response.Write("<script>alert('数据出入成功，共导入" + total + "条记录，请核查')</script>");

                }
                catch (Exception ex)
                {
                    // Discards every row inserted from this file, then shows the exception message
                    // in the alert.
                    conn.Rollback();
                    Response.Write("<script>alert('数据转换失败，可能电子表格的数据格式不正确，请检查下面的原因：" + ex.Message.ToString() + "')</script>");
                    return;
                }
            }
            #endregion
        }
        finally
        {
            // Runs on every exit after the file was saved, including the early returns and the
            // error path, so no uploaded file stays in the page folder.
            File.Delete(fullpath);
        }
    }
}
