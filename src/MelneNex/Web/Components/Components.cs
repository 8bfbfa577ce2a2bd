// The namespace that Admin_Admin_Application.aspx.cs and StockNumberDetail.aspx.cs import
// (using MelneNex.Web.Components). Nothing the pages call lives in it.
namespace MelneNex.Web.Components
{
}
