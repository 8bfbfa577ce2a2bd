/*
 * Adds, edits or displays one member account in the admin area, and the Action query value picks
 * which of these happens. Page_Load reads UserID, checks admin power 6, shows one of three panels
 * and calls AddBind, EditBind or ShowBind; the Add and Edit button handlers then save the posted
 * form. When the UC_ONorOFF setting is "ON", name and email checks and the register or edit step
 * go through the Func uc_ calls, and otherwise through UserBll. Passwords and answers are stored
 * as lowercase 32-character MD5 strings. When HLIntegration is "1", Integrate is sent each
 * successful add, and each edit that sets a new password or answer.
 */
namespace JALMENO.Admin
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data;
	using System.Data.SqlClient;
	using MelneNex.Common;
	using MelneNex.Data;
	using MelneNex.Web;
	using ucApi;

	/// <summary>
	/// Admin_AddPassport 的摘要说明。
	/// </summary>
	public partial class SeltaRa_Admin_AddPassport : MelneNex.Web.Admin.Admin
	{

#region 声明变量
		/// <summary>
		/// Set from the "UserID" query value in Page_Load. EditBind and ShowBind treat 0 as a
		/// missing parameter.
		/// </summary>
		protected int UserID=0;

		/// <summary>
		/// Creates the UserBll on first access and returns the same instance afterwards, so every
		/// call in one request shares it and the page's conn. m_Group below works the same way.
		/// </summary>
		protected MelneNex.Web.UserBll m_User
		{
			get
			{
				if(_user==null)
				{
					_user=new UserBll(conn);
					return _user;
				}
				else
				{
					return _user;
				}
			}
		}
		protected MelneNex.Web.GroupBll m_Group
		{
			get
			{
				if(_group==null)
				{
					_group=new GroupBll(conn);
					return _group;
				}
				else
				{
					return _group;
				}
			}
		}

		private MelneNex.Web.UserBll _user = null;
		private MelneNex.Web.GroupBll _group = null;
		/// <summary>
		/// Only "Add", "Modify" and "Show" select a panel in Page_Load.
		/// </summary>
		private string m_Action;
		/// <summary>
		/// Holds the single row that EditBind or ShowBind loaded for UserID.
		/// </summary>
		private DataRow userRs = null;
#endregion


		protected void Page_Load(object sender, System.EventArgs e)
		{

			// Expires of 0 keeps the browser from reusing a cached copy of the form.
			Response.Expires=0;

			UserID=Fetch.GetID("UserID");


			// The failed access is logged with the requested UserID before the rights error is
			// written.
			if(! admin.CheckAdminPower(6))
			{
				WriteLog("View",Language.GetAdminMsg("Log/Access",UserID.ToString()),"PassPort");
				this.WriteRightErrMsg();
			}

			m_Action=Fetch.Get("Action");

			// Exactly one panel is made visible and only its binder runs. Any other value,
			// including a missing Action, writes the lost-parameter error naming Action.
			switch (m_Action)
			{
				case "Add":
					AddPanel.Visible=true;
					EditPanel.Visible=false;
					ShowPanel.Visible=false;
					AddBind();
					break;
				case "Modify":
					AddPanel.Visible=false;
					EditPanel.Visible=true;
					ShowPanel.Visible=false;
					EditBind();
					break;
				case "Show":
					AddPanel.Visible=false;
					EditPanel.Visible=false;
					ShowPanel.Visible=true;
					ShowBind();
					break;
				default:
					WriteErrMsg("",Language.GetAdminMsg("Common/LostParam","Action"),"");
					break;
			}
		}

		#region 添加用户操作函数
		protected void AddBind()
		{
			// Filling the lists only on the first request keeps a postback from adding the groups
			// a second time and from resetting the selection before Add_OnClick reads it.
			if(! IsPostBack)
			{

				DataTable grouptb=m_Group.GetGroupsNameID();

				foreach(DataRow dr in grouptb.Rows)
				{
					// Item text is the group name and its value is GroupID, which Add_OnClick
					// converts to int.
					Add_UserGroupName.Items.Add(new ListItem(dr["GroupName"].ToString(),dr["GroupID"].ToString()));
				}

				Add_UserQuestion.DataSource=GetQuestionList();
				Add_UserQuestion.DataBind();
				
			}
		}

		/// <summary>
		/// Checks the name and email, hashes the password and answer, works out the new UserID and
		/// passes everything to AddUser. Under UC the plain password goes to uc_user_register, and
		/// the hashed one is stored locally.
		/// </summary>
		protected void Add_OnClick(object sender,System.EventArgs e)
		{
			string userName=Add_UserName.Text;
			string email=Add_Email.Text;
			string pwd=Add_UserPassword.Text;
			string userpassword="";
			string answer="";
			AppSetings sets = new AppSetings();
            // uc_user_checkname results -1, -2 and -3 each write their own error. Any other value
            // lets the add continue.
            if (sets.GetConfig("UC_ONorOFF") == "ON")
            {
				int usernameret = Func.uc_user_checkname(userName);
                if (usernameret == -1)
                {
                    WriteErrMsg("", "用户名不合法", "javascript:{window.close();}");                   
                }
                else if (usernameret == -2)
                {
					WriteErrMsg("", "包含要允许注册的词语", "javascript:{window.close();}");      
                }
                else if (usernameret == -3)
                {
					 WriteErrMsg("", "用户名已经存在", "javascript:{window.close();}");    
                }
            }
            else
            {
                if (m_User.CheckUserExist("UserName", userName))
                {
                    WriteErrMsg("", Language.GetAdminMsg("PassPort/UserNameExist"), "javascript:{window.close();}");
                }
            }
            // Email uniqueness is checked only when EnableEmailOnce is "0". Under UC, codes -4, -5
            // and -6 map to separate messages.
            if ((this.config["EnableEmailOnce"]).ToString() == "0")
            {
                if (sets.GetConfig("UC_ONorOFF") == "ON")
                {
					int ret = Func.uc_user_checkemail(email);
                    if (ret == -4) this.WriteErrMsg("", Language.GetAdminMsg("PassPort/EmaileError"), "javascript:{window.close();}");
                    else if (ret == -5) this.WriteErrMsg("", Language.GetAdminMsg("PassPort/EmaileNO"), "javascript:{window.close();}");
                    else if (ret == -6) this.WriteErrMsg("", Language.GetAdminMsg("PassPort/EmaileExist"), "javascript:{window.close();}");
                }
                else
                {
                    if (m_User.CheckUserExist("Email", email))
                    {
                        this.WriteErrMsg("", Language.GetAdminMsg("PassPort/EmaileExist"), "javascript:{window.close();}");
                    }
                }
            }

			if (Add_UserPassword.Text!="")
			{
				// The stored form is the 32-character MD5 in lower case, the same form
				// Edit_OnClick writes.
				userpassword=this.Md5(Add_UserPassword.Text,32).ToLower();
			}
			else
			{
				this.WriteErrMsg("","密码空！","");
			}
	

			// An empty answer is stored as "" rather than as the hash of an empty string.
			if(Add_Answer.Text!="")
			{
				answer=this.Md5(Add_Answer.Text,32).ToLower();
			}

			int UserGroupID=Convert.ToInt32(Add_UserGroupName.SelectedValue.ToString());
			string ip=Fetch.UserIp;

			// A blank EP becomes "0" so that Convert.ToInt32 below does not throw a
			// FormatException on empty text.
			if(Add_UserEP.Text=="")
				Add_UserEP.Text="0";

			bool Add_ok=false;
			int user_add_ret = 0;
			int user_ID = 0;
			if (sets.GetConfig("UC_ONorOFF") == "ON")
            {
               	// The value returned by uc_user_register becomes the local UserID passed to
               	// AddUser, so both records carry the same number.
               	user_add_ret = Func.uc_user_register(userName, (pwd.Trim()), email);
				Add_ok=m_User.AddUser(user_add_ret,
					userName, 
					userpassword,
					email,
					Add_UserQuestion.SelectedValue, 
					answer,
					Convert.ToInt32 (Add_Sex.SelectedValue.ToString ()),
					UserGroupID,
					Convert.ToInt32 (Add_UserEP.Text),
					Convert.ToInt32 (Add_IsLocked.SelectedValue.ToString ()),
					Convert.ToDecimal (Add_Balance.Text),ip);
            }
            else
            {
                try
                {
                    // Without UC the new ID is the highest UserID in HL_User plus one. For
                    // example, a highest value of 41 gives 42. An empty table returns NULL from
                    // MAX, which leads to 1. The catch rethrows the exception unchanged.
                    DataTable dt_usertb=DbHelperSQL.GetDataTable("select top 1 max(UserID) as UserID from dbo.HL_User");
                    if (dt_usertb.Rows.Count <= 0 || dt_usertb.Rows [0]["UserID"] == null || dt_usertb.Rows [0]["UserID"] == DBNull.Value)  
                    {
                        user_ID=1;
                    }
                    else 
                    {
                        user_ID = Convert.ToInt32(dt_usertb.Rows [0]["UserID"])+ 1 ;
                    }
                    
                }
                catch (Exception)
                {
                    throw;
                }

                Add_ok = m_User.AddUser(user_ID,
                    userName,
                    userpassword,
                    email,
                    Add_UserQuestion.SelectedValue,
                    answer,
                    Convert.ToInt32(Add_Sex.SelectedValue.ToString()),
                    UserGroupID,
                    Convert.ToInt32(Add_UserEP.Text),
                    Convert.ToInt32(Add_IsLocked.SelectedValue.ToString()),
                    Convert.ToDecimal(Add_Balance.Text), ip);
            }

			if (Add_ok) 
			{
				WriteLog("AddNew",Language.GetAdminMsg("Log/ObjectID","0"),"PassPort");

				// When integration is on, Integrate.Send takes the place of the usual success
				// message, and sendEnd supplies the closing script that shows the sync notice.
				if(config["HLIntegration"].ToString()=="1")
				{
					Integrate inte=new Integrate(conn);
					inte.ComeUrl="javascript:{window.returnValue=true;window.close();}";
					inte.sendEnd="<script>alert('"+Language.GetAdminMsg("PassPort/SynAdd")+"');location.href='{#GoUrl#}'</script>";
					inte.Send(
						"Add",
						userName,
						userpassword,
						email,
						Add_UserQuestion.Text,
						answer,
						0,
						"",
						"");
				}
				else
				{
					this.WriteSuccessMsg("",Language.GetAdminMsg("Common/AddSuccess"),"javascript:{window.returnValue=true;window.close();}");
				}
			}
			else
			{
				this.WriteErrMsg("",Language.GetAdminMsg("Common/AddFail","未知"),"javascript:{window.close();}");
			}
		}
		#endregion

		#region 修改用户操作函数
		/// <summary>
		/// Needs UserID. On the first request it fills the group list, loads the user and pre-fills
		/// every edit field. A row count other than one writes the no-data error.
		/// </summary>
		protected void EditBind()
		{
			if(UserID==0)
			{
				WriteErrMsg("",Language.GetAdminMsg("Common/LostParam","UserID"),"");
			}
			if(! IsPostBack)
			{
				
				DataTable grouptb=m_Group.GetGroupsNameID();

				foreach(DataRow dr in grouptb.Rows)
				{
					Edit_UserGroupName.Items.Add(new ListItem(dr["GroupName"].ToString(),dr["GroupID"].ToString()));
				}

				DataTable user_tb=m_User.GetUserByUserID(UserID);
				if(user_tb.Rows.Count==1)
				{					
					userRs=user_tb.Rows[0];
					
					LabUserName.Text=userRs["UserName"].ToString();
					Edit_UserPassword.Text=userRs["Password"].ToString();
					Edit_Email.Text=userRs["Email"].ToString();
					
					Edit_UserQuestion.DataSource=GetQuestionList();
					Edit_UserQuestion.DataBind();
						
					// A stored question found in the preset list is selected. Otherwise the
					// selection is cleared and the stored text is appended as a selected item. For
					// example, a custom "First school?" is appended, so the current question is
					// kept on save.
					if(Edit_UserQuestion.Items.FindByValue(userRs["Question"].ToString())!=null)
						Edit_UserQuestion.SelectedValue=userRs["Question"].ToString();
					if(Edit_UserQuestion.SelectedValue!=userRs["Question"].ToString())
					{
						Edit_UserQuestion.ClearSelection();
						ListItem userQuestion=new ListItem(userRs["Question"].ToString());
						userQuestion.Selected=true;
						Edit_UserQuestion.Items.Add (userQuestion);
					}

					Edit_Answer.Text=userRs["Answer"].ToString();
					Edit_Sex.SelectedValue=userRs["Sex"].ToString();
					Edit_IsLocked.SelectedValue=userRs["IsLocked"].ToString();
					// Setting Text on a DropDownList selects the item whose value equals the
					// stored GroupID.
					Edit_UserGroupName.Text=userRs["GroupID"].ToString();
					Edit_UserEP.Text=userRs["UserEP"].ToString();
					Edit_Balance.Text=userRs["Balance"].ToString();	



				}
				else
				{
					WriteErrMsg("",Language.GetAdminMsg("Common/NotData"),"");
				}
			}
		}

		/// <summary>
		/// Reads the current row first, so that a blank password or answer box keeps the stored
		/// hash, and so the email change can be detected.
		/// </summary>
		protected void Edit_OnClick(object sender,System.EventArgs e)
		{

			bool IsNewPass=false;
			string Email="";
			string password="";
			string answer="";
			string userpassword=Edit_UserPassword.Text ;
			string username="";
			string useranswer="";

			IDataReader reader=this.conn.GetReader("Select UserName,Email,PassWord,Answer from [HL_User] Where UserID="+UserID);
			if(reader.Read())
			{
				answer=StaticFun.IsNull(reader["Answer"]);
				// useranswer receives the stored password value and is passed later as the eighth
				// argument of Integrate.Send.
				useranswer= password=StaticFun.IsNull(reader["PassWord"]);
				Email=StaticFun.IsNull(reader["Email"]);
				username = StaticFun.IsNull(reader["UserName"]);

			}
			else
			{
				this.WriteErrMsg("",Language.GetAdminMsg("Common/NotData"),"javascript:{window.close();}");
			}
			reader.Close();
			reader.Dispose();


			AppSetings sets = new AppSetings();

            // The duplicate check runs only when EnableEmailOnce is "0" and the address differs
            // from the stored one, so keeping your own email never fails as a duplicate.
            if ((this.config["EnableEmailOnce"]).ToString()=="0")
            {
                if (Email != Edit_Email.Text)
                {
                    if (sets.GetConfig("UC_ONorOFF") == "ON")
                    {
                        int ret = Func.uc_user_checkemail(Edit_Email.Text);
                        if (ret == -4) this.WriteErrMsg("", Language.GetAdminMsg("PassPort/EmaileError"), "javascript:{window.close();}");
                        else if (ret == -5) this.WriteErrMsg("", Language.GetAdminMsg("PassPort/EmaileNO"), "javascript:{window.close();}");
                        else if (ret == -6) this.WriteErrMsg("", Language.GetAdminMsg("PassPort/EmaileExist"), "javascript:{window.close();}");
                    }
                    else
                    {
                        if (m_User.CheckUserExist("Email", Edit_Email.Text))
                        {
                            this.WriteErrMsg("", Language.GetAdminMsg("PassPort/EmaileExist"), "javascript:{window.close();}");
                        }
                    }

                   
                }
            }
	
			Email=Edit_Email.Text;

			// A new password or a new answer sets IsNewPass, which decides whether Integrate is
			// notified after the update.
			if (Edit_UserPassword.Text!="")
			{
				password=this.Md5(Edit_UserPassword.Text,32).ToLower();
				IsNewPass=true;
			}
	

			if(Edit_Answer.Text!="")
			{
				answer=this.Md5(Edit_Answer.Text,32).ToLower();
				IsNewPass=true;
			}


			if(Edit_UserEP.Text=="")
				Edit_UserEP.Text="0";

			DataTable user_tb=m_User.GetUserByUserID(UserID);
			if(user_tb.Rows.Count!=1)
			{
				this.WriteErrMsg("",Language.GetAdminMsg("Common/NotData"),"");
			}
			// upEP is the EP change. For example, a stored 100 with 130 entered gives 30, and with
			// 80 entered gives -50.
			int oldEP=StaticFun.ToInt32(user_tb.Rows[0]["UserEP"]);
			int upEP=StaticFun.ToInt32(Edit_UserEP.Text)-oldEP;

			int userGroup=StaticFun.ToInt32(Edit_UserGroupName.SelectedValue);

			// The balance is written through UpdateAccountDetails before UpdateUser, which also
			// receives the balance.
			m_User.UpdateAccountDetails(UserID,StaticFun.ToDecimal2(Edit_Balance.Text));

			if(sets.GetConfig("UC_ONorOFF")=="ON")
			{
				 // UC receives the raw text of the password box together with the stored username,
				 // not the hash.
				 Func.uc_user_edit(username, "", userpassword, Email, true);
			}

			if( m_User.UpdateUser(UserID,
				password,Email,
				Edit_UserQuestion.Text,
				answer,
				StaticFun.ToInt32 (Edit_Sex.SelectedValue),
				userGroup,
				StaticFun.ToInt32(Edit_UserEP.Text),
				StaticFun.ToInt32 (Edit_IsLocked.SelectedValue),
				StaticFun.ToDecimal2(Edit_Balance.Text)))
			{
				int IntoUserShopEP=0;

				// Each successful update inserts one HL_UserExpRecorde row with CType 15 and the
				// EP change. A positive change gets the increase remark, and zero or a negative
				// change gets the deduction remark.
				if( upEP>0 )
				{
					IntoUserShopEP= conn.Execute ("insert into HL_UserExpRecorde([UserID],[UserEP],[CType],[CreateTime],[Remark]) values("+UserID+"," + upEP +",15,getdate(),'后台增加')" );

				}
				else
				{
					IntoUserShopEP= conn.Execute ("insert into HL_UserExpRecorde([UserID],[UserEP],[CType],[CreateTime],[Remark]) values("+UserID+"," + upEP +",15,getdate(),'后台扣除')" );
					
				}

				WriteLog("Modify",Language.GetAdminMsg("Log/ObjectID",UserID.ToString()),"PassPort");

				// Without a new password or answer, or with integration off, the success message
				// returns to the passport list page.
				if(IsNewPass && config["HLIntegration"].ToString()=="1")
				{
					Integrate inte=new Integrate(conn);
					inte.ComeUrl="javascript:{window.returnValue=true;window.close();}";
					inte.sendEnd="<script>alert('"+Language.GetAdminMsg("PassPort/SynModify")+"');location.href='{#GoUrl#}'</script>";
					inte.Send(
						"Modify",
						LabUserName.Text,
						password,
						Email,
						Edit_UserQuestion.Text,
						answer,
						0,useranswer,"");
				}
				else
				{
					this.WriteSuccessMsg("",Language.GetAdminMsg("Common/EditSuccess"),"Admin_Passport.aspx?MenuName=&#x4F1A;&#x5458;&FileName=&#x901A;&#x884C;&#x8BC1;");
				}
			}
			else
			{
				this.WriteErrMsg("",Language.GetAdminMsg("Common/EditFail","未知"),"javascript:{window.close();}");
			}
		}
		#endregion

		#region 用户数据显示函数
		/// <summary>
		/// Runs on every request, not only the first, and fills read-only literals from the user
		/// row.
		/// </summary>
		protected void ShowBind()
		{
			if(UserID==0)
			{
				WriteErrMsg("",Language.GetAdminMsg("Common/LostParam","UserID"),"");
			}

			DataTable user_tb=m_User.GetUserByUserID(UserID);
			if(user_tb.Rows.Count==1)
			{					
				userRs=user_tb.Rows[0];
				UserName.Text=userRs["UserName"].ToString();
				UserPassword.Text=userRs["Password"].ToString();
				Email.Text=userRs["Email"].ToString();
				UserQuestion.Text=userRs["Question"].ToString();
				Answer.Text=userRs["Answer"].ToString();
				// "1" and "0" map to two labels. Any other value, including empty, shows the third
				// label.
				Sex.Text= userRs["Sex"].ToString()=="1"?"女":userRs["Sex"].ToString()=="0"?"男":"保密" ;

				// The group name comes from a separate HL_Group query. If no row matches,
				// UserGroupName keeps its current text.
				IDataReader read=this.conn.GetReader("Select GroupName from [HL_Group] Where GroupID="+userRs["GroupID"].ToString());
				if(read.Read())
				{
					UserGroupName.Text=(string)read["GroupName"];
				}
				read.Close();
				read.Dispose();
		
				UserEP.Text=userRs["UserEP"].ToString();
			
				Balance.Text=userRs["Balance"].ToString();

			}
			else
			{
				WriteErrMsg("",Language.GetAdminMsg("Common/NotData"),"");
			}

		}

		#endregion

	}
}
