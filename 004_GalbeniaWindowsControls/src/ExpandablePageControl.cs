/*
 * Tab pages whose content collapses and expands when the header of the already selected tab is
 * clicked; clicking an unselected tab selects it and always expands. Each click saves the expanded
 * state under the control's Name through Form.SaveControlConfig, and ApplyFormConfig reads it
 * back. After a state change, sibling items of the enclosing HBlock have their widths reset
 * against the form's client width. ApplyDynamicAreaTree rebuilds generated tabs from a node tree.
 */
namespace Galbenia.Windows.Controls {
    using Galbenia.Collections;
    using Galbenia.Windows.Common;
    using Galbenia.Windows.Controls.Primitives;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    [ToolboxCategory(CategoryNames.Container)]
    public class ExpandablePageControl : PageControlBase, IExpandablePageControl, IControlApplyFormConfig {
        /// <summary>
        /// Key for the expanded flag in both the saved and the restored hash.
        /// </summary>
        const string cIsExpanded = "IsExpanded";

        bool isExpanded;
        /// <summary>
        /// Set when a click selects a different tab, so DoSelected resets sibling widths once,
        /// after the new selection takes effect.
        /// </summary>
        bool isSelectingNewTab;

        public ExpandablePageControl() {
            DefaultStyleKey = typeof(ExpandablePageControl);
            TabHeaderPosition = Dock.Right;
        }

        /// <summary>
        /// Name is required because SaveIsExpanded stores the state under Name, and AutoHeight is
        /// checked before the base template is applied.
        /// </summary>
        public override void OnApplyTemplate() {
            if (String.IsNullOrEmpty(Name))
                throw new InvalidOperationException("ExpandablePageControl 必须有 Name 属性才支持保存展开状态");
            if (AutoHeight)
                AutoSizeHelper.CheckSetAutoHeight(this);

            base.OnApplyTemplate();
        }

        /// <summary>
        /// Pushes the current IsExpanded into tabControl here, because the IsExpanded setter does
        /// not touch tabControl until IsInitialized.
        /// </summary>
        protected override void Initialize() {
            base.Initialize();
            InitTabControlContentVisible();
            tabControl.TabHeaderClick += TabControl_TabHeaderClick;
        }

        /// <summary>
        /// tabControl can be null here, so the handler is removed only when it exists.
        /// </summary>
        protected override void Dispose() {
            if (tabControl != null) {
                tabControl.TabHeaderClick -= TabControl_TabHeaderClick;
            }
            base.Dispose();
        }

        /// <summary>
        /// Returns early while hidden, otherwise shows or hides the first tab's content to match
        /// IsExpanded. It assumes Items[0] is a TabPage whose TabItem is an InnerTabItem.
        /// </summary>
        void IExpandablePageControl.ResetOtherControlAutoWidth() {
            if (!IsVisible)
                return;

            var t = (Items[0] as TabPage).TabItem as InnerTabItem;
            var c = t.Content;
            if (c != null) {
                UIUtils.SetElementVisible((UIElement)c, IsExpanded);
                // A ScrollViewer wrapping a Run has its ChildForm recalculate after the visibility
                // change.
                if (c is ScrollViewer && ((ScrollViewer)c).Content is Run)
                    (((ScrollViewer)c).Content as Run).ChildForm.RecalculateElapsedTime();
            }
            ResetOtherControlAutoWidth();
        }

        /// <summary>
        /// A click on the selected tab toggles the state and resets widths at once. A click on
        /// another tab forces expansion and leaves the width reset to DoSelected. Both paths save
        /// the state.
        /// </summary>
        void TabControl_TabHeaderClick(object sender, TabHeaderClickEventArgs e) {
            if (e.TabItem.IsSelected) {
                IsExpanded = !IsExpanded;
                var c = e.TabItem.Content;
                if (c != null) {
                    UIUtils.SetElementVisible((UIElement)c, IsExpanded);
                    if (c is ScrollViewer && ((ScrollViewer)c).Content is Run)
                        (((ScrollViewer)c).Content as Run).ChildForm.RecalculateElapsedTime();
                }
                ResetOtherControlAutoWidth();
            }
            else {
                isSelectingNewTab = true;
                IsExpanded = true;
            }
            SaveIsExpanded();
        }

        /// <summary>
        /// Data that is not an IHashObject is ignored. A value applied before initialization is
        /// only stored, and Initialize pushes it to tabControl later.
        /// </summary>
        void IControlApplyFormConfig.ApplyFormConfig(object data) {
            var p = data as IHashObject;
            if (p != null)
                IsExpanded = p.GetValue<bool>(cIsExpanded);
        }

        void SaveIsExpanded() {
            IHashObject p = new HashObject();
            p[cIsExpanded] = IsExpanded;
            Form.SaveControlConfig(Name, p);
        }

        /// <summary>
        /// Consumes the flag from TabControl_TabHeaderClick, so widths are reset once per
        /// header-driven tab change.
        /// </summary>
        protected override void DoSelected() {
            if (isSelectingNewTab) {
                isSelectingNewTab = false;
                ResetOtherControlAutoWidth();
            }
            base.DoSelected();
        }

