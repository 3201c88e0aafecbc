using System.Windows;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// Wraps the platform slider as innerElement and keeps its own copy of the range and value,
    /// so values set before the template exists are not lost. The slider's value changes are
    /// raised as this control's ValueChanged.
    /// </summary>
    public class TrackBar : Control {

        public TrackBar() {
            HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            VerticalAlignment = System.Windows.VerticalAlignment.Top;
            DefaultStyleKey = typeof(TrackBar);
        }

        private System.Windows.Controls.Slider slider;

        public event RoutedPropertyChangedEventHandler<double> ValueChanged;

        protected override void Initialize() {
            base.Initialize();

            slider = (System.Windows.Controls.Slider)innerElement;
            slider.Minimum = minimum;
            slider.Maximum = maximum;
            slider.Value = _value;
            slider.ValueChanged += Slider_ValueChanged;
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            _value = e.NewValue;
            RoutedPropertyChangedEventHandler<double> handler = ValueChanged;
            if (handler != null) {
                handler(this, e);
            }
        }

        private double maximum = 100, minimum, _value;

        public double Maximum {
            get {
                return maximum;
            }
            set {
                maximum = value;
                if (slider != null) {
                    slider.Maximum = value;
                }
            }
        }

        public double Minimum {
            get {
                return minimum;
            }
            set {
                minimum = value;
                if (slider != null) {
                    slider.Minimum = value;
                }
            }
        }

        /// <summary>
        /// Before the template exists the value is only stored; afterwards setting it moves the
        /// slider, which raises ValueChanged.
        /// </summary>
        public double Value {
            get {
                return _value;
            }
            set {
                _value = value;
                if (slider != null) {
                    slider.Value = value;
                }
            }
        }
    }
}
