/*
 * Describes one control as a node in a tree: name, label, optional visibility, a hash of extra
 * properties, kind and type name, and child nodes.
 */
using Galbenia.Collections;
using Galbenia.Windows.Controls;
using Galbenia.Serialization;

namespace Galbenia.Windows.Common
{
	public sealed class ControlNode
	{

		private ControlNodeCollection childNodes = new ControlNodeCollection();

		private IHashObject properties = new HashObject();

		public ControlNodeCollection ChildNodes {
			get { return childNodes; }
			set { childNodes = value; }
		}

		public string Name { get; set; }
		public string Label { get; set; }
		public bool? IsVisible { get; set; }
		public IHashObject Properties {
			get { return properties; }
			set { properties = value; }
		}

		/// <summary>
		/// The live control instance is marked ScriptIgnore, unlike the descriptive members around
		/// it.
		/// </summary>
		[ScriptIgnore]
		public IControl Control { get; set; }
		public ControlKind ControlKind { get; set; }
		public string ControlType { get; set; }
	}
}
