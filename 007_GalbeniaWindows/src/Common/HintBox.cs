/*
 * Shows one reusable popup hint beside a UI element or at a given point, creating the Popup and
 * InnerHintBox on first use and keeping them for later calls. Show copies the brushes and title
 * onto the box, then calls DoShow directly or, when an element is given, queues it on that
 * element's dispatcher after calling UIUtils.AdjustParentScrollViewerPosition. DoShow sizes the
 * box from the text, opens and positions the popup, and restarts an optional timer whose tick
 * fades opacity to zero and then closes the popup. Clicking the box closes it, focuses the element
 * and runs ClickCallback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Galbenia.Windows.Common
{
    public class HintBox
    {
        /// <summary>
        /// Element the hint was last shown for, or null when it was shown at a point; HintBox_Click
        /// uses it to return focus.
        /// </summary>
        private UIElement control;
        private Popup hintBoxPopup;
        private InnerHintBox hintBox;
        /// <summary>
        /// The timer and the fade storyboard are created on first need and reused after that.
        /// </summary>
        private DispatcherTimer hideTimer;
        private Storyboard hideStoryboard;

        private HintPosition hintPosition;
        /// <summary>
        /// Only RightTop is handled on its own; every other value places the box above the element.
        /// </summary>
        internal HintPosition HintPosition
        {
            get { return hintPosition; }
            set { hintPosition = value; }
        }

        private bool autoHide;
        /// <summary>
        /// Read on each DoShow; when true, the countdown restarts on every show.
        /// </summary>
        internal bool AutoHide
        {
            get { return autoHide; }
            set { autoHide = value; }
        }

        private bool largerStyle;
        /// <summary>
        /// Changes the border and padding only when the inner box is first created, but the width
        /// calculation reads it on every show.
        /// </summary>
        internal bool LargerStyle
        {
            get { return largerStyle; }
            set { largerStyle = value; }
        }

        /// <summary>
        /// False before the first Show.
        /// </summary>
        public bool IsVisible
        {
            get { return hintBoxPopup != null && hintBoxPopup.IsOpen; }
        }

        public void Show(string text, UIElement control)
        {
            // An all-zero point makes DoShow position the box through CalculatePosition.
            Show(text, control, false, new Point());
        }
        public Brush BorderBrush
        {
            get
            {
                return this.borderBrush;
            }
            set
            {
                this.borderBrush = value;
            }
        }
        public Brush Background
        {
            get
            {
                return this.background;
            }
            set
            {
                this.background = value;
            }
        }
        public Brush TextBrush
        {
            get
            {
                return this.textBrush;
            }
            set
            {
                this.textBrush = value;
            }
        }
        public Brush TitleBrush
        {
            get
            {
                return this.titleBrush;
            }
            set
            {
                this.titleBrush = value;
            }
        }
        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }
        /// <summary>
        /// Brushes left null keep the inner box's current values, because Show copies only non-null
        /// brushes; Title and TitleBrush are copied even when null.
        /// </summary>
        private Brush borderBrush = default(Brush);
        private Brush background = default(Brush);
        private Brush textBrush = default(Brush);
        private Brush titleBrush = default(Brush);
        private string title = default(string);
        public void Show(string text, UIElement control, bool showTopPointer, Point point)
        {
            if (control != null)
            {
                var form = UIUtils.FindForm(control);
                // No hint is shown for an element whose form is already closed.
                if (form != null && form.IsClosed)
                {
                    return;
                }
            }
            if (hintBox == null)
            {
                hintBoxPopup = new Popup();
                hintBox = new InnerHintBox();
                // Set only at creation, so a later showTopPointer argument has no effect; DoShow
                // can still turn the pointer off.
                hintBox.ShowTopPointer = showTopPointer;
                hintBoxPopup.Child = hintBox;
                hintBox.Click += this.HintBox_Click;
                if (LargerStyle)
                {
                    hintBox.CornerRadius = new CornerRadius(3);
                    hintBox.Padding = new Thickness(9, 7, 9, 5);
                    hintBox.BorderThickness = new Thickness(2);
                }
            }
            if (BorderBrush != null)
            {
                hintBox.BorderBrush = BorderBrush;
            }
            if (Background != null)
            {
                hintBox.Background = Background;
            }
            if (TextBrush != null)
            {
                hintBox.TextColor = TextBrush;
            }
            hintBox.Title = Title;
            hintBox.TitleBrush = TitleBrush;
            if (control == null)
            {
                this.control = null;
                DoShow(text, point);
            }
            else
            {
                this.control = control;
                UIUtils.AdjustParentScrollViewerPosition(this.control);
                // The element path runs DoShow later on its dispatcher, while the null path runs
                // it at once.
                control.Dispatcher.BeginInvoke(() => DoShow(text, point));
            }
        }
        private void DoShow(string text, Point point)
        {
            // A hand cursor shows that a click will run the callback.
            hintBox.Cursor = ClickCallback == null ? Cursors.Arrow : Cursors.Hand;
            hintBox.Text = text;
            // An unattached TextBlock at font size 15 holds the title, so its width can count
            // alongside the widest line of text.
            var dummyTxtBlock = new TextBlock() { FontSize = 15, Text = this.Title };
            var maxDisplayTxtWidth = (int)Math.Max(UIUtils.GetMaxLineDisplayWidth(text), dummyTxtBlock.ActualWidth);

            var paddingWidth = LargerStyle ? 18 : 10;
            // Example: normal style with a 50-wide line gives 50 + 10 + 11 + 3 = 74, which is
            // raised to 100; a 420-wide line gives 444, which is cut to 400.
            var controlWidth = maxDisplayTxtWidth + paddingWidth + 11 + 3;//paddingRight(11) + border((3));
            if (controlWidth < 100)
            {
                controlWidth = 100;
            }
            else if (controlWidth > 400)
            {
                controlWidth = 400;
            }
            hintBox.Width = controlWidth;
            // The box is measured with unbounded space so DesiredSize is available to the
            // positioning code below.
            hintBoxPopup.IsOpen = true;
            hintBox.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            // A point of exactly (0,0) cannot be used as a fixed position; it means anchoring on
            // the element.
            if (point == new Point())
            {
                CalculatePosition(control);
            }
            else
            {
                // If the box would run past the bottom of the host, it is anchored on the element
                // instead and the top pointer is turned off.
                if (hintBox.DesiredSize.Height + point.Y > Application.Current.Host.Content.ActualHeight)
                {
                    hintBox.ShowTopPointer = false;
                    CalculatePosition(control);
                }
                else
                {
                    hintBoxPopup.VerticalOffset = point.Y;
                }
                // Keeps the right edge inside the host: with host width 800, box width 200 and
                // point.X 700, the offset becomes 600.
                hintBoxPopup.HorizontalOffset = Math.Min(Application.Current.Host.Content.ActualWidth - hintBox.DesiredSize.Width, point.X);
            }
            if (hideTimer != null)
            {
                hideTimer.Stop();
            }
            // Stopping the storyboard removes its animated opacity, so a hint that faded out is
            // visible again when shown.
            if (hideStoryboard != null)
            {
                hideStoryboard.Stop();
            }
            if (AutoHide)
            {
                if (hideTimer == null)
                {
                    hideTimer = new DispatcherTimer();
                    // The interval is set only when the timer is created, so later HideTimeout
                    // changes do not affect it.
                    hideTimer.Interval = TimeSpan.FromSeconds(HideTimeout);
                    hideTimer.Tick += this.DoHideForTimer;
                }
                hideTimer.Start();
            }
        }

        private void CalculatePosition(UIElement control)
        {
            var desiredWidth = this.hintBox.DesiredSize.Width;
            var desiredHeight = hintBox.DesiredSize.Height;

            double x, y;

            var size = UIUtils.ApplicationHostSize;
            if (this.HintPosition == HintPosition.RightTop)
            {
                // RightTop pins the box to the top-right corner of the host.
                x = size.Width - desiredWidth;
                y = 0;
            }
            else
            {
                var point = control == null ? new Point() : UIUtils.GetPosition(control);
                x = point.X;
                var pointerOffset = 0d;
                // Example: host width 800, box width 200, element at x 700 gives x 600 and a
                // pointer offset of 100, so the pointer still lines up with the element.
                if (x + desiredWidth >= size.Width)
                {
                    var newX = size.Width - desiredWidth;
                    pointerOffset = x - newX;
                    x = newX;
                }
                // The box sits directly above the element; the Max calls below keep both offsets
                // at zero or more.
                y = point.Y - desiredHeight;

                hintBox.PointerHOffset = pointerOffset;
            }

            hintBoxPopup.HorizontalOffset = Math.Max(x, 0);
            hintBoxPopup.VerticalOffset = Math.Max(y, 0);
        }
        private double hideTimeout = 5;
        /// <summary>
        /// In seconds.
        /// </summary>
        internal double HideTimeout
        {
            get
            {
                return hideTimeout;
            }
            set
            {
                hideTimeout = value;
            }
        }
        private void DoHideForTimer(object sender, EventArgs e)
        {
            // Built once: a one-second animation of the box's Opacity to 0, after which Hide
            // closes the popup.
            if (hideStoryboard == null)
            {
                hideStoryboard = new Storyboard();
                hideStoryboard.Completed += (sender2, e2) =>
                {
                    this.Hide();
                };

                DoubleAnimation animation = new DoubleAnimation();
                animation.Duration = new Duration(TimeSpan.FromSeconds(1));
                animation.To = 0;
                Storyboard.SetTarget(animation, hintBox);
                Storyboard.SetTargetProperty(animation, new PropertyPath("Opacity"));
                hideStoryboard.Children.Add(animation);
            }
            hideStoryboard.Begin();
        }

        public void Hide()
        {
            // Does nothing before the first Show.
            if (hintBoxPopup != null)
            {
                hintBoxPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Closes the hint, returns focus to the element, then runs the callback.
        /// </summary>
        private void HintBox_Click(object sender, EventArgs e)
        {
            Hide();
            if (control != null)
            {
                // IControl is checked before the framework Control type, so an element matching
                // both gets the IControl Focus.
                if (control is IControl)
                {
                    (control as IControl).Focus();
                }
                else if (control is System.Windows.Controls.Control)
                {
                    (control as System.Windows.Controls.Control).Focus();
                }
            }
            if (ClickCallback != null)
            {
                ClickCallback();
            }
        }

        private Action clickCallback;
        /// <summary>
        /// Read at show time for the cursor and at click time for the call.
        /// </summary>
        public Action ClickCallback
        {
            get { return clickCallback; }
            set { clickCallback = value; }
        }
    }
}
