/*
 * Shows a dialog for picking a server folder. A helper fills the folder tree starting from
 * defaultFolder, loads the root when the form loads and loads child nodes on demand. The selected
 * node's path is shown in lbSelected, and OK copies that text into Result.
 */
using System;
using System.Windows;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls.UI
{
    public partial class BrowseForServerFolderDialog : Form
    {
        private BrowseForServerFolderHelper helper;

        public BrowseForServerFolderDialog(string caption, string defaultFolder)
        {
            InitializeComponent();
            // An empty or null caption keeps the title from the markup.
            if (!string.IsNullOrEmpty(caption))
            {
                Title = caption;
            }
            helper = new BrowseForServerFolderHelper(tvFolder, defaultFolder);
        }

        private void DoFolderEditEnterPress(object sender, EnterPressEventArgs e)
        {
            // Enter in the folder edit takes the same path as pressing OK.
            DoOk();
        }

        internal string Result { get; private set; }

        private void Form_Loaded(object sender, EventArgs e)
        {
            helper.InitRootFolder();
        }

        private void TreeView_SelectionChanged(object sender, EventArgs e)
        {
            TreeNode node = tvFolder.SelectedNode;
            if (node == null) return;
            lbSelected.Text = BrowseForServerFolderHelper.GetPath(node);
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Result is whatever the label shows, which is the last selected path.
            Result = lbSelected.Text;
        }

        private void TreeView_TreeNodeDynamicLoad(object sender, TreeNodeDynamicLoadEventArgs e)
        {
            helper.DoTreeNodeDynamicLoad(sender, e);
        }
    }
}
