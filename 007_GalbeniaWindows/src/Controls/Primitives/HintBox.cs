/*
 * Shows a text hint in a popup, placed either at the top-right of the application host or just
 * above a given control. The popup and its inner box are built on the first Show and reused after
 * that. Each Show resizes and repositions the hint, and restarts any pending auto-hide. When
 * AutoHide is set, a five-second timer starts a one-second fade of the box's Opacity to zero, and
 * the end of that fade closes the popup. Clicking the hint closes it and gives focus back to the
 * control it was shown for.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Galbenia.Windows;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Controls.Primitives {
    public class HintBox {
        private UIElement control;

        private Popup hintBoxPopup;

        private InnerHintBox hintBox;

        private DispatcherTimer hideTimer;

        private Storyboard hideStoryboard;

        public bool IsVisible {
            get {
                return this.hintBoxPopup != null && this.hintBoxPopup.IsOpen;
            }
        }

        internal HintPosition HintPosition {
            get;
            set;
        }

        internal bool AutoHide {
            get;
            set;
        }

        public void Show(string text, UIElement control) {
            // A hint aimed at a control whose form is already closed is dropped. A null control
            // skips this check.
            if (control != null) {
                Form form = UIUtils.FindForm(control);
                if (form != null && form.IsClosed) {
                    return;
                }
            }
            // The popup and box are created once, so the Click handler is attached once and is not
            // stacked on repeated Show calls.
            if (this.hintBox == null) {
                this.hintBoxPopup = new Popup();
                this.hintBox = new InnerHintBox();
                this.hintBoxPopup.Child = this.hintBox;
                this.hintBox.Click += new EventHandler(this.HintBox_Click);
            }
            this.control = control;
            this.hintBox.Text = text;
            int maxLineDisplayWidth = UIUtils.GetMaxLineDisplayWidth(text);
            // The width is the widest line plus 24 (10 + 11 + 3), clamped to 100..400. For
            // example, 50 gives 74, which becomes 100; 300 gives 324; 500 gives 524, which becomes
            // 400.
            double num = (double)(maxLineDisplayWidth + 10 + 11 + 3);
            if (num < 100.0) {
                num = 100.0;
            }
            else if (num > 400.0) {
                num = 400.0;
            }
            this.hintBox.Width = num;
            // The popup is opened before measuring. Measuring with an unbounded size at the fixed
            // width yields the height that the placement below needs.
            this.hintBoxPopup.IsOpen = true;
            this.hintBox.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            double width = this.hintBox.DesiredSize.Width;
            double height = this.hintBox.DesiredSize.Height;
            double horizontalOffset;
            double verticalOffset;
            // RightTop puts the hint's right edge on the host's right edge at the top. Any other
            // value sets the hint's left edge at the control's X and its bottom edge on the
            // control's top.
            if (this.HintPosition == HintPosition.RightTop) {
                Size hostSize = UIUtils.ApplicationHostSize;
                horizontalOffset = hostSize.Width - width;
                verticalOffset = 0.0;
            }
            else {
                Point position = UIUtils.GetPosition(control);
                horizontalOffset = position.X;
                verticalOffset = position.Y - height;
            }
            // Negative offsets are clamped to zero. For example, a control at Y = 20 under a
            // 40-high hint gives -20, which becomes 0, so the hint stays inside the top and left
            // edges.
            this.hintBoxPopup.HorizontalOffset = Math.Max(horizontalOffset, 0.0);
            this.hintBoxPopup.VerticalOffset = Math.Max(verticalOffset, 0.0);
            // A re-shown hint cancels any pending hide. Stopping the storyboard also removes its
            // Opacity animation, so the box does not stay faded out.
            if (this.hideTimer != null) {
                this.hideTimer.Stop();
            }
            if (this.hideStoryboard != null) {
                this.hideStoryboard.Stop();
            }
            if (this.AutoHide) {
                // The timer is created once with a five-second interval and then restarted on
                // every auto-hiding Show.
                if (this.hideTimer == null) {
                    this.hideTimer = new DispatcherTimer();
                    this.hideTimer.Interval = TimeSpan.FromSeconds(5.0);
                    this.hideTimer.Tick += new EventHandler(this.DoHideForTimer);
                }
                this.hideTimer.Start();
            }
        }

        private void DoHideForTimer(object sender, EventArgs e) {
            // The storyboard is built on the first tick only: a one-second animation of the box's
            // Opacity to 0, whose completion calls Hide.
            if (this.hideStoryboard == null) {
                this.hideStoryboard = new Storyboard();
                this.hideStoryboard.Completed += delegate(object sender2, EventArgs e2) {
                    this.Hide();
                };
                DoubleAnimation doubleAnimation = new DoubleAnimation();
                doubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(1.0));
                doubleAnimation.To = new double?(0.0);
                Storyboard.SetTarget(doubleAnimation, this.hintBox);
                Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath("Opacity", new object[0]));
                this.hideStoryboard.Children.Add(doubleAnimation);
            }
            this.hideStoryboard.Begin();
        }

        /// <summary>
        /// Only closes the popup. The popup and box are kept for the next Show.
        /// </summary>
        public void Hide() {
            if (this.hintBoxPopup != null) {
                this.hintBoxPopup.IsOpen = false;
            }
        }

        private void HintBox_Click(object sender, EventArgs e) {
            this.Hide();
            if (this.control != null) {
                // IControl is tested before Control, so a control implementing IControl is focused
                // through its own Focus rather than the base Control one.
                if (this.control is IControl) {
                    ((IControl)this.control).Focus();
                }
                else if (this.control is Control) {
                    ((Control)this.control).Focus();
                }
            }
        }
    }
}
