/*
 * Edits one record of a user-defined data type. The constructors that take sparams copy its values
 * into the form fields and hook Ok to add or update the record through the service, depending on
 * the UI type. Further constructor overloads add visibility options for the layout controls and
 * the pinyin field. Initialize captures the pnlEditList control tree and maps its edits by name.
 * DoSelfDataLayout describes each edit with GetItem and opens SelfDataLayoutAction. When that
 * dialog reports Ok or closes, SetControlNodeProperties writes the returned settings back onto the
 * tree nodes and the panel configuration is applied and saved.
 */
using System;
using System.Collections.Generic;
using Galbenia.Windows.Gaml;
using Galbenia.Collections;
using Galbenia.Windows.Common;
using Galbenia.Common;
using Galbenia.Windows.Controls;
using Galbenia.Web.UI.Proxy;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class SelfDataEditAction : PageAction<SelfDataEditForm, SelfDataEditServiceProxy>
    {
        /// <summary>
        /// Control tree of pnlEditList. Its child nodes are matched by position to the entries
        /// returned from the layout dialog.
        /// </summary>
        private ControlNode pnlNodeList;
        public SelfDataEditAction(IHashObject sparams, SelfDataEditUIType uiType, bool isShowSelfDesign, bool isShowPy)
            : this(sparams, uiType, isShowSelfDesign)
        {
            // Set after the chained constructor registers its Loaded handler, which reads
            // pycode.IsVisible only when Loaded fires.
            this.Form.pycode.IsVisible = isShowPy;
        }
        public SelfDataEditAction(IHashObject sparams, SelfDataEditUIType uiType, bool isShowSelfDesign)
            : this(sparams, uiType)
        {
            Form.Loaded += (sender, e) =>
            {
                // Applied when the form loads, after the HideCustomColumnInSelfData check in the
                // internal constructor, so isShowSelfDesign decides the final visibility of these
                // controls.
                Form.btnSelfLayout.IsVisible = isShowSelfDesign;
                Form.field1.IsVisible = isShowSelfDesign;
                Form.field2.IsVisible = isShowSelfDesign;
                Form.field3.IsVisible = isShowSelfDesign;
                Form.field4.IsVisible = isShowSelfDesign;
                if (Form.pycode.IsVisible)
                {
                    // Panel height when the pinyin field is shown.
                    this.Form.pnlEditList.Height = 75;
                }
            };
        }
        internal SelfDataEditAction(IHashObject sparams, SelfDataEditUIType uiType)
        {
            this.Form.dataTypeid.Value = sparams.GetValue<int>("datatypeid");
            this.Form.parTypeid.Value = sparams.GetValue<string>("partypeid");
            this.Form.typeid.Value = sparams.GetValue<string>("typeid");
            string typename = sparams.GetValue<string>("typename");
            this.Form.typeName.Value = typename;
            this.Form.Title = typename.ToString();
            this.Form.fullname.Text = sparams.GetValue<string>("fullname");
            this.Form.usercode.Text = sparams.GetValue<string>("usercode");
            this.Form.pycode.Text = sparams.GetValue<string>("pycode");
            this.Form.field1.Text = sparams.GetValue<string>("field1");
            this.Form.field2.Text = sparams.GetValue<string>("field2");
            this.Form.field3.Text = sparams.GetValue<string>("field3");
            this.Form.field4.Text = sparams.GetValue<string>("field4");

            // Modify updates the record; New, CopyNew and Class add one. Each branch builds its
            // data from the form when Ok fires.
            this.Form.Ok += (sender, e) =>
                {
                    if (uiType == SelfDataEditUIType.Modify)
                        this.Service.UpdateSelfDataRecord(this.GetData());
                    if (uiType == SelfDataEditUIType.New || uiType ==SelfDataEditUIType.CopyNew)
                        this.Service.AddSelfDataRecord(this.GetData());
                    if (uiType == SelfDataEditUIType.Class)
                        this.Service.AddSelfDataRecord(this.GetData());
                };
                
            // The client setting hides the four custom fields and the layout button. The overload
            // taking isShowSelfDesign resets them on Loaded.
            if (XWClientSettings.HideCustomColumnInSelfData)
            {
                this.Form.field1.IsVisible = false;
                this.Form.field2.IsVisible = false;
                this.Form.field3.IsVisible = false;
                this.Form.field4.IsVisible = false;
                this.Form.btnSelfLayout.IsVisible = false;
            }
        }
        /// <summary>
        /// Maps edit name to the original edit, filled by LoadControls and read by
        /// SetControlNodeProperties.
        /// </summary>
        private IHashObject pnlControls = new HashObject();
        private IHashObject GetData()
        {
            IHashObject data = Form.SaveData(false, true);
            // typename is dropped from the saved data sent to the service.
            data.Remove("typename");
            return data;
        }
        // When the Form instance is created.
        public SelfDataEditAction(SelfDataEditForm form)
            : base(form)
        {
            
        }

        // When the application starup, there have no any Form opened.
        // And the instance of Form should auto created by itself.
        // The default constructor should be provided in this situution.
        public SelfDataEditAction()
        {

        }

        protected override SelfDataEditForm CreateForm()
        {
            return GamlReader.LoadForm<SelfDataEditForm>("IxveRix/UI/SelfDataEdit.gaml");
        }

        public override void Initialize()
        {
            base.Initialize();
            // Must run before LoadControls and DoSelfDataLayout, which both walk this tree.
            this.pnlNodeList = Form.GetControlTree("pnlEditList");
            LoadControls();
        }

        /// <summary>
        /// Maps each edit of the panel by name, so SetControlNodeProperties can reattach the
        /// original controls once the layout dialog returns. Duplicate names keep the first
        /// control. A child without an EditBase control makes edit null, and edit.Name then
        /// throws.
        /// </summary>
        private void LoadControls()
        {
            foreach (ControlNode controlNode in pnlNodeList.ChildNodes)
            {
                EditBase edit = controlNode.Control as EditBase;
                if (!this.pnlControls.ContainsKey(edit.Name))
                    this.pnlControls.Add(edit.Name, edit);
            }
        }

        internal void DoLabelClick(object sender, EventArgs e)
        {
            string msg = "请输入修改后的名称";
            EditBase edit = sender as EditBase;
            // The prompt starts with the current label. A null answer leaves the label unchanged.
            MessageBox.Prompt(msg, edit.Label, delegate (string text)
            {

                if (text != null)
                {
                    edit.Label = text;
                }
            });
        }

        internal void DoSetPyCode(object sender, EventArgs e)
        {
            // Fills the pinyin code from the full name.
            this.Form.pycode.Text = StringUtils.GetPinyinCode(this.Form.fullname.Text);
        }

        internal void DoSelfDataLayout(object sender, EventArgs e)
        {
            IHashObject editConfigs = new HashObject();
            // Walks the direct children of pnlNodeList, as LoadControls does. Each node's Name,
            // Label and IsVisible are brought in line with its control before the item is built.
            foreach (ControlNode controlnode in pnlNodeList.ChildNodes)
            {
                EditBase edit = controlnode.Control as EditBase;
                string name = edit.Name;
                controlnode.Name = name;
                controlnode.Label = edit.Label;
                controlnode.IsVisible = edit.IsVisible;
                editConfigs[name] = GetItem(controlnode, edit);
            }
            SelfDataLayoutAction action = new SelfDataLayoutAction(editConfigs);
            action.ExecuteModal();
            // Both Ok and Closing write the returned items back and save the panel configuration.
            action.Form.Ok += delegate (object sender1, System.ComponentModel.CancelEventArgs e1)
            {
                SetControlNodeProperties(action.SelfDataItems);
                Form.ApplyThenSaveConfig("pnlEditList", pnlNodeList);
            };
            action.Form.Closing += delegate (object sender1, System.ComponentModel.CancelEventArgs e1)
            {
                SetControlNodeProperties(action.SelfDataItems);
                Form.ApplyThenSaveConfig("pnlEditList", pnlNodeList);
            };
        }

        /// <summary>
        /// Pairs the i-th entry of infos with the i-th child node, so the order of infos sets the
        /// new layout order. Each node gets its original control looked up by key in pnlControls.
        /// Properties are cleared for every node, and only field1 and field2 get typed properties
        /// back.
        /// </summary>
        private void SetControlNodeProperties(IHashObject infos)
        {
            int i = 0;
            foreach (KeyValuePair<string, object> pair in infos)
            {
                IHashObject info = infos.GetValue<IHashObject>(pair.Key);
                ControlNode cNode = pnlNodeList.ChildNodes[i];
                XWEditKind editKind = info.GetValue<XWEditKind>("EditKind");
                IHashObject properties = cNode.Properties;
                properties.Clear();
                cNode.Name = info.GetValue<string>("Name");
                cNode.Label = info.GetValue<string>("Label");
                cNode.IsVisible = info.GetValue<bool>("IsVisible");
                cNode.Control = this.pnlControls[pair.Key] as Control;
                if (pair.Key.Equals("field1") || pair.Key.Equals("field2"))
                {
                    properties["EditKind"] = editKind;
                    string typename = null;
                    if (editKind == XWEditKind.Selector)
                    {
                        // For selectors, GetItem stores TypeName as a nested object carrying both
                        // type names. A missing object leaves both null.
                        IHashObject temp = info.GetValue<IHashObject>("TypeName");
                        typename = (temp == null ? null : temp.GetValue<string>("TypeName"));
                        properties["BaseInfoTypeName"] = (temp == null ? null : temp.GetValue<string>("BaseInfoTypeName"));
                    }
                    else
                    {
                        // For other kinds TypeName is a plain string, and BaseInfoTypeName is
                        // cleared.
                        typename = info.GetValue<string>("TypeName");
                        properties["BaseInfoTypeName"] = null;
                    }
                    properties["TypeName"] = typename;
                    properties["MaxByteLength"] = info.GetValue<int>("MaxByteLength");
                    properties["DecimalScale"] = info.GetValue<int>("DecimalScale");
                    properties["Required"] = info.GetValue<int>("Required");
                }
               i++;
            }
        }

        private void SetEditConfig(EditBase edit, bool isVisible, int tabIndex)
        {
            edit.IsVisible = isVisible;
            edit.TabIndex = tabIndex;
        }

        /// <summary>
        /// Every edit gets Name, DataField, Label, IsVisible and TabIndex. XWDynamicEdit adds
        /// Required plus the fields for its kind: Text adds MaxByteLength, Number adds
        /// DecimalScale, Selector adds both type names, and Date adds only the kind. Number and
        /// Selector also change the node's ControlType.
        /// </summary>
        private IHashObject GetItem(ControlNode controlNode, EditBase edit)
        {
            IHashObject result = new HashObject();
            result["Name"] = edit.Name;
            result["DataField"] = edit.DataField;
            result["Label"] = edit.Label;
            result["IsVisible"] = edit.IsVisible;
            result["TabIndex"] = edit.TabIndex;
            if (!(edit is XWDynamicEdit))
            {
                return result;
            }
            XWDynamicEdit dEdit = edit as XWDynamicEdit;
            result["Required"] = dEdit.Required;
            if (dEdit.EditKind == XWEditKind.Text)
            {
                result["MaxByteLength"] = dEdit.MaxByteLength;
                result["EditKind"] = XWEditKind.Text;
            }
            if (dEdit.EditKind == XWEditKind.Number)
            {
                result["DecimalScale"] = dEdit.DecimalScale;
                result["EditKind"] = XWEditKind.Number;
                controlNode.ControlType = "NumberEdit";
            }
            if (dEdit.EditKind == XWEditKind.Selector)
            {
                String[] keys = { "TypeName", "BaseInfoTypeName" };
                // Built from the two keys paired with the edit's TypeName and BaseInfoTypeName,
                // the shape SetControlNodeProperties reads back.
                IHashObject value = new HashObject(keys, dEdit.TypeName, dEdit.BaseInfoTypeName);
                result["TypeName"] = value;
                result["EditKind"] = XWEditKind.Selector;
                controlNode.ControlType = "XWSelectorEdit";
            }
            if (dEdit.EditKind == XWEditKind.Date)
            {
                result["EditKind"] = XWEditKind.Date;
            }
            return result;
        }

        internal void DoTest(object sender, EventArgs e)
        {
            // Uses the fourth child node of the panel.
            ControlNode controlNode = pnlNodeList.ChildNodes[3];
            controlNode.Properties["TypeName"] = "ptype";
            controlNode.Properties["Label"] = "ptype";

            Form.ApplyThenSaveConfig("pnlEditList", pnlNodeList);
        }
    }
}
