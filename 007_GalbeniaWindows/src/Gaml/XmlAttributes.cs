/*
 * Attribute name-to-value dictionary; GetValue returns null for absent names.
 */
using System.Collections.Generic;

namespace Galbenia.Windows.Gaml
{
	class XmlAttributes: Dictionary<string, string>
	{
		public string GetValue(string name)
		{
			return ContainsKey(name) ? this[name] : null;
		}
	}
}
