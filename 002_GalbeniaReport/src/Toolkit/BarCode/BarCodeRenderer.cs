using System;

namespace Galbenia.Report.Toolkit.BarCode
{
    /// <summary>
    /// The kind names the editors list. BarCodeEdit selects its item by comparing these texts with
    /// its own names dictionary, so the two must stay equal.
    /// </summary>
    internal static class BarCodeRenderer
    {
        public static readonly String[] KindNames = new String[]
        {
            "EAN-13", "EAN-8", "Code 11", "Code 39", "Code 39 Extended", "Code 93",
            "Code 128", "Code 128-A", "Code 128-B", "Code 128-C", "Codabar", "ISBN",
            "Interleaved 2 of 5", "Industrial 2 of 5", "MSI", "UPC-A", "UPC-E",
            "UPC 2 Digit Ext", "UPC 5 Digit Ext"
        };

        static readonly BarCodeKind[] kinds = new BarCodeKind[]
        {
            BarCodeKind.EAN13, BarCodeKind.EAN8, BarCodeKind.Code11, BarCodeKind.Code39, BarCodeKind.Code39Extended, BarCodeKind.Code93,
            BarCodeKind.Code128, BarCodeKind.Code128A, BarCodeKind.Code128B, BarCodeKind.Code128C, BarCodeKind.Codabar, BarCodeKind.ISBN,
            BarCodeKind.Interleaved2of5, BarCodeKind.Industrial2of5, BarCodeKind.MSI_Mod10, BarCodeKind.UPC_A, BarCodeKind.UPC_E,
            BarCodeKind.UPC_Supp2, BarCodeKind.UPC_Supp5
        };

        /// <summary>A name not in KindNames gives Unspecified.</summary>
        public static BarCodeKind GetKindByName(String name)
        {
            int index = Array.IndexOf(KindNames, name);
            return index < 0 ? BarCodeKind.Unspecified : kinds[index];
        }
    }
}
