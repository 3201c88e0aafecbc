/*
 * Saves where focus was when another form opens, and puts focus back there when that form goes
 * away. The constructor records the form that was active, its focused control and, for a data
 * grid, its focused column. PageManager checks run in between and may call Disable when the active
 * form or the form count has changed. Restore then focuses the chosen target and clears the saved
 * state, so a second call does nothing.
 */
using System.Windows.Controls;
using System.Windows;

namespace Galbenia.Windows.Controls {
	/// <summary>
	/// 保存lastActiveForm的焦点到FormFocusRestorer对象中，如果OnActivate时，前窗口的FormFocusRestorer可用，则恢复其中事先保存的焦点控件
	/// </summary>
	internal class FormFocusRestorer{

		/// <summary>
		/// Count of other forms at construction; CheckEnabledForNewFormOpened compares the current
		/// count against it.
		/// </summary>
		private int lastFormCount;
		/// <summary>
		/// this form can nil
		/// </summary>
		private Form thisForm;
		private Form lastActiveForm;
		private IControl lastFocusedControl;
		private IFocusable focusTo, focusedColumn;

		public FormFocusRestorer(Form thisForm){
			lastActiveForm = PageManager.GetActiveForm(false);
			if (lastActiveForm != null){
				this.thisForm = thisForm;
				if (thisForm != null) {
					lastFormCount = PageManager.GetFormCount(thisForm);
				}
				lastFocusedControl = lastActiveForm.FocusedControl;
				if (lastFocusedControl is IDataGrid){
					focusedColumn = ((IDataGrid)lastFocusedControl).FocusedColumn;
				}
				lastActiveForm.FocusForm(); //这是必须的，否则有些控件离开后不变色不设值。当保存第一个窗口的设置时，如果此时没有OnLostFocus,第一个窗口的设置就不能恢复了
			}
		}

		public bool FormIsClosing {
			get { return thisForm != null ? thisForm.IsClosing : false; }
		}

		public void CheckEnabledForModaless(){
			// ActiveForm includes closing modals; if another form is now active, the saved focus
			// no longer applies.
			if (lastActiveForm != PageManager.ActiveForm){
				Disable();
			}else if (lastActiveForm != null && lastActiveForm.FocusedControl != null){
				lastFocusedControl = lastActiveForm.FocusedControl; //应对模式窗口中嵌入Modaless的情况:在Modaless子窗口中添加一个模式窗口并确认后，取到前一个Modaless带MAIN提交时保存上的值
			}
		}

		public void CheckEnabledForNewFormOpened(){
			if (thisForm == null) return;
			Form activeModalForm = PageManager.GetActiveModalForm(false);
			if (activeModalForm != null){
				return;
			}
			int formCount = PageManager.GetFormCount(thisForm);
			if (formCount != lastFormCount){
				Disable();
			}
		}

		public void SetFocusTo(IFocusable focusTo){
			this.focusTo = focusTo;
		}

		public void Disable(){
			// Once SetFocusTo has given a target, Disable has no effect, so that target is still
			// focused on Restore.
			if (lastActiveForm != null && focusTo == null) {
				lastActiveForm = null; 	//注:要focusTo是因为子窗口被恢复后，子窗口自已会做lastActiveForm.FocusForm()操作了， 所以要恢复最后的焦点到focusTo中去
			}
		}

		public void Restore(){
			if (lastActiveForm != null){
				// An explicit target takes priority over the saved grid column.
				focusTo = focusTo ?? focusedColumn;
				if (focusTo != null){ //这个判断要在dirtyCount>0之前，因为activated窗口还是要恢复列焦度点的
					// Only targets that are not in-place owners need their form focused first.
					if (!(focusTo is IInPlaceOwner)){
						lastActiveForm.FocusForm();
					}
					focusTo.Focus();
					return;
				}
				IInPlaceOwner inplaceEditOwner = null;
				if (lastFocusedControl != null){
					// In-place editors are reached through their owner's Focus instead of being
					// assigned as the form's FocusedControl.
					if ((lastFocusedControl is Control) && ((Control)lastFocusedControl).IsInPlace){
						inplaceEditOwner = ((Control)lastFocusedControl).InPlaceOwner;
					}else{
						lastActiveForm.FocusedControl = lastFocusedControl;
					}
				}
				if (inplaceEditOwner == null){
					lastActiveForm.Focus();
				}else{
					inplaceEditOwner.Focus();
				}
			}
			// Runs even when the restorer was disabled, so each restorer acts at most once.
			thisForm = null;
			lastActiveForm = null;
		}
	}
}
