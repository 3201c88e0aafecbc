using System;

namespace Galbenia.Windows.UI {
    /// <summary>
    /// 窗体类的界面定义：gaml 文件的地址，以及界面文字的语言设置。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class FormAttribute : Attribute {
        private readonly string url;

        /// <param name="url">gaml 文件的地址，相对于窗体类所在的程序集</param>
        public FormAttribute(string url) {
            this.url = url;
        }

        public string Url {
            get { return url; }
        }

        /// <summary>
        /// "true" 表示界面文字有繁体的版本
        /// </summary>
        public string TradIn { get; set; }

        /// <summary>
        /// 界面文字在语言包中的名字
        /// </summary>
        public string TextName { get; set; }
    }
}
