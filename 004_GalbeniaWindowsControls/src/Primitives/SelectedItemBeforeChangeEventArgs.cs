/*
 * Pairs a current value with a new value as event data for a selected-item change; both are set
 * once in the constructor and exposed only through read-only properties.
 */
using System;

namespace Galbenia.Windows.Controls.Primitives
{
  public class SelectedItemBeforeChangeEventArgs : EventArgs
  {
    private object currentValue;
    private object newValue;

    public SelectedItemBeforeChangeEventArgs(object currentValue, object newValue)
    {
      this.currentValue = currentValue;
      this.newValue     = newValue;
    }

    public object CurrentValue
    {
      get { return this.currentValue; }
    }

    public object NewValue
    {
      get { return this.newValue; }
    }
  }
}
