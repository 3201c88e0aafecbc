/*
 * Forwards POS port-driver calls by name to the host script object from LocalService.Service. The
 * per-type lookups return the host's answer as text. The two open calls turn the host's result
 * into an Int32 port handle, and the calls that take a handle pass that integer straight back
 * without checking it. Byte data crosses to the host as Base64 text.
 */
using System;
using System.Windows.Browser;

namespace Galbenia.BaseOcx.Common
{
    /// <summary>
    /// Wrapper over the host's POS port driver; each member forwards to the host method of the same name. Bytes travel as Base64 text.
    /// </summary>
    internal class PosDriverService : LocalService, IPosDriverService
    {
        public String[] GetPosTypes()
        {
            // The answer is split on ';' and one pair of surrounding quotes is stripped from each
            // element. An empty answer yields a single empty string.
            return AppUtils.SplitString(Service.Invoke("GetPosTypes", new object[] { }).ToString(), ';');
        }

        public String GetPosPrinterName(String posType)
        {
            return Service.Invoke("GetPosPrinterName", new object[] { posType }).ToString();
        }

        public String GetPosPrinterPort(String posType)
        {
            return Service.Invoke("GetPosPrinterPort", new object[] { posType }).ToString();
        }

        public String GetPosCashboxName(String posType)
        {
            return Service.Invoke("GetPosCashboxName", new object[] { posType }).ToString();
        }

        public String GetPosCashboxPort(String posType)
        {
            return Service.Invoke("GetPosCashboxPort", new object[] { posType }).ToString();
        }

        public String GetPosScreenName(String posType)
        {
            return Service.Invoke("GetPosScreenName", new object[] { posType }).ToString();
        }

        public String GetPosScreenPort(String posType)
        {
            return Service.Invoke("GetPosScreenPort", new object[] { posType }).ToString();
        }

        public Int32 OpenPortByPrinter(String printerName)
        {
            return Convert.ToInt32(Service.Invoke("OpenPortByPrinter", new object[] { printerName }));
        }

        public Int32 OpenPort(String port, Int32 waitTime)
        {
            // Convert.ToInt32 accepts whatever numeric type the host returns for the handle.
            return Convert.ToInt32(Service.Invoke("OpenPort", new object[] { port, waitTime }));
        }

        public void SetPortParams(Int32 portHandle, Int32 baudRate, Int32 parity, Int32 byteSize, Int32 stopBits)
        {
            Service.Invoke("SetPortParams", new object[] { portHandle, baudRate, parity, byteSize, stopBits });
        }

        public void WriteDataToPort(Int32 portHandle, Byte[] data)
        {
            // The bytes cross as text: { 1, 2, 3 } is sent as "AQID", an empty array is sent as an
            // empty string, and a null array throws ArgumentNullException.
            Service.Invoke("WriteDataToPort", new object[] { portHandle, Convert.ToBase64String(data) });
        }

        public void ClosePort(Int32 portHandle)
        {
            Service.Invoke("ClosePort", new object[] { portHandle });
        }
    }
}
