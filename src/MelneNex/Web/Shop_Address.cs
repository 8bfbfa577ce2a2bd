using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// A member's saved delivery addresses (HLShop_Address): UserName is the receiver, ConectPhone
    /// the home phone, MobilePhone the mobile, CMArea the district.
    /// </summary>
    public class Shop_Address : BllBase
    {
        public Shop_Address()
        {
        }

        public Shop_Address(Conn conn) : base(conn)
        {
        }

        /// <summary>The member's addresses, oldest first.</summary>
        public DataTable GetAddress(int UserID)
        {
            return Table("select * from HLShop_Address where UserID=@p0 order by AddressID", UserID);
        }

        public DataTable GetAddressByUserID(int UserID)
        {
            return GetAddress(UserID);
        }

        /// <summary>The address with that ID.</summary>
        public DataTable GetAddressByID(int AddressID)
        {
            return Table("select * from HLShop_Address where AddressID=@p0", AddressID);
        }

        /// <summary>The member's address with that ID (none when it is another member's).</summary>
        public DataTable GetAddressByID(int AddressID, int UserID)
        {
            return Table("select * from HLShop_Address where AddressID=@p0 and UserID=@p1", AddressID, UserID);
        }

        /// <summary>The member has that many addresses already.</summary>
        public bool IsMaxCount(int UserID, int MaxCount)
        {
            return Count("select count(*) from HLShop_Address where UserID=@p0", UserID) >= MaxCount;
        }

        public bool InsertAddress(int UserID, string UserName, string Address, string ZipCode, string ConectPhone, string MobilePhone, string Email,
            string Province, string City, string CMArea)
        {
            return Execute("insert into HLShop_Address(UserID,UserName,Address,ZipCode,ConectPhone,MobilePhone,Email,Province,City,CMArea) "
                + "values(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9)", UserID, UserName, Address, ZipCode, ConectPhone, MobilePhone, Email, Province, City, CMArea) > 0;
        }

        /// <summary>Saves the member's address with that ID.</summary>
        public bool UpdateAddress(int UserID, string UserName, string Address, string ZipCode, string ConectPhone, string MobilePhone, string Email,
            int AddressID, string Province, string City, string CMArea)
        {
            return Execute("update HLShop_Address set UserName=@p1,Address=@p2,ZipCode=@p3,ConectPhone=@p4,MobilePhone=@p5,Email=@p6,Province=@p8,City=@p9,CMArea=@p10 "
                + "where AddressID=@p7 and UserID=@p0", UserID, UserName, Address, ZipCode, ConectPhone, MobilePhone, Email, AddressID, Province, City, CMArea) > 0;
        }

        /// <summary>Saves the address with that ID; the rows changed.</summary>
        public int UpdateAddressByAddressID(int AddressID, string UserName, string Address, string ZipCode, string ConectPhone, string MobilePhone, string Email,
            string Province, string City, string CMArea)
        {
            return Execute("update HLShop_Address set UserName=@p1,Address=@p2,ZipCode=@p3,ConectPhone=@p4,MobilePhone=@p5,Email=@p6,Province=@p7,City=@p8,CMArea=@p9 "
                + "where AddressID=@p0", AddressID, UserName, Address, ZipCode, ConectPhone, MobilePhone, Email, Province, City, CMArea);
        }

        /// <summary>Removes the member's address.</summary>
        public bool DeleteAddress(int AddressID, int UserID)
        {
            return Execute("delete from HLShop_Address where AddressID=@p0 and UserID=@p1", AddressID, UserID) > 0;
        }
    }
}
