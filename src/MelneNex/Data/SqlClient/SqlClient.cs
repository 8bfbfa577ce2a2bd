// The namespace that Shop_TryProductEdit.aspx.cs imports (using MelneNex.Data.SqlClient). Nothing
// the pages call lives in it: the trial product class they use is MelneNex.Web.ProductTry.
namespace MelneNex.Data.SqlClient
{
}
