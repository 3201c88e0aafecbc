/*
 * Builds the dialog that MessageBox shows: an icon and a wrapped message in a grid, above a
 * centred row of buttons, with a width computed from the longest message line. The type argument
 * picks the variant. Type 0 has a warning icon and one OK button, type 1 has OK and Cancel, and
 * type 2 has caller-supplied buttons. Each button carries its answer in Tag, Button_Click copies
 * that tag into result, and callers read it through Result in their Closed handlers.
 */
namespace Galbenia.Windows.Common
{
    using Galbenia.Windows.Controls;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Button = Galbenia.Windows.Controls.Button;
    using Image = System.Windows.Controls.Image;

    internal class MessageBoxForm : Form
    {
        /// <summary>
        /// Holds the boxed answer: a bool for type 1 and an int for type 2. The constructor presets
        /// it so that a close without a click still gives a value that can be cast. It stays null
        /// for type 0.
        /// </summary>
        private object result;

        public MessageBoxForm(string message, int type, bool escClose, string[] buttons)
        {
            if (message == null)
            {
                message = string.Empty;
            }
            int maxLineDisplayWidth = UIUtils.GetMaxLineDisplayWidth(message);
            // Width is the text width plus fixed padding, which comes to 82 + maxLineDisplayWidth;
            // a 150-wide line gives 232.
            double num2 = 57.0 + ((10 + maxLineDisplayWidth) + 10) + 5.0;
            int num3 = (type == 2) ? 300 : 200;
            Size applicationHostSize = UIUtils.ApplicationHostSize;
            double num4 = applicationHostSize.Width - 100.0;
            bool flag = false;
            // Below the minimum (200, or 300 for type 2) the width becomes the minimum plus 42,
            // and a 42-wide right column is added; a 100-wide line turns 182 into 242. Above the
            // host width minus 100 the width is capped instead. The cap is not applied after
            // raising to the minimum.
            if (num2 < num3)
            {
                num2 = num3;
                num2 += 42;
                flag = true;
            }
            else if (num2 > num4)
            {
                num2 = num4;
            }
            this.Title = "系统提示";
            base.Width = num2;
            StackPanel panel = new StackPanel {
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            Grid grid = new Grid {
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            ColumnDefinition item = new ColumnDefinition {
                Width = GridLength.Auto
            };
            grid.ColumnDefinitions.Add(item);
            ColumnDefinition definition2 = new ColumnDefinition {
                Width = new GridLength(1.0, GridUnitType.Star)
            };
            grid.ColumnDefinitions.Add(definition2);
            ColumnDefinition definition3 = null;
            if (flag)
            {
                definition3 = new ColumnDefinition {
                    Width = new GridLength(42.0)
                };
                grid.ColumnDefinitions.Add(definition3);
            }
            // Only type 0 gets the warning icon; confirm and ask boxes both use the question icon.
            string str = (type == 0) ? "warning.png" : "question.png";
            Image element = new Image {
                Margin = new Thickness(10.0),
                Source = UIUtils.GetImageSource(typeof(MessageBox), "Themes/Icons/" + str),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top
            };
            grid.Children.Add(element);
            Grid.SetColumn(element, 0);
            TextBlock block3 = new TextBlock {
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(0.0, 10.0, 10.0, 10.0),
                Text = message,
                HorizontalAlignment = HorizontalAlignment.Center
            };
            grid.Children.Add(block3);
            Grid.SetColumn(block3, 1);
            panel.Children.Add(grid);
            StackPanel buttonPanel = new StackPanel {
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(0.0, 5.0, 0.0, 0.0),
                HorizontalAlignment = HorizontalAlignment.Center
            };
            switch (type)
            {
                case 0:
                    // The lone OK button gets Cancel set to true, unlike the confirm variant,
                    // where a separate Cancel button exists.
                    this.AddOkButton(buttonPanel, true);
                    break;

                case 1:
                    this.AddOkButton(buttonPanel, false);
                    this.AddCancelButton(buttonPanel);
                    // Preset to false so that closing without a click reads the same as Cancel.
                    this.result = false;
                    break;

                case 2:
                {
                    // An empty array is rejected too, with the same ArgumentNullException as null.
                    if ((buttons == null) || (buttons.Length == 0))
                    {
                        throw new ArgumentNullException("buttons");
                    }
                    for (int i = 0; i < buttons.Length; i++)
                    {
                        Button button = new CloseButton {
                            Cancel = false,
                            Text = buttons[i],
                            Tag = i
                        };
                        // Tag is the button's index, so Result reports which button was chosen;
                        // every button after the first gets a 10-pixel left gap.
                        this.AddButton(buttonPanel, button, (i == 0) ? 0 : 10);
                    }
                    if (escClose)
                    {
                        // The invisible Esc button is tagged -1, the same value preset below, so
                        // an answer through it never matches a real button index.
                        CancelButton escButton = new CancelButton {
                            Tag = -1,
                            IsVisible = false
                        };
                        this.AddButton(buttonPanel, escButton, 0);
                    }
                    // The window's close button is shown only when Esc closing is allowed.
                    base.ShowCloseButton = escClose;
                    this.result = -1;
                    break;
                }
            }
            panel.Children.Add(buttonPanel);
            base.Content = panel;
        }

        private void AddButton(StackPanel buttonPanel, Button button, int marginLeft)
        {
            button.Margin = new Thickness((double) marginLeft, 0.0, 0.0, 0.0);
            buttonPanel.Children.Add(button);
            // Every button feeds the same Click handler, which records that button's tag.
            button.Click += new EventHandler(this.Button_Click);
        }

        private void AddCancelButton(StackPanel buttonPanel)
        {
            Button button = new CancelButton {
                Tag = false
            };
            this.AddButton(buttonPanel, button, 10);
        }

        private void AddOkButton(StackPanel buttonPanel, bool canCancel)
        {
            Button button = new OkButton {
                Cancel = canCancel,
                Tag = true
            };
            this.AddButton(buttonPanel, button, 0);
        }

        private void Button_Click(object sender, EventArgs e)
        {
            // Overwrites the preset answer with the clicked button's Tag: true or false for OK and
            // Cancel, or an index or -1 for type 2.
            this.result = (sender as Button).Tag;
        }

        public object Result
        {
            get
            {
                return this.result;
            }
        }
    }
}
