/*
 * Uploads a queue of files to the MultiFileReceiver page in chunks, one HTTP POST per chunk, and
 * reports progress on two bars and two text blocks. Each instance sends one chunk: Upload opens
 * the request, WriteToStreamCallback writes the bytes, and ReadHttpResponseCallback checks the
 * reply. That callback then builds a new instance for the next chunk, or for the first chunk of
 * the next file from MultiFileUpload.filesEnumerator. Finished names collect in
 * MultiFileUpload.filesnamelist until onSuccess receives them. UI work is queued through the
 * owner's Dispatcher, and the static bStop flag halts later chunks after a failure.
 */
using System;
using System.IO;
using System.Net;
using System.Windows;
using Galbenia.Net;
using System.Windows.Browser;
using System.Windows.Controls;
using Galbenia.Common;
using Galbenia.Windows.Common;
using System.Text;
using System.Security.Cryptography;

namespace Galbenia.Windows.Controls
{
    sealed class HttpMultiFileUploader
    {
        /// <summary>
        /// Line break string; c1310Bytes holds the same CR LF as bytes and is written after each
        /// chunk.
        /// </summary>
        private const string c1310 = "\r\n";
        private static byte[] c1310Bytes = new byte[] { 13, 10 };

        /// <summary>
        /// Shared by every instance: DoError sets it, and WriteToStreamCallback checks it before
        /// writing. Once any chunk fails, chunks still pending stop and ask the server to clear
        /// uploaded files.
        /// </summary>
        public static bool bStop = false;


        private UIElement owner;

        private string url;

        private string boundary;

        public string resultFileName;
        private FileInfo file;
        /// <summary>
        /// State of the chunk chain: buffer is the chunk to send and nIndex its sequence number,
        /// sent as Start. nPartLength is the file offset where the chunk begins and nDec the chunk
        /// size for this file. nFileCount is how many file names must arrive before onSuccess runs.
        /// </summary>
        private byte[] buffer;
        private int nIndex;
        private string serverDir;
        private int nPartLength;
        private int nDec;
        private int nFileCount;

        private ProgressBar currentFileProgress;
        private ProgressBar totalFileProgress;
        private TextBlock currentFileStatus;
        private TextBlock totalFileStatus;
        private Button btQuit;

        private MultiFileUploadSucceedEventHandler onSuccess;

        /// <summary>
        /// Raised through DoOk with the server's name for a finished file; the constructor
        /// subscribes the handler that collects the names.
        /// </summary>
        public event MultiOneFileSucceedEventHandler onOneFileSuccess;

        public HttpMultiFileUploader(UIElement owner, string url, FileInfo file, byte[] buffer, int nIndex, string serverDir, int nPartLength, int nDec, int nFileCount,
            ProgressBar bar1, ProgressBar bar2, TextBlock currentFileStatus, TextBlock totalFileStatus, Button btQuit, MultiFileUploadSucceedEventHandler onSuccess)
        {
            this.owner = owner;
            this.url = url;
            this.file = file;
            this.buffer = buffer;
            this.nIndex = nIndex;
            this.serverDir = serverDir;
            this.nPartLength = nPartLength;
            this.nDec = nDec;
            this.nFileCount = nFileCount;
            this.currentFileProgress = bar1;
            this.totalFileProgress = bar2;
            this.currentFileStatus = currentFileStatus;
            this.totalFileStatus = totalFileStatus;
            this.btQuit = btQuit;
            this.onSuccess = onSuccess;

            // Queued on the UI thread because instances are also built inside response callbacks;
            // sets the button caption to cancel while chunks are in flight.
            owner.Dispatcher.BeginInvoke(
                new Action(
                    delegate
                    {
                        this.btQuit.Text = "取消";
                    }));

            // Every instance subscribes its own handler, but only the instance that finishes a
            // file raises the event, so each file name is added once. Names go into the static
            // list shared by all instances. When its count reaches nFileCount, the first
            // nFileCount entries are copied to an array and passed to onSuccess; with three files,
            // the third finished name triggers it.
            onOneFileSuccess += new MultiOneFileSucceedEventHandler(
            delegate(string filename)
            {
                MultiFileUpload.filesnamelist.Add(filename);
                if (MultiFileUpload.filesnamelist.Count == nFileCount)
                {
                    string[] files = new string[nFileCount];
                    for (int i = 0; i < nFileCount; i++)
                    {
                        files[i] = MultiFileUpload.filesnamelist[i];
                    }
                    onSuccess(files);
                }
            });

        }

