namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// Provides data for the no report event.
    /// </summary>
    public class BusinessReportInterceptorNoReportEventArgs : System.EventArgs
    {
        /// <summary>
        /// Gets the sender.
        /// </summary>
        public ReportAction Sender { get; private set; }

        /// <summary>
        /// Gets the form of the sender.
        /// </summary>
        public Form Form { get; private set; }

        #region Ctor

        /// <summary>
        /// Internal, so only this assembly creates these arguments.
        /// </summary>
        internal BusinessReportInterceptorNoReportEventArgs(ReportAction sender)
        {
            this.Sender = sender;
            // Read once here, so later changes to the sender's form are not seen; a null sender
            // throws.
            this.Form = sender.Form;
        }

        #endregion
    }
}
