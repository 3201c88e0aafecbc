/*
 * Renders one node of a grid filter tree as a horizontal row of editors. A group node gets a menu
 * button, a combination dropdown and a label; a leaf node gets a menu button, a field dropdown, a
 * condition dropdown and, unless the condition is a null test, a value editor chosen by the
 * field's type. Every editor writes its change into the GridFilterTreeNode and then calls
 * SaveData, which stores the node's SaveData result in its Data. Changes that alter which editors
 * are needed also call ReRender, which rebuilds the row from the node's current state. The menu
 * button adds nodes as first children through the tree view or removes them, and it prunes any
 * group left empty.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using Galbenia.Windows.Controls.Primitives;
using System.Collections.Generic;
using Galbenia.Collections;
using System.Collections;

namespace Galbenia.Windows.Controls
{
    internal class GridFilterTreeNodePanel : StackPanel
    {
        /// <summary>
        /// Key names for the value and text entries of each HashObject. Every dropdown here points
        /// DataValueField and DataTextField at these same keys.
        /// </summary>
        private const string STR_Value = "Value";
        private const string STR_Text = "Text";
        /// <summary>
        /// Built once in the static constructor and shared by all panels. The same list instance is
        /// the DataSource of every group combination dropdown.
        /// </summary>
        private static IList combinationTypeSource;
        private static IDictionary<ConditionType, string> conditionDict;

        static GridFilterTreeNodePanel()
        {
            combinationTypeSource = GetCombinationTypeSource();
            conditionDict = GetConditioinDict();
        }

        /// <summary>
        /// The fields must be assigned before Init because the editor builders read Columns and the
        /// node. SaveData runs after Init so that defaults picked during building, such as the
        /// first field of a new leaf, are stored.
        /// </summary>
        public GridFilterTreeNodePanel(GridFilterTreeView treeView, DataGridColumnCollection columns, GridFilterTreeNode treeNode)
        {
            this.treeView = treeView;
            this.columns = columns;
            this.treeNode = treeNode;
            this.Orientation = System.Windows.Controls.Orientation.Horizontal;
            this.Init(treeNode);
            this.SaveData();
        }

        private GridFilterTreeView treeView;
        public GridFilterTreeView TreeView
        {
            get { return treeView; }
        }

        private DataGridColumnCollection columns;
        public DataGridColumnCollection Columns
        {
            get { return columns; }
        }

        private GridFilterTreeNode treeNode;
        public GridFilterTreeNode TreeNode
        {
            get { return treeNode; }
        }

        private static IList CombinationTypeSource
        {
            get
            {
                return combinationTypeSource;
            }
        }

        private static IList GetCombinationTypeSource()
        {
            IList list = new HashObjectList();
            list.Add(GetCombinationObject(CombinationType.And, "与"));
            list.Add(GetCombinationObject(CombinationType.Or, "或"));
            list.Add(GetCombinationObject(CombinationType.AndNot, "与非"));
            list.Add(GetCombinationObject(CombinationType.OrNot, "或非"));

            return list;
        }

        private static IHashObject GetCombinationObject(CombinationType combinationType, string combinationName)
        {
            IHashObject ho = new HashObject();
            ho[STR_Value] = combinationType;
            ho[STR_Text] = combinationName;

            return ho;
        }

        private static IDictionary<ConditionType, string> GetConditioinDict()
        {
            IDictionary<ConditionType, string> dict = new Dictionary<ConditionType, string>();
            dict.Add(ConditionType.Equal, "等于");
            dict.Add(ConditionType.NotEqual, "不等于");
            dict.Add(ConditionType.Less, "小于");
            dict.Add(ConditionType.LessEqual, "小于等于");
            dict.Add(ConditionType.Greater, "大于");
            dict.Add(ConditionType.GreaterEqual, "大于等于");
            dict.Add(ConditionType.Like, "相似");
            dict.Add(ConditionType.NotLike, "不相似");
            dict.Add(ConditionType.IsNull, "为空");
            dict.Add(ConditionType.IsNotNull, "不为空");

            return dict;
        }

        private void Init(GridFilterTreeNode treeNode)
        {
            if (treeNode.IsGroupNode)
            {
                this.InitGroupNodePanel(treeNode);
            }
            else this.InitNodePanel(treeNode);
        }

        /// <summary>
        /// Children are cleared first; otherwise the rebuilt editors would be appended after the
        /// old ones. The new editors reflect the node's current field, condition and text.
        /// </summary>
        private void ReRender(GridFilterTreeNode treeNode)
        {
            // Render from 0...
            this.Children.Clear();
            this.Init(treeNode);
        }

        private void SaveData()
        {
            this.treeNode.Data = this.treeNode.SaveData();
        }

        /// <summary>
        /// IsNull and IsNotNull need no operand, so no value editor is added for them. Otherwise
        /// the editor follows FieldType, and both TextField and Other fall through to the text
        /// editor.
        /// </summary>
        private void InitNodePanel(GridFilterTreeNode treeNode)
        {

            this.Children.Add(this.GetTreeNodeButton(treeNode));

            this.Children.Add(this.GetFieldsEdit(treeNode));
            this.Children.Add(this.GetConditionEdit(treeNode));
            if (treeNode.ConditionType == ConditionType.IsNull || treeNode.ConditionType == ConditionType.IsNotNull)
            {
            }
            else if (treeNode.FieldType == FieldType.NumberField)
                this.Children.Add(this.GetNumberEdit(treeNode));
            else if (treeNode.FieldType == FieldType.DateField)
                this.Children.Add(this.GetDateEdit(treeNode));
            else if (treeNode.FieldType == FieldType.DropDownField)
                this.Children.Add(this.GetDropDownEdit(treeNode));
            else this.Children.Add(this.GetTextEdit(treeNode));
        }

        /// <summary>
        /// A node without a field gets the first listed field, and that field is written back
        /// together with its derived IsNumberField and FieldType. This happens before
        /// GetConditionEdit is built, so the condition list is already filtered for that type.
        /// </summary>
        private DropDownEdit GetFieldsEdit(GridFilterTreeNode treeNode)
        {
            DropDownEdit dde = new DropDownEdit
            {
                DropDownStyle = Galbenia.Windows.Controls.DropDownStyle.List,
                DataTextField = STR_Text,
                DataValueField = STR_Value,
                Width = 72,
                TextColor = "Green",
                DataSource = GetFieldsEditDataSource(treeNode)
            };
            dde.Change += new EventHandler(this.FieldsEdit_Change);
            if (String.IsNullOrEmpty(treeNode.FilterField))
            {
                dde.SelectedIndex = 0;
                treeNode.FilterField = dde.Value as string;
                treeNode.IsNumberField = this.CheckIsNumberField(treeNode.FilterField);
                treeNode.FieldType = GetFieldType(treeNode.FilterField);
            }
            else
            {
                dde.Value = treeNode.FilterField;
            }

            return dde;
        }

        /// <summary>
        /// A missing column throws InvalidProgramException here, whereas GetFieldType(string)
        /// returns Other for the same case.
        /// </summary>
        private bool CheckIsNumberField(string field)
        {
            Column column = this.Columns[field];
            if (column == null)
            {
                throw new InvalidProgramException("Need Code.");
            }

            if (column is NumberColumn)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// An empty selection or a value that matches no column is ignored and leaves the node
        /// unchanged. ReRender then swaps in the condition list and value editor that fit the new
        /// column type.
        /// </summary>
        private void FieldsEdit_Change(object sender, EventArgs e)
        {
            DropDownEdit dde = sender as DropDownEdit;
            string value = dde.Value as string;
            if (String.IsNullOrEmpty(value))
            {
                return;
            }
            Column column = this.Columns[value];
            if (column == null)
            {
                return;
            }
            
            treeNode.FilterField = value;
            treeNode.IsNumberField = column is NumberColumn;
            treeNode.FieldType = GetFieldType(column);
            // Resetting to IsNull clears any value typed for the old field, since that value may
            // not suit the new column's editor; this runs before SaveData, so the reset is stored
            // with the new field.
            RefreshToCommon(treeNode);
            this.SaveData();
            this.ReRender(treeNode);
        }

        private void RefreshToCommon(GridFilterTreeNode treeNode)
        {
            treeNode.ConditionType = ConditionType.IsNull;
            treeNode.FilterText = "";
        }

        /// <summary>
        /// The checks run in order and the first match wins. A column of none of the four kinds
        /// gives Other, and GetFieldsEditDataSource leaves such columns out.
        /// </summary>
        private FieldType GetFieldType(Column column)
        {
            if (column is NumberColumn)
                return FieldType.NumberField;
            else if (column is DateColumn)
                return FieldType.DateField;
            else if (column is DropDownColumn)
                return FieldType.DropDownField;
            else if (column is TextColumn)
                return FieldType.TextField;
            else
                return FieldType.Other;
        }


        private FieldType GetFieldType(string field)
        {
            Column column = this.Columns[field];
            if (column == null)
                return FieldType.Other;
            else return GetFieldType(column);
        }


        /// <summary>
        /// Hidden columns, columns that disallow filtering and columns of type Other are skipped.
        /// The stored value is DataField and the shown text is Caption, so FilterField holds a
        /// DataField and Columns is indexed by that.
        /// </summary>
        private IHashObjectList GetFieldsEditDataSource(GridFilterTreeNode treeNode)
        {
            IHashObjectList list = new HashObjectList();
            foreach (Column column in this.Columns)
            {
                if (!column.IsVisible || !column.AllowFilter)
                {
                    continue;
                }
                FieldType ft = this.GetFieldType(column);
                if (ft == FieldType.Other)
                {
                    continue;
                }
                IHashObject ho = new HashObject();
                ho[STR_Value] = column.DataField;
                ho[STR_Text] = column.Caption;
                list.Add(ho);
            }

            return list;
        }

        /// <summary>
        /// Required is set, and the initial value is the node's current ConditionType.
        /// </summary>
        private DropDownEdit GetConditionEdit(GridFilterTreeNode treeNode)
        {
            DropDownEdit dde = new DropDownEdit
            {
                Required = true,
                DropDownStyle = Galbenia.Windows.Controls.DropDownStyle.List,
                DataTextField = STR_Text,
                DataValueField = STR_Value,
                Width = 100,
                TextColor = "#800000",
                DataSource = GetConditionEditDataSource(treeNode),
                Value = treeNode.ConditionType
            };
            // Values that are not a ConditionType are ignored. SaveData runs both before and after
            // ReRender because the rebuild can change the node; for example, GetDropDownEdit fills
            // an empty FilterText with the first item, and the second save stores that value.
            dde.Change += (senden, e) =>
            {
                var tempValue = dde.Value;
                if (!(tempValue is ConditionType))
                {
                    return;
                }
                treeNode.ConditionType = (ConditionType)tempValue;
                this.SaveData();
                this.ReRender(treeNode);
                this.SaveData();
            };
            return dde;
        }

        /// <summary>
        /// Of the ten conditions, number and date fields drop Like and NotLike, leaving 8. Dropdown
        /// fields keep only Equal, IsNull and IsNotNull, leaving 3. Text fields drop the four
        /// ordering comparisons, leaving 6, and Other keeps all 10.
        /// </summary>
        private IList GetConditionEditDataSource(GridFilterTreeNode treeNode)
        {
            IList list = new HashObjectList();
            foreach (var item in conditionDict)
            {
                if ((treeNode.IsNumberField || treeNode.FieldType == FieldType.DateField)
                    && (item.Key == ConditionType.Like || item.Key == ConditionType.NotLike))
                {
                    continue;
                }
                if (treeNode.FieldType == FieldType.DropDownField
                    && (item.Key == ConditionType.Like
                    || item.Key == ConditionType.NotLike
                    || item.Key == ConditionType.Less
                    || item.Key == ConditionType.LessEqual
                    || item.Key == ConditionType.Greater
                    || item.Key == ConditionType.GreaterEqual
                    || item.Key == ConditionType.NotEqual))
                {
                    continue;
                }

                if (treeNode.FieldType == FieldType.TextField
                    && (item.Key == ConditionType.Greater
                    || item.Key == ConditionType.GreaterEqual
                    || item.Key == ConditionType.Less
                    || item.Key == ConditionType.LessEqual))
                {
                    continue;
                }

                IHashObject ho = new HashObject();
                ho[STR_Text] = item.Value;
                ho[STR_Value] = item.Key;
                list.Add(ho);
            }
            return list;
        }

        private TextEdit GetTextEdit(GridFilterTreeNode treeNode)
        {
            TextEdit te = new TextEdit
            {
                Text = treeNode.FilterText,
                Padding = new Thickness(0),
                Width = 100
            };
            te.Change += new EventHandler(this.TextEdit_TextChanged);
            return te;
        }

        /// <summary>
        /// Each edit is stored and saved at once without a rebuild, since the set of editors does
        /// not change.
        /// </summary>
        private void TextEdit_TextChanged(object sender, EventArgs e)
        {
            this.treeNode.FilterText = (sender as TextEdit).Text;
            this.SaveData();
        }

        private Galbenia.Windows.Controls.NumberEdit GetNumberEdit(GridFilterTreeNode treeNode)
        {
            NumberEdit ne = new NumberEdit
            {
                Text = treeNode.FilterText,
                Padding = new Thickness(0),
                Width = 100
            };
            ne.TextChanged += new EventHandler(this.numberEdit_TextChanged);
            return ne;
        }


        private void numberEdit_TextChanged(object sender, EventArgs e)
        {
            this.treeNode.FilterText = (sender as NumberEdit).Text;
            this.SaveData();
        }

        private DateEdit GetDateEdit(GridFilterTreeNode treeNode)
        {
            DateEdit de = new DateEdit
            {
                Text = treeNode.FilterText,
                Padding = new Thickness(0),
                Width = 100
            };
            de.TextChanged += new EventHandler(this.dateEdit_TextChanged);
            return de;
        }

        private void dateEdit_TextChanged(object sender, EventArgs e)
        {
            this.treeNode.FilterText = (sender as DateEdit).Text;
            this.SaveData();
        }

        /// <summary>
        /// With no stored text, the first item is selected and its value is stored in string form.
        /// Both this path and the change handler use ToString, so FilterText always holds the
        /// value's string form.
        /// </summary>
        private DropDownEdit GetDropDownEdit(GridFilterTreeNode treeNode)
        {
            DropDownEdit dde = new DropDownEdit
            {
                DropDownStyle = Galbenia.Windows.Controls.DropDownStyle.List,
                DataTextField = STR_Text,
                DataValueField = STR_Value,
                Width = 100,
                TextColor = "#800000",
                DataSource = this.GetDropDownFieldDataSource(treeNode.FilterField)
            };
            if (String.IsNullOrEmpty(treeNode.FilterText))
            {
                dde.SelectedIndex = 0;
                treeNode.FilterText = dde.Value.ToString();
            }
            else dde.Value = treeNode.FilterText;
            dde.Change += new EventHandler(this.dropDownEdit_Change);
            return dde;
        }

        private void dropDownEdit_Change(object sender, EventArgs e)
        {
            this.treeNode.FilterText = (sender as DropDownEdit).Value.ToString();
            this.SaveData();
        }

        /// <summary>
        /// Returns null for a missing column or one that is not a DropDownColumn. Otherwise the
        /// column's own DataSource takes precedence, and its Items are converted only when that
        /// DataSource is null.
        /// </summary>
        private object GetDropDownFieldDataSource(string field)
        {
            Column column = this.Columns[field];
            if (column == null)
                return null;
            if (!(column is DropDownColumn))
                return null;
            DropDownColumn ddc = (DropDownColumn)column;
            object dataSource = ddc.DataSource == null ? this.GetDropDownFieldDataSource(ddc.Items) : ddc.DataSource;
            return dataSource;
        }

        /// <summary>
        /// Copies each ListItem into a HashObject under the shared value and text keys, so the
        /// dropdown can bind to it like the other lists.
        /// </summary>
        private IList GetDropDownFieldDataSource(IList<ListItem> items)
        {
            IList list = new HashObjectList();
            IHashObject ho = null;
            foreach (ListItem item in items)
            {
                ho = new HashObject();
                ho[STR_Value] = item.Value;
                ho[STR_Text] = item.Text;
                list.Add(ho);
            }
            return list;
        }

        private void InitGroupNodePanel(GridFilterTreeNode treeNode)
        {

            this.Children.Add(this.GetTreeNodeButton(treeNode));
            this.Children.Add(this.GetGroupCombinationEdit(treeNode));
            this.Children.Add(new Label { Text = " <应用下列条件> " });
        }

        private DropDownEdit GetGroupCombinationEdit(GridFilterTreeNode treeNode)
        {
            DropDownEdit dde = new DropDownEdit
            {
                Required = true,
                DataTextField = STR_Text,
                DataValueField = STR_Value,
                Width = 72,
                DropDownStyle = Galbenia.Windows.Controls.DropDownStyle.List,
                DataSource = CombinationTypeSource,
                Value = treeNode.CombinationType,
                TextColor = "Red"
            };
            dde.Change += new EventHandler(this.CombinationEdit_Change);
            return dde;
        }

        /// <summary>
        /// The selected Value is cast straight to CombinationType; the dropdown is marked Required
        /// and is bound to CombinationTypeSource, whose values are all CombinationType.
        /// </summary>
        private void CombinationEdit_Change(object sender, EventArgs e)
        {
            this.treeNode.CombinationType = (CombinationType)(sender as DropDownEdit).Value;
            this.SaveData();
            this.ReRender(treeNode);
        }

        /// <summary>
        /// The root node's button shows its own caption instead of the default "...".
        /// </summary>
        private Button GetTreeNodeButton(GridFilterTreeNode treeNode)
        {
            Button btn = new Button
            {
                Text = "..."
            };
            if (treeNode.IsRootNode)
            {
                btn.Text = "过滤条件";
            }
            btn.Click += new EventHandler(this.TreeNodeButton_Click);
            return btn;
        }

        /// <summary>
        /// Adding a condition is offered only on root or group nodes, and adding a group is offered
        /// on every node. The root offers deleting all of its children, while other nodes offer
        /// deleting themselves. The menu opens at the clicked button's position.
        /// </summary>
        private void TreeNodeButton_Click(object sender, EventArgs e)
        {
            PopupMenu pm = this.TreeView.Form.CreateControl<PopupMenu>();
            if (treeNode.IsRootNode || treeNode.IsGroupNode)
            {
                MenuItem addItem = new MenuItem { Text = "添加条件" };
                addItem.Click += new EventHandler(this.Add_Click);
                pm.Items.Add(addItem);
            }
            MenuItem addGroupItem = new MenuItem { Text = "添加组" };
            addGroupItem.Click += new EventHandler(this.AddGroup_Click);
            pm.Items.Add(addGroupItem);

            if (treeNode.IsRootNode)
            {
                MenuItem deleteAllItem = new MenuItem { Text = "删除所有" };
                deleteAllItem.Click += new EventHandler(this.DeleteAll_Click);
                pm.Items.Add(deleteAllItem);
            }
            else
            {
                MenuItem deleteItem = new MenuItem { Text = "删除行" };
                deleteItem.Click += new EventHandler(this.Delete_Click);
                pm.Items.Add(deleteItem);
            }
            pm.PopupAt((sender as Button).Position);
        }

        /// <summary>
        /// When clicked on a leaf, the new group goes under the leaf's parent, becoming the leaf's
        /// sibling. The group is attached before its single empty leaf child is attached to it, and
        /// each goes in as the first child.
        /// </summary>
        private void AddGroup_Click(object sender, EventArgs e)
        {
            GridFilterTreeNode parent = treeNode;
            if (!parent.IsGroupNode)
            {
                parent = parent.ParentNode as GridFilterTreeNode;
            }

            GridFilterTreeNode newNode = new GridFilterTreeNode
            {
                IsGroupNode = true,
            };
            GridFilterTreeNode childNode = new GridFilterTreeNode();
            this.AppendChildInFirstIndex(newNode, parent);
            this.AppendChildInFirstIndex(childNode, newNode);

            newNode.SaveData();
            childNode.SaveData();

        }

        private void Add_Click(object sender, EventArgs e)
        {
            GridFilterTreeNode newNode = new GridFilterTreeNode();
            this.AppendChildInFirstIndex(newNode, treeNode);
            newNode.SaveData();
        }

        private void Delete_Click(object sender, EventArgs e)
        {
            this.RemoveChild(this.treeNode);
        }

        private void DeleteAll_Click(object sender, EventArgs e)
        {
            // The loop runs backwards because each removal shrinks ChildNodes. Pruning in
            // RemoveChild stops at the root, so the root itself stays.
            for (int i = treeNode.ChildNodes.Count - 1; i >= 0; i--)
            {
                GridFilterTreeNode childNode = treeNode.ChildNodes[i] as GridFilterTreeNode;
                RemoveChild(childNode);
            }
        }

        /// <summary>
        /// Inserting before the current first child puts the newest node at the top. AppendChild is
        /// used only when the parent has no children yet.
        /// </summary>
        private void AppendChildInFirstIndex(GridFilterTreeNode newNode, GridFilterTreeNode node)
        {
            if (node.ChildNodes.Count >= 1)
            {
                this.treeView.InsertBefore(newNode, node.ChildNodes[0]);
            }
            else this.treeView.AppendChild(newNode, node);
        }

        private void RemoveChild(GridFilterTreeNode node)
        {
            // The parent is read before the removal. If a non-root group is left with no children
            // it is removed too, and this repeats upward; for example, deleting the only leaf L in
            // root > G > L also removes G, but never the root.
            GridFilterTreeNode parent = node.ParentNode as GridFilterTreeNode;
            this.treeView.RemoveChild(node);
            if (parent == null || parent.IsRootNode)
            {
                return;
            }
            if (parent.ChildNodes.Count == 0)
            {
                this.RemoveChild(parent);
            }
        }
    }
}