        /// <summary>
        /// Starts one chunk's POST; the rest happens in WriteToStreamCallback and
        /// ReadHttpResponseCallback on the callback thread.
        /// </summary>
        public void Upload()
        {
            boundary = GenerateBoundary();

            // Substring(2) drops two of the 30 leading dashes, so the header carries 28 dashes
            // plus 16 random characters. The body written later holds only the raw chunk bytes and
            // CR LF.
            string contentType = String.Format("multipart/form-data; charset=utf-8, boundary={0}", boundary.Substring(2));

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(this.url));
            request.Method = "POST";
            request.ContentType = contentType;

            // make sure has client type
            WebServiceProxy.InitClientType(request.Headers);

            // The request travels as AsyncState so the callback can finish it.
            request.BeginGetRequestStream(new AsyncCallback(WriteToStreamCallback), request);
        }


        private void WriteToStreamCallback(IAsyncResult asyncResult)
        {
            // A failure elsewhere has set bStop, so this chunk is dropped without sending and a
            // clear request to the server is queued on the UI thread.
            if (bStop)
            {
                owner.Dispatcher.BeginInvoke(
                    new Action(
                        delegate
                        {
                            ClearUploadedFiles();
                        }));
                return;
            }        
            HttpWebRequest request = (HttpWebRequest)asyncResult.AsyncState;

            Stream requestStream;
            try
            {
                // An exception here ends the chain through DoError, which also sets bStop.
                requestStream = request.EndGetRequestStream(asyncResult);
            }
            catch (Exception e)
            {
                DoError(e.ToString());
                return;
            }
            using (requestStream)
            {
                try
                {
                    // The chunk goes out as raw bytes followed by CR LF; the Size and CRC query
                    // values in the URL describe these bytes.
                    requestStream.Write(buffer, 0, buffer.Length);
                    requestStream.Flush();
                    // part boudary
                    requestStream.Write(c1310Bytes, 0, c1310Bytes.Length);
                    requestStream.Flush();
                }
                catch (Exception e)
                {
                    try
                    {
                        // Abort is attempted on the half-written request; its own exceptions are
                        // swallowed so that DoError still runs.
                        request.Abort();
                    }
                    catch
                    {
                    }

                    DoError(e.ToString());
                    return;
                }
            }

            // The stream has been disposed by the using block before the response is requested.
            request.BeginGetResponse(
                new AsyncCallback(ReadHttpResponseCallback), request);
        }

