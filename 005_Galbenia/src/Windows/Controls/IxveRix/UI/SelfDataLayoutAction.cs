/*
 * Drives a form for arranging and configuring profile fields held in a hash of per-field entries,
 * each with Name, Label, IsVisible, TabIndex, EditKind and, once saved, type and size settings.
 * DataBind splits the entries into a tree of shown fields and a list of hidden ones. The add,
 * remove, reset and drag handlers change selfDataItems and then rebind. Clicking a tree node loads
 * that entry into the editor controls, and saving writes the controls back into the same entry.
 * The fields fullname, usercode and pycode are handled as system fields that the remove and save
 * paths refuse to touch.
 */
using System;
using System.Collections.Generic;

using Galbenia.Collections;
using Galbenia.Windows.Controls.IxveRix;
using Galbenia.Web.UI;
using Galbenia.IxveRix.UI.Proxy;
using Galbenia.Windows.Controls;
using Galbenia.Net;
using Galbenia.Windows.Gaml;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Common;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class SelfDataLayoutAction : PageAction<SelfDataLayoutForm, Galbenia.Web.UI.Proxy.SelfDataLayoutServiceProxy>
    {
        /// <summary>
        /// Seven default field keys; ResetSelfDataConfig pairs each by position with a label from
        /// its own array and gives it TabIndex position plus one, so fullname gets 1 and field4
        /// gets 7.
        /// </summary>
        String[] fields = new String[] { "fullname", "usercode", "pycode", "field1", "field2", "field3", "field4" };
        /// <summary>
        /// Current field entries keyed by field name; replaced by a new object on a drag reorder,
        /// cleared in place on reset.
        /// </summary>
        IHashObject selfDataItems = new HashObject();

        internal IHashObject SelfDataItems { get { return selfDataItems; } }

        /// <summary>
        /// Keeps the caller's hash by reference, so edits show in the caller's object until a drag
        /// reorder replaces selfDataItems with a new one.
        /// </summary>
        internal SelfDataLayoutAction(IHashObject items)
        {
            this.selfDataItems = items;
            DataBind(items);
        }

        public override void Initialize()
        {
            // Fills the data-type drop-down after base initialization; GetEditKind and
            // ConfigFieldProperty depend on its values.
            base.Initialize();
            ((SelfDataLayoutForm)Form).drpDataTypes.DataSource = CreateDataTypesSource();
        }

        /// <summary>
        /// Builds the data-type choices as Text/Value items: three fixed entries whose values are
        /// the strings text, number and date, then one per registered selector whose value is a
        /// hash of its TypeName key and BaseInfoTypeName. GetEditKind turns any value other than
        /// the three strings into Selector, and SaveSelfDataConfig stores that hash as TypeName.
        /// </summary>
        internal IHashObjectList CreateDataTypesSource()
        {
            IHashObjectList typeItems = new HashObjectList();
            typeItems.Add(GetItem("文本", "text"));
            typeItems.Add(GetItem("数值", "number"));
            typeItems.Add(GetItem("日期", "date"));
            foreach (var type in XWSelectorManager.SelectorsEx)
            {
                String[] keys = new String[] { "TypeName", "BaseInfoTypeName" };
                IHashObject typeInfo = new HashObject(keys, new Object[] { type.Key, type.Value.BaseInfoTypeName });
                typeItems.Add(GetItem(type.Value.DisplayName, typeInfo));
            }
            return typeItems;
        }

        private IHashObject GetItem(Object text, Object value)
        {
            IHashObject item = new HashObject();
            item["Text"] = text;
            item["Value"] = value;
            return item;
        }

        private void DataBind(IHashObject items)
        {
            TreeNodeCollection treeNodes = new TreeNodeCollection();
            IHashObjectList visibleItems = new HashObjectList();
            // Entries with IsVisible true become tree nodes carrying the entry as Data; the rest
            // go to the list, valued by their key so AddSelfDataConfig can look them up again.
            // Node order follows the enumeration order of items, not TabIndex.
            foreach (KeyValuePair<String, Object> item in items)
            {
                IHashObject info = item.Value as HashObject;
                String text = info.GetValue<String>("Label");
                if (info.GetValue<Boolean>("IsVisible"))
                {
                    int idx = info.GetValue<int>("TabIndex");
                    treeNodes.Add(GetTreeNode(info, text, idx));
                }
                else
                {
                    IHashObject visibleItem = new HashObject();
                    visibleItem["Text"] = text;
                    visibleItem["Value"] = item.Key;
                    visibleItems.Add(visibleItem);
                }
            }
            ((SelfDataLayoutForm)Form).selfDataTree.DataSource = treeNodes;
            ((SelfDataLayoutForm)Form).selfDataList.DataSource = visibleItems;
        }

        /// <summary>
        /// Rebuilds selfDataItems so the dragged entry sits directly before the target: the dragged
        /// key is skipped where it first occurs and written again just ahead of the target key.
        /// Example: keys a, b, c, d with d dropped on b are inserted as a, d, b, c.
        /// </summary>
        private void SortTreeItem(String targetNodeField, String dragNodeField)
        {
            IHashObject items = new HashObject();
            foreach (KeyValuePair<String, Object> item in selfDataItems)
            {
                if (item.Key.Equals(dragNodeField)) continue;
                IHashObject info = item.Value as HashObject;
                if (item.Key.Equals(targetNodeField))
                {
                    IHashObject draggedInfo = selfDataItems.GetValue<IHashObject>(dragNodeField);
                    items[dragNodeField] = draggedInfo;
                    items[targetNodeField] = info;
                    continue;
                }
                items[item.Key] = info;
            }
            selfDataItems = items;
        }

        private TreeNode GetTreeNode(IHashObject Info, String text, int tabIndex)
        {
            TreeNode treeNode = new TreeNode() { Data = Info, Text = text };
            return treeNode;
        }

        private String GetItemText(String key, IHashObject items)
        {
            return items.GetValue<String>(key);
        }

        /// <summary>
        /// Hides rather than deletes: the entry stays in selfDataItems with IsVisible false, so the
        /// rebind moves it from the tree to the list, where AddSelfDataConfig can restore it.
        /// </summary>
        private void RemoveSelfDataConfig()
        {
            TreeNode selectedNode = ((SelfDataLayoutForm)Form).selfDataTree.SelectedNode;
            if (null != selectedNode && null != selectedNode.Data)
            {
                String name = (selectedNode.Data as HashObject).GetValue<String>("Name");
                if (name.Equals("fullname") || name.Equals("usercode") || name.Equals("pycode"))
                {
                    throw new AbortException("系统字段不能删除!");
                }
                IHashObject info = selfDataItems.GetValue<IHashObject>(name);
                info["IsVisible"] = false;
                DataBind(selfDataItems);
            }
        }

        private void AddSelfDataConfig()
        {
            // The list value is the entry key set by DataBind.
            Object selectedItem = ((SelfDataLayoutForm)Form).selfDataList.Value;
            if (null == selectedItem) return;
            String key = selectedItem.ToString();
            IHashObject info = selfDataItems.GetValue<IHashObject>(key);
            info["IsVisible"] = true;
            DataBind(selfDataItems);
        }

        private void ResetSelfDataConfig()
        {
            // Clears the current object in place, then refills all seven defaults as visible text
            // fields, discarding any saved types, sizes and required flags.
            selfDataItems.Clear();
            String[] descs = new String[] { "全名", "编号", "拼音码", "自定义一", "自定义二", "自定义三", "自定义四" };
            int index = 0;
            foreach (String field in fields)
            {
                IHashObject info = new HashObject();
                info["Name"] = field;
                info["Label"] = descs[index];
                info["IsVisible"] = true;
                info["TabIndex"] = index + 1;
                info["EditKind"] = XWEditKind.Text;
                selfDataItems[field] = info;
                index++;
            }
            DataBind(selfDataItems);
        }

        /// <summary>
        /// Copies the editor controls into the selected node's entry; system fields return
        /// silently, and nothing is rebound.
        /// </summary>
        private void SaveSelfDataConfig()
        {
            TreeNode selectedNode = ((SelfDataLayoutForm)Form).selfDataTree.SelectedNode;
            if (null != selectedNode && null != selectedNode.Data)
            {
                String name = (selectedNode.Data as HashObject).GetValue<String>("Name");
                if (name.Equals("fullname") || name.Equals("usercode") || name.Equals("pycode")) return;
                IHashObject info = selfDataItems.GetValue<IHashObject>(name);
                XWEditKind editKind = GetEditKind();
                Object typeName = ((SelfDataLayoutForm)Form).drpDataTypes.Value;
                if (editKind == XWEditKind.Number)
                {
                    // For numbers, the "key" of the chosen number type replaces the data-type
                    // value as TypeName. Without a chosen number type the data-type value is kept.
                    IHashObject precAndDLength = ((SelfDataLayoutForm)Form).drpNumberTypes.Value as HashObject;
                    if (null != precAndDLength) typeName = precAndDLength.GetValue<String>("key");
                }
                info["EditKind"] = editKind;
                info["TypeName"] = typeName;
                // Length, scale and the required flag are stored for every edit kind, whatever the
                // controls currently show.
                info["MaxByteLength"] = ((SelfDataLayoutForm)Form).edtNumLength.Value;
                info["DecimalScale"] = ((SelfDataLayoutForm)Form).edtNumPrec.Value;
                info["Required"] = ((SelfDataLayoutForm)Form).chkMust.IsChecked;
            }
        }

        /// <summary>
        /// Maps the data-type value to an edit kind by string comparison; selector entries carry
        /// hash values that match none of the three strings, so they fall through to Selector.
        /// </summary>
        private XWEditKind GetEditKind()
        {
            Object drpValue = ((SelfDataLayoutForm)Form).drpDataTypes.Value;
            if (drpValue.Equals("text"))
            {
                return XWEditKind.Text;
            }
            else if (drpValue.Equals("date"))
            {
                return XWEditKind.Date;
            }
            else if (drpValue.Equals("number"))
            {
                return XWEditKind.Number;
            }
            else
            {
                return XWEditKind.Selector;
            }
        }

        internal void DoSaveSelfDataConfig(Object sender, EventArgs e)
        {
            SaveSelfDataConfig();
        }

        internal void DoSaveExit(Object sender, EventArgs e)
        {
            // Saves before DoOk so the selected node's edits are in selfDataItems when the form
            // closes.
            SaveSelfDataConfig();
            ((SelfDataLayoutForm)Form).DoOk();
        }

        internal void DoRemoveSelfDataNode(Object sender, EventArgs e)
        {
            RemoveSelfDataConfig();
        }

        internal void DoAddSeldDataNode(Object sender, EventArgs e)
        {
            AddSelfDataConfig();
        }

        internal void DoResetSelfDataConfig(Object sender, EventArgs e)
        {
            ResetSelfDataConfig();
        }

        internal void DoTreeNodeBeginDrag(Object sender, TreeNodeBeginDragEventArgs e)
        {
            e.Cancel = false;
        }

        internal void DoTreeNodeDrop(Object sender, TreeNodeDropEventArgs e)
        {
            // Drops involving nodes without entry Data are ignored, so only field nodes take part
            // in reordering.
            if (null == e.TargetNode || null == e.Node) return;
            if (null == e.TargetNode.Data || null == e.Node.Data) return;
            // Moves the node under the target in the tree itself, then reorders selfDataItems by
            // field name so the entries follow the new order.
            if (null != e.Node.ParentNode)
            {
                e.Node.ParentNode.ChildNodes.Remove(e.Node);
                e.Node.ParentNode = e.TargetNode;
            }
            e.TargetNode.ChildNodes.Add(e.Node);
            e.Cancel = false;

            IHashObject targetInfo = e.TargetNode.Data as HashObject;
            IHashObject dragInfo = e.Node.Data as HashObject;
            String fromNodeName = targetInfo.GetValue<String>("Name");
            String toNodeName = dragInfo.GetValue<String>("Name");
            SortTreeItem(fromNodeName.ToString(), toNodeName);
        }

        internal void DoTreeNodeClick(Object sender, EventArgs e)
        {
            TreeNode node = ((SelfDataLayoutForm)Form).selfDataTree.SelectedNode;
            if (null == node || null == node.Data) return;
            IHashObject info = node.Data as HashObject;
            String name = info.GetValue<String>("Name");
            // Hides every editor and the system label first. System fields then show only the
            // label, field1 and field2 get editors for their edit kind, and other fields show no
            // editors, though their stored values are still loaded into the hidden controls.
            SetFieldVisible(false);
            if (name.Equals("fullname") || name.Equals("usercode") || name.Equals("pycode"))
            {
                ((SelfDataLayoutForm)Form).lblSystem.IsVisible = true;
            }
            if (name.Equals("field1") || name.Equals("field2"))
            {
                XWEditKind editKind = info.GetValue<XWEditKind>("EditKind");
                RefreshEditKindUI(editKind);
            }
            // Runs after RefreshEditKindUI so stored MaxByteLength and DecimalScale replace its
            // default lengths of 100 or 18.
            ConfigFieldProperty(info);
        }

        private void SetFieldVisible(Boolean isVisible)
        {
            ((SelfDataLayoutForm)Form).lblSystem.IsVisible = isVisible;
            ((SelfDataLayoutForm)Form).drpDataTypes.IsVisible = isVisible;
            ((SelfDataLayoutForm)Form).edtNumLength.IsVisible = isVisible;
            ((SelfDataLayoutForm)Form).drpNumberTypes.IsVisible = isVisible;
            ((SelfDataLayoutForm)Form).chkMust.IsVisible = isVisible;
            ((SelfDataLayoutForm)Form).edtNumPrec.IsVisible = isVisible;
        }

        /// <summary>
        /// Required and data type are shown for every kind. Text shows the length editor preset to
        /// 100. Number presets the length to 18 but shows the number-type and precision controls
        /// instead. Date and Selector add nothing.
        /// </summary>
        private void RefreshEditKindUI(XWEditKind editKind)
        {
            SetFieldVisible(false);
            ((SelfDataLayoutForm)Form).chkMust.IsVisible = true;
            ((SelfDataLayoutForm)Form).drpDataTypes.IsVisible = true;
            switch (editKind)
            {
                case XWEditKind.Text:
                    ((SelfDataLayoutForm)Form).edtNumLength.Text = "100";
                    ((SelfDataLayoutForm)Form).edtNumLength.IsVisible = true;
                    break;
                case XWEditKind.Number:
                    ((SelfDataLayoutForm)Form).edtNumLength.Text = "18";
                    ((SelfDataLayoutForm)Form).drpNumberTypes.IsVisible = true;
                    ((SelfDataLayoutForm)Form).edtNumPrec.IsVisible = true;
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// Copies an entry into the editors. Length and scale are written only when present, so
        /// entries never saved keep whatever the controls already held. For Selector, the stored
        /// TypeName hash, taken from the drop-down value in SaveSelfDataConfig, is set back as the
        /// drop-down value.
        /// </summary>
        private void ConfigFieldProperty(IHashObject infos)
        {
            XWEditKind editKind = infos.GetValue<XWEditKind>("EditKind");
            ((SelfDataLayoutForm)Form).chkMust.IsChecked = infos.GetValue<Boolean>("Required");
            Object maxLength = infos.GetValue<Object>("MaxByteLength");
            if (null != maxLength) ((SelfDataLayoutForm)Form).edtNumLength.Text = maxLength.ToString();
            Object scale = infos.GetValue<Object>("DecimalScale");
            if (null != scale) ((SelfDataLayoutForm)Form).edtNumPrec.Text = scale.ToString();
            switch (editKind)
            {
                case XWEditKind.Text:
                    ((SelfDataLayoutForm)Form).drpDataTypes.Value = "text";
                    break;
                case XWEditKind.Number:
                    ((SelfDataLayoutForm)Form).drpDataTypes.Value = "number";
                    break;
                case XWEditKind.Date:
                    ((SelfDataLayoutForm)Form).drpDataTypes.Value = "date";
                    break;
                case XWEditKind.Selector:
                    ((SelfDataLayoutForm)Form).drpDataTypes.Value = infos.GetValue<HashObject>("TypeName");
                    break;
            }
        }

        internal void DoTreeNodeDbClcik(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Re-lays the editors whenever the data type changes, using the same mapping as saving.
        /// </summary>
        internal void DoDataTypesChange(Object sender, EventArgs e)
        {
            XWEditKind editKind = GetEditKind();
            RefreshEditKindUI(editKind);
        }

        /// <summary>
        /// Takes the digits of the chosen number type and sets both the text and the value of the
        /// precision editor, since saving reads Value.
        /// </summary>
        internal void DoNumberTypsChange(Object sender, EventArgs e)
        {
            IHashObject infos = ((SelfDataLayoutForm)Form).drpNumberTypes.Value as HashObject;
            int digits = infos.GetValue<int>("digits");
            ((SelfDataLayoutForm)Form).edtNumPrec.Text = digits.ToString();
            ((SelfDataLayoutForm)Form).edtNumPrec.Value = digits;
        }

        public SelfDataLayoutAction(SelfDataLayoutForm form)
            : base(form)
        {
        }

        public SelfDataLayoutAction()
            : base()
        {
        }

        /// <summary>
        /// Loads the form layout from a gaml resource path.
        /// </summary>
        protected override SelfDataLayoutForm CreateForm()
        {
            return GamlReader.LoadForm<SelfDataLayoutForm>("IxveRix/UI/SelfDataLayout.gaml");
        }

    }
}
