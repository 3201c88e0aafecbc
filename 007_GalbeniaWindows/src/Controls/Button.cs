using System;
using System.Windows;
using System.Windows.Markup;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 按钮。按下时触发 Click 事件；没有 Click 处理时执行 Action。视图中写在按钮里面的操作（如 ReportAction）就是它的 Action。
	/// </summary>
	[TemplatePart(Name = "InnerControl", Type = typeof(System.Windows.Controls.Button))]
	[ContentProperty("Action")]
	public class Button : ButtonBase
	{
		/// <summary>
		/// Platform key code of Esc, as a Shortcut value without modifiers.
		/// </summary>
		private const Shortcut EscShortcut = (Shortcut)0x1B;

		private bool cancel;
		private Shortcut shortcut;
		private IAction action;

		public Button()
		{
			DefaultStyleKey = typeof(Button);
			// Shortcuts are registered on Loaded, as Hotkey does, so a hidden button whose template
			// is never applied still answers its keys.
			Loaded += Button_Loaded;
		}

		/// <summary>
		/// Registers once, on the first Loaded; Shortcut and Cancel changed later have no effect.
		/// </summary>
		private void Button_Loaded(object sender, RoutedEventArgs e)
		{
			Loaded -= Button_Loaded;
			if (Shortcut != Shortcut.None)
			{
				Form.AddShortcut(this, Shortcut, DoShortcut);
			}
			if (Cancel)
			{
				Form.AddShortcut(this, EscShortcut, DoShortcut);
			}
		}

		/// <summary>
		/// The action is bound to this button here, so it must be set before the template is
		/// applied.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			InitAction();
		}

		private void InitAction()
		{
			if (action == null) return;

			if (action is IFormInject)
			{
				((IFormInject)action).SetForm(Form);
			}
			if (action is ControlAction)
			{
				((ControlAction)action).Owner = this;
			}
			if (action is IControlAction)
			{
				((IControlAction)action).Initialize();
			}
		}

		/// <summary>
		/// A shortcut acts like a click only while the button can be used.
		/// </summary>
		private void DoShortcut()
		{
			if (IsEnabled)
			{
				DoClick();
			}
		}

		/// <summary>
		/// A Click handler takes the click in place of the action: it runs the action itself when it
		/// wants it run (as the distributing reports' full print does), so the action runs once.
		/// </summary>
		public override void DoClick()
		{
			base.DoClick();
			if (action != null && !HasClickHandler)
			{
				action.Execute();
			}
		}

		/// <summary>
		/// 是否为取消按钮：是时按 Esc 键等于按下本按钮。
		/// </summary>
		public bool Cancel
		{
			get { return cancel; }
			set { cancel = value; }
		}

		/// <summary>
		/// 快捷键
		/// </summary>
		public Shortcut Shortcut
		{
			get { return shortcut; }
			set { shortcut = value; }
		}

		/// <summary>
		/// 按下按钮时执行的操作
		/// </summary>
		public IAction Action
		{
			get { return action; }
			set { action = value; }
		}
	}
}
