/*
 * Uploads a set of local files to a server directory in chunks, one request at a time, while a
 * progress dialog and page overlay are shown. Upload checks every file, splits each into FilePart
 * entries on a shared queue and starts DoUpload. DoUpload sends one part, and its success callback
 * updates progress and calls DoUpload again. An empty queue leads to DoOk, an error to DoError and
 * a cancellation to DoCancel, and all three end in DoEnd, which hides the dialog and overlay. All
 * UI updates are posted through the Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Galbenia.Common;
using Galbenia.Net;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
    public class MultiFileUploader : DependencyObject
    {
        #region Private Members
        /// <summary>
        /// Passed unchanged to every HttpFilePartUploader created in DoUpload.
        /// </summary>
        public  string ServerDir { set; get; }
        private bool isProgressorVisible = true;
        public  bool IsProgressorVisible
        {
            get
            {
                return this.isProgressorVisible;
            }
            set
            {
                this.isProgressorVisible = value;
            }
        }
        private static string[] cExts = new string[] { ".asp", ".aspx", ".gspx", ".php" }; // 禁止用户上传 Wep 页面等可执行程序，以防入侵。
        private WebServiceSucceedEventHandler onSuccess;
        /// <summary>
        /// Created anew by each Upload call; UpdateProgressor and DoHide use it, so they only work
        /// after Upload has run.
        /// </summary>
        private MultiFileUploadProgressor progressor;
        /// <summary>
        /// Filled in file order, with each file's parts consecutive, so the parts go out file by
        /// file from start to end.
        /// </summary>
        private Queue<FilePart> queue;
        /// <summary>
        /// isFirst is true only for the first part of the whole batch, not of each file.
        /// isCancelled is checked before the next part is sent.
        /// </summary>
        private bool isFirst, isCancelled;
        /// <summary>
        /// The uploader of the part in flight, or null when none is, which DoCancelUpload checks
        /// before cancelling.
        /// </summary>
        private HttpFilePartUploader uploader;

        /// <summary>
        /// Tick count of the last speed sample, so the shown speed covers only the most recent
        /// part.
        /// </summary>
        private int lastTick;
        #endregion

        #region Public Methods
        public static List<string> filesnamelist = new List<string>();
        public static IEnumerator<System.IO.FileInfo> filesEnumerator = null;
        /// <summary>
        /// Compares the extension in lower case, so ".ASPX" and ".aspx" are both refused with an
        /// AbortException.
        /// </summary>
        private static void CheckFileExtension(string filename)
        {
            string ext = System.IO.Path.GetExtension(filename);
            if (ext != null && Array.IndexOf<string>(cExts, ext.ToLowerInvariant()) >= 0)
                throw new AbortException(string.Format("不能上传扩展名为 {0} 的文件“{1}”", ext, System.IO.Path.GetFileName(filename)));
        }
        /// <summary>
        /// Checks run inside the loop, so a bad file throws before the overlay or dialog appear.
        /// Zero-length files are refused because AddFileToQueue would create no part for them.
        /// </summary>
        public void Upload(IEnumerable<System.IO.FileInfo> files, WebServiceSucceedEventHandler onSuccess)
        {
            this.onSuccess = onSuccess;
            queue = new Queue<FilePart>();
            int count = 0;
            long totalSize = 0;
            foreach (var file in files)
            {
                CheckFileExtension(file.Name);
                if (file.Length == 0) throw new AbortException(string.Format("文件“{0}”大小为 0 字节，不能上传", System.IO.Path.GetFileName(file.Name)));
                AddFileToQueue(file, queue);
                totalSize += file.Length;
                count++;
            }
            UIUtils.ShowOverlay(PageManager.ActiveForm);
            progressor = new MultiFileUploadProgressor();
            progressor.UploadCancelled += DoCancelUpload;
            if (IsProgressorVisible)
            {
                // UpdateProgressor later reads the total bar's Maximum as the batch size in bytes.
                progressor.Show(count > 1, totalSize);
            }
            else
            {
                progressor.Hide();
            }
            // Reset for each batch; lastTick starts now, so the first speed sample covers the
            // first part's own send time.
            isFirst = true;
            isCancelled = false;
            lastTick = Environment.TickCount;
            DoUpload();
        }
        #endregion

        #region Private Methods
        private void DoUpload()
        {
            // The empty queue is tested before the cancel flag, so a cancel that comes after the
            // last part has finished still ends as success.
            if (queue.Count == 0)
            {
                DoOk();
            }
            else if (isCancelled)
            {
                DoCancel();
            }
            else
            {
                var part = queue.Dequeue();
                // For the first part only, shows the file at 0 bytes before anything is sent.
                if (isFirst) UpdateProgressor(part, false);
                uploader = new HttpFilePartUploader(this.ServerDir, part, isFirst);
                // The success callback reports the finished part and calls DoUpload again, so
                // parts go out strictly one after another.
                uploader.Upload(
                    delegate
                    {
                        UpdateProgressor(part, true);
                        DoUpload();
                    },
                    DoError,
                    DoCancel
                );
                // Cleared after the first send, so only that one part goes out with true.
                isFirst = false;
            }
        }

        private void UpdateProgressor(FilePart part, bool isEnd)
        {
            Dispatcher.BeginInvoke
            (
                delegate
                {
                    FileInfo file = part.File;
                    // With isEnd false the bars show the position at the part's start; with true
                    // the part's bytes are added.
                    int partSize = isEnd ? part.Size : 0;
                    long fileSize = file.Length;
                    string fileName = file.Name;
                    // Names of 16 or more bytes are cut to 14 bytes plus two dots.
                    if (StringUtils.GetByteLength(fileName) >= 16) fileName = StringUtils.SubstringByByte(fileName, 14) + "..";

                    // Example: a 307200-byte file in 102400-byte parts; when the second part
                    // (Start 102400) ends, uploadedSize is 204800 of 307200, about 66.7 percent.
                    long uploadedSize = part.Start + partSize;
                    string speed = null;
                    if (this.lastTick > 0 && partSize > 0)
                    {
                        int now = Environment.TickCount;
                        int deltaMs = now - this.lastTick;
                        // Skips the speed when no time has passed. For example, 102400 bytes in
                        // 500 ms gives 204800 bytes per second.
                        if (deltaMs > 0)
                        {
                            long speedValue = (long)(partSize / (deltaMs / 1000.0));
                            speed = string.Format(" [速度 {0}/秒]", FileUtils.FormatFileSize(speedValue));
                        }
                        this.lastTick = now;
                    }
                    string currentStatus = fileName + ' ' + FormatStatus(uploadedSize, fileSize) + speed;

                    long allValue = (long)progressor.totalFileProgress.Maximum;
                    // The total bar's Value holds only finished parts, so adding partSize gives
                    // the bytes sent across all files.
                    long uploadedValue = (long)progressor.totalFileProgress.Value + partSize;
                    string totalStatus = '共' + FormatStatus(uploadedValue, allValue);

                    progressor.currentFileProgress.Maximum = fileSize;
                    progressor.currentFileProgress.Value = uploadedSize;
                    progressor.currentFileStatus.Text = currentStatus;
                    progressor.totalFileProgress.Value = uploadedValue;
                    progressor.totalFileStatus.Text = totalStatus;
                }
            );
        }

        private static string FormatStatus(long uploadedSize, long totalSize)
        {
            // Example: 204800 of 307200 yields about 66.7 followed by the formatted 204800 bytes.
            string percent = NumberUtils.Format(uploadedSize * 100.0 / totalSize, 0, 1);
            return "已上传 " + percent + "% (" + FileUtils.FormatFileSize(uploadedSize) + ')';
        }

        private void DoOk()
        {
            // On success DoEnd keeps the dialog up for a second, and onSuccess then runs on the
            // Dispatcher.
            DoEnd(false);
            Dispatcher.BeginInvoke(
                delegate
                {
                    if (onSuccess != null) onSuccess();
                }
            );
        }
        private void DoCancel()
        {
            // Asks the server to clear the received parts, then hides the dialog at once.
            ClearUploadedFiles();
            DoEnd(true);
        }
        private void DoError(string error)
        {
            // Does the same cleanup as DoCancel and also shows the error text in a message box.
            ClearUploadedFiles();
            Dispatcher.BeginInvoke(
                delegate
                {
                    Galbenia.Windows.Common.MessageBox.Show(error);
                }
            );
            DoEnd(true);
        }
        private void DoEnd(bool hideImmediately)
        {
            // Dropping the uploader means a later cancel click has nothing to cancel. On success
            // the cancel button is hidden and a one-shot timer hides the dialog after 1000 ms.
            uploader = null;
            Dispatcher.BeginInvoke(
                delegate
                {
                    if (hideImmediately)
                    {
                        DoHide();
                    }
                    else
                    {
                        progressor.btnCancel.IsVisible = false;

                        var closeTimer = new System.Windows.Threading.DispatcherTimer();
                        closeTimer.Interval = TimeSpan.FromMilliseconds(1000);
                        closeTimer.Tick += delegate
                        {
                            closeTimer.Stop();
                            DoHide();
                        };
                        closeTimer.Start();
                    }
                }
            );
        }
        private void DoHide()
        {
            progressor.Hide();
            UIUtils.HideOverlay();
        }
        private void DoCancelUpload(object sender, EventArgs e)
        {
            // Sets the flag DoUpload checks, cancels the part in flight and hides the dialog.
            isCancelled = true;
            if (uploader != null)
            {
                uploader.Cancel();
                uploader = null;
            }
            Dispatcher.BeginInvoke(delegate { DoHide(); });
        }
        #endregion

        #region Upload Queue
        /// <summary>
        /// One chunk of a file: Size bytes starting at byte offset Start.
        /// </summary>
        internal sealed class FilePart
        {
            public FileInfo File;
            public string Name { get { return File.Name; } }
            public long Start;
            public int Size;
        }

        private void AddFileToQueue(FileInfo file, Queue<FilePart> queue)
        {
            long fileSize = file.Length;
            // Example: a 250000-byte file gives three parts at 0, 102400 and 204800, with the last
            // one 45200 bytes long.
            int partSize = (fileSize < 5 * 1048576) ? 102400 : 1048576; // 小于 5M 的文件，每次上传 0.1M，否则 1M
            int partCount = (int)Math.Ceiling((double)fileSize / partSize);
            long start = 0;
            for (int i = 0; i < partCount; i++)
            {
                var part = new FilePart { File = file, Start = start };
                bool islast = (i == partCount - 1);
                part.Size = !islast ? partSize : (int)(fileSize - start);
                queue.Enqueue(part);
                start += partSize;
            }
        }

        private void ClearUploadedFiles()
        {
            // Sends the request with Clear=True and neither waits for nor checks its result.
            string url = HttpFilePartUploader.ReceiverUrl + "?Clear=True";
            WebClient webClient = new WebClient();
            webClient.DownloadStringAsync(new Uri(url));
        }
        #endregion
    }
}
