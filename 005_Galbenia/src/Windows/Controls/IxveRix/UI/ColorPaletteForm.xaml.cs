/*
 * Binds the palette form's default checkbox, colour selector and two buttons, and forwards the
 * checkbox change and both button clicks to ColorPaletteAction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Galbenia.Windows.Controls.IxveRix.UI {
    public partial class ColorPaletteForm {
        public ColorPaletteForm()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void InitializeAction() {
            isDefault = GetControl<global::Galbenia.Windows.Controls.CheckBox>("isDefault");
            // colorSelector is kept in a field but gets no handler in this method; only the
            // checkbox and the two buttons are wired.
            colorSelector = GetControl<global::Galbenia.Windows.Controls.ColorSelector>("colorSelector");
            sure = GetControl<global::Galbenia.Windows.Controls.Button>("sure");
            cancel = GetControl<global::Galbenia.Windows.Controls.Button>("cancel");
            ColorPaletteAction action = (ColorPaletteAction)Action;
            isDefault.Change += new System.EventHandler(action.DoChange);
            sure.Click += new System.EventHandler(action.DoSure);
            cancel.Click += new System.EventHandler(action.DoCancel);
        }
    }
}
