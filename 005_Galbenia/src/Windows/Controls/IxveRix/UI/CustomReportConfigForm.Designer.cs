#pragma warning disable 1591

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class CustomReportConfigForm : global::Galbenia.Windows.Controls.Form
    {
        /// <summary>
        /// Gets the control named "trRepotList" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.TreeView trRepotList;
        /// <summary>
        /// Gets the control named "popup" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.PopupMenu popup;
        /// <summary>
        /// Gets the control named "fileUpload" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.FileUpload fileUpload;
        /// <summary>
        /// Gets the control named "file" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.FileEdit @file;
        /// <summary>
        /// Gets the control named "import" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Button import;
        /// <summary>
        /// Gets the control named "reportName" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.TextEdit reportName;
        /// <summary>
        /// Gets the control named "superiorMenu" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.TextEdit superiorMenu;
        /// <summary>
        /// Gets the control named "sure" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Button sure;
        /// <summary>
        /// Gets the control named "export" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Button export;
        /// <summary>
        /// Gets the control named "configQueryGrid" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.DataGrid configQueryGrid;
        /// <summary>
        /// Gets the control named "configFieldGrid" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.DataGrid configFieldGrid;
        /// <summary>
        /// Gets the control named "alert" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Label alert;

        /// <summary>
        /// Performs initialization of associated action.
        /// Should not be called in user code.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void InitializeAction()
        {
            this.trRepotList = this.GetControl<global::Galbenia.Windows.Controls.TreeView>("trRepotList");
            this.popup = this.GetControl<global::Galbenia.Windows.Controls.PopupMenu>("popup");
            global::Galbenia.Windows.Controls.MenuItem __menuItem1 = this.GetControl<global::Galbenia.Windows.Controls.MenuItem>("__menuItem1");
            global::Galbenia.Windows.Controls.MenuItem __menuItem2 = this.GetControl<global::Galbenia.Windows.Controls.MenuItem>("__menuItem2");
            this.fileUpload = this.GetControl<global::Galbenia.Windows.Controls.FileUpload>("fileUpload");
            this.@file = this.GetControl<global::Galbenia.Windows.Controls.FileEdit>("file");
            this.import = this.GetControl<global::Galbenia.Windows.Controls.Button>("import");
            this.reportName = this.GetControl<global::Galbenia.Windows.Controls.TextEdit>("reportName");
            this.superiorMenu = this.GetControl<global::Galbenia.Windows.Controls.TextEdit>("superiorMenu");
            global::Galbenia.Windows.Controls.Button __button1 = this.GetControl<global::Galbenia.Windows.Controls.Button>("__button1");
            this.sure = this.GetControl<global::Galbenia.Windows.Controls.Button>("sure");
            this.export = this.GetControl<global::Galbenia.Windows.Controls.Button>("export");
            this.configQueryGrid = this.GetControl<global::Galbenia.Windows.Controls.DataGrid>("configQueryGrid");
            this.configFieldGrid = this.GetControl<global::Galbenia.Windows.Controls.DataGrid>("configFieldGrid");
            this.alert = this.GetControl<global::Galbenia.Windows.Controls.Label>("alert");
            
            CustomReportConfigAction action = (CustomReportConfigAction)this.Action;
            
            
            this.Closing += new global::System.EventHandler<global::System.ComponentModel.CancelEventArgs>(action.Form_Closing);
            this.trRepotList.TreeNodeClick += new global::System.EventHandler(action.DoTreeNodeClick);
            __menuItem1.Click += new global::System.EventHandler(action.Add_MenuClick);
            __menuItem2.Click += new global::System.EventHandler(action.Delete_MenuClick);
            this.import.Click += new global::System.EventHandler(action.Imports_Click);
            __button1.Click += new global::System.EventHandler(action.SuperiorMenu_Click);
            this.sure.Click += new global::System.EventHandler(action.Save_Click);
            this.export.Click += new global::System.EventHandler(action.Export_Click);
            this.configFieldGrid.RowKeyDown += new global::System.EventHandler<global::Galbenia.Windows.Controls.DataGridRowKeyDownEventArgs>(action.FieldGrid_RowKeyDown);
            this.configFieldGrid.RowDoubleClick += new global::System.EventHandler(action.FieldGrid_RowDoubleClick);
        }
    }
}

#pragma warning restore 1591
