/*
 * Computes the MD5 digest of a string in a chosen character set and returns it as uppercase
 * hexadecimal text for use as a signature value.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace tenpay
{
    public class MD5Util
    {

        public MD5Util()
        {
        }

        /// <summary>
        /// 获取大写的MD5签名结果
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

            //使用指定编码方式把字符串转化为字节数组，失败时使用GB2312．
            try
            {
                // An unknown charset name makes GetEncoding throw, and the input is then encoded
                // as GB2312 instead.
                inputBye = Encoding.GetEncoding(charset).GetBytes(encypStr);
            }
            catch (Exception)
            {
                inputBye = Encoding.GetEncoding("GB2312").GetBytes(encypStr);
            }
            outputBye = m5.ComputeHash(inputBye);

            // BitConverter yields hyphen-separated byte pairs; removing the hyphens and
            // upper-casing leaves 32 hex characters for the 16-byte hash.
            retStr = BitConverter.ToString(outputBye);
            retStr = retStr.Replace("-", "").ToUpper();

            return retStr;
        }
    }
}
