/*
 * Contract for a receiver that stores a user-defined column expression string.
 */
namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public interface ISelfColumnExpression
    {
        /// <summary>
        /// 保存自定义列表达式
        /// </summary>
        void SaveSelfColumnExpression(string expression);
    }
}
