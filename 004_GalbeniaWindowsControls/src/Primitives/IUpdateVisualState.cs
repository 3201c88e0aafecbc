using System.Windows;

namespace Galbenia.Windows.Controls.Primitives
{
    /// <summary>
    /// For controls that can redo their visual state on demand.
    /// </summary>
    internal interface IUpdateVisualState
    {
        /// <summary>
        /// Updates the visual state of the control.
        /// </summary>
        /// <param name="useTransitions">A value indicating whether to automatically generate transitions to the new state.</param> 
        void UpdateVisualState(bool useTransitions);
    }
}
