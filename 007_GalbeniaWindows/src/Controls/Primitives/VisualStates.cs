using System.Windows;

namespace Galbenia.Windows.Controls.Primitives
{
	/// <summary>
	/// Goes to the first of several visual states that the control's template defines.
	/// </summary>
	internal static class VisualStates
	{
		/// <summary>
		/// The later names are fallbacks, tried in order when the template lacks the earlier ones;
		/// returns whether any state was entered.
		/// </summary>
		internal static bool GoToState(System.Windows.Controls.Control control, bool useTransitions, params string[] stateNames)
		{
			foreach (string name in stateNames)
			{
				if (VisualStateManager.GoToState(control, name, useTransitions))
				{
					return true;
				}
			}
			return false;
		}
	}
}
