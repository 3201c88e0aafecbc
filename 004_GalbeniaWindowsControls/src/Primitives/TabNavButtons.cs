/*
 * TabNavButtons finds a previous button and a next button in its template, tags them false and
 * true, and routes both clicks through one handler that raises ButtonClick with the tag as IsNext.
 * PrevButton and NextButton stay null until OnApplyTemplate runs. TabNavButtonClickEventArgs can
 * only be created inside this assembly and carries just that direction flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls.Primitives
{
    /// <summary>
    /// 标签导航按钮集合。
    /// </summary>
    public class TabNavButtons : Control
    {
        private System.Windows.Controls.Primitives.ButtonBase prevButton;
        private System.Windows.Controls.Primitives.ButtonBase nextButton;

        /// <summary>
        /// 初始化<see cref="Galbenia.Windows.Controls.Primitives.TabNavButtons"/>类的新实例。
        /// </summary>
        public TabNavButtons()
        {
            this.DefaultStyleKey = typeof(TabNavButtons);
        }

        /// <summary>
        /// 当模板发生应用之后执行。
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template must supply both buttons as System.Windows.Controls.Primitives.ButtonBase, otherwise setting Tag fails.
            this.prevButton = (System.Windows.Controls.Primitives.ButtonBase)this.GetTemplateChild("PrevButton");
            // The Tag carries the direction: false marks the previous button and true the next,
            // and Button_Click casts it back to bool.
            this.prevButton.Tag = false;
            this.nextButton = (System.Windows.Controls.Primitives.ButtonBase)this.GetTemplateChild("NextButton");
            this.nextButton.Tag = true;

            // Each template application subscribes the newly found buttons; handlers attached to
            // buttons from an earlier template are not removed.
            this.prevButton.Click += new RoutedEventHandler(this.Button_Click);
            this.nextButton.Click += new RoutedEventHandler(this.Button_Click);
        }

        /// <summary>
        /// 获取<see cref="Galbenia.Windows.Controls.Primitives.TabNavButtons"/>类的“向前”按钮。
        /// </summary>
        public System.Windows.Controls.Primitives.ButtonBase PrevButton
        {
            get
            {
                return this.prevButton;
            }
        }

        /// <summary>
        /// 获取<see cref="Galbenia.Windows.Controls.Primitives.TabNavButtons"/>类的“向后”按钮。
        /// </summary>
        public System.Windows.Controls.Primitives.ButtonBase NextButton
        {
            get
            {
                return this.nextButton;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Copying the event to a local keeps the null check and the call on the same delegate,
            // even if a handler unsubscribes in between.
            EventHandler<TabNavButtonClickEventArgs> handler = this.ButtonClick;
            if (handler != null)
            {
                // This works only for senders whose Tag holds a bool. A null Tag, or a sender that
                // is not a ButtonBase, throws instead of raising the event.
                handler(this, new TabNavButtonClickEventArgs((bool)((FrameworkElement)(sender as System.Windows.Controls.Primitives.ButtonBase)).Tag));
            }
        }

        /// <summary>
        /// 当“向前”或者“向后”按钮发生单击时发生的事件。
        /// </summary>
        public event EventHandler<TabNavButtonClickEventArgs> ButtonClick;
    }

    /// <summary>
    /// <see cref="Galbenia.Windows.Controls.Primitives.TabNavButtons.ButtonClick"/>事件的数据。
    /// </summary>
    public sealed class TabNavButtonClickEventArgs : EventArgs
    {
        private bool isNext;

        internal TabNavButtonClickEventArgs(bool isNext)
        {
            this.isNext = isNext;
        }

        /// <summary>
        /// 如果是需要触发“向后”的动作，则返回true；“向前”则返回false。
        /// </summary>
        public bool IsNext
        {
            get
            {
                return this.isNext;
            }
        }
    }
}
