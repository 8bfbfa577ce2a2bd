// Namespaces the first commit's pages import but take no type from; declaring them lets those
// using directives compile. MelneNex.Web.Components: StockNumberDetail.aspx.cs and
// Admin_Admin_Application.aspx.cs; MelneNex.Service: ProfitManage.aspx.cs and OverduePayableMoney.aspx.cs;
// MelneNex.Enumeration: choose.aspx.cs.
namespace MelneNex.Web.Components
{
}

namespace MelneNex.Service
{
}

namespace MelneNex.Enumeration
{
}
