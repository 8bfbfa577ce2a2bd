/*
 * Reads product IDs from the ProductIDS query string into a text box and a hidden field. It offers
 * two helpers that turn a comma-separated ID list into DataTables from HLShop_Product.
 * dtProductInfo groups products by type and delivery type, giving one row per pair with the
 * matching IDs joined by commas. dtInfo gives one row per product with price, stock, invoice,
 * reward and delivery-charge details; SetNewDataColumn defines its schema and GetProductTableByIds
 * fills it. Both pass the list through ToSafeIdList before it reaches SQL. On the first request,
 * getdate writes a comparison of fixed timestamps to the response.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Data;
using MelneNex.Web;

public partial class Member_test2 : MelneNex.Web.Shop.Member.Member
{
    private string productids = "";
    /// <summary>
    /// Each read checks the query string again, so a ProductIDS parameter replaces any value set
    /// through the setter. Without the parameter, the last stored value is returned.
    /// </summary>
    public string Productids
    {
        get
        {
            if (Request.QueryString["ProductIDS"] != null && Request.QueryString["ProductIDS"] != null)
            {
                productids = Request.QueryString["ProductIDS"].ToString();
            }
            return productids;
        }
        set
        {
            productids = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs only on the first request; on postbacks the text box and hidden field keep their
        // posted values.
        if (!Page.IsPostBack)
        {
            if (!string.IsNullOrEmpty(Productids))
            {
                // The raw query value is shown as it is; only ToSafeIdList filters IDs, and only
                // inside the table helpers.
                this.txtId.Text = Productids;
                this.hfProductID.Value = Productids;
            }
            getdate();   
        }
    }
    /// <summary>
    /// Parses three hard-coded timestamps, tests whether now lies strictly between start and end,
    /// and writes the values and both comparisons to the response.
    /// </summary>
    private void getdate()
    {
        // Convert.ToDateTime parses these strings with the current culture, so the three literals,
        // written in different formats, depend on the server's date settings.
        string startTime = "2013-05-31 10:10:00.000";
        string endTime = "2013-5-31 10:01:25";
        string result="";
        
        // With these values the end test is true, since 10:01:25 is after 10:01:24. The start test
        // is false, since 10:10:00 is later, so result stays empty.
        DateTime now = Convert.ToDateTime("2013-5-31 10:01:24");
        DateTime dtStartTime = Convert.ToDateTime(startTime);
        DateTime dtEndTime = Convert.ToDateTime(endTime);
        if (!string.IsNullOrEmpty(startTime) && !string.IsNullOrEmpty(endTime))
        {
            if (dtEndTime > now && dtStartTime < now)
            {

                result = "<dl class='nc-detail-price'><dt>开始时间：</dt><dd><strong nctype='goods_price'>" + startTime + "</strong></dd></dl>"
                    +"<dl class='nc-detail-price'><dt>结束时间：</dt><dd><strong nctype='goods_price'>" + startTime + "</strong></dd></dl>";
            }
        }
        Response.WriteLine("时间:");
        Response.WriteLine("开始时间:" + dtStartTime);

        Response.WriteLine("现在时间:" + now);
        Response.WriteLine("结束时间:" + dtEndTime);
        Response.WriteLine("比较结束时间大于现在时间" + (dtEndTime > now));
        Response.WriteLine("比较开始时间是否小于现在时间" + (dtStartTime < now));
        Response.WriteLine(result);
    }

    /// <summary>
    /// 只保留能转换为整数的商品ID，用“,”隔开
    /// </summary>
    private static string ToSafeIdList(string ids)
    {
        // Splits on commas, trims each piece, keeps only pieces that int.TryParse accepts and
        // writes them back from the parsed value; for example, " 3, x,07" gives "3,7".
        ArrayList list = new ArrayList();
        foreach (string s in ids.Split(','))
        {
            int id;
            if (int.TryParse(s.Trim(), out id))
            {
                list.Add(id.ToString());
            }
        }
        // Input with no valid IDs gives "0", so the IN list is never empty and the query still
        // parses.
        return list.Count > 0 ? string.Join(",", (string[])list.ToArray(typeof(string))) : "0";
    }

    /// <summary>
    /// 返回的是消费分销类型的商品信息，key为消费分销类型，value为对应的商品ID,用“,”隔开
    /// </summary>
    /// <param name="productidStr"></param>
    /// <returns></returns>
    private DataTable dtProductInfo(string productidStr)
    {
        /// 第一步：先获取商品类型和商品分销类型
        DataTable newTable = null;
        // Null or empty input returns null rather than an empty table.
        if (!string.IsNullOrEmpty(productidStr))
        {
            // ProductID holds a comma-joined list of IDs, which is why it is a string column;
            // ProductType and DeliverType identify the group.
            newTable = new DataTable();
            DataColumn idColumn = new DataColumn("ProductID", typeof(string));
            newTable.Columns.Add(idColumn);
            DataColumn typeColumn = new DataColumn("ProductType", typeof(string));
            newTable.Columns.Add(typeColumn);
            DataColumn deliverColumn = new DataColumn("DeliverType", typeof(int));
            newTable.Columns.Add(deliverColumn);
            string typeStr = "";
            string productType = "";
            string sql = "select * from HLShop_Product where ProductID in (" + ToSafeIdList(productidStr) + ")";
            DataTable dt = conn.GetDataTable(sql);
            // First pass: for each product with a positive type, work out its delivery type.
            // Record "type,delivery" pairs in productType and bare types in typeStr, each entry
            // followed by "|".
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                int tempProductType = 0;
                // A null ProductType counts as 0, and the row is then skipped.
                if (row["ProductType"] != DBNull.Value)// 商品类型
                {
                    tempProductType = StaticFun.ToInt32(row["ProductType"].ToString());
                }
                if (tempProductType > 0)
                {
                    int tempDeliverType = 0;
                    /// 分销类型
                    try
                    {
                        // The delivery type counts only when DeliverPayType is "1" after trimming.
                        // Otherwise, or when either column is null, it stays 0, and any exception
                        // while reading these columns also gives 0.
                        if (dt.Rows[i]["DeliverPayType"] != DBNull.Value)
                        {
                            if (dt.Rows[i]["DeliverPayType"].ToString().Trim() == "1")
                            {
                                if (dt.Rows[i]["DeliverType"] != DBNull.Value)
                                {
                                    tempDeliverType = StaticFun.ToInt32(dt.Rows[i]["DeliverType"].ToString());
                                }
                            }
                            else
                            {
                                tempDeliverType = 0;
                            }
                        }
                    }
                    catch
                    {
                        tempDeliverType = 0;
                    }
                    // Despite its name, productType collects type and delivery pairs, for example
                    // "2,5|2,0|".
                    productType = productType + tempProductType + "," + tempDeliverType + "|";
                    typeStr = typeStr + tempProductType + "|";
                }
            }
            Hashtable hs = new Hashtable();
            if (!string.IsNullOrEmpty(productType))
            {
                // Drops the trailing "|" from both strings; the check above ensures there is at
                // least one entry.
                productType = productType.Substring(0, productType.Length - 1);
                typeStr = typeStr.Substring(0, typeStr.Length - 1);
                ArrayList al = new ArrayList();
                // Builds the distinct types in first-seen order.
                foreach (string s in typeStr.Split('|'))
                {
                    string temptxt = s.ToString();
                    if (!al.Contains(temptxt))
                    {
                        al.Add(temptxt);
                    }
                }
                // For each type, newproductid (despite its name) gathers that type's delivery
                // types, duplicates included, keyed in the hashtable by the type string.
                for (int k = 0; k < al.Count; k++)
                {
                    string temptxt = al[k].ToString();
                    string newtxt = temptxt;
                    string newproductid = "";
                    foreach (string s in productType.Split('|'))
                    {
                        string[] teStr = s.Split(',');
                        if (teStr.Length >= 2)
                        {
                            if (temptxt == teStr[0].Trim())
                            {
                                newproductid = newproductid + teStr[1] + ",";
                            }

                        }
                    }
                    if (!string.IsNullOrEmpty(newproductid))
                    {
                        newproductid = newproductid.Substring(0, newproductid.Length - 1);
                        // Each type key is added once, because al holds distinct types, so
                        // Hashtable.Add never meets a duplicate.
                        hs.Add(newtxt, newproductid);
                    }

                }

            }
            // Worked case: products 11 (type 2, pay 1, delivery 5), 12 (type 2, pay 0), 13 (type
            // 2, pay 1, delivery 5) and 14 (type 3, pay 1, delivery 4) give hs["2"]="5,0,5" and
            // hs["3"]="4". The loop below then yields rows ("11,13",2,5), ("12",2,0) and
            // ("14",3,4) when the query returns them in that order. Hashtable order is not
            // defined, so the order of type groups in the output is not fixed.
            ArrayList keys = new ArrayList(hs.Keys);
            foreach (string key in keys)
            {
                string tempproduct = hs[key].ToString();
                string[] szproduct = tempproduct.Split(',');
                if (szproduct.Length > 0)
                {
                    // Converts the delivery list to ints and removes duplicates while keeping
                    // first-seen order, so 5,0,5 becomes 5,0.
                    int[] intproduct = new int[szproduct.Length];
                    for (int i = 0; i < szproduct.Length; i++)
                    {
                        intproduct[i] = StaticFun.ToInt32(szproduct[i]);
                    }
                    ArrayList newlist = new ArrayList();
                    newlist.Add(intproduct[0]);
                    bool isNew = true;
                    for (int i = 1; i < intproduct.Length; i++)
                    {
                        isNew = true;
                        for (int k = 0; k < newlist.Count; k++)
                        {
                            if (intproduct[i] == int.Parse(newlist[k].ToString()))
                            {
                                isNew = false;
                            }
                        }
                        if (isNew)
                        {
                            newlist.Add(intproduct[i]);
                        }
                    }
                    // The query result's default view is filtered again for each type, so only
                    // that type's rows are scanned. Type 0 never reaches this point because those
                    // rows were skipped earlier.
                    DataView data = dt.DefaultView;
                    // The key is parsed back to an int so the filter compares numbers; every key
                    // came from an integer ProductType.
                    data.RowFilter = "ProductType=" + int.Parse(key);
                    string tempStr = "";
                    for (int i = 0; i < newlist.Count; i++)
                    {
                        tempStr = "";
                        int distype = int.Parse(newlist[i].ToString());
                        foreach (DataRowView drv in data)
                        {
                            int rowDeliverType = 0;
                            // Recomputes each row's delivery type with the same rule as the first
                            // pass, so the row can be matched against the current delivery type.
                            if (drv["DeliverPayType"] != DBNull.Value && drv["DeliverPayType"].ToString().Trim() == "1" && drv["deliverType"] != DBNull.Value)
                            {
                                rowDeliverType = StaticFun.ToInt32(drv["deliverType"].ToString());
                            }
                            if (rowDeliverType == distype)
                            {
                                tempStr = tempStr + drv["productID"].ToString() + ",";
                            }
                        }
                        // A row is added only when at least one product matched, and it holds
                        // their IDs joined by commas.
                        if (!string.IsNullOrEmpty(tempStr))
                        {
                            tempStr = tempStr.Substring(0, tempStr.Length - 1);
                            DataRow row = newTable.NewRow();
                            row["ProductID"] = tempStr;
                            row["ProductType"] = key;
                            row["DeliverType"] = distype;
                            newTable.Rows.Add(row);
                        }
                    }



                }
            }
        }
        // Null only when the input was empty; otherwise a table, which has no rows when no product
        // has a positive type.
        return newTable;
    }
    /// <summary>
    /// 得到关联商品信息
    /// </summary>
    /// <param name="productidStr">商品ID字符串</param>
    /// <returns></returns>
    public DataTable dtInfo(string productidStr)
    {
        // Unlike dtProductInfo, a null or empty list gives an empty table with the full schema
        // instead of null.
        DataTable newTable = new DataTable();
        SetNewDataColumn(newTable);
        GetProductTableByIds(newTable, productidStr);
        return newTable;
    }
    private void GetProductTableByIds(DataTable newTable, string newProductIds)
    {
        if (!string.IsNullOrEmpty(newProductIds))
        {
            // One output row per product the query returns, in query order; IDs with no product
            // simply produce no row.
            string sql = "select * from HLShop_Product where ProductID in (" + ToSafeIdList(newProductIds) + ")";
            DataTable dt = conn.GetDataTable(sql);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                int proid = 0;
                if (row["ProductID"] != DBNull.Value)// 商品ID
                {
                    // Null columns fall back to 0 or an empty string. Non-null integer columns go
                    // through Convert.ToInt32 and throw if the text is not an integer, while money
                    // fields use StaticFun.ToDecimal2.
                    proid = Convert.ToInt32(row["ProductID"].ToString());
                }
                int proType = 0;
                if (row["ProductType"] != DBNull.Value)// 商品类型
                {
                    proType = Convert.ToInt32(row["ProductType"].ToString());
                }
                string proName = "";
                if (row["ProductName"] != DBNull.Value)// 商品名称
                {
                    proName = row["ProductName"].ToString();
                }
                string proSImg = "";
                if (row["ProductSmallImageUrl"] != DBNull.Value)// 小图 
                {
                    proSImg = row["ProductSmallImageUrl"].ToString();
                }
                int proStock = 0;
                if (row["Stocks"] != DBNull.Value)// 库存
                {
                    proStock = Convert.ToInt32(row["Stocks"].ToString());
                }
                decimal proPrice = 0;
                if (row["StandPrice"] != DBNull.Value)// 原始价格
                {
                    proPrice = StaticFun.ToDecimal2(row["StandPrice"].ToString());
                }
                string proUnit = "";
                if (row["PUnit"] != DBNull.Value)// 商品单位
                {
                    proUnit = row["PUnit"].ToString();
                }

                int isNeedTax = 0;// 是否开具发票
                if (row["NeedInvoice"] != DBNull.Value)
                {
                    // "1" and "true" in any letter case both count as needing an invoice; every
                    // other value, and null, gives 0.
                    string temp = row["NeedInvoice"].ToString().Trim();
                    if (temp == "1" || temp.ToLower() == "true")
                    {
                        isNeedTax = 1;
                    }
                    else
                    {
                        isNeedTax = 0;
                    }
                }

                decimal newTaxRate = 0;// 税额
                if (row["TaxRate"] != DBNull.Value)
                {
                    newTaxRate = StaticFun.ToDecimal2(row["TaxRate"].ToString());
                }

                int newPresentExp = 0;
                if (row["PresentExp"] != DBNull.Value)
                {
                    newPresentExp = Convert.ToInt32(row["PresentExp"].ToString());
                }

                decimal newPresentVMoney = 0;
                if (row["PresentMoney"] != DBNull.Value)
                {
                    newPresentVMoney = StaticFun.ToDecimal2(row["PresentMoney"].ToString());
                }

                int newPresentVPoint = 0;
                if (row["PresentPoint"] != DBNull.Value)
                {
                    newPresentVPoint = Convert.ToInt32(row["PresentPoint"].ToString());
                }
                int newCcle = 0;
                if (row["Cycle"] != DBNull.Value)
                {
                    newCcle = Convert.ToInt32(row["Cycle"].ToString());
                }

                int delivType = 0;
                // A null or blank DeliverPayType becomes "0", and any other value is kept
                // untrimmed. Any value but "0" means delivery applies and DeliverType is read,
                // where a null would make Convert.ToInt32 throw.
                string delivPayType = row["DeliverPayType"].ToString().Trim() == "" ? "0" : row["DeliverPayType"].ToString();// 0,1
                if (delivPayType != "0")
                {
                    delivType = Convert.ToInt32(row["DeliverType"]);
                }
                string delivName = "";
                string delivChareg = "";
                if (delivPayType != "0")
                {
                    // Loads the delivery setting rows for this delivery type and builds two
                    // "|"-separated strings, names and charge texts, so the nth name goes with the
                    // nth charge.
                    MelneNex.Web.Shop_DeliverType deliver = new MelneNex.Web.Shop_DeliverType(conn);
                    DataTable newDelive = deliver.GetTableType(delivType);
                    foreach (DataRow delRow in newDelive.Rows)
                    {
                        string typeName = "";
                        string dname = "";
                        decimal fim = 0;
                        decimal dfim = 0;
                        string darea = "";
                        if (delRow["TypeName"] != DBNull.Value)
                        {
                            typeName = delRow["TypeName"].ToString();
                        }
                        if (delRow["name"] != DBNull.Value)
                        {
                            dname = delRow["name"].ToString();
                        }
                        if (delRow["default"] != DBNull.Value)
                        {
                            fim = StaticFun.ToDecimal2(delRow["default"].ToString());
                        }
                        if (delRow["defIncrement"] != DBNull.Value)
                        {
                            dfim = StaticFun.ToDecimal2(delRow["defIncrement"].ToString());
                        }
                        if (delRow["area"] != DBNull.Value)
                        {
                            darea = delRow["area"].ToString();
                        }
                        delivName = delivName + dname + "|";
                        // Each argument passed to SetDeliverChargeContentDetail falls back to an
                        // empty string or 0 when its column is null.
                        delivChareg = delivChareg + deliver.SetDeliverChargeContentDetail(delivType, dname, darea, fim, dfim) + "|";

                    }
                    // Removes the final "|" from both strings. They grow together, so checking one
                    // is enough; with no setting rows both stay empty.
                    if (!string.IsNullOrEmpty(delivChareg))
                    {
                        delivName = delivName.Substring(0, delivName.Length - 1);
                        delivChareg = delivChareg.Substring(0, delivChareg.Length - 1);
                    }
                }
                // Column names here must match those defined in SetNewDataColumn. The
                // DeliverPayType string goes into an int column and is converted when stored.
                DataRow newRow = newTable.NewRow();
                newRow["ProductID"] = proid;
                newRow["ProductType"] = proType;
                newRow["ProductName"] = proName;
                newRow["ProductSmallImageUrl"] = proSImg;
                newRow["Stocks"] = proStock;
                newRow["StandPrice"] = proPrice;
                newRow["PUnit"] = proUnit;
                newRow["DeliverPayType"] = delivPayType;
                newRow["DeliverType"] = delivType;
                newRow["DeliveName"] = delivName;
                newRow["deliverCharge"] = delivChareg;
                newRow["NeedInvoice"] = isNeedTax;
                newRow["TaxRate"] = newTaxRate;

                newRow["PresentExp"] = newPresentExp;
                newRow["PresentMoney"] = newPresentVMoney;
                newRow["PresentPoint"] = newPresentVPoint;
                newRow["Cycle"] = newCcle;
                newTable.Rows.Add(newRow);
            }
        }
    }
    /// <summary>
    /// 设置新表
    /// </summary>
    /// <param name="newTable"></param>
    private static void SetNewDataColumn(DataTable newTable)
    {
        // Defines the 17 columns and their types, which GetProductTableByIds fills by name;
        // renaming or retyping a column here needs the matching change there.
        DataColumn proid = new DataColumn("ProductID", typeof(int));
        newTable.Columns.Add(proid);

        DataColumn proType = new DataColumn("ProductType", typeof(int));
        newTable.Columns.Add(proType);

        DataColumn proName = new DataColumn("ProductName", typeof(string));
        newTable.Columns.Add(proName);

        DataColumn proSImg = new DataColumn("ProductSmallImageUrl", typeof(string));
        newTable.Columns.Add(proSImg);

        DataColumn proStock = new DataColumn("Stocks", typeof(int));
        newTable.Columns.Add(proStock);

        DataColumn proPrice = new DataColumn("StandPrice", typeof(decimal));
        newTable.Columns.Add(proPrice);

        DataColumn proUnit = new DataColumn("PUnit", typeof(string));
        newTable.Columns.Add(proUnit);

        DataColumn delivPayType = new DataColumn("DeliverPayType", typeof(int));
        newTable.Columns.Add(delivPayType);

        DataColumn delivType = new DataColumn("DeliverType", typeof(int));
        newTable.Columns.Add(delivType);

        DataColumn delivName = new DataColumn("DeliveName", typeof(string));
        newTable.Columns.Add(delivName);

        DataColumn delivChareg = new DataColumn("deliverCharge", typeof(string));
        newTable.Columns.Add(delivChareg);

        DataColumn isNeewTax = new DataColumn("NeedInvoice", typeof(int));
        newTable.Columns.Add(isNeewTax);

        DataColumn newTaxRate = new DataColumn("TaxRate", typeof(decimal));
        newTable.Columns.Add(newTaxRate);
      
        DataColumn newPresentExp = new DataColumn("PresentExp", typeof(int));
        newTable.Columns.Add(newPresentExp);

        DataColumn newPresentVMoney = new DataColumn("PresentMoney", typeof(decimal));
        newTable.Columns.Add(newPresentVMoney);

        DataColumn newPresentVPoint = new DataColumn("PresentPoint", typeof(int));
        newTable.Columns.Add(newPresentVPoint);

        DataColumn newCcle = new DataColumn("Cycle", typeof(int));
        newTable.Columns.Add(newCcle);
    }
}
