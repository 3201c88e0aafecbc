using System.Collections.Generic;
using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Common {
    /// <summary>
    /// 保存各个最终用户能够设置快捷键的控件与其快捷键属性对应的系统快捷键名
    /// </summary>
    public class SystemShortcutCollection : List<SystemShortcut> {

    }

    /// <summary>
    /// 用于描述每个 <see cref="Control"/> 的快捷键属性对应的系统快捷键名
    /// </summary>
    public class SystemShortcut {
        /// <summary>
        /// 控件的路径记录
        /// </summary>
        public ControlName ControlName { get; set; }

        /// <summary>
        /// 控件的快捷键
        /// </summary>
        public Shortcut Shortcut { get; set; }

        /// <summary>
        /// 对应的系统快捷键名
        /// </summary>
        public string ShortcutName { get; set; }
    }
}
