/*
 * Uploads one part of a local file as the body of a single POST to the receiver URL, using
 * HttpWebRequest's asynchronous begin/end calls. Upload reads the part into a buffer and puts the
 * encrypted name, offset, size and a CRC32 of the buffer in the query string. The request then
 * moves through WriteToStreamCallback and ReadHttpResponseCallback. Each outcome goes to
 * onSuccess, onFailure or onCancel, and Cancel sets a flag that turns later exceptions into a
 * cancellation.
 */
namespace Galbenia.Windows.Controls {
    using Galbenia.Common;
    using Galbenia.Net;
    using System;
    using System.IO;
    using System.Net;
    using System.Windows.Browser;
    sealed class HttpFilePartUploader {
        string serverDir;
        MultiFileUploader.FilePart part;
        /// <summary>
        /// Adds First=True to the URL.
        /// </summary>
        bool isFirst;
        WebServiceSucceedEventHandler onSuccess;
        FilePartUploadFailedEventHandler onFailure;
        WebServiceSucceedEventHandler onCancel;
        /// <summary>
        /// Holds exactly part.Size bytes starting at part.Start. It is both the request body and
        /// the input to the CRC.
        /// </summary>
        byte[] buffer;
        HttpWebRequest webRequest;
        /// <summary>
        /// Read by every exception handler to report an abort caused by Cancel as a cancellation,
        /// not an error.
        /// </summary>
        bool isCancelled;

        public static string ReceiverUrl {
            get {
                return BrowserUtils.GetSysUIUrl("Silverlight/MultiFileReceiver.gspx");
            }
        }

        public HttpFilePartUploader(string serverDir, MultiFileUploader.FilePart part, bool isFirst) {
            this.serverDir = serverDir;
            this.part = part;
            this.isFirst = isFirst;
        }

        public void Upload(
            WebServiceSucceedEventHandler onSuccess,
            FilePartUploadFailedEventHandler onFailure,
            WebServiceSucceedEventHandler onCancel) {
            this.onSuccess = onSuccess;
            this.onFailure = onFailure;
            this.onCancel = onCancel;

            // The part is read before the URL is built, because the CRC is computed over these
            // bytes. With Start 1048576 and Size 524288 the buffer covers bytes 1048576 to
            // 1572863.
            using (FileStream fs = part.File.OpenRead()) {
                fs.Position = part.Start;
                buffer = new byte[part.Size];
                fs.Read(buffer, 0, part.Size);
            }
            string url = ReceiverUrl + "?Filename="
                + StringUtils.SimpleEncrypt(part.Name, "<filename-key>")
                + "&Start=" + part.Start + "&Size=" + part.Size + "&CRC=" + CRC32.GetCRC32(buffer);
            // Dir is added only when serverDir is non-empty, and it is URL-encoded.
            if (!string.IsNullOrEmpty(serverDir))
                url = url + "&Dir=" + HttpUtility.UrlEncode(serverDir);
            if (isFirst) //表示第1个分块
                url += "&First=True";
            webRequest = (HttpWebRequest)WebRequest.Create(new Uri(url));
            webRequest.Method = "POST";
            // A synchronous failure from BeginGetRequestStream goes through the same
            // cancel-or-error routing as the callbacks.
            try {
                webRequest.BeginGetRequestStream(WriteToStreamCallback, webRequest);
            }
            catch(Exception ex) {
                if (isCancelled)
                    DoCancelled();
                else
                    DoError(ex.ToString());
            }
        }

        public void Cancel() {
            // The flag is set before Abort, so the exception that Abort causes in a pending
            // callback is reported as a cancellation.
            isCancelled = true;
            if (webRequest != null)
                webRequest.Abort();
        }

        /// <summary>
        /// Writes the whole buffer and closes the stream before asking for the response. On a
        /// failure that is not a cancellation, it aborts the request, ignores any exception from
        /// Abort, and reports the error.
        /// </summary>
        void WriteToStreamCallback(IAsyncResult asyncResult) {
            HttpWebRequest request = (HttpWebRequest)asyncResult.AsyncState;
            try {
                using (Stream stream = request.EndGetRequestStream(asyncResult)) {
                    stream.Write(buffer, 0, buffer.Length);
                    stream.Flush();
                }
                request.BeginGetResponse(ReadHttpResponseCallback, request);
            }
            catch(Exception ex) {
                if (isCancelled)
                    DoCancelled();
                else {
                    try {
                        request.Abort();
                    }
                    catch(Exception) {
                    }
                    DoError(ex.ToString());
                }
            }
        }

        void ReadHttpResponseCallback(IAsyncResult asyncResult) {
            string err = null;
            try {
                HttpWebRequest request = (HttpWebRequest)asyncResult.AsyncState;
                HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(asyncResult);
                string ret = WebServiceProxy.GetResponseStr(response);
                // A non-200 status or an empty body gives a generic failure. Any body other than
                // exactly "OK" gives a failure with the server's text appended.
                if (response.StatusCode != HttpStatusCode.OK || string.IsNullOrEmpty(ret))
                    err = "上传失败";
                else if (ret != "OK")
                    err = "上传失败，" + ret;
                else
                    DoOk();
            }
            catch(Exception ex) {
                if (isCancelled)
                    DoCancelled();
                else if (ex is WebException && (ex as WebException).Status == WebExceptionStatus.RequestCanceled && Timeout > 0)
                    err = "上传超时 (" + Timeout + "秒)";
                else
                    err = "上传失败，请检查网络连接和服务器是否正常！\n" + ex.ToString();
            }
            if (err != null)
                DoError(err);
        }

        int timeout;
        int Timeout {
            get {
                return timeout;
            }
            set {
                timeout = value;
            }
        }

        void DoOk() {
            if (onSuccess != null)
                onSuccess();
        }

        /// <summary>
        /// onCancel fires at most once because it is cleared after the call. onFailure is also
        /// cleared, so a later DoError reports nothing.
        /// </summary>
        void DoCancelled() {
            webRequest = null;
            if (onCancel != null) {
                onCancel();
                onCancel = null;
            }
            onFailure = null;
        }

        /// <summary>
        /// Does nothing when onFailure is null, which is the case after a cancellation.
        /// </summary>
        void DoError(string message) {
            if (onFailure != null)
                onFailure(message);
        }
    }
}
