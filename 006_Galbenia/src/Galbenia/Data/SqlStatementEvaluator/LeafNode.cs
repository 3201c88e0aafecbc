/*
 * An expression node with no children: it always counts as complete, and appending to it throws.
 */
using System;

namespace Galbenia.Data.SqlStatementEvaluator
{
	internal class LeafNode: ExpressionTreeNode
	{
		#region Properties

		public override bool AllLeafsAreAppended
		{
			get
			{
				return true;
			}
		}

		#endregion

		#region Methods

		public override void Append(ExpressionTreeNode expressionTreeNode)
		{
			throw new InvalidOperationException("Leaf node can't have child nodes");
		}

		#endregion
	}
}
