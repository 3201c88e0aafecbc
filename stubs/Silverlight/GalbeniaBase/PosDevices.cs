// Stand-in for the printing ActiveX control "GalbeniaBase.BaseService" (not available here): the
// fixed list of the stand-in POS machine's devices and ports, and two of its PosService devices,
// the customer display (PosService.PosScreenService) and the cash drawer
// (PosService.CashboxService). Each device has one driver, reached on any port of the machine's
// list; it keeps what it was told (Shown: the texts displayed; Opened: the ports the drawer was
// opened on) and refuses a driver or a port not in the list. The port is the one SetPort set last.
using System;
using System.Collections.Generic;

namespace GalbeniaBase
{
    /// <summary>The fixed list of the stand-in POS machine.</summary>
    internal static class StandInPos
    {
        internal const string ReceiptPrinter = "Stand-in Receipt Printer";
        internal const string CashDrawer = "Stand-in Cash Drawer";
        internal const string CustomerDisplay = "Stand-in Customer Display";
        internal const string LabelPrinter = "Stand-in Label Printer";

        /// <summary>The ports of the machine; every device is reached on any of them.</summary>
        internal static readonly string[] Ports = new string[] { "COM1", "COM2", "LPT1", "USB001" };

        /// <summary>
        /// The POS types, each as { type, printer, its port, cash drawer, its port, customer
        /// display, its port }. The first is the one the control's POS configuration names.
        /// </summary>
        internal static readonly string[][] Types = new string[][]
        {
            new string[] { "Stand-in POS", ReceiptPrinter, "COM1", CashDrawer, "LPT1", CustomerDisplay, "COM2" },
        };

        /// <summary>The barcode kinds of the label printer; a barcode type is an index into them.</summary>
        internal static readonly string[] BarcodeKinds = new string[] { "Code39", "Code128", "EAN13", "EAN8", "UPC_A", "Codabar", "Interleaved2of5" };

        /// <summary>The label styles of the control's barcode configuration.</summary>
        internal static readonly string[] BarStyles = new string[] { "商品标签", "价格标签" };

        internal static bool HasPort(string port)
        {
            return Array.IndexOf(Ports, port) >= 0;
        }

        /// <summary>The POS type of that name, or null.</summary>
        internal static string[] Type(string posType)
        {
            foreach (string[] type in Types)
            {
                if (type[0] == posType)
                {
                    return type;
                }
            }
            return null;
        }
    }

    /// <summary>A POS device with one driver, set to a port of the machine's list.</summary>
    public abstract class PosDevice
    {
        private readonly string driver;

        internal PosDevice(string driver)
        {
            this.driver = driver;
        }

        /// <summary>The port set last (SetPort).</summary>
        public string Port { get; private set; }

        public string GetDriverNames()
        {
            return this.driver;
        }

        public string GetPortList(string driverName)
        {
            return driverName == this.driver ? string.Join(";", StandInPos.Ports) : string.Empty;
        }

        /// <summary>The port is opened when the device is used.</summary>
        public void SetPort(string port, string portAddr, int waitTimeout)
        {
            this.Port = port;
        }

        /// <summary>Whether the driver is this device's and the port is in the machine's list.</summary>
        internal bool Reaches(string driverName, string port)
        {
            return driverName == this.driver && StandInPos.HasPort(port);
        }
    }

    public class PosScreenService : PosDevice
    {
        private readonly List<string> shown = new List<string>();

        internal PosScreenService()
            : base(StandInPos.CustomerDisplay)
        {
        }

        /// <summary>The texts displayed, each as "port type n: text".</summary>
        public List<string> Shown
        {
            get { return this.shown; }
        }

        public void Output(string driverName, int type, string text)
        {
            this.Show(driverName, this.Port, type, text);
        }

        internal void Show(string driverName, string port, int type, string text)
        {
            if (!this.Reaches(driverName, port))
            {
                throw new InvalidOperationException(string.Format("The customer display \"{0}\" cannot be opened on port {1}", driverName, port));
            }
            this.shown.Add(string.Format("{0} type {1}: {2}", port, type, text));
        }
    }

    public class CashboxService : PosDevice
    {
        private readonly List<string> opened = new List<string>();

        internal CashboxService()
            : base(StandInPos.CashDrawer)
        {
        }

        /// <summary>The ports the drawer was opened on, once for each opening.</summary>
        public List<string> Opened
        {
            get { return this.opened; }
        }

        /// <summary>Opens the drawer; false when the driver or the port is not in the list.</summary>
        public bool Open(string driverName)
        {
            return this.OpenOn(driverName, this.Port);
        }

        internal bool OpenOn(string driverName, string port)
        {
            if (!this.Reaches(driverName, port))
            {
                return false;
            }
            this.opened.Add(port);
            return true;
        }
    }
}
