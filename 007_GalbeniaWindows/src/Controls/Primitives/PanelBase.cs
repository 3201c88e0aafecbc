/*
 * An ItemsControl that lays out its items through a LayoutGroup placed in the template's "Root"
 * grid, in the direction fixed at construction. OnApplyTemplate builds that group, except for a
 * horizontal panel inside a vertical panel for which LayoutGroup.IsHPanelsInVPanel reports true.
 * Widths follow AutoWidth: a panel takes its form's client width, while a right-aligned last child
 * of an auto-width parent takes the width its earlier siblings leave free. OnSizeChanged redoes
 * that split once the parent has loaded. A set Height wraps the group in a scroll viewer that
 * scrolls with the mouse wheel.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Controls.Primitives {
    public class PanelBase : ItemsControl, IControl, ILabeledControl, ILayoutGroup, IControlContainer, IControlDispose {
        private LayoutDirection direction;

        /// <summary>
        /// Set at the end of OnApplyTemplate, even when no group was built.
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// Set by Loaded. A child's OnSizeChanged reads its parent's flag and does nothing until
        /// the parent has loaded.
        /// </summary>
        private bool isLoaded;

        private ScrollViewer scrollViewer;

        private Grid rootGrid;

        internal PanelBase(LayoutDirection direction) {
            // Subclasses share the PanelBase style key and so its template, which must supply a
            // Grid named "Root" outside the designer.
            this.DefaultStyleKey = typeof(PanelBase);
            base.HorizontalAlignment = HorizontalAlignment.Left;
            base.VerticalAlignment = VerticalAlignment.Top;
            this.direction = direction;
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            bool flag = false;
            if (this.direction == LayoutDirection.Horz && base.Parent is PanelBase && ((PanelBase)base.Parent).direction == LayoutDirection.Vert) {
                int num;
                flag = LayoutGroup.IsHPanelsInVPanel(((PanelBase)base.Parent).Items, out num);
            }
            // When the check above is true, this panel builds no group and hooks no size or load
            // handlers.
            if (!flag) {
                LayoutGroup layoutGroup = new LayoutGroup(this, this.Caption, this.ShowBorder, base.Items);
                // HAlign is read here, so it must be set before the template is applied.
                bool flag2 = this.HAlign == HorizontalAlignment.Right;
                if (flag2 && base.Parent is PanelBase) {
                    PanelBase panelBase = (PanelBase)base.Parent;
                    if (panelBase.AutoWidth) {
                        int count = panelBase.Items.Count;
                        // Inside an auto-width parent, only the parent's last item may be
                        // right-aligned; any other position throws.
                        if (panelBase.Items[count - 1] != this) {
                            throw new InvalidOperationException("只有最后一个Panel才支持 HAlign=Right");
                        }
                        // This panel's width is the parent's width minus the desired widths of the
                        // earlier items. For example, 600 - (150 + 200) = 250. If the parent is
                        // not wider than those items, Width is left as is.
                        double num2 = 0.0;
                        for (int i = 0; i < count - 1; i++) {
                            num2 += ((UIElement)panelBase.Items[i]).DesiredSize.Width;
                        }
                        if (panelBase.Width > num2) {
                            base.Width = panelBase.Width - num2;
                        }
                    }
                }
                else if (this.AutoWidth) {
                    double num3 = this.Form.ClientSize.Width;
                    if (num3 > 0.0) {
                        base.Width = num3;
                    }
                }
                layoutGroup.Background = base.Background;
                layoutGroup.HorizontalAlignment = base.HorizontalAlignment;
                this.rootGrid = (base.GetTemplateChild("Root") as Grid);
                if (this.rootGrid != null) {
                    // NaN means no Height was set, so the group grows freely. A set Height puts
                    // the group inside a scroll viewer, and the wheel handler hooked here drives
                    // that viewer.
                    if (double.IsNaN(base.Height)) {
                        this.rootGrid.Children.Add(layoutGroup);
                    }
                    else {
                        this.scrollViewer = UIUtils.CreateScrollViewer(layoutGroup);
                        this.rootGrid.Children.Add(this.scrollViewer);
                        this.rootGrid.MouseWheel += new MouseWheelEventHandler(this.Grid_MouseWheel);
                    }
                }
                else if (!DesignerProperties.IsInDesignTool) {
                    throw new InvalidOperationException("找不到 rootGrid");
                }
                // A right-aligned panel sizes the root grid rather than the group, so the group
                // can sit to the right within that width.
                if (!flag2) {
                    layoutGroup.Width = base.Width;
                }
                else {
                    this.rootGrid.Width = base.Width;
                }
                // These handlers are hooked only when the group was built, and
                // IControlDispose.Dispose unhooks them.
                base.SizeChanged += new SizeChangedEventHandler(this.OnSizeChanged);
                base.Loaded += new RoutedEventHandler(this.OnLoaded);
            }
            this.isInitialized = true;
        }

        void IControlDispose.Dispose() {
            base.SizeChanged -= new SizeChangedEventHandler(this.OnSizeChanged);
            base.Loaded -= new RoutedEventHandler(this.OnLoaded);
        }

        /// <summary>
        /// WPF makes each item the panel's logical child; the panel lets go of it so that a layout
        /// group's grid can take it.
        /// </summary>
        internal void ReleaseItem(FrameworkElement item) {
            base.RemoveLogicalChild(item);
        }

        private void OnLoaded(object sender, RoutedEventArgs e) {
            this.isLoaded = true;
        }

        /// <summary>
        /// Runs on a child when its size changes. The split applies only when the parent has
        /// loaded, is auto-width with a set Width, and has a right-aligned PanelBase as its last
        /// item.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e) {
            PanelBase panelBase = base.Parent as PanelBase;
            if (panelBase != null && panelBase.isLoaded) {
                if (panelBase.AutoWidth && !double.IsNaN(panelBase.Width)) {
                    int count = panelBase.Items.Count;
                    PanelBase panelBase2 = panelBase.Items[count - 1] as PanelBase;
                    if (panelBase2 != null && panelBase2.HAlign == HorizontalAlignment.Right) {
                        double num = 0.0;
                        for (int i = 0; i < count - 1; i++) {
                            UIElement uIElement = (UIElement)panelBase.Items[i];
                            num += uIElement.DesiredSize.Width;
                        }
                        double num2 = (double)this.Form.ClientSize.Width;
                        // The remainder is this panel's form client width minus the earlier items'
                        // desired widths. For example, 800 - 300 = 500: the parent becomes 800
                        // wide, and the last panel and its root grid become 500 wide. Nothing is
                        // set when the remainder is 0 or less or is already the last panel's
                        // width.
                        double num3 = num2 - num;
                        if (num3 > 0.0 && panelBase2.Width != num3) {
                            panelBase.Width = num2;
                            panelBase2.Width = num3;
                            if (panelBase2.rootGrid != null) {
                                panelBase2.rootGrid.Width = num3;
                            }
                        }
                    }
                }
            }
        }

        internal bool IsInitialized {
            get {
                return this.isInitialized;
            }
        }

        private void Grid_MouseWheel(object sender, MouseWheelEventArgs e) {
            // Hooked only when a set Height produced the scroll viewer, so scrollViewer is not
            // null here.
            UIUtils.HandleMouseWheel(this.scrollViewer, e, 20.0);
        }

        internal LayoutDirection Direction {
            get {
                return this.direction;
            }
        }

        public bool AutoWidth {
            get;
            set;
        }

        public string Caption {
            get;
            set;
        }

        public bool ShowBorder {
            get;
            set;
        }

        public string Label {
            get;
            set;
        }

        /// <summary>
        /// Labels are shown unless this is turned off.
        /// </summary>
        public bool ShowLabel {
            get;
            set;
        } = true;

        public string LabelTextColor {
            get;
            set;
        }

        public int LabelAlignLength {
            get;
            set;
        }

        /// <summary>
        /// HAlign, VAlign and BackColor read and write the base alignment and Background properties
        /// directly.
        /// </summary>
        public HorizontalAlignment HAlign {
            get {
                return base.HorizontalAlignment;
            }
            set {
                base.HorizontalAlignment = value;
            }
        }

        public VerticalAlignment VAlign {
            get {
                return base.VerticalAlignment;
            }
            set {
                base.VerticalAlignment = value;
            }
        }

        public Brush BackColor {
            get {
                return base.Background;
            }
            set {
                base.Background = value;
            }
        }

        /// <summary>
        /// A panel never reports itself as focusable through IControl.
        /// </summary>
        bool IControl.CanFocus {
            get {
                return false;
            }
        }

        public Form Form {
            get {
                return UIUtils.GetForm(this);
            }
        }

        /// <summary>
        /// XAML 中的 IsVisible 属性：WPF 的 XAML 读取器先按名称找依赖属性，没有本类的这个属性时会找到
        /// UIElement 只读的 IsVisible 而无法载入；设置时转到本类的 IsVisible。
        /// </summary>
        public static readonly DependencyProperty XamlIsVisibleProperty =
            DependencyProperty.Register("IsVisible", typeof(bool), typeof(PanelBase), new PropertyMetadata(true, (d, e) => ((PanelBase)d).IsVisible = (bool)e.NewValue));

        public bool IsVisible {
            get {
                return UIUtils.GetVisible(this);
            }
            // Writes go through the virtual DoSetVisible, so a subclass can change how visibility
            // is applied.
            set {
                this.DoSetVisible(value);
            }
        }

        protected virtual void DoSetVisible(bool value) {
            UIUtils.SetVisibleEx(this, value);
        }

        IList IControlContainer.GetChildren() {
            // Returns the live Items collection, so changes made through it change the panel's
            // contents.
            return base.Items;
        }

        string IControl.Name {
            get {
                return base.Name;
            }
            set {
                base.Name = value;
            }
        }

        bool IControl.Focus() {
            return base.Focus();
        }

        bool IControl.IsEnabled {
            get {
                return base.IsEnabled;
            }
            set {
                base.IsEnabled = value;
            }
        }

        bool IControl.IsTabStop {
            get {
                return base.IsTabStop;
            }
            set {
                base.IsTabStop = value;
            }
        }

        #region 清空

        /// <summary>
        /// 移除面板中的所有项目。
        /// </summary>
        public void Clear() {
            Items.Clear();
        }

        #endregion
    }
}
