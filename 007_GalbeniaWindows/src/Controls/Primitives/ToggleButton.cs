/*
 * Wraps a WPF toggle button in an EditBase control and exposes its checked state as a two- or
 * three-state value. Until Initialize obtains the inner button, the text, mode and checked state
 * are only held in fields. Initialize then copies them across, and from then on IsCheckedEx reads
 * and writes the inner button directly. Each click raises Click and then the base change
 * notification.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.Primitives
{
    public class ToggleButton : EditBase, IControlApplySkinConfig
    {
        System.Windows.Controls.Primitives.ToggleButton toggleButton;
        string text;
        bool isThreeState;
        bool? isChecked;
        TextBlock textBlock;

        public event EventHandler Click;

        protected override void Initialize()
        {
            base.Initialize();

            toggleButton = innerControl as System.Windows.Controls.Primitives.ToggleButton;

            RefreshText();
            toggleButton.Click += (sender, e) => DoClick();
            toggleButton.IsThreeState = isThreeState;
            // In two-state mode a stored null becomes false, so the inner button starts unchecked
            // rather than indeterminate.
            toggleButton.IsChecked = isThreeState ? isChecked : (isChecked.GetValueOrDefault() && isChecked.HasValue);

            RefreshStyle();
        }

        protected internal override bool GetCanShiftTabOnLeft()
        {
            return true;
        }

        protected internal override bool GetCanTabOnRight()
        {
            return true;
        }

        internal static bool? ToBool(object value)
        {
            if (value == null) return null;
            // Strings are matched case-insensitively against "1", "Y" and "TRUE", so "yes" or "0"
            // give false. Other values go through Convert.ToBoolean, where 0 gives false and 5
            // gives true.
            if (value.GetType() == typeof(string))
            {
                string s = ((string)value).ToUpper();
                return s == "1" || s == "Y" || s == "TRUE";
            }

            return Convert.ToBoolean(value);
        }

        [System.ComponentModel.TypeConverter(typeof(System.Windows.NullableBoolConverter))]
        public override object Value
        {
            // Three-state mode can return null; two-state mode returns only true or false.
            get { return IsThreeState ? IsCheckedEx : (bool?)IsChecked; }
            set
            {
                if (IsThreeState) IsCheckedEx = ToBool(value);
                else
                {
                    var b = ToBool(value);
                    IsChecked = (b.GetValueOrDefault() && b.HasValue);
                }
            }
        }

        public override string Text
        {
            get { return text; }
            set
            {
                text = value;
                if (toggleButton != null) RefreshText();
            }
        }

        void RefreshText()
        {
            // Each call builds a new TextBlock, so the field always holds the one on screen, which
            // ApplySkinConfig restyles.
            textBlock = new TextBlock();
            textBlock.TextWrapping = TextWrapping.Wrap;

            UISkin.InitToggleButtonTextMargin(textBlock);
            UISkin.InitFormTextBlockFont(textBlock);

            textBlock.Text = text;
            toggleButton.Content = textBlock;
        }

        public bool IsThreeState
        {
            get { return isThreeState; }
            // Only the field changes here, so a change after Initialize does not reach the inner
            // button.
            set { isThreeState = value; }
        }

        public bool IsChecked
        {
            get
            {
                var b = IsCheckedEx;
                // An indeterminate (null) state reads as false.
                return b.GetValueOrDefault() && b.HasValue;
            }
            set { IsCheckedEx = value; }
        }

        [System.ComponentModel.TypeConverter(typeof(System.Windows.NullableBoolConverter))]
        public bool? IsCheckedEx
        {
            // Before Initialize the stored field answers; afterwards the inner button does,
            // including states set by user clicks.
            get { return toggleButton == null ? isChecked : toggleButton.IsChecked; }
            set
            {
                isChecked = value;
                if (toggleButton != null) toggleButton.IsChecked = value;
            }
        }

        protected override string GetReportText()
        {
            return IsChecked ? "√" : "×";
        }

        protected virtual void DoClick()
        {
            // Click handlers run before the base change notification.
            if (Click != null) Click(this, EventArgs.Empty);
            base.DoChange();
        }

        void IControlApplySkinConfig.ApplySkinConfig(InternalSkinConfigData skinConfig)
        {
            UISkin.InitFormTextBlockFont(textBlock, skinConfig);
        }

        /// <summary>
        /// Read-only is expressed by disabling the whole control.
        /// </summary>
        public bool IsReadOnly { get { return !IsEnabled; } set { IsEnabled = !value; } }
    }
}
