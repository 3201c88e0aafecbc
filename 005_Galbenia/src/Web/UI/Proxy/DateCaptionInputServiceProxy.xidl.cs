namespace Galbenia.Web.UI.Proxy {
    using Galbenia.Collections;
    using Galbenia.Net;
    
    
    /// <summary>
    /// DateCaptionInput代理类 服务器端组件面名称: Galbenia.XiWa/Galbenia.Web.UI.DateCaptionInputService.ajax
    /// </summary>
    public class DateCaptionInputServiceProxy : PageServiceProxy {
        
        /// <summary>
        /// DateCaptionInputServiceProxy构造方法.
        /// </summary>
        public DateCaptionInputServiceProxy() :  
                base("Galbenia.XiWa/Galbenia.Web.UI.DateCaptionInputService.ajax") {
        }
    }
}
