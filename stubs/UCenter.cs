// Stands in for the UCenter client (namespace ucApi): the calls a site makes to a separate
// sign-in server (UCenter) that shares members between sites. That server can't be had here, so
// this stand-in answers as a UCenter that has no members: every name and e-mail is free, nobody
// can sign in, nothing can be registered, edited or deleted, and there is no script to pass a
// sign-in on. The site calls it only when web.config's appSetting UC_ONorOFF is "ON".
namespace ucApi
{
    /// <summary>The answer to a sign-in: Uid &gt; 0 is the member; -1 no such member, -2 wrong
    /// password, -3 wrong answer, -4 name or password empty.</summary>
    public class RTN_UserLogin
    {
        public int Uid;
        public string UserName = "";
        public string Password = "";
        public string Email = "";
    }

    public static class Func
    {
        /// <summary>1: the name can be registered.</summary>
        public static int uc_user_checkname(string userName)
        {
            return 1;
        }

        /// <summary>1: the e-mail can be registered.</summary>
        public static int uc_user_checkemail(string email)
        {
            return 1;
        }

        /// <summary>The new member's uid, or a negative reason; the stand-in registers no one (-1).</summary>
        public static int uc_user_register(string userName, string password, string email)
        {
            return -1;
        }

        public static RTN_UserLogin uc_user_login(string userName, string password)
        {
            RTN_UserLogin result = new RTN_UserLogin();
            result.Uid = string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password) ? -4 : -1;
            result.UserName = userName ?? "";
            return result;
        }

        /// <summary>The script that signs the member in on the linked sites: none.</summary>
        public static string uc_user_synlogin(int uid)
        {
            return "";
        }

        /// <summary>The script that signs the member out on the linked sites: none.</summary>
        public static string uc_user_synlogout()
        {
            return "";
        }

        /// <summary>1 when changed; 0: nothing changed (there is no such member).</summary>
        public static int uc_user_edit(string userName, string oldPassword, string newPassword, string email, bool ignoreOldPassword)
        {
            return 0;
        }

        /// <summary>1 when deleted; 0: there is no such member.</summary>
        public static int uc_user_delete(string uid)
        {
            return 0;
        }
    }
}
