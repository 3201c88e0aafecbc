/*
 * Prompt dialog close callback receiving the confirm result and the entered value.
 */
using System.Windows;
using System.Windows.Controls;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls.UI
{
    public delegate void PromptDialogClosedHandler(bool result, string newValue);
}
