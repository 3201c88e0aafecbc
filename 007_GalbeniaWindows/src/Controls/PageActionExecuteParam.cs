using Galbenia.Collections;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 页面动作执行参数
    /// </summary>
    public sealed class PageActionExecuteParam
        : ActionExecuteParam {

        /// <summary>
        /// 页面参数
        /// </summary>
        public IHashObject PageParams {
            get {
                return pageParams;
            }
            set {
                pageParams = value;
            }
        }

        /// <summary>
        /// Starts as an empty map, but the IHashObject constructor and setter can replace it with
        /// null.
        /// </summary>
        private IHashObject pageParams = new HashObject();

        /// <summary>
        /// 缺省构造函数
        /// </summary>
        public PageActionExecuteParam() {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="value"></param>
        public PageActionExecuteParam( string typeName, object value )
            : base( typeName, value ) {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pageParams"></param>
        public PageActionExecuteParam( IHashObject pageParams ) {
            PageParams = pageParams;
        }


    }
}
