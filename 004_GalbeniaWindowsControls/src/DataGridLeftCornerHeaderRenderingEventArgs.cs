using System;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// Arguments for left corner header rendering event of DataGrid.
    /// </summary>
    public class DataGridLeftCornerHeaderRenderingEventArgs : EventArgs
    {
        /// <summary>
        /// The text from the DataGrid.LeftCornerHeaderText property which by default is an empty string.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// The rendered content whitch by default is the Text property.
        /// To customize the content, set Text property to new value.
        /// To provide your own Content, set Content property to a UIElement or any object with a default template for string.
        /// </summary>
        public object Content { get; set; }

        /// <summary>
        /// Content starts out null here, so callers must fall back to Text when no handler supplies
        /// Content.
        /// </summary>
        internal DataGridLeftCornerHeaderRenderingEventArgs(string text)
        {
            Text = text;
        }
    }
}
