/*
 * Defines the base exception for control errors and a derived one that records which property a
 * control lacked. The derived message names either the control's runtime type or a generic
 * control, and the property's name stays readable through MissingProperty.
 */
#region Using Directives

using System;

#endregion

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 表示控件在处理过程中发生的所有异常
    /// 如果控件内部异常，将引发该类或者其派生类异常
    /// </summary>
    public class ControlException : Exception
    {
        public ControlException(String message)
            : base(message)
        {
        }
        public ControlException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class MissingPropertyException : ControlException
    {
        String missingProperty;
        /// <summary>
        /// The message uses the control's runtime type name, so a null control makes GetType throw
        /// NullReferenceException before the base constructor runs.
        /// </summary>
        public MissingPropertyException(Object control, string missingProperty)
            : base(control.GetType().Name + " 必须设置“" + missingProperty + "”属性")
        {
            this.missingProperty = missingProperty;
        }
        public MissingPropertyException(string missingProperty)
            : base("这个控件必须有“" + missingProperty + "”属性")
        {
            this.missingProperty = missingProperty;
        }
        /// <summary>
        /// Returns the name given to whichever constructor was used.
        /// </summary>
        public String MissingProperty
        {
            get
            {
                return this.missingProperty;
            }
        }
    }
}
