/*
 * Builds the input dialog behind MessageBox.Prompt: a wrapped message label over a numeric or text
 * editor, with OK and, optionally, Cancel below. OK saves the form's data and copies the editor
 * value into Result. Enter in the editor is redirected to the OK button. When required is set, an
 * empty editor fails validation with the message as its error text, and neither a Cancel button
 * nor the close button is offered.
 */
namespace Galbenia.Windows.Common
{
    using Galbenia.Windows.Controls;
    using System;
    using System.Windows;

    internal class PromptForm : Form
    {
        /// <summary>
        /// Stays null until OK is clicked, which is what callers receive on any other close.
        /// </summary>
        private object result;
        private TextEditBase edit;
        private OkButton okButton;

        public PromptForm(string message, object value, bool isNumber, int decimalScale, bool required)
        {
            RootPanel panel = new RootPanel();
            VPanel panel2 = new VPanel();
            Label label = new Label {
                Text = message,
                WordWrap = true,
                Width = 460.0
            };
            panel2.Items.Add(label);
            if (isNumber)
            {
                NumberEdit edit2 = new NumberEdit {
                    DecimalScale = decimalScale
                };
                this.edit = edit2;
            }
            else
            {
                TextEdit edit3 = new TextEdit {
                    MaxLength = 50
                };
                this.edit = edit3;
            }
            this.edit.Width = 460.0;
            this.edit.Value = value;
            this.edit.DataField = "text";
            if (required)
            {
                this.edit.Validate += delegate (object sender3, ValidateEventArgs e3) {
                    if (string.IsNullOrEmpty(this.edit.Text))
                    {
                        e3.Result = false;
                        // The prompt message itself is reused as the validation error text.
                        e3.Message = message;
                    }
                };
            }
            panel2.Items.Add(this.edit);
            HPanel panel3 = new HPanel {
                HAlign = HorizontalAlignment.Center
            };
            this.okButton = new OkButton();
            panel3.Items.Add(this.okButton);
            this.okButton.Click += delegate (object sender, EventArgs e) {
                base.SaveData();
                this.Result = this.edit.Value;
            };
            this.edit.IsTabOnEnter = false;
            this.edit.EnterPress += delegate (object sender2, EnterPressEventArgs e2) {
                // Enter is cancelled in the editor, and OK is clicked through the dispatcher so
                // that the click runs after the current key handling finishes rather than inside
                // it.
                e2.Cancel = true;
                base.Dispatcher.BeginInvoke(new Action(delegate {
                    this.okButton.DoClick();
                }));
            };
            // Without required, a Cancel button is added; otherwise the close button is hidden as
            // well, leaving OK as the only button.
            if (!required)
            {
                Button element = new CancelButton();
                panel3.Items.Add(element);
            }
            else
            {
                base.ShowCloseButton = false;
            }
            panel.Items.Add(panel2);
            panel.Items.Add(panel3);
            base.Content = panel;
            this.Title = "系统提示";
        }

        internal object Result
        {
            get
            {
                return this.result;
            }
            private set
            {
                this.result = value;
            }
        }
    }
}
