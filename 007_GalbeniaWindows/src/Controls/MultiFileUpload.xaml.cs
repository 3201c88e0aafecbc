/*
 * Shows a progress dialog that sends a list of local files to a server receiver page. Upload must
 * run first: it rejects blocked extensions, stores the files and callback, and clears the shared
 * stop flag. Start then sizes both progress bars in bytes, reads the first chunk of the first
 * file, and hands that chunk to HttpMultiFileUploader along with the bars, status texts and quit
 * button. Finish hides the dialog, or after a confirmed cancel sets the stop flag and hides it.
 * Show and Hide work on static fields, so all instances share one reference count, one popup and
 * one overlay.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Browser;
using Galbenia.Windows.Common;
using Galbenia.Common;
using Galbenia.Windows.Controls.Primitives;
using MessageBox = Galbenia.Windows.Common.MessageBox;

namespace Galbenia.Windows.Controls
{
	public partial class MultiFileUpload : UserControl
	{
		private static readonly Point _zeroPoint = new Point(0, 0);

		/// <summary>
		/// Holds the number of Show calls minus the number of Hide calls. The popups open on the
		/// first Show and close only when this count falls back to zero.
		/// </summary>
		private static int waitingCount = 0;
		private static Popup waitingPopup = null;
		private static Popup overlayPopup = null;
		private static System.Windows.Controls.Grid overlayGrid = null;

		public static List<string> filesnamelist = new List<string>();

		public static readonly DependencyProperty TimeoutProperty =
				DependencyProperty.Register("Timeout", typeof(int), typeof(MultiFileUpload), null);

		public static IEnumerator<FileInfo> filesEnumerator;

		private MultiFileUploadSucceedEventHandler onSuccess;
		/// <summary>
		/// Static, so the FailedCallback property of any instance sets the callback for every
		/// instance, and the last assignment wins.
		/// </summary>
		public static MultiFileUploadFailedEventHandler failedCallback;

		/// <summary>
		/// Compared against the lower-cased extension, so ".ASPX" is blocked the same as ".aspx".
		/// </summary>
		private static string[] cExts = new string[] {".asp", ".aspx", ".gspx", ".php"};

		private IList<FileInfo> files;

		private string serverDir = string.Empty;
		public MultiFileUpload()
		{
			InitializeComponent();
		}

		private string ServerDir
		{
			get
			{
				return serverDir;
			}
			set
			{
				serverDir = value;
			}
		}

		public MultiFileUploadFailedEventHandler FailedCallback
		{
			private get
			{
				return failedCallback;
			}
			set
			{
				failedCallback = value;
			}
		}

		private static void CheckFileExtension(string filename)
		{
			string fileExtension = Path.GetExtension(filename);
			if (fileExtension != null && System.Array.IndexOf(cExts, fileExtension.ToLowerInvariant()) >= 0) throw new System.Exception("不能上传扩展名为" + fileExtension + "的文件");
		}

		public void Upload(IList<FileInfo> files, MultiFileUploadSucceedEventHandler onSuccess)
		{
			// The first blocked name ends the check: its message is shown, the dialog is hidden,
			// and neither the files nor the callback are stored.
			try
			{
				foreach (FileInfo file in files)
					CheckFileExtension(file.Name);
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
				this.Hide();
				return;
			}

			if (files.Count == 1)
			{
				totalFileStatus.Visibility = Visibility.Collapsed;
				totalFileProgress.Visibility = Visibility.Collapsed;
			}

			this.files = files;
			this.onSuccess = onSuccess;

			// Clears the stop flag that a confirmed cancel in Finish sets; it is static, so every
			// uploader shares it.
			HttpMultiFileUploader.bStop = false;
		}

		private void Start(object sender, System.EventArgs e)
		{
			btStart.IsEnabled = false;

			// The enumerator is public and static, and MoveNext below leaves it on the first file.
			filesEnumerator = files.GetEnumerator();

			UploadFileInfo fileInfo = new UploadFileInfo();

			totalFileProgress.Minimum = 0;
			totalFileProgress.Maximum = 0;
			totalFileProgress.Value = 0;

			currentFileProgress.Minimum = 0;
			currentFileProgress.Value = 0;

			// The total maximum is the sum of all file lengths in bytes; for example, files of
			// 300,000 and 50,000 bytes give 350,000.
			foreach (FileInfo finfo in files)
			{
				totalFileProgress.Maximum += finfo.Length;
			}

			filesEnumerator.MoveNext();
			FileInfo file = filesEnumerator.Current;
			currentFileProgress.Maximum = file.Length;

			FileStream stream = file.OpenRead();
			int start = 0;
			int offset = 0;

			string uri;
			byte[] data;

			// Files under 5,242,880 bytes are sent in chunks of up to 102,400 bytes, and larger
			// files in chunks of up to 1,048,576 bytes; that chunk size is also passed to the
			// uploader.
			if (file.Length < 5242880)
			{
				uri = "~/MultiFileReceiver.gspx?Filename=" + HttpUtility.UrlEncode(file.Name)
					 + "&Start=" + offset;
				if (ServerDir != string.Empty)
					uri += "&Dir=" + HttpUtility.UrlEncode(ServerDir);

				// With start 0, a 50,000-byte file goes whole with Size=50000. A 300,000-byte file
				// gives 0 + 102,400 - 300,000 < 0, so the else branch sends Size=102400.
				if (file.Length > 102400)
				{
					if (start + 102400 - file.Length > 0)
					{
						uri += "&Size=" + (file.Length - start);
						data = new byte[file.Length - start];
						stream.Read(data, 0, (int)(file.Length - start));
					}
					else
					{
						uri += "&Size=102400";
						data = new byte[102400];
						stream.Read(data, 0, 102400);
					}
				}
				else
				{
					uri += "&Size=" + file.Length;
					data = new byte[file.Length];
					stream.Read(data, 0, (int)file.Length);
				}
				stream.Close();
				// The CRC is computed over exactly the bytes in data and appended to the query.
				// The stream is already closed, so the uploader receives the buffer and the
				// FileInfo, not an open stream.
				uri += "&CRC=" + CRC32.GetCRC32(data);

				HttpMultiFileUploader uploader = new HttpMultiFileUploader(this, BrowserUtils.ConvertUrl(uri), file, data, offset, serverDir, start, 102400,
					files.Count, currentFileProgress, totalFileProgress, currentFileStatus, totalFileStatus,
					btQuit, onSuccess);
				uploader.Upload();
			}
			else
			{
				uri = "~/MultiFileReceiver.gspx?Filename=" + HttpUtility.UrlEncode(file.Name)
					 + "&Start=" + offset;

				if (ServerDir != string.Empty)
					uri += "&Dir=" + HttpUtility.UrlEncode(ServerDir);

				// For example, a 6,000,000-byte file gives 0 + 1,048,576 - 6,000,000 < 0, so the
				// first chunk is 1,048,576 bytes.
				if (start + 1048576 - file.Length > 0)
				{
					uri += "&Size=" + (file.Length - start);
					data = new byte[file.Length - start];
					stream.Read(data, 0, (int)(file.Length - start));
				}
				else
				{
					uri += "&Size=1048576";
					data = new byte[1048576];
					stream.Read(data, 0, 1048576);
				}

				stream.Close();
				uri += "&CRC=" + CRC32.GetCRC32(data);

				HttpMultiFileUploader uploader = new HttpMultiFileUploader(this, BrowserUtils.ConvertUrl(uri),
					file, data, offset, serverDir, start, 1048576, files.Count,
					currentFileProgress, totalFileProgress, currentFileStatus, totalFileStatus,
					btQuit, onSuccess);
				uploader.Upload();
			}

		}

		private void Finish(object sender, System.EventArgs e)
		{
			// The quit button's caption picks the path. With the cancel caption a confirmation
			// comes first, and only a confirmed answer stops and hides; any other caption just
			// hides.
			if (btQuit.Text == "取消")
			{
				MessageBoxConfirmClosedHandler a = (bool isConfirm) =>
				{
					if (isConfirm)
					{
						HttpMultiFileUploader.bStop = true;
						this.Hide();
					}
				};
				MessageBox.Confirm("您确认要取消上传吗？", a);
			}
			else this.Hide();
		}

		/// <summary>
		/// 显示正忙窗口。
		/// </summary>
		public void Show(UIElement parentElement)
		{
			waitingCount++;
			// Nested calls only increment the count; the popup is built and placed only on the
			// first call.
			if (waitingCount > 1) return;

			waitingPopup = new Popup();
			waitingPopup.Child = this;

			Visibility = Visibility.Visible;

			double popupWidth = DesiredSize.Width;
			double popupHeight = DesiredSize.Height;

			Size screenSize = UIUtils.ApplicationHostSize;
			double horizontalOffset = 0;
			double verticalOffset = 0;
			double alignmentWidth = screenSize.Width;
			double alignmentHeight = screenSize.Height;
			bool isOverlayScreen = true;

			// Without a parent, the dialog is centred on the application host and no overlay is
			// shown. With a parent, a translucent grey overlay covers it and the dialog is centred
			// on it.
			if (parentElement != null)
			{
				Point position = GetPosition(parentElement);
				screenSize = parentElement.RenderSize;
				if (screenSize.Width == 0)
					screenSize = parentElement.DesiredSize;

				if (isOverlayScreen)
				{
					if (overlayPopup == null)
					{
						overlayPopup = new Popup();
						overlayGrid = new System.Windows.Controls.Grid();
						overlayGrid.Background = new SolidColorBrush(Color.FromArgb(64, 204, 204, 204));
						overlayPopup.Child = overlayGrid;
					}
					overlayGrid.Width = screenSize.Width;
					overlayGrid.Height = screenSize.Height;

					overlayPopup.HorizontalOffset = position.X;
					overlayPopup.VerticalOffset = position.Y;
					overlayPopup.IsOpen = true;
				}

				if (screenSize.Width >= popupWidth)
				{
					alignmentWidth = screenSize.Width;
					horizontalOffset = position.X;
				}
				if (screenSize.Height > 0)
				{
					alignmentHeight = screenSize.Height;
					verticalOffset = position.Y;
				}
			}

			// For example, a parent at X 100 and width 800 with a dialog width of 400 gives 100 +
			// (800 - 400) / 2 = 300. Negative results are clamped to 0 below.
			double horizontalStartPostion = horizontalOffset + (alignmentWidth - popupWidth) / 2;
			double verticalStartPostion = verticalOffset + (alignmentHeight - popupHeight) / 2;

			waitingPopup.HorizontalOffset = System.Math.Max(horizontalStartPostion, 0);
			waitingPopup.VerticalOffset = System.Math.Max(verticalStartPostion, 0);

			waitingPopup.IsOpen = true;
		}

		/// <summary>
		/// 隐藏正忙窗口。
		/// </summary>
		public void Hide()
		{
			waitingCount--;
			if (waitingCount > 0) return;

			// Resetting to zero means an extra Hide at count 0 does not leave a negative count
			// behind for later Shows.
			waitingCount = 0;

			if (waitingPopup != null)
			{
				Visibility = Visibility.Collapsed;
				waitingPopup.IsOpen = false;
			}

			if (overlayPopup != null)
			{
				overlayPopup.IsOpen = false;
			}
		}

		public void SetCurrentFileProgressValue(double value)
		{
			currentFileProgress.Value = value;
		}

		public void SetTotalFileProgressValue(double value)
		{
			totalFileProgress.Value = value;
		}

		internal static Point GetPosition(UIElement element)
		{
			try
			{
				// Maps the element's origin into root-visual coordinates. Any failure, including a
				// transform that is not a MatrixTransform, yields (0, 0).
				MatrixTransform mt = (MatrixTransform)element.TransformToVisual(UIUtils.ApplicationRootVisual);
				return mt.Matrix.Transform(_zeroPoint);
			}
			catch
			{
				return _zeroPoint;
			}
		}
	}
}
