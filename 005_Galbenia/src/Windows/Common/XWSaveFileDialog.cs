/*
 * Lets the user pick a local file through SaveFileDialog, then downloads the given URL and writes
 * its bytes into that file. Both public methods run the same steps: they convert the URL, build
 * the request, derive the file filter from the extension and show the dialog. The asynchronous
 * download starts only when the user confirms. The response callback is marshalled onto the
 * dispatcher of the passed UI element, where the chosen file is opened and written.
 */
namespace Galbenia.Windows.Common
{
	using System.Collections.Generic;
	using System.IO;
	using System.Net;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Ink;
	using System.Windows.Media.Animation;
	using System.Windows.Shapes;
	using Galbenia.Common;
	using Path = System.IO.Path;

	/// <summary>
	/// Silverlight 下的另存为对话框
	/// </summary>
	public class XWSaveFileDialog
    {
        /// <summary>
        /// 弹出另存为对话框，下载并保存文件。
        /// </summary>
        /// <param name="uiElement">用于调度界面线程的元素。</param>
        /// <param name="url">文件地址。</param>
        public void ShowDialog(UIElement uiElement, string url)
        {
            var relativeUrl = BrowserUtils.ConvertUrl(url);
            var request = WebRequest.Create(relativeUrl);
            var fileIsSaved = false;
            // For example, a converted URL ending in report.xls gives ".xls", so the filter
            // becomes "*.xls| *.xls", with the same text as description and pattern.
            var extension = Path.GetExtension(relativeUrl);
            var sfd = new SaveFileDialog { Filter = string.Format("*{0}| *{0}", extension) };
            var result = sfd.ShowDialog();
            
            // ShowDialog returns a nullable bool; on cancel it is false, so BeginGetResponse is
            // never reached and nothing is downloaded.
            if (result.GetValueOrDefault() && result.HasValue)
            {
               fileIsSaved = true;
            }
        
            if (fileIsSaved)
            {
                // The response callback may arrive off the UI thread. BeginInvoke moves the work
                // onto the element's dispatcher, so the dialog's file is opened and written there,
                // and EndGetResponse is called inside that delegate.
                request.BeginGetResponse((responseAsyncCallBack) => uiElement.Dispatcher.BeginInvoke(() =>
                {
                    using (var stream = sfd.OpenFile())
                    {
                        var response = request.EndGetResponse(responseAsyncCallBack);
                        var responseReader = response.GetResponseStream();
                        // The buffer is sized from the response stream's Length and filled by one
                        // Read call before it is written to the chosen file.
                        var buface = new byte[responseReader.Length];
                        responseReader.Read(buface, 0, buface.Length);
                        stream.Write(buface, 0, buface.Length);
                        stream.Flush();
                    }
                }), null);
            }
	    }

		/// <summary>
		/// 弹出另存为对话框，下载并保存文件。
		/// </summary>
		/// <param name="uiElement">用于调度界面线程的元素。</param>
		/// <param name="url">文件地址。</param>
        public void SaveFile(UIElement uiElement, string url)
        {
            var relativeUrl = BrowserUtils.ConvertUrl(url);
            var request = WebRequest.Create(relativeUrl);
            var fileIsSaved = false;
            var extension = Path.GetExtension(relativeUrl);
            var sfd = new SaveFileDialog { Filter = string.Format("*{0}| *{0}", extension) };
            var result = sfd.ShowDialog();

            if (result.GetValueOrDefault() && result.HasValue)
            {
                fileIsSaved = true;
            }

            if (fileIsSaved)
            {
                request.BeginGetResponse((responseAsyncCallBack) => uiElement.Dispatcher.BeginInvoke(() =>
                {
                    using (var stream = sfd.OpenFile())
                    {
                        var response = request.EndGetResponse(responseAsyncCallBack);
                        var responseReader = response.GetResponseStream();
                        var buface = new byte[responseReader.Length];
                        responseReader.Read(buface, 0, buface.Length);
                        stream.Write(buface, 0, buface.Length);
                        stream.Flush();
                    }
                }), null);
            }
        }
	}
}
