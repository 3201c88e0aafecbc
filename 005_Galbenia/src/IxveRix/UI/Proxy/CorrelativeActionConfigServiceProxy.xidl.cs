namespace Galbenia.IxveRix.UI.Proxy {
    using Galbenia.Collections;
    using Galbenia.Data;
    using Galbenia.Net;
    
    
    /// <summary>
    /// CorrelativeActionConfigService代理类 服务器端组件面名称: Galbenia.XiWa/Galbenia.XiWa.UI.CorrelativeActionConfigService.ajax
    /// </summary>
    public class CorrelativeActionConfigServiceProxy : PageServiceProxy {
        
        /// <summary>
        /// CorrelativeActionConfigServiceProxy构造方法.
        /// </summary>
        public CorrelativeActionConfigServiceProxy() :  
                base("Galbenia.XiWa/Galbenia.XiWa.UI.CorrelativeActionConfigService.ajax") {
        }
    }
}
