/*
 * Binds the skin-config form: eleven colour selectors and five font pickers for form, grid, status
 * bar, edit and button styling, the InterfaceConfigWay list, a grid, and six unnamed buttons. Only
 * the list and the buttons are wired: the first three unnamed buttons go to CopyAddWay, UpdateWay
 * and RemoveWay, and the last three to DoSave, DoSaveAndApply and DoQuit on SkinConfigAction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Galbenia.Windows.Controls.IxveRix.UI {
    public partial class SkinConfigForm {
        public SkinConfigForm()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void InitializeAction() {
            // The eleven ColorSelector and five FontStyle controls get no handlers in this method.
            FormBackColor = GetControl<global::Galbenia.Windows.Controls.ColorSelector>("FormBackColor");
            DataGridHeaderBackColor = GetControl<global::Galbenia.Windows.Controls.ColorSelector>("DataGridHeaderBackColor");
            DataGridBackColor = GetControl<global::Galbenia.Windows.Controls.ColorSelector>("DataGridBackColor");
            DataGridDarkRowBackColor = GetControl<global::Galbenia.Windows.Controls.ColorSelector>("DataGridDarkRowBackColor");
            DataGridNormalRowBackColor = GetControl<global::Galbenia.Windows.Controls.ColorSelector>("DataGridNormalRowBackColor");
            DataGridSelectedRowBackColor = GetControl<global::Galbenia.Windows.Controls.ColorSelector>("DataGridSelectedRowBackColor");
            DataGridFooterBackColor = GetControl<global::Galbenia.Windows.Controls.ColorSelector>("DataGridFooterBackColor");
            StatusBarBackColor = GetControl<global::Galbenia.Windows.Controls.ColorSelector>("StatusBarBackColor");
            EditFocusBackColor = GetControl<global::Galbenia.Windows.Controls.ColorSelector>("EditFocusBackColor");
            ButtonNormalBackColor = GetControl<global::Galbenia.Windows.Controls.ColorSelector>("ButtonNormalBackColor");
            ButtonHoverBackColor = GetControl<global::Galbenia.Windows.Controls.ColorSelector>("ButtonHoverBackColor");
            // FontStyle is written fully qualified as Galbenia.Windows.Controls.FontStyle, so it
            // cannot be confused with System.Windows.FontStyle brought in by the using directives.
            DataGridHeaderFont = GetControl<global::Galbenia.Windows.Controls.FontStyle>("DataGridHeaderFont");
            DataGridFont = GetControl<global::Galbenia.Windows.Controls.FontStyle>("DataGridFont");
            DataGridFooterFont = GetControl<global::Galbenia.Windows.Controls.FontStyle>("DataGridFooterFont");
            FormFont = GetControl<global::Galbenia.Windows.Controls.FontStyle>("FormFont");
            ButtonFont = GetControl<global::Galbenia.Windows.Controls.FontStyle>("ButtonFont");
            InterfaceConfigWay = GetControl<global::Galbenia.Windows.Controls.ListBox>("InterfaceConfigWay");
            // Locals run one behind the control names: button is __button1, button1 is __button2,
            // button2 is __button3.
            var button = GetControl<global::Galbenia.Windows.Controls.Button>("__button1");
            var button1 = GetControl<global::Galbenia.Windows.Controls.Button>("__button2");
            var button2 = GetControl<global::Galbenia.Windows.Controls.Button>("__button3");
            // grid sits between the two button groups and gets no handler; the next locals
            // continue the offset, button3 being __button4 through button5 being __button6.
            grid = GetControl<global::Galbenia.Windows.Controls.XWGrid>("grid");
            var button3 = GetControl<global::Galbenia.Windows.Controls.Button>("__button4");
            var button4 = GetControl<global::Galbenia.Windows.Controls.Button>("__button5");
            var button5 = GetControl<global::Galbenia.Windows.Controls.Button>("__button6");
            SkinConfigAction action = (SkinConfigAction)Action;
            this.InterfaceConfigWay.Change += new EventHandler(action.InterfaceConfigWayChange);
            // Each of the six buttons has its own handler; none is shared.
            button.Click += new EventHandler(action.CopyAddWay);
            button1.Click += new EventHandler(action.UpdateWay);
            button2.Click += new EventHandler(action.RemoveWay);
            button3.Click += new EventHandler(action.DoSave);
            button4.Click += new EventHandler(action.DoSaveAndApply);
            button5.Click += new EventHandler(action.DoQuit);
        }
    }
}
