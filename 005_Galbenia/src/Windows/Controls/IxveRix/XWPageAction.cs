using Galbenia.Collections;
using Galbenia.Net;

namespace Galbenia.Windows.Controls.IxveRix
{
    /// <summary>
    /// Represents the base class that all pages whit XiWa framework should inherit.
    /// </summary>
    public abstract class XWPageAction<TAction, TService> : PageAction where TAction:PageAction,IXWPageAction where TService:WebServiceProxy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XWPageAction{TAction, TService}"/> class.
        /// </summary>
        public XWPageAction()
        {
            // TAction needs a public parameterless constructor and must live in an assembly
            // reachable through its own type; a null result makes the next line throw.
            var type = typeof(TAction);
            this.MainAction =type.Assembly.CreateInstance(type.FullName) as TAction;

            // Order matters: the main action is linked to this page and tagged before its form is
            // adjusted, and AdjustForm calls the abstract SetConfigID while this constructor still
            // runs, so derived fields set in their own constructors are not yet assigned.
            this.MainAction.SetTargetAction(this);
            this.MainAction.Tag = FormTag();
            this.AdjustForm(this.MainAction.Form);

            // PageValidator is created after AdjustForm, so it is still null inside SetConfigID
            // and AdjustForm overrides.
            this.PageValidator = new PageValidation();
        }

        protected internal override void AdjustForm(Form form)
        {
            base.AdjustForm(form);
            SetConfigID();
        }
        /// <summary>
        /// Sets the ID of the XML configuration file that
        /// describe the current page.
        /// </summary>
        protected abstract void SetConfigID();

        /// <summary>
        /// Returns the main page action.
        /// </summary>
        public TAction MainAction
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns the main web service.
        /// </summary>
        public TService SelfService
        {
            get
            {
                // The service proxy is created lazily on first access and then reused; it stays
                // null if TService cannot be created by its full name.
                if (selfService == null)
                {
                    var type = typeof(TService);
                    selfService = type.Assembly.CreateInstance(type.FullName) as TService;
                }
                return selfService;
            }
        }
        
        /// <summary>
        /// 此函数将返回用于在主窗口中共享的数据。
        /// </summary>
        public virtual HashObject FormTag()
        {
            // Default shares no data with the main window; override to supply it.
            return null;
        }

        private TService selfService;

        /// <summary>
        /// Returns the page validation.
        /// </summary>
        protected PageValidation PageValidator
        {
            get;
            private set;
        }
    }
}
