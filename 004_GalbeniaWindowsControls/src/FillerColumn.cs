using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using Galbenia.Windows.Controls.Primitives;

using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// This is a special column to patch up the DataGrid design.  Filler column will be
	/// (dynamically) added at the end whenever it's needed to cover for the leftover space
	/// </summary>
	internal class FillerColumn : Column
	{
        public FillerColumn(DataGrid owningGrid)
		{
            // Filler cells only cover leftover width, so they are never editable, focusable or
            // interactive.
            this.IsReadOnly = true;
            this.IsEnabled = false;
            this.OwningGrid = owningGrid;
            // Width is set from the space left over, so it may shrink to zero or grow without a
            // practical bound.
            this.MinWidth = 0;
            this.MaxWidth = int.MaxValue;
		}

        internal double FillerWidth
        {
            get;
            set;
        }
        /// <summary>
        /// A zero or negative leftover width leaves the filler inactive.
        /// </summary>
        internal bool IsActive
        {
            get { return this.FillerWidth > 0; }
        }
        internal bool IsHeaderRepresented
        {
            get;
            set;
        }
        internal bool IsFooterRepresented
        {
            get;
            set;
        }
        
       
       
		/// <summary>
		/// The base header may be null; when present it is disabled so it cannot be clicked for
		/// sorting or resizing.
		/// </summary>
		internal override Galbenia.Windows.Controls.Primitives.DataGridColumnHeader CreateHeader()
		{
            var columnHeader = base.CreateHeader();
            if (columnHeader != null)
            {
                columnHeader.IsEnabled = false;
            }
            return columnHeader;
		}

        /// <summary>
        /// Filler column is just a placeholder and does not support generating elements
        /// </summary>
        protected override FrameworkElement GenerateElement(DataGridRow row, DataGridCell cell, object dataItem)
        {
            return null;
        }


        /// <summary>
        /// Filler column is just a placeholder and does not support generating elements
        /// </summary>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            return null;
        }

        /// <summary>
        /// Filler column is just a placeholder and does not support generating elements
        /// </summary>
        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            // Editing is never expected here because the column is read-only and disabled;
            // reaching this in debug flags a caller that ignored that.
            DebugUtils.Assert(false);

            return null;
        }
	}
}
