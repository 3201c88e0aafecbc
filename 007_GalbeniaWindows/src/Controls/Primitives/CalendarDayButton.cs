using System;
using System.Globalization;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Galbenia.Windows.Controls.Primitives
{
	using Button = System.Windows.Controls.Button;

	/// <summary>
	/// Represents a day button in a <see cref="T:System.Windows.Controls.Calendar"/>.
	/// </summary>
	/// <remarks>
	/// This control has replaced the extraction of CalendarDayButton from the DatePicker.  Any references
	/// to its template will need to be updated to the new, CalendarDayButton.
	/// </remarks>
	[TemplateVisualState(Name = "RegularDay", GroupName = "DayStates")]
	[TemplateVisualState(Name = "BlackoutDay", GroupName = "BlackoutDayStates")]
	[TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
	[TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
	[TemplateVisualState(Name = "Pressed", GroupName = "CommonStates")]
	[TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
	[TemplateVisualState(Name = "Unselected", GroupName = "SelectionStates")]
	[TemplateVisualState(Name = "Selected", GroupName = "SelectionStates")]
	[TemplateVisualState(Name = "CalendarButtonUnfocused", GroupName = "CalendarButtonFocusStates")]
	[TemplateVisualState(Name = "CalendarButtonFocused", GroupName = "CalendarButtonFocusStates")]
	[TemplateVisualState(Name = "Inactive", GroupName = "ActiveStates")]
	[TemplateVisualState(Name = "Active", GroupName = "ActiveStates")]
	[TemplateVisualState(Name = "Today", GroupName = "DayStates")]
	[TemplateVisualState(Name = "NormalDay", GroupName = "BlackoutDayStates")]
	public sealed class CalendarDayButton : Button
	{
        /// <summary>
        /// Each setter of the state flags below re-runs ChangeVisualState with transitions, so
        /// setting several at once applies states repeatedly.
        /// </summary>
        public static readonly DependencyProperty NormalBackgroundProperty = DependencyProperty.Register("NormalBackground", typeof(Brush), typeof(CalendarDayButton), null);
		private const string STR_SelectedBackground = "SelectedBackground";
        internal const string StateToday = "Today";
        internal const string StateRegularDay = "RegularDay";
        internal const string GroupDay = "DayStates";
        internal const string StateBlackoutDay = "BlackoutDay";
        internal const string StateNormalDay = "NormalDay";
        internal const string GroupBlackout = "BlackoutDayStates";
        private const int DefaultContent = 1;
        private System.Windows.Controls.Border SelectedBackground;
        private bool _ignoringMouseOverState;
        private bool _isBlackout;
        private bool _isToday;
        private bool _isCurrent;
        private bool _isInactive;
        private bool _isSelected;
        public event MouseButtonEventHandler CalendarDayButtonMouseDown;
        public event MouseButtonEventHandler CalendarDayButtonMouseUp;

        private InnerCalendar owner;
        internal InnerCalendar Owner
        {
            get { return owner; }
            set { owner = value; }
        }
        private int index;
        internal int Index
        {
            get { return index; }
            set { index = value; }
        }
        internal bool IsBlackout
        {
            get
            {
                return _isBlackout;
            }
            set
            {
                _isBlackout = value;
                ChangeVisualState(true);
            }
        }
        internal bool IsToday
        {
            get
            {
                return _isToday;
            }
            set
            {
                _isToday = value;
                ChangeVisualState(true);
            }
        }
        internal bool IsCurrent
        {
            get
            {
                return _isCurrent;
            }
            set
            {
                _isCurrent = value;
                ChangeVisualState(true);
            }
        }
        internal bool IsInactive
        {
            get
            {
                return _isInactive;
            }
            set
            {
                _isInactive = value;
                ChangeVisualState(true);
            }
        }

        internal bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                ChangeVisualState(true);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:System.Windows.Controls.Primitives.CalendarDayButton"/> class.
        /// </summary>
		/// <remarks>
		/// This control has replaced the extraction of CalendarDayButton from the DatePicker.  Any references
		/// to its template will need to be updated to the new, CalendarDayButton.
		/// </remarks>
        public CalendarDayButton()
        {
            DefaultStyleKey = typeof(CalendarDayButton);
            // Not a tab stop; keyboard focus is shown through the CalendarButtonFocused state
            // instead.
            IsTabStop = false;
            Loaded += OnLoad;
            // Placeholder day text until the owner sets the real day.
            Content = 1.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Called when the <see cref="T:System.Windows.Controls.Primitives.CalendarDayButton"/> control is loaded.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments for the loaded event.</param>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // Applied without transitions so the first appearance does not animate.
            ChangeVisualState(false);
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application
        /// code or internal processes (such as a rebuilding layout pass) call
        /// <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In
        /// simplest terms, this means the method is called just before a UI
        /// element displays in an application. For more information, see
        /// Remarks.
        /// </summary>
		/// <remarks>
		/// This control has replaced the extraction of CalendarDayButton from the DatePicker.  Any references
		/// to its template will need to be updated to the new, CalendarDayButton.
		/// </remarks>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
			// May be null if the template lacks this part; ChangeVisualState then skips the
			// background opacity step.
			SelectedBackground = this.GetTemplateChild(STR_SelectedBackground) as Border;
            ChangeVisualState(false);
        }


        /// <summary>
        /// Called when this button is clicked.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Base runs first so button press state is updated before subscribers see the event.
            base.OnMouseLeftButtonDown(e);
            if (null != CalendarDayButtonMouseDown)
            {
                this.CalendarDayButtonMouseDown(this, e);
            }
        }

        /// <summary>
        /// Called when the left mouse button is released over this button.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (null != CalendarDayButtonMouseUp)
            {
                this.CalendarDayButtonMouseUp(this, e);
            }
        }

        /// <summary>
        /// Sends the <see cref="E:System.Windows.UIElement.MouseLeftButtonUp" /> event after a selected day has been clicked twice.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        internal void SendMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            /*
             * Mouse events in a UIElement can be marked as handled.  However, you can still call
             * UIElement.RaiseEvent for a handled event.  We actually have to reset the events to
             * non-handled or else the binding would not notice that though we raised the event, the
             * user actually clicked on the item (and not just random RaiseEvent calls)
             */
            e.Handled = false;
            base.OnMouseLeftButtonUp(e);
        }

        /// <summary>
        /// Force the button into a non active visual state.
        /// </summary>
        internal void IgnoreMouseOverState()
        {
            // Reset first so the flag is only kept while the mouse is actually over the button.
            _ignoringMouseOverState = false;
            if (IsMouseOver)
            {
                _ignoringMouseOverState = true;
                ChangeVisualState(true);
            }
        }

        /// <summary>
        /// Changes the visual state to reflect the current properties of the button.
        /// </summary>
        /// <param name="useTransitions">Indicates to use a transition when going to a new state.</param>
        internal void ChangeVisualState(bool useTransitions)
        {
			// While the flag is set, mouse-over is replaced by Normal or Disabled; Pressed is
			// applied but then overwritten by that call.
			if (_ignoringMouseOverState)
			{
				if (IsPressed)
				{
					VisualStates.GoToState(this, useTransitions, "Pressed");
				}

				if (IsEnabled)
				{
					VisualStates.GoToState(this, useTransitions, "Normal");
				}
				else
				{
					VisualStates.GoToState(this, useTransitions, "Disabled");
				}
			}

			if (IsSelected)
			{
				VisualStates.GoToState(this, useTransitions, "Selected", "Unselected");
				if (null == SelectedBackground)
				{
					// With a selected day and no SelectedBackground part, this returns early, so
					// the active, today, blackout and focus states are not updated.
					return;
				}
                // Requires Owner to be set before a selected button runs this with a template
                // applied, or this throws.
                if (owner.IsShowDayBgColorInFocus)
                {
                    SelectedBackground.Opacity = 0;
                }
			}
			else
			{
				VisualStates.GoToState(this, useTransitions, "Unselected");
			}

			if (IsInactive)
			{
				VisualStates.GoToState(this, useTransitions, "Inactive");
			}
			else
			{
				// The second name is a fallback used when the template lacks the first state.
				VisualStates.GoToState(this, useTransitions, "Active", "Inactive");
			}

			if (IsToday)
			{
				VisualStates.GoToState(this, useTransitions, StateToday, StateRegularDay);
			}
			else
			{
				VisualStates.GoToState(this, useTransitions, StateRegularDay);
			}

			if (IsBlackout)
			{
				VisualStates.GoToState(this, useTransitions, StateBlackoutDay, StateNormalDay);
			}
			else
			{
				VisualStates.GoToState(this, useTransitions, StateNormalDay);
			}

			// Focus visuals show only when the button is current and enabled.
			if (IsCurrent && IsEnabled)
			{
				VisualStates.GoToState(this, useTransitions, "CalendarButtonFocused", "CalendarButtonUnfocused");
			}
			else
			{
				VisualStates.GoToState(this, useTransitions, "CalendarButtonUnfocused");
			} 
        }

		public Brush NormalBackground
		{
			get { return (Brush)GetValue(NormalBackgroundProperty); }
			set { SetValue(NormalBackgroundProperty, value); }
		}
	}
}
