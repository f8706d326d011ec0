#region Using Directives
using System.Collections.Generic;
using System.Text.RegularExpressions;
#endregion

namespace Branetor.Common
{
    /// <summary>
    /// Class GroupExtensions.
    /// </summary>
    public static class GroupExtensions
    {
        /// <summary>
        /// Replaces the specified group.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="content">The content.</param>
        /// <param name="newValue">The new value.</param>
        public static void Replace(this Group group, ref string content, string newValue)
        {
            // An offset of zero suits content that has not changed since the match was made.
            Replace(group, ref content, newValue, 0);
        }

		/// <summary>
		/// Replaces the specified group.
		/// </summary>
        /// <param name="group">The group.</param>
        /// <param name="content">The content.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="offset">The offset.</param>
        public static void Replace(this Group group, ref string content, string newValue, int offset)
		{
			// Removing first and then inserting at the same index lets newValue differ in length
			// from the group.
			content = content.Remove(group.Index + offset, group.Length);
			content = content.Insert(group.Index + offset, newValue);
		}
    }
}
