// Stand-in for the printing ActiveX control "GalbeniaBase.BaseService" (not available here): the
// barcode label printer of its PosService (PosService.BarcodePrintService). Its one driver is the
// stand-in label printer of the fixed list (PosDevices.cs), on a port of the machine's list;
// OpenPrinter answers a handle (0 for a driver or port not in the list). It keeps the label pages
// printed (Labels, see DrawnPage.cs: each page with its size and its "Text" and "Barcode" items,
// drawn with the font, barcode size and label position set last) once EndPrint sends them, the
// prints counted (PrintTotalCount) and the error last reported to it (FirstError). The print
// limit is the barcode limit set on the control's ReportService: GetBarPrintLimitTimes answers the
// prints left (-1: no limit), IncPrintTotalCount counts one print made, and a print (BeginPrint)
// is refused when a limit is set and no print is left.
using System;
using System.Collections.Generic;

namespace GalbeniaBase
{
    public class BarcodePrintService
    {
        private readonly ReportService reportService;
        private readonly List<DrawnPage> labels = new List<DrawnPage>();
        private readonly Dictionary<int, LabelPrinter> open = new Dictionary<int, LabelPrinter>();
        private int lastHandle = 0;

        internal BarcodePrintService(ReportService reportService)
        {
            this.reportService = reportService;
        }

        /// <summary>The label pages printed, in order.</summary>
        public List<DrawnPage> Labels
        {
            get { return this.labels; }
        }

        public int PrintTotalCount { get; private set; }

        public string FirstError { get; private set; }

        public string GetDriverNames()
        {
            return StandInPos.LabelPrinter;
        }

        public string GetPortList(string driverName)
        {
            return driverName == StandInPos.LabelPrinter ? string.Join(";", StandInPos.Ports) : string.Empty;
        }

        public string GetSupportTypes(string driverName)
        {
            return driverName == StandInPos.LabelPrinter ? string.Join(";", StandInPos.BarcodeKinds) : string.Empty;
        }

        public double OpenPrinter(string driverName, string port, string portAddr, int waitTimerout)
        {
            if (driverName != StandInPos.LabelPrinter || !StandInPos.HasPort(port))
            {
                return 0;
            }
            this.lastHandle++;
            this.open[this.lastHandle] = new LabelPrinter();
            return this.lastHandle;
        }

        public void ClosePrinter(int handle)
        {
            this.Printer(handle);
            this.open.Remove(handle);
        }

        public void BeginPrint(int handle)
        {
            LabelPrinter printer = this.Printer(handle);
            if (this.reportService.BarPrintUsedUp)
            {
                throw new InvalidOperationException("The barcode print limit is reached");
            }
            printer.Pages = new List<DrawnPage>();
        }

        /// <summary>Sends the pages of the print to the printer.</summary>
        public void EndPrint(int handle)
        {
            LabelPrinter printer = this.Printing(handle);
            this.EndPage(handle);
            this.labels.AddRange(printer.Pages);
            printer.Pages = null;
        }

        public void BeginPage(int handle)
        {
            LabelPrinter printer = this.Printing(handle);
            printer.Page = new DrawnPage();
            printer.Page.PrinterName = StandInPos.LabelPrinter;
            printer.Page.PaperWidth = printer.PageWidth;
            printer.Page.PaperHeight = printer.PageHeight;
            printer.Pages.Add(printer.Page);
        }

        public void EndPage(int handle)
        {
            this.Printing(handle).Page = null;
        }

        public void PrintText(int handle, string text, double left, double top, double width, double height)
        {
            DrawnItem item = this.Draw(handle, "Text", left, top, width, height);
            item.Text = text;
        }

        public void PrintBarcode(int handle, string barcode, double left, double top, double width, double height, int barcodeType)
        {
            LabelPrinter printer = this.Printer(handle);
            DrawnItem item = this.Draw(handle, "Barcode", left, top, width, height);
            item.Text = barcode;
            item.BarcodeType = barcodeType;
            item.LineWidth = printer.BarLineWidth;
            item.BarcodeRatio = printer.BarRatio;
            item.LabelPosition = printer.LabelVisible ? printer.LabelPosition : -1;
            item.LabelDistance = printer.LabelDistance;
        }

