/*
 * Page action that binds the custom data type form to SelfDataTypeServiceProxy through
 * PageAction's type arguments. Its only behaviour of its own is building that form from a GAML
 * layout file.
 */
using Galbenia.Web.UI.Proxy;
using Galbenia.IxveRix.UI.Proxy;
using Galbenia.Windows.Controls.UI;
using Galbenia.Windows.Gaml;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    /// <summary>
    /// 自定义数据类型動作類
    /// </summary>
    public class SelfDataTypeAction : PageAction<SelfDataTypeForm, SelfDataTypeServiceProxy>
    {
        #region Public Methods

        /// <summary>
        /// 頁面初始化
        /// </summary>
        public override void Initialize()
        {
            // Adds nothing beyond the base initialization. Any page-specific steps belong after
            // this call so that the base setup still runs first.
            base.Initialize();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// 自定义数据类型動作類
        /// </summary>
        /// <param name="form"></param>
        public SelfDataTypeAction(SelfDataTypeForm form)
            : base(form)
        {
        }

        /// <summary>
        /// 自定义数据类型動作類
        /// </summary>
        public SelfDataTypeAction()
        {
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// 创建窗体
        /// </summary>
        /// <returns></returns>
        protected override SelfDataTypeForm CreateForm()
        {
            // Loads the layout at this fixed relative path as a SelfDataTypeForm, so the file must
            // stay at that location for form creation to work.
            return GamlReader.LoadForm<SelfDataTypeForm>("IxveRix/UI/SelfDataType.gaml");
        }

        #endregion
    }
}
