using System.Security.Cryptography;
using System.Text;

namespace MelneNex.Common
{
    /// <summary>
    /// DES encryption of short texts handed on in links (the back office's "sign in as this
    /// member" link). Key and IV are the first and second 8 bytes of the MD5 of the site's
    /// SecurityKey setting; the result is upper-case hex, safe in a query string.
    /// </summary>
    public static class DesEncrypt
    {
        public static string Encrypt(string text)
        {
            byte[] secret;
            using (MD5 md5 = MD5.Create())
                secret = md5.ComputeHash(Encoding.UTF8.GetBytes(StaticFun.IsNull(StaticFunApp.SiteConfig["SecurityKey"])));
            using (DES des = DES.Create())
            {
                des.Key = Sub(secret, 0);
                des.IV = Sub(secret, 8);
                byte[] input = Encoding.UTF8.GetBytes(text ?? "");
                byte[] output = des.CreateEncryptor().TransformFinalBlock(input, 0, input.Length);
                StringBuilder sb = new StringBuilder();
                foreach (byte b in output) sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }

        private static byte[] Sub(byte[] bytes, int start)
        {
            byte[] part = new byte[8];
            System.Array.Copy(bytes, start, part, 0, 8);
            return part;
        }
    }
}
