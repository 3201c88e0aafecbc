/*
 * Edits the main menu as a tree. The working menu tree is mirrored into tree nodes whose Data
 * points back at each MenuItemNode. Each edit (append from the list, insert, delete, rename,
 * drag-drop) is routed through AdjustMenuItemNode so that the same change is made to the model. A
 * side list shows the menu items of the design tree, those already in the working tree, or those
 * missing from it, keyed by item name with any 36-character GUID prefix removed. Initialize loads
 * both trees and must run before any handler; DoSave hands the edited tree to ApplyMainMenuConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Xml.XPath;
using Galbenia.IxveRix;
using Galbenia.IxveRix.UI.Proxy;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Common;
using Galbenia.Collections;
using Galbenia.Windows.Gaml;
using MessageBox = Galbenia.Windows.Common.MessageBox;

namespace Galbenia.Windows.Controls.IxveRix.UI{
    public class MainMenuConfigAction:PageAction<MainMenuConfigForm,MainMenuConfigServiceProxy>{
        /// <summary>
        /// Key-to-caption table of every item in the design menu tree; it is the source for list
        /// mode 0 and the filter that GetMenuItem applies to the working tree.
        /// </summary>
        private IHashObject allMenuItem = null;
        /// <summary>
        /// Length of Guid.ToString() in its default format. Appended nodes are named as such a GUID
        /// followed by the original item name, so this length is used to split the prefix off.
        /// </summary>
        private const int INT_GUID_LENGTH = 36;
        /// <summary>
        /// The working menu tree that the tree nodes mirror and that DoSave applies.
        /// </summary>
        private MenuItemNode menuItemNode;
        /// <summary>
        /// Chooses which model update AdjustMenuItemNode performs for a tree change.
        /// </summary>
        private enum AdjustWay{
            UpdateName,
            Delete,
            Insert,
            Drop,
            Append
        }
        public MainMenuConfigAction(MainMenuConfigForm form) : base(form) { }
        public MainMenuConfigAction() { }

        protected override MainMenuConfigForm CreateForm()
        {
            return GamlReader.LoadForm<MainMenuConfigForm>("IxveRix/UI/MainMenuConfig.gaml");
        }

        public override void Initialize()
        {
            base.Initialize();
            menuItemNode = UICustomization.GetMainMenuTree();
            // allMenuItem is still null while GetMenuItem runs here, so its filter is skipped and
            // every design item is collected. It is assigned only after the call returns.
            allMenuItem = GetMenuItem(UICustomization.GetDesignMainMenuTree());
            DataBind();
        }

        internal void  SetSelectSuperiorMenuIsVisiable(bool isVisiable)
        {
	        Form.selectSuperiorMenu.IsVisible = isVisiable;
        }

        ///<summary>
        ///不能选择的节点ID
        ///</summary>
        internal string CannotSelectedNode{
            // Compared in DoSelectSuperiorMenu with the first 36 characters of the selected node's
            // name.
            get ;
            set ;
        }
        internal void DoResetSystemConfig(object sender, EventArgs e)
        {
            // The reset and the close happen only inside the confirm callback, so cancelling
            // leaves the form open and unchanged.
            MessageBox.Confirm("确定要恢复原始设置吗？",
                delegate(bool result)
                {
                    if (result == true)
                    {
                        UICustomization.ResetMainMenuConfig();
                        this.Form.Close();
                    }
                }
             );             
            
        }

        internal void DoSave(object sender, EventArgs e)
        {
            UICustomization.ApplyMainMenuConfig(menuItemNode);
            Form.Close();
        }

        internal void DoAbandon(object sender, EventArgs e)
        {
            // Closes without calling ApplyMainMenuConfig, so the edits made to menuItemNode are
            // not applied.
            Form.Close();
        }


        internal void DoChange(object sender, EventArgs e)
        {
            // Refills the list for the newly chosen RadioSelect mode.
            ListDataBind();
        }

        internal void DoTreeNodeBeginDrag(object sender, TreeNodeBeginDragEventArgs e)
        {
            // Allows every drag to start; DoTreeNodeDrop decides whether the drop is accepted.
            e.Cancel = false;
        }

        internal void DoTreeNodeDrop(object sender, TreeNodeDropEventArgs e)
        {
            // A node dropped into its own subtree is refused: Cancel stays set, and neither the
            // tree nor the menu model moves it.
            if (IsParentNode(e.Node, e.TargetNode))
                return;
            AdjustMenuItemNode(e, AdjustWay.Drop);
            e.Cancel = false;
        }
        
        /// <summary>
        /// 修改菜单名称
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void DoTreeNodeDoubleClick(object sender, EventArgs e)
        {
            new UpdateTreeNodeNameAction
            {
                TreeNodeItem=Form.MenuTree.SelectedNode,
                MainMenuConfig=this
            }.ExecuteModal();
        }

        internal void DoDeleteTreeNode(object sender, EventArgs e)
        {
            // Refuses when the tree holds a single top-level node and that node is selected.
            // Deleting a child of that node is still allowed.
            if (Form.MenuTree.ChildNodes.Count == 1 && Form.MenuTree.SelectedNode == Form.MenuTree.ChildNodes[0])
            {
                MessageBox.Show("只有一个目录了，不能再删除。");
                return;
            }

            TreeNode treeNode = Form.MenuTree.SelectedNode;
            if (treeNode == null)
                return;
            TreeNodeEventArgsBase eventArgs = new TreeNodeBeginDragEventArgs(treeNode);
            // The model is updated first because DeleteMenuItem finds the parent menu node through
            // the tree node's ParentNode, which is cleared a few lines below. The drag event args
            // only serve to carry the node.
            AdjustMenuItemNode(eventArgs, AdjustWay.Delete);
            if (treeNode.ParentNode != null)
                treeNode.ParentNode.ChildNodes.Remove(treeNode);
            else
                Form.MenuTree.ChildNodes.Remove(treeNode);
            treeNode.ParentNode = null;
            treeNode.Remove();
            // Refreshes the list so that the removed items move from mode 1 into mode 2.
            ListDataBind();
        }

        internal void DoInsertTreeNode(object sender, EventArgs e)
        {
            TreeNode insertTreeNode = Form.MenuTree.SelectedNode;
            if (insertTreeNode == null)
                return;
            AddTreeNode(insertTreeNode, AdjustWay.Insert);
        }

        private void AddTreeNode(TreeNode treeNode, AdjustWay adjustWay)
        {
            TreeNodeDropEventArgs eventArgs = null;
            TreeNode newTreeNode=null;
            if (adjustWay == AdjustWay.Append)
            {
                newTreeNode = treeNode;
                eventArgs = new TreeNodeDropEventArgs(newTreeNode, Form.MenuTree.SelectedNode);
                Form.MenuTree.AppendChild(newTreeNode, Form.MenuTree.SelectedNode);
            }
            if (adjustWay == AdjustWay.Insert)
            {
                // A new node is named by a bare 36-character GUID. GetMenuItem keeps that GUID as
                // its key, and the key is not in allMenuItem, so the node never appears in the
                // list.
                MenuItemNode menuItemNode= CreateMenuItemNode("新增节点",Guid.NewGuid().ToString());
                newTreeNode = CreateTreeNode(menuItemNode);
                eventArgs = new TreeNodeDropEventArgs(newTreeNode, treeNode);
                Form.MenuTree.InsertBefore(newTreeNode, treeNode);
            }
            
            // Only Append and Insert reach here. For either one, eventArgs carries the new node
            // and the target tree node.
            AdjustMenuItemNode(eventArgs, adjustWay);
            ListDataBind();
        }
        private static MenuItemNode CreateMenuItemNode(string text,string name)
        {
            MenuItemNode menuItemNode = new MenuItemNode();
            menuItemNode.MenuItem = new MenuItem();
            menuItemNode.Text = text;
            menuItemNode.MenuItem.Text = menuItemNode.Text;
            menuItemNode.MenuItem.Name = name;
            menuItemNode.Name = name;
            return menuItemNode;
        }

        internal void DoAppendNode(object sender, EventArgs e)
        {

            if (IsCannotAppend())
                return;

            ListItem listItem = Form.MenuList.Items[Form.MenuList.SelectedIndex];
            // The list entry's Value is the item key and is used as the node name; AppendMenuItem
            // later prefixes it with a fresh GUID.
            MenuItemNode menuItemNode = CreateMenuItemNode(listItem.Text, listItem.Value.ToString());
            TreeNode treeNode= CreateTreeNode(menuItemNode);
            AddTreeNode(treeNode, AdjustWay.Append);
        }

        internal void DoSelectSuperiorMenu(object sender, EventArgs e)
        {
            if (UIUtils.CheckAlert(Form.MenuTree.SelectedNode == null, "未选中菜单"))
                return;
            String name = ((MenuItemNode)Form.MenuTree.SelectedNode.Data).Name;
            // Only names longer than a GUID carry a GUID prefix. Shorter names skip the
            // self-selection check and are accepted.
            if (name.Length > INT_GUID_LENGTH)
            {
                if (UIUtils.CheckAlert( CannotSelectedNode == name.Substring(0, INT_GUID_LENGTH), "不能选择自己作为上级菜单"))
                    return;
            }
            Form.DoOk();
        }
        private bool IsCannotAppend()
        {
            // Because of the short circuit, when nothing is selected in the list only the first
            // message is shown. Either check returning true blocks the append.
            if (UIUtils.CheckAlert(Form.MenuList.SelectedIndex == -1, "请选择需要新增的节点")
                || UIUtils.CheckAlert(Form.MenuTree.SelectedNode == null, "请选择摆放节点的位置")
                )
                return true;
              return false;
            
        }

        internal void DataBind()
        {
            Form.MenuTree.DataSource = GetTreeNodeCollection(menuItemNode);
            ListDataBind();
        }
        internal void  DoChangeText(TreeNode treeNode, string newText)
        {
            treeNode.Text = newText;
	        // UpdateMenuItemName copies the new text into the node's Text only. MenuItem.Text is
	        // left unchanged, so the list, which prefers MenuItem.Text, still shows the original
	        // caption.
	        AdjustMenuItemNode(new TreeNodeBeginDragEventArgs(treeNode),AdjustWay.UpdateName);

        }
        private TreeNodeCollection GetTreeNodeCollection(MenuItemNode menuItemNode)
        {
            TreeNodeCollection treeNodeCollection = new TreeNodeCollection();
            AnalyseMenuItemNode(menuItemNode, treeNodeCollection);
            return treeNodeCollection;
        }

        private void AnalyseMenuItemNode(MenuItemNode menuItemNode, TreeNodeCollection treeNodeCollection)
        {
            // The root itself gets no tree node; its children become the top-level tree nodes and
            // their subtrees are built recursively.
            foreach (var item in menuItemNode.ChildNodes)
            {
                TreeNode treeNode = CreateTreeNode(item);
                AnalyseMenuItemNode(item, treeNode.ChildNodes);
                treeNodeCollection.Add(treeNode);
            }

        }

        private TreeNode CreateTreeNode(MenuItemNode tpMenuItemNode)
        {
            TreeNode treeNode = new TreeNode();
            // Falls back to MenuItem.Text when the node has no Text, and writes that caption back
            // so that later renames and saves see a filled Text.
            treeNode.Text = string.IsNullOrEmpty(tpMenuItemNode.Text) ? tpMenuItemNode.MenuItem.Text : tpMenuItemNode.Text;
            treeNode.Data = tpMenuItemNode;
            if (string.IsNullOrEmpty(tpMenuItemNode.Text))
                tpMenuItemNode.Text = tpMenuItemNode.MenuItem.Text;
            return treeNode;
        }

        internal void ListDataBind()
        {
            // The list is cleared first. With a RadioSelect index outside 0 to 2 it stays empty.
            Form.MenuList.DataSource = null;
            switch (Form.RadioSelect.SelectedIndex)
            {
                case 0:
                    Form.MenuList.DataSource = allMenuItem;
                    break;
                case 1:
                    Form.MenuList.DataSource = GetMenuItem(menuItemNode);
                    break;
                case 2:
                    Form.MenuList.DataSource = GetUncheckedMenuItem();
                    break;
                default:
                    break;
            }
        }

        private IHashObject GetUncheckedMenuItem()
        {
            IHashObject hash = new HashObject();
            IHashObject checkedMenuItemHash= GetMenuItem(menuItemNode);
            foreach (var key in allMenuItem.Keys)
            {
                object value = null;
                // Mode 2 lists design items whose key does not occur in the working tree, with an
                // empty caption when allMenuItem holds no string value.
                if (checkedMenuItemHash.TryGetValue(key, out value) == false)
                {
                    hash.Add(key, allMenuItem.GetValue<string>(key, ""));
                }
            }
            return hash;
        }
        private IHashObject GetMenuItem(MenuItemNode menuItemNode)
        {
            IHashObject hash = new HashObject();
            GetMenuItem(menuItemNode, hash);
            return hash;
        }

        private void GetMenuItem(MenuItemNode menuItemNode, IHashObject hash)
        {
            foreach (var item in menuItemNode.ChildNodes)
            {
                // Children are visited before their parent. When a key repeats, the deepest and
                // earliest occurrence keeps its caption.
                GetMenuItem(item, hash);
                string key = item.Name;
                // For example, a 42-character name made of a GUID followed by "Orders" gives the
                // key "Orders". A name of 36 characters or fewer is used whole.
                key = key.Length > INT_GUID_LENGTH ? key.Substring(INT_GUID_LENGTH) : key;
                // Items whose key is not in the design tree are left out, but only once
                // allMenuItem has been loaded.
                if(allMenuItem!=null&&!allMenuItem.ContainsKey(key))
                    continue;
                if (hash.ContainsKey(key))
                    continue;
                string value = item.MenuItem != null && !string.IsNullOrEmpty(item.MenuItem.Text) ? item.MenuItem.Text : item.Text;
                hash.Add(key, value);
            }
        }
        private void AdjustMenuItemNode(TreeNodeEventArgsBase nodeEvent, AdjustWay adjustWay)
        {
            switch (adjustWay)
            {
                case AdjustWay.Append:
                    AppendMenuItem(nodeEvent);
                    break;
                case AdjustWay.Insert:
                    InsertMenuItem(nodeEvent);
                    break;
                case AdjustWay.Delete:
                    DeleteMenuItem(nodeEvent);
                    break;
                case AdjustWay.UpdateName:
                    UpdateMenuItemName(nodeEvent);
                    break;
                case AdjustWay.Drop:
                    DropMenuItem(nodeEvent);
                    break;
            }
        }

        private void AppendMenuItem(TreeNodeEventArgsBase nodeEvent)
        {
            TreeNodeDropEventArgs dropEvent = nodeEvent as TreeNodeDropEventArgs;
            if (dropEvent == null)
                return;
            MenuItemNode targetMenuItemNode = (MenuItemNode)dropEvent.TargetNode.Data;
            MenuItemNode newMenuItemNode = (MenuItemNode)dropEvent.Node.Data;
            newMenuItemNode.MenuItem.ParentMenuItem = targetMenuItemNode.MenuItem;
            dropEvent.Node.ParentNode = dropEvent.TargetNode;
            string guid = Guid.NewGuid().ToString();
            // Any old GUID prefix is replaced rather than stacked. Appending "Orders" twice gives
            // two nodes with different names, but both map to the key "Orders".
            guid += newMenuItemNode.Name.Length > INT_GUID_LENGTH ? newMenuItemNode.Name.Substring(INT_GUID_LENGTH) : newMenuItemNode.Name;
            newMenuItemNode.Name = guid;
            newMenuItemNode.MenuItem.Name = newMenuItemNode.Name;
            
            targetMenuItemNode.ChildNodes.Add(newMenuItemNode);
            SetChildNodeVisible(newMenuItemNode, true); 
        }

        private void InsertMenuItem(TreeNodeEventArgsBase nodeEvent)
        {
            TreeNodeDropEventArgs dropEvent = nodeEvent as TreeNodeDropEventArgs;
            if (dropEvent == null)
                return;
            if (IsParentNode(dropEvent.Node, dropEvent.TargetNode))
                return;
            // A target with no tree parent is a top-level node, so its model parent is the root
            // menuItemNode.
            MenuItemNode parentMenuItemNode = dropEvent.TargetNode.ParentNode == null ? this.menuItemNode : (MenuItemNode)dropEvent.TargetNode.ParentNode.Data;
            MenuItemNode newMenuItemNode = (MenuItemNode)dropEvent.Node.Data;
            newMenuItemNode.MenuItem.ParentMenuItem = parentMenuItemNode.MenuItem;
            int i = parentMenuItemNode.ChildNodes.IndexOf((MenuItemNode)dropEvent.TargetNode.Data);
            // If the target is not found among the parent's children, the new node goes to the
            // front.
            i = i == -1 ? 0 : i;
            parentMenuItemNode.ChildNodes.Insert(i, newMenuItemNode);
            dropEvent.Node.ParentNode = dropEvent.TargetNode.ParentNode;
            // The node's descendants are shown again. This undoes the hiding that DeleteMenuItem
            // applies when a drop moves a subtree.
            SetChildNodeVisible(newMenuItemNode, true); 
        }
        private bool IsParentNode( TreeNode node,TreeNode checkedNode)
        {
            // Walks up from checkedNode through its ancestors. For A > B > C, IsParentNode(A, C)
            // checks B and then finds A as B's parent and returns true. IsParentNode(A, A) returns
            // false, because a node is not its own parent.
            if (checkedNode == null)
                return false;
            if (node == checkedNode.ParentNode)
                return true;
            return IsParentNode(node, checkedNode.ParentNode);
        }

        private void DeleteMenuItem(TreeNodeEventArgsBase nodeEvent)
        {
            
            MenuItemNode node = (MenuItemNode)nodeEvent.Node.Data;
            // Only the descendants are hidden. The removed node's own IsVisible flag is left
            // unchanged.
            SetChildNodeVisible(node, false);
            if (nodeEvent.Node.ParentNode != null)
            {
                MenuItemNode parentMenuItemNode = (MenuItemNode)nodeEvent.Node.ParentNode.Data;
                parentMenuItemNode.ChildNodes.Remove(node);
            }
            else
            {//说明删除的是树节点下的第一级节点
                menuItemNode.ChildNodes.Remove(node);
            }
        }

        private void SetChildNodeVisible(MenuItemNode menuItemNode, bool isVisible)
        {
            foreach (var childMenuItemNode in menuItemNode.ChildNodes)
            {
                // Sets the flag on the whole subtree, depth first, but not on the node passed in.
                childMenuItemNode.IsVisible = isVisible;
                SetChildNodeVisible(childMenuItemNode, isVisible);
            }
        }

        private void UpdateMenuItemName(TreeNodeEventArgsBase nodeEvent)
        {
            MenuItemNode menuItemNode = (MenuItemNode)nodeEvent.Node.Data;
            // Creates a MenuItem when the node has none, so that later code reading node.MenuItem
            // finds one.
            if (menuItemNode.MenuItem == null)
                menuItemNode.MenuItem = new MenuItem();
            menuItemNode.Text= nodeEvent.Node.Text;
        }

        private void DropMenuItem(TreeNodeEventArgsBase nodeEvent)
        {
            // A drop is a remove followed by an insert before the target, so a dropped node always
            // lands as a sibling of the target, never as its child. A drop inside the node's own
            // subtree does not reach here (DoTreeNodeDrop refuses it).
            DeleteMenuItem(nodeEvent);
            InsertMenuItem(nodeEvent);

        }
        
    }
}
