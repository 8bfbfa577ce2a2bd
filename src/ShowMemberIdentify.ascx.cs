/*
 * Writes a row of verification badge images for a member straight into the HTTP response. Status
 * codes come either from the pipe-delimited Identify string or, when that is empty, from the
 * individual status properties, which are copied into fixed slots of a nine-element array.
 * Page_Load does nothing, so output appears only when a caller invokes ShowUserIdentify after
 * setting the properties. The markup lands at whatever point in rendering that call happens.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Shop_UserControls_ShowMemberIdentify : System.Web.UI.UserControl
{
    /// <summary>
    /// Each status field defaults to "0", so on the fallback path a slot stays "0" unless its
    /// property is given a non-empty value.
    /// </summary>
    private string _personIdentify="0";
    private string _companyIdentify="0";
    private string _mobileIdentify = "0";
    private string _bandShopIdentify = "0";
    private string _prePayIdentify = "0";
    private string _Identify2="0";
    private string _Identify3 = "0";
    private string _Identify4 = "0";
    private string _Identify5 = "0";
    /// <summary>
    /// When non-empty, this pipe-delimited list wins and all the individual status properties are
    /// ignored.
    /// </summary>
    private string _identifyArray;
    protected void Page_Load(object sender, EventArgs e)
    {
       
    }

    public string Identify
    {
        set
        {
            _identifyArray = value;
        }
        get
        {
            return _identifyArray;
        }


    }
    public string PersonIdentify
    {
        set
        {
            _personIdentify = value;
        }
        get
        {
            return _personIdentify;
        }


    }
    public string CompanyIdentify
    {
        set
        {
            _companyIdentify = value;
        }
        get
        {
            return _companyIdentify;
        }


    }


    public string MobileIdentify
    {
        set
        {
            _mobileIdentify = value;
        }
        get
        {
            return _mobileIdentify;
        }


    }

    public string BandShopIdentify
    {
        set
        {
            _bandShopIdentify = value;
        }
        get
        {
            return _bandShopIdentify;
        }


    }

    public string PrePayIdentify
    {
        set
        {
            _prePayIdentify = value;
        }
        get
        {
            return _prePayIdentify;
        }


    }

    public string Identify2
    {
        set
        {
            _Identify2 = value;
        }
        get
        {
            return _Identify2;
        }


    }
    public string Identify3
    {
        set
        {
            _Identify3 = value;
        }
        get
        {
            return _Identify3;
        }


    }
    public string Identify4
    {
        set
        {
            _Identify4 = value;
        }
        get
        {
            return _Identify4;
        }


    }
    public string Identify5
    {
        set
        {
            _Identify5 = value;
        }
        get
        {
            return _Identify5;
        }


    }
    public void ShowUserIdentify()
    {
        string engim = "";



       
        // Nine slots, all "0" by default; the badge checks below read slots 0 to 5.
        string[] arrayIdentify = {"0","0","0","0","0","0","0","0","0"};
        if (!string.IsNullOrEmpty(_identifyArray) && _identifyArray != "")
        {
            // Split replaces the default array, so the string needs at least six segments whenever
            // one of them contains a 1; for example "1|0|1|0|0|0" yields the identity badge and
            // the mobile badge.
            arrayIdentify = _identifyArray.Split('|');
        }
        else
        {
            // Slot order matches the badge order below: person 0, company 1, mobile 2, brand shop
            // 3, prepay 4, Identify2 5, Identify3 6.
            if (!string.IsNullOrEmpty(_personIdentify) && _personIdentify != "")
            {
                arrayIdentify[0] = _personIdentify;
            }
            if (!string.IsNullOrEmpty(_companyIdentify) && _companyIdentify != "")
            {
                arrayIdentify[1] = _companyIdentify;
            }
            if (!string.IsNullOrEmpty(_mobileIdentify) && _mobileIdentify != "")
            {
                arrayIdentify[2] = _mobileIdentify;
            }
            if (!string.IsNullOrEmpty(_bandShopIdentify) && _bandShopIdentify != "")
            {
                arrayIdentify[3] = _bandShopIdentify;
            }
            if (!string.IsNullOrEmpty(_prePayIdentify) && _prePayIdentify != "")
            {
                arrayIdentify[4] = _prePayIdentify;
            }
            if (!string.IsNullOrEmpty(_Identify2) && _Identify2 != "")
            {
                arrayIdentify[5] = _Identify2;
            }
            if (!string.IsNullOrEmpty(_Identify3) && _Identify3 != "")
            {
                arrayIdentify[6] = _Identify3;
            }
        }

        string join = string.Join(",", arrayIdentify);//串联数组用逗号隔开
        // Any slot containing the character 1 selects the badge branch, but each badge still needs
        // its own slot to equal exactly "1".
        if (join.Contains("1"))//判断是否有通过
        {
            //1---通过 0----未通过 9----审核中
            if (arrayIdentify[0] == "1")
            {

                // Badges are appended in slot order, each followed by a non-breaking space, and
                // their links point only at #.
                engim += "<a href=\"#\"><img src=\"../Images/Identify.gif\" title=\"通过身份认证用户\"/></a>&nbsp;";//标志身份认证用户
            }
            if (arrayIdentify[1] == "1")
            {

                engim += "<a href=\"#\"><img src=\"../Images/free_icon.gif\" title=\"通过企业认证用户\"/></a>&nbsp;";//标志企业认证用户
            }
            if (arrayIdentify[2] == "1")
            {

                engim += "<a href=\"#\"><img src=\"../Images/mobile_icon.gif\" title=\"通过手机认证用户\"/></a>&nbsp;";//标志手机认证用户
            }
            if (arrayIdentify[3] == "1")
            {

                engim += "<a href=\"#\"><img src=\"../Images/shop_identify.gif\" title=\"通过品牌商城认证用户\"/></a>&nbsp;";//标志品牌商城认证用户
            }
            if (arrayIdentify[4] == "1")
            {

                engim += "<a href=\"#\"><img src=\"../Images/prepay_icon.gif\" title=\"通过先赔后付认证用户\"/></a>&nbsp;";//标志先赔后付认证用户
            }
            if (arrayIdentify[5] == "1")
            {

                engim += "<a href=\"#\"><img src=\"../Images/zfb_person_small.gif\" title=\"通过支付宝认证用户\"/></a>&nbsp;";//标志支付宝认证用户
            }
        }
        else//默认显示未认证
        {
            // When no slot passes, only slot 0 matters. "9" shows the image titled as submitted
            // and awaiting review, and any other value shows the one titled as not yet
            // identity-verified. For example, PersonIdentify "9" with Identify empty takes the
            // first branch.
            if (arrayIdentify[0] == "9")
            {
                engim += "<img src=\"../Images/NoIdentify.gif\" title=\"你的资料已递交请等待审核\"/>&nbsp;";
            
        }else{
                        engim += "<img src=\"../Images/NoIdentify.gif\" title=\"你还没通过身份认证\"/>&nbsp;";
            
        }
        }

        // Response.Write emits the markup at the moment of the call instead of through a control,
        // so its place in the page follows the caller.
        Response.Write(engim);
    }



    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            // Typed replacement of the inherited Profile, cast from the current context;
            // ApplicationInstance below works the same way.
            return (System.Web.Profile.DefaultProfile)base.Context.Profile;
        }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)base.Context.ApplicationInstance;
        }

    }
}
