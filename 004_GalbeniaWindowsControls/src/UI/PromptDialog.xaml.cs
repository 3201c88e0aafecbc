/*
 * Shows a modal prompt for editing one text value and reports the outcome through a callback: true
 * with the edited text on OK, false with the old value on closing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Controls.UI
{
    public partial class PromptDialog : Form
    {
        // Constructor
        public PromptDialog()
        {
            InitializeComponent();
        }

        public void ShowDialog(string oldValue, PromptDialogClosedHandler onClosed)
        {
            if (onClosed == null)
            {
                throw new ArgumentNullException("onClosed");
            }
            edValue.Text = oldValue;
            // These handlers are attached on each call and nothing here detaches them.
            Ok += (sender, e) =>
            {
                SaveData();
                onClosed(true, edValue.Text);
            };
            Closing += (sender, e) =>
            {
                onClosed(false, oldValue);
            };
            ShowModal();
        }

        private void TextEdit_EnterPress(object sender, EnterPressEventArgs e)
        {
            // Enter in the text box acts as OK.
            DoOk();
        }
    }
}
