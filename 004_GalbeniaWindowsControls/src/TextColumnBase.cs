/*
 * Base for grid columns that show a cell as a TextBlock and edit it with an EditBase control
 * supplied by subclasses. All cell text goes through DoGetCellText: DoGetCellValue reads the
 * value, GetCellValue handlers may replace it, then it is formatted by ReplaceText, the selector
 * text or the display/hint/report virtual, and GetDisplayText handlers may change the result. When
 * the owning grid reports expand info for a row, the TextBlock is wrapped in a Grid with an
 * optional expand icon and an indent for its level, and RefreshCellContent reuses and adjusts that
 * layout. Auto-merged cells show text only in the middle rows of a merged group. During editing,
 * GenerateEditingElement and InitEditingElement load the value, PrepareCellForEdit raises InitEdit
 * and sets focus, and CancelCellEdit restores the saved value.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 文本单元格类型的列基类。
    /// </summary>
    /// <seealso cref="Column"/>
    public abstract class TextColumnBase : Column, IInPlaceOwner, INeedCellHintColumn {
        /// <summary>
        /// Width in pixels of the expand icon slot, used both as the text block's left margin
        /// inside the wrapper Grid and as the indent for each extra level.
        /// </summary>
        private const int iconWidth = 12;

        /// <summary>
        /// 绑定自定义列时，该自定义列是否展开的图标样式。
        /// </summary>
        internal const int CellIconTag = 20110106;

        /// <summary>
        /// 创建行内编辑控件。
        /// </summary>
        protected abstract EditBase CreateEditingControl();

        /// <summary>
        /// 发生在获取单元格的值之后。
        /// </summary>
        /// <seealso cref="GetDisplayText"/>
        public event EventHandler<ColumnGetCellValueEventArgs> GetCellValue;

        /// <summary>
        /// 发生在获取单元格的显示文本之后。使用<see cref="ColumnGetDisplayTextEventArgs.Text"/>更改可以修改文本。
        /// </summary>
        /// <seealso cref="GetCellValue"/>
        /// <seealso cref="ColumnGetDisplayTextEventArgs.Value"/>
        public event EventHandler<ColumnGetDisplayTextEventArgs> GetDisplayText;

        /// <summary>
        /// 发生在提交单元格更改之后。
        /// </summary>
        public event EventHandler LostFocus;

        /// <summary>
        /// 展示单元格内容时所生成的元素。
        /// </summary>
        /// <param name="row">显示单元格内容的数据行。</param>
        /// <param name="cell">展示内容的不可编辑单元格。</param>
        /// <param name="rowData">展示的内容的来源。</param>
        protected override FrameworkElement GenerateElement(DataGridRow row, DataGridCell cell, object rowData) {
            //初始化TextBlock
            TextBlock textBlock = new TextBlock();
            // The font is set up before InitElement, which then sets the margins, alignment,
            // wrapping, color and text.
            UISkin.InitTextBlockFontFull(textBlock, TextBlockKind.GridCell);
            InitElement(textBlock, rowData, row.Index, cell);
            RowColumnExpandInfo info;
            // Only rows the grid reports expand info for get the Grid wrapper; other rows use the
            // bare TextBlock.
            if (GetRowExpandInfo(row.Index, out info)) {
                return CreateGrid(textBlock, info);
            }
            return textBlock;
        }

        private bool GetRowExpandInfo(int rowIndex, out RowColumnExpandInfo info) {
            info = null;
            // With no owning grid, this returns false and info stays null.
            return OwningGrid != null && OwningGrid.GetRowColumnExpandInfo(rowIndex, this, out info);
        }

        private static FrameworkElement CreateGrid(FrameworkElement element, RowColumnExpandInfo info) {
            Grid grid = new Grid();
            // A null IsExpanded still gives the indented Grid, but with no icon.
            if (info.IsExpanded.HasValue) {
                System.Windows.Controls.Image icon = CreateIconForTextBlock();
                InitIcon(icon, info.IsExpanded.Value);
                grid.Children.Add(icon);
            }
            // Left alignment keeps the text at the start of its slot just after the icon.
            element.HorizontalAlignment = HorizontalAlignment.Left;
            // The icon, when present, is child 0 and the text is last; RefreshGridContent relies
            // on this order when it indexes Children.
            grid.Children.Add(element);

            InitGrid(grid, info.Level, element);
            return grid;
        }

        private static System.Windows.Controls.Image CreateIconForTextBlock() {
            // The image is marked with CellIconTag as its Tag and shows a hand cursor.
            return new System.Windows.Controls.Image {
                Tag = CellIconTag,
                Stretch = System.Windows.Media.Stretch.None,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, -1, 0, 0),
                Cursor = System.Windows.Input.Cursors.Hand
            };
        }

        private static void InitGrid(Grid grid, int level, FrameworkElement textBlock) {
            // Levels 0 and 1 both give a left margin of 3, and each higher level adds 12; for
            // example, level 3 gives 3 + 2 * 12 = 27.
            double left = 3;
            if (level >= 1) {
                left += (level - 1) * iconWidth;
            }
            grid.Margin = new Thickness(left, 0, 0, 0);
            // This replaces the margin InitElement set on the text block, so InitGrid must run
            // after InitElement.
            textBlock.Margin = new Thickness(iconWidth, 0, 0, 0);
        }

        private static void InitIcon(System.Windows.Controls.Image icon, bool isExpanded) {
            // An expanded row shows the collapse image and a collapsed row shows the expand image.
            var themeName = isExpanded ? "collapseIcon.png" : "expandIcon.png";
            icon.Source = UIUtils.GetImageSource(typeof(DataGrid), "Themes/DataGrid/" + themeName);
        }

        /// <summary>
        /// 初始化ELEMENT
        /// </summary>
        /// <param name="textBlock"></param>
        /// <param name="rowData"></param>
        /// <param name="rowIndex"></param>
        /// <param name="cell"></param>
        protected void InitElement(TextBlock textBlock, object rowData, int rowIndex, DataGridCell cell) {
            // When all grid lines are drawn, the top margin is 1 instead of 2.
            if (OwningGrid != null && OwningGrid.GridLinesVisibility == DataGridGridLinesVisibility.All) {
                textBlock.Margin = new Thickness(3, 1, 5, 1);
            }
            else {
                textBlock.Margin = new Thickness(3, 2, 5, 1);
            }

            textBlock.HorizontalAlignment = TextAlign;
            textBlock.VerticalAlignment = VerticalAlignment.Center;

            // Word wrap comes from RealWordWrap, so a column setting of null falls back to the
            // grid's setting.
            textBlock.TextWrapping = RealWordWrap ? TextWrapping.Wrap : TextWrapping.NoWrap;

            // An empty TextColor leaves the foreground from the skin as it is.
            if (!string.IsNullOrEmpty(TextColor)) {
                textBlock.Foreground = ColorUtils.CreateSolidColorBrush(TextColor);
            }

            //设计时不可获取值，因为可能DataGridDesigner绑定的数据源变了(Bug 13817)
            if (!DesignerProperties.IsInDesignTool) {
                // At design time no text is assigned at all, so the block keeps whatever text it
                // had.
                string text = null;
                bool needShowText = true;
                // Merge logic runs only for visible auto-merge columns; otherwise needShowText
                // stays true.
                if (AutoMerge && IsVisible) {
                    needShowText = GetNeedShowTextForCellMerge(rowIndex, textBlock, cell);
                }
                if (needShowText) {
                    object value = DoGetCellValue(rowData);
                    text = DoGetCellText(value, rowData, rowIndex, CellTextKind.DisplayText);
                    // Empty formatted text is treated the same as a hidden merged row.
                    needShowText = !string.IsNullOrEmpty(text);
                }
                // Both hidden merged rows and empty text get a single space, not an empty string.
                textBlock.Text = needShowText ? text : " ";
            }
        }

        private bool GetNeedShowTextForCellMerge(int rowIndex, TextBlock textBlock, DataGridCell cell) {
            // If there is no merge info, or no item for this row index, the cell is left blank.
            if (!HasMergeInfo || MergeInfo.Items.Length <= rowIndex) {
                return false;
            }
            ColumnCellMergeItem mergeItem = MergeInfo.Items[rowIndex];
            // A Span of 1 is an unmerged cell and shows its text normally.
            if (mergeItem.Span == 1) {
                return true;
            }
            // A Span of 2 or more marks the first row of a group; it shows text only when the
            // group has exactly two rows, placed as the upper half, and the second row of such a
            // group reaches the even-span branch below.
            if (mergeItem.Span >= 2) {
                bool isUp = (mergeItem.Span == 2);
                if (isUp) {
                    InitTextBlockForCellMerge(cell, textBlock, true);
                }
                return isUp;
            }
            else {
                ColumnCellMergeItem first = mergeItem.FirstItem;
                if (first == null) {
                    return true;
                }
                // In an odd group the middle row shows the text; for example, a Span of 5 shows it
                // at GroupIndex 2.
                if (first.Span % 2 == 1) {
                    return (mergeItem.GroupIndex == (first.Span - 1) / 2);
                }
                else {
                    // In an even group the two middle rows both show the text; for example, a Span
                    // of 4 gives middleIndex 1, so GroupIndex 1 is the upper row and GroupIndex 2
                    // the lower row.
                    int middleIndex = first.Span / 2 - 1;
                    bool isUp = mergeItem.GroupIndex == middleIndex;
                    bool isDown = mergeItem.GroupIndex == (middleIndex + 1);
                    bool isShow = isUp || isDown;
                    if (isShow) {
                        InitTextBlockForCellMerge(cell, textBlock, isUp);
                    }
                    return isShow;
                }
            }
        }

        private static void InitTextBlockForCellMerge(DataGridCell cell, TextBlock textBlock, bool isUp) {
            // A fixed row height of 21 is used for merged rows.
            const double cellMergedHeight = 21;
            var rect = textBlock.Margin;
            if (isUp) {
                cell.Height = cellMergedHeight;
                textBlock.VerticalAlignment = VerticalAlignment.Top;

                double fontHeight = Math.Ceiling(UISkin.CurrentDataGridTextHeight);
                // The upper row pushes its text down toward the boundary; for example, a text
                // height of 15.2 rounds up to 16, giving a top margin of 21 - 8 = 13.
                double standardTopOffsetAfterMerge = cellMergedHeight - fontHeight / 2;
                textBlock.Margin = new Thickness(rect.Left, standardTopOffsetAfterMerge, rect.Right, 0);
            }
            else {
                double targetTopOffsetAfterMerge = -cellMergedHeight;
                // The lower row pulls its text up by one row height, so a top margin of 2 becomes
                // -19, bringing it to the shared boundary.
                textBlock.Margin = new Thickness(rect.Left, rect.Top + targetTopOffsetAfterMerge, rect.Right, rect.Bottom);
            }
        }

        internal override string GetCellText(int rowIndex) {
            // The row's record is fetched from the DataController by index, then formatted as
            // display text.
            object rowData = this.DataController.GetRecord(rowIndex);
            object value = DoGetCellValue(rowData);
            return DoGetCellText(value, rowData, rowIndex, CellTextKind.DisplayText);
        }

        /// <summary>
        /// 获取报表文本。
        /// </summary>
        protected override string GetReportText(object rowData, int rowIndex, out object value) {
            // The raw value is passed back through the out parameter alongside the formatted
            // report text.
            value = DoGetCellValue(rowData);
            return DoGetCellText(value, rowData, rowIndex, CellTextKind.ReportText);
        }

        #region INeedCellHintColumn 成员

        bool INeedCellHintColumn.NeedCellHint {
            // A hint is needed only when the text does not wrap and may be cut off.
            get { return !RealWordWrap; }
        }

        string INeedCellHintColumn.GetCellHintText(DataGridRow row) {
            // The row's DataContext is used as the record for the hint.
            object rowData = row.DataContext;
            object value = DoGetCellValue(rowData);
            return DoGetCellText(value, rowData, row.Index, CellTextKind.HintText);
        }

        #endregion

        private bool RealWordWrap {
            get {
                // When WordWrap is null, the grid's WordWrap is used, or true if there is no
                // owning grid.
                return WordWrap ?? (OwningGrid != null ? OwningGrid.WordWrap : true);
            }
        }

        /// <summary>
        /// 获取或设置一个值，用于指定文本列是否自动换行。
        /// </summary>
        /// <remarks>
        /// 该属性的默认值为 Null，此时将使用 <see cref="DataGrid.WordWrap"/> 属性来确定。
        /// </remarks>
        /// <seealso cref="DataGrid.WordWrap"/>
        [TypeConverter(typeof(NullableBoolConverter))]
        public bool? WordWrap { get; set; }

        /// <summary>
        /// 当开始编辑时，将已设置替换文本的单元格的内容替换为替换文本，以便用户编辑该单元格。
        /// </summary>
        public bool ShowReplaceTextBeginEdit { get; set; }

        private string DoGetCellText(object value, object rowData, int rowIndex, CellTextKind textKind) {
            // The value a handler sets is the one that is formatted and passed on to
            // GetDisplayText handlers.
            EventHandler<ColumnGetCellValueEventArgs> getCellValue = GetCellValue;
            if (getCellValue != null) {
                var args = new ColumnGetCellValueEventArgs(rowData, rowIndex, this, value);
                getCellValue(this, args);
                value = args.Value;
            }

            // A non-empty ReplaceText overrides formatting for every text kind.
            string text = ReplaceText;
            if (string.IsNullOrEmpty(text)) {
                // Selector columns take their text from the row-based overload, ignoring both the
                // value and textKind.
                if (this is ISelectorColumn) {
                    // 检查动态Lookup字段若有指定Text字段属性则直接显示该字段
                    text = DoGetCellText(rowData);
                }
                else {
                    switch (textKind) {
                        case CellTextKind.HintText:
                            text = DoGetHintText(value);
                            break;

                        case CellTextKind.ReportText:
                            text = DoGetReportText(value);
                            break;

                        default:
                            text = DoGetDisplayText(value);
                            break;
                    }
                }
            }
            else if (value == null && (
                !ClientSettings.GridColumnUseReplaceTextForNull
                || DataGridDataController.IsEmptyItem(rowData))) {
                // ReplaceText gives way to an empty string for a null value unless
                // ClientSettings.GridColumnUseReplaceTextForNull is set, and it always gives way
                // for the controller's empty item row.
                text = string.Empty;
            }

            // The last handlers see the resolved text and may replace it.
            EventHandler<ColumnGetDisplayTextEventArgs> getDisplayText = GetDisplayText;
            if (getDisplayText != null) {
                var args = new ColumnGetDisplayTextEventArgs(rowData, rowIndex, this, value, text);
                getDisplayText(this, args);
                text = args.Text;
            }

            return text;
        }

        /// <summary>
        /// 获取符合当低语言的显示文本。
        /// </summary>
        /// <param name="value">要显示文本的值。</param>
        protected virtual string DoGetDisplayText(object value) {
            return UIUtils.ValueToStr(value);
        }

        /// <summary>
        /// 获取符合当低语言的显示文本。
        /// </summary>
        /// <param name="value">要显示文本的值。</param>
        /// <param name="isApplySysConfig">是否应用系统级客户化配置。</param>
        protected virtual string DoGetDisplayText(object value, bool isApplySysConfig) {
            // This overload ignores isApplySysConfig, and DoGetCellText calls only the
            // single-argument form.
            return UIUtils.ValueToStr(value);
        }

        /// <summary>
        /// 获取 Hint 显示文本。
        /// </summary>
        protected virtual string DoGetHintText(object value) {
            // By default hints use the display format; TextColumn overrides this.
            return DoGetDisplayText(value);
        }

        /// <summary>
        /// 获取报表文本。
        /// </summary>
        protected virtual string DoGetReportText(object value) {
            // By default reports use the display format.
            return DoGetDisplayText(value);
        }

        /// <summary>
        /// 刷新单元格内容。
        /// </summary>
        /// <param name="element">要刷新的元素。</param>
        /// <param name="rowData">要刷新的单元格的来源于 <see cref="DataGrid.DataController"/> 的数据项。</param>
        /// <param name="row">要刷新的单元格的来源于 <see cref="DataGrid.DataController"/> 的数据项在的数据行。</param>
        /// <param name="cell">要刷新的单元格。</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="element"/> 为 Null 。</exception>
        /// <exception cref="System.NotImplementedException"><paramref name="element"/> 不是字符串列元素或编辑控件。</exception>
        protected internal override void RefreshCellContent(FrameworkElement element, object rowData, DataGridRow row, DataGridCell cell) {
            if (element == null) {
                throw new ArgumentNullException("element");
            }

            // A bare TextBlock is refreshed in place and gets a Grid wrapper only if the row now
            // has expand info.
            if (element is TextBlock) {
                InitElement((TextBlock)element, rowData, row.Index, cell);

                RowColumnExpandInfo info;
                if (GetRowExpandInfo(row.Index, out info)) {
                    // The TextBlock is detached from the cell first because a WPF element can have
                    // only one parent, and CreateGrid adds it as a child.
                    cell.Content = null;
                    cell.Content = CreateGrid(element, info);
                }
            }
            else if (element is Grid) {
                RefreshGridContent((Grid)element, rowData, row.Index, cell);
            }
            else if (element is EditBase) {
                // The editor is reloaded from the record, and the raw value becomes the unedited
                // value only while IsRaisingChange is true.
                object uneditedValue = InitControlValue((EditBase)element, rowData);
                if (IsRaisingChange) {
                    UneditedValue = uneditedValue;
                }
            }
            else if (element.GetType().Name == "RowDeleteButton") {
                return;
            }
            else {
                throw new NotImplementedException("element is " + element.GetType().Name);
            }
        }

        internal override void ApplySkinConfig(FrameworkElement element, InternalSkinConfigData skinConfig) {
            if (element is TextBlock) {
                // Only bare TextBlocks are re-skinned; the Grid wrapper gets no skin update here.
                UISkin.InitTextBlockFontFull((TextBlock)element, TextBlockKind.GridCell, skinConfig);
            }
            else if (element is Grid) {// TreeListControlDataGrid
            }
        }

        private void RefreshGridContent(Grid grid, object rowData, int rowIndex, DataGridCell cell) {
            RowColumnExpandInfo info;
            TextBlock textBlock;
            if (GetRowExpandInfo(rowIndex, out info)) {
                if (info.IsExpanded.HasValue) {
                    // A single child means there is no icon yet, so one is inserted at index 0 to
                    // keep the icon-first order.
                    if (grid.Children.Count == 1) {
                        System.Windows.Controls.Image icon = CreateIconForTextBlock();
                        grid.Children.Insert(0, icon);
                    }
                    InitIcon((System.Windows.Controls.Image)grid.Children[0], info.IsExpanded.Value);
                    textBlock = (TextBlock)grid.Children[1];
                }
                else {
                    // An icon left over from an earlier state is removed when IsExpanded is now
                    // null.
                    if (grid.Children.Count == 2) {
                        grid.Children.RemoveAt(0);
                    }
                    textBlock = (TextBlock)grid.Children[0];
                }
                // InitElement runs before InitGrid so that InitGrid's 12-pixel left margin on the
                // text is the one that stays.
                InitElement(textBlock, rowData, rowIndex, cell);
                InitGrid(grid, info.Level, textBlock);
            }
            else {
                if (grid.Children.Count == 2) {
                    grid.Children.RemoveAt(0);
                }
                textBlock = (TextBlock)grid.Children[0];
                // Without expand info the wrapper's indent is cleared, and InitElement resets the
                // text margin.
                grid.Margin = new Thickness(0, 0, 0, 0);
                InitElement(textBlock, rowData, rowIndex, cell);
            }
        }

        void IInPlaceOwner.FocusNext(bool shift) {
            if (OwningGrid != null) {
                // Tab navigation from the in-place editor is passed to the grid, and nothing
                // happens if there is no grid.
                OwningGrid.FocusNextCell(shift);
            }
        }

        void IInPlaceOwner.CommitChange() {
            if (OwningGrid != null) {
                // Committing from the editor ends the edit on the grid.
                OwningGrid.EndEdit();
            }
        }

        /// <summary>
        /// 在进入单元格编辑模式时所生成的元素。
        /// </summary>
        /// <param name="cell">进入编辑模式的单元格。</param>
        /// <param name="rowData">进入编辑模式的内容的来源。</param>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object rowData) {
            EditBase result = CreateEditingControl();
            result.IsInPlace = true;
            // The column becomes the editor's in-place owner, so that owner's FocusNext and
            // CommitChange calls go to the grid.
            result.InPlaceOwner = this;
            result.IsTabOnEnter = false;
            result.HorizontalAlignment = HorizontalAlignment.Stretch;
            result.VerticalAlignment = VerticalAlignment.Stretch;
            result.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(170, 204, 242, 255));
            result.BorderThickness = new Thickness(0);
            UISkin.InitInplaceTextEditPadding(result);
            result.FontSize = 12;
            ((IFormInject)result).SetForm(OwningGrid.Form);
            // At design time the value is loaded only when the column has a data field.
            if (HasDataField || !DesignerProperties.IsInDesignTool) {
                InitControlValue(result, rowData);
            }
            return result;
        }

        /// <summary>
        /// 在提交完成单元格更改后执行操作。
        /// </summary>
        protected internal override void DoAfterCommitCellEdit() {
            // Base commit handling runs first, then the LostFocus event is raised.
            base.DoAfterCommitCellEdit();

            EventHandler lsf = LostFocus;
            if (lsf != null) {
                lsf(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 初始化单元格将要进入编辑状态时所调用的编辑元素。
        /// </summary>
        /// <param name="element">进入编辑状态时所调用的编辑元素。</param>
        /// <param name="rowData">编辑元素的数据源。</param>
        protected override void InitEditingElement(FrameworkElement element, object rowData) {
            // The same design-time rule as in GenerateEditingElement decides whether the value is
            // loaded.
            if (HasDataField || !DesignerProperties.IsInDesignTool) {
                InitControlValue((EditBase)element, rowData);
            }
        }

        private object InitControlValue(EditBase control, object rowData) {
            object value = DoGetCellValue(rowData);
            bool empty = string.IsNullOrEmpty(Convert.ToString(value));// 避免"0"也被置为null
            // With ShowReplaceTextBeginEdit set, a non-empty value is shown in the editor as
            // ReplaceText, while a null or empty value is kept as it is.
            control.Value = ShowReplaceTextBeginEdit && !empty ? (object)ReplaceText : value;
            if (this is ISelectorColumn) {
                // Selector editors also get the lookup's display text as their Text.
                string displayValue = DoGetCellText(rowData);
                control.Text = displayValue;
            }
            // The raw value is returned, not ReplaceText, so RefreshCellContent stores the real
            // value as the unedited value.
            return value;
        }

        /// <summary>
        /// 发生在单元格开始编辑时。
        /// </summary>
        public event EventHandler<ColumnInitEditEventArgs> InitEdit;

        /// <summary>
        /// 准备 <see cref="DataGrid"/> 单元格进行编辑的状态。
        /// </summary>
        /// <param name="editingElement">编辑中的元素。</param>
        /// <param name="editingEventArgs">有关用于打开编辑的事件的信息（如果有）。</param>
        /// <returns>附加到单元格的未编辑值，用于恢复编辑完成之前的行为。</returns>
        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs) {
            EditBase control = editingElement as EditBase;
            if (control != null) {
                RaiseInitEdit(control);
                // The unedited value is read after the InitEdit handlers run.
                object uneditedValue = control.Value;
                FocusControl(control);
                return uneditedValue;
            }
            return null;
        }

        private void FocusControl(EditBase control) {
            // Focus is set only when there is a grid and its form is active.
            if (OwningGrid == null || !OwningGrid.Form.IsActive) {
                return;
            }
            control.Focus();
        }

        private void RaiseInitEdit(EditBase control) {
            EventHandler<ColumnInitEditEventArgs> ie = InitEdit;
            if (ie != null) {
                // The row comes from the grid's selected row, so when handlers exist this assumes
                // an owning grid with a selected row.
                DataGridRow row = OwningGrid.SelectedRow;
                var args = new ColumnInitEditEventArgs(row.DataContext, row.Index, this);
                ie(this, args);
                if (args.IsReadOnly) {
                    IEditControlSetReadOnly editControl = control as IEditControlSetReadOnly;
                    // A read-only request needs an editor that implements IEditControlSetReadOnly;
                    // otherwise this throws.
                    if (editControl == null) {
                        throw new InvalidOperationException("InitEdit 事件不支持 " + this.GetType().FullName);
                    }
                    editControl.IsReadOnly = true;
                    // A read-only editor still raises Enter presses.
                    editControl.AllowRaiseEnterPressIfReadOnly = true;
                }
            }
        }

        /// <summary>
        /// 取消单元格编辑并将单元格的值返回到其原始值的状态。
        /// </summary>
        /// <param name="editingElement">编辑中的元素。</param>
        /// <param name="uneditedValue">附加到单元格的未编辑值，用于恢复编辑完成之前的行为。</param>
        protected override void CancelCellEdit(FrameworkElement editingElement, object uneditedValue) {
            EditBase control = editingElement as EditBase;
            if (control != null) {
                // A non-EditBase element is left unchanged.
                control.Value = uneditedValue;
            }
        }


        /// <summary>
        /// Selects which formatter DoGetCellText uses.
        /// </summary>
        private enum CellTextKind {
            DisplayText = 0,
            HintText = 1,
            ReportText = 2
        }
    }

    /// <summary>
    /// 文本编辑型的列类型的基类。
    /// </summary>
    /// <seealso cref="Column"/>
    /// <seealso cref="TextEditBase"/>
    public abstract class TextEditColumnBase : TextColumnBase {
        /// <summary>
        /// 获取或设置编辑器允许输入的最大字符数。
        /// </summary>
        /// <seealso cref="TextEditBase.MaxLength"/>
        public int MaxLength {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置编辑器允许输入的最大字节数。
        /// 在中文环境下，一个汉字或一个全的标点符号等于2个字节，而一个数字或半角的标点符号等于1个字节。
        /// 另外，换行符（\r\n）占1个字节。
        /// </summary>
        /// <seealso cref="TextEditBase.MaxByteLength"/>
        public int MaxByteLength {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置末能通过用户界面交互输入的字符集。
        /// </summary>
        /// <seealso cref="TextEditBase.FilterChars"/>
        public string FilterChars {
            get;
            set;
        }

        /// <summary>
        /// 处理列对话框关闭时的处理是否要当前控件获得焦点。
        /// </summary>
        /// <param name="restoreFocus">是否还原焦点。</param>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        protected internal void HandleColumnRestoreFocus(bool restoreFocus) {
            // With restoreFocus set and a modal dialog open, focus is put off until that dialog
            // closes; with no dialog, focus is set only when the cell is not being edited.
            if (restoreFocus) {
                Form dialog = PageManager.ActiveModalForm;
                if (dialog != null) {
                    dialog.Closed += (sender2, e2) => Focus();
                }
                else if (!IsEditing) {
                    // 当前不在编辑模式
                    Focus();
                }
            }
        }
    }
}
