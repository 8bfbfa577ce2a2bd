/*
 * Admin page for adding, editing and viewing prepaid cards, chosen by the Action query value (Add,
 * Modify or Show) together with CardID. Page_Load dispatches to one of three methods. Each of them
 * checks permission 26 and shows only its own table. Modify and Show load the card row through the
 * lazily created CardBll on first load. The AddCard and UpDateCard handlers convert the form boxes
 * and pass them to CardBll, then log the action and show a result message.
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
using MelneNex.Web.Admin;
using MelneNex.Web;

public partial class SeltaRa_Admin_ModifyCard : MelneNex.Web.Admin.Admin
{
	private int cardId;

	protected void Page_Load(object sender, EventArgs e)
	{
		// Expires = 0 tells browsers not to reuse a cached copy, so edited cards are reloaded.
		this.Response.Expires = 0;
		Edit_CardEndDate.Attributes.Add("onClick", "show_cele_date(" + Edit_CardEndDate.UniqueID + ",'','',"+ Edit_CardEndDate.UniqueID + ");");
		this.cardId = MelneNex.Common.Fetch.GetID("CardID");
		// A missing or unrecognised Action runs none of the three methods.
		string str = MelneNex.Common.Fetch.Get("Action");
		if(str!=null)
		{
			switch(str)
			{
				case "Add":
					Add();
					break;
				case "Modify":
					Modify();
					break;
				case "Show":
					Show();
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Created on first use through m_card and reused for the rest of the request.
	/// </summary>
	private MelneNex.Web.CardBll _card = null;

	/// <summary>
	/// 卡信息业务逻辑层
	/// </summary>
	private MelneNex.Web.CardBll m_card 
	{
		get
		{
			if(_card == null)
				_card = new MelneNex.Web.CardBll();
			return _card;
		}
	}

	/// <summary>
	/// 添加卡
	/// </summary>
	protected void Add()
	{
		//后台添加卡的权限
		if(!admin.CheckAdminPower(26))
		{
			WriteLog("AddNew",MelneNex.Common.Language.GetAdminMsg("Log/Access","0"),"Card");
			WriteRightErrMsg();
		}

		this.AddTable.Visible = true;
		this.EditTable.Visible = false;
		this.showTable.Visible = false;
		if (!IsPostBack)
		{
            //设置面值默认券
			this.Add_CardType.Text = "1";
            //系统产生默认卡号与密码
			DateTime date = DateTime.Now;
			// The default card number is tomorrow's date as yyyyMMdd followed by the text from
			// MakeOutTradeNo; the default password is the result of MakePassword for length 8.
			date = date.AddDays(1);
			date = date.Date;
			string d = date.ToString("yyyyMMdd");
			this.Add_CardNum.Text = d +  this.MakeOutTradeNo();
            this.Add_CardPassword.Text = this.MakePassword(8);

			this.Add_CreateCardType.Attributes.Add("onchange", "ShowCardType(this.value)");			
			//卡有效期截止日期
			Add_CardEndDate.Attributes.Add("onClick", "show_cele_date(" + Add_CardEndDate.UniqueID + ",'','',"+ Add_CardEndDate.UniqueID + ");");
			

		    
		}
	}
	
	/// <summary>
	/// 修改卡
	/// </summary>
	protected void Modify()
	{
		//后台修改卡的权限
		if(!admin.CheckAdminPower(26))
		{
			WriteLog("Modify",MelneNex.Common.Language.GetAdminMsg("Log/Access","0"),"Card");
			WriteRightErrMsg();
		}  
		//判断参数是否正确
		if(cardId == 0)
			this.WriteErrMsg("",MelneNex.Common.Language.GetAdminMsg("Common/NotData"),"javascript:{window.close();}");  

		this.AddTable.Visible = false;
		this.EditTable.Visible = true;
		this.showTable.Visible = false;
		if (!IsPostBack)
		{
		    //创建DataTable来获取此id的卡信息
			DataTable dt = m_card.GetCardByCardID(cardId);
			//判断数据是否存在
			if(!(dt.Rows.Count>0))
				this.WriteErrMsg("",MelneNex.Common.Language.GetAdminMsg("Common/NotData"),"javascript:{window.close();}");  
			// The first row is used because the lookup is by a single CardID.
			DataRow dr = dt.Rows[0];

            //给卡信息赋值
			this.Edit_CardType.Text = dr["CardType"].ToString();
			this.Edit_CardNum.Text = dr["CardNum"].ToString();
			this.Edit_CardPassword.Text = dr["CardPassword"].ToString();
			
			this.Edit_CardCoin.Text = dr["CardValidNum"].ToString();
			this.Edit_CardEndDate.Text = dr["CardEndDate"].ToString();
			this.Edit_CardValue.Text = dr["CardMoney"].ToString();
			this.Edit_CardAgent.Text = dr["CardAgentName"].ToString();
			this.Edit_CardValidUnit.Text = dr["CardValidUnit"].ToString();

			Edit_CardEndDate.Attributes.Add("onClick", "show_cele_date(" + Edit_CardEndDate.UniqueID + ",'','',"+ Edit_CardEndDate.UniqueID + ");");
			
		}
	}

	/// <summary>
	/// 显示卡内容
	/// </summary>
	protected void Show()
	{
		//后台查看卡的权限
		if(!admin.CheckAdminPower(26))
		{
			WriteLog("View",MelneNex.Common.Language.GetAdminMsg("Log/Access","0"),"Card");
			WriteRightErrMsg();
		}    

		//判断参数是否正确
		if(cardId == 0)
			this.WriteErrMsg("",MelneNex.Common.Language.GetAdminMsg("Common/NotData"),"javascript:{window.close();}");  

		this.AddTable.Visible = false;
		this.EditTable.Visible = false;
		this.showTable.Visible = true;
		if (!IsPostBack)
		{
		    //创建DataTable来获取此id的卡信息
			DataTable dt = m_card.GetCardByCardID(cardId);
			//判断数据是否存在
			if(!(dt.Rows.Count>0))
				this.WriteErrMsg("",MelneNex.Common.Language.GetAdminMsg("Common/NotData"),"javascript:{window.close();}"); 
			DataRow dr = dt.Rows[0];

            //给卡信息附值
			this.CardType.Text = dr["CardType"].ToString()=="1"?MelneNex.Common.Language.Get("Shop/Card/Type1"):MelneNex.Common.Language.Get("Shop/Card/Type0");
			this.CardNum.Text = dr["CardNum"].ToString();
			// The real password is masked on this view.
			this.CardPassword.Text = "******";
			this.CardCoin.Text = dr["CardValidNum"].ToString();
			this.CardValue.Text = dr["CardMoney"].ToString();
			this.CardValidUnit.Text = dr["CardValidUnit"].ToString(); 
			this.CardAgent.Text = dr["CardAgentName"].ToString();
			this.CardType.Attributes.Add("onchange", "ShowCardType(this.value)");
			this.CardEndDate.Text = dr["CardEndDate"].ToString();
		}
	}

	protected void UpDateCard(object sender, EventArgs e)
	{
		//获取卡信息
		DataTable dt = m_card.GetCardByCardID(cardId);
		
		//判断数据是否存在
		if(!(dt.Rows.Count>0))
			this.WriteErrMsg("",MelneNex.Common.Language.GetAdminMsg("Common/NotData"),"javascript:{window.close();}");

		string password = this.Edit_CardPassword.Text;
		// An empty password box keeps the stored password, read from the row fetched above.
		if (this.Edit_CardPassword.Text == "") 
		{
			password = dt.Rows[0]["CardPassword"].ToString();
		}
		
		//更新卡信息
		m_card.UpdateCard(this.Edit_CardNum.Text,password,Convert.ToInt32(Edit_CardType.SelectedValue),Edit_CardAgent.Text,this.Edit_CardCoin.Text,Convert.ToDecimal(this.Edit_CardValue.Text),this.Edit_CardValidUnit.Text,Convert.ToDateTime(this.Edit_CardEndDate.Text),cardId);
		WriteLog("Modify",MelneNex.Common.Language.GetAdminMsg("Log/ObjectID",cardId.ToString()),"Card");

		//返回成功信息
		this.WriteSuccessMsg("",MelneNex.Common.Language.Get("Common/Success"),"Admin_Card.aspx");
		
	}

	protected void AddCard(object sender, EventArgs e)
	{
        // AddCard returns a count that is compared with the requested quantity, e.g. quantity 10
        // with a return of 10 counts as success, while any other result reports an add failure.
        int begin=m_card.AddCard(Convert.ToInt32(Add_CreateCardType.SelectedValue),Convert.ToInt32(Add_CardQuantity.Text),Add_CardNum.Text,Add_CardPassword.Text,Convert.ToInt32(Add_CardType.Text),
					Add_CardAgent.Text,Add_CardCoin.Text,Convert.ToDecimal(Add_CardValue.Text),Add_CardValidUnit.Text,Convert.ToDateTime(Add_CardEndDate.Text));
     
		if (Convert.ToInt32(Add_CardQuantity.Text)== begin)
		{
		
			WriteLog("AddNew",MelneNex.Common.Language.GetAdminMsg("Log/ObjectID","0"),"Card");
			this.WriteSuccessMsg("",MelneNex.Common.Language.Get("Common/Success"),"Admin_Card.aspx");
		}
		else
		{
			this.WriteErrMsg("",MelneNex.Common.Language.GetAdminMsg("Common/AddFail","未知"),"javascript:{window.close();}");
		}

	}
}
