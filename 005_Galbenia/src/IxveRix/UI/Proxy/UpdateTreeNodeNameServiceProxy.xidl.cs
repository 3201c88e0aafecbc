namespace Galbenia.IxveRix.UI.Proxy {
    using Galbenia.Collections;
    using Galbenia.Data;
    using Galbenia.Net;
    
    
    /// <summary>
    /// UpdateTreeNodeNameService代理类 服务器端组件面名称: Galbenia.XiWa/Galbenia.XiWa.UI.UpdateTreeNodeNameService.ajax
    /// </summary>
    public class UpdateTreeNodeNameServiceProxy : PageServiceProxy {
        
        /// <summary>
        /// UpdateTreeNodeNameServiceProxy构造方法.
        /// </summary>
        public UpdateTreeNodeNameServiceProxy() :  
                base("Galbenia.XiWa/Galbenia.XiWa.UI.UpdateTreeNodeNameService.ajax") {
        }
    }
}
