// Stand-in for the printing ActiveX control "GalbeniaBase.BaseService" (not available here): the
// receipt printer of its PosService (PosService.BillPrintService). It keeps the receipts printed
// (Receipts: the lines of each, a fed line as an empty line; CutPaper ends a receipt) and the
// error last reported to it (FirstError). Its one driver is the stand-in receipt printer;
// OpenPrinter answers a handle (0 for a driver it does not have). The print limit it reports is
// the POS limit set on the control's ReportService (-1: none). Template and file names come from
// the ReportService's folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace GalbeniaBase
{
    public class BillPrintService
    {
        private const string Driver = StandInPos.ReceiptPrinter;

        private readonly ReportService reportService;
        private readonly List<List<string>> receipts = new List<List<string>>();
        private readonly Dictionary<int, List<string>> open = new Dictionary<int, List<string>>();
        private int lastHandle = 0;

        internal BillPrintService(ReportService reportService)
        {
            this.reportService = reportService;
        }

        /// <summary>The receipts printed, each as its lines.</summary>
        public List<List<string>> Receipts
        {
            get { return this.receipts; }
        }

        public string FirstError { get; private set; }

        public string GetPrinterDrivers()
        {
            return Driver;
        }

        public string GetPortList(string driverName)
        {
            return string.Join(";", StandInPos.Ports);
        }

        /// <summary>The stand-in knows no template fields, so the template is its own result.</summary>
        public string ParseTemplate(string template, int type, bool limitFieldWidth, int decimalNum, int tableType)
        {
            return template;
        }

        public string GetTemplateFileName()
        {
            return this.reportService.TemplateFileName ?? string.Empty;
        }

        /// <summary>The names of the files in the folder.</summary>
        public string GetFileNames()
        {
            if (!Directory.Exists(ReportService.Folder))
            {
                return string.Empty;
            }
            List<string> names = new List<string>();
            foreach (string file in Directory.GetFiles(ReportService.Folder))
            {
                names.Add(Path.GetFileName(file));
            }
            names.Sort(StringComparer.Ordinal);
            return string.Join(";", names.ToArray());
        }

        public double OpenPrinter(string driverName, string port, string portAddr, int waitTimeout)
        {
            if (driverName != Driver)
            {
                return 0;
            }
            this.lastHandle++;
            this.open[this.lastHandle] = null;
            return this.lastHandle;
        }

        public void BeginPrint(int handle)
        {
            this.Check(handle);
            this.open[handle] = new List<string>();
        }

        public void EndPrint(int handle)
        {
            this.Cut(handle);
            this.open[handle] = null;
        }

        public void ClosePrinter(int handle)
        {
            this.Check(handle);
            this.open.Remove(handle);
        }

        public void PrintSingleLine(int handle, string text)
        {
            this.Lines(handle).Add(text);
        }

        public void SetFontSize(int handle, bool doubleWidth, bool doubleHeight)
        {
            this.Check(handle);
        }

        public void FeedLine(int handle, int lineCount)
        {
            List<string> lines = this.Lines(handle);
            for (int i = 0; i < lineCount; i++)
            {
                lines.Add(string.Empty);
            }
        }

        public void CutPaper(int handle)
        {
            this.Cut(handle);
        }

        /// <summary>The preview window is closed.</summary>
        public void PreviewPrint(int width)
        {
        }

        public double GetPrintLimitTimes()
        {
            return this.reportService.PosPrintTimesLeft;
        }

        public void SetFirstError(string error)
        {
            this.FirstError = error;
        }

        /// <summary>Ends the receipt being printed, if it has lines.</summary>
        private void Cut(int handle)
        {
            List<string> lines = this.Lines(handle);
            if (lines.Count > 0)
            {
                this.receipts.Add(new List<string>(lines));
                lines.Clear();
            }
        }

        private List<string> Lines(int handle)
        {
            this.Check(handle);
            if (this.open[handle] == null)
            {
                throw new InvalidOperationException("Printing has not begun on handle " + handle);
            }
            return this.open[handle];
        }

        private void Check(int handle)
        {
            if (!this.open.ContainsKey(handle))
            {
                throw new InvalidOperationException("No printer is open with handle " + handle);
            }
        }
    }
}
