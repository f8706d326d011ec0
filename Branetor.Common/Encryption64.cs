namespace Branetor.Common
{
    #region Using Directives
    using System;
    using System.Security.Cryptography;
    using System.Text;
    #endregion

    /// <summary>
    /// Encrypts strings with a symmetric cipher into Base64 text, and back.
    /// </summary>
    public static class Encryption64
    {
        /// <summary>
        /// The key
        /// </summary>
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("Br4n3t0r.C0mm0n:Encrypti0n64.Key");
        /// <summary>
        /// The initialization vector
        /// </summary>
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("Encryption64.IV!");

        /// <summary>
        /// Encrypts the specified string.
        /// </summary>
        /// <param name="s">The string.</param>
        /// <returns>The encrypted string as Base64 text.</returns>
        public static string Encrypt(string s)
        {
            byte[] input = Encoding.UTF8.GetBytes(s);
            using (Aes aes = Aes.Create())
            using (ICryptoTransform transform = aes.CreateEncryptor(Key, IV))
            {
                return Convert.ToBase64String(transform.TransformFinalBlock(input, 0, input.Length));
            }
        }

        /// <summary>
        /// Decrypts the specified Base64 text.
        /// </summary>
        /// <param name="s">The Base64 text.</param>
        /// <returns>The decrypted string.</returns>
        public static string Decrypt(string s)
        {
            // Text that is not Base64 throws FormatException, and a wrong cipher text throws
            // CryptographicException.
            byte[] input = Convert.FromBase64String(s);
            using (Aes aes = Aes.Create())
            using (ICryptoTransform transform = aes.CreateDecryptor(Key, IV))
            {
                return Encoding.UTF8.GetString(transform.TransformFinalBlock(input, 0, input.Length));
            }
        }
    }
}
