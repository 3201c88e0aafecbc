/*
 * Holds an integer type tag and an untyped object value; the parameterless constructor leaves the
 * tag at 0 and the value null.
 */
using System;

namespace Galbenia.Windows.Common
{
	/// <summary>
	/// 公式解释器内存对象.
	/// </summary>
    internal class FormulaParserObj
    {
        public FormulaParserObj()
        {
        }
        /// <summary>
        /// Tag and value are stored exactly as given, and nothing checks that the tag matches the
        /// value's runtime type.
        /// </summary>
        public FormulaParserObj(int typ, Object obj)
            :this()
        {
            _typ = typ;
            _obj = obj;
        }

        #region 属性
        private int _typ = 0;
        public int ObjectType
        {
            get { return _typ; }
            set { _typ = value; }
        }

        private Object _obj = null;
        public Object ObjectValue
        {
            get { return _obj; }
            set { _obj = value; }
        }
        #endregion
    }
}
