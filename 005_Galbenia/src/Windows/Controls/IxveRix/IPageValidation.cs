/*
 * Defines the contract a control implements to join page validation, exposing its validation item
 * and reporting results through Validate.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Galbenia.Windows.Controls.IxveRix;

namespace Galbenia.Windows.Controls.IxveRix
{
    #region IPageValidation
    /// <summary>
    /// xiwa用户控件需要服务器端验证时需要继承此接口
    /// </summary>
    public interface IPageValidation
    {
        /// <summary>
        /// Must be non-null when Validate reports a result in ModifyResult form.
        /// </summary>
        PageValidationItem ValidationItem { get; }
        /// <summary>
        /// 服务器端验证结果返回后会调用控件中实现的Validate()。
        /// 当在客户端就可以确定验证结果时仍需调用Validate()、它会通知PageValidationController
        /// 客户端验证结果。如果是ModifyResult形式则ValidationItem不能为空值。
        /// </summary>
        /// <returns></returns>
        bool Validate(); 
    }
    #endregion
}
