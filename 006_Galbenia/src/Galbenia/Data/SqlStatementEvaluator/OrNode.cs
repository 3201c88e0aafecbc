/*
 * Evaluates an OR condition for one row: both child conditions are evaluated against the same row,
 * and the result is true when either one is true.
 */
namespace Galbenia.Data.SqlStatementEvaluator
{
    /// <summary>
    /// OR节点
    /// </summary>
    internal class OrNode : BinaryOperationNode
    {
        /// <summary>
        /// 执行对应的操作
        /// </summary>
        /// <param name="dataRow">数据行</param>
        /// <returns>执行后的结果</returns>
        public override bool Evaluate(DataRow dataRow)
        {
            // Both sides are evaluated before they are combined, so the right child runs even when
            // the left child is already true.
            bool left = LeftChild.Evaluate(dataRow);
            bool right = RightChild.Evaluate(dataRow);
            return left || right;
        }
    }
}
