/*
 * A dialog for picking a file on the server. A folder tree, driven by BrowseForServerFolderHelper,
 * sits beside a file grid that a service call fills whenever a folder is selected. The constructor
 * splits an optional default path into a starting directory for the tree and a file name to
 * preselect once. Selecting a grid row puts that file's path in lbSelected, and OK or a
 * double-click copies it to Result. Only the latest listing request is tracked; a new folder
 * selection aborts a pending one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Galbenia.Web.Script.Proxy;
using System.Collections;
using System.Collections.Generic;
using Galbenia.Collections;
using Galbenia.Net;
using Galbenia.Common;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.UI
{
    public partial class BrowseForServerFileDialog : Form
    {
        public BrowseForServerFileDialog(string caption, string defaultFilename)
        {
            InitializeComponent();

            if (!string.IsNullOrEmpty(caption))
            {
                this.Title = caption;
            }

            string defaultDirectory = null;
            if (!string.IsNullOrEmpty(defaultFilename))
            {
                try
                {
                    // Path.GetDirectoryName throws ArgumentException for an invalid path, which is
                    // reported as an AbortException quoting the name. For example, "docs/a.txt"
                    // gives the directory "docs" and the default name "a.txt".
                    defaultDirectory = System.IO.Path.GetDirectoryName(defaultFilename);
                }
                catch (ArgumentException)
                {
                    throw new AbortException(string.Format("文件名不合法“{0}”", defaultFilename));
                }
                this.defaultName = System.IO.Path.GetFileName(defaultFilename);
            }
            helper = new BrowseForServerFolderHelper(tvFolder, defaultDirectory);
        }

        private BrowseForServerFolderHelper helper = null;
        private string defaultName = null;
        /// <summary>
        /// Holds the listing request still in flight. It is cleared by both the success and the
        /// error callback.
        /// </summary>
        private SilverlightServiceProxy lastListService = null;

        private void Form_Loaded(object sender, EventArgs e)
        {
            helper.InitRootFolder();
        }

        private void TreeView_SelectionChanged(object sender, EventArgs e)
        {
            TreeNode node = tvFolder.SelectedNode;
            if (node == null) return;

            string path = BrowseForServerFolderHelper.GetPath(node);
            // Aborting the earlier request leaves only the listing for the newly selected folder
            // pending.
            if (lastListService != null) { lastListService.Abort(); lastListService = null; }

            lastListService = BrowseForServerFolderHelper.CreateService();
            lastListService.GetFolderFiles(BrowseForServerFolderHelper.GetProductKey(), path,
                delegate(IList list)
                {
                    SetFolderFiles(list);
                    lastListService = null;
                },
                delegate(Exception ex)
                {
                    lastListService = null;
                    WebServiceProxy.HandleError(ex);
                });
        }

        private void SetFolderFiles(IList list)
        {
            foreach (IHashObject item in list)
            {
                // Every listed item gets the same file icon before the list is bound to the grid.
                item["icon"] = @"/Galbenia.Windows.Controls;component/UI/Common/file.png";
            }
            gFiles.DataSource = list;

            // Preselection runs only on the first listing after construction. defaultName is
            // cleared afterwards whether or not a match was found, so later folders are never
            // preselected.
            if (string.IsNullOrEmpty(defaultName)) return;
            int i = 0;
            foreach (IHashObject item in list)
            {
                // The comparison ignores case, and a name value that is not a string throws
                // InvalidCastException.
                if (string.Equals((string)item["name"], defaultName, StringComparison.OrdinalIgnoreCase))
                {
                    gFiles.SelectedRowIndex = i;
                    break;
                }
                ++i;
            }
            defaultName = null;
        }

        private void DataGrid_RowDoubleClick(object sender, EventArgs e)
        {
            // A double-click runs the same step as OK, copying the selected path into Result, and
            // then closes the dialog.
            OkButton_Click(null, null);
            this.Close();
        }

        private string result = null;
        internal string Result { get { return result; } private set { result = value; } }
        private void OkButton_Click(object sender, EventArgs e)
        {
            // Result is null when no file row is selected, because DataGrid_SelectionChanged then
            // clears the label.
            Result = lbSelected.Text;
        }

        private void TreeView_TreeNodeDynamicLoad(object sender, TreeNodeDynamicLoadEventArgs e)
        {
            helper.DoTreeNodeDynamicLoad(sender, e);
        }

        private void DataGrid_SelectionChanged(object sender, EventArgs e)
        {
            IHashObject item = gFiles.SelectedRowData;
            lbSelected.Text = item == null ? null : BrowseForServerFolderHelper.GetPath(item);
        }

        private void NumberColumn_GetDisplayText(object sender, ColumnGetDisplayTextEventArgs e)
        {
            // A null size keeps the default text. Otherwise the value is converted to a long,
            // which throws for non-numeric values, and formatted as a file size.
            if (e.Value == null) return;
            long size = Convert.ToInt64(e.Value);
            e.Text = FileUtils.FormatFileSize(size);
        }
    }
}
