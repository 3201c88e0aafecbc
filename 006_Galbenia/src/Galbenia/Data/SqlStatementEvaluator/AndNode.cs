namespace Galbenia.Data.SqlStatementEvaluator
{
    /// <summary>
    /// AND节点
    /// </summary>
    internal class AndNode : BinaryOperationNode
    {
        public override bool Evaluate(DataRow dataRow)
        {
            bool left = LeftChild.Evaluate(dataRow);
            bool right = RightChild.Evaluate(dataRow);
            return left && right;
        }
    }
}
