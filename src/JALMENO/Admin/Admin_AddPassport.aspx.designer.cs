namespace JALMENO.Admin
{
	using System.Web.UI.WebControls;

	public partial class SeltaRa_Admin_AddPassport
	{
		protected TextBox Add_UserName;
		protected RequiredFieldValidator RequiredFieldValidator4;
		protected DropDownList Add_UserGroupName;
		protected TextBox Add_UserPassword;
		protected RequiredFieldValidator RequiredFieldValidator5;
		protected RadioButtonList Add_Sex;
		protected TextBox Add_Email;
		protected RegularExpressionValidator RegularExpressionValidatorAdd_;
		protected RequiredFieldValidator RequiredFieldValidatorAdd_;
		protected RadioButtonList Add_IsLocked;
		protected DropDownList Add_UserQuestion;
		protected TextBox Add_Answer;
		protected TextBox Add_UserEP;
		protected RangeValidator RangeValidator2s;
		protected RequiredFieldValidator RequiredFieldValidator2s;
		protected TextBox Add_Balance;
		protected Button Add_UserDetailButton;
		protected Panel AddPanel;
		protected Label LabUserName;
		protected DropDownList Edit_UserGroupName;
		protected TextBox Edit_UserPassword;
		protected RadioButtonList Edit_Sex;
		protected TextBox Edit_Email;
		protected RegularExpressionValidator RegularExpressionValidator1;
		protected RequiredFieldValidator RequiredFieldValidator1;
		protected DropDownList Edit_UserQuestion;
		protected TextBox Edit_Answer;
		protected RadioButtonList Edit_IsLocked;
		protected TextBox Edit_UserEP;
		protected RangeValidator RangeValidator2;
		protected RequiredFieldValidator RequiredFieldValidator2;
		protected TextBox Edit_Balance;
		protected Button UserDetailButton;
		protected Panel EditPanel;
		protected Literal UserName;
		protected Label UserGroupName;
		protected Literal UserPassword;
		protected Literal Sex;
		protected Literal Email;
		protected Literal RegTime;
		protected Literal UserQuestion;
		protected Literal JoinTimes;
		protected Literal Answer;
		protected Literal LastLoginTimes;
		protected Literal UserEP;
		protected Literal LastLoginIP;
		protected Literal Balance;
		protected Literal LoginTimes;
		protected Panel ShowPanel;
	}
}
