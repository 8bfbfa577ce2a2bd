/*
 * Posts a witkey task, either a reward (HiddenType "1") or a tender (any other value).
 * Page_PreInit requires a logged-in user and then binds the "SaleProduct" template, reporting
 * template errors through WriteTemErrMsg. Choosing a first-level category rebinds the second-level
 * list. On OK, CheckInput collects every problem into a single message; if there are none, the
 * values go to AddWitkey, and the returned ww_ID builds the link to the new task.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web.Shop;
using MelneNex.Common;
using MelneNex.Web.DataHelper;
public partial class SaleWitkey : MelneNex.Web.Shop.Shop
{

    protected void Page_PreInit(object sender, EventArgs e)
    {
        if (!user.CheckUserLogin())
        {
            // The ComeUrl uses InstallDir, so after login the user comes back to this page.
            WriteErrMsg("", Language.GetMemberMsg("Common/NotLogin"), "Passport/Login.aspx?ComeUrl=" + InstallDir + "SaleWitkey.aspx");
        }
        try
        {
            MelneNex.Web.Template.BindTemplateToPage(this.Page, "SaleProduct");
        }
        catch (Exception tex)
        {
            WriteTemErrMsg(tex.Message.ToString());
        }
	}    
	
	protected void Page_Load(object sender, EventArgs e)
	{
	    
		if(!IsPostBack)
		{
		}
	}

	protected void Initpage()
	{
	    
	}   
	#region 处理事件
    /// <summary>
    ///选择发布悬赏
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void DropDownList_WitkeyTypeOne_SelectedIndexChanged(object sender, EventArgs e)
    {
        Shop_Witkey wk = new Shop_Witkey(conn);
        // The selected first-level value is parsed as the parent ID and used to load the
        // second-level categories.
        DropDownList_WitkeyTypeTwo.DataSource = wk.GetWitkeyTypeByTypeFId(Int32.Parse(DropDownList_WitkeyTypeOne.SelectedValue));
        DropDownList_WitkeyTypeTwo.DataBind();
    } 
    /// <summary>
    /// 提交
    /// </summary>
    /// <returns></returns>
    public bool CheckInput()
    { 
        // HiddenType "1" takes the reward branch and everything else the tender branch; each
        // branch adds its own mode prefix to its messages.
        string ty = HiddenType.Value;
        string str = "";
        if(ty=="1")
        {
	        if (DropDownList_WitkeyTypeOne.SelectedValue == "-1")
		        str += "悬赏" + Language.Get("Witkey/WitkeyTypeNull") + "<br/>";
	        if (WitkeyTaskTitle.Text.Trim() == "")
		        str += "悬赏" + Language.Get("Witkey/WitkeyTaskTitleNull") + "<br/>";
	        if (WitkeyContent.Text.Trim() == "")
		        str += "悬赏" + Language.Get("Witkey/WitkeyContentNull") + "<br/>";
	        if (TextBox_Name.Text.Trim() == "")
		        str += "悬赏" + Language.Get("Witkey/UserNameNull") + "<br/>";
	        // A reward needs a price that passes Text.IsNumber, while a tender needs a price-range
	        // choice other than "-1".
	        if (! Text.IsNumber(WitkeyPrice.Text.Trim()))
		        str += "悬赏" + Language.Get("Witkey/WitkeyPriceNull") + "<br/>";
	        if(!IsEmail(TextBox_Email.Text))
	                str += Language.Get("Witkey/WitkeyEmailNull") + "<br/>";
	        if(!IsMobileNum(TextBox_Phone.Text))
	                str += Language.Get("Witkey/WitkeyPhoneNull");
         }else
         {
	        if (DropDownList_WitkeyTypeOne.SelectedValue == "-1")
		        str += "招标" + Language.Get("Witkey/WitkeyTypeNull") + "<br/>";
	        if (WitkeyTaskTitle.Text.Trim() == "")
		        str += "招标" + Language.Get("Witkey/WitkeyTaskTitleNull") + "<br/>";
	        if (WitkeyContent.Text.Trim() == "")
		        str += "招标" + Language.Get("Witkey/WitkeyContentNull") + "<br/>";
	        if (TextBox_Name.Text.Trim() == "")
		        str += "招标" + Language.Get("Witkey/UserNameNull") + "<br/>";
	        if (DropDownList_zbPrice.SelectedValue == "-1")
		        str += "招标" + Language.Get("Witkey/WitkeyPriceNull") + "<br/>";
	        if(!IsEmail(TextBox_Email.Text))
	                str += Language.Get("Witkey/WitkeyEmailNull") + "<br/>";
	        if(!IsMobileNum(TextBox_Phone.Text))
	                str += Language.Get("Witkey/WitkeyPhoneNull");
         }
        // All failures are joined with <br/> and shown at once. An empty title plus a bad email,
        // for example, gives two lines, and the method returns false.
        if (str.Trim().Length > 0)
        {
            WriteErrMsg("", str, "");
            return false;
        }
        else return true;
    }
    public static bool IsEmail(string _value)
    {
        System.Text.RegularExpressions.Regex a = new System.Text.RegularExpressions.Regex(@"^\w+([-+.]\w+)*@(\w+([-.]\w+)*\.)+([a-zA-Z]+)+$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        return a.Match(_value).Success;
    }
    public static bool IsMobileNum(string _value)
    {
        // This needs exactly 11 digits starting with "13": "13812345678" passes, and a 10-digit
        // number fails.
        System.Text.RegularExpressions.Regex a = new System.Text.RegularExpressions.Regex(@"^13\d{9}$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        return a.Match(_value).Success;
    }
    protected void Button_Ok_Click(object sender, EventArgs e)
    {
        if(CheckInput())
        {
		decimal zk_Price=0;
		string linshi_price		= "";//临时悬赏价格
		int PayMode=0;//1,2微悬赏，招标
		
		string linshi_Email=TextBox_Email.Text.Trim();
		string linshi_Mobile=TextBox_Phone.Text.Trim();
		string linshi_aliPay="";//临时支付宝帐号
	      
		//获得分类
		string txt_Ww_TypeID= "" ;

		// CheckInput already branched on the string value of this field; here it is parsed to pick
		// the price handling and is passed on as the trade type.
		int txt_Ww_TradeType= int.Parse( HiddenType.Value );
		
		string txt_Ww_TaskTitle= WitkeyTaskTitle.Text.Trim();
		string txt_Ww_Content= WitkeyContent.Text.Trim();
		string WorkType_1= DropDownList_WitkeyTypeOne.SelectedItem.Text;
		string WorkType_2= DropDownList_WitkeyTypeTwo.SelectedItem.Text;
		int txt_Ww_UserID= base.user.UserID;
		string txt_Ww_UserName= TextBox_Name.Text.Trim();
	
		DateTime txt_Ww_CreateTime= DateTime.Now;
		// The end time is the current time plus the selected number of days; choosing 7 on the 1st
		// gives the 8th at the same time.
		DateTime txt_Ww_EndTime = txt_Ww_CreateTime.AddDays( Convert.ToInt32(DropDownList_ValidDay.SelectedValue) );

		// A reward stores its numeric price in zk_Price, takes the payment account text from
		// DropDownList_Mode and uses pay mode 1. A tender stores the price-range text, uses mode 2
		// and leaves zk_Price at 0.
		if( txt_Ww_TradeType == 1 )
		{
			 zk_Price = Convert.ToDecimal( WitkeyPrice.Text.Trim() );

			linshi_aliPay = DropDownList_Mode.SelectedItem.Text;
			PayMode=1;
		}
		else
		{
		   	linshi_price = DropDownList_zbPrice.SelectedItem.Text;
			PayMode=2;
		}
		
		Shop_Witkey wk=new Shop_Witkey(this.conn);
		// AddWitkey returns a table, and the ww_ID in its first row builds the link to the task
		// page.
		DataTable aaa= wk.AddWitkey( txt_Ww_TradeType , txt_Ww_TypeID , txt_Ww_TaskTitle , txt_Ww_Content , WorkType_1 , WorkType_2 , txt_Ww_UserID , txt_Ww_UserName , txt_Ww_CreateTime , txt_Ww_EndTime , linshi_price , zk_Price ,0, "" , PayMode , linshi_aliPay , linshi_Email , linshi_Mobile );

		WriteSuccessMsg( "" ,Language.Get("Witkey/SaleWitkeySuccess"),"/Witkey/ShowWitkey.aspx?ww_ID=" + aaa.Rows[0]["ww_ID"].ToString());
        }
    }
    /// <summary>
    /// 返回
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Button_Back_Click(object sender, EventArgs e)
    {
        // Server.Transfer runs the page again on the server without a client redirect, so the
        // browser address stays the same.
        Server.Transfer("SaleWitkey.aspx");
    }
    #endregion
}
