/*
 * Lets a user lay out the entry form of one data type as trees of ControlNodes and sends that
 * layout to the service. Initialize loads the type's fields into fieldInfos and fills the
 * drop-downs, then starts from an empty design. The list of unused fields is worked out again from
 * both trees after each add or remove. The static area is edited directly in treeStaticArea, but
 * treeDynamicArea shows one dynamic area at a time. SaveDynamicArea must copy that tree back into
 * its node before another area is shown, names are collected or the design is saved. Clicking a
 * node makes it currentNode, and the settings handlers write straight into its Properties, which
 * are saved as they stand.
 */
using System;
using System.Collections.Generic;
using Galbenia.Collections;
using Galbenia.Web.UI.Proxy;
using Galbenia.Windows.Common;
using Galbenia.Windows.Gaml;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    /// <summary>
    /// 表单设计(页面事件处理器)。Lays out the entry form of the self-defined data type named by the
    /// page parameter "typeName": a static area holding fields and panels, and dynamic areas (tabs)
    /// holding fields. Each tree node carries a ControlNode in the shape SelfDataEdit writes (Name,
    /// Label, IsVisible, ControlKind, ControlType; for custom fields EditKind, TypeName,
    /// BaseInfoTypeName, MaxByteLength, DecimalScale and Required in Properties), and the design is
    /// saved as the node lists Form.ApplyConfig and ExpandablePageControl.ApplyDynamicAreaTree apply.
    /// </summary>
    public class FormDesignAction : PageAction<FormDesignForm, FormDesignServiceProxy>
    {
        /// <summary>
        /// The designed type's fields from GetBaseInfoConfig, by DataField: Caption, and
        /// IsCustomField for the fields whose type can be set (the others are system fields).
        /// </summary>
        private IHashObject fieldInfos = new HashObject();
        /// <summary>
        /// Read once in Initialize and passed to GetBaseInfoConfig and SaveConfig.
        /// </summary>
        private string typeName;
        /// <summary>
        /// Each dynamic area is a Container node of ControlType VPanel whose ChildNodes are its
        /// fields. The entry for the area being shown can be out of date until SaveDynamicArea
        /// runs.
        /// </summary>
        private ControlNodeCollection dynamicAreas = new ControlNodeCollection();
        /// <summary>
        /// The dynamic area whose fields treeDynamicArea shows; they are written back to its
        /// ChildNodes before another area is shown or the design is saved.
        /// </summary>
        private ControlNode dynamicArea;
        /// <summary>
        /// The field the settings below the trees show and change.
        /// </summary>
        private ControlNode currentNode;
        /// <summary>
        /// Counter behind generated names; it is pre-incremented, shared by all node kinds and not
        /// reset by ResetDesign. For example, adding a horizontal panel and then a dynamic area
        /// gives HPanel1 and DynamicArea2.
        /// </summary>
        private int newNodeIndex;

        public override void Initialize()
        {
            base.Initialize();
            typeName = PageParams.GetValue<string>("typeName");
            // Keyed by DataField, so a later field with the same DataField replaces an earlier
            // one.
            foreach (IHashObject field in Service.GetBaseInfoConfig(typeName))
            {
                fieldInfos[field.GetValue<string>("DataField")] = field;
            }
            Form.drpDataTypes.DataSource = CreateDataTypesSource();
            Form.drpDisplayContents.DataSource = CreateDisplayContentsSource();
            Form.drpBaseInfoTypes.DataSource = CreateBaseInfoTypesSource();
            Form.drpBusinessType.DataSource = Service.GetBusinessDataNames();
            // Runs last because listing the unused fields needs fieldInfos; the design always
            // starts out empty here.
            ResetDesign();
        }

        #region 数据源

        /// <summary>
        /// As SelfDataLayout's types: text, number, date, then one entry per selector, here
        /// valued by the selector's key.
        /// </summary>
        private IHashObjectList CreateDataTypesSource()
        {
            IHashObjectList typeItems = new HashObjectList();
            typeItems.Add(GetItem("文本", "text"));
            typeItems.Add(GetItem("数值", "number"));
            typeItems.Add(GetItem("日期", "date"));
            foreach (var type in XWSelectorManager.SelectorsEx)
            {
                // The selector key is the value, so GetEditKind reads any drop-down value other
                // than text, number or date as a selector.
                typeItems.Add(GetItem(type.Value.DisplayName, type.Key));
            }
            return typeItems;
        }

        /// <summary>
        /// A display field shows either a field of a base information or a business data.
        /// </summary>
        private IHashObjectList CreateDisplayContentsSource()
        {
            IHashObjectList items = new HashObjectList();
            items.Add(GetItem("基本信息", "BaseInfo"));
            items.Add(GetItem("业务数据", "BusinessData"));
            return items;
        }

        private IHashObjectList CreateBaseInfoTypesSource()
        {
            IHashObjectList items = new HashObjectList();
            foreach (var type in XWSelectorManager.SelectorsEx)
            {
                // Selectors without a base information type are left out, since a display field
                // needs that type to list its fields.
                if (string.IsNullOrEmpty(type.Value.BaseInfoTypeName)) continue;
                items.Add(GetItem(type.Value.DisplayName, type.Value.BaseInfoTypeName));
            }
            return items;
        }

        private void BaseInfoFieldsDataBind(string baseInfoTypeName)
        {
            IHashObjectList items = new HashObjectList();
            // A null or empty type name binds an empty list, which clears the field drop-down.
            if (!string.IsNullOrEmpty(baseInfoTypeName))
            {
                foreach (IHashObject field in Service.GetBaseInfoConfig(baseInfoTypeName))
                {
                    items.Add(GetItem(field.GetValue<string>("Caption"), field.GetValue<string>("DataField")));
                }
            }
            Form.drpBaseInfoFields.DataSource = items;
        }

        /// <summary>
        /// The list holds the fields that no area holds yet.
        /// </summary>
        private void SelfFieldsDataBind()
        {
            // The shown dynamic area is written back first; otherwise fields added to or removed
            // from its tree since it was shown would be counted wrongly.
            SaveDynamicArea();
            IList<string> usedNames = new List<string>();
            // This also rewrites the static nodes' ChildNodes from the tree. Panel and area names
            // are collected as well, which matters only if one equals a field's DataField.
            GetNodeNames(GetControlNodes(Form.treeStaticArea.ChildNodes), usedNames);
            GetNodeNames(dynamicAreas, usedNames);
            IHashObjectList items = new HashObjectList();
            foreach (KeyValuePair<string, object> field in fieldInfos)
            {
                // For example, a field already placed in any area, even inside a panel, is left
                // out of the list.
                if (usedNames.Contains(field.Key)) continue;
                items.Add(GetItem(((IHashObject)field.Value).GetValue<string>("Caption"), field.Key));
            }
            Form.lstSelfFieldList.DataSource = items;
        }

        private static void GetNodeNames(IList<ControlNode> nodes, IList<string> names)
        {
            // Depth first, so names inside panels at any depth are included.
            foreach (ControlNode node in nodes)
            {
                names.Add(node.Name);
                GetNodeNames(node.ChildNodes, names);
            }
        }

        private IHashObject GetItem(Object text, Object value)
        {
            IHashObject item = new HashObject();
            item["Text"] = text;
            item["Value"] = value;
            return item;
        }

        #endregion

        #region 设计节点

        private ControlNode CreateFieldNode(string name)
        {
            IHashObject field = fieldInfos.GetValue<IHashObject>(name);
            // Every field starts as a TextEdit captioned with its Caption.
            ControlNode node = CreateNode(name, field.GetValue<string>("Caption"), ControlKind.Control, "TextEdit");
            if (field.GetValue<bool>("IsCustomField"))
            {
                // Custom fields start as text of 100 bytes with no decimals and not required, the
                // same length DoDataTypesChange gives text.
                node.ControlType = "XWDynamicEdit";
                node.Properties["EditKind"] = XWEditKind.Text;
                node.Properties["TypeName"] = null;
                node.Properties["BaseInfoTypeName"] = null;
                node.Properties["MaxByteLength"] = 100;
                node.Properties["DecimalScale"] = 0;
                node.Properties["Required"] = false;
            }
            return node;
        }

        /// <summary>
        /// A display field shows, by DisplayContent, the DisplayField of the base information
        /// BaseInfoTypeName, or the business data BusinessDataName with BusinessDataParams.
        /// </summary>
        private ControlNode CreateDisplayFieldNode()
        {
            ControlNode node = CreateNode("DisplayField" + (++newNodeIndex), "显示字段", ControlKind.Control, "Label");
            // IsDisplayField tests only that this key is present, so the key is set even though
            // its value starts as null.
            node.Properties["DisplayContent"] = null;
            return node;
        }

        private ControlNode CreateNode(string name, string label, ControlKind controlKind, string controlType)
        {
            ControlNode node = new ControlNode();
            node.Name = name;
            node.Label = label;
            node.IsVisible = true;
            node.ControlKind = controlKind;
            node.ControlType = controlType;
            return node;
        }

        private bool IsDisplayField(ControlNode node)
        {
            // Keyed on presence, not value, so a display field whose content is not chosen yet
            // still counts.
            return node.Properties.ContainsKey("DisplayContent");
        }

        private TreeNode CreateTreeNode(ControlNode node)
        {
            // Data holds the same ControlNode object, so a change made through a tree node changes
            // the design node. Children are built recursively.
            TreeNode treeNode = new TreeNode() { Data = node, Text = node.Label };
            foreach (ControlNode childNode in node.ChildNodes)
            {
                treeNode.ChildNodes.Add(CreateTreeNode(childNode));
            }
            return treeNode;
        }

        private TreeNodeCollection GetTreeNodes(ControlNodeCollection nodes)
        {
            TreeNodeCollection treeNodes = new TreeNodeCollection();
            foreach (ControlNode node in nodes)
            {
                treeNodes.Add(CreateTreeNode(node));
            }
            return treeNodes;
        }

        /// <summary>
        /// The nodes in the order and nesting the tree shows, dragged or not.
        /// </summary>
        private ControlNodeCollection GetControlNodes(TreeNodeCollection treeNodes)
        {
            ControlNodeCollection nodes = new ControlNodeCollection();
            foreach (TreeNode treeNode in treeNodes)
            {
                ControlNode node = (ControlNode)treeNode.Data;
                // Each node's ChildNodes is replaced with the tree's current children, which
                // brings the ControlNodes themselves in line with drags and removals.
                node.ChildNodes = GetControlNodes(treeNode.ChildNodes);
                nodes.Add(node);
            }
            return nodes;
        }

        /// <summary>
        /// Into the selected panel, else beside the selected node, else at the top.
        /// </summary>
        private void AddStaticAreaNode(ControlNode node)
        {
            TreeNode parentNode = Form.treeStaticArea.SelectedNode;
            // A field or display field cannot hold children, so when one is selected the new node
            // goes to the same parent as that node.
            if (null != parentNode && ((ControlNode)parentNode.Data).ControlKind != ControlKind.Container)
            {
                parentNode = parentNode.ParentNode;
            }
            // A null parent appends the node at the top level.
            Form.treeStaticArea.AppendChild(CreateTreeNode(node), parentNode);
        }

        private void RemoveTreeNode(TreeView tree)
        {
            TreeNode treeNode = tree.SelectedNode;
            if (null == treeNode) return;
            // Removing a panel removes its whole subtree.
            treeNode.Remove();
            // currentNode may be the removed node or lie inside it, so the settings are cleared.
            ShowFieldConfig(null);
            // The fields of a removed panel go back to the list with it.
            SelfFieldsDataBind();
        }

        private void ModifyTreeNodeName(TreeView tree)
        {
            TreeNode treeNode = tree.SelectedNode;
            if (null == treeNode) return;
            MessageBox.Prompt("请输入修改后的名称", treeNode.Text, delegate(string text)
            {
                // A null text means the prompt was cancelled. Both the tree text and the node's
                // Label change, so the saved Label matches what is shown.
                if (text != null)
                {
                    treeNode.Text = text;
                    ((ControlNode)treeNode.Data).Label = text;
                }
            });
        }

        private void ResetDesign()
        {
            Form.treeStaticArea.DataSource = new TreeNodeCollection();
            dynamicAreas.Clear();
            // Set to null before rebinding so SaveDynamicArea does not write the old tree into a
            // discarded area.
            dynamicArea = null;
            // With the list just cleared, no area is shown and the dynamic tree becomes empty.
            DynamicAreasDataBind(-1);
            SelfFieldsDataBind();
        }

        private void SaveDesignConfig(Galbenia.Net.WebServiceSucceedEventHandler onSaved)
        {
            // The shown dynamic area is written back first, or its latest edits would be left out
            // of the saved design.
            SaveDynamicArea();
            IHashObject data = new HashObject();
            // The static area is read from its tree, while the dynamic areas come from
            // dynamicAreas, which is now up to date.
            data["StaticArea"] = GetControlNodes(Form.treeStaticArea.ChildNodes);
            data["DynamicAreas"] = dynamicAreas;
            // onSaved is passed on to SaveConfig; it is null for a plain save.
            Service.SaveConfig(typeName, data, onSaved);
        }

        #endregion

        #region 动态区

        private void DynamicAreasDataBind(int index)
        {
            // Rebinding changes the selected tab, so the shown tree is saved while dynamicArea
            // still names its area.
            SaveDynamicArea();
            IHashObjectList items = new HashObjectList();
            foreach (ControlNode area in dynamicAreas)
            {
                // Each tab item's Value is the area node itself, which ShowDynamicArea reads back
                // through tlDynamicArea.Value.
                items.Add(GetItem(area.Label, area));
            }
            Form.tlDynamicArea.DataSource = items;
            Form.tlDynamicArea.SelectedIndex = index;
            ShowDynamicArea();
        }

        private void ShowDynamicArea()
        {
            // dynamicArea is about to be replaced, so the old area's tree is saved first.
            SaveDynamicArea();
            dynamicArea = Form.tlDynamicArea.Value as ControlNode;
            Form.treeDynamicArea.DataSource = null == dynamicArea ? new TreeNodeCollection() : GetTreeNodes(dynamicArea.ChildNodes);
            // currentNode may belong to the area that was shown before, so the settings are
            // cleared.
            ShowFieldConfig(null);
        }

        private void SaveDynamicArea()
        {
            if (null != dynamicArea)
            {
                // Replaces the area's field list with the tree as it stands, including drags and
                // removals.
                dynamicArea.ChildNodes = GetControlNodes(Form.treeDynamicArea.ChildNodes);
            }
        }

        internal void DoAddDynamicArea(Object sender, EventArgs e)
        {
            MessageBox.Prompt("请输入动态区名称", null, true, delegate(string text)
            {
                if (text == null) return;
                // The entered text becomes the area's Label, and its Name is generated.
                dynamicAreas.Add(CreateNode("DynamicArea" + (++newNodeIndex), text, ControlKind.Container, "VPanel"));
                // The new area is last in the list, so this selects and shows it.
                DynamicAreasDataBind(dynamicAreas.Count - 1);
            });
        }

        internal void DoDelDynamicArea(Object sender, EventArgs e)
        {
            if (null == dynamicArea) return;
            // Removed by reference, so its nodes are dropped from the design.
            dynamicAreas.Remove(dynamicArea);
            // Not written back: its fields go back to the list.
            dynamicArea = null;
            // Shows the first remaining area, or an empty tree if none is left.
            DynamicAreasDataBind(0);
            SelfFieldsDataBind();
        }

        internal void DoModifyDynamicArea(Object sender, EventArgs e)
        {
            // Captured because the prompt answers in a callback, and by then dynamicArea may name
            // another area.
            ControlNode area = dynamicArea;
            if (null == area) return;
            MessageBox.Prompt("请输入修改后的名称", area.Label, true, delegate(string text)
            {
                if (text == null) return;
                area.Label = text;
                // Rebinding shows the new label in the tabs and keeps this area selected.
                DynamicAreasDataBind(dynamicAreas.IndexOf(area));
            });
        }

        internal void DoTabListChange(Object sender, EventArgs e)
        {
            ShowDynamicArea();
        }

        #endregion

        #region 字段

        internal void DoAddDisplayField(Object sender, EventArgs e)
        {
            AddStaticAreaNode(CreateDisplayFieldNode());
        }

        internal void DoAddHPanel(Object sender, EventArgs e)
        {
            AddStaticAreaNode(CreateNode("HPanel" + (++newNodeIndex), "横向面板", ControlKind.Container, "HPanel"));
        }

        internal void DoAddVPanel(Object sender, EventArgs e)
        {
            AddStaticAreaNode(CreateNode("VPanel" + (++newNodeIndex), "纵向面板", ControlKind.Container, "VPanel"));
        }

        /// <summary>
        /// Asks for the area (the static one, or a dynamic one) and adds the field there.
        /// </summary>
        internal void DoAddSelfField(Object sender, EventArgs e)
        {
            // The list's value is the field's DataField, as SelfFieldsDataBind binds it.
            Object name = Form.lstSelfFieldList.Value;
            if (null == name) return;
            // Written back so the area dialog works with the current area contents.
            SaveDynamicArea();
            SelectDesignAreaAction action = new SelectDesignAreaAction(dynamicAreas);
            action.Form.Ok += delegate(object sender1, System.ComponentModel.CancelEventArgs e1)
            {
                // A null value means the static area.
                ControlNode area = action.Form.rbtAreas.Value as ControlNode;
                ControlNode node = CreateFieldNode(name.ToString());
                if (null == area)
                {
                    AddStaticAreaNode(node);
                }
                else if (area == dynamicArea)
                {
                    // The shown area is edited through its tree, because adding to its ChildNodes
                    // would be overwritten by the next SaveDynamicArea.
                    Form.treeDynamicArea.AppendChild(CreateTreeNode(node), null);
                }
                else
                {
                    // An area that is not shown has no tree, so its node list is changed directly;
                    // the field appears when that area is shown.
                    area.ChildNodes.Add(node);
                }
                SelfFieldsDataBind();
            };
            action.ExecuteModal();
        }

        internal void DoAddStaticAreaField(Object sender, EventArgs e)
        {
            SaveDynamicArea();
            // The dialog is given the current list of unused fields.
            AddStaticAreaFieldAction action = new AddStaticAreaFieldAction(Form.lstSelfFieldList.DataSource as IHashObjectList, dynamicAreas);
            action.Form.Ok += delegate(object sender1, System.ComponentModel.CancelEventArgs e1)
            {
                if (action.Form.radShowField.IsChecked)
                {
                    // A display field uses none of the type's fields, so the list of unused fields
                    // is left as it is.
                    AddStaticAreaNode(CreateDisplayFieldNode());
                    return;
                }
                Object name = action.Form.lstSelfDefField.Value;
                // If no field was picked, nothing is added.
                if (null == name) return;
                AddStaticAreaNode(CreateFieldNode(name.ToString()));
                SelfFieldsDataBind();
            };
            action.ExecuteModal();
        }

        /// <summary>
        /// Dynamic areas hold fields only, so no display field is offered.
        /// </summary>
        internal void DoAddDynamicAreaField(Object sender, EventArgs e)
        {
            // Needs an area to be shown, because the field goes into the shown tree.
            if (null == dynamicArea) return;
            SaveDynamicArea();
            AddStaticAreaFieldAction action = new AddStaticAreaFieldAction(Form.lstSelfFieldList.DataSource as IHashObjectList, dynamicAreas, false);
            action.Form.Ok += delegate(object sender1, System.ComponentModel.CancelEventArgs e1)
            {
                Object name = action.Form.lstSelfDefField.Value;
                if (null == name) return;
                // Appended at the top level of the shown area's tree.
                Form.treeDynamicArea.AppendChild(CreateTreeNode(CreateFieldNode(name.ToString())), null);
                SelfFieldsDataBind();
            };
            action.ExecuteModal();
        }

        internal void DoRemoveStaticAreaField(Object sender, EventArgs e)
        {
            RemoveTreeNode(Form.treeStaticArea);
        }

        internal void DoRemoveDynamicAreaField(Object sender, EventArgs e)
        {
            RemoveTreeNode(Form.treeDynamicArea);
        }

        internal void DoModifyStaticAreaFieldName(Object sender, EventArgs e)
        {
            ModifyTreeNodeName(Form.treeStaticArea);
        }

        internal void DoModifyDynamicAreaFieldName(Object sender, EventArgs e)
        {
            ModifyTreeNodeName(Form.treeDynamicArea);
        }

        internal void DoTreeNodeBeginDrag(Object sender, TreeNodeBeginDragEventArgs e)
        {
            // Every drag is allowed to start; DoTreeNodeDrop decides where a node may land.
            e.Cancel = false;
        }

        /// <summary>
        /// A node dropped on a panel goes into it, on another node before that node; never into
        /// its own subtree.
        /// </summary>
        internal void DoTreeNodeDrop(Object sender, TreeNodeDropEventArgs e)
        {
            if (null == e.TargetNode || null == e.Node) return;
            // Walks up from the target. If the dragged node is one of its ancestors, the method
            // returns before Cancel is set to false, so a panel cannot be dropped into its own
            // child.
            for (TreeNode parentNode = e.TargetNode.ParentNode; parentNode != null; parentNode = parentNode.ParentNode)
            {
                if (parentNode == e.Node) return;
            }
            if (((ControlNode)e.TargetNode.Data).ControlKind == ControlKind.Container)
            {
                // On a panel, the dropped node becomes its child. Any other target keeps the drop
                // action the event came with.
                e.Action = TreeNodeDropAction.AppendChild;
            }
            e.Cancel = false;
        }

        #endregion

        #region 字段设置

        /// <summary>
        /// Serves both trees: the sender is the tree clicked.
        /// </summary>
        internal void DoTreeNodeClick(Object sender, EventArgs e)
        {
            TreeNode treeNode = ((TreeView)sender).SelectedNode;
            // With nothing selected, the settings are cleared.
            ShowFieldConfig(null == treeNode ? null : (ControlNode)treeNode.Data);
        }

        /// <summary>
        /// Panels have no settings; system fields show only lblSystem; display fields their
        /// content; custom fields their type, length, digits and required flag.
        /// </summary>
        private void ShowFieldConfig(ControlNode node)
        {
            // Set first so the change handlers write into this node.
            currentNode = node;
            Form.lblSystem.IsVisible = false;
            Form.pnlSelfConfig.IsVisible = false;
            // When nothing is selected or a panel is selected, both the system label and the
            // settings panel stay hidden.
            if (null == node || node.ControlKind == ControlKind.Container) return;
            IHashObject properties = node.Properties;
            // Tested before fieldInfos is consulted, because a display field's generated name is
            // not a key there.
            if (IsDisplayField(node))
            {
                SetEditKindVisible(false, false, false);
                Form.pnlDisplayConfig.IsVisible = true;
                Form.drpDisplayContents.Value = properties.GetValue<string>("DisplayContent");
                Form.drpBaseInfoTypes.Value = properties.GetValue<string>("BaseInfoTypeName");
                // The field list is bound before its value is set, so the stored DisplayField can
                // be found in it.
                BaseInfoFieldsDataBind(properties.GetValue<string>("BaseInfoTypeName"));
                Form.drpBaseInfoFields.Value = properties.GetValue<string>("DisplayField");
                Form.drpBusinessType.Value = properties.GetValue<string>("BusinessDataName");
                RefreshDisplayContentUI(properties.GetValue<string>("DisplayContent"));
                Form.pnlSelfConfig.IsVisible = true;
                return;
            }
            // Any other node is a field, looked up by its Name, which is its DataField.
            if (!fieldInfos.GetValue<IHashObject>(node.Name).GetValue<bool>("IsCustomField"))
            {
                Form.lblSystem.IsVisible = true;
                return;
            }
            Form.pnlDisplayConfig.IsVisible = false;
            Form.pnlBaseInfoConfig.IsVisible = false;
            Form.pnlBusinessConfig.IsVisible = false;
            XWEditKind editKind = properties.GetValue<XWEditKind>("EditKind");
            Form.chkMust.IsChecked = properties.GetValue<bool>("Required");
            Form.edtNumLength.Value = properties.GetValue<int>("MaxByteLength");
            Form.edtNumDigit.Value = properties.GetValue<int>("DecimalScale");
            switch (editKind)
            {
                case XWEditKind.Text:
                    Form.drpDataTypes.Value = "text";
                    break;
                case XWEditKind.Number:
                    Form.drpDataTypes.Value = "number";
                    // Selects the number type row whose key equals the stored TypeName.
                    SelectNumberType(properties.GetValue<string>("TypeName"));
                    break;
                case XWEditKind.Date:
                    Form.drpDataTypes.Value = "date";
                    break;
                case XWEditKind.Selector:
                    // For a selector, the drop-down value is the selector key kept in TypeName,
                    // which matches CreateDataTypesSource.
                    Form.drpDataTypes.Value = properties.GetValue<string>("TypeName");
                    break;
            }
            RefreshEditKindUI(editKind);
            Form.pnlSelfConfig.IsVisible = true;
        }

        private void SetEditKindVisible(bool isVisible, bool showLength, bool showNumber)
        {
            // isVisible shows the type and required controls; the other two flags show the length
            // editor and the number type and digit controls.
            Form.drpDataTypes.IsVisible = isVisible;
            Form.chkMust.IsVisible = isVisible;
            Form.edtNumLength.IsVisible = showLength;
            Form.numberTypes.IsVisible = showNumber;
            Form.drpNumberTypes.IsVisible = showNumber;
            Form.numDigit.IsVisible = showNumber;
            Form.edtNumDigit.IsVisible = showNumber;
        }

        /// <summary>
        /// As SelfDataLayout: text shows the length, number the number type and digits.
        /// </summary>
        private void RefreshEditKindUI(XWEditKind editKind)
        {
            // For example, Number hides the length and shows the number type and digits, while
            // Date shows neither.
            SetEditKindVisible(true, editKind == XWEditKind.Text, editKind == XWEditKind.Number);
        }

        private void RefreshDisplayContentUI(string displayContent)
        {
            // A null or any other content hides both panels.
            Form.pnlBaseInfoConfig.IsVisible = displayContent == "BaseInfo";
            Form.pnlBusinessConfig.IsVisible = displayContent == "BusinessData";
        }

        /// <summary>
        /// The number types are rows of "key" and "digits", as in SelfDataLayout.
        /// </summary>
        private void SelectNumberType(string numberTypeName)
        {
            // Starts with nothing selected, so a TypeName that matches no row's key leaves nothing
            // selected.
            Form.drpNumberTypes.SelectedIndex = -1;
            for (int i = 0; i < Form.drpNumberTypes.ItemCount; i++)
            {
                // Rows whose Value is not an IHashObject are skipped.
                IHashObject infos = Form.drpNumberTypes.Items[i].Value as IHashObject;
                if (null != infos && infos.GetValue<string>("key") == numberTypeName)
                {
                    Form.drpNumberTypes.SelectedIndex = i;
                    break;
                }
            }
        }

        private XWEditKind GetEditKind()
        {
            // For example, "date" gives Date; any other value, such as a selector key, gives
            // Selector.
            Object drpValue = Form.drpDataTypes.Value;
            if ("text".Equals(drpValue))
            {
                return XWEditKind.Text;
            }
            else if ("date".Equals(drpValue))
            {
                return XWEditKind.Date;
            }
            else if ("number".Equals(drpValue))
            {
                return XWEditKind.Number;
            }
            else
            {
                return XWEditKind.Selector;
            }
        }

        /// <summary>
        /// Sets the kind and the control SelfDataEdit gives it: NumberEdit for numbers,
        /// XWSelectorEdit for selectors with the selector's base information type. Text gets a
        /// length of 100, numbers 18, as in SelfDataLayout.
        /// </summary>
        internal void DoDataTypesChange(Object sender, EventArgs e)
        {
            // Drop-down changes made with no field shown, or with no value, touch no node.
            if (null == currentNode || null == Form.drpDataTypes.Value) return;
            XWEditKind editKind = GetEditKind();
            IHashObject properties = currentNode.Properties;
            properties["EditKind"] = editKind;
            // Cleared for every kind, so switching from a selector or a number type leaves no old
            // type behind.
            properties["TypeName"] = null;
            properties["BaseInfoTypeName"] = null;
            currentNode.ControlType = "XWDynamicEdit";
            switch (editKind)
            {
                case XWEditKind.Text:
                    properties["MaxByteLength"] = 100;
                    break;
                case XWEditKind.Number:
                    properties["MaxByteLength"] = 18;
                    currentNode.ControlType = "NumberEdit";
                    // TypeName was just cleared, so the number type drop-down is cleared to match.
                    SelectNumberType(null);
                    break;
                case XWEditKind.Selector:
                    string key = Form.drpDataTypes.Value.ToString();
                    properties["TypeName"] = key;
                    // The chosen key becomes TypeName, and the selector's base information type is
                    // copied from SelectorsEx.
                    properties["BaseInfoTypeName"] = XWSelectorManager.SelectorsEx[key].BaseInfoTypeName;
                    currentNode.ControlType = "XWSelectorEdit";
                    break;
            }
            // Date sets no length, so the field's earlier length is shown again.
            Form.edtNumLength.Value = properties.GetValue<int>("MaxByteLength");
            RefreshEditKindUI(editKind);
        }

        /// <summary>
        /// The number type's key is the field's TypeName, its digits the DecimalScale.
        /// </summary>
        internal void DoNumberTypsChange(Object sender, EventArgs e)
        {
            IHashObject infos = Form.drpNumberTypes.Value as IHashObject;
            if (null == currentNode || null == infos) return;
            // For example, a row with digits 2 sets both the digits editor and DecimalScale to 2.
            int digits = infos.GetValue<int>("digits");
            Form.edtNumDigit.Value = digits;
            currentNode.Properties["TypeName"] = infos.GetValue<string>("key");
            currentNode.Properties["DecimalScale"] = digits;
        }

        internal void NumberEditLostFocus(Object sender, EventArgs e)
        {
            if (null == currentNode) return;
            // Convert.ToInt32 turns a null value into 0.
            currentNode.Properties["MaxByteLength"] = Convert.ToInt32(Form.edtNumLength.Value);
        }

        internal void NumberDigitLostFocus(Object sender, EventArgs e)
        {
            if (null == currentNode) return;
            currentNode.Properties["DecimalScale"] = Convert.ToInt32(Form.edtNumDigit.Value);
        }

        internal void IsRequreChanged(Object sender, EventArgs e)
        {
            if (null == currentNode) return;
            currentNode.Properties["Required"] = Form.chkMust.IsChecked;
        }

        internal void DoChangeDisplayContent(Object sender, EventArgs e)
        {
            if (null == currentNode) return;
            // A value that is not a string is stored as null, which hides both content panels.
            string displayContent = Form.drpDisplayContents.Value as string;
            currentNode.Properties["DisplayContent"] = displayContent;
            RefreshDisplayContentUI(displayContent);
        }

        /// <summary>
        /// Another base information offers its own fields, so the chosen field is cleared.
        /// </summary>
        internal void DoChangeBaseInfoType(Object sender, EventArgs e)
        {
            if (null == currentNode) return;
            string baseInfoTypeName = Form.drpBaseInfoTypes.Value as string;
            currentNode.Properties["BaseInfoTypeName"] = baseInfoTypeName;
            // The field chosen before belongs to the old base information, so it is cleared.
            currentNode.Properties["DisplayField"] = null;
            BaseInfoFieldsDataBind(baseInfoTypeName);
        }

        internal void DoChangeBaseInfoField(Object sender, EventArgs e)
        {
            if (null == currentNode) return;
            currentNode.Properties["DisplayField"] = Form.drpBaseInfoFields.Value;
        }

        /// <summary>
        /// BusinessParamsConfig fills the field's parameter table in place; another business data
        /// starts an empty one.
        /// </summary>
        internal void DoParamsConfig(Object sender, EventArgs e)
        {
            string businessDataName = Form.drpBusinessType.Value as string;
            // Returns when no field is shown, or when CheckAlert returns true for an empty
            // business data name.
            if (null == currentNode || UIUtils.CheckAlert(string.IsNullOrEmpty(businessDataName), "请选择业务数据")) return;
            IHashObject properties = currentNode.Properties;
            // For example, switching from one business data to another starts an empty table,
            // while the same name with an existing table keeps it for editing.
            if (businessDataName != properties.GetValue<string>("BusinessDataName") || null == properties.GetValue<IHashObject>("BusinessDataParams"))
            {
                properties["BusinessDataParams"] = new HashObject();
            }
            properties["BusinessDataName"] = businessDataName;
            // The dialog gets the field's own table, so its edits land in Properties without being
            // copied back.
            BusinessParamsConfigAction action = new BusinessParamsConfigAction(Form, businessDataName, properties.GetValue<IHashObject>("BusinessDataParams"));
            action.Form.Closing += delegate(object sender1, System.ComponentModel.CancelEventArgs e1)
            {
                // Only a non-null BindParamName is stored, so closing the dialog without one keeps
                // the earlier value.
                if (action.BindParamName != null)
                    properties["BindParamName"] = action.BindParamName;
            };
            action.ExecuteModal();
        }

        #endregion

        #region 保存

        internal void DoSaveDesignConfig(Object sender, EventArgs e)
        {
            SaveDesignConfig(null);
        }

        internal void DoSaveExit(Object sender, EventArgs e)
        {
            // The form closes only in the success callback, so a failed save leaves it open.
            SaveDesignConfig(delegate { Form.Close(); });
        }

        internal void DoResetDesign(Object sender, EventArgs e)
        {
            MessageBox.Confirm("确定要恢复原始设置吗？", delegate(bool result)
            {
                // Only on confirmation, and it resets to an empty design, not to one saved
                // earlier.
                if (result) ResetDesign();
            });
        }

        #endregion

        #region Constructors

        public FormDesignAction() : base() { }
        public FormDesignAction(FormDesignForm form) : base(form) { }

        #endregion

        #region Methods

        protected override FormDesignForm CreateForm()
        {
            return GamlReader.LoadForm<FormDesignForm>("IxveRix/UI/FormDesign.gaml");
        }

        #endregion
    }
}
