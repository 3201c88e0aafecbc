/*
 * Page action that binds the column-caption form to ColumnCaptionServiceProxy through PageAction's
 * type arguments. Its only behaviour of its own is building that form from a GAML layout file.
 */
using Galbenia.Web.UI.Proxy;
using Galbenia.Windows.Controls.UI;
using Galbenia.Windows.Gaml;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    /// <summary>
    /// 字段含义定义動作類
    /// </summary>
    public class ColumnCaptionAction : PageAction<ColumnCaptionForm, ColumnCaptionServiceProxy>
    {
        #region Public Methods

        /// <summary>
        /// 頁面初始化
        /// </summary>
        public override void Initialize()
        {
            // Only defers to the base class. Setup added here should go after this call so that
            // the base initialization still runs first.
            base.Initialize();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// 字段含义定义動作類
        /// </summary>
        /// <param name="form"></param>
        public ColumnCaptionAction(ColumnCaptionForm form)
            : base(form)
        {
        }

        /// <summary>
        /// 字段含义定义動作類
        /// </summary>
        public ColumnCaptionAction()
        {
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// 创建窗体
        /// </summary>
        /// <returns></returns>
        protected override ColumnCaptionForm CreateForm()
        {
            // Loads the layout at this fixed relative path as a ColumnCaptionForm, so moving or
            // renaming that file breaks form creation.
            return GamlReader.LoadForm<ColumnCaptionForm>("IxveRix/UI/ColumnCaption.gaml");
        }

        #endregion
    }
}
