#region Using Directives
using System.IO;
using System.Text;
#endregion

namespace Branetor.Common
{
    /// <summary>
    /// Class StreamExtensions.
    /// </summary>
	public static class StreamExtensions
	{
        /// <summary>
        /// The buffer size
        /// </summary>
        private const int BufferSize = 10000;

        #region Methods

        /// <summary>
        /// Reads the string.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns>System.String.</returns>
        public static string ReadString(this Stream stream)
        {
            return ReadString(stream, Encoding.UTF8);
        }

        /// <summary>
        /// Reads the string.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="encoding">The encoding.</param>
        /// <returns>System.String.</returns>
        public static string ReadString(this Stream stream, Encoding encoding)
        {
            int num = 0;
            // The stream is read until Read returns zero, so a stream that never ends blocks here.
            byte[] buffer = new byte[BufferSize];
            StringBuilder builder = new StringBuilder();
            // One decoder reads all chunks, so it keeps the bytes of a multi-byte character split
            // across a chunk boundary until the rest arrives.
            Decoder decoder = encoding.GetDecoder();
            char[] chars = new char[encoding.GetMaxCharCount(BufferSize)];
            while ((num = stream.Read(buffer, 0, BufferSize)) > 0)
            {
                // With UTF8 a BOM present at the start of the stream is kept in the result.
                builder.Append(chars, 0, decoder.GetChars(buffer, 0, num, chars, 0));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Writes the string.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="value">The value.</param>
        public static void WriteString(this Stream stream, string value)
        {
            WriteString(stream, value, Encoding.UTF8);
        }

        /// <summary>
        /// Writes the string.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="value">The value.</param>
        /// <param name="encoding">The encoding.</param>
        public static void WriteString(this Stream stream, string value, Encoding encoding)
        {
            // No preamble is written and the stream is neither flushed nor closed; the caller owns
            // the stream.
            byte[] buff = encoding.GetBytes(value);
            stream.Write(buff, 0, buff.Length);
        }

        #endregion
    }
}
