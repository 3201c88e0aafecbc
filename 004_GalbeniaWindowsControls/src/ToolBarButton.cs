/*
 * Wraps a template toggle button as a toolbar item with text, an icon and a checked state. Values
 * set before initialization are only stored. Initialize takes the inner button, copies the checked
 * state, builds the content and then hooks the click; after that, Text and Icon changes rebuild
 * the content. A click copies the button's new checked state into the field before raising Click,
 * so handlers read the updated IsChecked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Galbenia.Windows.Common;
using ToggleButton = System.Windows.Controls.Primitives.ToggleButton;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 工具条按钮：模板的 "InnerControl" 是一个 ToggleButton，单击时切换 IsChecked 并触发 Click。
    /// 显示文字、图标或两者（图标在左）。
    /// </summary>
    [TemplatePart(Name = "InnerControl", Type = typeof(ToggleButton))]
    public class ToolBarButton : ToolBarItem
    {
        private string text;
        private string icon;
        private bool isChecked;
        private ToggleButton button;

        public event EventHandler Click;

        public ToolBarButton()
        {
            this.DefaultStyleKey = typeof(ToolBarButton);
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.button = this.innerControl as ToggleButton;
            this.button.IsChecked = this.isChecked;
            this.RefreshContent();
            this.button.Click += Button_Click;
        }

        protected override void Dispose()
        {
            if (this.button != null)
            {
                this.button.Click -= Button_Click;
            }
            base.Dispose();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // A null IsChecked, the third state, counts as not checked.
            this.isChecked = this.button.IsChecked == true;
            DoClick();
        }

        /// <summary>
        /// 有文字和图标时图标在左、文字在右；只有图标时显示图片；否则显示文字
        /// </summary>
        private void RefreshContent()
        {
            bool hasText = !string.IsNullOrEmpty(this.text);
            bool hasIcon = !string.IsNullOrEmpty(this.icon);

            if (hasText && hasIcon)
            {
                StackPanel buttonContent = new StackPanel { Orientation = Orientation.Horizontal };
                System.Windows.Controls.Image iconImage = CreateIconImage();
                // This right margin separates the image from the text.
                iconImage.Margin = new Thickness(0, 0, 2, 0);
                buttonContent.Children.Add(iconImage);
                buttonContent.Children.Add(new TextBlock { Text = this.text, VerticalAlignment = VerticalAlignment.Center });
                this.button.Content = buttonContent;
            }
            else if (hasIcon)
            {
                this.button.Content = CreateIconImage();
            }
            else
            {
                // With neither text nor icon set, the content is the text itself, which may be
                // null or empty.
                this.button.Content = this.text;
            }
        }

        /// <summary>
        /// A new Image is made on each call, since an element can sit in only one parent and each
        /// rebuild needs its own.
        /// </summary>
        private System.Windows.Controls.Image CreateIconImage()
        {
            return new System.Windows.Controls.Image()
            {
                Stretch = Stretch.None,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Source = UIUtils.GetFormImageSource(this, this.icon)
            };
        }

        public string Text
        {
            get { return this.text; }
            set
            {
                this.text = value;
                // Before initialization the button does not exist yet; Initialize builds the
                // content from the stored text.
                if (this.IsInitialized)
                {
                    RefreshContent();
                }
            }
        }

        public string Icon
        {
            get { return this.icon; }
            set
            {
                this.icon = value;
                if (this.IsInitialized)
                {
                    RefreshContent();
                }
            }
        }

        /// <summary>
        /// 是否处于按下状态；单击时切换
        /// </summary>
        public bool IsChecked
        {
            get { return this.isChecked; }
            set
            {
                this.isChecked = value;
                // Before Initialize, only the field is set; Initialize copies it to the button.
                if (this.button != null)
                {
                    this.button.IsChecked = value;
                }
            }
        }

        /// <summary>
        /// Calling this directly raises Click without changing IsChecked, which only a real button
        /// click updates.
        /// </summary>
        public virtual void DoClick()
        {
            // The handler is copied to a local so it cannot become null between the check and the
            // call.
            EventHandler handler = this.Click;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
