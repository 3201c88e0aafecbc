using Galbenia.Net;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 动作需要带有一个Form
    /// </summary>
    /// <typeparam name="TForm"></typeparam>
    public abstract class PageAction<TForm>
        : PageAction where TForm : Form {

        /// <summary>
        /// 创建窗体
        /// </summary>
        /// <returns></returns>
        protected abstract TForm CreateForm();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="form"></param>
        public PageAction( TForm form ) {
            SetForm( form );
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public PageAction() {
            // This calls the abstract CreateForm from the base constructor, before the derived
            // constructor body runs, so overrides must not rely on state that body sets.
            SetForm( CreateForm() );
        }

        /// <summary>
        /// 获取页面，Form是this的成员
        /// </summary>
        public new TForm Form {
            get {
                // The cast is checked; it throws if AdjustForm stored a form of another type.
                return ( TForm )base.Form;
            }
        }
    }
}
