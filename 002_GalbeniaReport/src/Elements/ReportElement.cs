/*
 * Abstract base for report elements that holds the position, size, font, colour, alignment and
 * word-wrap settings shared by subclasses. Each subclass supplies its own clone, control-creation
 * and render steps. Position and size are kept in millimetres, and GetClientRect turns them into
 * device pixels through the device's conversion methods. An element can keep a link to its
 * ReportControl, and a static attached Selected property lets callers mark any dependency object
 * as selected.
 */
using System;
using System.Windows;
using Galbenia.Report.Controls;
using Galbenia.Report.Devices;
using Galbenia.Data;
using Galbenia.Report.Common;
using Galbenia.Windows.Controls;
using Galbenia.Serialization.Xml;
using Galbenia.Report.Controls.Internal;
using FontManager = Galbenia.Report.Controls.Internal.FontManager;

namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 报表元素，此类不能直接继承。
    /// </summary>
    public abstract class ReportElement
    {
        protected internal const string DefaultTextColor = "#FF000000";
        protected const string DefaultBackColor = "white";
        /// <summary>
        /// Width and height, like X and Y, are in millimetres, as GetClientRect converts them.
        /// </summary>
        private double width = 0.0;
        private double height = 0.0;
        private string fontName;
        private double fontSize;
        private bool boldFont;
        private bool italicFont;
        private bool underlineFont;
        private string textColor = DefaultTextColor;
        private double x = 0.0;
        private double y = 0.0;
        private string backColor = DefaultBackColor;
        private HorizontalAlignment textHAlign = HorizontalAlignment.Left;
        private VerticalAlignment textVAlign = VerticalAlignment.Center;
        private bool wordWrap;
        private ReportControl reportControl;

        /// <summary>
        /// New elements start with the default font name and size 9; every other field keeps its
        /// initializer value.
        /// </summary>
        public ReportElement()
        {
            FontName = "宋体";
            FontSize = 9.0;
        }

        /// <summary>
        /// Copy constructor used by subclasses. It takes over size, position, font name and size,
        /// both colours and the bold flag. Italic, underline, both alignments, word wrap and the
        /// ReportControl link keep their field defaults rather than the source's values.
        /// </summary>
        internal ReportElement(ReportElement reportElement)
        {
            Width = reportElement.Width;
            Height = reportElement.Height;
            FontName = reportElement.FontName;
            FontSize = reportElement.FontSize;
            TextColor = reportElement.TextColor;
            X = reportElement.X;
            Y = reportElement.Y;
            BackColor = reportElement.BackColor;
            BoldFont = reportElement.BoldFont;
        }
        #region 公共属性
        /// <summary>
        /// 获取或设置组件 X 坐标。
        /// </summary>
        public double X
        {
            get => x;
            set => x = value;
        }

        /// <summary>
        /// 获取或设置组件 Y 坐标。
        /// </summary>
        public double Y
        {
            get => y;
            set => y = value;
        }

        /// <summary>
        /// 获取或设置组件 Width 属性。
        /// </summary>
        public double Width
        {
            get => width;
            set => width = value;
        }

        /// <summary>
        /// 获取或设置组件 Height 属性。
        /// </summary>
        public double Height
        {
            get => height;
            set => height = value;
        }

        /// <summary>
        /// 获取或设置表示字体名属性。
        /// </summary>
        [DefaultValue("宋体")]
        public string FontName
        {
            // Returns the stored name only when FontManager.FontNames holds it by exact,
            // case-sensitive match. An unset or unlisted name reads back as the default font name,
            // so the setter can hold a value the getter never returns.
            get
            {
                foreach (var fontName in FontManager.FontNames)
                {
                    if (fontName == (string)this.fontName) return this.fontName;
                }
                return "宋体";
            }
            set => fontName = value;
        }

        /// <summary>
        /// 获取或设置表示字体大小。
        /// </summary>
        [DefaultValue(9.0)]
        public double FontSize
        {
            get => fontSize;
            set => fontSize = value;
        }

        /// <summary>
        /// 获取或设置表示是否以粗体表示文本。
        /// </summary>
        public bool BoldFont
        {
            get => boldFont;
            set => boldFont = value;
        }

        /// <summary>
        /// 获取或设置表示是否以斜体表示文本。
        /// </summary>
        public bool ItalicFont
        {
            get => italicFont;
            set => italicFont = value;
        }

        /// <summary>
        /// 获取或设置表示是否以下划线形式表示文本。
        /// </summary>
        public bool UnderlineFont
        {
            get => underlineFont;
            set => underlineFont = value;
        }

        /// <summary>
        /// 获取或设置表示文本颜色。
        /// </summary>
        [DefaultValue(DefaultTextColor)]
        public string TextColor
        {
            get => textColor;
            set => textColor = value;
        }

        /// <summary>
        /// 获取或设置表示组件的背景颜色。
        /// </summary>
        [DefaultValue(DefaultBackColor)]
        public string BackColor
        {
            get => backColor;
            set => backColor = value;
        }

        /// <summary>
        /// 获取或设置表示组件文本显示的横向对齐类型。
        /// </summary>
        [DefaultValue(HorizontalAlignment.Left)]
        public HorizontalAlignment TextHAlign
        {
            get => textHAlign;
            set => textHAlign = value;
        }

        /// <summary>
        /// 获取或设置表示组件文本显示的纵向对齐类型。
        /// </summary>
        public VerticalAlignment TextVAlign
        {
            get => textVAlign;
            set => textVAlign = value;
        }
        
        public bool WordWrap
        {
            get => wordWrap;
            set => wordWrap = value;
        }
        #endregion
        #region 内部属性
        /// <summary>
        /// 获取或设置需要控件。
        /// </summary>
        internal ReportControl ReportControl
        {
            get => reportControl;
            set => reportControl = value;
        }
        #endregion
        /// <summary>
        /// 复制组件到新的组件。
        /// </summary>
        /// <returns>复制后的新组件。</returns>
        internal abstract ReportElement Clone(); //返回clone元素的深度复制

        /// <summary>
        /// 创建此组件的控件。
        /// </summary>
        /// <returns>此组件的控件。</returns>
        internal abstract ReportControl CreateControl(); //返回元素所对用的模型控件

        /// <summary>
        /// 渲染组件到设备。
        /// </summary>
        /// <param name="device">设备。</param>
        internal abstract void Render(Device device);

        /// <summary>
        /// 获取组件在设备上的物理坐标。
        /// </summary>
        /// <param name="device">设备。</param>
        /// <returns>此组件在设备上的物理坐标。</returns>
        internal Rect GetClientRect(Device device)
        {
            // X and Width are converted along the device's horizontal axis and Y and Height along
            // its vertical axis, so each axis uses its own scale.
            return new Rect()
            {
                X = device.MMToXPixie(X),
                Y = device.MMToYPixie(Y),
                Width = device.MMToXPixie(Width),
                Height = device.MMToYPixie(Height)
            };
        }

        #region Static constants

        /// <summary>
        /// Attached property registered with ReportControl as owner type and no metadata.
        /// GetSelected and SetSelected read and write it on any dependency object, not only on
        /// report controls.
        /// </summary>
        private static readonly DependencyProperty SelectedProperty =
            DependencyProperty.RegisterAttached("Selected", typeof(bool), typeof(ReportControl), null);

        /// <summary>
        /// 获取依赖属性是否选中。
        /// </summary>
        /// <param name="element">依赖属性对象。</param>
        /// <returns>是否选择状态。</returns>
        public static bool GetSelected(DependencyObject element)
        {
            // A null element is rejected with ArgumentNullException before any GetValue call is
            // attempted on it.
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return (bool)element.GetValue(SelectedProperty);
        }

        /// <summary>
        /// 设置依赖属性是否选中。
        /// </summary>
        /// <param name="element">依赖属性对象。</param>
        /// <param name="value">选择状态。</param>
        public static void SetSelected(DependencyObject element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            element.SetValue(SelectedProperty, value);
        }
        #endregion
    }
}
