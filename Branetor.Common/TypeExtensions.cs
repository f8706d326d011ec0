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
            // Takes the text after the last dot of FullName, or all of it when there is no dot; for
            // nested types the plus sign stays, as in "Outer+Inner". A generic type is named by
            // its definition, as in "List`1", since its arguments' names hold dots too.
            string name = type.IsGenericType ? type.GetGenericTypeDefinition().FullName : type.FullName;
            Match match = Regex.Match(name, @"([^\.]+)$", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return match.Groups[1].Value;
        }
    }
}
