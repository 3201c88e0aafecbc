/*
 * Border settings of a bordered control: four per-side visibility flags plus a combined one, and
 * the width, kind and colour of the line. LineColor is a plain string, so its mismatch value is a
 * null reference rather than an empty nullable.
 */
using Galbenia.Report.Elements;

namespace Galbenia.Report.Controls
{
    /// <summary>
    /// 有边框的控件的边框属性；选中多个控件时属性值不一致为null，设置null时不做修改
    /// </summary>
    public interface IBorderProperty
    {
        bool? LeftLineVisible { get; set; }

        bool? TopLineVisible { get; set; }

        bool? RightLineVisible { get; set; }

        bool? BottomLineVisible { get; set; }

        /// <summary>
        /// 四边是否都可见
        /// </summary>
        bool? LineVisible { get; set; }

        int? LineWidth { get; set; }

        LineKind? LineKind { get; set; }

        string LineColor { get; set; }
    }
}
