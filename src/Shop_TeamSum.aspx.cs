/*
 * Builds a team-purchase summary for one product and one order. Page_Load reads ProductID and
 * OrderFormID from the request into fields, then calls ShowTeamBuySum, ShowCurrentAndTotalNum and
 * HeadMessage in that order. Each of these queries the product or order tables itself and shares
 * only those fields. Up to five team slots are filled, each with a name row, a repeater of orders,
 * and current and target counts. DepositStatus, DepositMoney and GetUserInfo take string arguments
 * and return display text built from the same tables.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelneNex.Data;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.Shop;
using MelneNex.Web.Shop.Member;

public partial class Shop_Member_Shop_TeamSum :  Member
{
    protected Literal LabProductName;
    protected Label Lbtishi;
    protected Literal TeamName1;
    protected Literal CurrentTeamNum1;
    protected Literal TotalTeamNum1;
    protected Repeater Repeater1;
    protected System.Web.UI.HtmlControls.HtmlTableRow TeamName1Tr;
    protected Literal TeamName2;
    protected Literal CurrentTeamNum2;
    protected Literal TotalTeamNum2;
    protected Repeater Repeater2;
    protected System.Web.UI.HtmlControls.HtmlTableRow TeamName2Tr;
    protected Literal TeamName3;
    protected Literal CurrentTeamNum3;
    protected Literal TotalTeamNum3;
    protected Repeater Repeater3;
    protected System.Web.UI.HtmlControls.HtmlTableRow TeamName3Tr;
    protected Literal TeamName4;
    protected Literal CurrentTeamNum4;
    protected Literal TotalTeamNum4;
    protected Repeater Repeater4;
    protected System.Web.UI.HtmlControls.HtmlTableRow TeamName4Tr;
    protected Literal TeamName5;
    protected Literal CurrentTeamNum5;
    protected Literal TotalTeamNum5;
    protected Repeater Repeater5;
    protected System.Web.UI.HtmlControls.HtmlTableRow TeamName5Tr;

    /// <summary>
    /// Set in Page_Load before any display method runs; ShowTeamBuySum, ShowCurrentAndTotalNum and
    /// HeadMessage all read it, so they must run after it is assigned.
    /// </summary>
    public int ProductID = 0;
    public int UserID = 0;
    /// <summary>
    /// Used by ShowTeamBuySum directly, and passed to HeadMessage as its parameter, to find the
    /// order row whose Cycle, Teameffect and deposit values shape the page.
    /// </summary>
    public int OrderFormID = 0;                               
    protected void Page_Load(object sender, System.EventArgs e)
    {
        // A non-positive ProductID leads to the lost-parameter error message; OrderFormID gets no
        // such check, and a missing order simply leaves the order-derived values at their
        // defaults.
        ProductID = Fetch.GetID( "ProductID" );
        OrderFormID = Fetch.GetID("OrderFormID");
        if (ProductID <= 0)
            this.WriteErrMsg("", Language.Get("Common/LostParam", "ProductID"), "");
        UserID = user.UserID;
        // The call order matters: ShowTeamBuySum makes the team rows visible, the next call writes
        // the counts into them, and HeadMessage adds the notice last.
        ShowTeamBuySum();
        ShowCurrentAndTotalNum();
        HeadMessage(OrderFormID);                           //头提示
    }

    #region 显示团购数量统计
    public void ShowTeamBuySum()
    {
        Shop_Product myShop_Product = new Shop_Product(conn); 
        DataTable ProductDt = myShop_Product.GetProductByProductID(ProductID);
        if (ProductDt.Rows.Count <= 0)
            this.WriteErrMsg("", MelneNex.Common.Language.Get("Common/NotData"), "");
        // Only products whose ProductType is "3" get past this check; any other type gets the same
        // no-data message as a missing product.
        if (ProductDt.Rows[0]["ProductType"].ToString()!="3")
            this.WriteErrMsg("", MelneNex.Common.Language.Get("Common/NotData"), "");
        int SalerID = (int)ProductDt.Rows[0]["SalerID"];					//获得商家的编号
        LabProductName.Text = ProductDt.Rows[0]["ProductName"].ToString();
        // TeamName must hold at least TeamNum comma-separated entries; with TeamName "A,B" and
        // TeamNum 3, TeamArray[2] throws IndexOutOfRangeException.
        string[] TeamArray = ProductDt.Rows[0]["TeamName"].ToString().Split(',');
        int TeamNum = Convert.ToInt32(ProductDt.Rows[0]["TeamNum"]);

        Shop_Order myShop_Order = new Shop_Order(conn);
        DataTable dt = new DataTable("Prod");

        DataTable tempTab = conn.GetDataTable("select * from HLShop_Order where OrderFormID=" + OrderFormID);
        int Cycle = 0;//购买周期
        int iTeameffect = 0;//是否开启量足则成效果
        // Cycle and iTeameffect stay 0 when the order row is missing or either column is DBNull,
        // and those zeros are then passed to every repeater query.
        if (tempTab != null && tempTab.Rows.Count>0)
        {
            if (tempTab.Rows[0]["Cycle"] != DBNull.Value)
            {
                Cycle = int.Parse(tempTab.Rows[0]["Cycle"].ToString());
            }
            if (tempTab.Rows[0]["Teameffect"] != DBNull.Value)
            {
                iTeameffect = int.Parse(tempTab.Rows[0]["Teameffect"].ToString());
            }
        }
        // Each branch runs when TeamNum reaches its index. With TeamNum 3, rows 1 to 3 are shown
        // and each repeater is bound with team numbers 1, 2 and 3; rows 4 and 5 are not touched
        // here.
        if (TeamNum >= 1)//1队
        {
            this.TeamName1Tr.Visible = true;
            TeamName1.Text = TeamArray[0];
            Repeater1.DataSource = myShop_Order.GetSalerTeamBuyOrderByProductID(ProductID, Cycle, iTeameffect, 1);
            Repeater1.DataBind();
        }
        if (TeamNum >= 2)//2队
        {
            this.TeamName2Tr.Visible = true;
            TeamName2.Text = TeamArray[1];
            Repeater2.DataSource = myShop_Order.GetSalerTeamBuyOrderByProductID(ProductID, Cycle, iTeameffect, 2);
            Repeater2.DataBind();
        }
        if (TeamNum >= 3)//3队
        {
            this.TeamName3Tr.Visible = true;
            TeamName3.Text = TeamArray[2];
            Repeater3.DataSource = myShop_Order.GetSalerTeamBuyOrderByProductID(ProductID, Cycle, iTeameffect, 3);
            Repeater3.DataBind();
        }
        if (TeamNum >= 4)//4队
        {
            this.TeamName4Tr.Visible = true;
            TeamName4.Text = TeamArray[3];
            Repeater4.DataSource = myShop_Order.GetSalerTeamBuyOrderByProductID(ProductID, Cycle, iTeameffect, 4);
            Repeater4.DataBind();
        }
        if (TeamNum >= 5)//5队
        {
            this.TeamName5Tr.Visible = true;
            TeamName5.Text = TeamArray[4];
            Repeater5.DataSource = myShop_Order.GetSalerTeamBuyOrderByProductID(ProductID, Cycle, iTeameffect, 5);
            Repeater5.DataBind();
        }
    }
    #endregion

    #region 获取会员信息
    /// <summary>
    /// Returns the first column of the first row from HL_UserInfo for the given user, or an empty
    /// string. The userid must be non-empty, pass Text.IsNumber and be zero or more. For userid
    /// "5", the query runs with UserID=5. The feilds text is placed as-is into the select list.
    /// </summary>
    protected string GetUserInfo(string feilds, string userid)
    {
        if (userid != string.Empty)
        {
            if (Text.IsNumber(userid))
            {
                if (System.Convert.ToInt32(userid) >= 0)
                {
                    Object obj = conn.GetScalar("Select " + feilds + " From [HL_UserInfo] Where UserID=" + System.Convert.ToInt32(userid));
                    if (obj != null)
                    {
                        return obj.ToString();
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
        }
        return string.Empty;
    }
    #endregion
    #region 定金部分处理

    /// <summary>
    /// The required deposit is TotalPrice times the product's TempSubScriptionRate percent; it is
    /// compared with the order's MoneyReceipt. With a rate of 20 and a TotalPrice of 500, 100 is
    /// required: MoneyGiven 80 gives the unpaid label, and 100 gives the paid label.
    /// </summary>
    public string DepositStatus(string ProductID,string TotalPrice,string StrOrderFormID)
    {
        string str = "";
        decimal TempSubScriptionRate = 0;//开团最低定金百分比
        decimal MoneyGiven=0;//订单已经付款的总金额
        decimal MoneyReceipt = 0;//客户定义至少所付的定金
        // This local shadows the OrderFormID field, so the order looked up here comes only from
        // the StrOrderFormID argument.
        int OrderFormID = int.Parse(StrOrderFormID);
        System.Data.DataTable dtProduct = conn.GetDataTable("select * from HLShop_Product where ProductID=" + int.Parse(ProductID));
        if (dtProduct != null && dtProduct.Rows.Count > 0)
        {
            TempSubScriptionRate = decimal.Parse(dtProduct.Rows[0]["TempSubScriptionRate"].ToString());
        }
        MoneyReceipt = decimal.Parse(TotalPrice) * TempSubScriptionRate / 100;

        System.Data.DataTable dtOrder = conn.GetDataTable("select * from HLShop_Order where OrderFormID=" + OrderFormID);
        if (dtOrder != null && dtOrder.Rows.Count > 0)
        {
            MoneyGiven = decimal.Parse(dtOrder.Rows[0]["MoneyReceipt"].ToString());
        }

        // A missing product row leaves the rate at 0, so this branch also covers that case and
        // reports the deposit as waived.
        if (TempSubScriptionRate <= 0)
        {
            str = "免定金";
        }
        else if (TempSubScriptionRate > 0 && MoneyGiven < MoneyReceipt)
        {
            str = "未付定金";
        }
        else if (TempSubScriptionRate > 0 && MoneyGiven >= MoneyReceipt)
        {
            str = "已付定金";
        }
        return str;
        
    }
    /// <summary>
    /// Returns the deposit amount as text with two decimals. With a rate of 30 and a TotalPrice of
    /// "199.99": 30 × 199.99 × 0.01 = 59.9970, which rounds to 60.00. Math.Round on decimal rounds
    /// midpoints to even, so 0.125 becomes 0.12.
    /// </summary>
    public string DepositMoney(string ProductID, string TotalPrice)
    {
        string str = "";
        System.Data.DataTable dtProduct = conn.GetDataTable("select * from HLShop_Product where ProductID=" + int.Parse(ProductID));
        // Unlike DepositStatus, this reads Rows[0] without checking the row count, so the product
        // must exist.
        if (decimal.Parse(dtProduct.Rows[0]["TempSubScriptionRate"].ToString()) <= 0)
        {
            str = "0.00";
        }
        else
        {
            str = Math.Round(decimal.Parse(dtProduct.Rows[0]["TempSubScriptionRate"].ToString()) * decimal.Parse(TotalPrice) * decimal.Parse("0.01"), 2).ToString();
        }
        return str;
    }
    #endregion
    #region 显示当前的和总的
    public void ShowCurrentAndTotalNum()
    {
        
        System.Data.DataSet dsProduct = conn.GetDataSet("select * from HLShop_Product where ProductID="+this.ProductID);
        System.Data.DataRow drProduct = null;
        // drProduct stays null when no product row is found; the reads below need the row to be
        // present.
        if (dsProduct != null && dsProduct.Tables[0].Rows.Count > 0)
        {
            drProduct = dsProduct.Tables[0].Rows[0];
        }
        
        // Each TeamNumberN column must hold an integer text; a DBNull becomes empty text and
        // int.Parse throws FormatException.
        int TeamNum_1 = int.Parse(drProduct["TeamNumber1"].ToString());//每对的设定数量
        int TeamNum_2 = int.Parse(drProduct["TeamNumber2"].ToString());
        int TeamNum_3 = int.Parse(drProduct["TeamNumber3"].ToString());
        int TeamNum_4 = int.Parse(drProduct["TeamNumber4"].ToString());
        int TeamNum_5 = int.Parse(drProduct["TeamNumber5"].ToString());
        int Total_TeamNum = int.Parse(drProduct["TeamNum"].ToString());//设定团购数量
        System.Data.DataSet dsTeamRecord = conn.GetDataSet("select * from HLShop_TeamRecords where ProductID="+this.ProductID);
        System.Data.DataRow drTeamRecord = null;
        int Current_TeamNum_1 = 0; //前队数量
        int Current_TeamNum_2 = 0;
        int Current_TeamNum_3 = 0; 
        int Current_TeamNum_4 = 0; 
        int Current_TeamNum_5 = 0; 
        // Only the first HLShop_TeamRecords row for the product is used; without one, every
        // current count shows 0.
        if (dsTeamRecord != null && dsTeamRecord.Tables[0].Rows.Count > 0)
        {
            drTeamRecord = dsTeamRecord.Tables[0].Rows[0];
            Current_TeamNum_1 = int.Parse(drTeamRecord["TeamNum1"].ToString());
            Current_TeamNum_2 = int.Parse(drTeamRecord["TeamNum2"].ToString());
            Current_TeamNum_3 = int.Parse(drTeamRecord["TeamNum3"].ToString());
            Current_TeamNum_4 = int.Parse(drTeamRecord["TeamNum4"].ToString());
            Current_TeamNum_5 = int.Parse(drTeamRecord["TeamNum5"].ToString());
        }
        // Each case fills the literals for teams 1 through its own value. A TeamNum outside 1 to 5
        // matches no case, and all count literals keep their markup values.
        switch (Total_TeamNum)//总团队数
        {
            case 1:
                CurrentTeamNum1.Text = Current_TeamNum_1.ToString(); //前队数量
                TotalTeamNum1.Text = TeamNum_1.ToString();//设定数量

                break;
            case 2:
                CurrentTeamNum1.Text = Current_TeamNum_1.ToString(); //前队数量
                TotalTeamNum1.Text = TeamNum_1.ToString();//设定数量
                CurrentTeamNum2.Text = Current_TeamNum_2.ToString(); //前队数量
                TotalTeamNum2.Text = TeamNum_2.ToString();//设定数量
                break;

            case 3:
                CurrentTeamNum1.Text = Current_TeamNum_1.ToString(); //前队数量
                TotalTeamNum1.Text = TeamNum_1.ToString();//设定数量
                CurrentTeamNum2.Text = Current_TeamNum_2.ToString(); //前队数量
                TotalTeamNum2.Text = TeamNum_2.ToString();//设定数量
                CurrentTeamNum3.Text = Current_TeamNum_3.ToString(); //前队数量
                TotalTeamNum3.Text = TeamNum_3.ToString();//设定数量
                break;

            case 4:
                CurrentTeamNum1.Text = Current_TeamNum_1.ToString(); //前队数量
                TotalTeamNum1.Text = TeamNum_1.ToString();//设定数量
                CurrentTeamNum2.Text = Current_TeamNum_2.ToString(); //前队数量
                TotalTeamNum2.Text = TeamNum_2.ToString();//设定数量
                CurrentTeamNum3.Text = Current_TeamNum_3.ToString(); //前队数量
                TotalTeamNum3.Text = TeamNum_3.ToString();//设定数量
                CurrentTeamNum4.Text = Current_TeamNum_4.ToString(); //前队数量
                TotalTeamNum4.Text = TeamNum_4.ToString();//设定数量
                break;

            case 5:
                CurrentTeamNum1.Text = Current_TeamNum_1.ToString(); //前队数量
                TotalTeamNum1.Text = TeamNum_1.ToString();//设定数量
                CurrentTeamNum2.Text = Current_TeamNum_2.ToString(); //前队数量
                TotalTeamNum2.Text = TeamNum_2.ToString();//设定数量
                CurrentTeamNum3.Text = Current_TeamNum_3.ToString(); //前队数量
                TotalTeamNum3.Text = TeamNum_3.ToString();//设定数量
                CurrentTeamNum4.Text = Current_TeamNum_4.ToString(); //前队数量
                TotalTeamNum4.Text = TeamNum_4.ToString();//设定数量
                CurrentTeamNum5.Text = Current_TeamNum_5.ToString(); //前队数量
                TotalTeamNum5.Text = TeamNum_5.ToString();//设定数量
                break;
        }
    }
    #endregion
    #region 订单头提示
    /// <summary>
    /// Shows a notice only when the order's Remembereffect is 1; otherwise Lbtishi is left as it
    /// is.
    /// </summary>
    public void HeadMessage(int OrderFormID)
    {
        string order_number = "";//判断在数据库中存在的字段,显示订单编号
        int remembereffect = 0;//客户设置团购成功立即生效的的选择操作（1：设置。０：不设置）
        int TemporaryCycle = 0;//开团时所设置的最低周期数
        decimal MoneyReceipt = 0;//当前客户已付定金
        decimal menoygoods = 0;//客户必须设置定金所需的最低金额
        decimal TempSubScriptionRate = 0;//开团时所设置的最低定金的百分比

        System.Data.DataTable dtProduct = conn.GetDataTable("select * from HLShop_Product where ProductID=" + this.ProductID);
        if (dtProduct != null && dtProduct.Rows.Count > 0)
        {
            TempSubScriptionRate = decimal.Parse(dtProduct.Rows[0]["TempSubScriptionRate"].ToString());
        }
        dtProduct.Dispose();
        System.Data.DataTable dtOrder = conn.GetDataTable("select * from HLShop_Order where OrderFormID=" + OrderFormID);
        // Rows.Count is read before the null test, so dtOrder must not be null when this runs.
        if (dtOrder.Rows.Count > 0 && dtOrder != null)
        {
            if (dtOrder.Rows[0]["Cycle"] != DBNull.Value)
            {
                TemporaryCycle = int.Parse(dtOrder.Rows[0]["Cycle"].ToString());
            }
            // A DBNull converts to an empty string, so a null column is treated as 0, the same as
            // an empty one.
            if (dtOrder.Rows[0]["Remembereffect"] == null || dtOrder.Rows[0]["Remembereffect"].ToString() == "")
            {
                remembereffect = 0;
            }
            else
            {
                remembereffect = int.Parse(dtOrder.Rows[0]["Remembereffect"].ToString());
            }
            MoneyReceipt = decimal.Parse(dtOrder.Rows[0]["MoneyReceipt"].ToString());
            // The minimum deposit is the product rate percent of the order's MoneyGoods. With a
            // rate of 10 and MoneyGoods of 1000, it is 100; a MoneyReceipt of 120 meets it and
            // selects the first notice.
            menoygoods = TempSubScriptionRate * decimal.Parse(dtOrder.Rows[0]["MoneyGoods"].ToString()) / 100;
            order_number = dtOrder.Rows[0]["OrderFormNum"].ToString();
        }
        dtOrder.Dispose();
        // When no order row is found, remembereffect stays 0 and neither branch runs. When the
        // deposit target is met, the first message is chosen; the else branch covers
        // Remembereffect 1 with MoneyReceipt below the target.
        if (remembereffect == 1 && MoneyReceipt >= menoygoods)//量足则立即生效，且定金达标则提示语句如下
        {
            Lbtishi.Visible = true;
            Lbtishi.Text = "温馨提示：该团购虽已达到团购的数量，但还有别的会员还未交定金，所以该定单还未生效，你可以通过以下联系方式通知他们！";
        }
        else if (remembereffect == 1)//量足则立即生效，且定金未达标则提示语句如下
        {
            Lbtishi.Visible = true;
            // order_number is inserted as-is into the link's query string, which points the member
            // to the order page for that order number.
            Lbtishi.Text = "温馨提示：您还未交定金，请尽快<a href='Shop_BuyOrder.aspx?OrderFormNum=" + order_number + "'>进入订单</a>进行交款";
        }
    }

    #endregion
}
