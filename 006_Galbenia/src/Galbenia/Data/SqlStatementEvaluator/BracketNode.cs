namespace Galbenia.Data.SqlStatementEvaluator
{
    /// <summary>
    /// A bracketed group, complete in itself, so the tree treats it as one leaf.
    /// </summary>
    internal class BracketNode : LeafNode
    {
        private readonly ExpressionTree _tree;

        public BracketNode(ExpressionTree tree)
        {
            _tree = tree;
        }

        public override bool Evaluate(DataRow dataRow)
        {
            return _tree.Evaluate(dataRow);
        }
    }
}
