/*
 * Declares a delegate type that takes no arguments and returns nothing.
 */
namespace Branetor.Common
{
    public delegate void CrossThreadDelegate();
}
