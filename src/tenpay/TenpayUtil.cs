/*
 * Static helpers for URL encoding and decoding with a named charset, falling back to GB2312 when
 * the name is not recognized. Further helpers return the current Unix time in seconds and a
 * numeric random string of a fixed length.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace tenpay
{
    public class TenpayUtil
    {
        public TenpayUtil()
        { 
        }

        /// <summary>
        /// 获取编码后的值
        /// </summary>
        /// <param name="instr">类型：string型</param>
        /// <param name="charset">prop文件设定的字符集</param>
        /// <returns></returns>
        public static string UrlEncode(string instr, string charset)
        {
            // Null, empty or whitespace-only input returns an empty string without encoding;
            // UrlDecode below does the same.
            if (instr == null || instr.Trim() == "")
                return "";
            else
            {
                string res;

                try
                {
                    res = System.Web.HttpUtility.UrlEncode(instr, Encoding.GetEncoding(charset));
                }
                catch (Exception ex)
                {
                    res = System.Web.HttpUtility.UrlEncode(instr, Encoding.GetEncoding("GB2312"));
                }

                return res;
            }
        }

        /// <summary>
        /// 获取解码后的值
        /// </summary>
        /// <param name="instr"></param>
        /// <param name="charset">prop文件设定的字符集</param>
        /// <returns></returns>
        public static string UrlDecode(string instr, string charset)
        {
            if (instr == null || instr.Trim() == "")
                return "";
            else
            {
                string res;

                try
                {
                    res = System.Web.HttpUtility.UrlDecode(instr, Encoding.GetEncoding(charset));
                }
                catch (Exception ex)
                {
                    res = System.Web.HttpUtility.UrlDecode(instr, Encoding.GetEncoding("GB2312"));
                }

                return res;
            }
        }


        /// <summary>
        /// unix时间戳（精确到秒数，无毫秒数）
        /// </summary>
        /// <returns></returns>
        public static uint UnixStamp()
        {
            // The epoch is converted to local time, so subtracting it from local DateTime.Now
            // gives seconds since the epoch in UTC.
            TimeSpan ts = DateTime.Now - TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            // Convert.ToUInt32 rounds the fractional seconds to the nearest whole second.
            return Convert.ToUInt32(ts.TotalSeconds);
        }

        /// <summary>
        /// 获取随机数
        /// </summary>
        /// <returns></returns>
        public static string BuildRandomStr(int length)
        {
            byte[] bytes = new byte[4];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
            }
            // Masking with int.MaxValue clears the sign bit, giving 0 to 2147483647, at most ten
            // digits.
            int intRandom = BitConverter.ToInt32(bytes, 0) & int.MaxValue;
            string strRandom = intRandom.ToString();

            // Longer values keep their leading digits and shorter ones get leading zeros. With
            // length 6, 1234567 gives 123456 and 4521 gives 004521; a length above 10 is always
            // padded.
            if (strRandom.Length > length)
            {
                strRandom = strRandom.Substring(0, length);
            }
            else if (strRandom.Length < length)
            {
                int i = length - strRandom.Length;
                while (i > 0)
                {
                    strRandom = strRandom.Insert(0, "0");
                    i--;
                }
            }

            return strRandom;
        }
    }
}