        void ResetOtherControlAutoWidth() {
            // The control sits in the block's template grid, whose templated parent is the block.
            FrameworkElement grid = Parent as FrameworkElement;
            // The control must sit in a template grid whose templated parent is an HBlock,
            // otherwise it throws.
            if (grid == null || !(grid.TemplatedParent is HBlock))
                throw new InvalidOperationException("ExpandablePageControl 目前只支持放在 HBlock 中");

            HBlock block = (HBlock)grid.TemplatedParent;
            double clientWidth = Form.ClientSize.Width;
            ResetOtherControlAutoWidth(block, clientWidth);
        }

        void ResetOtherControlAutoWidth(HBlock block, double clientWidth) {
            // Iterates over a copy of block.Items, so the loop does not enumerate the live
            // collection while BlockBase items are being wrapped.
            object[] items = new object[block.Items.Count];
            block.Items.CopyTo(items, 0);
            foreach (var i in items) {
                // Every item is cast to UIElement. This control is skipped, and items that match
                // none of the three branches are left unchanged.
                UIElement q = (UIElement)i;
                if (q == this)
                    continue;

                ScrollViewer sv = q as ScrollViewer;
                if (sv != null)
                    AdjustScrollViewerWidth(sv, clientWidth);
                else if (q is BlockBase) {
                    // A bare BlockBase is first wrapped in a ScrollViewer by the block, then sized
                    // like the others.
                    sv = block.AddScrollViewerForItem(q);
                    AdjustScrollViewerWidth(sv, clientWidth);
                }
                else {
                    IControlAutoWidth acontrol = q as IControlAutoWidth;
                    if (acontrol != null) {
                        acontrol.ResetWidth(clientWidth);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the viewer's auto width. If the inner BlockBase is narrower, it is stretched to the
        /// viewer's width and its IControlAutoWidth children are reset. For example, a viewer of
        /// 800 stretches a block of 600 to 800, while a block of 900 is left alone.
        /// </summary>
        public static void AdjustScrollViewerWidth(ScrollViewer scrollViewer, double clientWidth) {
            AutoSizeHelper.SetAutoWidth(scrollViewer, clientWidth);
            BlockBase bb = scrollViewer.Content as BlockBase;
            if (bb != null && bb.Width < scrollViewer.Width) {
                bb.Width = scrollViewer.Width;
                foreach (UIElement q in bb.Items) {
                    //修复选项卡中第1级区块的列被拉长问题
                    IControlAutoWidth acontrol = q as IControlAutoWidth;
                    if (acontrol != null) {
                        acontrol.ResetWidth(clientWidth);
                    }
                }
            }
        }

        public bool IsExpanded {
            get {
                return isExpanded;
            }
            set {
                // Assigning an unchanged value does nothing, and before initialization the value
                // is only stored.
                if (isExpanded != value) {
                    isExpanded = value;
                    if (IsInitialized)
                        InitTabControlContentVisible();
                }
            }
        }

        /// <summary>
        /// Expanded means visible content with a padding of 5. Collapsed means hidden content with
        /// a padding of 1.
        /// </summary>
        void InitTabControlContentVisible() {
            tabControl.ContentVisible = IsExpanded;
            tabControl.Padding = new Thickness(IsExpanded ? 5 : 1);
        }

        [PropertyTab(DesignConstants.StyleTabTitle, DesignConstants.StyleTabOrder)]
        public bool AutoHeight {
            get {
                // Stored as VBlock's auto row height value on this control, not in a field.
                return VBlock.GetAutoRowHeight(this);
            }
            set {
                VBlock.SetAutoRowHeight(this, value);
            }
        }

        static bool IsDynamicPanel(object content, out DynamicPanel panel) {
            panel = content as DynamicPanel;
            return panel != null;
        }

        void IExpandablePageControl.ApplyDynamicAreaTree(IList childNodes, bool applyProperties) {
            IList children = ((IControlContainer)this).GetChildren();
            // Removes earlier generated tabs from the highest index down, so each removal does not
            // shift indexes still to be visited. Before initialization the tab is taken from
            // Items[i], afterwards from the panel's Tag.
            for (int i = children.Count - 1; i >= 0; i--) {
                DynamicPanel p;
                if (!IsDynamicPanel(children[i], out p))
                    continue;

                p.Clear();
                RemoveTab(IsInitialized ? (TabPage)p.Tag : (TabPage)Items[i]);
            }
            // Each node becomes a new tab captioned with its Label, holding a DynamicPanel bound
            // to Form and configured from the node's children.
            foreach (Galbenia.Windows.Common.ControlNode node in childNodes) {
                TabPage tp = new TabPage();
                tp.Caption = node.Label;
                AddTab(tp);
                DynamicPanel panel = new DynamicPanel();
                ((IFormInject)panel).SetForm(Form);
                Form.ApplyConfig(panel, node.ChildNodes, applyProperties);

                tp.Content = panel;
                InitTab(tp);
            }
        }

        /// <summary>
        /// Marks tabs generated by ApplyDynamicAreaTree, so the next call can find and remove them.
        /// </summary>
        private class DynamicPanel : VPanel {
            public DynamicPanel() {
            }
        }
    }
}
