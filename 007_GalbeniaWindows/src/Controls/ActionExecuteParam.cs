using System;

namespace Galbenia.Windows.Controls {

    /// <summary>
    /// 动作执行参数
    /// </summary>
    public class ActionExecuteParam {

        #region 执行方式

        /// <summary>
        /// 执行方式
        /// </summary>
        public event EventHandler ExecuteEvent;

        #endregion;

        /// <summary>
        /// 缺省构造函数
        /// </summary>
        public ActionExecuteParam() {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="value"></param>
        public ActionExecuteParam( object value ) {
            Value = value;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="value"></param>
        public ActionExecuteParam( string typeName, object value )
            : this( value ) {
            TypeName = typeName;
        }

        private string typeName;

        private object value;

        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName {
            get {
                return typeName;
            }
            set {
                typeName = value;
            }
        }

        /// <summary>
        /// 关联的数据
        /// </summary>
        public object Value {
            get {
                return value;
            }
            set {
                this.value = value;
            }
        }


        /// <summary>
        /// 触发执行事件
        /// </summary>
        /// <param name="obj"></param>
        internal void RaiseExecuteEvent( object obj ) {
            if ( ExecuteEvent != null ) {
                // The sender is the argument passed in, not this parameter object.
                ExecuteEvent( obj, new EventArgs() );
            }
        }


    }
}
