/*
 * Opens a grid filter dialog and captures the filter the user builds in it. Initialize hands the
 * form's filter tree the grid columns and a single root group node made from the given data, or
 * from the default root's saved data when none is given. OKClick refuses to proceed while the root
 * has no child conditions. The Ok handler, which only the column-taking constructors subscribe,
 * then stores the tree's root node as Filter.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using Galbenia.Collections;
using Galbenia.Data;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Windows.Gaml;
using Galbenia.IxveRix.UI.Proxy;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class GridFilterExAction : PageAction<GridFilterExForm, GridFilterExServiceProxy>
    {
        private DataGridColumnCollection columns;
        private IHashObject dataSource;
        /// <summary>
        /// Assigned only in Form_Ok, so it stays null until the form's Ok event fires.
        /// </summary>
        private GridFilterTreeNode filter;
        public GridFilterExAction(DataGridColumnCollection columns) : this(columns, null) { }
        public GridFilterExAction(DataGridColumnCollection columns, IHashObject dataSource)
            : this()
        {
            this.columns = columns;
            this.dataSource = dataSource;
            // Only this constructor path subscribes to Ok. An action built with the parameterless
            // or form constructor never sets Filter.
            this.Form.Ok += new EventHandler<CancelEventArgs>(Form_Ok);
        }

        public GridFilterTreeNode Filter
        {
            get
            {
                return filter;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            Form.gfTree.Columns = columns;
            // Columns are assigned before the data source, and a null dataSource is replaced by
            // the default root data at this point.
            Form.gfTree.DataSource = GetNodes(GetDataSource(dataSource));
        }

        public TreeNodeCollection GetNodes(IHashObject dataSource)
        {
            TreeNodeCollection nodes = new TreeNodeCollection();
            // The whole data object becomes one expanded root group node, so the tree always
            // starts with exactly one top-level node.
            nodes.Add(new GridFilterTreeNode(dataSource) { IsRootNode = true, IsGroupNode = true, IsExpanded = true });
            return nodes;
        }
        private static IHashObject GetDataSource(IHashObject dataSource)
        {
            // A null source falls back to a fresh save of the shared default root node, so
            // GetNodes never receives null from here.
            if (dataSource == null)
                return GridFilterTreeNode.DefaultRootInstance.SaveData();
            else
                return dataSource;
        }

        void Form_Ok(object sender, System.ComponentModel.CancelEventArgs e)
        {
            filter = Form.gfTree.RootNode;
            var data = Form.gfTree.SaveData();
        }
        internal void OKClick(object sender, EventArgs e)
        {
            // An empty root means no conditions; the message is shown and DoOk is skipped.
            if (Form.gfTree.RootNode.ChildNodes.Count == 0)
            {
                Galbenia.Windows.Common.MessageBox.Show("必须设置过滤条件");
                return;
            }
            Form.DoOk();
        }

        public GridFilterExAction(GridFilterExForm form) : base(form) { }
        public GridFilterExAction() { }
        protected override GridFilterExForm CreateForm()
        {
            return GamlReader.LoadForm<GridFilterExForm>("IxveRix/UI/GridFilterEx.gaml");
        }
    }
}
