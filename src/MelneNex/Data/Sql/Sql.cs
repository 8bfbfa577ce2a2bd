// The namespace that Admin_Admin_Application.aspx.cs imports (using MelneNex.Data.Sql). Nothing
// the page calls lives in it.
namespace MelneNex.Data.Sql
{
}
