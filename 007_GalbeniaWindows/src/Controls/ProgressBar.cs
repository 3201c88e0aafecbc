/*
 * Wraps the platform ProgressBar that the base class supplies as innerElement. Minimum, Maximum
 * and Value are kept in fields, so values set before Initialize are pushed to the inner bar once
 * it exists, and later values go straight to it. The IProgressor setters may be called from any
 * thread. On the UI thread they assign directly; elsewhere they queue the assignment with
 * Dispatcher.BeginInvoke, so a getter called right after may still return the old value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls {
    public class ProgressBar : Control, Galbenia.Common.IProgressor {

        /// <summary>
        /// Aligns top-left so the bar keeps its own size instead of stretching in its container.
        /// </summary>
        public ProgressBar() {
            HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            VerticalAlignment = System.Windows.VerticalAlignment.Top;
            DefaultStyleKey = typeof(ProgressBar);
        }

        private System.Windows.Controls.ProgressBar progressBar;

        protected override void Initialize() {
            base.Initialize();

            // The cached fields are pushed here, so values set before this point reach the inner bar.
            progressBar = (System.Windows.Controls.ProgressBar)innerElement;
            // Minimum and Maximum are set before Value, so Value is checked against the final
            // range.
            if (progressBar != null) {
                progressBar.Minimum = minimum;
                progressBar.Maximum = maximum;
                progressBar.Value = _value;
            }
        }

        /// <summary>
        /// A progress bar never takes focus.
        /// </summary>
        protected override bool GetCanFocus() {
            return false;
        }

        /// <summary>
        /// All three start at 0 until set.
        /// </summary>
        private double maximum, minimum, _value;

        public double Maximum {
            get {
                return maximum;
            }
            set {
                maximum = value;
                if (progressBar != null) {
                    progressBar.Maximum = value;
                }
            }
        }

        public double Minimum {
            get {
                return minimum;
            }
            set {
                minimum = value;
                if (progressBar != null) {
                    progressBar.Minimum = value;
                }
            }
        }

        public double Value {
            get {
                return _value;
            }
            set {
                _value = value;
                if (progressBar != null) {
                    progressBar.Value = value;
                }
            }
        }

        double Galbenia.Common.IProgressor.Maximum {
            get {
                return Maximum;
            }
            set {
                // CheckAccess is true on the dispatcher's thread; elsewhere the assignment is
                // queued and the captured value is applied later on the UI thread.
                if (CheckAccess()) {
                    Maximum = value;
                } else {
                    Dispatcher.BeginInvoke(() => {
                        Maximum = value;
                    });
                }
            }
        }

        double Galbenia.Common.IProgressor.Minimum {
            get {
                return Minimum;
            }
            set {
                if (CheckAccess()) {
                    Minimum = value;
                } else {
                    Dispatcher.BeginInvoke(() => {
                        Minimum = value;
                    });
                }
            }
        }

        double Galbenia.Common.IProgressor.Value {
            get {
                return Value;
            }
            set {
                if (CheckAccess()) {
                    Value = value;
                } else {
                    Dispatcher.BeginInvoke(() => {
                        Value = value;
                    });
                }
            }
        }
    }
}
