using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;


namespace Galbenia.Windows.Controls.Primitives
{
	/// <summary>
	/// Presents a DataGridColumnHeaderFooter cell for a DataGrid.  The
	/// DataGridColumnHeadersPresenter uses DataGridColumnHeaderFooter
	/// cells to display column headers.
	/// </summary>
	public abstract class DataGridColumnHeaderFooter : ContentControl
	{
		private Rectangle _verticalSeparator;
		/// <summary>
		/// This keeps the fill from the template, so the separator can go back to it once this
		/// column is no longer the last frozen one.
		/// </summary>
		private Brush _oldVerticalSeparatorFill;

		#region Construction

		/// <summary>
		/// Creates a new DataGridColumnHeaderFooter instance.
		/// </summary>
		public DataGridColumnHeaderFooter()
		{
			MinHeight = 20;
		}

		#endregion Construction

		#region Data

		internal int ColumnIndex
		{
			get
			{
				// This is -1 while no column is attached.
				return OwningColumn == null ? -1 : OwningColumn.Index;
			}
		}

		internal DataGrid OwningGrid
		{
			get
			{
				return OwningColumn != null && OwningColumn.OwningGrid != null ? OwningColumn.OwningGrid : null;
			}
		}

		[OptionalProperty]
		internal Column OwningColumn { get; set; }

		#endregion Data

		#region SeparatorVisibility

		/// <summary>
		/// Gets or sets the visibility state of the vertical separator.
		/// </summary>
		public Visibility SeparatorVisibility
		{
			get
			{
				return (Visibility)GetValue(SeparatorVisibilityProperty);
			}

			set
			{
				SetValue(SeparatorVisibilityProperty, value);
			}
		}

		/// <summary>
		/// Identifies the SeparatorVisibility dependency property.
		/// </summary>
		public static readonly DependencyProperty SeparatorVisibilityProperty =
				DependencyProperty.Register(
						"SeparatorVisibility",
						typeof(Visibility),
						typeof(DataGridColumnHeaderFooter),
						new PropertyMetadata(OnSeparatorVisibilityPropertyChanged));

		/// <summary>
		/// This is the requested visibility. The property value itself may be collapsed for the
		/// last column, so each update starts from this field.
		/// </summary>
		private Visibility _desiredSeparatorVisibility;
		private static void OnSeparatorVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			DataGridColumnHeaderFooter c = (DataGridColumnHeaderFooter)d;
			// Changes made while handlers are suspended leave the requested value unchanged.
			if (!d.AreHandlersSuspended())
			{
				c._desiredSeparatorVisibility = (Visibility)e.NewValue;
				if (c.OwningGrid != null)
				{
					c.UpdateSeparatorVisibility(c.OwningGrid.ColumnsInternal.LastVisibleColumn, c.OwningGrid.ColumnsInternal.LastVisibleFrozenColumn);
				}
				else
				{
					// With no grid, nothing is treated as last or frozen, so the separator keeps
					// its template fill and the requested visibility.
					c.UpdateSeparatorVisibility(null, null);
				}
			}
		}

		/// <summary>
		/// Called when we have just started running
		/// the Style/ControlTemplate for this visual.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// If the template has no VerticalSeparator, only visibility is managed. A part of
			// another type makes the cast throw.
			_verticalSeparator = (Rectangle)GetTemplateChild("VerticalSeparator");
			if (_verticalSeparator != null)
			{
				this._oldVerticalSeparatorFill = _verticalSeparator.Fill;
			}
		}

		internal void UpdateSeparatorVisibility(Column lastVisibleColumn, Column lastVisibleFrozenColumn)
		{
			if (_verticalSeparator != null)
			{
				Brush fillShouldBe = _oldVerticalSeparatorFill;
				//冻结列的右侧显示为冻结线颜色
				if (lastVisibleFrozenColumn != null && lastVisibleFrozenColumn == this.OwningColumn)
				{
					fillShouldBe = DataGrid.FrozenLineBrush;
				}
				// The fill is assigned only when it changes, to avoid needless property updates.
				if (fillShouldBe != _verticalSeparator.Fill)
				{
					_verticalSeparator.Fill = fillShouldBe;
				}
			}
			Visibility separatorShouldBe = _desiredSeparatorVisibility;
			// The last visible column collapses its separator only while the filler column is
			// inactive.
			if (OwningColumn != null && OwningGrid != null && _desiredSeparatorVisibility == Visibility.Visible && OwningColumn == lastVisibleColumn && !OwningGrid.ColumnsInternal.FillerColumn.IsActive)
			{
				separatorShouldBe = Visibility.Collapsed;
			}
			if (SeparatorVisibility != separatorShouldBe)
			{
				// The value is written without the change handler, so the requested visibility
				// survives this collapse.
				this.SetValueNoCallback(SeparatorVisibilityProperty, separatorShouldBe);
			}
		}

		#endregion SeparatorVisibility

		#region NormalBackground

		/// <summary>
		/// Gets or sets the brush used to paint the background when the
		/// cell is not pressed or sorted.
		/// </summary>
		public Brush NormalBackground
		{
			get
			{
				return (Brush)GetValue(NormalBackgroundProperty);
			}
			set
			{
				SetValue(NormalBackgroundProperty, value);
			}
		}

		/// <summary>
		/// Identifies the NormalBackground dependency property.
		/// </summary>
		public static readonly DependencyProperty NormalBackgroundProperty =
				DependencyProperty.Register(
						"NormalBackground",
						typeof(Brush),
						typeof(DataGridColumnHeaderFooter),
						null);

		#endregion NormalBackground
	}
}
