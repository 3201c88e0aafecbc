/*
 * Shows a toolbar button whose content is built from an icon, a text or both, and turns clicks of
 * its inner button into an optional page switch plus a Click event. Text and Icon can be set
 * before the control is initialized; Initialize then builds the content once, and later changes
 * rebuild it through RefreshContent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Galbenia.Windows.Common;
using System.Windows.Media;

namespace Galbenia.Windows.Controls
{
    public class LargeToolButton : LargeToolItem
    {
        private string text;
        private string icon;
        private ButtonBase buttonBase;

        public LargeToolButton()
        {
            this.DefaultStyleKey = typeof(LargeToolButton);
        }

        public event EventHandler Click;

        protected override void Initialize()
        {
            base.Initialize();

            // innerControl is read as a ButtonBase. The content is set before the click handler is
            // attached, and every inner click goes through DoClick, so an override of DoClick also
            // applies.
            this.buttonBase = this.innerControl as ButtonBase;
            this.RefreshContent();

            this.buttonBase.Click += (sender, e) => DoClick();
        }

        /// <summary>
        /// Picks the layout from which values are non-empty. Both give a StackPanel with the icon
        /// above a wrapping text, an icon alone gives just the image, and otherwise the raw text
        /// becomes the content, even when it is null or empty.
        /// </summary>
        private void RefreshContent()
        {
            bool hasText = !string.IsNullOrEmpty(this.text);
            bool hasIcon = !string.IsNullOrEmpty(this.icon);

            if (hasText && hasIcon)
            {
                StackPanel buttonContent = new StackPanel();

                System.Windows.Controls.Image iconImage = CreateIconImage();
                // Leaves one unit of space between the icon and the text below it.
                iconImage.Margin = new Thickness(0, 0, 0, 1);
                buttonContent.Children.Add(iconImage);

                TextBlock textBlock = new TextBlock();
                textBlock.TextWrapping = TextWrapping.Wrap;
                textBlock.Text = this.text;
                buttonContent.Children.Add(textBlock);
                this.buttonBase.Content = buttonContent;
            }
            else if (hasIcon)
            {
                this.buttonBase.Content = CreateIconImage();
            }
            else
            {
                this.buttonBase.Content = this.text;
            }
        }

        /// <summary>
        /// Each call builds a new unstretched, centered 24 by 24 image, so a refresh never reuses
        /// an element placed in the old content.
        /// </summary>
        private System.Windows.Controls.Image CreateIconImage()
        {
            return new System.Windows.Controls.Image()
            {
                Stretch = Stretch.None,
                Width = 24,
                Height = 24,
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

                // Before initialization the value is only stored, and Initialize renders it.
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
        /// Any page switch happens before the Click handlers run.
        /// </summary>
        public virtual void DoClick()
        {
            // 如果设置了显示页面功能，则直接显示该页
            if (!string.IsNullOrEmpty(ShowPage))
            {
                PageManager.ShowPage(ShowPage);
            }

            if (this.Click != null)
            {
                this.Click(this, EventArgs.Empty);
            }
        }

        public string ShowPage { get; set; }
    }
}
