#pragma warning disable 1591

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class MainMenuConfigForm : global::Galbenia.Windows.Controls.Form
    {
        /// <summary>
        /// Gets the control named "RadioSelect" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.RadioButtonList RadioSelect;
        /// <summary>
        /// Gets the control named "MenuList" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.ListBox MenuList;
        /// <summary>
        /// Gets the control named "MenuTree" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.TreeView MenuTree;
        /// <summary>
        /// Gets the control named "menu" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.PopupMenu menu;
        /// <summary>
        /// Gets the control named "selectSuperiorMenu" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Button selectSuperiorMenu;

        /// <summary>
        /// Performs initialization of associated action.
        /// Should not be called in user code.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void InitializeAction()
        {
            this.RadioSelect = this.GetControl<global::Galbenia.Windows.Controls.RadioButtonList>("RadioSelect");
            this.MenuList = this.GetControl<global::Galbenia.Windows.Controls.ListBox>("MenuList");
            this.MenuTree = this.GetControl<global::Galbenia.Windows.Controls.TreeView>("MenuTree");
            this.menu = this.GetControl<global::Galbenia.Windows.Controls.PopupMenu>("menu");
            global::Galbenia.Windows.Controls.MenuItem __menuItem1 = this.GetControl<global::Galbenia.Windows.Controls.MenuItem>("__menuItem1");
            global::Galbenia.Windows.Controls.MenuItem __menuItem2 = this.GetControl<global::Galbenia.Windows.Controls.MenuItem>("__menuItem2");
            global::Galbenia.Windows.Controls.MenuItem __menuItem3 = this.GetControl<global::Galbenia.Windows.Controls.MenuItem>("__menuItem3");
            global::Galbenia.Windows.Controls.Button __button1 = this.GetControl<global::Galbenia.Windows.Controls.Button>("__button1");
            global::Galbenia.Windows.Controls.Button __button2 = this.GetControl<global::Galbenia.Windows.Controls.Button>("__button2");
            global::Galbenia.Windows.Controls.Button __button3 = this.GetControl<global::Galbenia.Windows.Controls.Button>("__button3");
            global::Galbenia.Windows.Controls.Button __button4 = this.GetControl<global::Galbenia.Windows.Controls.Button>("__button4");
            this.selectSuperiorMenu = this.GetControl<global::Galbenia.Windows.Controls.Button>("selectSuperiorMenu");
            
            MainMenuConfigAction action = (MainMenuConfigAction)this.Action;
            
            
            this.RadioSelect.Change += new global::System.EventHandler(action.DoChange);
            this.MenuTree.TreeNodeDoubleClick += new global::System.EventHandler(action.DoTreeNodeDoubleClick);
            this.MenuTree.TreeNodeBeginDrag += new global::System.EventHandler<global::Galbenia.Windows.Controls.TreeNodeBeginDragEventArgs>(action.DoTreeNodeBeginDrag);
            this.MenuTree.TreeNodeDrop += new global::System.EventHandler<global::Galbenia.Windows.Controls.TreeNodeDropEventArgs>(action.DoTreeNodeDrop);
            __menuItem1.Click += new global::System.EventHandler(action.DoDeleteTreeNode);
            __menuItem2.Click += new global::System.EventHandler(action.DoInsertTreeNode);
            __menuItem3.Click += new global::System.EventHandler(action.DoTreeNodeDoubleClick);
            __button1.Click += new global::System.EventHandler(action.DoResetSystemConfig);
            __button2.Click += new global::System.EventHandler(action.DoSave);
            __button3.Click += new global::System.EventHandler(action.DoAbandon);
            __button4.Click += new global::System.EventHandler(action.DoAppendNode);
            this.selectSuperiorMenu.Click += new global::System.EventHandler(action.DoSelectSuperiorMenu);
        }
    }
}

#pragma warning restore 1591
