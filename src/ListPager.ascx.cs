/*
 * A pager user control that keeps the page index, page size and total record count in three hidden
 * fields so they survive postbacks, and binds a repeater to a window of page numbers around the
 * current page. On postback Page_Load reads those fields back through SetData, which works out the
 * page count and rebinds the repeater. rpView_ItemCreated then disables the button for the current
 * page and marks its list item. Clicking a previous, next or number button sets _pageIndex and
 * raises PagingItemClick, so the host can read PageIndex and call SetData again with fresh data.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class ListPager : System.Web.UI.UserControl
{
    public delegate void PagingItemHandler(object sender, EventArgs e);

    /// <summary>
    /// One repeater row: PageValue is the zero-based index a button targets and PageText the
    /// one-based number shown, e.g. 0 and 1.
    /// </summary>
    internal sealed class PagingItem
    {
        private int _pageValue;
        private int _pageText;

        public int PageValue { get { return _pageValue; } set { _pageValue = value; } }
        public int PageText { get { return _pageText; } set { _pageText = value; } }
    }

    #region Var

    protected int _pageIndex;//请求显示的页索引
    /// <summary>
    /// Width of the page-number window; SetData uses 10 when this is zero or negative.
    /// </summary>
    protected int _rowsSize;//跳页列表长度
    protected int _totalCount;//总记录数
    protected int _pageSize;//默认页显示记录条数
    protected int _pageCount;//共多少页
    protected bool _isLink = false;//是否连接跳页
    protected string _hyperLink = string.Empty;

    /// <summary>
    /// Backing delegate for PagingItemClick; null until a handler is added.
    /// </summary>
    private PagingItemHandler _pagingItenClick = null;

    #endregion

    #region Init

    public ListPager()
    {
        _pageIndex = 0;
        _rowsSize = 6;
        _totalCount = 0;
        _pageSize = 10;
        _pageCount = 0;
        _pagingItenClick = null;
        _selectClass = "active";
    }

    #endregion

    #region 事件处理

    /// <summary>
    /// The hidden fields are read back only on postback, so on first load the host page must call
    /// SetData itself; a non-numeric field value makes Convert.ToInt32 throw.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (this.IsPostBack)
        {
            //修改当前页索引 当前总记录条数 当前页数据条数
            SetData(Convert.ToInt32(this.hfPageIndex.Value), Convert.ToInt32(this.hfPageSize.Value), Convert.ToInt32(hfTotalCount.Value));
        }
    }

    /// <summary>
    /// Buttons are told apart by control ID: lbPrev and lbNext step from the index stored in the
    /// hidden field, and every other button carries its target index in CommandArgument. The
    /// handler gets null EventArgs, so it must read PageIndex instead.
    /// </summary>
    protected void OnPage_Select(object sender, EventArgs e)
    {
        LinkButton ctl = (LinkButton)sender;
        //如果用户点击的是上一页按钮
        if (ctl.ID.Equals("lbPrev"))
        {
            // Stepping back from index 0 gives -1, which is raised to 0 and written back so the
            // hidden field also reads 0.
            _pageIndex = Convert.ToInt32(this.hfPageIndex.Value) - 1;
            //如果获取的当前页索引小于等于0 表示用户已经到达首页 此时设置页索引为0 当前页索引为0
            if (_pageIndex <= 0)
            {
                _pageIndex = 0;
                this.hfPageIndex.Value = "0";
            }
        }
        //如果用户点击的是下一页按钮
        else if (ctl.ID.Equals("lbNext"))
        {
            _pageIndex = Convert.ToInt32(this.hfPageIndex.Value) + 1;
        }
        //如果用户点击的是其他按钮 设置当前页索引
        else
            _pageIndex = Convert.ToInt32(ctl.CommandArgument);

        //如果事件处理函数不为空 执行事件
        if (_pagingItenClick != null)
            _pagingItenClick(sender, null);
    }

    #endregion

    #region 方法

    /// <summary>
    /// 设置翻页数据
    /// </summary>
    /// <param name="_pageIndex">页索引</param>
    /// <param name="_pageSize">数据条数</param>
    /// <param name="_totalCount">总记录</param>
    public void SetData(int _pageIndex, int _pageSize, int _totalCount)
    {
        // The parameters shadow the fields, hence the explicit this.; below, the unqualified names
        // refer to the parameters.
        this._pageIndex = _pageIndex;
        this._pageSize = _pageSize;
        this._totalCount = _totalCount;

        //如果当前页索引小于0 则设置当前页索引为0
        if (_pageIndex < 0)
            _pageIndex = 0;
        //隐藏域设置当前显示页索引、隐藏域设置当前总记录条数、隐藏域设置当前每页显示记录条数
        hfPageIndex.Value = _pageIndex.ToString();

        // Storing the total and the size lets the next postback rebuild the same pager without the
        // host passing them again.
        hfTotalCount.Value = _totalCount.ToString();
        // The page count below is a ceiling division: 25 records at 10 per page gives 2 + 1 = 3
        // pages.
        hfPageSize.Value = _pageSize.ToString();
        //如果总记录条数大于0 总页数等于(总记录条数/每页记录条数)加上((总记录条数/每页记录条数)是否有零头)
        if (_totalCount > 0)
            _pageCount = _totalCount / _pageSize + (_totalCount % _pageSize == 0 ? 0 : 1);
        else _pageCount = 0;

        //如果总页数小于1 此时数据源绑定为空 重绑
        if (_pageCount < 1)
        {
            // With no records the repeater is bound to null, so no page buttons render.
            rpView.DataSource = null;
            rpView.DataBind();
        }
        //如果总页数大于0
        else
        {
            //最小页面索引：0
            int indexMin = 0;
            //最大页面索引：
            int indexMax = _rowsSize > 0 ? _rowsSize : 10;
            // The window moves in whole steps of its own width until it holds the current page:
            // with width 6 and index 13 it goes from [0,6) to [6,12) to [12,18).
            int step = indexMax;
            while (_pageIndex < indexMin || _pageIndex >= indexMax)
            {
                indexMin = indexMin + step;
                indexMax = indexMax + step;
            }
            // The last window is cut at the page count: with 3 pages, [0,6) becomes [0,3).
            if (indexMax > _pageCount)
                indexMax = _pageCount;
            //指定需要跳转到的具体的页面
            PagingItem[] item = new PagingItem[indexMax - indexMin];
            for (int i = 0, l = item.Length; i < l; i++)
            {
                item[i] = new PagingItem();
                item[i].PageValue = indexMin + i;
                item[i].PageText = indexMin + i + 1;
            }
            //数据源绑定
            rpView.DataSource = item;
            rpView.DataBind();
        }
    }

    /// <summary>
    /// 设置翻页数据
    /// </summary>
    /// <param name="_pageIndex">页索引</param>
    /// <param name="_totalCount">总记录</param>
    public void SetData(int _pageIndex, int _totalCount)
    {
        // Takes the page size from the hidden field written by an earlier three-argument call, so
        // it fits only after that call has run.
        this.SetData(_pageIndex, Convert.ToInt32(this.hfPageSize.Value), _totalCount);
    }

    #endregion

    #region 成员处置

    /// <summary>
    /// Runs for each repeater item. DataItem is set only while DataBind creates rows, so items
    /// rebuilt from view state return early. ShowLink picks the hyperlink or the link button in the
    /// template. The control for the current page is disabled, and its li element gets the
    /// SelectClass CSS class.
    /// </summary>
    protected void rpView_ItemCreated(object sender, RepeaterItemEventArgs e)
    {
        if (e.Item == null)
            return;
        PagingItem ipage = (PagingItem)e.Item.DataItem;
        if (ipage == null)
            return;
        Control ctl = null;
        if (_isLink == true)
        {
            ctl = (Control)e.Item.FindControl("hlLink");
            ((HyperLink)ctl).Enabled = !(_pageIndex == ipage.PageValue);
        }
        else
        {
            ctl = (Control)e.Item.FindControl("lbLink");
            ((LinkButton)ctl).Enabled = !(_pageIndex == ipage.PageValue);
        }
        if (_pageIndex == ipage.PageValue)
            ((HtmlGenericControl)e.Item.FindControl("liLink")).Attributes["class"] = _selectClass;

        ctl.Visible = true;
        ctl = null;
    }
    #endregion

    #region 属性处理

    /// <summary>
    /// 设置是否显示连接形式的页码
    /// </summary>
    public bool ShowLink
    {
        set
        { _isLink = value; }
    }

    /// <summary>
    /// 翻页外围的滚动长度
    /// </summary>
    public int RowSize
    {
        set
        {
            _rowsSize = value;
        }
    }

    /// <summary>
    /// 设置请求显示的页索引
    /// </summary>
    public int PageIndex
    {
        get
        {
            return _pageIndex;
        }
        set
        {
            _pageIndex = value;
        }
    }

    public string HyperLink
    {
        set
        {
            _hyperLink = value;
        }
    }

    /// <summary>
    /// 获取当前总页数
    /// </summary>
    public int PageCount
    {
        get
        {
            return _pageCount;
        }
    }

    #endregion

    #region 事件处理

    /// <summary>
    /// 真实事件
    /// </summary>
    public event PagingItemHandler PagingItemClick
    {
        // Custom accessors combine handlers into the single _pagingItenClick delegate that
        // OnPage_Select invokes.
        add
        {
            _pagingItenClick += value;
        }
        remove
        {
            _pagingItenClick -= value;
        }
    }

    #endregion

    protected string _selectClass;
    /// <summary>
    /// CSS class given to the current page's li element; the constructor sets it to active.
    /// </summary>
    public string SelectClass
    {
        set { _selectClass = value; }
    }
}