        /// <summary>The size of the pages begun after it.</summary>
        public void SetPageSize(int handle, double width, double height)
        {
            LabelPrinter printer = this.Printer(handle);
            printer.PageWidth = width;
            printer.PageHeight = height;
        }

        /// <summary>Positions and sizes are kept as the caller gives them, so the resolution is not used.</summary>
        public void SetDpi(int handle, double x, double y)
        {
            this.Printer(handle);
        }

        public void SetBarcodeLabelPos(int handle, bool visible, int position, double distance)
        {
            LabelPrinter printer = this.Printer(handle);
            printer.LabelVisible = visible;
            printer.LabelPosition = position;
            printer.LabelDistance = distance;
        }

        public void SetTextStyle(int handle, string fontName, double fontSize, int textColor)
        {
            LabelPrinter printer = this.Printer(handle);
            printer.FontName = fontName;
            printer.FontSize = fontSize;
            printer.TextColor = textColor;
        }

        public void SetFontStyle(int handle, bool bold, bool italic, bool underline)
        {
            LabelPrinter printer = this.Printer(handle);
            printer.Bold = bold;
            printer.Italic = italic;
            printer.Underline = underline;
        }

        public void SetBarcodeSize(int handle, int lineWidth, int ratio)
        {
            LabelPrinter printer = this.Printer(handle);
            printer.BarLineWidth = lineWidth;
            printer.BarRatio = ratio;
        }

        /// <summary>Counts one print made; under a limit it takes one of the prints left.</summary>
        public void IncPrintTotalCount()
        {
            this.PrintTotalCount++;
            this.reportService.CountBarcodePrint();
        }

        public double GetBarPrintLimitTimes()
        {
            return this.reportService.BarPrintTimesLeft;
        }

        public void SetFirstError(string error)
        {
            this.FirstError = error;
        }

        /// <summary>An item on the open page, with the printer's current font.</summary>
        private DrawnItem Draw(int handle, string kind, double left, double top, double width, double height)
        {
            LabelPrinter printer = this.Printing(handle);
            if (printer.Page == null)
            {
                throw new InvalidOperationException("No label page is open on handle " + handle + " (BeginPage first)");
            }
            DrawnItem item = new DrawnItem();
            item.Kind = kind;
            item.X = left;
            item.Y = top;
            item.Width = width;
            item.Height = height;
            item.FontName = printer.FontName;
            item.FontSize = printer.FontSize;
            item.Color = printer.TextColor;
            item.Bold = printer.Bold;
            item.Italic = printer.Italic;
            item.Underline = printer.Underline;
            printer.Page.Items.Add(item);
            return item;
        }

        private LabelPrinter Printing(int handle)
        {
            LabelPrinter printer = this.Printer(handle);
            if (printer.Pages == null)
            {
                throw new InvalidOperationException("Printing has not begun on handle " + handle);
            }
            return printer;
        }

        private LabelPrinter Printer(int handle)
        {
            LabelPrinter printer;
            if (!this.open.TryGetValue(handle, out printer))
            {
                throw new InvalidOperationException("No printer is open with handle " + handle);
            }
            return printer;
        }

        /// <summary>What is set on one open handle, and the print under way.</summary>
        private class LabelPrinter
        {
            internal List<DrawnPage> Pages;
            internal DrawnPage Page;
            internal double PageWidth;
            internal double PageHeight;
            internal string FontName = "宋体";
            internal double FontSize = 9;
            internal int TextColor;
            internal bool Bold;
            internal bool Italic;
            internal bool Underline;
            internal int BarLineWidth = 1;
            internal int BarRatio = 2;
            internal bool LabelVisible = true;
            internal int LabelPosition;
            internal double LabelDistance;
        }
    }
}
