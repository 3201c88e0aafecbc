/*
 * A text edit with an attached button. Clicks come from the inner button edit and pass a read-only
 * check and the DoBeforeButtonClick hook before DoButtonClick raises ButtonClick. A double-click
 * validates the text, raises DoubleClick and then does the button click unless a handler cancels
 * it. Subclasses can supply button content, which is applied once on the first Loaded.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Galbenia.Common;
using Galbenia.Windows.Common;
using Galbenia.Windows.Data;

namespace Galbenia.Windows.Controls.Primitives {
	public class ButtonEditBase : TextEditBase{

		private bool isButtonVisible = true;
		public ButtonEditBase():base(){
		}

	protected InnerButtonEdit innerButtonEdit;

	/// <summary>
	/// 控件Button按钮被按下
	/// </summary>
	public event EventHandler ButtonClick;

	/// <summary>
	/// double click
	/// </summary>
	public event EventHandler<CancelEventArgs> DoubleClick;

	#region Initialize()
	protected override void Initialize(){
		base.Initialize();
		// The inner control must be an InnerButtonEdit for the subscription below.
		innerButtonEdit = innerControl as InnerButtonEdit;
		innerButtonEdit.ButtonClick += InnerButtonEdit_ButtonClick;

		// Button content is built at load time, not during Initialize.
		Loaded += DoLoaded;
	}

	private void DoLoaded(object sender, RoutedEventArgs e) {
		UIElement editButtonContent = CreateEditButtonContent();
		if (null != editButtonContent) {
			innerButtonEdit.EditButton.RefreshContent(editButtonContent);
		}
		// Unsubscribes so that later Loaded events do not rebuild the content.
		Loaded -= DoLoaded;
	}

	protected override void Dispose(){
		if (innerButtonEdit != null){
			innerButtonEdit.ButtonClick -= InnerButtonEdit_ButtonClick;
			innerButtonEdit.Dispose();
		}
		base.Dispose();
	}

	/// <summary>
	/// 在Button被按下之前这个方法中的事件被响应<para/>
	/// 但除DownloadFile命令除外，因为它不能在异步响应
	/// </summary>
	protected virtual void DoBeforeButtonClick() { }

	private void InnerButtonEdit_ButtonClick(object sender, EventArgs e) {
		// A box that is read-only for every purpose ignores its button.
		if (GetRealIsReadOnly()) return;
		DoBeforeButtonClick();
		DoButtonClick();
	}
	#endregion

	protected override void DoDoubleClick() {
		//注意：这个方式将在InPlace模式下，控件是离开状态的情况下被双击时触发,如果要inplace进入，在事件触发后自已添加enter.press.Focus()来实现
		ValidateText();
		EventHandler<CancelEventArgs> doubleClickHandler = DoubleClick;
		CancelEventArgs cancelArgs = new CancelEventArgs();
		if (doubleClickHandler != null) {
			doubleClickHandler(this, cancelArgs);
		}
		// A handler that sets Cancel stops the button click; this path skips the read-only check
		// and DoBeforeButtonClick.
		if(!cancelArgs.Cancel){
			DoButtonClick();
		}
	}

	protected virtual void DoButtonClick() {
		EventHandler buttonClickHandler = ButtonClick;
		if (buttonClickHandler != null) {
			buttonClickHandler(this, EventArgs.Empty);
		}
	}

	internal bool IsButtonVisible {
		get {
			return isButtonVisible;
		}
		set {
			isButtonVisible = value;
		}
	}

	/// <summary>
	/// Returning null keeps the button's existing content.
	/// </summary>
	protected virtual UIElement CreateEditButtonContent() {
			return null;
		}
	}
}
