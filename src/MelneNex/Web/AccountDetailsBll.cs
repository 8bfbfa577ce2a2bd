using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The members' account entries (HL_AccountDetails), on the caller's connection. The member
    /// list (Admin_Passport) makes one beside its UserBll and calls nothing on it yet.
    /// </summary>
    public class AccountDetailsBll
    {
        private readonly Conn conn;

        public AccountDetailsBll(Conn conn)
        {
            this.conn = conn;
        }
    }
}
