namespace Galbenia.Serialization.Xml
{
    using Galbenia.Common;

    /// <summary>
    ///     定义可以被验证的接口。
    ///     <para>默认方法名：Validate。</para>
    /// </summary>
    public interface IValidation
    {
        /// <summary>
        ///     验证。
        /// </summary>
        /// <param name="helper">ValidationHelper</param>
        void Validate(ValidationHelper helper);
    }
}
