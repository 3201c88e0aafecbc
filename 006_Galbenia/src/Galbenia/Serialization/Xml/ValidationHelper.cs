/*
 * Gives deserialization code short validation checks for one instance, and each failure ends in
 * the owning XmlSerializer's ThrowError. CheckMissingProperty tests the value with IsNullOrEmpty,
 * MissingProperty builds a message from the instance's type name and the property name, and the
 * ThrowError overloads format that message and forward it.
 */
using System;
using System.Collections;

namespace Galbenia.Serialization.Xml
{
    ///<summary>
    /// 用于对序列化后的对象进行通用验证的助手类。
    ///</summary>
    ///<remarks>
    /// 本类的主要目的是简化验证，避免编写繁杂的if表达式。
    /// 例如通常的验证逻辑需要这么写：
    /// <code>
    ///if(component.Property == null)
    ///{
    ///    throw new ArgumentException("属性Property必须指定");
    ///}
    /// </code>
    /// 使用助手类之后可以简化为：
    /// <code>
    ///validationHelper.CheckMissingProperty(component.Property);
    /// </code>
    /// 
    /// 如果需要检查条件而不只是判断某个属性是否含有值，可使用ThrowError方法。
    /// </remarks>
    public sealed class ValidationHelper
    {
        ///<summary>
        /// 内部构造方法，仅供XmlSerializer类使用。用户不能直接实例化本类。
        ///</summary>
        internal ValidationHelper(XmlSerializer serializer, object instance)
        {
            this.serializer = serializer;

            // The instance must be non-null, since MissingProperty reads its type for every
            // message.
            if (instance == null) throw new ArgumentNullException("instance");
            this.instance = instance;
        }

        object instance;
        XmlSerializer serializer;

        /// <summary>
        /// 检查某可能值为空的属性，如果该值为空指针或没有内容（对于字符串而言）或Count = 0（对于集合而言），
        /// 则抛出异常。
        /// </summary>
        public void CheckMissingProperty(string name, object value)
        {
            if (IsNullOrEmpty(value)) MissingProperty(name);
        }

        /// <summary>
        /// 返回一个针对某对象值的值，该值指示此对象是否为空指针、有无内容（对于字符串而言）、
        /// 或Count属性等于零（对于集合而言）。
        /// </summary>
        public static bool IsNullOrEmpty(object value)
        {
            if (value == null) return true;
            if (value is string) return ((string)value).Length == 0;
            // Arrays and lists count as collections here: an empty array is empty, while a zero
            // number or an empty enumerable that is not an ICollection counts as a value.
            if (value is ICollection) return ((ICollection)value).Count == 0;
            return false;
        }

        /// <summary>
        /// 抛出一个指示属性缺少的异常。
        /// </summary>
        public void MissingProperty(string name)
        {
            // Uses the type's short Name, so the message shows the class name without its
            // namespace.
            ThrowError("“{0}”必须指定“{1}”属性",
                instance.GetType().Name, name);
        }
        
        /// <summary>
        /// 抛出一个格式化过的错误信息。
        /// </summary>
        public void ThrowError(string format, params object[] args)
        {
            // A format with unmatched braces or too few arguments throws FormatException before
            // the serializer is reached.
            ThrowError(string.Format(format, args));
        }

        /// <summary>
        /// 抛出错误。
        /// </summary>
        public void ThrowError(string message)
        {
            serializer.ThrowError(message);
        }
    }
}
