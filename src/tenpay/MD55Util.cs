/*
 * Computes the MD5 digest of a string and returns it as 32 uppercase hex characters. The text is
 * encoded with the given charset name, or with GB2312 when that name is not recognized.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace tenpay
{
    /// <summary>
    /// MD5加密类
    /// </summary>
    public class MD55Util
    {
        public MD55Util()
        { 
        }

        /// <summary>
        /// MD5加密函数，加密后是大写字符
        /// </summary>
        /// <param name="encypStr"></param>
        /// <param name="charset"></param>
        /// <returns></returns>
        public static string GetMD5(string encypStr, string charset)
        {
            string retStr;
            MD5CryptoServiceProvider m5 = new MD5CryptoServiceProvider();

            //创建md5对象
            byte[] inputBye;
            byte[] outputBye;

            //使用指定编码方式把字符串转化为字节数组，失败时使用GB2312

            try
            {
                inputBye = Encoding.GetEncoding(charset).GetBytes(encypStr);
            }
            catch (Exception ex)
            {
                // Encoding.GetEncoding throws for an unknown charset name, which brings control
                // here.
                inputBye = Encoding.GetEncoding("GB2312").GetBytes(encypStr);
            }
            outputBye = m5.ComputeHash(inputBye);

            // BitConverter joins bytes with hyphens, as in 9E-10-7D; removing them leaves 32
            // characters for 16 bytes.
            retStr = BitConverter.ToString(outputBye);
            retStr = retStr.Replace("-", "").ToUpper();
            return retStr;
        }
    }

}
