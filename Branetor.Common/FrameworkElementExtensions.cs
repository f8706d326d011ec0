namespace Branetor.Common
{
    #region Using Directives
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media;
    #endregion

    /// <summary>
    /// Class FrameworkElementExtensions.
    /// </summary>
    public static class FrameworkElementExtensions
    {
        /// <summary>
        /// Gets the absolute bounds.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="ancestor">The ancestor.</param>
        /// <returns>Point.</returns>
        public static Point GetAbsoluteBounds(this FrameworkElement element, Visual ancestor)
        {
            // Returns only the element's top-left corner in the ancestor's coordinates, not its
            // size; throws if the ancestor is not an ancestor of the element.
            return element.TransformToAncestor(ancestor).Transform(new Point(0, 0));
        }

        /// <summary>
        /// Gets the handle.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>IntPtr.</returns>
        public static System.IntPtr GetHandle(this FrameworkElement element)
        {
            // FromVisual returns null for an element not yet connected to a window, and then
            // reading Handle throws.
            HwndSource window = PresentationSource.FromVisual(element) as HwndSource;
            return window.Handle;
        }
    }
}
