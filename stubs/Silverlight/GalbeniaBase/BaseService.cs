// Stand-in for the printing ActiveX control "GalbeniaBase.BaseService" (not available here): the
// root object that the page creates. It keeps its two sub-objects, ReportService (the printing
// device, see ReportService.cs) and PosService (the point-of-sale devices: the INI file object,
// the receipt printer, the customer display, the cash drawer, the port driver and the barcode
// printer, each in its own file), and the hot keys registered with it. There is no screen to
// capture here; the machine's id is its name. Pages also create it by its class id, as the
// <object> element 004's report devices ask for (the control that holds ReportService).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GalbeniaBase
{
    [ProgId("GalbeniaBase.BaseService")]
    [Guid("38592508-BCD5-4EF3-918B-8C0C7416048C")]
    public class BaseService
    {
        private readonly ReportService reportService = new ReportService();
        private readonly PosService posService;
        private readonly List<int[]> hotKeys = new List<int[]>();

        public BaseService()
        {
            this.posService = new PosService(this.reportService);
        }

        public ReportService ReportService
        {
            get { return this.reportService; }
        }

        public PosService PosService
        {
            get { return this.posService; }
        }

        /// <summary>The hot keys registered so far, each as { id, modifier, vk }.</summary>
        public IList<int[]> HotKeys
        {
            get { return this.hotKeys; }
        }

        public string GetLocalHardId()
        {
            return Environment.MachineName;
        }

        /// <summary>The captured image as Base64 text; there is no screen here, so it is empty.</summary>
        public string GetCaptureImage(int mode)
        {
            return string.Empty;
        }

        public bool RegisterHotKey(int id, int modifier, int vk, object facade)
        {
            this.hotKeys.Add(new int[] { id, modifier, vk });
            return true;
        }
    }

    /// <summary>
    /// The point-of-sale devices of the control. The ReportService's POS members drive the same
    /// customer display and cash drawer.
    /// </summary>
    public class PosService
    {
        private readonly IniFileService iniFileService = new IniFileService();
        private readonly BillPrintService billPrintService;
        private readonly PosScreenService posScreenService = new PosScreenService();
        private readonly CashboxService cashboxService = new CashboxService();
        private readonly PosDriverService posDriverService = new PosDriverService();
        private readonly BarcodePrintService barcodePrintService;

        internal PosService(ReportService reportService)
        {
            this.billPrintService = new BillPrintService(reportService);
            this.barcodePrintService = new BarcodePrintService(reportService);
            reportService.PosService = this;
        }

        public IniFileService IniFileService
        {
            get { return this.iniFileService; }
        }

        public BillPrintService BillPrintService
        {
            get { return this.billPrintService; }
        }

        public PosScreenService PosScreenService
        {
            get { return this.posScreenService; }
        }

        public CashboxService CashboxService
        {
            get { return this.cashboxService; }
        }

        public PosDriverService PosDriverService
        {
            get { return this.posDriverService; }
        }

        public BarcodePrintService BarcodePrintService
        {
            get { return this.barcodePrintService; }
        }
    }
}
