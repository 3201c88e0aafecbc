using Galbenia.Net;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 带服务的动作
    /// </summary>
    /// <typeparam name="TService"></typeparam>
    /// <typeparam name="TForm"></typeparam>
    public abstract class PageAction<TForm, TService>
        : PageAction<TForm> where TForm : Form where TService : WebServiceProxy {

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="form"></param>
        public PageAction( TForm form )
            : base( form ) {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public PageAction() {
        }

        /// <summary>
        /// 设置资源
        /// </summary>
        /// <param name="form"></param>
        protected internal override void SetForm( Form form ) {
            // The proxy type is set before base SetForm links the form, so it is already set once
            // form.Action is assigned.
            form.WebServiceProxyType = typeof( TService );
            base.SetForm( form );
        }

        /// <summary>
        /// 获取服务
        /// </summary>
        public TService Service {
            get {
                TForm form = Form;
                // Cast from the form's service; it relies on the proxy type set in SetForm.
                return ( TService )form.Service;
            }
        }
    }
}
