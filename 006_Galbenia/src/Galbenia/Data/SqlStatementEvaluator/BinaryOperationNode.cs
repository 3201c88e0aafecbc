namespace Galbenia.Data.SqlStatementEvaluator
{
	/// <summary>
	/// Holds a left and a right child. A right child that is not yet complete (such as NOT)
	/// receives the nodes that follow.
	/// </summary>
	internal class BinaryOperationNode: ExpressionTreeNode
	{
		#region Data

		ExpressionTreeNode _leftChild = null;
		ExpressionTreeNode _rightChild = null;

		#endregion

		#region Properties

		public override bool AllLeafsAreAppended
		{
			get
			{
				return _leftChild != null && _rightChild != null && _rightChild.AllLeafsAreAppended;
			}
		}

		public ExpressionTreeNode LeftChild
		{
			get
			{
				return _leftChild;
			}
		}

		public ExpressionTreeNode RightChild
		{
			get
			{
				return _rightChild;
			}
		}

		#endregion

		#region Methods

		public override void Append(ExpressionTreeNode expressionTreeNode)
		{
			if (_leftChild == null)
			{
				_leftChild = expressionTreeNode;
			}
			else if (_rightChild == null)
			{
				_rightChild = expressionTreeNode;
			}
			else
			{
				_rightChild.Append(expressionTreeNode);
			}
		}

		#endregion
	}
}
