/*
 * Grid line flags that combine bitwise; None is zero, meaning no lines.
 */
namespace Galbenia.Windows.Controls
{
    [System.Flags]
    internal enum DataGridGridLinesVisibility
    {
        None = 0x0,        
        Horizontal = 0x1,        
        Vertical = 0x2,        
        /// <summary>
        /// All equals Horizontal OR Vertical, 0x1 | 0x2 = 0x3.
        /// </summary>
        All = 0x3
    }
}
