/*
 * Shows a popup hint beside a target element after a delay, and keeps the most recently shown hint
 * in a static field. Show hides whatever hint that field holds, records the target and starts a
 * timer. On the tick, DoShowHint checks that the target's form is active, builds an
 * InnerHintControl from the configured brushes and element list, opens it in a Popup, measures it
 * and passes it to CalculatePosition. Hide stops the timer, closes the popup and clears the static
 * field.
 */
namespace Galbenia.Windows.Common
{

    #region Namespaces

    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows.Threading;

    using Galbenia.Windows.Controls;
    using Galbenia.Windows.Controls.Primitives;

    #endregion

    public class HintControl
    {

        #region Static Fields

        /// <summary>
        /// The hint most recently passed to Show. Show hides it before taking its place, and Hide
        /// sets it to null.
        /// </summary>
        private static HintControl activeHint;

        #endregion

        #region Fields

        private FrameworkElement targetControl = null;

        private Point position;

        private IList<FrameworkElement> controlList = new List<FrameworkElement>();

        private DispatcherTimer showHintTimer;

        private Popup hintPopup = null;

        /// <summary>
        /// Delay in seconds before the hint appears.
        /// </summary>
        private double waitingTime = 1;

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds a fresh hint from the template's brushes, delay and element list and shows it at
        /// once, so one template can serve many targets. The list is the same object as the
        /// template's, not a copy.
        /// </summary>
        public static HintControl Show(FrameworkElement targetControl, Point position, HintControl hintControl) {
            HintControl newHintControl = new HintControl();
            newHintControl.ControlList = hintControl.ControlList;
            newHintControl.Background = hintControl.Background;
            newHintControl.BorderBrush = hintControl.BorderBrush;
            newHintControl.WaitingTime = hintControl.WaitingTime;
            newHintControl.Show(targetControl, position);

            return newHintControl;
        }

        public void Show(FrameworkElement targetControl, Point position) {
            HideActive();
            activeHint = this;
            this.targetControl = targetControl;
            this.position = position;

            // The interval is read only here, so a change to WaitingTime while a timer exists has
            // no effect until Hide clears it. If this hint was the active one, HideActive has
            // already nulled the timer, so showing it again restarts the delay.
            if (this.showHintTimer == null) {
                this.showHintTimer = new DispatcherTimer();
                this.showHintTimer.Interval = TimeSpan.FromSeconds(this.waitingTime);
                this.showHintTimer.Tick += this.DoShowHint;
                this.showHintTimer.Start();
            }
        }

        private void DoShowHint(object sender, EventArgs e) {
            if (this.showHintTimer == null) {
                return;
            }

            // If the target has no form, or its form is not active, the hint is dropped instead of
            // appearing.
            Form form = UIUtils.FindForm(this.targetControl);
            if (form == null || !form.IsActive) {
                this.Hide();
                return;
            }

            // The timer is stopped but kept, so Hide still finds it and discards it. The null
            // check above ignores any tick that arrives after Hide.
            this.showHintTimer.Stop();
            this.hintPopup = new Popup();
            InnerHintControl innerHintControl = new InnerHintControl();
            if (this.Background != null) {
                innerHintControl.Background = this.Background;
            }
            if (this.BorderBrush != null) {
                innerHintControl.BorderBrush = this.BorderBrush;
            }

            if (this.controlList != null) {
                innerHintControl.ControlList = this.controlList;
            }

            innerHintControl.ShowTopPointer = true;
            this.hintPopup.Child = innerHintControl;
            this.hintPopup.IsOpen = true;

            // Measuring with unbounded space fills DesiredSize, which CalculatePosition reads.
            innerHintControl.Measure(
                                     new Size(
                                              double.PositiveInfinity,
                                              double.PositiveInfinity));
            CalculatePosition(this.targetControl, innerHintControl);
        }

        private static void HideActive() {
            if (activeHint != null) {
                activeHint.Hide();
            }
        }

        /// <summary>
        /// Each step checks for null first, so a second call, or a call before the popup opened,
        /// does no more than clear the fields.
        /// </summary>
        public void Hide() {
            if (this.showHintTimer != null) {
                this.showHintTimer.Stop();
                this.showHintTimer = null;
            }

            if (this.hintPopup != null) {
                this.hintPopup.IsOpen = false;
                this.hintPopup = null;
            }
            this.targetControl = null;
            activeHint = null;
        }

        private void CalculatePosition(FrameworkElement control, InnerHintControl hintControl) {
            double hintWidth = hintControl.DesiredSize.Width;
            double hintHeight = hintControl.DesiredSize.Height;
            double hOffset;
            double vOffset;

            Size hostSize = UIUtils.ApplicationHostSize;

            Point controlPoint = UIUtils.GetPosition(control);

            hOffset = controlPoint.X;
            double pointerHOffset = 0;
            // Example: with host width 800, control X 700 and hint width 200, the sum 900 is at
            // least 800. The hint moves to 600, and the pointer shifts 100 right so it still sits
            // at the control's left edge.
            if (hOffset + hintWidth >= hostSize.Width) {

                double newHOffset = hostSize.Width - hintWidth;
                pointerHOffset = hOffset - newHOffset;
                hOffset = newHOffset;
            }

            hintControl.PointerHOffset = pointerHOffset;

            // The room test adds the hint height to the control's top, not its bottom. When the
            // hint does not fit, it goes above the control and its pointer flips to point down.
            if (hintControl.ShowTopPointer) {

                // Pointing towards the top, at the bottom of the hint control
                if (controlPoint.Y + hintHeight <= hostSize.Height) {
                    vOffset = controlPoint.Y + control.ActualHeight;
                } // Pointing towards the bottom, at the top of the hint control
                else {
                    vOffset = controlPoint.Y - hintHeight;
                    hintControl.SetPointer(false);
                }
            } else {

                // With a bottom pointer, the hint goes above the control when there is room,
                // otherwise below with the pointer flipped to the top.
                if (controlPoint.Y >= hintHeight) {

                    //Pointing towards the bottom, at the top of the hint control
                    vOffset = controlPoint.Y - hintHeight;
                } else {
                    vOffset = controlPoint.Y + control.ActualHeight;
                    hintControl.SetPointer(true);
                }
            } 
            // Clamping to zero keeps the popup from starting left of or above the host, for
            // example when the hint is wider than the host.
            this.hintPopup.HorizontalOffset = Math.Max(
                                                       hOffset,
                                                       0);
            this.hintPopup.VerticalOffset = Math.Max(
                                                     vOffset,
                                                     0);
        }

        #endregion

        #region Public Properties

        public double WaitingTime {
            get {
                return this.waitingTime;
            }

            set {
                this.waitingTime = value;
            }
        }

        public Brush Background {
            get;
            set;
        }

        public Brush BorderBrush {
            get;
            set;
        }

        /// <summary>
        /// The elements shown inside the hint, handed to the inner control by reference when the
        /// popup opens.
        /// </summary>
        public IList<FrameworkElement> ControlList {
            get {
                return this.controlList;
            }

            set {
                this.controlList = value;
            }
        }

        #endregion

    }

}
