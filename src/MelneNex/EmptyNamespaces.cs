// Namespaces the first commit's pages import but take no type from; declaring them lets those
// using directives compile. MelneNex.Web.Components: StockNumberDetail.aspx.cs and
// Admin_Admin_Application.aspx.cs; MelneNex.Service: ProfitManage.aspx.cs and OverduePayableMoney.aspx.cs;
// MelneNex.Enumeration: choose.aspx.cs; MelneNex.Data.SQLServerDAL: OrderSale.aspx.cs;
// MelneNex.Common.xBaseClass: Message.2.aspx.cs.
namespace MelneNex.Web.Components
{
}

namespace MelneNex.Service
{
}

// CA.Data.Model, CA.Data.Bll: Auction_shop_request_product.aspx.cs; MelneNex.Data.Access,
// MelneNex.Data.Product, MelneNex.Common.Content: Web_ClassChoose.aspx.cs.
namespace CA.Data.Model
{
}

namespace CA.Data.Bll
{
}

namespace MelneNex.Data.Access
{
}

namespace MelneNex.Data.Product
{
}

namespace MelneNex.Common.Content
{
}

namespace MelneNex.Enumeration
{
}

namespace MelneNex.Data.SQLServerDAL
{
}

namespace MelneNex.Common.xBaseClass
{
}
