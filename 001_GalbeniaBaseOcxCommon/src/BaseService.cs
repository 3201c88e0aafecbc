/*
 * Keeps one process-wide IBaseService in a static field: Instance creates a BaseService lazily on
 * first read, while Init closes any existing one and installs a wrapper initialised with a script
 * object the page supplies. Init must therefore run before the first Instance read if the page's
 * object is to be used. The PosService and ReportService properties build a fresh child wrapper on
 * every read, each initialised with the matching property of the host object. The remaining
 * members forward one call each through Service.Invoke and convert the answer.
 */
using System;
using System.Windows.Browser;

namespace Galbenia.BaseOcx.Common
{
    /// <summary>
    /// Root wrapper over the GalbeniaBase.BaseService ActiveX object. The report and POS wrappers
    /// are reached through its properties.
    /// </summary>
    public class BaseService : LocalService, IBaseService
    {
        private static IBaseService instance = null;

        internal static void Close()
        {
            // Disposes only when the held object is disposable, then clears the field in every
            // case so the next Instance read builds a new wrapper.
            if (instance != null && instance is IDisposable)
                (instance as IDisposable).Dispose();
            instance = null;
        }

        public static new IBaseService Instance
        {
            get
            {
                if (instance == null)
                    instance = new BaseService();
                return instance;
            }
        }

        public static void Init(ScriptObject hostService)
        {
            if (instance != null)
                Close();
            BaseService service = new BaseService();            
            ((LocalService)service).Init(hostService);
            instance = service;
        }

        public BaseService()
        {
        }

        public IPosService PosService
        {
            get
            {
                PosService service = new PosService();
                service.Init((ScriptObject)Service.GetProperty("PosService"));
                return service;
            }
        }

        public IReportService ReportService
        {
            get
            {
                ReportService service = new ReportService();
                ((LocalService)service).Init((ScriptObject)Service.GetProperty("ReportService"));
                return service;
            }
        }

        protected override ScriptObject CreateService()
        {
            // Throws InvalidOperationException when no HTML window is available; otherwise creates
            // the object the way script would with new ActiveXObject on the
            // GalbeniaBase.BaseService name.
            if (HtmlPage.Window == null)
                throw new InvalidOperationException();
            return HtmlPage.Window.CreateInstance("ActiveXObject", new String[] { "GalbeniaBase.BaseService" });
        }

        public string GetLocalHardId()
        {
            return Service.Invoke("GetLocalHardId",new object[] {}).ToString();
        }

        public Byte[] GetCaptureImage(int mode)
        {
            string str = Service.Invoke("GetCaptureImage", new object[] { mode }).ToString();
            return ConvertUtils.StringToBytes(str);
        }
                
        public bool RegisterHotKey(int id, int modifier, int vk, object facade)
        {
            object tmp = Service.Invoke("RegisterHotKey", new object[] { id, modifier, vk, facade });
            // The unboxing cast throws InvalidCastException if the host answers anything but a
            // Boolean.
            return (bool)tmp;
        }
    }
}
