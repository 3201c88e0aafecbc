using System;
using System.Windows.Browser;

namespace Galbenia.BaseOcx.Common
{
    /// <summary>
    /// Wrapper over the host's cash drawer object; each member forwards to the host method of the same name.
    /// </summary>
    internal class CashboxService : LocalService, ICashboxService
    {
        public String[] GetDriverNames()
        {
            return AppUtils.SplitString(Service.Invoke("GetDriverNames", new object[] { }).ToString(), ';');
        }

        public String[] GetPortList(String driverName)
        {
            return AppUtils.SplitString(Service.Invoke("GetPortList", new object[] { driverName }).ToString(), ';');
        }

        public Boolean Open(String driverName)
        {
            return (Boolean)Service.Invoke("Open", new object[] { driverName });
        }

        public void SetPort(String port, String portAddr, Int32 waitTimeout)
        {
            Service.Invoke("SetPort", new object[] { port, portAddr, waitTimeout });
        }
    }
}
