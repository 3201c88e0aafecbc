/*
 * A list entry that pairs display text with a value, plus extra data and a selection flag. All
 * four are backed by plain fields, not dependency properties, even though the class derives from
 * DependencyObject.
 */
#region Using Directives

using System;

#endregion

namespace Galbenia.Windows.Controls
{
    public class ListItem : System.Windows.DependencyObject
    {
        public ListItem()
        {
        }

        /// <summary>
        /// Lets code in this assembly build an item from a value and text in one step; Data stays
        /// null and IsSelected false.
        /// </summary>
        internal ListItem(Object value, String text)
        {
            this.Value = value;
            this.Text = text;
        }

        String text;
        public String Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }

        Object value;
        public Object Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }

        Object data;
        public Object Data
        {
            get
            {
                return this.data;
            }
            // Only this assembly can assign Data, while any caller can read it.
            internal set
            {
                this.data = value;
            }
        }

        Boolean isSelected;
        public Boolean IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                this.isSelected = value;
            }
        }
    }
}