        private void ReadHttpResponseCallback(IAsyncResult asyncResult)
        {
            string message = null;
            string result = null;

            try
            {
                HttpWebRequest request = (HttpWebRequest)asyncResult.AsyncState;
                HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(asyncResult);
                {
                    result = WebServiceProxy.GetResponseStr(response);

                    // Besides a non-OK status or empty text, a reply not starting with OK counts
                    // as failure. A one-character reply makes Substring(0, 2) throw, which lands
                    // in the catch below as a failure message.
                    if (response.StatusCode != System.Net.HttpStatusCode.OK || string.IsNullOrEmpty(result))
                    {
                        message = "上传失败";
                    }
                    else if (result.Substring(0, 2) != "OK")
                    {
                        message = "上传失败";
                    }
                    else
                    {
                        // Drops the two OK letters and the character after them; the remainder is
                        // passed to DoOk as the file name only when this was the file's last
                        // chunk.
                        result = result.Substring(3);

                        owner.Dispatcher.BeginInvoke(
                            new Action(
                                delegate
                                {
                                    // The percent shown is Value*100/Maximum truncated, and the
                                    // size is floor(Value/1024)+1 KB, so 102400 bytes reads 101KB.
                                    // Names longer than 15 characters are cut to 15 plus an
                                    // ellipsis.
                                    currentFileProgress.Value = currentFileProgress.Value + buffer.Length;

                                    totalFileProgress.Value = totalFileProgress.Value + buffer.Length;

                                    string cFilename=file.Name;
                                    if (cFilename.Length > 15) cFilename = cFilename.Substring(0, 15) + "...";
                                    currentFileStatus.Text = cFilename+" 已经上传 " + ((int)(currentFileProgress.Value * 100 / currentFileProgress.Maximum)).ToString() + "% " + (Math.Floor(currentFileProgress.Value/ 1024) + 1).ToString() + "KB";
                                    totalFileStatus.Text = "已经上传 " + ((int)(totalFileProgress.Value * 100 / totalFileProgress.Maximum)).ToString() + "% " + (Math.Floor(totalFileProgress.Value / 1024) + 1).ToString() + "KB";
                                    DebugUtils.TraceDump("current" + currentFileProgress.Value.ToString() + "   " + currentFileProgress.Maximum.ToString());
                                    DebugUtils.TraceDump("total" + totalFileProgress.Value.ToString() + "   " + totalFileProgress.Maximum.ToString());
                                }));

                        FileStream fileStream = file.OpenRead();

                        // nPartLength becomes the offset of the next chunk and nIndex its number,
                        // and the stream is positioned there.
                        nPartLength += nDec;
                        nIndex++;
                        fileStream.Position = nPartLength;

                        // Trace with nDec 102400 and a 250000-byte file: after chunk 0 the offset
                        // is 102400 and 102400+102400-250000 is negative, so a full chunk follows.
                        // After chunk 1 the offset is 204800 and the sum is 57200, so Size is the
                        // remaining 45200. After chunk 2 the offset 307200 is not below 250000 and
                        // the file is done.
                        if (nPartLength < file.Length)
                        {
                            string serverUrl = "~/MultiFileReceiver.gspx?Filename=" + HttpUtility.UrlEncode(file.Name) + "&Start=" + nIndex.ToString();

                            if (serverDir != string.Empty) serverUrl += "&Dir="+ HttpUtility.UrlEncode(serverDir);

                            // Each branch sizes buffer to the smaller of nDec and the bytes left
                            // after nPartLength, and puts that size in the Size parameter.
                            if (file.Length > nDec)
                            {
                                if ((nPartLength + nDec - file.Length) > 0)
                                {
                                    serverUrl += "&Size=" + (file.Length-nPartLength).ToString();
                                    buffer = new byte[file.Length - nPartLength];
                                    fileStream.Read(buffer, 0, (int)(file.Length - nPartLength));
                                }
                                else
                                {
                                    serverUrl += "&Size=" + nDec;
                                    buffer = new byte[nDec];
                                    fileStream.Read(buffer, 0, nDec);
                                }
                            }
                            else
                            { 
                                serverUrl += "&Size=" + file.Length.ToString();
                                buffer = new byte[file.Length];
                                fileStream.Read(buffer, 0, (int)file.Length);
                            }
                            fileStream.Close();

                            // The checksum covers the whole buffer, matching the Size value sent
                            // with it.
                            serverUrl+="&CRC="+CRC32.GetCRC32(buffer);

                            // A fresh instance carries the updated offset and index forward and
                            // sends the next chunk; this instance returns without further work.
                            HttpMultiFileUploader httpUploader = new HttpMultiFileUploader(owner, BrowserUtils.ConvertUrl(serverUrl), file, buffer, nIndex, serverDir, nPartLength, nDec, nFileCount, currentFileProgress, totalFileProgress, currentFileStatus, totalFileStatus, btQuit, onSuccess);
                            httpUploader.Upload();
                        }
                        else
                        {

                            // The file is complete, so the final reply text is raised through DoOk
                            // as this file's name.
                            DoOk(result);

                            owner.Dispatcher.BeginInvoke(
                                new Action(
                                    delegate
                                    {
                                        currentFileProgress.Value = currentFileProgress.Maximum;
                                        string cFilename = file.Name;
                                        if (cFilename.Length > 15) cFilename = cFilename.Substring(0, 15) + "...";
                                        currentFileStatus.Text = cFilename+" 已经上传 " + 100.ToString() + "%";
                                    }));

                            // The enumerator is static on MultiFileUpload and shared by the whole
                            // chain; moving it picks the next file, and offset and index restart
                            // at zero.
                            if (MultiFileUpload.filesEnumerator.MoveNext())
                            {
                                file = MultiFileUpload.filesEnumerator.Current;

                                owner.Dispatcher.BeginInvoke(
                                new Action(
                                    delegate
                                    {
                                        currentFileProgress.Value = 0;
                                        currentFileProgress.Maximum = file.Length;
                                    }));

                                fileStream = file.OpenRead();

                                nPartLength = 0;

                                nIndex = 0;

                                // Files under 5 MB use 102400-byte chunks and larger files 1 MB
                                // chunks; the size passed to the new instance becomes its nDec for
                                // every later chunk of that file.
                                if (file.Length < 1024 * 1024 * 5)
                                {
                                    string serverUrl = "~/MultiFileReceiver.gspx?Filename=" + HttpUtility.UrlEncode(file.Name) + "&Start=" + this.nIndex.ToString();

                                    if (serverDir != string.Empty) serverUrl += "&Dir="+ HttpUtility.UrlEncode(serverDir);

                                    // With a zero offset, a file over 102400 bytes gets a
                                    // 102400-byte first chunk, and a smaller file is sent whole; a
                                    // 60000-byte file goes as one chunk of Size 60000.
                                    if (file.Length > 1024 * 100)
                                    {
                                        if ((this.nPartLength + 1024 * 100 - file.Length) > 0)
                                        {
                                            serverUrl += "&Size=" + (file.Length - this.nPartLength).ToString();
                                            buffer = new byte[file.Length - this.nPartLength];
                                            fileStream.Read(buffer, 0, (int)(file.Length - this.nPartLength));
                                        }
                                        else
                                        {
                                            serverUrl += "&Size=" + 102400;
                                            buffer = new byte[102400];
                                            fileStream.Read(buffer, 0, 102400);
                                        }
                                    }
                                    else
                                    {
                                        serverUrl += "&Size=" + file.Length.ToString();
                                        buffer = new byte[file.Length];
                                        fileStream.Read(buffer, 0, (int)file.Length);
                                    }
                                    fileStream.Close();

                                    serverUrl += "&CRC=" + CRC32.GetCRC32(buffer);

                                    

                                    HttpMultiFileUploader httpUploader = new HttpMultiFileUploader(owner, BrowserUtils.ConvertUrl(serverUrl), file, buffer, this.nIndex, serverDir, this.nPartLength, 102400, nFileCount, currentFileProgress, totalFileProgress, currentFileStatus, totalFileStatus, btQuit, onSuccess);
                                    httpUploader.Upload();
                                }
                                else
                                {
                                    string serverUrl = "~/MultiFileReceiver.gspx?Filename=" + HttpUtility.UrlEncode(file.Name) + "&Start=" + this.nIndex.ToString();

                                    if (serverDir != string.Empty) serverUrl += "&Dir="+ HttpUtility.UrlEncode(serverDir);

                                    // The first chunk of a large file is the smaller of 1 MB and
                                    // the file length.
                                    if ((this.nPartLength + 1024 * 1024 - file.Length) > 0)
                                    {
                                        serverUrl += "&Size=" + (file.Length - this.nPartLength).ToString();
                                        buffer = new byte[file.Length - this.nPartLength];
                                        fileStream.Read(buffer, 0, (int)(file.Length - this.nPartLength));
                                    }
                                    else
                                    {
                                        serverUrl += "&Size=" + (1024 * 1024);
                                        buffer = new byte[1024 * 1024];
                                        fileStream.Read(buffer, 0, 1024 * 1024);
                                    }
                                    fileStream.Close();

                                    serverUrl += "&CRC=" + CRC32.GetCRC32(buffer);

                                    

                                    HttpMultiFileUploader httpUploader = new HttpMultiFileUploader(owner, BrowserUtils.ConvertUrl(serverUrl), file, buffer, this.nIndex, serverDir, this.nPartLength, 1024 * 1024, nFileCount, currentFileProgress, totalFileProgress, currentFileStatus, totalFileStatus, btQuit, onSuccess);
                                    httpUploader.Upload();
                                }

                            }
                            else
                            {
                                // No files remain, so the total bar is filled and the button
                                // caption changes to done. onSuccess itself fires from the
                                // name-collecting handler once DoOk's queued call runs.
                                owner.Dispatcher.BeginInvoke(
                                    new Action(
                                        delegate
                                        {
                                            totalFileProgress.Value = totalFileProgress.Maximum;

                                            totalFileStatus.Text = "已经上传 " + 100.ToString() + "% 总大小:" + (Math.Floor(totalFileProgress.Value / 1024) + 1).ToString() + "KB";
                                            btQuit.Text = "完成";
                                        }));
                            }
                        }
                        // Returning here skips the error report below; message stays null on every
                        // success path.
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors from EndGetResponse, reply parsing or file reads arrive here, and the
                // exception text is appended to the failure message.
                message = "上传失败，请检查网络连接和服务器是否正常！\n" + e.ToString();
            }

            if (message != null)
            {
                // show error output
                DoError(message);
            }
        }

        /// <summary>
        /// owner must be a MultiFileUpload; any other UIElement makes this cast throw.
        /// </summary>
        private void DoEnd()
        {
            ((MultiFileUpload)owner).Hide();
        }

        /// <summary>
        /// Sets the shared bStop first so other chunks in flight stop. On the UI thread it then
        /// hides the owner, and in a second queued step clears server-side files. Finally it
        /// reports the message to MultiFileUpload.failedCallback or, when none is set, to a message
        /// box.
        /// </summary>
        private void DoError(string message)
        {
            bStop = true;
            owner.Dispatcher.BeginInvoke(
                new Action(
                    delegate
                    {
                        DoEnd();
                        owner.Dispatcher.BeginInvoke(
                            new Action(
                                delegate {
                                    ClearUploadedFiles();
                                    if (MultiFileUpload.failedCallback != null)
                                        MultiFileUpload.failedCallback(message);
                                    else
                                        Galbenia.Windows.Common.MessageBox.Show(message); }));
                       
                    }));

        }

        /// <summary>
        /// Raises onOneFileSuccess on the UI thread after two queue hops, so it runs after UI work
        /// queued before it, such as the progress updates from the same response.
        /// </summary>
        private void DoOk(string filename)
        {
            owner.Dispatcher.BeginInvoke(
                new Action(
                    delegate
                    {
                        owner.Dispatcher.BeginInvoke(
                            new Action(
                                delegate
                                {
                                    if (onOneFileSuccess != null)
                                        onOneFileSuccess(filename);
                                }));
                    }));
        }

        /// <summary>
        /// Sends a GET with Clear=True, plus Dir when serverDir is set, and neither waits for nor
        /// reads the reply.
        /// </summary>
        public void ClearUploadedFiles()
        {
            string serverUrl = "~/MultiFileReceiver.gspx?Clear=True";

            if (serverDir != string.Empty) serverUrl += "&Dir="+ HttpUtility.UrlEncode(serverDir);
            serverUrl = BrowserUtils.ConvertUrl(serverUrl);

            WebClient webClient = new WebClient();

            Uri uri = new Uri(serverUrl);

                    webClient.DownloadStringAsync(uri);
        }

        private void WriteClearToStreamCallback(IAsyncResult asyncResult)
        {
            HttpWebRequest request = (HttpWebRequest)asyncResult.AsyncState;
            request.BeginGetResponse(
                new AsyncCallback(ReadHttpResponseCallback), request);
        }

        private void RaiseGetFileName(string filename)
        {
            MultiOneFileSucceedEventHandler temp = onOneFileSuccess;

            if (temp != null)
            {
                    temp(filename);
            }
        }
        #region Generate Boundary for multi-part Post
        /// <summary>
        /// Generate Boundary for multi-part Post
        /// </summary>
        /// <ref>http://msdn.microsoft.com/library/en-us/dnsecure/html/httpmimemsgs.asp </ref>
        /// <returns>The boundary string.</returns>
        private string GenerateBoundary()
        { 
            // The boundary is 30 dashes followed by one character per random byte, 46 characters
            // in all.
            int boundaryLength = 30;
            byte[] randomBytes = new byte[16];


            StringBuilder builder = new StringBuilder(boundaryLength + randomBytes.Length);
            builder.Append('-', boundaryLength);

            // Growing Length to Capacity creates positions 30 to 45 so the loop can assign them by
            // index.
            builder.Length = builder.Capacity;

            new RNGCryptoServiceProvider().GetBytes(randomBytes);
            for (int i = randomBytes.Length - 1; 0 <= i; i--)
            {
                char c;
                // Even bytes map to the letter 'A' + b % 26 and odd bytes to the digit b % 10, so
                // 42 gives 'Q' and 7 gives '7'.
                if ((randomBytes[i] & 0x1) == 0)
                    c = (char)('A' + randomBytes[i] % 26);
                else
                    c = (char)('0' + randomBytes[i] % 10);
                builder[boundaryLength + i] = c;
            }

            return builder.ToString();
        }
        #endregion

        private static void AppendLine(StringBuilder content)
        {
            content.Append(c1310);
        }
    }
}
