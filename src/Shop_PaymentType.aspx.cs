/*
 * Lets a signed-in member list, add, edit, delete and set a default among their own shop payment
 * types. Page_Load records the user ID, handles a query-string delete, and otherwise binds the
 * grid and the pay-mode dropdown on first load. With action=edit and a Typeid, it fills the form
 * from the stored row and shows the edit button in place of the add button. The dropdown value
 * picks the panel and the fields read: "0" for online, "2" for offline. Add and edit both recheck
 * the member's password; adding also creates or updates the member's OnlinePaySeting record.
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

public partial class Shop_Member_Shop_PaymentType : MelneNex.Web.Shop.Member.Member
{
    /// <summary>
    /// Set at the start of Page_Load; BindPage and DeletePayType read it, so they depend on
    /// Page_Load having run first in the request.
    /// </summary>
    protected int UserID = 0;
    /// <summary>
    /// Written only at the end of BindPage, from the dropdown's selected value.
    /// </summary>
    protected string m_selectPayType = "0";

    private Shop_PayType _shop_payType = null;
    /// <summary>
    /// Lazily builds one Shop_PayType on conn and reuses it for the rest of the request, although
    /// several handlers below construct their own instance instead.
    /// </summary>
    protected Shop_PayType shop_payType
    {
        get
        {
            if (_shop_payType == null)
            {
                _shop_payType = new Shop_PayType(conn);
                return _shop_payType;
            }
            else
            {
                return _shop_payType;
            }
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        UserID = user.UserID;

        // A query-string delete (Action=delete with a positive pid) replaces binding, so on that
        // request BindPage is not called.
        if (Fetch.Get("Action") == "delete" && Fetch.GetID("pid")>0)
        {
            //删除支付方式
            DeletePayType();
        }
        else
        {
            if (!IsPostBack)
            {
                BindPage();
            }
        }


        // Runs on any first load, including after the delete branch, to wire up the dropdown and
        // set panel visibility.
        if (!IsPostBack)
        {
            // ChangePayMode swaps the panels in the browser; DropPayAttribute_SelectedIndexChanged
            // repeats the same mapping on the server.
            DropPayAttribute.Attributes.Add("onchange", "return ChangePayMode();");

            // Any value other than "0" or "2" leaves both panels with their markup styles.
            if (DropPayAttribute.SelectedValue == "0")
            {
                online_payTypeSelect.Style["display"] = "block";
                outLinePayTypeDiv.Style["display"] = "none";
            }
            else if (DropPayAttribute.SelectedValue == "2")
            {
                online_payTypeSelect.Style["display"] = "none";
                outLinePayTypeDiv.Style["display"] = "block";
            }

            if (Fetch.Get("action") == "edit")
            {
                if (Fetch.GetID("Typeid") > 0)
                {
                    int typeID = Fetch.GetID("Typeid");

                    // Edit mode shows btnEdit and hides the add button, so a postback goes to
                    // btnEdit_Click rather than OnLinePaySubmit_Click.
                    btnEdit.Visible = true;
                    OnLinePaySubmit.Visible = false;

                    // The hidden field carries the type ID across the postback; btnEdit_Click
                    // parses it to find the record to update.
                    payTypeID.Value = typeID.ToString();

                    // If no rows come back, the loop does nothing and the form stays blank while
                    // the edit button is still shown.
                    DataTable dt = shop_payType.GetPayTypeByUserIDTypeID(user.UserID, typeID);
                    foreach (DataRow dr in dt.Rows)
                    {
                        // int.Parse throws if PayType is not integer text; 2 means offline, and
                        // every other value takes the online branch.
                        int payType = int.Parse(dr["PayType"].ToString());

                        if (payType == 2)
                        {
                            DropPayAttribute.SelectedValue = "2";
                            online_payTypeSelect.Style["display"] = "none";
                            outLinePayTypeDiv.Style["display"] = "block";

                            if (dr["OutlinePay"] != DBNull.Value)
                            {
                                string outLinePay = dr["OutlinePay"].ToString();
                                // Marks each item whose value equals the stored one; with no match
                                // the list keeps its default selection.
                                for (int i = 0; i < outLinePayType.Items.Count; i++)
                                {
                                    if (outLinePayType.Items[i].Value == outLinePay)
                                    {
                                        outLinePayType.Items[i].Selected = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            DropPayAttribute.SelectedValue = "0";
                            online_payTypeSelect.Style["display"] = "block";
                            outLinePayTypeDiv.Style["display"] = "none";

                            if (dr["OnlinePay"] != DBNull.Value)
                            {
                                string onpay = dr["OnlinePay"].ToString();
                                for (int i = 0; i < ShopOnlinePaytype.Items.Count; i++)
                                {
                                    if (ShopOnlinePaytype.Items[i].Value == onpay)
                                    {
                                        ShopOnlinePaytype.Items[i].Selected = true;
                                    }
                                }
                            }
                            // Only the online branch fills the account fields; Md5Code is never
                            // filled, and btnEdit_Click keeps the stored key when that box is left
                            // empty.
                            OnlinePayEmail.Text = dr["payAccount"].ToString();
                            Account.Text = dr["BussinessCount"].ToString();
                            OnlinePayFlag.Text = dr["payTypeFlag"].ToString();
                        }

                        TxtPayName.Text = dr["TypeName"].ToString();
                        TxtDisCount.Text = dr["Discount"].ToString();
                        // bool.Parse accepts only "True" or "False" text, ignoring case, and
                        // throws on anything else, such as "1".
                        if (bool.Parse(dr["IsDisabled"].ToString()))
                        {
                            ChDisable.Checked = true;
                        }
                        else
                        {
                            ChDisable.Checked = false;
                        }
                        TxtIntro.Text = dr["Intro"].ToString();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 页面加载时绑定页面信息
    /// </summary>
    protected void BindPage()
    {
        Shop_PayType stp = new Shop_PayType(conn);
        
        DataTable dt = stp.GetPayTypeByUserID(UserID);
        // With no rows the grid is not bound at all.
        if (dt.Rows.Count > 0)
        {
            GridView1.DataSource = dt;
            GridView1.DataBind();
        }

        // Item 0 (online) is enabled when OnlinePay is "1"; otherwise it is only deselected, not
        // disabled.
        if (shopconfig["OnlinePay"].ToString() == "1") DropPayAttribute.Items[0].Enabled = true;
        else DropPayAttribute.Items[0].Selected=false;

        // When VoidPay is "1", item 1 is disabled. If item 0 is not selected, item 1 is
        // deselected; otherwise item 0 is deselected.
        if (shopconfig["VoidPay"].ToString() == "1")
        {
            DropPayAttribute.Items[1].Enabled = false;
            if (!DropPayAttribute.Items[0].Selected)
                DropPayAttribute.Items[1].Selected = false;
            else
                DropPayAttribute.Items[0].Selected = false;
        }

        // Item 2 (offline, value "2") is enabled only when LeavePay is "1".
        if (shopconfig["LeavePay"].ToString() == "1") DropPayAttribute.Items[2].Enabled = true;

        m_selectPayType = DropPayAttribute.SelectedValue;
    }

    #region 支付方式管理

    //删除支付方式
    protected void GridView1_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        int TypeID = 0;
      
        // The first cell must hold the type ID as plain text; int.Parse throws if it holds
        // anything else.
        TypeID = int.Parse(GridView1.Rows[e.RowIndex].Cells[0].Text);

        // Only success is reported; a failed delete gives no message.
        if (shop_payType.DeleteType(TypeID, user.UserID))
        {
            WriteSuccessMsg("", Language.GetMemberMsg("Common/DeleteSuccess"), "Shop_PaymentType.aspx");
        }
    }

    //设为默认
    protected void SetDefault_OnCommand(object sender, CommandEventArgs e)
    {
        Shop_PayType st = new Shop_PayType(conn);
        st.SetPayTypeAsDefault(user.UserID, int.Parse(e.CommandArgument.ToString()));
        // Rebinding makes the grid show the new default at once.
        BindPage();
    }

    #endregion

    protected void DeletePayType()
    {
        // Page_Load only calls this when pid is positive, so the parameter-error branch is reached
        // only when the method is called another way.
        int pid = Fetch.GetID("pid");
        
        if (pid > 0)
        {
            Shop_PayType stp = new Shop_PayType(conn);
            if (stp.DeleteType(pid, UserID))
            {
                WriteSuccessMsg("", Language.GetMemberMsg("Common/DeleteSuccess"), "Shop_PaymentType.aspx");
            }
            else
            {
                WriteErrMsg("", Language.Get("Common/Fail"), "");
            }
        }
        else
        {
            WriteErrMsg("", Language.GetMemberMsg("Common/ParamErr", ""), "");
        }
    }

    
    /// <summary>
    /// Server-side counterpart of the ChangePayMode script, using the same "0"/"2" panel mapping.
    /// </summary>
    protected void DropPayAttribute_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (DropPayAttribute.SelectedValue == "0")
        {
            online_payTypeSelect.Style["display"] = "block";
            outLinePayTypeDiv.Style["display"] = "none";
        }
        else if (DropPayAttribute.SelectedValue == "2")
        {
            online_payTypeSelect.Style["display"] = "none";
            outLinePayTypeDiv.Style["display"] = "block";
        }
    }

    protected void GridView1_DataBound(object sender, EventArgs e)
    {
        foreach (GridViewRow gr in GridView1.Rows)
        {
            if (gr.RowType == DataControlRowType.DataRow)
            {
                // The row's current background is saved in a page-global script variable c, and
                // onmouseout restores it.
                gr.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
                gr.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
            }
        }
    }

   
    protected void OnLinePaySubmit_Click(object sender, EventArgs e)
    {
        // The retyped password is hashed with Md5 and compared with the stored one through
        // CheckMd5Text.
        if (!Text.CheckMd5Text(this.Md5(UserSavePass.Text), user.Password))
        {
            WriteErrMsg("", Language.GetMemberMsg("PayType/PasswordErr"), "");
        }

        //判断该用户是否有权限
        int maxPaytypeNum = Text.ToInt32(user.GetGroupPower("maxpaytype"));
        // A group limit of zero or less means no limit. With a limit of 3 and 3 existing types, 3
        // <= 3 triggers the error.
        if (maxPaytypeNum > 0)
        {
            Shop_PayType tempShop_Paytype = new Shop_PayType(conn);
            if (maxPaytypeNum <= tempShop_Paytype.CountUserPayTypeNum(user.UserID))
            {
                WriteErrMsg("", Language.GetMemberMsg("PayType/PayTypeNumErr", maxPaytypeNum.ToString()), "");
            }
        }

        #region 获取值

        Shop_PayType stp = new Shop_PayType(conn);

        decimal discount = 0;
        // Single and double quotes are stripped from the type name.
        string typename = TxtPayName.Text.Replace("'", "").Replace("\"", "");
        int userid = 0;
        string sendEmail = "";
        string md5Code = "";
        string account = "";
        string OnlinePayFlag01 = "";
        string payTypeFlag = "";
        bool mailNotify = false;
        bool isdisable = false;
        string intro = "";
        int payType = 0;
        string outLinePayType = "";

        // Online fields are read only for "0" and the offline choice only for "2"; for any other
        // value both stay empty strings.
        if (DropPayAttribute.SelectedValue == "0")
        {
            OnlinePayFlag01 = ShopOnlinePaytype.SelectedValue;
            sendEmail = OnlinePayEmail.Text;
            account = Account.Text;
            payTypeFlag = OnlinePayFlag.Text;

            md5Code = Md5Code.Text;
        }
        else if (DropPayAttribute.SelectedValue == "2")
        {
            outLinePayType = this.outLinePayType.SelectedValue;
        }

        // decimal.Parse throws on an empty or non-numeric discount and uses the server's current
        // culture.
        discount = decimal.Parse(TxtDisCount.Text);
        userid = user.UserID;
        isdisable = ChDisable.Checked;
        intro = TxtIntro.Text;

        // Inverts the checkbox for OnlinePaySeting: 1 when enabled, 0 when disabled. AddPayType
        // takes the bool isdisable instead.
        int isDisAble = 1;
        if (isdisable) isDisAble = 0;

       
        payType = int.Parse(DropPayAttribute.SelectedValue);
        //在这里选择合作商户
        string OPType = "alipay";
        // Only case 0 is handled, and it gives the same value as the initial assignment, so OPType
        // is "alipay" for every mode.
        switch (int.Parse(DropPayAttribute.SelectedValue))
        {
            case 0:
                OPType = "alipay";
                break;
        }

        //获取用户支付宝信息
        OnlinePaySeting ops = new OnlinePaySeting(conn);
        // The member's existing online pay settings are fetched before the pay type is added, to
        // decide below whether to insert or update.
        DataTable dt = ops.GetPaySetingByUserID(userid);

        #endregion
        #region 增加支付方式
        // mailNotify is never set in this method, so it is always passed as false.
        if (stp.AddPayType(OnlinePayFlag01, discount, typename, userid, sendEmail, md5Code, account, payTypeFlag, mailNotify, isdisable, intro, payType, outLinePayType))
        {
            // With no existing settings, a settings row is added and updateUserID is then called;
            // both must succeed for the success message.
            if (dt.Rows.Count <= 0 || dt == null || dt.Rows == null)
            {
                if (ops.AddByUserID(typename, account, Md5Code.Text, sendEmail, isDisAble, OPType, userid))
                {
                    if (ops.updateUserID(userid))
                    {
                        WriteSuccessMsg("", Language.GetMemberMsg("Common/AddSuccess"), "Shop_PaymentType.aspx");
                    }
                    else
                    {
                        WriteErrMsg("", Language.GetMemberMsg("Common/AddFail", "更新userID的时候。"), "");
                    }
                }
                else
                {
                    WriteErrMsg("", Language.GetMemberMsg("Common/AddFail", "添加签约用户信息的时候。"), "");
                }
            }
            else
            {
                //更新此用户名下的合作商户信息
                if (ops.updateByUserID(userid, typename, account, Md5Code.Text, sendEmail))
                {
                    // Success is shown only when both the pay type insert and the settings update
                    // succeeded.
                    WriteSuccessMsg("", Language.GetMemberMsg("Common/AddSuccess"), "Shop_PaymentType.aspx");
                }
                else
                {
                    WriteErrMsg("", Language.GetMemberMsg("Common/AddFail", "更新签约信息的时候。"), "");
                }
            }
        }
        else
        {
            WriteErrMsg("", Language.GetMemberMsg("Common/AddFail", ""), "");
        }
        #endregion
    }

  
    protected void btnEdit_Click(object sender, EventArgs e)
    {
        if (!Text.CheckMd5Text(this.Md5(UserSavePass.Text), user.Password))
        {
            WriteErrMsg("", Language.GetMemberMsg("PayType/PasswordErr"), "");
        }

        
        decimal discount = 0;
        string typename = TxtPayName.Text.Replace("'", "").Replace("\"", "");
        int userid = 0;
        string sendEmail = "";
        string md5Code = "";
        string account = "";
        string OnlinePayFlag01 = "";
        string payTypeFlag = "";
        bool isdisable = false;
        string intro = "";
        // Parsed before the branch, so a non-numeric dropdown value throws here.
        int payType = int.Parse(DropPayAttribute.SelectedValue);
        string outLinePayType = "";

        DataTable dtPaytypeMd5 ;
        if (DropPayAttribute.SelectedValue == "0")
        {
            OnlinePayFlag01 = ShopOnlinePaytype.SelectedValue;
            sendEmail = OnlinePayEmail.Text;
            account = Account.Text;
            payTypeFlag = OnlinePayFlag.Text;
            // The stored record is loaded by the hidden-field ID; Rows[0] throws if that ID
            // matches no row.
            dtPaytypeMd5 = shop_payType.GetTypeByID(int.Parse(payTypeID.Value));
            if (Md5Code.Text == "")
            {
                // An empty key box keeps the stored BussinesMD5Key, so the member does not have to
                // re-enter the key on every edit.
                md5Code = dtPaytypeMd5.Rows[0]["BussinesMD5Key"].ToString();
            }
            else
            {
                md5Code = Md5Code.Text;
            }
        }
        else if (DropPayAttribute.SelectedValue == "2")
        {
            outLinePayType = this.outLinePayType.SelectedValue;
        }

        userid = user.UserID;
        
       
        discount = decimal.Parse(TxtDisCount.Text);
        
        isdisable = ChDisable.Checked;
        intro = TxtIntro.Text;
        
        Shop_PayType stp = new Shop_PayType(conn);
        // The record to update is identified by the hidden payTypeID value set when the page was
        // opened in edit mode.
        if (stp.UpdatePayType(OnlinePayFlag01, discount, typename, userid, sendEmail, md5Code, account, payTypeFlag, isdisable, intro, payType, int.Parse(payTypeID.Value), outLinePayType))
        {
            // A non-empty gourl query value becomes the redirect target after a successful edit;
            // otherwise the page returns to the list.
            if(Fetch.Get("gourl") != string.Empty)
                WriteSuccessMsg("", Language.GetMemberMsg("Common/EditSuccess"), Fetch.Get("gourl"));
            else
                WriteSuccessMsg("", Language.GetMemberMsg("Common/EditSuccess"), "Shop_PaymentType.aspx");
        }
        else
        {
            WriteErrMsg("", Language.GetMemberMsg("Common/EditFail", ""), "");
        }

    }
}
