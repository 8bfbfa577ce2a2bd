/*
 * Shows the signed-in member's ad click records one page at a time, with the total record count
 * and the member's pending AdsEP balance. CountAds settles that balance: inside one connection
 * transaction it adds the amount to the member's experience and then sets AdsEP back to 0.
 * ImageButton1_Click sends a mail built from the form fields through the SMTP settings held in
 * config.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web;
using MelneNex.Data;
using MelneNex.Common;
using MelneNex.Web.Shop;
using MelneNex.Web.Shop.Member;

public partial class Member_Shop_AdsClickRecorde : Member
{
    
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            this.BindList();
        }
    }
    /// <summary>
    /// Created on first access and then reused, so the P_allNum that BindList reads comes from the
    /// same instance whose GetDataTable call filled it.
    /// </summary>
    private Pagination _pagehander;
    protected Pagination m_pagehander
    {
        get
        {
            if (_pagehander == null)
            {
                _pagehander = new Pagination();
                _pagehander.P_Object = "记录";
                return _pagehander;
            }
            else
            {
                return _pagehander;
            }
        }
    }
    protected void BindList()
    {
    
       // A result of 0 is treated as page 1.
       int i = Fetch.GetID("page");
       if (i == 0) { i = 1; }
       int pagesize = GridView1.PageSize;
       // Only rows whose UserID equals the current member are read, keyed on ID, with the grid's
       // PageSize as the page length.
       GridView1.DataSource = m_pagehander.GetDataTable("HL_AdsClickRecorde", i, pagesize, "ID", "Where UserID=" + base.user.UserID, "",conn, null);
       this.AllRecorde.Text = m_pagehander.P_allNum.ToString();
       GridView1.DataBind();
       this.allAdsEP.Text = base.user.UserRes["AdsEP"].ToString();
      
    }

    protected void CountAds( object sender, EventArgs e)
    {
        long num = 0;
        //如果为0时
        conn.BeginTransaction();
        try
        {
            // A DBNull balance stays 0 and leads to the no-data message. For example, AdsEP 120
            // adds 120 experience and then zeroes the column.
            if (base.user.UserRes["AdsEP"] != System.DBNull.Value) num = Convert.ToInt64(base.user.UserRes["AdsEP"]);
            if (num > 0)
            {
                UserExpAction ua = new UserExpAction(conn);
                if (!ua.AddUserExpTransaction(base.user.UserID, num, 1, "广告推广获得", "+"))
                {
                    // The rollback has to come before the message, because the message ends the
                    // request and the lines after it do not run.
                    conn.Rollback();
                    WriteErrMsg("", Language.Get("Common/Fail",""), "");
                }
                
                conn.ExecuteTransaction("Update [HL_User] Set AdsEP=0 Where UserID="+base.user.UserID);
            }
            else
            {
                this.WriteSuccessMsg("系统提示！", "没有要结算的数据。", "");
            }
        }
        catch (Exception ex) when (!(ex is System.Threading.ThreadAbortException)) // the messages end the request by aborting it
        {
            conn.Rollback();
            WriteErrMsg("", Language.Get("Common/Fail",ex.Message.ToString()), "");
        }
        conn.Commit();
        WriteSuccessMsg("",Language.Get("Common/Success"), "Shop_AdsClickRecorde.aspx");
    }
    protected void ImageButton1_Click(object sender, ImageClickEventArgs e)
    {
        Email mailSender = new Email();
        string SendMailServer = config["MailSmtpServer"].ToString();
        string SendMailCode = config["MailServerUserName"].ToString();
        string SendMailPwd = config["MailServerPassWord"].ToString();
        string MailServerFrom = config["MailServerFrom"].ToString();
        if(mailSender.SendEmail(SendMailServer, SendMailCode, SendMailPwd, MailServerFrom, txtContent.Text, txtEmail.Text, txtSubject.Text))
        {
            WriteSuccessMsg("","服务器已经发送出去","");
        }
        else
        {
            WriteErrMsg("","服务器出现异常","");
        }
    }
}
