/*
 * Shows a boolean value in each DataGrid cell. Editable cells get an InPlaceCheckBox, and
 * read-only ones get an ImageFrame showing a check shape. Values are read through DoGetCellValue
 * and ToggleButton.ToBool, and only true counts as checked. PrepareCellForEdit toggles the box on
 * a click inside it, or after a space-key entry, and writes the value to the DataController. It
 * also subscribes Click so later clicks write through, and commit or cancel unsubscribes. Keyboard
 * entry depends on grid event handlers, hooked once by EnsureOwningGrid, that track
 * _currentCheckBox and set _beganEditWithKeyboard before BeginEdit.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls {
	/// <summary>
	/// 表示 <see cref="DataGrid"/> 中的一列，该列的单元格显示复选框，用来指示列中的某些值是 true 还是 false。
	/// </summary>
	/// <seealso cref="Column" />
	public class CheckBoxColumn : Column {

		#region overrides




		/// <summary>
		/// 生成单元格中的显示值。
		/// </summary>
		/// <param name="row">单元格所在的行。</param>
		/// <param name="cell">要为其生成内容的单元格。</param>
		/// <param name="rowData">行数据源。</param>
		/// <returns>生成的元素。</returns>
		protected override FrameworkElement GenerateElement(DataGridRow row, DataGridCell cell, object rowData) {

			// A read-only column still gets a checkbox when IsUsedInBillGrid holds;
			// InitCheckBoxEnabled then disables it because ActualIsReadOnly is true.
			bool editable = !ActualIsReadOnly || IsUsedInBillGrid;
			if (editable) {
				bool beginEditWithKeyboard = false;
				// EnsureOwningGrid also hooks the grid events the first time. The cell counts as
				// current only when both indices are set and its row slot and column index match
				// the grid's current cell.
				if (EnsureOwningGrid()) {
					if (cell.RowIndex != -1 && cell.ColumnIndex != -1 &&
						cell.OwningRow != null && cell.OwningRow.Slot == OwningGrid.CurrentSlot &&
						cell.ColumnIndex == OwningGrid.CurrentColumnIndex) {
						beginEditWithKeyboard = true;
					}
				}

				InPlaceCheckBox checkbox = new InPlaceCheckBox();
				// The display checkbox ignores hit tests, so a mouse press reaches the cell and
				// starts editing, and the editing checkbox from GenerateEditingElement does the
				// toggling.
				checkbox.IsHitTestVisible = false;
				InitCheckBoxEnabled(checkbox, row);
				InitCheckBoxValue(checkbox, rowData);
				if (beginEditWithKeyboard) {
					// Recording the checkbox lets OwningGrid_KeyDown recognise a space press on
					// this cell as a keyboard edit.
					SetCurrentCheckBox(checkbox);
				}

				InitCheckBoxVisible(checkbox, row);
				return checkbox;
			} else {

				// Only show a shape if checked
				ImageFrame checkShape = new ImageFrame {
					ResourceRef = typeof(CheckBoxColumn),
					Url = "Themes/DataGrid/checkShape.png",
					Width = 7,
					Height = 7,
					HorizontalAlignment = HorizontalAlignment.Center,
					VerticalAlignment = VerticalAlignment.Center,
				};

				InitCheckShape(checkShape, rowData);
				InitCheckBoxVisible(checkShape, row);
				return checkShape;
			}
		}

		private void InitCheckBoxVisible(UIElement checkBox, DataGridRow row) {
			// Both grid conditions must hold, or the element is hidden. It stays in the cell, so a
			// later refresh can show it again.
			bool visible = OwningGrid.GetRowSelectable(row) && OwningGrid.GetRowCheckBoxVisible(row.Index, this);
			UIUtils.SetElementVisible(checkBox, visible);
		}


		/// <summary>
		/// 在单元格显示值重新显示之前对它进行刷新。
		/// </summary>
		/// <param name="element">单元格包含的元素。</param>
		/// <param name="rowData">行数据源。</param>
		/// <param name="row">当前行。</param>
		/// <param name="cell">当前单元格。</param>
		/// <exception cref="ArgumentNullException">参数 <paramref name="element" /> 为 null。</exception>
		/// <exception cref="DataGridException">提供的元素类型不是 <see cref="InPlaceCheckBox" />.</exception>
		protected internal override void RefreshCellContent(FrameworkElement element, object rowData, DataGridRow row, DataGridCell cell) {
			if (element == null) {
				throw new ArgumentNullException("element");
			}

			// Visibility is refreshed before the type check, for whichever element the cell holds.
			InitCheckBoxVisible(element, row);


			if (element is InPlaceCheckBox) {
				// 编辑
				InitCheckBoxValue((InPlaceCheckBox)element, rowData);
			    InitCheckBoxEnabled((InPlaceCheckBox)element, row);
			} else if (element is ImageFrame) {
				// 显示，只显示一个打钩的形状

				InitCheckShape((ImageFrame)element, rowData);

			} else {

				throw DataGridError.DataGrid.ValueIsNotAnInstanceOf("element", typeof(InPlaceCheckBox));
			}

		}

		/// <summary>
		/// 生成当列中的单元格位于编辑模式中时要显示的元素。
		/// </summary>
		/// <param name="cell">要为其生成编辑元素的单元格。</param>
		/// <param name="rowData">单元格所在的数据行。</param>
		/// <returns>生成的单元格。</returns>
		protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object rowData) {
			InPlaceCheckBox checkBox = new InPlaceCheckBox();
			// Press mode toggles on mouse down rather than on release.
			checkBox.ClickMode = ClickMode.Press;

			checkBox.Margin = new Thickness(0);

			InitCheckBoxVisible(checkBox, cell.OwningRow);
			InitCheckBoxValue(checkBox, rowData);
			return checkBox;

		}

		/// <summary>
		/// 初始化正在编辑的元素。
		/// </summary>
		/// <param name="element">要为其生成编辑元素的单元格。</param>
		/// <param name="rowData">单元格所在的数据行。</param>

		protected override void InitEditingElement(FrameworkElement element, object rowData) {
			// The direct cast expects the element made by GenerateEditingElement.
			InitCheckBoxValue((InPlaceCheckBox)element, rowData);
			
		}
	    /// <summary>
		/// 提交属性值，并让单元格不再处于编辑状态。
		/// </summary>
		/// <param name="editingElement">当前列正在使用的元素。</param>
		/// <param name="editingEventArgs">初始化编辑时引发的事件。参见 <see cref="DataGrid.BeginEdit" />.</param>
		/// <returns>改变前的值（未编辑的值）。如果未编辑过属性，则返回 null。</returns>
		protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs) {
			if (editingElement is InPlaceCheckBox) {
				InPlaceCheckBox editingCheckBox = (InPlaceCheckBox)editingElement;

				// This nullable value is returned when no toggle happens, and CancelCellEdit casts
				// it back to bool? to restore the box.
				object uneditedValue = editingCheckBox.IsChecked;

				// 确定用户点击后是否反转 editingCheckBox
				bool toggle = false;
				if (editingEventArgs is MouseButtonEventArgs) {

					// 用户点击，检查点击位置
					MouseButtonEventArgs m = (MouseButtonEventArgs)editingEventArgs;
					// The toggle happens only when the press lies inside the checkbox's own
					// bounds. For example, a press at (30, 8) on a 16x16 box falls outside, so the
					// cell enters edit without changing its value.
					Point position = m.GetPosition(editingCheckBox);
					Rect bounds = new Rect(0, 0, editingCheckBox.ActualWidth, editingCheckBox.ActualHeight);
					toggle = bounds.Contains(position);
				} else if (_beganEditWithKeyboard) {

					// 使用键盘进入编辑
					toggle = true;
					// The flag is cleared so that it applies to this one edit only.
					_beganEditWithKeyboard = false;
				}

				// InitEdit handlers may mark the row read-only, which disables the box and blocks
				// the toggle below.
				RaiseInitEdit(editingCheckBox, OwningGrid.EditingRow);
				// 如果编辑框可用则反转选中状态
				if (toggle && editingCheckBox.IsEnabled) {
					// A null state counts as unchecked, so null or false becomes true and true
					// becomes false.
					bool newValue = !(editingCheckBox.IsChecked == true);
					editingCheckBox.IsChecked = newValue;
					// The new value goes to the data controller at once, and RaiseChange's result
					// replaces the value returned as unedited.
					OwningGrid.DataController.SetCellValue(OwningGrid.EditingRow.Index, this, newValue);
					uneditedValue = RaiseChange(newValue, !newValue);
				}


				// 单击以后触发 UIDataChange
				BindClickEvent(editingCheckBox, true);


				return uneditedValue;
			}


			// Any other editing element yields false as its unedited value.
			return false;
		}
		private void BindClickEvent(InPlaceCheckBox editingCheckBox, bool bind) {
			if (bind) {
				editingCheckBox.Click += EditingCheckBox_Click;
			} else {
				editingCheckBox.Click -= EditingCheckBox_Click;
			}
		}

		private void EditingCheckBox_Click(object sender, EventArgs e) {
			// When Click fires, the box already shows its new state. This handler mirrors the
			// toggle path in PrepareCellForEdit but stores RaiseChange's result in UneditedValue.
			bool value = (sender as InPlaceCheckBox).IsChecked == true;
			OwningGrid.DataController.SetCellValue(OwningGrid.EditingRow.Index, this, value);
			UneditedValue = RaiseChange(value, !value);
		}

		protected internal override bool CommitCellEdit(FrameworkElement editingElement, int rowIndex) {
			// The base commit runs first, and the Click handler is removed whatever the commit
			// returns.
			bool commit = base.CommitCellEdit(editingElement, rowIndex);
			InPlaceCheckBox checkBox = editingElement as InPlaceCheckBox;
			if (checkBox != null) {
				BindClickEvent(checkBox, false);
			}
			return commit;
		}


		/// <summary>
		/// 取消编辑，用 uneditedValue 还原单元格的属性值。
		/// </summary>
		/// <param name="editingElement">当前列正在使用的元素。</param>
		/// <param name="uneditedValue">改变以前的值。</param>
		protected override void CancelCellEdit(FrameworkElement editingElement, object uneditedValue) {
			if (editingElement is InPlaceCheckBox) {
				((InPlaceCheckBox)editingElement).IsChecked = (Nullable<bool>)uneditedValue;
				BindClickEvent(((InPlaceCheckBox)editingElement), false);
			}
		}



		#endregion

		#region Owning Grid

		/// <summary>
		/// KeyDown sets _beganEditWithKeyboard and PrepareCellForEdit consumes it. _currentCheckBox
		/// is the display checkbox of the current cell, and _owningGrid is the grid whose events
		/// are hooked.
		/// </summary>
		private bool _beganEditWithKeyboard;
		private InPlaceCheckBox _currentCheckBox;
		private DataGrid _owningGrid;

		private void Columns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			if (e.Action == NotifyCollectionChangedAction.Remove) {
				// Unhooking happens only when this column is among the removed items. The field is
				// also cleared, so a later EnsureOwningGrid subscribes afresh.
				if (e.OldItems.Contains(this) && _owningGrid != null) {
					_owningGrid.Columns.CollectionChanged -= Columns_CollectionChanged;
					_owningGrid.CurrentCellChanged -= OwningGrid_CurrentCellChanged;
					_owningGrid.KeyDown -= OwningGrid_KeyDown;
					_owningGrid.LoadingRow -= OwningGrid_LoadingRow;
					_owningGrid = null;
				}
			}
		}


		#endregion

		#region InitEdit

		/// <summary>
		/// 要完成单元格编辑之前发生。
		/// </summary>
		public event EventHandler<ColumnInitEditEventArgs> InitEdit;


		private void InitCheckBoxEnabled(InPlaceCheckBox checkBox, DataGridRow row) {
			// The box is enabled only when the column is not read-only and the grid reports the
			// row enabled. InitEdit is raised only after that, so handlers can only disable the
			// box further.
			checkBox.IsEnabled = !ActualIsReadOnly && OwningGrid.GetRowEnabled(row.Index);
			if (checkBox.IsEnabled) {
				RaiseInitEdit(checkBox, row);
			}
		}

		private void RaiseInitEdit(InPlaceCheckBox checkBox, DataGridRow row) {
			// A local copy keeps the null check and the call on the same delegate.
			var initEdit = InitEdit;
			if (initEdit != null) {
				var e = new ColumnInitEditEventArgs(row.DataContext, row.Index, this);
				initEdit(this, e);
				if (e.IsReadOnly) {
					checkBox.IsEnabled = false;
				}
			}
		}

		private bool InitCheckBoxValue(InPlaceCheckBox checkBox, object rowData) {

			// 减少选框大小，和选择格有相同的显示大小
			checkBox.HorizontalAlignment = HorizontalAlignment.Center;
			checkBox.VerticalAlignment = VerticalAlignment.Center;

			bool newValue = GetIsChecked(rowData);

			// In a design tool IsChecked is left untouched, but the computed value is still
			// returned.
			if (!DesignerProperties.IsInDesignTool) {
				checkBox.IsChecked = newValue;
			}

			return newValue;
		}

		private void InitCheckShape(ImageFrame checkShape, object rowData) {

			// Ignore design mode

			if (!DesignerProperties.IsInDesignTool) {

				// Frame 1 is the shape to show for checked
				// Frame 0 is the shape to show for unchecked
				checkShape.ActiveFrame = GetIsChecked(rowData) ? 1 : 0;

                bool isChecked = GetIsChecked(rowData);
                // With the client setting on, an unchecked value replaces the Url so the check
                // image is not used. A checked value sets the image back, which matters when
                // RefreshCellContent reuses an element that was changed earlier.
                if (ClientSettings.CheckBoxColumnShowEmptyForFalse && !isChecked)
                {
                    checkShape.Url = "";
                }
                else
                {
                    if (isChecked)
                    {
                        checkShape.Url = "Themes/DataGrid/checkShape.png";
                    }
                }
			}
		}

	    private bool IsUsedInBillGrid
	    {
	        // True only when there is an owning grid and it has no pager.
	        get { return OwningGrid != null && !OwningGrid.HasPager; }
	    }

		private bool GetIsChecked(object rowData) {
			var valueObj = DoGetCellValue(rowData);
			Nullable<bool> value = Galbenia.Windows.Controls.Primitives.ToggleButton.ToBool(valueObj);
			// A null result from ToBool counts as unchecked.
			return value == true;
		}

		#endregion

		#region Events


		/// <summary>
		/// Returns true if the owning grid is set
		/// </summary>
		private bool EnsureOwningGrid() {
			if (OwningGrid != null) {
				// Only ever set OwningGrid once
				if (OwningGrid != _owningGrid) {
					_owningGrid = OwningGrid;
					_owningGrid.Columns.CollectionChanged += Columns_CollectionChanged;
					_owningGrid.CurrentCellChanged += OwningGrid_CurrentCellChanged;
					_owningGrid.KeyDown += OwningGrid_KeyDown;
					_owningGrid.LoadingRow += OwningGrid_LoadingRow;
				}
				return true;
			}
			return false;
		}


		private void OwningGrid_CurrentCellChanged(object sender, EventArgs e) {
			// Only focus changes into this column on a visible slot are tracked.
			if (OwningGrid != null && OwningGrid.FocusedColumn == this) {

				if (OwningGrid.IsSlotVisible(OwningGrid.CurrentSlot)) {

					// Find the current displayed cell and set our checkbox to be current (if applicable)
					DataGridRow row = OwningGrid.DisplayData.GetDisplayedElement(OwningGrid.CurrentSlot) as DataGridRow;
					if (row != null) {
						// A read-only cell holds an ImageFrame, so the cast yields null and clears
						// _currentCheckBox.
						InPlaceCheckBox checkBox = GetCellContent(row) as InPlaceCheckBox;
						SetCurrentCheckBox(checkBox);
					}
				}
			}
		}

		private void SetCurrentCheckBox(InPlaceCheckBox checkBox) {
			_currentCheckBox = checkBox;
		}

		private void OwningGrid_KeyDown(object sender, KeyEventArgs e) {
			if (e.Key == Key.Space && OwningGrid != null && OwningGrid.FocusedColumn == this) {

				DataGridRow row = OwningGrid.DisplayData.GetDisplayedElement(OwningGrid.CurrentSlot) as DataGridRow;
				if (row != null) {
					InPlaceCheckBox checkBox = GetCellContent(row) as InPlaceCheckBox;
					// Editing starts only when the focused cell's content is the checkbox recorded
					// as current.
					if (checkBox == _currentCheckBox) {

						// If the current element has focus then we must be trying to enter the control
						// using the keyboard
						_beganEditWithKeyboard = true;
						OwningGrid.BeginEdit();
						return;
					}
				}
			}

			// Any other key, or a space press elsewhere, clears the flag so a later BeginEdit does
			// not toggle.
			_beganEditWithKeyboard = false;
		}

		private void OwningGrid_LoadingRow(object sender, DataGridRowEventArgs e) {
			if (OwningGrid != null) {

				// A loading row may carry reused content, so its visibility and enabled state are
				// computed again for the new row.
				InPlaceCheckBox checkBox = GetCellContent(e.Row) as  InPlaceCheckBox;
				if (checkBox != null) {
					InitCheckBoxVisible(checkBox, e.Row);
					InitCheckBoxEnabled(checkBox, e.Row);
					if (OwningGrid.CurrentColumnIndex == Index && OwningGrid.CurrentSlot == e.Row.Slot) {
						SetCurrentCheckBox(checkBox);
					}
				}
			}
		}
		#endregion




		public CheckBoxColumn() {
			// New columns center both header and cell content and disable filtering.
			HeaderAlign = HorizontalAlignment.Center;
			TextAlign = HorizontalAlignment.Center;
			AllowFilter = false;
		}
	}
}
