using System;
using System.Windows.Browser;

namespace Galbenia.BaseOcx.Common
{
    /// <summary>
    /// Base of the wrappers over the host's ActiveX objects. The root wrapper creates its host
    /// object on first use (CreateService); the wrappers of sub-objects are handed theirs through
    /// Init.
    /// </summary>
    public abstract class LocalService : IDisposable
    {
        private ScriptObject service;

        internal void Init(ScriptObject hostService)
        {
            if (hostService == null) throw new ArgumentNullException("hostService");
            this.service = hostService;
        }

        protected ScriptObject Service
        {
            get
            {
                if (service == null)
                    service = CreateService();
                return service;
            }
        }

        /// <summary>
        /// Only the root wrapper creates its host object; a sub-object's wrapper must be given one
        /// through Init.
        /// </summary>
        protected virtual ScriptObject CreateService()
        {
            throw new InvalidOperationException(GetType().Name + " 没有绑定到宿主对象");
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Subclasses close their host object here when disposing is true.
        /// </summary>
        public virtual void Dispose(Boolean disposing)
        {
        }
    }
}
