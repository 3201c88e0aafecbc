/*
 * Wraps a platform radio button and scopes its group to the owning form. Initialize hooks the
 * inner control's Checked event and sets its GroupName to the form ID joined with the user's group
 * name, or to a per-form default. The Checked handler also clears other framework radio buttons on
 * the same form that share the group name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Galbenia.Collections;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Windows.Data;
using Galbenia.Net;
using Galbenia.Web.Script.Proxy;

namespace Galbenia.Windows.Controls
{
    [TemplatePartAttribute(Name = "InnerControl", Type = typeof(System.Windows.Controls.RadioButton))]
    public class RadioButton : ToggleButton
    {
        private string groupName;
        private System.Windows.Controls.RadioButton radioButton;

        public RadioButton()
        {
            DefaultStyleKey = typeof(RadioButton);
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Relies on the template's InnerControl being a platform RadioButton; a GroupName set
            // before this point is stored and applied here.
            this.radioButton = this.innerControl as System.Windows.Controls.RadioButton;
            this.radioButton.Checked += new RoutedEventHandler(RadioButton_Checked);
            RefreshGroupName();
        }

        void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            string gn = this.GroupName;
            foreach (IControl control in this.Form.Controls)
            {
                RadioButton rb = control as RadioButton;
                // The unprefixed GroupName is compared, so buttons on one form that have no group
                // name all count as one group.
                if (rb != null && rb != this && rb.GroupName == gn && rb.IsChecked)
                {
                    rb.IsChecked = false;
                }
            }
        }

        private void RefreshGroupName()
        {
            radioButton.GroupName = string.IsNullOrEmpty(groupName)
                ? GetDefaultGroupName()
                : GetGroupName(groupName);
        }

        private string GetGroupName(string groupName)
        {
            if (this.FormInternal != null)
            {
                // E.g. form ID F1 and group Sex give F1_Sex, so equal group names on different
                // forms stay separate.
                return string.Format("{0}_{1}", this.FormInternal.ID, groupName);
            }
            return groupName;
        }

        private string GetDefaultGroupName()
        {
            if (this.FormInternal != null)
            {
                return "__" + this.FormInternal.ID;
            }
            return "__Default";
        }

        public string GroupName
        {
            get { return groupName; }
            set
            {
                groupName = value;

                if (this.IsInitialized)
                {
                    RefreshGroupName();
                }
            }
        }
    }
}
