/*
 * Declares two list types, one of IControl and one of IControlAttach, adding no members of their
 * own.
 */
using System.Collections.Generic;
using System.Windows;

namespace Galbenia.Windows.Controls
{
	public class ControlCollection : System.Collections.Generic.List<IControl>
	{
	}

	internal class ControlAttachCollection : System.Collections.Generic.List<IControlAttach>
	{
	}
}
