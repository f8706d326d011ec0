namespace Branetor.Common
{
    #region Using Directives
    #endregion

    /// <summary>
    /// Class Int32Extensions.
    /// </summary>
    public static class Int32Extensions
    {
        /// <summary>
        /// Converts to filesize.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <returns>System.String.</returns>
        public static string ToFileSize(this int size)
        {
            // The int widens to long, so output matches the long overload with the default factor
            // of 1024.
            return LongExtensions.ToFileSize(size);
        }

        /// <summary>
        /// Converts to filesize.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <param name="factor">The factor.</param>
        /// <returns>System.String.</returns>
        public static string ToFileSize(this int size, int factor)
        {
            // A factor of zero or below falls through to the long overload's byte branch or its "0
            // B" branch.
            return LongExtensions.ToFileSize(size, factor);
        }
    }
}
