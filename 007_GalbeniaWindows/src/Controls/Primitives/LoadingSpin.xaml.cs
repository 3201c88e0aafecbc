/*
 * Runs a spinner made of ten storyboards from the control's resources, restarting them one at a
 * time in a rotating order. An empty 100 ms storyboard serves as the timer. Each time it
 * completes, the handler begins the next storyboard in the list and starts the timer again, so the
 * loop continues until Stop is called.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Galbenia.Windows.Controls.Primitives {
    /// <summary>
    /// Loading Spin
    /// </summary>
    public partial class LoadingSpin : UserControl {
        private Storyboard intervalTimer = new Storyboard { Duration = TimeSpan.FromMilliseconds(100) };
        private List<Storyboard> animations;
        private int nextAnimation;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadingSpin"/> class.
        /// </summary>
        public LoadingSpin() {
            InitializeComponent();
            intervalTimer.Completed += OnIntervalTimerCompleted;
            animations = new List<Storyboard> { (Storyboard)Resources["CycleAnimation0"], (Storyboard)Resources["CycleAnimation1"], (Storyboard)Resources["CycleAnimation2"], (Storyboard)Resources["CycleAnimation3"], (Storyboard)Resources["CycleAnimation4"], (Storyboard)Resources["CycleAnimation5"], (Storyboard)Resources["CycleAnimation6"], (Storyboard)Resources["CycleAnimation7"], (Storyboard)Resources["CycleAnimation8"], (Storyboard)Resources["CycleAnimation9"] };
        }

        private void OnIntervalTimerCompleted(object sender, EventArgs e) {
            animations[nextAnimation].Begin();
            // The index wraps after 9 to match the ten entries, so each storyboard is begun again
            // once per second (10 × 100 ms).
            nextAnimation = nextAnimation >= 9 ? 0 : nextAnimation + 1;
            intervalTimer.Begin();
        }

        /// <summary>
        /// Starts the LoadingSpin animation.
        /// </summary>
        public void Start() {
            foreach (var sb in animations)
                sb.Begin();
            intervalTimer.Begin();
        }

        /// <summary>
        /// Stops the LoadingSpin animation.
        /// </summary>
        public void Stop() {
            // Resetting the index makes a later Start resume the staggered restarts from
            // CycleAnimation0.
            nextAnimation = 0;
            intervalTimer.Stop();
            foreach (var sb in animations)
                sb.Stop();
        }
    }
}
