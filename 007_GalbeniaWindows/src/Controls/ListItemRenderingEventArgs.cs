/*
 * Carries one list item to rendering handlers. The internal constructor fixes the item's value and
 * source data row. A handler can change the text, background color, text color and icon style to
 * customise how that item looks.
 */
using System;

namespace Galbenia.Windows.Controls {

    /// <summary>
    /// 下拉列表（包括弹出窗口和下拉列表框）对象在建立选项各要素（色值、关联色值、文字、图标style）字段后，返回通知该事件，以实现更多的自定义效果。
    /// </summary>
    public class ListItemRenderingEventArgs
        : EventArgs {

        private object value;

        private string text;

        private object data;

        /// <summary>
        /// Only code in this assembly creates these, so handlers receive them already filled in.
        /// </summary>
        internal ListItemRenderingEventArgs( object value, string text, object data ) {
            this.value = value;
            this.text = text;
            this.data = data;
        }

        /// <summary>
        /// 选项文本
        /// </summary>
        public string Text {
            get {
                return text;
            }
            // Of the three constructor values, this is the only one a handler may replace; Value
            // and Data have no setters.
            set {
                text = value;
            }
        }

        /// <summary>
        /// 选项返回值
        /// </summary>
        public object Value {
            get {
                return value;
            }
        }

        /// <summary>
        /// 选项数据（指创建该选项的数据集中的数据行）
        /// </summary>
        public object Data {
            get {
                return data;
            }
        }

        #region BackColor

        /// <summary>
        /// Starts as null, which means no handler has chosen a background color; TextColor and Icon
        /// start the same way.
        /// </summary>
        private string backColor;

        /// <summary>
        /// 选项的背景色
        /// </summary>
        public string BackColor {
            get {
                return backColor;
            }
            set {
                backColor = value;
            }
        }

        #endregion;

        #region TextColor

        private string textColor;

        /// <summary>
        /// 选项的文字颜色
        /// </summary>
        public string TextColor {
            get {
                return textColor;
            }
            set {
                textColor = value;
            }
        }

        #endregion;

        #region Icon

        private string icon;

        /// <summary>
        /// 选项的小图标样式
        /// </summary>
        public string Icon {
            get {
                return icon;
            }
            set {
                icon = value;
            }
        }

        #endregion;

    }

}
