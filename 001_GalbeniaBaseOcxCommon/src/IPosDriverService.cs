/*
 * Contract for POS hardware: lists POS types and, per type, printer, cashbox and screen names and
 * ports, plus raw port access through an Int32 handle that OpenPort or OpenPortByPrinter returns
 * and the other port members take.
 */
using System;

namespace Galbenia.BaseOcx.Common
{
    public interface IPosDriverService
    {
        String[] GetPosTypes();

        String GetPosPrinterName(String posType);

        String GetPosPrinterPort(String posType);

        String GetPosCashboxName(String posType);

        String GetPosCashboxPort(String posType);

        String GetPosScreenName(String posType);

        String GetPosScreenPort(String posType);

        Int32 OpenPortByPrinter(String printerName);

        Int32 OpenPort(String port, Int32 waitTime);

        void SetPortParams(Int32 portHandle, Int32 baudRate, Int32 parity, Int32 byteSize, Int32 stopBits);

        void WriteDataToPort(Int32 portHandle, Byte[] data);

        void ClosePort(Int32 portHandle);
    }
}
