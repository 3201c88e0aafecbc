/*
 * Builds a tree that lays out a custom report's query parameters inside nested horizontal and
 * vertical panels. Each tree node stores a parameter name, a panel tag or a built-in button tag.
 * Two list boxes supply what can be added: one with panels and buttons, one with parameters not
 * yet placed. Adding a node removes it from its list, and removing a subtree puts its leaves back.
 * Initialization either places every parameter under the root or rebuilds the tree from a saved
 * flat token list. Confirming flattens the tree back into that token format, saves it by procedure
 * name and exposes it through List.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Galbenia.Collections;
using Galbenia.Net;
using Galbenia.Windows.Common;
using Galbenia.Windows.Common.CustomReport;
using Galbenia.Windows.Controls.IxveRix.Common.CustomReport;
using Galbenia.Windows.Gaml;
using Galbenia.IxveRix.Script.Proxy;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class QueryConditionConfigAction : PageAction<QueryConditionConfigForm, Galbenia.IxveRix.UI.Proxy.QueryConditionConfigServiceProxy>
    {
        private const string STR_HPanel = "<HPanel>";
        private const string STR_VPanel = "<VPanel>";
        /// <summary>
        /// These tags are the tree data and token values for the three built-in buttons, which live
        /// in the panels list rather than the parameters list.
        /// </summary>
        internal const string STR_Self = "<SelfButton>";
        internal const string STR_Sure = "<SureButton>";
        internal const string STR_Cancel = "<CancelButton>";
        /// <summary>
        /// 对应存储过程中 Parameters 参数的内部描述
        /// </summary>
        private CustomReportInfo info;
        /// <summary>
        /// Parameters already placed in a saved layout, keyed by parameter name; CreateItems leaves
        /// them out and the rebuild takes their captions from here.
        /// </summary>
        private Dictionary<string, CustomReportParameter> dictionary;
        /// <summary>
        /// Saved flat token list in the format Sure_Click produces, replayed by
        /// CreateTreEnodeCollection.
        /// </summary>
        private IList obj;

        public override void Initialize()
        {
            base.Initialize();
            DoInit();
            Form.panelAdd.Text = ">";
            Form.itemsAdd.Text = ">";
            // The root exists at this point because TreeViewDataBind, called from DoInit, always
            // adds it.
            Form.tree.ChildNodes[0].IsExpanded = true;

        }
        /// <summary>
        /// 储存最终的配置出来的数据源对应存储过程中使用的问号个数
        /// </summary>
        IList gx;
        /// <summary>
        /// Holds the token list only after SaveQueryConfig has completed; until then it is null.
        /// </summary>
        internal IList List
        {
            get { return gx; }
            private set { gx = value; }
        }

        internal QueryConditionConfigAction(CustomReportInfo info,Dictionary<string,CustomReportParameter> dictionary,IList obj)
        {
            this.info = info;
            this.dictionary = dictionary;
            this.obj = obj;
        }

        public QueryConditionConfigAction(QueryConditionConfigForm form)
            : base(form)
        {
        }

        public QueryConditionConfigAction()
        {
        }

        protected override QueryConditionConfigForm CreateForm()
        {
            return GamlReader.LoadForm<QueryConditionConfigForm>("IxveRix/UI/QueryConditionConfig.gaml");
        }

        internal void Sure_Click(object sender, EventArgs e)
        {
            //获取树状菜单项的ValueList
            List<string> list = new List<string>();
            if (Form.tree.ChildNodes.Count != 0)
            {
                // Pre-order flattening, e.g. root{HPanel{p1,p2},p3} gives
                // "0","<HPanel>","p1","p2","</HPanel>","p3". The root's data "0" is not a panel
                // tag, so it gets no closing tag, and RemoveAt(0) leaves exactly the nested
                // tokens.
                GetTreeNodeValue(Form.tree.ChildNodes[0], list);
                //去除根节点 “纵向面板”
                list.RemoveAt(0);
            }
            XWDataServiceProxy proxy = new XWDataServiceProxy();
            proxy.SaveQueryConfig(info.ProcedureName, list, delegate()
            {
                List = list;
                Form.DoOk();
            });
        }
        /// <summary>
        /// 获取最终数据源
        /// </summary>
        /// <param name="treeNode">当前树状菜单的节点</param>
        /// <param name="list">储存最终数据源</param>
        private void GetTreeNodeValue(TreeNode treeNode,IList list)
        {
            //向list中添加文件名称
            list.Add(treeNode.Data.ToString());
            //循环查找节点，直到没有子节点为止
            foreach (TreeNode node in treeNode.ChildNodes)
            {
                GetTreeNodeValue(node, list);
            }
            //以下步骤 添加面板结束符
            if (STR_HPanel.Equals(treeNode.Data.ToString()))
            {
                // The closing tag is written after all descendants, so the list nests like markup
                // and can be replayed by CreateTreEnodeCollection.
                list.Add("</HPanel>");
            }
            if (STR_VPanel.Equals(treeNode.Data.ToString()))
            {
                list.Add("</VPanel>");
            }
        }

        internal void PanelAdd_Click(object sender, EventArgs e)
        {
            Panels_DoubleClick(sender, e);
        }

        internal void ItemsAdd_Click(object sender, EventArgs e)
        {
            if (Form.items.Value == null) return;
            Items_DoubleClick(sender, e);
        }
        /// <summary>
        /// 添加 面板 到配置树中
        /// </summary>
        internal void Panels_DoubleClick(object sender, EventArgs e)
        {
            //添加到配置树
            AddClick(Form.panels);
            if (Form.panels.Value == null) return;
            // Panel tags stay in the list so several panels can be added; only button entries are
            // taken out once used.
            if (Form.panels.Value.ToString() == STR_VPanel || Form.panels.Value.ToString() == STR_HPanel) return;
            //移除数据
            IHashObject hashObject = (IHashObject)Form.panels.DataSource;
            hashObject.Remove(Form.panels.Value.ToString());
            Form.panels.DataSource = hashObject;
        }
        /// <summary>
        /// 添加 控件 到配置树中
        /// </summary>
        internal void Items_DoubleClick(object sender, EventArgs e)
        {
            //添加到配置树
            AddClick(Form.items);
            // The added parameter is removed so it cannot be placed twice.
            if (Form.items.Value == null) return;
            //移除数据
            IHashObject hashObject = (IHashObject)Form.items.DataSource;
            hashObject.Remove(Form.items.Value.ToString());
            Form.items.DataSource = hashObject;
        }
        /// <summary>
        /// 移除配置树中的节点
        /// </summary>
        internal void RemoveNode(object sender, EventArgs e)
        {
            if (Form.tree.SelectedNode == null) return;
            // The root is protected because Sure_Click drops the first flattened token, assuming
            // it is the root.
            if (Form.tree.ChildNodes[0] == Form.tree.SelectedNode)
            {
                MessageBox.Show("系统节点，不能删除");
                return;
            }
            IHashObject hashObject = (IHashObject)Form.items.DataSource;
            if (hashObject == null)
            {
                hashObject = new HashObject();
            }
            IHashObject itemsDataSource = hashObject;
            IHashObject item = (IHashObject)Form.panels.DataSource;
            if (item == null)
            {
                item = new HashObject();
            }
            IHashObject panelDataSource = item;
            // The two lists may be null, for example when CreateItems returned null, so empty ones
            // are created before the removed leaves are added back.
            AppendItems(Form.tree.SelectedNode, itemsDataSource, panelDataSource);
            Form.items.DataSource = itemsDataSource;
            Form.panels.DataSource = panelDataSource;
            // The node is detached only after its leaves have been copied back into the lists.
            Form.tree.SelectedNode.Remove();
        }
        /// <summary>
        /// 判断该节点是否为自带按钮
        /// </summary>
        private bool IsButtonNode(TreeNode treeNode)
        {
            if (treeNode.Data == null) return false;
            string str = treeNode.Data.ToString();
            return str == STR_Self || str == STR_Sure || str == STR_Cancel;
        }
        /// <summary>
        /// 气泡式的遍历子节点的方法
        /// </summary>
        private void AppendItems(TreeNode treeNode, IHashObject dataSource,IHashObject panelDataSource)
        {
            // Only childless nodes go back; each one returns to the list it came from, using its
            // data as key and its text as caption.
            if (treeNode.ChildNodes.Count == 0)
            {
                //去掉面板容器节点
                if (STR_VPanel.Equals(treeNode.Data) || STR_HPanel.Equals(treeNode.Data))
                {
                    // Panel tags never left the panels list, so they are not added back.
                    return;
                }
                if (IsButtonNode(treeNode))
                {
                    panelDataSource.Add(treeNode.Data.ToString(), treeNode.Text);
                    return;
                }
                dataSource.Add(treeNode.Data.ToString(), treeNode.Text);
                return;
            }
            foreach (TreeNode node in treeNode.ChildNodes)
            {
                AppendItems(node, dataSource, panelDataSource);
            }
        }
        /// <summary>
        /// 添加节点到树
        /// </summary>
        private void AddClick(ListBox listBox)
        {
            if (listBox.SelectedIndex == -1)
            {
                MessageBox.Show("未选中添加项");
                return;
            }
            TreeNode allocatedNode = new TreeNode()
            {
                Text = listBox.Text,
                Data = listBox.Value.ToString()
            };
            if (Form.tree.SelectedNode == null)
            {
                // With nothing selected, the new node goes under the root.
                Form.tree.ChildNodes[0].AppendChild(allocatedNode);
            }
            else
            {
                //用来选中刚刚添加的树节点
                TreeNode sourceTreeNode = Form.tree.SelectedNode;
                Form.tree.SelectedNode.AppendChild(allocatedNode);
                // The append goes to the selected node, and the same node is selected again on a
                // later dispatcher pass, so repeated adds keep going into one container.
                Form.tree.Dispatcher.BeginInvoke(delegate()
                {
                    Form.tree.SelectedNode = sourceTreeNode;
                });
            }
        }



        /// <summary>
        /// 初始化数据源
        /// </summary>
        private void DoInit()
        {
            // The panels source must be set before the tree is built, because IsButton removes
            // button tags from it during the rebuild.
            Form.panels.DataSource = CreatePanelItems();
            Form.items.DataSource = CreateItems();
            //给树状菜单添加节点
            TreeViewDataBind();
        }

        private IHashObject CreatePanelItems()
        {
            IHashObject hashObject = new HashObject();
            hashObject.Add(STR_HPanel, "横向面板");
            hashObject.Add(STR_VPanel, "纵向面板");
            return hashObject as IHashObject;
        }
        /// <summary>
        /// 初始化列表数据源，在列表中显示尚未放置的参数
        /// </summary>
        /// <returns></returns>
        private IHashObject CreateItems()
        {
            // With no saved layout, TreeViewDataBind puts every parameter in the tree, so the
            // parameters list starts empty.
            if((dictionary == null || dictionary.Count == 0) && obj == null)
            {
                return null;
            }
            IHashObject hashObject = new HashObject();
            IEnumerator<CustomReportParameter> enumerator = info.Parameters.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    CustomReportParameter current = enumerator.Current;
                    //从数据源中剔除用户已经选择的参数
                    if (dictionary.ContainsKey(current.ParameterName)) continue;
                        // Parameters are listed in the order of info.Parameters, keyed by name and
                        // captioned for display.
                        hashObject.Add(current.ParameterName, current.Caption);
                }
            }
            finally
            {
                enumerator.Dispose();
            }
            return hashObject;
        }

        /// <summary>
        /// 初始化树状菜单的初始节点
        /// 里面包含ProcedureInfo.Parameters的容器子节点
        /// </summary>
        private void TreeViewDataBind()
        {
            //添加根节点
            Form.tree.ChildNodes.Add(new TreeNode() { Text = "纵向面板", Data = "0"});
            // With no saved layout, each parameter becomes a direct child of the root, in
            // declaration order.
            if ((dictionary == null || dictionary.Count == 0) && obj == null)
            {
                if (info.Parameters == null) return;
                //用info重新生成节点
                foreach (CustomReportParameter parameter in info.Parameters)
                {
                    //添加节点
                    Form.tree.ChildNodes[0].ChildNodes.Add(new TreeNode() { Text = parameter.Caption, Data = parameter.ParameterName });
                }
                return;
            }
            // Otherwise the saved token list is replayed under the root.
            CreateTreEnodeCollection(Form.tree.ChildNodes[0]);
        }

        private void CreateTreEnodeCollection(TreeNode treeNode)
        {
            if (obj == null) return;
            // Trace for "<HPanel>","p1","</HPanel>","p2": an HPanel node is added under the root
            // and becomes current, p1 goes under it, the closing tag climbs back to the root, and
            // p2 goes under the root.
            for (int i = 0; i < obj.Count;i++)
            {
                if(STR_HPanel.Equals(obj[i]))
                {
                    treeNode = CreateTreeNode(treeNode, "横向面板", STR_HPanel);
                    continue;
                }
                if (STR_VPanel.Equals(obj[i]))
                {
                    treeNode = CreateTreeNode(treeNode, "纵向面板", STR_VPanel);
                    continue;
                }
                if (("</HPanel>").Equals(obj[i]) || ("</VPanel>").Equals(obj[i]))
                {
                    // Climbing relies on ParentNode being set by CreateTreeNode.
                    treeNode = treeNode.ParentNode;
                    continue;
                }
                if (IsButton(obj[i], treeNode)) continue;
                //如果不是纵向面板，和横向面板，就直接使用CustomReportParameter中已有的描述
                string key = obj[i].ToString();
                // Any other token must be a key of dictionary, or the indexer throws
                // KeyNotFoundException.
                treeNode.ChildNodes.Add(new TreeNode() { Text = dictionary[key].Caption, Data = key, IsExpanded = true });
            }
        }
        /// <summary>
        /// 根据对象判断生成的节点是否为自带按钮
        /// </summary>
        /// <param name="name">节点数据</param>
        /// <param name="treeNode">节点</param>
        /// <returns>是否为自带按钮</returns>
        private bool IsButton(object name,TreeNode treeNode)
        {
            if(STR_Self.Equals(name))
            {
                // Only the local parameter is reassigned, so the caller's current node does not
                // change and the button becomes a leaf under it.
                treeNode = CreateTreeNode(treeNode, "自定义", name);
                //从数据源中剔除用户已经选择的参数
                IHashObject item = (IHashObject)Form.panels.DataSource;
                // The button is taken out of the panels list so it cannot be added a second time.
                item.Remove(name.ToString());

                return true;
            }
            if (STR_Sure.Equals(name))
            {
                treeNode = CreateTreeNode(treeNode, "确认", name);
                //从数据源中剔除用户已经选择的参数
                IHashObject item = (IHashObject)Form.panels.DataSource;
                item.Remove(name.ToString());

                return true;
            }
            if (STR_Cancel.Equals(name))
            {
                treeNode = CreateTreeNode(treeNode, "取消", name);
                //从数据源中剔除用户已经选择的参数
                IHashObject item = (IHashObject)Form.panels.DataSource;
                item.Remove(name.ToString());

                return true;
            }
            return false;
        }
        /// <summary>
        /// 根据指定参数创建根节点
        /// </summary>
        /// <param name="treeNode">指定的父节点</param>
        /// <param name="text">显示在菜单的信息</param>
        /// <param name="data">存储的数据</param>
        private TreeNode CreateTreeNode(TreeNode treeNode,string text, object data)
        {
            TreeNode node = new TreeNode();
            node.Text = text;
            node.Data = data;
            node.IsExpanded = true;
            
            treeNode.ChildNodes.Add(node);
            // ParentNode is set explicitly so that closing tags in CreateTreEnodeCollection can
            // climb back to this node's parent.
            node.ParentNode = treeNode;
            return node;
        }
    }
}
