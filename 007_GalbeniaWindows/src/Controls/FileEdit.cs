using System.IO;
using System.Windows;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 文件选择框：按钮打开文件对话框，框中显示选中文件的名称。
	/// Value 是 UploadFileInfo，FileUpload 提交时据此上传文件。
	/// </summary>
	[TemplatePart(Name = "InnerControl", Type = typeof(InnerButtonEdit))]
	public class FileEdit : ButtonEditBase
	{
		private UploadFileInfo file;

		public FileEdit()
		{
			DefaultStyleKey = typeof(FileEdit);
		}

		protected override void Initialize()
		{
			base.Initialize();
			// The name comes only from the dialog, never from typing.
			textBox.IsReadOnly = true;
		}

		protected override void DoButtonClick()
		{
			base.DoButtonClick();

			Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
			if (dialog.ShowDialog() == true)
			{
				file = new UploadFileInfo { File = new FileInfo(dialog.FileName) };
				Text = file.Name;
				DoChange();
			}
		}

		/// <summary>
		/// The chosen file, or null when none is chosen or the text was cleared.
		/// </summary>
		public override object Value
		{
			get { return string.IsNullOrEmpty(Text) ? null : file; }
			set
			{
				file = value as UploadFileInfo;
				Text = file == null ? string.Empty : file.Name;
			}
		}
	}
}
