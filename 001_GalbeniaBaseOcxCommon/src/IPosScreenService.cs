/*
 * Contract for a customer display: driver and port lists, port setup, and typed text output by
 * driver.
 */
using System;

namespace Galbenia.BaseOcx.Common
{
    public interface IPosScreenService
    {
        String[] GetDriverNames();

        String[] GetPortList(String driverName);

        void SetPort(String port, String portAddr, Int32 waitTimeout);

        void Output(String driverName, Int32 type, String text);

    }
}
