/*
 * Computes the MD5 digest of a file's contents and returns it as lowercase hexadecimal text,
 * reading the file by its full path.
 */
namespace Branetor.Common
{
    #region Using Directives
    using System;
    using System.IO;
    #endregion

    /// <summary>
    /// Class FileInfoExtensions.
    /// </summary>
    public static class FileInfoExtensions
    {
        /// <summary>
        /// Creates the MD5.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <returns>System.String.</returns>
        public static string CreateMd5(this FileInfo info)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            using (System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider())
            using (System.IO.FileStream fs = new System.IO.FileStream(info.FullName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                // The hash is computed from the open stream, so the file is read rather than
                // loaded into memory first. Each of the 16 digest bytes becomes two hex digits,
                // giving 32 characters.
                byte[] hash = md5.ComputeHash(fs);
                foreach (byte item in hash)
                    sb.Append(item.ToString("x2"));
            }

            return sb.ToString();
        }

    }
}
