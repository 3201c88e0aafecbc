using System;

namespace Galbenia.Data.SqlStatementEvaluator
{
	/// <summary>
	/// A node of the where tree. A node is complete (AllLeafsAreAppended) once it holds all the
	/// children it takes; the tree then puts the next operator above it.
	/// </summary>
	internal abstract class ExpressionTreeNode
	{
		#region Properties

		public virtual bool AllLeafsAreAppended { get; protected set; }

		#endregion

		#region Methods

		public abstract void Append(ExpressionTreeNode expressionTreeNode);

		public virtual bool Evaluate(DataRow dataRow)
		{
			throw new InvalidOperationException(GetType().Name + " can't be evaluated");
		}

		public virtual void ProcessStringPart(StringPart stringPart)
		{
		}

		#endregion
	}
}
