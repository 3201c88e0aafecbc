/*
 * Drives a form that renames one tree node. TreeNodeItem and MainMenuConfig must be set before
 * Initialize, which shows the node's current text. DoUpdate hands the new name to MainMenuConfig,
 * rebinds its list and closes the form, while DoClose only closes it.
 */
namespace Galbenia.Windows.Controls.IxveRix.UI
{
    using System;
    using Galbenia.Windows.Controls;
    using Galbenia.Windows.Data;
    using Galbenia.Windows.Gaml;
    using Galbenia.IxveRix.UI.Proxy;

    public class UpdateTreeNodeNameAction : PageAction<UpdateTreeNodeNameForm, UpdateTreeNodeNameServiceProxy>
    {
        private TreeNode treeNodeItem;
        private MainMenuConfigAction mainMenuConfig;

        public TreeNode TreeNodeItem
        {
            get { return this.treeNodeItem; }
            set { this.treeNodeItem = value; }
        }

        public MainMenuConfigAction MainMenuConfig
        {
            get { return this.mainMenuConfig; }
            set { this.mainMenuConfig = value; }
        }

        public override void Initialize()
        {
            base.Initialize();

            // Fails fast, so both handlers can use these fields without further checks.
            if (treeNodeItem == null)
                throw new InvalidOperationException("请先设置需要修改的节点");

            if (mainMenuConfig == null)
                throw new InvalidOperationException("请先设置MainMenuConfigAction");

            this.Form.oldNodeName.Text = this.treeNodeItem.Text;
        }

        /// <summary>
        /// Has the (sender, EventArgs) shape, so it can be attached directly as an event handler.
        /// </summary>
        internal void DoUpdate(object sender, EventArgs e)
        {
            // If nodeName is not an EditBase, the as cast yields null and the Text access throws
            // NullReferenceException.
            this.mainMenuConfig.DoChangeText(this.treeNodeItem, (this.Form.nodeName as EditBase).Text);
            this.mainMenuConfig.ListDataBind();
            this.Form.Close();
        }

        internal void DoClose(object sender, EventArgs e)
        {
            this.Form.Close();
        }

        public UpdateTreeNodeNameAction(UpdateTreeNodeNameForm form) : base(form)
        {
        }

        public UpdateTreeNodeNameAction() : base()
        {
        }

        /// <summary>
        /// Loads the form's layout from its gaml resource.
        /// </summary>
        protected override UpdateTreeNodeNameForm CreateForm()
        {
            return GamlReader.LoadForm<UpdateTreeNodeNameForm>("IxveRix/UI/UpdateTreeNodeName.gaml");
        }
    }
}
