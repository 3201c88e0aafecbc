/*
 * An in-place editing check box: its edit value is always a boxed bool, and the plus and minus
 * keys are swallowed.
 */
namespace Galbenia.Windows.Controls {
    using System.Collections.Generic;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Galbenia.Silverlight.Extensions;

    internal class InPlaceCheckBox : System.Windows.Controls.CheckBox, IEditControl {
        object IEditControl.Value {
            get {
                // A null (indeterminate) IsChecked is reported as false, so readers never get
                // null; the setter unboxes directly, so a null or non-bool value throws.
                return this.IsChecked.GetValueOrDefault() ? true : false;
            }
            set {
                this.IsChecked = (bool)value;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            // Marking Add and Subtract handled keeps them from reaching the base CheckBox handler;
            // every other key goes through normally.
            if (e.Key == Key.Add || e.Key == Key.Subtract) {
                e.Handled = true;
            }
            else
                base.OnKeyDown(e);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {

            base.OnMouseLeftButtonDown(e);
        }
    }

}
