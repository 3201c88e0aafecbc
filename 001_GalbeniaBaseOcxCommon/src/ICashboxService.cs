/*
 * Contract for a cash drawer: driver and port lists, setting a port, and a Boolean Open by driver
 * name.
 */
using System;

namespace Galbenia.BaseOcx.Common
{
    public interface ICashboxService
    {
        String[] GetDriverNames();

        String[] GetPortList(String driverName);

        Boolean Open(String driverName);

        void SetPort(String port, String portAddr, Int32 waitTimeout);
    }
}
