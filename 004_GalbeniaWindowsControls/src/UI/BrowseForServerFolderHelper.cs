/*
 * Fills a folder tree view from a remote service. InitRootFolder asks for the root folders around
 * the default folder, and AddRootFolders walks the result level by level, attaching each list of
 * children under the node whose path matches the entry's key, then selects the default folder or
 * the first node. Nodes flagged as having subfolders fetch their children on demand through
 * DoTreeNodeDynamicLoad. Each node's Data keeps the service's hash object, and GetPath reads its
 * "path" value for matching.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Galbenia.Web.Script.Proxy;
using Galbenia.Collections;
using Galbenia.Net;

namespace Galbenia.Windows.Controls.UI
{
    internal class BrowseForServerFolderHelper
    {
        TreeView tvBrowse;
        private string defaultFolder;

        public BrowseForServerFolderHelper(TreeView tvBrowse, string defaultFolder)
        {
            this.tvBrowse = tvBrowse;
            this.defaultFolder = defaultFolder;
        }

        public static SilverlightServiceProxy CreateService()
        {
            SilverlightServiceProxy service = new SilverlightServiceProxy();
            return service;
        }

        /// <summary>
        /// Encrypts the current tick count, so the key sent with each request changes from call to
        /// call.
        /// </summary>
        public static string GetProductKey()
        {
            string productKey = DateTime.Now.Ticks.ToString();
            return Galbenia.Common.StringUtils.SimpleEncrypt(productKey, "<PRODUCT_KEY_SECRET>");
        }

        public void InitRootFolder()
        {
            SilverlightServiceProxy service = CreateService();
            // Passes a null failure handler, so only the success path adds folders.
            service.GetRootFolders(GetProductKey(), this.defaultFolder, delegate(IHashObject folders)
            {
                AddRootFolders(folders);
            }, (WebServiceFailedEventHandler)null);
        }

        /// <summary>
        /// Relies on the entries' order. The first entry's children go at the tree root because
        /// parentNode starts null. Each later entry's key is looked up only among the nodes added
        /// for the previous entry. If that key is not found, parentNode becomes null and the
        /// children replace the root nodes.
        /// </summary>
        void AddRootFolders(IHashObject folders)
        {
            TreeNodeCollection nodes = null;
            TreeNode parentNode = null;
            foreach (KeyValuePair<string, object> item in folders)
            {
                IList childFolders = (IList)item.Value;
                string rootFolder = item.Key;
                if (nodes != null)
                {
                    parentNode = FindNodeByPath(nodes, rootFolder);
                }
                nodes = AddSubFolder(parentNode, childFolders);
                if (parentNode != null)
                {
                    parentNode.IsExpanded = true;
                }
            }

            // Only the last level added is searched for the node to select.
            if (nodes.Count > 0)
            {
                TreeNode selectedNode = null;
                if (!string.IsNullOrEmpty(this.defaultFolder))
                {
                    // Matching is exact apart from case, so a default of C:\Data would not match
                    // C:\Data\. The stored default is given a trailing backslash before the
                    // search.
                    if (!this.defaultFolder.EndsWith("\\"))
                        this.defaultFolder += "\\";
                    selectedNode = FindNodeByPath(nodes, this.defaultFolder);
                }
                selectedNode = selectedNode ?? nodes[0];

                // Queues the selection on the tree's dispatcher rather than setting it directly.
                tvBrowse.Dispatcher.BeginInvoke(
                    () => tvBrowse.SelectedNode = selectedNode
                    );
            }
        }

        /// <summary>
        /// Searches one level only, not descendants. It returns the first case-insensitive path
        /// match, or null.
        /// </summary>
        static TreeNode FindNodeByPath(TreeNodeCollection nodes, string parentFolder)
        {
            foreach (TreeNode node in nodes)
            {
                string path = GetPath(node);
                if (string.Equals(parentFolder, path, StringComparison.OrdinalIgnoreCase))
                {
                    return node;
                }
            }
            return null;
        }


        /// <summary>
        /// Builds one node per hash object from its "text" and "hasSub" values. It then replaces
        /// the children of parentNode, or the tree's root nodes when parentNode is null, and
        /// returns the new collection.
        /// </summary>
        TreeNodeCollection AddSubFolder(TreeNode parentNode, IList list)
        {
            TreeNodeCollection nodes = new TreeNodeCollection();
            foreach (IHashObject hashOjbect in list)
            {
                TreeNode node = new TreeNode()
                {
                    Text = (string)hashOjbect["text"],
                    Icon = "/Galbenia.Windows.Controls;component/UI/Common/folder.png",
                    Data = hashOjbect,
                    NeedDynamicLoad = (bool)hashOjbect["hasSub"],
                };
                nodes.Add(node);
            }
            if (parentNode == null)
            {
                tvBrowse.UpdateChildNodes(nodes);
            }
            else
            {
                parentNode.UpdateChildNodes(nodes);
            }
            return nodes;
        }

        public static string GetPath(TreeNode node)
        {
            IHashObject item = (IHashObject)node.Data;
            return GetPath(item);
        }

        public static string GetPath(IHashObject item)
        {
            return (string)item["path"];
        }

        public void DoTreeNodeDynamicLoad(object sender, TreeNodeDynamicLoadEventArgs e)
        {
            var parentNode = e.Node;
            string path = BrowseForServerFolderHelper.GetPath(parentNode);
            SilverlightServiceProxy service = BrowseForServerFolderHelper.CreateService();
            // Set before the request and cleared in both the success and the failure callback, so
            // a failed load does not leave the node marked as loading.
            parentNode.IsDynamicLoading = true;
            service.GetSubFolders(BrowseForServerFolderHelper.GetProductKey(), path, delegate(IList list)
            {
                parentNode.IsDynamicLoading = false;
                this.AddSubFolder(parentNode, list);
                parentNode.IsExpanded = true;
            },
            delegate(Exception ex)
            {
                parentNode.IsDynamicLoading = false;
                WebServiceProxy.HandleError(ex);
            });
        }
    }
}
