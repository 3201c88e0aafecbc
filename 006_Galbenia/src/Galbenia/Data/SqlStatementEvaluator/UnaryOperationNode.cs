/*
 * An operator node that takes exactly one child: the first appended node becomes the child and
 * marks the node complete, and a second append throws.
 */
using System;

namespace Galbenia.Data.SqlStatementEvaluator
{
	internal class UnaryOperationNode: ExpressionTreeNode
	{
		#region Data

		ExpressionTreeNode _child = null;

		#endregion

		#region Properties

		public override bool AllLeafsAreAppended
		{
			get
			{
				return base.AllLeafsAreAppended;
			}
		}

		public ExpressionTreeNode Child
		{
			get
			{
				return _child;
			}
		}

		#endregion

		#region Methods

		public override void Append(ExpressionTreeNode expressionTreeNode)
		{
			if (_child == null)
			{
				_child = expressionTreeNode;
				AllLeafsAreAppended = true;
			}
			else
			{
				throw new InvalidOperationException("Unary operation can have only one child node");
			}
		}

		#endregion
	}
}
