using System;
using System.Windows.Browser;

namespace Galbenia.BaseOcx.Common
{
    /// <summary>
    /// Wrapper over the host's customer display object; each member forwards to the host method of the same name.
    /// </summary>
    internal class PosScreenService : LocalService, IPosScreenService
    {
        public String[] GetDriverNames()
        {
            return AppUtils.SplitString(Service.Invoke("GetDriverNames", new object[] { }).ToString(), ';');
        }

        public String[] GetPortList(String driverName)
        {
            return AppUtils.SplitString(Service.Invoke("GetPortList", new object[] { driverName }).ToString(), ';');
        }

        public void SetPort(String port, String portAddr, Int32 waitTimeout)
        {
            Service.Invoke("SetPort", new object[] { port, portAddr, waitTimeout });
        }

        public void Output(String driverName, Int32 type, String text)
        {
            Service.Invoke("Output", new object[] { driverName, type, text });
        }
    }
}
