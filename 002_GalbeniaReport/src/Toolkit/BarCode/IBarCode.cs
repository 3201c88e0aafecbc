using System;

namespace Galbenia.Report.Toolkit.BarCode
{
    /// <summary>
    /// What BarCodeElement reads from a symbology: EncodedValue is the '0'/'1' module string (one
    /// character per narrow module, '1' a bar), RawData the data as the symbology left it (with a
    /// computed check digit where the standard prints one), FormattedData the label text if any.
    /// </summary>
    internal interface IBarCode
    {
        String EncodedValue { get; }

        String RawData { get; }

        String FormattedData { get; }
    }
}
