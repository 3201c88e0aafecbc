/*
 * Drives the custom report configuration page. A tree splits cached report definitions into a
 * system root and a custom root, and selecting a report fills the name, the superior menu and the
 * parameter and field grids. A new report starts with Add, which turns on the file upload. Import
 * uploads a file whose reply names the stored procedure and its parameters, and Save sends the
 * built CustomReportInfo to the service, then adds the tree node and a main menu entry. The
 * handlers share the nullable IsAddState flag and procName, and tell the two root nodes from
 * report nodes by their null Data.
 */
using Galbenia;
using Galbenia.Common;
using Galbenia.Collections;
using Galbenia.Windows.Common;
using Galbenia.Windows.Resources;
using Galbenia.Windows.UI;
using Galbenia.Data;
using Galbenia.Windows.Controls.IxveRix.Common;
using Galbenia.Windows.Controls.IxveRix.Common.CustomReport;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Galbenia.Windows.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Galbenia.Windows.Gaml;
using Galbenia.Web.UI.Proxy;
using Galbenia.Net;
using Galbenia.Windows.Common.CustomReport;
using System.Text;
using System.IO;
using MessageBox = Galbenia.Windows.Common.MessageBox;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class CustomReportConfigAction : PageAction<CustomReportConfigForm, CustomReportConfigServiceProxy>
    {
        /// <summary>
        /// Length of a Guid in its default "D" string form, which is how MenuName is generated in
        /// Save_Click; IsExsitMenuNode uses it to compare menu names by their leading Guid.
        /// </summary>
        const int Int_GuidLength = 36;
        /// <summary>
        /// Source of the report definitions shown in the tree; it must be set before OnInit runs,
        /// because CreateChildNodes reads it and leaves both roots empty when it is null.
        /// </summary>
        private CustomReportConfigClientCacheConsumer consumer;

        /// <summary>
        /// Three states shared by the handlers: null means idle or editing an existing report,
        /// false means Add was clicked but nothing is imported yet, and true means a procedure has
        /// been imported and is not yet saved.
        /// </summary>
        private bool? IsAddState = null;

        /// <summary>
        /// Name of the procedure returned by the last import; Save_Click stores it in a new report,
        /// and the close and tree-click handlers delete it when the user discards the import.
        /// </summary>
        private string procName = "";

        public CustomReportConfigAction(CustomReportConfigForm form)
            : base(form)
        {
        }

        public CustomReportConfigAction()
        {
        }

        protected override CustomReportConfigForm CreateForm()
        {
            // The layout is read from the gaml resource rather than built in code, so control
            // names used below must match that file.
            CustomReportConfigForm form = GamlReader.LoadForm<CustomReportConfigForm>("IxveRix/UI/CustomReportConfig.gaml");

            return form;
        }

        public override void Initialize()
        {
            // Fetched before OnInit, whose tree building reads consumer.
            consumer = (CustomReportConfigClientCacheConsumer)Galbenia.Windows.Common.ClientSettings.GetClientCacheConsumer("__CustomReportConfig");
            base.Initialize();

            OnInit();
            // Every action button starts disabled; they are enabled only by Add, Import or
            // selecting a report node.
            NonEanbled();
            Form.superiorMenu.IsEnabled = false;
            Form.reportName.IsEnabled = false;


            // Every key press in the superior menu box is marked handled, so its Text and Tag come
            // only from the picker opened by SuperiorMenu_Click.
            Form.superiorMenu.KeyDown += (sender, e) =>
            {
                e.Handled = true;
            };
        }

        private void OnInit()
        {
            // The order matters: the system root is child 0 and the custom root is child 1, and
            // Save_Click appends new reports to ChildNodes[1].
            Form.trRepotList.ChildNodes.Add(CreateSystemReport());
            Form.trRepotList.ChildNodes.Add(CreateCustomReport());
            Form.trRepotList.PopupMenu = "popup";
            // Each dropdown column gets its fixed item set; the keys must match the strings the
            // grid binders write, such as enum names and lowercase "true"/"false".
            DropDownColumnDataBind("ControlType", AddControlTypeItems(), Form.configQueryGrid);
            DropDownColumnDataBind("DataType", AddDataTypeItems(), Form.configQueryGrid);
            DropDownColumnDataBind("IsVisible", AddIsVisibleItems(), Form.configFieldGrid);
            DropDownColumnDataBind("DataType", AddDataTypeItems(), Form.configFieldGrid);
        }

        /// <summary>
        /// The confirmation is asynchronous, so the close is always cancelled first. If the user
        /// agrees, the imported procedure is deleted and the form is closed again from the
        /// callback, after IsAddState has been cleared.
        /// </summary>
        internal void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only the true state prompts; null and false let the close go ahead, because nothing
            // has been created on the server yet.
            if (IsAddState == null || (!IsAddState.Value && IsAddState != null)) return;
          
            MessageBox.Confirm("未保存的自定义存储过程将被删除，是否继续？", (result) =>
            {
                if (result)
                {
                    Service.DeleteProc(procName, () => { IsAddState = null; Form.Close(); });
                }

                else e.Cancel = true;
            });
            e.Cancel = true;
        }
        //add
        internal void Add_MenuClick(object sender, EventArgs e)
        {
            TreeNode node = Form.trRepotList.SelectedNode;
            CustomReportInfo reportInfo = node.Data as CustomReportInfo;

            // Refuses when the system root itself is selected (root nodes have null Data and that
            // caption) or when a report flagged as systemic is selected.
            if (((reportInfo == null && node.Text == "系统报表") || reportInfo != null && IsSystemic(reportInfo.IsSystemic)))
            {
                MessageBox.Show("不能在系统报表中新增自定义报表。");
                return;
            }
            ClearForm();
            // False rather than true: the form waits for an import, and Save_Click does not treat
            // this as an add until Imports_Click sets true.
            IsAddState = false;
            Form.sure.IsEnabled = false;
            Form.fileUpload.IsEnabled = true;
            Form.import.IsEnabled = true;
        }

        internal void Delete_MenuClick(object sender, EventArgs e)
        {
            CustomReportInfo reportInfo = Form.trRepotList.SelectedNode.Data as CustomReportInfo;
            // Root nodes carry null Data, so both roots and systemic reports are refused here.
            if (reportInfo == null || IsSystemic(reportInfo.IsSystemic))
            {
                MessageBox.Show("系统配置节点，无法删除。");
                return;
            }

            MessageBox.Confirm("确定要删除该自定义报表嘛？", (result) =>
            {
                if (!result) return;
                // The tree node is removed and the form cleared only in the service callback, so
                // the tree still shows the report if the delete does not complete.
                Service.DeleteProc(reportInfo.ProcedureName, () =>
                {
                    Form.trRepotList.SelectedNode.Remove();
                    ClearForm();

                });
            });
        }

        internal void Imports_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(Form.file.Text))
            {
                MessageBox.Show("请先选择导入的文件。");
                return;
            }

            // The callback runs only when the upload returns data. The upload, import and export
            // controls are turned off so a second import cannot replace procName before this one
            // is saved or discarded.
            Form.fileUpload.Submit<IHashObject>((data) =>
            {
                Form.sure.IsEnabled = true;
                Form.fileUpload.IsEnabled = false;
                Form.import.IsEnabled = false;
                Form.export.IsEnabled = false;
                Form.reportName.IsEnabled = true;
                IsAddState = true;
               
                ImportSuccessDataBind(data);


            });
        }

        private void ImportSuccessDataBind(IHashObject data)
        {
            IList list = new List<IHashObject>();

            foreach (var item in data.Keys)
            {
                if (item == "procName")
                {
                    procName = data[item].ToString();
                }
                else
                {
                    IHashObject hashObject = new HashObject();
                    hashObject.Add("ParameterName", item);
                    hashObject.Add("DataType", "Unknown");
                    hashObject.Add("ControlType", "TextEdit");
                    hashObject.Add("IsVisible", "true");
                    list.Add(hashObject);
                }
            }
            Form.configQueryGrid.DataSource = list;
        }

        internal void Save_Click(object sender, EventArgs e)
        {
            // Nothing to save unless a report node is selected or an imported procedure is
            // pending.
            if ((Form.trRepotList.SelectedNode == null || Form.trRepotList.SelectedNode.Data == null) && (IsAddState == null || !IsAddState.Value))
            {

                return;
            }

            Form.trRepotList.IsEnabled = true;
            // Both grids are read before the branch, so an add and an edit build fields and
            // parameters the same way.
            IList parammsData = Form.configQueryGrid.SaveData();

            IList fieldData = Form.configFieldGrid.SaveData();
            string add = null;
            CustomReportInfo info = null;
            // An add builds a fresh, non-systemic definition from the imported procName. An edit
            // changes the CustomReportInfo held by the selected node in place, so the tree's data
            // object already carries the new values.
            if (IsAddState != null && IsAddState.Value)
            {
                add = "true";
                info = new CustomReportInfo("");
                info.IsSystemic = "false";
                info.Caption = Form.SaveData().GetValue<string>("reportName");
                info.ProcedureName = procName;
            }
            else
            {
                add = null;
                info = Form.trRepotList.SelectedNode.Data as CustomReportInfo;
                info.Caption = Form.reportName.Text;
            }
            info.SuperiorMenuText = Form.superiorMenu.Text;
            // With the superior menu text empty, SuperiorMenuName keeps its earlier value, and
            // ChangeMenu later returns without touching the main menu.
            if (!string.IsNullOrEmpty(info.SuperiorMenuText))
            {
                info.SuperiorMenuName = Form.superiorMenu.Tag == null ? "" : Form.superiorMenu.Tag.ToString();
            }

            // A new report gets a Guid as MenuName; an existing one keeps its name, so later saves
            // find and update the same menu entry instead of adding another.
            info.MenuName = info.MenuName ?? Guid.NewGuid().ToString();
            info.Fields = new List<CustomReportField>();
            info.BuilderFields(fieldData);

            // When the field check fails the save stops here, before parameters are built or
            // anything is sent.
            if (!info.CheckFeilds())
            {
                return;
            }

            info.Parameters = new List<CustomReportParameter>();
            info.BuilderParameters(parammsData);

            // The add flag is the string "true" for a new report and null for an edit; the tree
            // and menu are updated only after the service calls back.
            Service.SaveData(info.ProcedureName, info.Caption, info.DeSerializer(), add, IsSystemic(info.IsSystemic), () =>
           {
               if (IsAddState != null && IsAddState.Value)
               {
                   TreeNode node = new TreeNode();
                   node.Text = Form.reportName.Text;
                   node.Data = info;

                   // Child 1 is the custom-report root created in OnInit; LocateNode then finds
                   // the new node by its Data object.
                   Form.trRepotList.ChildNodes[1].AppendChild(node);
                   Form.trRepotList.LocateNode("Data", info);
               }
               else
               {
                   Form.trRepotList.SelectedNode.Text = info.Caption;
               }
               IsAddState = null;
               NonEanbled();
               // Export stays available only when a report node, not a root, is selected.
               Form.export.IsEnabled = !(Form.trRepotList.SelectedNode.Data == null);

               ChangeMenu(info);
           });
        }

        /// <summary>
        /// Merges the saved report into the main menu: copies item texts into the nodes, finds the
        /// chosen superior menu by name, and adds a new entry unless IsExsitMenuNode found and
        /// renamed one already under that parent. A superior menu name absent from the tree aborts
        /// with AbortException before anything is applied.
        /// </summary>
        private void ChangeMenu(CustomReportInfo info)
        {
            if (string.IsNullOrEmpty(Form.superiorMenu.Text))
                return;

            MenuItemNode menu = UICustomization.GetMainMenuTree();

            SetMenuItemNodeText(menu);
            MenuItemNode parentNode = FindNode(info.SuperiorMenuName, menu);
            if (parentNode == null)
                throw new AbortException("未找到需要添加的上级菜单");
            if (parentNode.MenuItem != null)
                parentNode.Text = parentNode.MenuItem.Text;

            if (!IsExsitMenuNode(info.MenuName, info.SuperiorMenuName, info.Caption, menu))
            {
                parentNode.ChildNodes.Add(CreateMenuItemNode(info));
            }

            UICustomization.ApplyMainMenuConfig(menu);
        }

        /// <summary>
        /// Walks the whole tree depth first and copies each MenuItem's text into its node's Text;
        /// nodes without a MenuItem keep their own Text.
        /// </summary>
        private void SetMenuItemNodeText(MenuItemNode parentNode)
        {
            if (parentNode.MenuItem != null)
                parentNode.Text = parentNode.MenuItem.Text;

            foreach (MenuItemNode node in parentNode.ChildNodes)
            {
                SetMenuItemNodeText(node);
            }
        }

        /// <summary>
        /// Depth-first search that returns the first node, the root included, whose Name equals
        /// menuName, or null when none matches.
        /// </summary>
        private MenuItemNode FindNode(string menuName, MenuItemNode parent)
        {
            if (parent.Name == menuName)
                return parent;

            foreach (MenuItemNode node in parent.ChildNodes)
            {
                MenuItemNode result = FindNode(menuName, node);
                if (result != null)
                    return result;
            }
            return null;
        }

        /// <summary>
        /// Searches the children of parent, recursively, for the report's menu node. A name shorter
        /// than 36 characters must equal menuName; a longer one matches on its first 36 characters,
        /// so both the node Name (the Guid) and a MenuItem Name (Guid plus a second Guid, 72
        /// characters) match. The root itself is not checked.
        /// </summary>
        private bool IsExsitMenuNode(string menuName, string parentMenuName, string text, MenuItemNode parent)
        {
            foreach (MenuItemNode node in parent.ChildNodes)
            {
                if ((node.Name.Length < Int_GuidLength && node.Name == menuName) ||
                    (node.Name.Length >= Int_GuidLength && node.Name.Substring(0, Int_GuidLength) == menuName))
                {
                    // Found under the wanted parent, the entry is renamed to the report caption
                    // and no new node is needed.
                    if (parent.Name == parentMenuName){
                        node.Text = text;
                        return true;
                    }
                    else
                    {
                        // Found under a different parent, the entry is removed so ChangeMenu adds
                        // it under the new one; returning right away means the loop does not go on
                        // over the changed collection.
                        parent.ChildNodes.Remove(node);
                        return false;
                    }
                }
                else if (IsExsitMenuNode(menuName, parentMenuName, text, node))
                    return true;
            }
            return false;
        }

       

        /// <summary>
        /// Builds the menu entry that opens the CustomReport action for this report. The node Name
        /// is the bare MenuName, while the MenuItem Name gets a second Guid appended. The same
        /// parameter set is shared by the node and its MenuItem.
        /// </summary>
        private MenuItemNode CreateMenuItemNode(CustomReportInfo info)
        {
            MenuItemNode node = new MenuItemNode();
            node.MenuItem = new MenuItem();
            node.MenuItem.Name = info.MenuName + Guid.NewGuid().ToString();
            IHashObject param = new HashObject();
            param["procedureName"] = info.ProcedureName;
            if (info.Parameters != null)
            {
                foreach (CustomReportParameter para in info.Parameters)
                {
                    if (para.DataType == DataType.Number)
                    {
                        // The first character of each parameter name is dropped, so "@Id" becomes
                        // key "Id". Number parameters start at 0 and all others at an empty
                        // string.
                        param[para.ParameterName.Substring(1)] = 0;
                    }
                    else
                    {
                        param[para.ParameterName.Substring(1)] = "";
                    }
                }
            }
            node.MenuItem.ActionExecuteParam = node.ActionExecuteParam = new PageActionExecuteParam(param);
            node.ActionName = node.MenuItem.ActionName = "CustomReport";
            node.Name = info.MenuName;
            node.Text = node.MenuItem.Text = info.Caption;

            return node;
        }

        internal void Export_Click(object sender, EventArgs e)
        {
            if ((Form.trRepotList.SelectedNode == null || Form.trRepotList.SelectedNode.Data == null) && (IsAddState == null || !IsAddState.Value))
            {

                return;
            }
            SaveFileDialog sfd = new SaveFileDialog
            {
                Filter = "Text Files (*.txt)|*.txt"
            };

            // ShowDialog returns a nullable bool, so only an explicit true writes the file.
            if (sfd.ShowDialog() == true)
            {
                // Disposing the writer at the end of the using block also closes the stream from
                // OpenFile. The text written is the same DeSerializer output that Save_Click sends
                // to the service.
                using (StreamWriter writer = new StreamWriter(sfd.OpenFile()))
                {
                    writer.Write((Form.trRepotList.SelectedNode.Data as CustomReportInfo).DeSerializer());
                }
            }
        }

        internal void DoTreeNodeClick(object sender, EventArgs e)
        {

            // While an imported procedure is unsaved, moving to another node first asks. On yes
            // the procedure is deleted and the form rebinds only after the service calls back; on
            // no nothing is rebound.
            if (IsAddState != null && IsAddState.Value)
            {
                string message = string.Format("当前已导入一个存储过程，是否放弃保存?");
                MessageBox.Confirm(message, (result) =>
                {
                    if (!result) return;
                    Service.DeleteProc(procName, () =>
                    {
                        ReFormDataBind();
                        Form.export.IsEnabled = !(Form.trRepotList.SelectedNode.Data == null);
                    });
                });
            }
            else
            {
                ReFormDataBind();
                Form.export.IsEnabled = !(Form.trRepotList.SelectedNode.Data == null);
            }


        }

        /// <summary>
        /// Resets the add state and buttons, then fills the form from the selected node. A root
        /// node (null Data) clears the form and locks the name and menu fields; a report node fills
        /// them and turns save back on.
        /// </summary>
        private void ReFormDataBind()
        {
            NonEanbled();
            IsAddState = null;
            if (Form.trRepotList.SelectedNode.Data == null)
            {
                Form.reportName.IsEnabled = false;
                Form.superiorMenu.IsEnabled = false;
                ClearForm();
                return;
            }

            CustomReportInfo info = Form.trRepotList.SelectedNode.Data as CustomReportInfo;
            Form.reportName.Text = info.Caption;
            Form.superiorMenu.Text = info.SuperiorMenuText;
            // The Tag holds the menu name that Save_Click copies into SuperiorMenuName, while Text
            // is only the caption shown.
            Form.superiorMenu.Tag = info.SuperiorMenuName;

            ConfigQueryGridDataBind(info);
            ConfigFieldGridDataBind(info);
            Form.sure.IsEnabled = true;
            Form.reportName.IsEnabled = true;
            Form.superiorMenu.IsEnabled = true;
        }

        /// <summary>
        /// Converts each parameter into a grid row. Enum values become their names so they match
        /// the dropdown keys, and the Captions and Values lists become comma-joined strings. When
        /// Parameters is null the grid keeps its previous data source.
        /// </summary>
        private void ConfigQueryGridDataBind(CustomReportInfo info)
        {
            if (info.Parameters != null)
            {
                IList configQueryDataSource = new List<IHashObject>();
                foreach (CustomReportParameter reportField in info.Parameters)
                {


                    IHashObject hashObject = new HashObject();
                    hashObject.Add("Caption", reportField.Caption);
                    hashObject.Add("ControlType", reportField.ControlType.ToString());
                    hashObject.Add("DataType", reportField.DataType.ToString());
                    hashObject.Add("DefalutValue", reportField.DefalutValue);
                    hashObject.Add("ParameterName", reportField.ParameterName);
                    hashObject.Add("TypeName", reportField.TypeName);
                    hashObject.Add("Captions", SerializerList(reportField.Captions));
                    hashObject.Add("Values", SerializerList(reportField.Values));
                    configQueryDataSource.Add(hashObject);
                }
                Form.configQueryGrid.DataSource = configQueryDataSource;
                return;
            }
        }
        private void ConfigFieldGridDataBind(CustomReportInfo info)
        {
            if (info.Fields != null)
            {
                IList configFieldDataSource = new List<IHashObject>();
                foreach (CustomReportField field in info.Fields)
                {
                    IHashObject hashObject = new HashObject();
                    hashObject.Add("Caption", field.Caption);
                    hashObject.Add("DataType", field.DataType.ToString());
                    hashObject.Add("FieldName", field.FieldName);
                    hashObject.Add("ShowFieldName", field.ShowFieldName);
                    // bool.ToString gives "True" or "False", so it is lowercased to match the
                    // "true"/"false" dropdown keys.
                    hashObject.Add("IsVisible", field.IsVisible.ToString().ToLower());
                    hashObject.Add("TypeName", field.TypeName);
                    hashObject.Add("TypeNameName", field.TypeNameName);
                    configFieldDataSource.Add(hashObject);
                }
                Form.configFieldGrid.DataSource = configFieldDataSource;
                return;
            }
        }

        private void DropDownColumnDataBind(string columnName, IHashObject data, DataGrid dataGrid)
        {
            // The as cast yields null when the column is missing or not a DropDownColumn, so the
            // next line would throw.
            DropDownColumn column = dataGrid.FindColumn(columnName) as DropDownColumn;
            column.DataSource = data;
        }

        private TreeNode CreateSystemReport()
        {
            return CreateChildNodes(true);

        }

        private TreeNode CreateCustomReport()
        {
            return CreateChildNodes(false);
        }


        /// <summary>
        /// Builds one root node, which carries null Data, and adds every cached report whose parsed
        /// IsSystemic flag equals isSystemic. With no consumer or no reports the root is returned
        /// empty.
        /// </summary>
        private TreeNode CreateChildNodes(bool isSystemic)
        {
            TreeNode parentNode = new TreeNode();
            parentNode.IsExpanded = true;
            parentNode.Text = isSystemic ? "系统报表" : "自定义报表";
            parentNode.Data = null;
            if (consumer == null || consumer.CustomReports == null)
                return parentNode;
            foreach (var key in consumer.CustomReports.Keys)
            {

                if ((isSystemic && IsSystemic(consumer.CustomReports[key].IsSystemic)) || (!isSystemic && !IsSystemic(consumer.CustomReports[key].IsSystemic)))
                {
                    TreeNode node = new TreeNode();
                    node.Text = consumer.CustomReports[key].Caption;
                    node.Data = consumer.CustomReports[key];
                    parentNode.ChildNodes.Add(node);
                }
            }
            return parentNode;
        }

        /// <summary>
        /// Treats null, empty or unparseable text as false. bool.TryParse ignores case, so "True"
        /// and "true" both count, while "1" does not.
        /// </summary>
        private bool IsSystemic(string isSystemic)
        {
            bool result = false;
            if (string.IsNullOrEmpty(isSystemic) || !bool.TryParse(isSystemic, out result))
                return false;
            return result;
        }

        private void NonEanbled()
        {
            Form.fileUpload.IsEnabled = false;
            Form.import.IsEnabled = false;
            Form.sure.IsEnabled = false;
            Form.export.IsEnabled = false;
        }

        private void ClearForm()
        {
            Form.reportName.Text = "";
            Form.file.Text = "";
            Form.configQueryGrid.DataSource = null;
            Form.configFieldGrid.DataSource = null;
        }

        private IHashObject AddControlTypeItems()
        {
            IHashObject hashObject = new HashObject();
            hashObject.Add("CheckBox", "CheckBox");
            hashObject.Add("TextEdit", "TextEdit");
            hashObject.Add("DropDownEdit", "DropDownEdit");
            hashObject.Add("CheckBoxList", "CheckBoxList");

            return hashObject;
        }

        private IHashObject AddDataTypeItems()
        {
            IHashObject hashObject = new HashObject();
            hashObject.Add("Unknown", "Unknown");
            hashObject.Add("String", "String");
            hashObject.Add("Number", "Number");
            hashObject.Add("DateTime", "DateTime");
            return hashObject;
        }

        private IHashObject AddIsVisibleItems()
        {
            IHashObject hashObject = new HashObject();
            hashObject.Add("true", "true");
            hashObject.Add("false", "false");

            return hashObject;
        }
        /// <summary>
        /// Joins the list with commas. The builder starts as "," and each item adds "item,", so
        /// ["A","B"] gives ",A,B," and trimming one character from each end leaves "A,B". A null or
        /// empty list gives "".
        /// </summary>
        private string SerializerList(IList<string> list)
        {
            if (list == null) return "";
            StringBuilder sb = new StringBuilder(",");
            foreach (var item in list)
            {
                sb.Append(string.Format("{0},",item));
            }

            string s = sb.ToString();
            if (s == ",") return "";

            return s.Substring(1, s.Length - 2);
        }
        internal void FieldGrid_RowDoubleClick(object sender, EventArgs e)
        {
            // The field dialog opens only for a report node, and it works on the configFieldGrid
            // directly.
            if (Form.trRepotList.SelectedNode.Data != null)
            {
                CustomReportFieldsConfigAction action = new CustomReportFieldsConfigAction(Form.configFieldGrid);
                action.ExecuteModal();
            }
        }

        internal void FieldGrid_RowKeyDown(object sender, DataGridRowKeyDownEventArgs e)
        {

            // No key is checked, so any key press while the selected row index equals the row
            // count appends a blank row.
            if (Form.configFieldGrid.RowCount == Form.configFieldGrid.SelectedRowIndex)
            {
                Form.configFieldGrid.AppendRowData(null);
            }
        }

        internal void SuperiorMenu_Click(object sender, EventArgs e)
        {
            MainMenuConfigAction action = new MainMenuConfigAction();

            // On Ok the picker's selected node sets both the shown text and the Tag; the Tag, a
            // menu node Name, is what Save_Click reads as SuperiorMenuName.
            action.Form.Ok += (sender1, e1) =>
                {
                    Form.superiorMenu.Text = action.Form.MenuTree.SelectedNode.Text;
                    Form.superiorMenu.Tag = ((MenuItemNode)action.Form.MenuTree.SelectedNode.Data).Name;
                };

            action.ExecuteModal();
            // For a report node, the report's own MenuName is passed as the node that cannot be
            // selected.
            if (Form.trRepotList.SelectedNode.Data != null)
            {
                action.CannotSelectedNode = (Form.trRepotList.SelectedNode.Data as CustomReportInfo).MenuName;
            }
            action.SetSelectSuperiorMenuIsVisiable(true);
        }

    }
}
