/*
 * A multi-line text edit that applies WordWrap and scrollbar settings to the template's
 * ContentElement scroll viewer. On each mouse wheel event it passes an estimated line height to
 * UIUtils.HandleMouseWheel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.Primitives
{
	public class InnerMemoEdit : InnerTextEdit
	{
		ScrollViewer scrollViewer;
		bool wordWrap = true;

		public InnerMemoEdit()
		{
			AcceptsReturn = true;
			MouseWheel += new MouseWheelEventHandler(InnerMemoEdit_MouseWheel);
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// WordWrap is read only here, so changing it takes effect when the template is next
			// applied.
			TextWrapping = wordWrap ? TextWrapping.Wrap : TextWrapping.NoWrap;
			scrollViewer = GetTemplateChild("ContentElement") as ScrollViewer;
			scrollViewer.Height = Height;
			scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
			if (!wordWrap)
			{
				scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
			}
		}

		public bool WordWrap
		{
			get { return wordWrap; }
			set { wordWrap = value; }
		}

		private void InnerMemoEdit_MouseWheel(object sender, MouseWheelEventArgs e)
		{
			if (scrollViewer == null) return;
			var lineCount = Text.Split('\n').Length;
			// The line height is estimated from the extent: 200 px of content over 10 lines gives
			// 20. Empty text still splits into one line, so the divisor is never zero.
			var singleLineHeight = scrollViewer.ExtentHeight / lineCount;
			UIUtils.HandleMouseWheel(scrollViewer, e, singleLineHeight);
		}
	}
}
