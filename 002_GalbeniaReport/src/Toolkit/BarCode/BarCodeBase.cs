/*
 * Holds raw and formatted barcode text for derived classes; RawData is read-only from outside,
 * while FormattedData can also be set.
 */
namespace Galbenia.Report.Toolkit.BarCode
{
	abstract class BarCodeBase
	{
		protected string Raw_Data = "";
		protected string Formatted_Data = "";

        
		protected BarCodeBase()
		{
		}

		public string RawData
		{
			get
			{
				return Raw_Data;
			}
		}

		public string FormattedData
		{
			get
			{
				return Formatted_Data;
			}
			set
			{
				Formatted_Data = value;
			}
		}
	}
}
