// Stand-in for the printing ActiveX control "GalbeniaBase.BaseService" (not available here): what
// its ReportService keeps of each printed page, and its barcode printer of each label page, for a
// caller to read back, and the fixed list of stand-in printers with their papers. Paper sizes are
// in hundredths of a millimetre, as the control answers them; positions and sizes of drawn items
// are in the printer's pixels (label pages: sizes and positions as the caller gave them).
using System.Collections.Generic;

namespace GalbeniaBase
{
    /// <summary>One page drawn between BeginPage and EndPage.</summary>
    public class DrawnPage
    {
        private readonly List<DrawnItem> items = new List<DrawnItem>();

        /// <summary>Counts the documents (BeginDoc) from 1.</summary>
        public int Document { get; internal set; }

        public int PrinterIndex { get; internal set; }

        public string PrinterName { get; internal set; }

        public string PaperName { get; internal set; }

        public double PaperWidth { get; internal set; }

        public double PaperHeight { get; internal set; }

        /// <summary>0 portrait, 1 landscape.</summary>
        public int Orientation { get; internal set; }

        public List<DrawnItem> Items
        {
            get { return this.items; }
        }
    }

    /// <summary>
    /// One drawn item. Kind is "Text" (X, Y, Width, Height, Text, font, alignment, Wrap), "Line"
    /// (from X, Y to X2, Y2 with the pen), "Rect" (a filled rectangle in Color), "Ellipse" (in the
    /// box X, Y to X2, Y2 with the pen), "Image" (X, Y, Width, Height, Data, ImageStyle) or, on a
    /// label page, "Barcode" (X, Y, Width, Height, the code in Text, BarcodeType, the narrow bar's
    /// LineWidth, BarcodeRatio, LabelPosition and LabelDistance of its human-readable text).
    /// Colors are the integers the caller sent.
    /// </summary>
    public class DrawnItem
    {
        public string Kind { get; internal set; }

        public double X { get; internal set; }

        public double Y { get; internal set; }

        public double X2 { get; internal set; }

        public double Y2 { get; internal set; }

        public double Width { get; internal set; }

        public double Height { get; internal set; }

        public string Text { get; internal set; }

        public string FontName { get; internal set; }

        public double FontSize { get; internal set; }

        public bool Bold { get; internal set; }

        public bool Italic { get; internal set; }

        public bool Underline { get; internal set; }

        public int Color { get; internal set; }

        public int HAlign { get; internal set; }

        public int VAlign { get; internal set; }

        public bool Wrap { get; internal set; }

        public int LineWidth { get; internal set; }

        /// <summary>0 solid, 1 dash, 2 dot, 3 dash-dot.</summary>
        public int LineKind { get; internal set; }

        public byte[] Data { get; internal set; }

        public int ImageStyle { get; internal set; }

        public bool Transparent { get; internal set; }

        /// <summary>An index into the label printer's barcode kinds (GetSupportTypes).</summary>
        public int BarcodeType { get; internal set; }

        public int BarcodeRatio { get; internal set; }

        /// <summary>The position the code is printed at as text beside its bars; -1 when it is not printed.</summary>
        public int LabelPosition { get; internal set; }

        public double LabelDistance { get; internal set; }

        public override string ToString()
        {
            switch (this.Kind)
            {
                case "Text":
                    return string.Format("Text \"{0}\" at {1},{2} size {3}x{4} font {5} {6}{7} align {8},{9}",
                        this.Text, this.X, this.Y, this.Width, this.Height, this.FontName, this.FontSize, this.Bold ? " bold" : "", this.HAlign, this.VAlign);
                case "Line":
                case "Ellipse":
                    return string.Format("{0} {1},{2} to {3},{4} pen {5}/{6}", this.Kind, this.X, this.Y, this.X2, this.Y2, this.LineWidth, this.LineKind);
                case "Barcode":
                    return string.Format("Barcode \"{0}\" type {1} at {2},{3} size {4}x{5} bar {6}/{7} label {8}/{9}",
                        this.Text, this.BarcodeType, this.X, this.Y, this.Width, this.Height, this.LineWidth, this.BarcodeRatio, this.LabelPosition, this.LabelDistance);
                case "Rect":
                    return string.Format("Rect {0},{1} size {2}x{3} color {4}", this.X, this.Y, this.Width, this.Height, this.Color);
                default:
                    return string.Format("{0} {1},{2} size {3}x{4} ({5} bytes)", this.Kind, this.X, this.Y, this.Width, this.Height, this.Data == null ? 0 : this.Data.Length);
            }
        }
    }

    /// <summary>A stand-in printer of the fixed list.</summary>
    internal class StandInPrinter
    {
        /// <summary>The paper the printer takes any size for (SetPrinterPaperSize).</summary>
        internal const string CustomPaper = "自定义纸张";

        internal static readonly StandInPrinter[] All = new StandInPrinter[]
        {
            new StandInPrinter("Stand-in Laser Printer", "LPT1:", "Stand-in Laser Driver", "A4 laser printer (stand-in)", 600, 100, "自动选择;纸盒1;手动送纸",
                new string[] { "A4", "A5", "B5", "Letter", CustomPaper }, new double[] { 21000, 29700, 14800, 21000, 18200, 25700, 21590, 27940, 21000, 29700 }),
            new StandInPrinter("Stand-in Receipt Printer", "COM1:", "Stand-in Receipt Driver", "80 mm receipt printer (stand-in)", 203, 0, "卷纸",
                new string[] { "80mm卷纸", CustomPaper }, new double[] { 8000, 29700, 8000, 29700 }),
        };

        internal StandInPrinter(string name, string port, string driver, string comment, int dpi, int offset, string bins, string[] papers, double[] sizes)
        {
            this.Name = name;
            this.Port = port;
            this.Driver = driver;
            this.Comment = comment;
            this.Dpi = dpi;
            this.Offset = offset;
            this.Bins = bins;
            this.Papers = papers;
            this.Sizes = sizes;
        }

        internal string Name { get; private set; }
        internal string Port { get; private set; }
        internal string Driver { get; private set; }
        internal string Comment { get; private set; }
        internal int Dpi { get; private set; }
        /// <summary>The physical offset of the printable area, in printer pixels, on both axes.</summary>
        internal int Offset { get; private set; }
        internal string Bins { get; private set; }
        internal string[] Papers { get; private set; }
        /// <summary>Width and height of each paper, in pairs.</summary>
        internal double[] Sizes { get; private set; }
    }
}
