/*
 * Builds the parameter-entry form for a custom report and, on OK, opens the report with the
 * entered values. The report info comes either from the constructor or, when absent, from the
 * client cache entry named by the procedureName page parameter during Initialize. DoInit reads a
 * layout list from ServerContext["config"]. ReBuildControls then lays out one control per
 * CustomReportParameter: in parameter order when there is no layout, or following a token list of
 * panel tags, button tags and parameter names. The configuration dialog opened by Custom_Click
 * edits that list and feeds it back through Refresh. FormOk fills in defaults for missing
 * parameters and runs CustomReportAction as an MDI page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Galbenia.Collections;
using Galbenia.Windows.Common;
using Galbenia.Windows.Common.CustomReport;
using Galbenia.Windows.Controls.IxveRix.Common;
using Galbenia.Windows.Controls.IxveRix.Common.CustomReport;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Windows.Gaml;
using Galbenia.IxveRix.UI.Proxy;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class QueryConditionAction : PageAction<QueryConditionForm, QueryConditionServiceProxy>,IActionLoading
    {
        #region 构造
        /// <summary>
        /// 调用种子类时用
        /// </summary>
        /// <param name="info">传入的info信息</param>
        public QueryConditionAction(CustomReportInfo info)
        {
            // The constructor also creates createdControls and dictionary, which ReBuildControls
            // relies on; the parameterless and form constructors leave them for Initialize.
            if (info == null)
            {
                throw new InvalidOperationException("自定义报表信息不能为null");
            }
            this.info = info;
            createdControls = new List<Control>();
            ConstructQueryCondition(info);
        }

        /// <summary>
        /// 种子类自动生成使用
        /// </summary>
        public QueryConditionAction()
            : base()
        {
        }

        public QueryConditionAction(QueryConditionForm form)
            : base(form)
        {
        }

        #endregion
        #region 页面创建
        /// <summary>
        /// 页面初始化时执行
        /// </summary>
        public override void Initialize()
        {
            // Only when no info was passed in is it loaded from the cache, keyed by this page's
            // procedureName parameter. FormOk is hooked to Ok only in this branch.
            if (info == null)
            {
                //如果是管理员配置已更改,那么安装的地方需要用配置重新赋值
                CustomReportConfigClientCacheConsumer consumer =
                    (CustomReportConfigClientCacheConsumer)ClientSettings.ClientCacheConsumers["__CustomReportConfig"];
                info = consumer.CustomReports[PageParams[STR_ProcedureName].ToString()];
                this.createdControls = new List<Control>();
                ConstructQueryCondition(info);
                Form.Ok += (sender, e) =>
                    {
                        FormOk();
                    };
            }
            base.Initialize();
            // DoInit needs both info and the Form, so it runs after info is set and after base
            // initialization.
            DoInit();
            // Assigning DataSource to itself runs its setter again after DoInit has created the
            // parameter controls.
            Form.DataSource = Form.DataSource;
        }

        public void DoActionLoading()
        {
            ExecuteKind = PageActionExecuteKind.ExecuteMDI;
        }

        /// <summary>
        /// 页面创建
        /// </summary>
        protected override QueryConditionForm CreateForm()
        {
            return GamlReader.LoadForm<QueryConditionForm>("IxveRix/UI/QueryCondition.gaml");
        }

        #endregion

        private void FormOk()
        {
            CustomReportAction customAction = new CustomReportAction(this.info.ProcedureName);
            IHashObject dataSource = Form.SaveData();

            //加入默认参数
            if (info.Parameters != null)
            {
                foreach (CustomReportParameter format in info.Parameters)
                {
                    // Form field names are parameter names with their first character removed, so
                    // "@Start" is looked up as "Start".
                    string paramName = format.ParameterName.Substring(1);
                    // Only parameters the form data has no value for get a default of 0 or "".
                    if (!dataSource.ContainsKey(paramName))
                    {
                        if (format.DataType == DataType.Number)
                        {
                            dataSource[paramName] = 0;
                        }
                        else
                        {
                            dataSource[paramName] = "";
                        }
                    }
                }
            }

            // The whole hash, including the filled-in defaults, reaches the report through its
            // "parameters" page parameter.
            customAction.PageParams["parameters"] = dataSource;

            //补上procedurename
            customAction.PageParams[STR_ProcedureName] = this.PageParams[STR_ProcedureName];
            customAction.ExecuteMDI();
        }

        #region 属性

        /// <summary>
        /// 向Form添加的参数
        /// </summary>
        /// <value></value>
        public IHashObject Params
        {
            get
            {
                // Each read builds a new hash from the form's current values.
                return Form.SaveData();
            }
            internal set
            {
                Form.DataSource = value;
            }
        }
        #endregion
        #region 事件
        internal event EventHandler SureClick;
        internal void Custom_Click(object sender, EventArgs e)
        {
            // The dialog receives the current name-to-parameter map and layout list; when it
            // confirms, its List becomes the new layout and the controls are rebuilt.
            QueryConditionConfigAction action = new QueryConditionConfigAction(info, dictionary, obj);
            action.Form.Ok += (sen, ev) =>
                            {
                                Refresh(action.List);
                            };
            action.ExecuteModal();
        }
        internal void Sure_Click(object sender, EventArgs e)
        {
            // Subscribers to SureClick run before the form's own Ok handling in DoOk.
            if (SureClick != null)
            {
                SureClick(sender, e);
            }
            Form.DoOk();
        }
        #endregion
        #region 构建控件
        #region dobefore中写的逻辑
        /// <summary>
        /// Layout token list; null or empty means parameters are shown in their declared order
        /// without panels.
        /// </summary>
        IList obj;

        private void DoInit()
        {
            obj = (IList)ServerContext["config"];
            // A report without parameters gets no controls at all.
            if (info.Parameters == null)
                return;
            ReBuildControls();
        }
        #endregion
        #region 构建panel的东西
        #region 创建HPanel
        internal const string STR_ProcedureName = "procedureName";
        private HPanel CreateHPanel(PanelBase parent)
        {
            HPanel panel = new HPanel();
            parent.Items.Add(panel);
            return panel;
        }
        #endregion
        #region 创建VPanel
        /// <summary>
        /// Layout tokens that open or close nested horizontal or vertical panels; any other entry
        /// is a button tag or a parameter name.
        /// </summary>
        public const string STR_HPanel = "<HPanel>";
        public const string STR_VPanel = "<VPanel>";
        public const string STR_EndHPanel = "</HPanel>";
        public const string STR_EndVPanel = "</VPanel>";
        private VPanel CreateVPanel(PanelBase parent)
        {
            VPanel panel = new VPanel();
            parent.Items.Add(panel);
            return panel;
        }

        #endregion

        #endregion
        #region 创建控件
        #region CreateControls
        /// <summary>
        /// Maps the parameter's ControlType to a control bound by DataField to the name without its
        /// first character, labelled with Caption. A ControlType outside the four cases leaves c
        /// null when Label is set.
        /// </summary>
        private Control CreateControl(CustomReportParameter parameter)
        {
            Control c = null;
            string paraName = parameter.ParameterName.Substring(1);
            switch (parameter.ControlType)
            {
                case ControlType.CheckBox:
                    c = new CheckBox
                    {
                        DataField = paraName,
                        IsChecked = parameter.DefalutValue == null ? false : parameter.DefalutValue.ToLower() == "true" ? true : false
                    };
                    break;
                case ControlType.CheckBoxList:
                    CheckBoxList checkBoxList = new CheckBoxList
                    {
                        DataField = paraName
                    };
                    if (parameter.Values != null && parameter.Captions != null)
                    {
                        // The default is a comma-separated list of selected values, e.g. "1,3"
                        // selects the items with values 1 and 3; a null default yields a single
                        // empty string.
                        string[] defaultValues = (parameter.DefalutValue ?? "").Split(',');
                        List<string> values = new List<string>();
                        values.AddRange(defaultValues);
                        for (int i = 0; i < parameter.Values.Count; i++)
                        {
                            // Captions are read at the same index as Values, pairing value i with
                            // caption i.
                            ListItem item = new ListItem(parameter.Values[i], parameter.Captions[i]);
                            checkBoxList.Items.Add(item);
                        }
                        checkBoxList.Value = values;
                    }
                    c = checkBoxList;
                    break;
                case ControlType.DropDownEdit:
                    DropDownEdit edit = new DropDownEdit
                    {
                        DataField = paraName
                    };
                    // Captions and Values must have equal counts; a mismatch throws, and the
                    // message points to full-width commas in the configured lists.
                    if (parameter.Captions.Count != parameter.Values.Count)
                    {
                        throw new Exception("构建控件时,值和内容不匹配,可能是使用了中文逗号,请确认。");
                    }
                    if (parameter.Values != null && parameter.Captions != null)
                    {
                        for (int i = 0; i < parameter.Values.Count; i++)
                        {
                            ListItem item = new ListItem(parameter.Values[i], parameter.Captions[i]);
                            edit.Items.Add(item);
                        }
                        // The raw default string becomes the selected value.
                        edit.Value = parameter.DefalutValue;
                    }
                    c = edit;
                    break;
                case ControlType.TextEdit:
                    TextEdit textEdit = new TextEdit
                    {
                        DataField = paraName,
                        Text = (parameter.DefalutValue == null ? "" : parameter.DefalutValue)
                    };
                    c = textEdit;
                    break;
            }
            c.Label = parameter.Caption;
            return c;
        }
        #endregion
        #endregion
        #region 右键刷新方法
        internal void Refresh(IList list)
        {
            // Replacing the layout and rebuilding at once keeps the form in step with the dialog's
            // choice.
            obj = list;
            ReBuildControls();
        }
        #endregion
        #region 重新构建界面
        private void ReBuildControls()
        {
            //清空控件
            Form.CustomerControls.Items.Clear();
            //创建控件
            if (obj == null || obj.Count == 0)
            {
                foreach (var parameter in info.Parameters)
                {
                    // Every control is registered with the form, tracked for later removal, given
                    // the form reference, and shown in the container.
                    Control c = CreateControl(parameter);
                    Form.Controls.Add(c);
                    createdControls.Add(c);
                    InjectForm(c, Form);
                    Form.CustomerControls.Items.Add(c);
                }
            }
            else
            {
                //排序
                CustomReportParameter[] ps = new CustomReportParameter[obj.Count];
                foreach (var p in info.Parameters)
                {
                    if (obj.Contains(p.ParameterName))
                    {
                        ps[obj.IndexOf(p.ParameterName)] = p;
                    }
                }
                PanelBase panel = Form.CustomerControls;
                foreach (var cr in createdControls)
                {
                    // Controls from the previous build are taken off the form before new ones are
                    // added.
                    Form.Controls.Remove(cr);
                }

                // The current values are saved here and restored at the end, so values already
                // entered survive the rebuild.
                IHashObject v = Form.SaveData(true);

                // The map is refilled below with each layout name and its parameter, in layout
                // order.
                dictionary.Clear();

                // The current panel works as a stack: an open tag nests a new panel and makes it
                // current, and either close tag returns to the parent. With
                // ["<HPanel>","@A","<VPanel>","@B","</VPanel>","</HPanel>"], A sits in the HPanel
                // and B in a VPanel inside it.
                for (int i = 0; i < obj.Count; i++)
                {
                    //创建面板
                    if (STR_HPanel.Equals(obj[i]))
                    {
                        panel = CreateHPanel(panel);
                        continue;
                    }
                    if (STR_VPanel.Equals(obj[i]))
                    {
                        panel = CreateVPanel(panel);
                        continue;
                    }
                    if (STR_EndHPanel.Equals(obj[i]) || STR_EndVPanel.Equals(obj[i]))
                    {
                        panel = (PanelBase)panel.Parent;
                        continue;
                    }

                    //创建按钮
                    if (IsButton(obj[i], panel))
                    {
                        continue;
                    }
                    // A name listed twice makes Dictionary.Add throw; a name that matches no
                    // parameter leaves ps[i] null for CreateControl.
                    dictionary.Add(obj[i].ToString(), ps[i]);

                    //创建参数
                    Control c = CreateControl(ps[i]);
                    createdControls.Add(c);
                    Form.Controls.Add(c);
                    InjectForm(c, Form);
                    panel.Items.Add(c);
                }
                // The container is rendered once, after every panel, button and control is in
                // place.
                Form.CustomerControls.Render();
                Form.DataSource = v;
            }
        }
        #endregion
        #region 依赖注入
        private static void InjectForm(IControl control, Form form)
        {
            // Only controls that implement IFormInject receive the form.
            if (control is IFormInject)
            {
                ((IFormInject)control).SetForm(form);
            }
        }

        #region 按钮点击事件
        private bool IsButton(object name, PanelBase panel)
        {
            // The three button tags are tried in order; the first match moves that button into the
            // current panel, and true makes the layout loop skip the entry.
            return ChangeButtonParent("<SelfButton>", name, Form.custom, panel)
                    || ChangeButtonParent("<SureButton>", name, Form.sure, panel)
                    || ChangeButtonParent("<CancelButton>", name, Form.cancelButton, panel);
        }
        /// <summary>
        /// When the tag matches, the button is detached from wherever it is shown and added to the
        /// target panel. The old owner's Items are cleared entirely, not only of this button.
        /// </summary>
        private bool ChangeButtonParent(string name, object tagName, Button button, PanelBase panel)
        {
            if (name.Equals(tagName))
            {
                System.Windows.Controls.Panel grid = button.Parent as System.Windows.Controls.Panel;
                if (grid != null)
                {
                    // 已排列的按钮在布局的 Grid 中，也还是原面板 Items 中的一项
                    grid.Children.Remove(button);
                    System.Windows.Controls.ItemsControl owner = Form.FindItemsOwner(button);
                    if (owner != null) owner.Items.Clear();
                }
                else if (button.Parent != null) ((PanelBase)button.Parent).Items.Clear();
                panel.Items.Add(button);
                return true;
            }
            return false;
        }
        #endregion
        #region 创建其余控件

        private void ConstructQueryCondition(CustomReportInfo info)
        {
            // The procedure name is stored as the configGuid page parameter.
            PageParams["configGuid"] = info.ProcedureName;

            dictionary = new Dictionary<string, CustomReportParameter>();
        }
        /// <summary>
        /// Maps layout names to parameters for the configuration dialog; it is refilled on each
        /// layout rebuild.
        /// </summary>
        private Dictionary<string, CustomReportParameter> dictionary;
        /// <summary>
        /// Every control added to Form.Controls by a rebuild; the layout path removes these from
        /// the form before building again.
        /// </summary>
        private List<Control> createdControls;
        #endregion
        #endregion
        #endregion
        #region Info变量




        /// <summary>
        /// Report definition whose Parameters drive the built controls and FormOk's defaults.
        /// </summary>
        CustomReportInfo info;
        #endregion
    }
}
