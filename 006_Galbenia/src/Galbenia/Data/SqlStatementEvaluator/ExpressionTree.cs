/*
 * Builds a condition tree from nodes appended in parsed order and evaluates a row against its
 * root.
 */
using System;

namespace Galbenia.Data.SqlStatementEvaluator
{
	internal class ExpressionTree
	{
		#region Data

		ExpressionTreeNode _rootNode = null;

		#endregion

		#region Properties

		internal ExpressionTreeNode RootNode
		{
			get
			{
				return _rootNode;
			}
		}

		#endregion

		#region Methods

		internal void Append(ExpressionTreeNode treeNode)
		{
			if (treeNode == null) { throw new ArgumentNullException("treeNode"); }

			if (treeNode is LeafNode)
			{
				if (_rootNode == null)
				{
					_rootNode = treeNode;
				}
				else
				{
					_rootNode.Append(treeNode);
				}
			}
			else
			{
				if (_rootNode == null)
				{
					_rootNode = treeNode;
				}
				else
				{
					// A complete root becomes the operator's child: for a = @0 AND b > @1, the
					// first leaf is root, the AND node takes it over, and the second leaf goes
					// into the AND node.
					if (_rootNode.AllLeafsAreAppended)
					{
						ExpressionTreeNode newTreeNode = _rootNode;
						_rootNode = treeNode;
						_rootNode.Append(newTreeNode);
					}
					else
					{
						_rootNode.Append(treeNode);
					}
				}
			}
		}

		internal bool Evaluate(DataRow dataRow)
		{
			return _rootNode.Evaluate(dataRow);
		}

		#endregion
	}
}
