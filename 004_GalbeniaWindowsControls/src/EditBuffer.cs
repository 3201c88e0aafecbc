using System.Collections.Generic;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 表格数据源以外的新行，以行号为键。
    /// </summary>
    internal class EditBuffer : Dictionary<int, object>
    {
    }
}
