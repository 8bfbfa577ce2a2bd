using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace MelneNex.Common
{
    /// <summary>Format checks of form input; an empty text passes none of them.</summary>
    public static class PageValidate
    {
        /// <summary>A fixed-line number: 7 or 8 digits, optionally after a 3- or 4-digit area code
        /// (0xx-, 0xxx-) and followed by an extension (-1 to -4 digits).</summary>
        public static bool CheckHomePhome(string phone)
        {
            return !string.IsNullOrEmpty(phone) && Regex.IsMatch(phone.Trim(), @"^(0\d{2,3}-?)?\d{7,8}(-\d{1,4})?$");
        }

        /// <summary>A mainland China mobile number.</summary>
        public static bool CheckMobile(string mobile)
        {
            return Text.CheckMobilePhone(mobile);
        }

        public static bool IsEmail(string email)
        {
            return Text.CheckEmail(email);
        }

        /// <summary>A resident ID card number: 15 digits, or 17 digits and a digit or X, holding a real birth date.</summary>
        public static bool CheckIDCard(string idCard)
        {
            string id = (idCard ?? "").Trim().ToUpperInvariant();
            string birth;
            if (Regex.IsMatch(id, @"^\d{15}$")) birth = "19" + id.Substring(6, 6);
            else if (Regex.IsMatch(id, @"^\d{17}[\dX]$")) birth = id.Substring(6, 8);
            else return false;
            DateTime date;
            return DateTime.TryParseExact(birth, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }

        /// <summary>A date or a date and time.</summary>
        public static bool IsDateTime(string text)
        {
            return Text.IsDate(text);
        }
    }
}
