/*
 * An ordered list of control nodes, used for a node's children.
 */
using System.Collections.Generic;

namespace Galbenia.Windows.Common
{
	public sealed class ControlNodeCollection : List<ControlNode>
	{
	}
}
