/*
 * Drives a colour-palette dialog loaded from a gaml form, keeping the "default" checkbox and the
 * colour selector's IsDefault flag in step. Picking a colour clears both flags. Toggling the
 * checkbox copies its state to the selector. Confirming with the checkbox ticked replaces the
 * chosen colour after DoOk runs. Only the bool constructor subscribes to the selector's change
 * event, so the other constructors leave that sync unwired.
 */
using System;
using System.Windows;

using Galbenia.Collections;
using Galbenia.Net;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Data;
using Galbenia.Windows.Gaml;
using System.Windows.Media;
using Galbenia.IxveRix.UI.Proxy;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class ColorPaletteAction : PageAction<ColorPaletteForm, ColorPaletteServiceProxy>
    {
        /// <summary>
        /// Chains to the parameterless constructor first, so the form is in place before its
        /// controls are set and the change handler is attached.
        /// </summary>
        public ColorPaletteAction(bool isDefault) : this()
        {
            Form.colorSelector.IsDefault = isDefault;
            Form.isDefault.IsChecked = isDefault;
            Form.colorSelector.ColorSelectorChange += DoColorSelectorChange;
        }

        public ColorPaletteAction(ColorPaletteForm form)
            : base(form)
        {
        }

        public ColorPaletteAction()
        {
        }

        protected override ColorPaletteForm CreateForm()
        {
            return GamlReader.LoadForm<ColorPaletteForm>("IxveRix/UI/ColorPalette.gaml");
        }

        public override void Initialize()
        {
            // DataBind runs before base initialization.
            DataBind();
            base.Initialize();
        }

        /// <summary>
        /// Reads the checkbox rather than the selector, so it reports what the user ticked.
        /// </summary>
        public bool IsDefault
        {
            get { return Form.isDefault.IsChecked; }
        }

        public Brush SelectedColor
        {
            get
            {
                return Form.colorSelector.SelectedColor;
            }
            set
            {
                Form.colorSelector.SelectedColor = value;
            }
        }

        /// <summary>
        /// DoOk runs first, and only then is the colour replaced with a brush from ColorUtils when
        /// the default box is ticked. After that the form closes.
        /// </summary>
        internal void DoSure(object sender, EventArgs e)
        {
            Form.DoOk();
            if (Form.isDefault.IsChecked)
            {
                Form.colorSelector.SelectedColor = Galbenia.Windows.Common.ColorUtils.CreateSolidColorBrush("");
            }
            Form.Close();
        }

        internal void DoChange(object sender, EventArgs e)
        {
            Form.colorSelector.IsDefault = Form.isDefault.IsChecked;
        }

        internal void DoCancel(object sender, EventArgs e)
        {
            Form.Close();
        }
        
        private void DataBind()
        {
            Form.colorSelector.SelectedColor = Form.colorSelector.SelectedColor;
        }

        /// <summary>
        /// Choosing a concrete colour cancels default mode on both the selector and the checkbox.
        /// </summary>
        private void DoColorSelectorChange(object sender, EventArgs e)
        {
            Form.colorSelector.IsDefault = false;
            Form.isDefault.IsChecked = false;
        }
    }
}
