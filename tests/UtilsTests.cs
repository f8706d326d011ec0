/*
 * xUnit tests check the Utils helpers and stream, file and process extensions against fixed
 * expected values. They cover UTF-8 text reads and writes with progress callbacks, byte packing,
 * MD5 hashing, binary serialization, and killing and starting processes. Each test makes its own
 * temporary files or streams. The process tests call /bin/sleep, chmod and /bin/sh, so they need a
 * Unix-like host.
 */
namespace Branetor.Common.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using Xunit;

    public class UtilsTests
    {
        [Fact]
        public void StreamsReadAndWriteText()
        {
            MemoryStream stream = new MemoryStream();
            stream.WriteString("Grüße");
            stream.Position = 0;
            Assert.Equal("Grüße", stream.ReadString());

            List<string> progress = new List<string>();
            stream.Position = 0;
            long length;
            Assert.Equal("Grüße", Utils.ReadStream(stream, 4, out length, (read, total) => progress.Add(read + "/" + total)));
            // "Grüße" is 7 UTF-8 bytes: G, r and e take one byte each, and ü and ß take two each.
            Assert.Equal(7, length);
            // With a 4-byte buffer, the callback fires after the first read (4 of 7) and again
            // after the last (7 of 7).
            Assert.Equal(new[] { "4/7", "7/7" }, progress);
            Assert.Null(Utils.ReadStream(null));
            // "aü" is 3 bytes read 2 at a time, so ü's two bytes arrive in different reads and
            // must still decode as one character.
            Assert.Equal("aü", Utils.ReadStream(new MemoryStream(Encoding.UTF8.GetBytes("aü")), 2, out length, null));
            // A long text ending in a two-byte character checks that decoding holds across the
            // helper's internal reads.
            string text = new string('a', 9999) + "é";
            Assert.Equal(text, new MemoryStream(Encoding.UTF8.GetBytes(text)).ReadString());

            progress.Clear();
            stream.Position = 0;
            MemoryStream copy = new MemoryStream();
            Assert.Equal(7, Utils.SaveStream(stream, copy, (read, total) => progress.Add(read + "/" + total)));
            Assert.Equal(stream.ToArray(), copy.ToArray());
            // A single 7/7 report means all 7 bytes were copied in one pass.
            Assert.Equal(new[] { "7/7" }, progress);
        }

        [Fact]
        public void BytesFromValuesAndStreams()
        {
            byte[] bytes = Utils.GetBytes(1, "A", (byte)2, null, true);
            // The expected bytes show the int 1 as four little-endian bytes, "A" as 65, the byte
            // as itself, nothing for null and true as 1.
            Assert.Equal(new byte[] { 1, 0, 0, 0, 65, 2, 1 }, bytes);
            Assert.Throws<NotSupportedException>(() => Utils.GetBytes(new object()));
            Assert.Equal(bytes, Utils.GetBytes(new MemoryStream(bytes)));
            Assert.Equal(new byte[] { 1, 2, 3 }, Utils.Concatenate(new byte[] { 1 }, new byte[] { 2, 3 }));
        }

        [Fact]
        public void HashesAgreeWithKnownMd5()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "abc");
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", new FileInfo(file).CreateMd5());
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Utils.CreateMD5(file));
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Utils.GetMD5("abc"));
            File.Delete(file);
        }

        [Fact]
        public void BinarySerializationRoundTrips()
        {
            List<string> list = new List<string>() { "a", "b" };
            MemoryStream stream = Utils.SerializeBinary(list);
            Assert.True(Utils.SizeOf(list) > 0);
            Assert.Equal(stream.Length, Utils.SizeOf(list));
            Assert.Equal(list, (List<string>)Utils.DeserializeBinary(stream));
            // DeserializeBinary is expected to leave the stream closed.
            Assert.False(stream.CanRead);
            // The test class itself is expected to give a size of 0.
            Assert.Equal(0, Utils.SizeOf(this));
            Assert.Null(Utils.SerializeBinary(null));
        }

        [Fact]
        public void KillProcessesByNameEndsOnlyThatName()
        {
            // The random suffix keeps the kill from matching any other running process.
            string name = "bcsleep" + new Random().Next(100000, 999999);
            string path = Path.Combine(Path.GetTempPath(), name);
            File.Copy("/bin/sleep", path, true);
            Process.Start("chmod", "+x " + path).WaitForExit();
            Process sleeper = Process.Start(path, "60");
            try
            {
                Utils.KillProcessesByName(name);
                Assert.True(sleeper.WaitForExit(5000));
            }
            finally
            {
                // The sleeper and its copy are cleaned up even if the kill or the wait fails.
                if (!sleeper.HasExited)
                    sleeper.Kill();
                File.Delete(path);
            }
        }

        [Fact]
        public void RunStartsCommandInItsFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string job = Path.Combine(folder, "job.sh");
            // The script writes result.txt by relative path, so the file shows up in this folder
            // only if Run starts the script there.
            File.WriteAllText(job, "#!/bin/sh\necho done > result.txt\n");
            Process.Start("chmod", "+x " + job).WaitForExit();

            Process process = new Process();
            process.Run(job);
            Assert.True(process.WaitForExit(5000));
            Assert.Equal("done", File.ReadAllText(Path.Combine(folder, "result.txt")).Trim());
            Directory.Delete(folder, true);
        }
    }
}
