/*
 * Holds layout sizes shared by tab controls, MDI panels and data grids. Two paddings are read once
 * from the current theme, fall back to a built-in Thickness when the theme has none, and are then
 * cached.
 */
using System.Windows;
using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Common {
	internal static class UIConsts {
		internal static readonly Thickness PageControlBorderThickness = new Thickness(1);
		internal static double PageControlTabHeaderHeight = 21;
		internal const double PageControlContentPadding = 10;
		/// <summary>
		/// Content padding plus both side borders: 10 + 1 + 1 = 12.
		/// </summary>
		internal static double PageControlHSpace {
			get {
				return PageControlContentPadding + PageControlBorderThickness.Left + PageControlBorderThickness.Right;
			}
		}

		private static Thickness? mdiPanelTabPadding;
		/// <summary>
		/// Cached after the first read, so a later theme change is not seen. With the default (3,
		/// 0, 0, 0), MDIPanelTabHeaderHeight is 21 + 0 + 0 = 21.
		/// </summary>
		internal static Thickness MDIPanelTabHeaderPadding {
			get {
				if (mdiPanelTabPadding == null) {
					mdiPanelTabPadding = Theme.Current.FindResource<Thickness?>("MDIPanel.TabPadding");
					mdiPanelTabPadding = (mdiPanelTabPadding != null) ? mdiPanelTabPadding.Value : new Thickness(3, 0, 0, 0);
				}
				return mdiPanelTabPadding.Value;
			}
		}
		internal static double MDIPanelTabHeaderHeight {
			get {
				return PageControlTabHeaderHeight + MDIPanelTabHeaderPadding.Top + MDIPanelTabHeaderPadding.Bottom;
			}
		}

		internal const double VScrollBarWidth = 17;

		private static readonly Thickness DefaultDataGridColumnHeaderPadding = new Thickness(5, 1, 5, 1);
		private static Thickness? dataGridColumnHeaderPadding;
		private static Thickness DataGridColumnHeaderPadding {
			get {
				if (dataGridColumnHeaderPadding == null) {
					dataGridColumnHeaderPadding = Theme.Current.FindResource<Thickness?>("DataGrid.ColumnHeaderPadding");
					dataGridColumnHeaderPadding = (dataGridColumnHeaderPadding != null) ? dataGridColumnHeaderPadding : DefaultDataGridColumnHeaderPadding;
				}
				return dataGridColumnHeaderPadding.Value;
			}
		}
		internal const byte DefaultMinHeight_DataGridColumnHeaderFooter = 20; // 唔好改
		/// <summary>
		/// Adds only the theme padding beyond the default 1 + 1, plus 20 for each header level past
		/// the first. A theme padding of (5, 3, 5, 3) gives 20 + 6 − 2 = 24; default padding with
		/// three levels gives 20 + 2 × 20 = 60.
		/// </summary>
		internal static double GetDataGridHeaderHeight(int maxHeaderLevel) {
			double headerHeight = DefaultMinHeight_DataGridColumnHeaderFooter + DataGridColumnHeaderPadding.Top + DataGridColumnHeaderPadding.Bottom - DefaultDataGridColumnHeaderPadding.Top - DefaultDataGridColumnHeaderPadding.Bottom;
			if (maxHeaderLevel > 1) {
				headerHeight += (maxHeaderLevel - 1) * 20;
			}
			return headerHeight;
		}
		internal const byte DefaultMinHeight_DataGridRow = 21; // 唔好改
	}
}
