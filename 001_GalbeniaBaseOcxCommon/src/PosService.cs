/*
 * Exposes the host point-of-sale object's sub-objects as typed wrappers: each property calls
 * GetService, which reads that host property and binds a fresh wrapper to it through Init, caching
 * nothing.
 */
using System;
using System.Windows.Browser;

namespace Galbenia.BaseOcx.Common
{
    /// <summary>
    /// Wrapper over the host's point-of-sale object. Like BaseService, each property read builds a
    /// new wrapper bound to the host's sub-object of the same name.
    /// </summary>
    internal class PosService : LocalService, IPosService
    {
        /// <summary>
        /// The new() constraint lets this one method build every wrapper kind the properties
        /// return.
        /// </summary>
        private T GetService<T>(String name) where T : LocalService, new()
        {
            T service = new T();
            // A value that is not a ScriptObject makes the cast throw, while a null value passes
            // the cast and makes Init throw ArgumentNullException.
            service.Init((ScriptObject)Service.GetProperty(name));
            return service;
        }

        public IIniFileService IniFileService
        {
            get { return GetService<IniFileService>("IniFileService"); }
        }

        public IBillPrintService BillPrintService
        {
            get { return GetService<BillPrintService>("BillPrintService"); }
        }

        public IPosScreenService PosScreenService
        {
            get { return GetService<PosScreenService>("PosScreenService"); }
        }

        public ICashboxService CashboxService
        {
            get { return GetService<CashboxService>("CashboxService"); }
        }

        public IPosDriverService PosDriverService
        {
            get { return GetService<PosDriverService>("PosDriverService"); }
        }

        public IBarcodePrintService BarcodePrintService
        {
            get { return GetService<BarcodePrintService>("BarcodePrintService"); }
        }
    }
}
