/*
 * Shows one of several blocks chosen by Text, and turns a count of seconds in Value into whole
 * days, months or hours for the markup. Page_Load matches Text against fixed names: the price
 * blocks also require a given ProductType and copy Value into their output label, while the
 * contact blocks appear only when Value is non-empty. GetDay, GetMonth and GetHour share the same
 * rules: an empty or non-numeric Value gives 0, flag 1 rounds up, any other flag truncates, and
 * negative results are clamped to 0.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;

public partial class UserControls_ProductTextFormat : System.Web.UI.UserControl
{
    protected string _Text = string.Empty;
    protected string _ProductType = string.Empty;
    protected string _Value = string.Empty;
    #region 图标路径
    #endregion

    #region 属性
    public string Text
    {
        set
        {
            _Text = value;
        }
        get
        {
            return _Text;
        }
    }

    public string ProductType
    {
        set
        {
            _ProductType = value;
        }
        get
        {
            return _ProductType;
        }
    }

    public string Value
    {
        set
        {
            _Value = value;
        }
        get
        {
            return _Value;
        }
    }
    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        // A Text value that matches no case leaves every block as the markup set it.
        switch (_Text)
        {         
             case "LeftTime":
                LeftTime.Visible = true;
                break;

            // The price is shown only for its matching product type; otherwise the block is left
            // as it was.
            case "TeamMinPrice":
                if (_ProductType == "3")
                {
                    this.outText1.Text = this._Value.ToString();
                    TeamMinPrice.Visible = true;
                }
                break;

            case "AuctionStartPrice":
                if (_ProductType == "2")
                {
                    this.outText2.Text = this._Value.ToString();
                    AuctionStartPrice.Visible = true;
                }
                break;

            case "OICQ":
                // Contact blocks appear only when a contact value was supplied.
                if (_Value != string.Empty && _Value != null && _Value != "")
                {
                    OICQ.Visible = true;
                }
                break;

            case "Skype":
                if (_Value != string.Empty && _Value != null && _Value != "")
                {
                    Skype.Visible = true;
                }
                break;

            case "Msn":
                if (_Value != string.Empty && _Value != null && _Value != "")
                {
                    Msn.Visible = true;
                }
                break;

            case "Yahoo":
                if (_Value != string.Empty && _Value != null && _Value != "")
                {
                    Yahoo.Visible = true;
                }
                break;

            case "Taobaowangwang":
                if ((_Value != string.Empty) && (_Value != null))
                {
                    Taobaowangwang.Visible = true;
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// For Value "90000", flag 1 gives ceil(90000 / 86400) = ceil(1.04) = 2 days, and any other
    /// flag gives the truncated result, 1.
    /// </summary>
    protected int GetDay(int flag)
    {
        if (this._Value != string.Empty && MelneNex.Common.Text.IsNumber(this._Value))
        {
            int result = 0;
            if (flag == 1)
                result = (int)Math.Ceiling(Convert.ToDouble(_Value) / 3600 / 24);
            else
                result = Convert.ToInt32(this._Value) / 3600 / 24;
            // A negative Value would give a negative count, so the result is clamped to 0.
            if (result < 0)
                result = 0;
            return result;

        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// A month is taken as 30 days (2,592,000 seconds); Value "2600000" gives 2 with flag 1 and 1
    /// otherwise.
    /// </summary>
    protected int GetMonth(int flag)
    {
        if (this._Value != string.Empty && MelneNex.Common.Text.IsNumber(this._Value))
        {
            int result;
            if (flag == 1)
                result = (int)Math.Ceiling(Convert.ToDouble(_Value) / 3600 / 24 / 30);
            else
                result = Convert.ToInt32(this._Value) / 3600 / 24 / 30;
            if (result < 0)
                result = 0;
            return result;

        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// For Value "5000", flag 1 gives ceil(1.39) = 2 hours, and any other flag gives 5000 / 3600 =
    /// 1.
    /// </summary>
    protected int GetHour(int flag)
    {
        if (this._Value != string.Empty && MelneNex.Common.Text.IsNumber(this._Value))
        {
            int result = (int)Math.Ceiling(Convert.ToDouble(_Value) / 3600);
            if (flag == 1)
                result = (int)Math.Ceiling(Convert.ToDouble(_Value) / 3600);
            else
                result = Convert.ToInt32(this._Value) / 3600;
            if (result < 0)
                result = 0;
            return result;
        }
        else
        {
            return 0;
        }
    }
}
