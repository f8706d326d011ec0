namespace Branetor.Common
{
    #region Using Directives
    using System;
    using System.Text.RegularExpressions;
    #endregion

    /// <summary>
    /// Class TypeExtensions.
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// Gets the name of the type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>System.String.</returns>
        public static string GetTypeName(this Type type)
        {
            // Takes the text after the last dot of FullName; for nested types the plus sign stays,
            // as in "Outer+Inner".
            Match match = Regex.Match(type.FullName, @"\.([^\.]+)$", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // A name with no dot gives an unmatched group, and Value is then an empty string.
            return match.Groups[1].Value;
        }
    }
}
