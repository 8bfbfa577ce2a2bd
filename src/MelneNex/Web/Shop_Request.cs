using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// What members ask to buy (求购, HLShop_Request): a title, class, place (province and city run
    /// together), number, price and a picture; valid ValidDate days from CreateDate (EndDate).
    /// Status 1 waits for review. LeftTime is the seconds until EndDate.
    /// </summary>
    public class Shop_Request : BllBase
    {
        public Shop_Request()
        {
        }

        public bool AddRequest(int RequesterID, string RequestTitle, int RequestCategoryID, string Description, string UploadImageUrl, string RequestPlace,
            decimal Price, int ValidDate, string Remark, int RequestNumber, int Status, int IsPick, string Unit)
        {
            return Execute("insert into HLShop_Request(RequesterID,RequestTitle,RequestCategoryID,Description,UploadImageUrl,RequestPlace,Price,ValidDate,"
                + "Remark,RequestNumber,Status,IsPick,Unit,EndDate) values(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,dateadd(day,@p7,getdate()))",
                RequesterID, RequestTitle ?? "", RequestCategoryID, Description ?? "", UploadImageUrl ?? "", RequestPlace ?? "", Price, ValidDate,
                Remark ?? "", RequestNumber, Status, IsPick, Unit ?? "") > 0;
        }

        public bool UpdateRequest(string RequestTitle, int RequestCategoryID, string Description, string UploadImageUrl, string RequestPlace, decimal Price,
            int ValidDate, string Remark, int RequestNumber, int IsPick, int Status, string Unit, int RequestID, int RequesterID)
        {
            return Execute("update HLShop_Request set RequestTitle=@p0,RequestCategoryID=@p1,Description=@p2,UploadImageUrl=@p3,RequestPlace=@p4,Price=@p5,"
                + "ValidDate=@p6,Remark=@p7,RequestNumber=@p8,IsPick=@p9,Status=@p10,Unit=@p11,EndDate=dateadd(day,@p6,CreateDate) where RequestID=@p12 and RequesterID=@p13",
                RequestTitle ?? "", RequestCategoryID, Description ?? "", UploadImageUrl ?? "", RequestPlace ?? "", Price, ValidDate, Remark ?? "",
                RequestNumber, IsPick, Status, Unit ?? "", RequestID, RequesterID) > 0;
        }

        /// <summary>The request's row with LeftTime (an empty table when there is none).</summary>
        public DataTable GetRequestByID(int RequestID)
        {
            return Table("select *,DATEDIFF(s,getdate(),EndDate) as LeftTime from HLShop_Request where RequestID=@p0", RequestID);
        }

        /// <summary>Counts a view of the request.</summary>
        public int UpdateRequestClick(int RequestID)
        {
            return Execute("update HLShop_Request set RequestClick=RequestClick+1 where RequestID=@p0", RequestID);
        }

        /// <summary>Deletes the requests of the comma-separated ids (anything but numbers is left out).</summary>
        public int DeleteRequest(string RequestIDs)
        {
            string ids = Text.CheckNumList(RequestIDs);
            return ids == "" ? 0 : Execute("delete from HLShop_Request where RequestID in (" + ids + ")");
        }

        /// <summary>The member's requests, newest first: Type "valid" those still open, "expired" those past, anything else all.</summary>
        public DataTable GetRequestByUserID(int UserID, string Type)
        {
            string when = Type == "valid" ? " and EndDate>getdate()" : Type == "expired" ? " and EndDate<=getdate()" : "";
            return Table("select *,DATEDIFF(s,getdate(),EndDate) as LeftTime from HLShop_Request where RequesterID=@p0" + when + " order by RequestID desc", UserID);
        }

        /// <summary>
        /// The requests of the class ClassID and the classes below it ("" or "0": any), whose place
        /// begins with Place ("" : any), of Status ("-1": any), whose title holds Title; ValidOnly "1"
        /// takes those still open only. OrderBy is a column to sort by ("" : newest first).
        /// </summary>
        public DataTable GetGetRequestListBySQL(string OrderBy, string ClassID, string Place, string Status, string ValidOnly, string Title)
        {
            string where = " where RequestTitle like '%'+@p0+'%' and RequestPlace like @p1+'%'";
            int classID = StaticFun.ToInt32(ClassID), status = StaticFun.ToInt32(Status);
            if (classID > 0)
                where += " and RequestCategoryID in (" + StaticFun.IsNull(Scalar("select dbo.GetChildrenClassIDByParentID(@p0)", classID)) + classID + ")";
            if (Status != "-1") where += " and Status=" + status;
            if (ValidOnly == "1") where += " and EndDate>getdate()";
            string order = System.Text.RegularExpressions.Regex.IsMatch(OrderBy ?? "", "^[A-Za-z_]+( desc| asc)?$") ? OrderBy : "RequestID desc";
            return Table("select *,DATEDIFF(s,getdate(),EndDate) as LeftTime from HLShop_Request" + where + " order by " + order, Title ?? "", Place ?? "");
        }

        /// <summary>
        /// The requests of GetGetRequestListBySQL with their requester's UserName and IM names (OICQ,
        /// Taobaowangwang), as the buy-request list shows them.
        /// </summary>
        public DataTable GetRequestListWithContact(string OrderBy, string ClassID, string Place, string Status, string ValidOnly, string Title)
        {
            DataTable dt = GetGetRequestListBySQL(OrderBy, ClassID, Place, Status, ValidOnly, Title);
            string[] columns = { "UserName", "OICQ", "Taobaowangwang" };
            foreach (string column in columns) dt.Columns.Add(column, typeof(string));
            if (dt.Rows.Count == 0) return dt;
            System.Collections.Generic.List<string> ids = new System.Collections.Generic.List<string>();
            foreach (DataRow row in dt.Rows) ids.Add(Convert.ToInt32(row["RequesterID"]).ToString());
            DataTable users = Table("select u.UserID,u.UserName,i.OICQ,i.Taobaowangwang from HL_User u left join HL_UserInfo i on i.UserID=u.UserID"
                + " where u.UserID in (" + string.Join(",", ids.ToArray()) + ")");
            foreach (DataRow row in dt.Rows)
                foreach (DataRow user in users.Select("UserID=" + Convert.ToInt32(row["RequesterID"])))
                    foreach (string column in columns) row[column] = StaticFun.IsNull(user[column]);
            return dt;
        }
    }
}
