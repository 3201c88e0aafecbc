using System.Collections.Generic;

namespace Galbenia.Windows.Common {
    /// <summary>
    /// 控件的路径记录：从窗体起逐级到控件的名字
    /// </summary>
    public sealed class ControlName : List<string> {
    }
}
