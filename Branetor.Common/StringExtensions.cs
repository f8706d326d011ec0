namespace Branetor.Common
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Security.Cryptography;
    #endregion

    /// <summary>
    /// Class StringExtensions.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Format "0,0.00" forces at least two integer digits, so 5 becomes "05.00"; the leading
        /// zero is removed to give "5.00".
        /// </summary>
        public static string ToQuantity(this double quantity)
        {
            string result = string.Format("{0:0,0.00}", quantity);
            // The "0," check keeps a leading zero that belongs to a group-separated value when the
            // current culture uses a comma separator.
            if (result.StartsWith("0") && !result.StartsWith("0,"))
                result = result.Substring(1);
            return result;
        }

        /// <summary>
        /// Unlike ToQuantity the leading zero stays, so 5 becomes "05.00".
        /// </summary>
        public static string ToPrice(this double price)
        {
            return string.Format("{0:0,0.00}", price);
        }

        /// <summary>
        /// Charses the count.
        /// </summary>
        /// <param name="s">The string.</param>
        /// <param name="c">The character.</param>
        /// <returns>System.Int32.</returns>
        public static int CharsCount(this string s, char c)
        {
            int count = 0;
            for (int i = 0, n = s.Length; i < n; i++)
            {
                if (s[i] == c)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Encrypts string using Encryption64 class.
        /// </summary>
        /// <param name="s">The string.</param>
        /// <returns>System.String.</returns>
        public static string Encrypt(this string s)
        {
            return Encryption64.Encrypt(s);
        }

        /// <summary>
        /// Decrypts string using Encryption64 class.
        /// </summary>
        /// <param name="s">The string.</param>
        /// <returns>System.String.</returns>
        public static string Decrypt(this string s)
        {
            return Encryption64.Decrypt(s);
        }

        /// <summary>
        /// Indent current string with specified number of space characters.
        /// </summary>
        /// <param name="s">The string.</param>
        /// <param name="count">The count.</param>
        /// <returns>System.String.</returns>
        public static string Indent(this string s, int count)
        {
            // Puts the spaces before the text, for example "ab".Indent(2) gives "  ab".
            return "".PadLeft(count) + s;
        }

        /// <summary>
        /// Mutiplies the specified string.
        /// </summary>
        /// <param name="s">The string.</param>
        /// <param name="count">The count.</param>
        /// <returns>System.String.</returns>
        public static string Multiply(this string s, int count)
        {
            StringBuilder sb = new StringBuilder();
            // A count of zero or below yields an empty string.
            for (int i = 0; i < count; i++)
                sb.Append(s);
            return sb.ToString();
        }

        /// <summary>
        /// Create URL-valid string using Slug method.
        /// </summary>
        /// <param name="input">The string.</param>
        /// <returns>System.String.</returns>
        public static string Slug(this string input)
        {
            return Slug(input, 128, false, false);
        }

        /// <summary>
        /// Convert string to slug-valid format.
        /// </summary>
        /// <param name="input">The string.</param>
        /// <param name="maxSize">Maximum length.</param>
        /// <param name="keepSlash">if set to <c>true</c> [keep slash].</param>
        /// <param name="keepDot">if set to <c>true</c> [keep dot].</param>
        /// <returns>System.String.</returns>
        public static string Slug(this string input, int maxSize, bool keepSlash, bool keepDot)
        {
            // Null and empty input come back unchanged.
            string retVal = input;
            if (!string.IsNullOrEmpty(retVal))
            {
                retVal = retVal.Trim();
                retVal = retVal.Replace("ć", "c");
                retVal = retVal.Replace("č", "c");
                retVal = retVal.Replace("š", "s");
                retVal = retVal.Replace("ž", "z");
                retVal = retVal.Replace("đ", "dz");

                if (!keepSlash)
                    retVal = Regex.Replace(retVal, "[\\\\\\/]", "-");
                if (!keepDot)
                    retVal = Regex.Replace(retVal, "\\.", "-");
                string expectForSlash = keepSlash ? "\\\\\\/" : "";
                string expectForDot = keepDot ? "\\." : "";
                // Drops everything except word characters, spaces, hyphens and the optionally kept
                // characters; \w already admits non-ASCII letters.
                retVal = Regex.Replace(retVal, "[^\\w\\d" + expectForSlash + expectForDot + " -]", "");
                // Spaces become hyphens before runs of hyphens collapse to one, so "a  b" yields
                // "a-b".
                retVal = Regex.Replace(retVal, " ", "-");
                retVal = Regex.Replace(retVal, "-+", "-").Trim();
                // The cut can leave a trailing hyphen, which Trim does not remove.
                retVal = retVal.Substring(0, retVal.Length <= maxSize ? retVal.Length : maxSize);
                // ToLower uses the current culture.
                retVal = retVal.Trim().ToLower();
            }

            return retVal;
        }

        /// <summary>
        /// Create MD5 hash of specified string.
        /// </summary>
        /// <param name="input">The string.</param>
        /// <returns>System.String.</returns>
        public static string MD5(this string input)
        {
            return MD5(input, Encoding.UTF8);
        }

        /// <summary>
        /// Create MD5 hash of specified string.
        /// </summary>
        /// <param name="input">The string.</param>
        /// <param name="encoding">The encoding.</param>
        /// <returns>System.String.</returns>
        public static string MD5(this string input, Encoding encoding)
        {
            // Returns lowercase hex, 32 characters for the 16-byte hash; null input throws.
            byte[] hash;
            using (MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider())
                hash = provider.ComputeHash(encoding.GetBytes(input));
            StringBuilder sb = new StringBuilder();
            foreach (byte item in hash)
                sb.Append(item.ToString("x2"));
            return sb.ToString();
        }

        /// <summary>
        /// Converts string value to enumerator.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="value">The string value.</param>
        /// <returns>TEnum.</returns>
        public static TEnum ToEnum<TEnum>(this string value)
        {
            try
            {
                // Matching ignores case, and numeric strings parse even when no enum member has
                // that value.
                return (TEnum)Enum.Parse(typeof(TEnum), value, true);
            }
            catch
            {
                // Null, empty or unknown names return the default value of TEnum rather than
                // throwing.
                return default(TEnum);
            }
        }

        /// <summary>
        /// Trims the string using given length.
        /// </summary>
        /// <param name="s">The string.</param>
        /// <param name="length">The length.</param>
        public static string TrimLength(this string s, int length)
        {
            // length must be at least 3 when truncation happens, because Remove(length - 3) throws
            // otherwise.
            if (s.Length <= length)
                return s;
            // The result is exactly length characters including the ellipsis, so "abcdefgh" with 6
            // gives "abc...".
            return s.Remove(length - 3) + "...";
        }

        /// <summary>
        /// Returns object rather than T; unsupported types yield null, while a parse failure yields
        /// default(T).
        /// </summary>
        public static object Cast<T>(this string s)
        {
            object value = null;
            Type type = typeof(T);
            try 
            {
                // Parsing uses the current culture for numbers and dates.
                if (type == typeof(string))
                    value = s;
                else if (type == typeof(bool))
                    value = bool.Parse(s);
                else if (type == typeof(bool?))
                    value = s == null ? (bool?)null : bool.Parse(s);
                else if (type == typeof(int))
                    value = int.Parse(s);
                else if (type == typeof(int?))
                    value = s == null ? (int?)null : int.Parse(s);
                else if (type == typeof(long))
                    value = long.Parse(s);
                else if (type == typeof(long?))
                    value = s == null ? (long?)null : long.Parse(s);
                else if (type == typeof(double))
                    value = double.Parse(s);
                else if (type == typeof(double?))
                    value = s == null ? (double?)null : double.Parse(s);
                else if (type == typeof(DateTime))
                    value = DateTime.Parse(s);
                else if (type == typeof(DateTime?))
                    value = s == null ? (DateTime?)null : DateTime.Parse(s);
                else if (type == typeof(TimeSpan))
                    value = TimeSpan.Parse(s);
                else if (type == typeof(TimeSpan?))
                    value = s == null ? (TimeSpan?)null : TimeSpan.Parse(s);
                else if (typeof(Enum).IsAssignableFrom(type))
                    value = s.ToEnum<T>();
            } 
            catch 
            { 
                // For nullable types default(T) is null, so a bad string and a null string look
                // alike to the caller.
                return default(T);
            }
            return value;
        }
    }
}
