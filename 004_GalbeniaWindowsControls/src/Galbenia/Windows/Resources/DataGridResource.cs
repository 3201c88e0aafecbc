using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Resources;
using System.Globalization;

namespace Galbenia.Windows.Resources
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), System.Diagnostics.DebuggerNonUserCodeAttribute(), System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class DataGridResource
	{
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal DataGridResource()
		{
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					ResourceManager temp = new ResourceManager("Galbenia.Windows.Resources.DataGridResource", typeof(DataGridResource).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		internal static System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}
		
		internal static string DataGrid_CannotChangeColumnCollectionWhileAdjustingDisplayIndexes
		{
			get
			{
				return ResourceManager.GetString("DataGrid_CannotChangeColumnCollectionWhileAdjustingDisplayIndexes", resourceCulture);
			}
		}
		
		internal static string DataGrid_CannotChangeItemsWhenLoadingRows
		{
			get
			{
				return ResourceManager.GetString("DataGrid_CannotChangeItemsWhenLoadingRows", resourceCulture);
			}
		}
		
		internal static string DataGrid_ColumnCannotBeCollapsed
		{
			get
			{
				return ResourceManager.GetString("DataGrid_ColumnCannotBeCollapsed", resourceCulture);
			}
		}
		
		internal static string DataGrid_ColumnCannotBeReassignedToDifferentDataGrid
		{
			get
			{
				return ResourceManager.GetString("DataGrid_ColumnCannotBeReassignedToDifferentDataGrid", resourceCulture);
			}
		}
		
		internal static string DataGrid_ColumnNotInThisDataGrid
		{
			get
			{
				return ResourceManager.GetString("DataGrid_ColumnNotInThisDataGrid", resourceCulture);
			}
		}
		
		internal static string DataGrid_ItemIsNotContainedInTheItemsSource
		{
			get
			{
				return ResourceManager.GetString("DataGrid_ItemIsNotContainedInTheItemsSource", resourceCulture);
			}
		}
		
		internal static string DataGrid_NoCurrentRow
		{
			get
			{
				return ResourceManager.GetString("DataGrid_NoCurrentRow", resourceCulture);
			}
		}
		
		internal static string DataGrid_NoOwningGrid
		{
			get
			{
				return ResourceManager.GetString("DataGrid_NoOwningGrid", resourceCulture);
			}
		}
		
		internal static string DataGrid_UnderlyingPropertyIsReadOnly
		{
			get
			{
				return ResourceManager.GetString("DataGrid_UnderlyingPropertyIsReadOnly", resourceCulture);
			}
		}
		
		internal static string DataGrid_ValueCannotBeSetToInfinity
		{
			get
			{
				return ResourceManager.GetString("DataGrid_ValueCannotBeSetToInfinity", resourceCulture);
			}
		}
		
		internal static string DataGrid_ValueCannotBeSetToNAN
		{
			get
			{
				return ResourceManager.GetString("DataGrid_ValueCannotBeSetToNAN", resourceCulture);
			}
		}
		
		internal static string DataGrid_ValueCannotBeSetToNull
		{
			get
			{
				return ResourceManager.GetString("DataGrid_ValueCannotBeSetToNull", resourceCulture);
			}
		}
		
		internal static string DataGrid_ValueIsNotAnInstanceOf
		{
			get
			{
				return ResourceManager.GetString("DataGrid_ValueIsNotAnInstanceOf", resourceCulture);
			}
		}
		
		internal static string DataGrid_ValueIsNotAnInstanceOfEitherOr
		{
			get
			{
				return ResourceManager.GetString("DataGrid_ValueIsNotAnInstanceOfEitherOr", resourceCulture);
			}
		}
		
		internal static string DataGrid_ValueMustBeGreaterThanOrEqualTo
		{
			get
			{
				return ResourceManager.GetString("DataGrid_ValueMustBeGreaterThanOrEqualTo", resourceCulture);
			}
		}
		
		internal static string DataGrid_ValueMustBeGTandLT
		{
			get
			{
				return ResourceManager.GetString("DataGrid_ValueMustBeGTandLT", resourceCulture);
			}
		}
		
		internal static string DataGrid_ValueMustBeGTandLTE
		{
			get
			{
				return ResourceManager.GetString("DataGrid_ValueMustBeGTandLTE", resourceCulture);
			}
		}
		
		internal static string DataGrid_ValueMustBeGTEandLT
		{
			get
			{
				return ResourceManager.GetString("DataGrid_ValueMustBeGTEandLT", resourceCulture);
			}
		}
		
		internal static string DataGrid_ValueMustBeGTEandLTE
		{
			get
			{
				return ResourceManager.GetString("DataGrid_ValueMustBeGTEandLTE", resourceCulture);
			}
		}
		
		internal static string DataGrid_ValueMustBeLessThan
		{
			get
			{
				return ResourceManager.GetString("DataGrid_ValueMustBeLessThan", resourceCulture);
			}
		}
		
		internal static string DataGrid_ValueMustBeLessThanOrEqualTo
		{
			get
			{
				return ResourceManager.GetString("DataGrid_ValueMustBeLessThanOrEqualTo", resourceCulture);
			}
		}
		
		internal static string DataGridAutomationPeer_OperationCannotBePerformed
		{
			get
			{
				return ResourceManager.GetString("DataGridAutomationPeer_OperationCannotBePerformed", resourceCulture);
			}
		}
		
		internal static string DataGridColumnHeader_ContentDoesNotSupportUIElements
		{
			get
			{
				return ResourceManager.GetString("DataGridColumnHeader_ContentDoesNotSupportUIElements", resourceCulture);
			}
		}
		
		internal static string DataGridColumnHeaderAutomationPeer_Ascending
		{
			get
			{
				return ResourceManager.GetString("DataGridColumnHeaderAutomationPeer_Ascending", resourceCulture);
			}
		}
		
		internal static string DataGridColumnHeaderAutomationPeer_Descending
		{
			get
			{
				return ResourceManager.GetString("DataGridColumnHeaderAutomationPeer_Descending", resourceCulture);
			}
		}
		
		internal static string DataGridLength_InvalidUnitType
		{
			get
			{
				return ResourceManager.GetString("DataGridLength_InvalidUnitType", resourceCulture);
			}
		}
		
		internal static string DataGridLengthConverter_CannotConvertFrom
		{
			get
			{
				return ResourceManager.GetString("DataGridLengthConverter_CannotConvertFrom", resourceCulture);
			}
		}
		
		internal static string DataGridLengthConverter_CannotConvertTo
		{
			get
			{
				return ResourceManager.GetString("DataGridLengthConverter_CannotConvertTo", resourceCulture);
			}
		}
		
		internal static string DataGridLengthConverter_InvalidDataGridLength
		{
			get
			{
				return ResourceManager.GetString("DataGridLengthConverter_InvalidDataGridLength", resourceCulture);
			}
		}
		
		internal static string DataGridRow_InvalidRowIndexCannotCompleteOperation
		{
			get
			{
				return ResourceManager.GetString("DataGridRow_InvalidRowIndexCannotCompleteOperation", resourceCulture);
			}
		}
		
		internal static string DataGridRowGroupHeader_ItemCountPlural
		{
			get
			{
				return ResourceManager.GetString("DataGridRowGroupHeader_ItemCountPlural", resourceCulture);
			}
		}
		
		internal static string DataGridRowGroupHeader_ItemCountSingular
		{
			get
			{
				return ResourceManager.GetString("DataGridRowGroupHeader_ItemCountSingular", resourceCulture);
			}
		}
		
		internal static string DataGridRowGroupHeader_PropertyName
		{
			get
			{
				return ResourceManager.GetString("DataGridRowGroupHeader_PropertyName", resourceCulture);
			}
		}

		internal static string DataGridSelectedItemsCollection_CannotChangeSelectedItemsCollectionInSingleMode
		{
			get
			{
				return ResourceManager.GetString("DataGridSelectedItemsCollection_CannotChangeSelectedItemsCollectionInSingleMode", resourceCulture);
			}
		}
		
		internal static string DataGridTemplateColumn_MissingTemplateForType
		{
			get
			{
				return ResourceManager.GetString("DataGridTemplateColumn_MissingTemplateForType", resourceCulture);
			}
		}
	}
}
