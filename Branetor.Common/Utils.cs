/*
 * Static helpers for streams, hashing, byte conversion, binary serialization, processes and mail.
 * ReadStream and SaveStream both move a stream in fixed chunks and count the bytes. After each
 * chunk they call an optional callback with the count so far and the input's length. The short
 * overloads use 4096-byte buffers and no callback. GetMD5 and CreateMD5 return lowercase hex MD5
 * digests of a UTF-8 string and of a file. GetBytes flattens values into one byte array.
 * SerializeBinary, DeserializeBinary and SizeOf use BinaryFormatter over a MemoryStream.
 */
namespace Branetor.Common
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Text;
    using System.Security.Cryptography;
    using System.Diagnostics;
    using System.Net.Mail;
    using System.Threading;
    #endregion

    /// <summary>
    /// Class Utils.
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// The buffer size
        /// </summary>
        private const int BufferSize = 4096;

        /// <summary>
        /// Reads the stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns>System.String.</returns>
        public static string ReadStream(Stream stream)
        {
            long length;
            // The byte count is discarded. The result is null when the stream is null or cannot be
            // read.
            return ReadStream(stream, BufferSize, out length, null);
        }

        /// <summary>
        /// Decodes the whole stream as UTF-8 in chunks of bufferSize bytes and returns the total
        /// bytes read through readLength. For a 10,000-byte stream and 4096-byte buffers, the
        /// callback sees 4096, 8192 and 10000, each against 10000.
        /// </summary>
        public static string ReadStream(Stream stream, int bufferSize, out long readLength, Action<long, long> callback)
        {
            readLength = 0;
            string result = null;

            if (stream != null && stream.CanRead)
            {
                int num = 0;
                byte[] buffer = new byte[bufferSize];
                StringBuilder builder = new StringBuilder();
                // One decoder reads all chunks, so a multi-byte character spanning two reads is
                // kept whole.
                Decoder decoder = Encoding.UTF8.GetDecoder();
                // Sized for the most characters one full buffer can decode to, so GetChars always
                // has room.
                char[] chars = new char[Encoding.UTF8.GetMaxCharCount(bufferSize)];
                while ((num = stream.Read(buffer, 0, bufferSize)) > 0)
                {
                    builder.Append(chars, 0, decoder.GetChars(buffer, 0, num, chars, 0));
                    readLength += num;
                    // stream.Length is read only when a callback is given, so a callback needs a
                    // stream that reports its length.
                    if (callback != null)
                        callback(readLength, stream.Length);
                }
                // An empty but readable stream gives an empty string, not null.
                result = builder.ToString();
            }

            return result;
        }

        public static long SaveStream(Stream input, Stream output)
        {
            // Copies with no progress callback.
            return SaveStream(input, output, null);
        }

        /// <summary>
        /// Saves the stream.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="output">The output.</param>
        /// <returns>System.Int64.</returns>
        public static long SaveStream(Stream input, Stream output, Action<long, long> callback)
        {
            int count = 0;
            long result = 0;
            byte[] buffer = new byte[BufferSize];

            // Copies until Read returns 0 and returns the number of bytes written. The output is
            // neither flushed nor rewound here.
            while ((count = input.Read(buffer, 0, BufferSize)) > 0)
            {
                output.Write(buffer, 0, count);
                result += count;
                // As in ReadStream, input.Length is read only when a callback is given.
                if (callback != null)
                    callback(result, input.Length);
            }

            return result;
        }

        /// <summary>
        /// Gets the MD5.
        /// </summary>
        /// <param name="input">Input string.</param>
        /// <returns>System.String.</returns>
        public static string GetMD5(string input)
        {
            // Gives the same result as StringExtensions.MD5 with UTF-8: 32 lowercase hex
            // characters, two per digest byte.
            byte[] bytes = Encoding.UTF8.GetBytes(input);
            using (MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider())
                bytes = provider.ComputeHash(bytes);

            StringBuilder strOutput = new StringBuilder();
            foreach (byte item in bytes)
            {
                strOutput.Append(item.ToString("x2"));
            }

            return strOutput.ToString();
        }

		/// <summary>
        /// Creates the MD5.
		/// </summary>
		/// <param name="filename">The filename.</param>
        /// <returns>System.String.</returns>
		public static string CreateMD5(string filename)
        {

			StringBuilder sb = new StringBuilder();
			// Opens the file read-only and gives the same result as FileInfoExtensions.CreateMd5.
			// A missing file throws.
			using(MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
			using(FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
			{
				byte[] hash = md5.ComputeHash(fs);
				foreach (byte item in hash)
					sb.Append(item.ToString("x2"));
			}
			
			return sb.ToString();
        }

        /// <summary>
        /// Gets the bytes.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <returns>System.Byte[][].</returns>
		public static byte[] GetBytes(params object[] list)
		{
			List<byte> bytes = new List<byte>();
			foreach (object item in list)
			{
				// Null entries are skipped. For example, GetBytes(1, null, (byte)2) gives the four
				// bytes of 1 and then 2, which is 01 00 00 00 02 on little-endian hardware.
				if (item == null)
					continue;
				byte[] b = null;
				// The match goes by the boxed type, so an int adds four bytes and a long adds
				// eight, in the machine's byte order. A string adds its UTF-8 bytes with no length
				// or terminator. Any type not listed, such as decimal, throws
				// NotSupportedException.
				if (item is bool)
					b = BitConverter.GetBytes((bool)item);
				else if (item is char)
					b = BitConverter.GetBytes((char)item);
				else if (item is byte)
					b = new byte[] {(byte)item};
				else if (item is int)
					b = BitConverter.GetBytes((int)item);
				else if (item is byte[])
					b = (byte[])item;
				else if (item is string)
					b = Encoding.UTF8.GetBytes((string)item);
				else if (item is double)
					b = BitConverter.GetBytes((double)item);
				else if (item is long)
					b = BitConverter.GetBytes((long)item);
				else if (item is uint)
					b = BitConverter.GetBytes((uint)item);
				else if (item is float)
					b = BitConverter.GetBytes((float)item);
				else if (item is short)
					b = BitConverter.GetBytes((short)item);
				else if (item is ulong)
					b = BitConverter.GetBytes((ulong)item);
				else if (item is ushort)
					b = BitConverter.GetBytes((ushort)item);
				else
					throw new NotSupportedException("Object cannot be converter to byte array! Type: " + item.GetType());

				if (b != null)
					bytes.AddRange(b);
			}
			return bytes.ToArray();
		}

        /// <summary>
        /// Gets the bytes.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns>System.Byte[][].</returns>
        public static byte[] GetBytes(Stream stream)
        {
            byte[] buffer = null;
            if (stream != null && stream.CanRead)
            {
                BinaryReader br = new BinaryReader(stream);
                // Asks for Length bytes from the current position, and ReadBytes stops at the end
                // of the stream. The reader is not disposed, so the stream stays open.
                buffer = br.ReadBytes((int)stream.Length);
            }
            return buffer;
        }

        /// <summary>
        /// Concatenates the specified array1.
        /// </summary>
        /// <param name="array1">The array1.</param>
        /// <param name="array2">The array2.</param>
        /// <returns>System.Byte[][].</returns>
        public static byte[] Concatenate(byte[] array1, byte[] array2)
        {
            // The arrays are joined in order, so with 3 and 2 bytes the result has 5, and array2
            // starts at index 3.
            byte[] concatenatedArray = new byte[array1.Length + array2.Length];
            System.Buffer.BlockCopy(array1, 0, concatenatedArray, 0, array1.Length);
            System.Buffer.BlockCopy(array2, 0, concatenatedArray, array1.Length, array2.Length);
            return concatenatedArray;
        }

        /// <summary>
        /// Serializes the binary.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>MemoryStream.</returns>
        public static MemoryStream SerializeBinary(object request)
        {
            if (request != null)
            {
                BinaryFormatter serializer = new BinaryFormatter();
                MemoryStream memoryStream = new MemoryStream();
                serializer.Serialize(memoryStream, request);
                // The stream is returned positioned at its end. DeserializeBinary sets Position to
                // 0 before reading, so the two work together without rewinding.
                return memoryStream;
            }
            return null;
        }

        /// <summary>
        /// Deserializes the binary.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns>System.Object.</returns>
        public static object DeserializeBinary(System.IO.MemoryStream stream)
        {
            if (stream != null && stream.CanRead)
            {
                stream.Position = 0;
                BinaryFormatter reader = new BinaryFormatter();
                object response = reader.Deserialize(stream);
                // The stream is closed once read, so callers cannot reuse it.
                stream.Close();
                return response;
            }
            return null;
        }

        /// <summary>
        /// Kills the processes by name.
        /// </summary>
        /// <param name="assemblyName">Name of the assembly.</param>
        public static void KillProcessesByName(string assemblyName)
        {
            Process process = Process.GetCurrentProcess();
            Process[] processes = Process.GetProcessesByName(assemblyName);
            foreach (Process item in processes)
            {
                // The current process is skipped, so the caller survives when it shares the name.
                if (item.Id != process.Id)
                {
                    item.Kill();
                    // WaitForExit blocks until the process ends. The loop after it then polls
                    // HasExited every 100 ms.
                    item.WaitForExit();
                    while (!item.HasExited)
                        Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Sends the email.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="attachments">The attachments.</param>
        public static void SendEmail(string message, string from, string to, string subject, List<Attachment> attachments)
        {
            MailAddress fromAddress = new MailAddress(from);
            MailAddress toAddress = new MailAddress(to);
            MailMessage email = new MailMessage(fromAddress, toAddress);
            email.IsBodyHtml = true;
            email.Subject = subject;
            // Wraps message in html and body tags with an inline font style. For "Hi" the body is
            // <html><body style='...'>Hi</body></html>, with message inserted as HTML.
            email.Body = string.Format("<{0}><{1} style='font-family: Tahoma, Arial; font-size: 9pt;'>{2}</{1}></{0}>", "html", "body", message);
            if (attachments != null && attachments.Count > 0)
            {
                foreach (Attachment item in attachments)
                    email.Attachments.Add(item);
            }
            // Host and port come from system.net/mailSettings in the application's config.
            using (SmtpClient client = new SmtpClient())
            {
                client.Send(email);
            }
        }

        /// <summary>
        /// Sizes the of.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns>System.Int64.</returns>
        public static long SizeOf(object obj)
        {
            long retVal = 0;
            try
			{
				MemoryStream ms = new MemoryStream();
				BinaryFormatter bf = new BinaryFormatter();
				bf.Serialize(ms, obj);
				// Returns the serialized length in bytes, not the size in memory. Any exception,
				// such as for a type not marked serializable, leaves 0.
				retVal = ms.Length;
			} catch { }
            return retVal;
        }
    }
}
