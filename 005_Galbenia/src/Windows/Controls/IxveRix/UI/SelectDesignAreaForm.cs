/*
 * Declares the dialog form that is laid out from the gaml named in its attribute, with rbtAreas as
 * the list that receives rows.
 */
using System.Windows;
using System.Windows.Controls;
using Galbenia.Windows.UI;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Gaml;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
	[Form("UI/SelectDesignArea.gaml", TradIn = "true", TextName = "Galbenia.Windows.Controls.XiWa.UI.SelectDesignArea")]
	public class SelectDesignAreaForm : Form
	{
	
		public SelectableListBase rbtAreas;
	
	}

}
