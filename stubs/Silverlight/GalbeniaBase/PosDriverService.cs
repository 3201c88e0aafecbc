// Stand-in for the printing ActiveX control "GalbeniaBase.BaseService" (not available here): the
// port driver of its POS devices (PosService.PosDriverService). It answers the POS types with
// their printer, cash drawer and customer display and ports from the fixed list (PosDevices.cs),
// opens a port of the machine's list, or the port of a stand-in printer (DrawnPage.cs), and
// keeps per port the parameters set (PortParams) and the bytes written (Written). A port or a
// printer not in the list is refused. Bytes arrive as Base64 text; numbers are answered as Double.
using System;
using System.Collections.Generic;

namespace GalbeniaBase
{
    public class PosDriverService
    {
        private readonly Dictionary<string, List<byte>> written = new Dictionary<string, List<byte>>();
        private readonly Dictionary<string, int[]> portParams = new Dictionary<string, int[]>();
        private readonly Dictionary<int, string> open = new Dictionary<int, string>();
        private int lastHandle = 0;

        internal PosDriverService()
        {
        }

        /// <summary>The bytes written to each port.</summary>
        public Dictionary<string, List<byte>> Written
        {
            get { return this.written; }
        }

        /// <summary>The parameters last set on each port, as { baudRate, parity, byteSize, stopBits }.</summary>
        public Dictionary<string, int[]> PortParams
        {
            get { return this.portParams; }
        }

        public string GetPosTypes()
        {
            List<string> names = new List<string>();
            foreach (string[] type in StandInPos.Types)
            {
                names.Add(type[0]);
            }
            return string.Join(";", names.ToArray());
        }

        public string GetPosPrinterName(string posType)
        {
            return Part(posType, 1);
        }

        public string GetPosPrinterPort(string posType)
        {
            return Part(posType, 2);
        }

        public string GetPosCashboxName(string posType)
        {
            return Part(posType, 3);
        }

        public string GetPosCashboxPort(string posType)
        {
            return Part(posType, 4);
        }

        public string GetPosScreenName(string posType)
        {
            return Part(posType, 5);
        }

        public string GetPosScreenPort(string posType)
        {
            return Part(posType, 6);
        }

        /// <summary>Opens the port of the stand-in printer of that name.</summary>
        public double OpenPortByPrinter(string printerName)
        {
            foreach (StandInPrinter printer in StandInPrinter.All)
            {
                if (printer.Name == printerName)
                {
                    return this.OpenPort(printer.Port.TrimEnd(':'), 0);
                }
            }
            throw new InvalidOperationException(string.Format("No printer \"{0}\" to open the port of", printerName));
        }

        public double OpenPort(string port, int waitTime)
        {
            if (!StandInPos.HasPort(port))
            {
                throw new InvalidOperationException(string.Format("Port {0} cannot be opened", port));
            }
            this.lastHandle++;
            this.open[this.lastHandle] = port;
            return this.lastHandle;
        }

        public void SetPortParams(int portHandle, int baudRate, int parity, int byteSize, int stopBits)
        {
            this.portParams[this.PortOf(portHandle)] = new int[] { baudRate, parity, byteSize, stopBits };
        }

        public void WriteDataToPort(int portHandle, string base64)
        {
            string port = this.PortOf(portHandle);
            if (!this.written.ContainsKey(port))
            {
                this.written[port] = new List<byte>();
            }
            this.written[port].AddRange(Convert.FromBase64String(base64 ?? string.Empty));
        }

        public void ClosePort(int portHandle)
        {
            this.PortOf(portHandle);
            this.open.Remove(portHandle);
        }

        /// <summary>That part of the POS type's entry; empty for a type not in the list.</summary>
        private static string Part(string posType, int index)
        {
            string[] type = StandInPos.Type(posType);
            return type == null ? string.Empty : type[index];
        }

        private string PortOf(int portHandle)
        {
            string port;
            if (!this.open.TryGetValue(portHandle, out port))
            {
                throw new InvalidOperationException("No port is open with handle " + portHandle);
            }
            return port;
        }
    }
}
