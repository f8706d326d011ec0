namespace Branetor.Common
{
    #region Using Directives
    using System;
    #endregion

    /// <summary>
    /// Class LongExtensions.
    /// </summary>
    public static class LongExtensions
    {
        #region Methods

        /// <summary>
        /// Converts to filesize.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <returns>System.String.</returns>
        public static string ToFileSize(this long size)
        {
            return ToFileSize(size, 1024);
        }

        /// <summary>
        /// Converts to filesize.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <param name="factor">The factor.</param>
        /// <returns>System.String.</returns>
        public static string ToFileSize(this long size, int factor)
        {
            // Zero and negative sizes both produce "0 B"; the fraction digit is the remainder in
            // tenths, not zero padded.
            string bytes = string.Empty;
            if (size > 0)
            {
                // factor cubed is computed in int arithmetic, so with 1024 this is 1073741824; a
                // larger factor can overflow int before the comparison.
                if (size >= (factor * factor * factor))                          //Gigabyte
                {
                    long gb = size / (factor * factor * factor);
                    long remainder = size % (factor * factor * factor);
                    // The remainder is scaled to tenths of a gigabyte and rounded, so 1.5 GB shows
                    // as "1.5 GB"; a remainder that rounds to ten tenths carries into the whole
                    // unit, so just under 2 GB shows as "2.0 GB".
                    long gbRemainder = (long)Math.Round(remainder / (100d * factor * factor));
                    bytes = string.Format("{0}.{1} GB", gb + gbRemainder / 10, gbRemainder % 10);
                }
                else if (size >= (factor * factor))                                    //Megabyte
                {
                    long mb = size / (factor * factor);
                    long remainder = size % (factor * factor);
                    // With factor 1024, 1572864 bytes leaves 524288, and 524288 / 102400 rounds to
                    // 5, giving "1.5 MB".
                    long mbRemainder = (long)Math.Round(remainder / (100d * factor));
                    bytes = string.Format("{0}.{1} MB", mb + mbRemainder / 10, mbRemainder % 10);
                }
                else if (size >= factor)                                         //Kilobyte
                {
                    long kb = size / factor;
                    long remainder = size % factor;
                    // Divides by 100 regardless of factor, so 1536 bytes gives remainder 512,
                    // rounded to 5, shown as "1.5 KB".
                    long kbRemainder = (long)Math.Round(remainder / 100d);
                    bytes = string.Format("{0}.{1} KB", kb + kbRemainder / 10, kbRemainder % 10);
                }
                else
                {
                    bytes = string.Format("{0} B", size);                         //Byte
                }
            }
            else
                bytes = "0 B";

            return bytes;
        }

        #endregion
    }
}
