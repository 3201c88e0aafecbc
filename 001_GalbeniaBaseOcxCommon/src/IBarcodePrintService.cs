/*
 * Declares the contract for a label and barcode printer: driver, port and supported-type lists as
 * string arrays, an OpenPrinter that returns an Int32 handle, and print, page, text, barcode, font
 * and size members that each take that handle. Positions and sizes are Doubles, while
 * IncPrintTotalCount, GetBarPrintLimitTimes and SetFirstError take no handle.
 */
using System;

namespace Galbenia.BaseOcx.Common
{
    public interface IBarcodePrintService
    {
        String[] GetDriverNames();

        String[] GetPortList(String driverName);       

        String[] GetSupportTypes(String driverName);

        Int32 OpenPrinter(String driverName, String port, String portAddr, Int32 waitTimerout);

        void ClosePrinter(Int32 handle);

        void BeginPrint(Int32 handle);

        void EndPrint(Int32 handle);

        void BeginPage(Int32 handle);

        void EndPage(Int32 handle);

        void PrintText(Int32 handle, String text, Double left, Double top, Double width, Double height);

        void PrintBarcode(Int32 handle, String barcode, Double left, Double top, Double width, Double height, Int32 barcodeType);

        void SetPageSize(Int32 handle, Double width, Double height);

        void SetDpi(Int32 handle, Double x, Double y);

        void SetBarcodeLabelPos(Int32 handle, Boolean visible, Int32 position, Double distance);

        void SetTextStyle(Int32 handle, String fontName, Double fontSize, System.Windows.Media.Color textColor);

        void SetFontStyle(Int32 handle, Boolean bold, Boolean italic, Boolean underline);

        void SetBarcodeSize(Int32 handle, Int32 lineWidth, Int32 ratio);

        void IncPrintTotalCount();

        Int32 GetBarPrintLimitTimes();

        void SetFirstError(String error);
    }
}
