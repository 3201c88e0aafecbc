/*
 * Declares a read-only focused column as IFocusable and a read-only switch.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 表格
    /// </summary>
    public interface IDataGrid {
        IFocusable FocusedColumn { get; }

        bool IsReadOnly { get; set; }
    }
}
