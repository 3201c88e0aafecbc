/*
 * Sets up a layer picker form. Initialize turns MaxLayer into "value=caption" list items for the
 * level control and hides the tree option unless both a client setting and IsShowUseTree allow it.
 * Radio button clicks copy their Tag into the level value. IsShowUseTree must therefore be set
 * before Initialize runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Galbenia.Common;
using Galbenia.Net;
using Galbenia.Windows;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Data;
using Galbenia.Windows.Gaml;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Web.UI.Proxy;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
	public class BaseInfoLayerAction : PageAction<BaseInfoLayerForm, BaseInfoLayerServiceProxy>
	{
		bool _ShowUseTree;

		public override void Initialize()
		{
			base.Initialize();

			int maxLevel = (int)this.Form.MaxLayer.Value;
			// Holds ten labels, so maxLevel must lie between 1 and 10; with 0 the string stays
			// empty and the trailing-comma trim at Remove(-1) fails.
			var arrayLevel = new string[] { "一", "二", "三", "四", "五", "六", "七", "八", "九", "十" };

			string strLevel = string.Empty;
			for (var i = 1; i <= maxLevel; i++)
			{
				// With maxLevel 2 this builds "1=第一层,2=第二层,", and the next step drops the final
				// comma.
				strLevel += i.ToString() + "=第" + arrayLevel[i - 1] + "层,";
			}
			this.Form.level.ListItems = strLevel.Remove(strLevel.Length - 1);

			// Hides the option when either condition fails. IsUseTree still reads the checkbox
			// state.
			if (!XWClientSettings.UseXiWa3 || !IsShowUseTree)
				this.Form.useTree.IsVisible = false;

		}

		public bool IsUseTree
		{
			get
			{
				return this.Form.useTree.IsChecked;

			}
		}

		public bool IsShowUseTree
		{
			get { return _ShowUseTree; }
			set { _ShowUseTree = value; }
		}

		internal void doLevelClick(object sender, EventArgs e)
		{
			this.Form.level.Value = (sender as RadioButton).Tag.ToString();
		}

		public BaseInfoLayerAction(BaseInfoLayerForm form) : base(form) { }

		public BaseInfoLayerAction() { }

		protected override BaseInfoLayerForm CreateForm()
		{
			return GamlReader.LoadForm<BaseInfoLayerForm>("IxveRix/UI/BaseInfoLayer.gaml");
		}
	}
}
