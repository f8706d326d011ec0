/*
 * Checks the string and number extension methods: encryption to Base64, number and file-size
 * formatting, text helpers, slugs, enum parsing and casts, regex group replacement and type names.
 */
namespace Branetor.Common.Tests
{
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Threading;
    using Xunit;

    public class StringTests
    {
        public class Outer
        {
            public class Inner
            {
            }
        }

        [Fact]
        public void EncryptGivesBase64ThatDecryptReverses()
        {
            // Non-ASCII text checks the round trip; the result must also parse as Base64.
            string encrypted = "Grüße, 42".Encrypt();
            Assert.NotEqual("Grüße, 42", encrypted);
            Convert.FromBase64String(encrypted);
            Assert.Equal("Grüße, 42", encrypted.Decrypt());
            Assert.Throws<FormatException>(() => "not base64!".Decrypt());
        }

        [Fact]
        public void NumbersFormatAsQuantityAndPrice()
        {
            // Invariant culture fixes the separators: comma groups thousands and dot marks
            // decimals.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Assert.Equal("5.00", 5d.ToQuantity());
            Assert.Equal("1,234.50", 1234.5.ToQuantity());
            // ToPrice pads the whole part to two digits.
            Assert.Equal("05.00", 5d.ToPrice());
        }

        [Fact]
        public void TextHelpers()
        {
            Assert.Equal(3, "banana".CharsCount('a'));
            Assert.Equal("  ab", "ab".Indent(2));
            Assert.Equal("ababab", "ab".Multiply(3));
            Assert.Equal("", "ab".Multiply(0));
            // A limit of 6 keeps 3 characters plus three dots; text already within the limit is
            // unchanged.
            Assert.Equal("abc...", "abcdefgh".TrimLength(6));
            Assert.Equal("abc", "abc".TrimLength(6));
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", "abc".MD5());
        }

        [Fact]
        public void SlugMakesUrlText()
        {
            // Diacritics fold to plain letters, runs of spaces become one hyphen, ends are
            // trimmed, and the dot becomes a hyphen.
            Assert.Equal("cevapcici-i-dzak-txt", "  Čevapčići  i đak.txt ".ToLower().Slug());
            // By these results the arguments are the maximum length, whether slashes stay and
            // whether dots stay; uppercase is lowered.
            Assert.Equal("file.txt", "File.txt".Slug(128, false, true));
            // A length of 3 cuts "a-b-c" to "a-b".
            Assert.Equal("a-b", "a b c".Slug(3, false, false));
            Assert.Equal("a-b-c", "a/b\\c".Slug());
            Assert.Equal("a/b", "a/b".Slug(128, true, false));
            Assert.Null(((string)null).Slug());
        }

        [Fact]
        public void ToEnumAndCast()
        {
            Assert.Equal(MonitorStatus.Running, "running".ToEnum<MonitorStatus>());
            // Text that names no member gives Ready.
            Assert.Equal(MonitorStatus.Ready, "nope".ToEnum<MonitorStatus>());
            Assert.Equal(42, "42".Cast<int>());
            // A failed conversion gives default(T): 0 for int, null for Uri; TimeSpan text and
            // enum names also convert.
            Assert.Equal(0, "x".Cast<int>());
            Assert.Null(((string)null).Cast<int?>());
            Assert.Equal(TimeSpan.FromMinutes(90), "01:30:00".Cast<TimeSpan>());
            Assert.Equal(MonitorStatus.Stopping, "stopping".Cast<MonitorStatus>());
            Assert.Null("x".Cast<Uri>());
        }

        [Fact]
        public void FileSizes()
        {
            Assert.Equal("0 B", 0L.ToFileSize());
            Assert.Equal("512 B", 512L.ToFileSize());
            // 1536 / 1024 = 1.5, shown with one decimal; 2047 / 1024 ≈ 1.999 rounds to 2.0 KB
            // rather than moving up a unit.
            Assert.Equal("1.5 KB", 1536L.ToFileSize());
            Assert.Equal("1.5 MB", 1572864L.ToFileSize());
            Assert.Equal("1.5 GB", 1610612736L.ToFileSize());
            Assert.Equal("1.5 KB", 1536.ToFileSize());
            // The second argument sets the unit base: 2000 / 1000 = 2.0 KB.
            Assert.Equal("2.0 KB", 2000.ToFileSize(1000));
            Assert.Equal("2.0 KB", 2047L.ToFileSize());
            Assert.Equal("2.0 MB", (2L * 1048576 - 1).ToFileSize());
            Assert.Equal("2.0 GB", (2L * 1073741824 - 1).ToFileSize());
        }

        [Fact]
        public void GroupReplaceAndTypeName()
        {
            string content = "width=12; height=7";
            Match match = Regex.Match(content, @"width=(\d+)");
            // The match was made on content itself, so its group index already points at 12.
            match.Groups[1].Replace(ref content, "640");
            Assert.Equal("width=640; height=7", content);
            Match second = Regex.Match("height=7", @"height=(\d+)");
            // This group sits at index 7 of its own string; the offset 11 moves it to index 18 of
            // content, where 7 stands.
            second.Groups[1].Replace(ref content, "480", 11);
            Assert.Equal("width=640; height=480", content);

            Assert.Equal("CronInfo", typeof(CronInfo).GetTypeName());
            // Nested types keep their outer names joined by "+" without the namespace, and a
            // generic type keeps its backtick arity.
            Assert.Equal("StringTests+Outer+Inner", typeof(Outer.Inner).GetTypeName());
            Assert.Equal("List`1", typeof(System.Collections.Generic.List<int>).GetTypeName());
        }
    }
}
