/*
 * Fills a selection dialog with one row per control node and loads the dialog from its gaml
 * layout. The list constructor builds Text/Value rows and binds them to the form's rbtAreas list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Galbenia.Windows.UI;
using Galbenia.Web.UI;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Gaml;
using Galbenia.Web.UI.Proxy;
using Galbenia.Windows.Common;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
	public class SelectDesignAreaAction : PageAction<SelectDesignAreaForm, SelectDesignAreaServiceProxy>
	{
		public SelectDesignAreaAction(IList<ControlNode> controlNodes)
		{
			IHashObjectList dataSource = new HashObjectList();
			// The first row is fixed and has a null Value, so picking it yields no node.
			dataSource.Add(new HashObject(new string[] { "Text", "Value" }, new Object[] { "静态显示区", null }));
			foreach (ControlNode item in controlNodes)
			{
				IHashObject ho = new HashObject();
				ho["Text"] = item.Label;
				// The node object itself is the Value, so a selected row gives back the
				// ControlNode rather than its label.
				ho["Value"] = item;
				dataSource.Add(ho);
			}
			this.Form.rbtAreas.DataSource = dataSource;
		}

		public override void Initialize()
		{
			base.Initialize();
		}
		
		public SelectDesignAreaAction(SelectDesignAreaForm form)
			: base(form)
		{
			
		}

		public SelectDesignAreaAction()
		{
		}

		protected override SelectDesignAreaForm CreateForm()
		{
			return GamlReader.LoadForm<SelectDesignAreaForm>("IxveRix/UI/SelectDesignArea.gaml");
		}
	}
}
