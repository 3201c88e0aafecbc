/*
 * Adds a string extension that reports whether a string is null or empty.
 */
namespace Galbenia.Windows.Common
{
    public static class CustomString
    {
        public static bool Empty(this string target)
        {
            return string.IsNullOrEmpty(target);
        }
    }
}
