/*
 * Passes the host's logging, message-processing and clipboard requests on to the ReportService
 * singleton.
 */
using System;

namespace Galbenia.Report.Common
{
    class HostService : Windows.Common.IHostService
    {
        #region IHostService 成员

        public void Log(string message)
        {
            // Any exception thrown while logging is caught and discarded, so a failed log call
            // never reaches the caller.
            try
            {
                ReportService.Instance.Log(message);               
            }
            catch (Exception ex)
            {
            }
        }

        public void ProcessMessages()
        {
            try
            {
                ReportService.Instance.ProcessMessages();
            }
            catch (Exception ex) { }
        }


        #endregion


        public void CopyTextToClipboard(string text)
        {
            // Unlike Log and ProcessMessages, this call is not wrapped in a try block, so its
            // exceptions reach the caller.
            ReportService.Instance.CopyTextToClipboard(text); 
        }
    }
}
