/*
 * Opens the server folder or file picker dialog and returns the choice through a callback. Each
 * method builds its dialog, attaches a Closed handler, then calls ShowModal. The result reaches
 * the caller only through the delegate when the dialog closes, never as a return value.
 */
using System;
using System.Windows.Controls;
using Galbenia.Collections;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Controls.UI;

namespace Galbenia.Windows.Common
{
    /// <summary>
    /// 提供系统管理用的静态方法供 UI 使用。
    /// </summary>
    public static class AdminUtils
    {
        /// <summary>
        /// 显示选择服务器文件夹的对话框。
        /// </summary>
        /// <param name="caption">标题。</param>
        /// <param name="defaultFolder">要显示的默认文件夹。</param>
        /// <param name="onClosed">选择结束后执行的<see cref="BrowseForServerFolderClosedHandler"/>委托。如果用户不选择文件夹，传入的结果为空。</param>
        public static void BrowseForServerFolder(string caption, string defaultFolder, BrowseForServerFolderClosedHandler onClosed)
        {
            // The handler below closes over this local, which is how it reads the dialog's Result
            // after closing.
            BrowseForServerFolderDialog form = new BrowseForServerFolderDialog(caption, defaultFolder);
            // Attached before ShowModal is called so the handler is already in place when the
            // dialog closes; a null onClosed means the result is simply dropped.
            form.Closed += delegate(object sender, EventArgs e)
            {
                if (onClosed != null)
                {
                    onClosed(form.Result);
                }
            };
            form.ShowModal();
        }

        /// <summary>
        /// 显示选择服务器文件的对话框。
        /// </summary>
        /// <param name="caption">标题。</param>
        /// <param name="defaultFilename">要显示的默认文件。</param>
        /// <param name="onClosed">选择结束后执行的<see cref="BrowseForServerFileClosedHandler"/>委托。如果用户不选择文件，传入的结果为空。</param>
        public static void BrowseForServerFile(string caption, string defaultFilename, BrowseForServerFileClosedHandler onClosed)
        {
            // Same pattern as the folder picker: the closure captures form, so Result is read only
            // once Closed fires.
            BrowseForServerFileDialog form = new BrowseForServerFileDialog(caption, defaultFilename);
            form.Closed += delegate(object sender, EventArgs e)
            {
                if (onClosed != null)
                {
                    onClosed(form.Result);
                }
            };
            form.ShowModal();
        }
    }
}
