// Stand-in for Silverlight's System.Windows.Browser.HtmlEventArgs (the browser host is not
// available here): the data of a DOM event.
namespace System.Windows.Browser
{
    public sealed class HtmlEventArgs : EventArgs
    {
        private bool defaultPrevented;
        private bool propagationStopped;

        internal HtmlEventArgs(ScriptObject eventObject)
        {
            this.EventObject = eventObject;
        }

        public ScriptObject EventObject { get; private set; }

        public int ClientX { get; internal set; }

        public int ClientY { get; internal set; }

        public int OffsetX { get; internal set; }

        public int OffsetY { get; internal set; }

        public int KeyCode { get; internal set; }

        /// <summary>
        /// In this stub only a flag is set; Silverlight cancels the browser's default action.
        /// </summary>
        public void PreventDefault()
        {
            this.defaultPrevented = true;
        }

        public void StopPropagation()
        {
            this.propagationStopped = true;
        }
    }
}
