/*
 * Drives a two-pane editor for user-defined dictionaries: a list box of dictionary types (lbItem)
 * and a paged grid of records for the selected type. lbItem.Tag holds the current parent level as
 * a code, with "00000" as the top level. Every grid reload goes through RershGridPagerSource,
 * which sends the type id and this level code to the pager and then updates the re-parent button.
 * Type add, rename and delete also keep the XWSelectorManager entry keyed "__SelfDataType" plus
 * the type id in step with the list. Record add, copy, edit and class operations open a modal
 * SelfDataEditAction dialog and reload the grid from its Ok handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using Galbenia.Collections;
using Galbenia.Common;
using Galbenia.Net;
using Galbenia.Web.UI.Proxy;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Editors;
using Galbenia.Windows.Gaml;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    /// <summary>
    /// 自定义字典(页面事件处理器)。
    /// </summary>
    public class SelfDataAction : PageAction<SelfDataForm, SelfDataServiceProxy>
    {
        /// <summary>
        /// Used only in DoDelRecord: rows for which it returns true are left out of the delete, and
        /// if that leaves no rows, nothing is deleted.
        /// </summary>
        public delegate bool _IsEBUsed(IHashObject SelectedRowData);
        /// <summary>
        /// Raised in DoCopyAddRecord with the prepared copy before the edit dialog opens, so
        /// handlers can change its fields first.
        /// </summary>
        public event EventHandler<HashObjectEventArgs> CopyNew;
        public _IsEBUsed IsEBUsed { get; set; }
        public delegate void _AddedCallEB();
        /// <summary>
        /// Invoked from the Ok handlers of DoAddRecord and DoCopyAddRecord after the grid is
        /// reloaded, and only when it has been set.
        /// </summary>
        public _AddedCallEB AddedCallEB { get; set; }

        #region 访问器

        /// <summary>
        /// 当前选择的字典表数据。
        /// </summary>
        public IHashObject SelectRowData()
        {
            // Other handlers here treat a null SelectedRowData as "no row selected".
            return Form.grid.SelectedRowData;
        }

        #endregion

        #region UI事件处理

        /// <summary>
        /// 完成窗体初始化。
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // The type list is bound first, so lbItem has its items before the settings below
            // adjust the buttons.
            this.RefreshListBoxContronl();

            // A null setting counts as enabled: only an explicit false hides the class and
            // re-parent buttons, and only in the enabled case does a row double-click drill into a
            // child level.
            if (XWClientSettings.LayerInSelfData != null && !XWClientSettings.LayerInSelfData.Value)
            {
                Form.btnClassRecord.IsVisible = false;
                Form.btnReParent.IsVisible = false;
            }
            else
            {
                Form.grid.RowDoubleClick += new EventHandler(DoRowDbClick);


            }
            // The same setting is passed negated into SelfDataEditAction by the add and copy-add
            // handlers, so the dialog matches the hidden columns.
            if (XWClientSettings.HideCustomColumnInSelfData)
            {
                Form.grid.FindColumn("field1").IsVisible = false;
                Form.grid.FindColumn("field2").IsVisible = false;
                Form.grid.FindColumn("field3").IsVisible = false;
                Form.grid.FindColumn("field4").IsVisible = false;
            }
            Form.btnModifyRecord.IsVisible = !XWClientSettings.HideEditSelfData;
            Form.btnMidfyType.IsVisible = !XWClientSettings.HideEditSelfDataType;

            if (!string.IsNullOrEmpty(XWClientSettings.SelfDataFormTitle))
            {
                Form.Title = XWClientSettings.SelfDataFormTitle;

            }

        }

        private void RefreshListBoxContronl()
        {
            // Rebinding the list box can change the selection, so callers set SelectedIndex again
            // afterwards.
            var l = Service.GetSelfDataTypes();
            Form.lbItem.DataSource = l;
        }

        /// <summary>
        /// 双击字典类型
        /// </summary>
        internal void DoAddType(object sender, EventArgs e)
        {
            string m = "请输入新增类型名称:";
            // In the Prompt callback a null value means the user cancelled and is ignored
            // silently, while an empty string shows an error.
            MessageBox.Prompt(m, null, value =>
            {
                if (value == null) return;
                if (string.IsNullOrEmpty(value))
                {
                    MessageBox.Show("新增类型名不能为空");
                    return;
                }
                if (!Service.AddSelfDataType(value)) throw new AbortException("数据库操作失败!");
                this.RefreshListBoxContronl();
                // The new type is taken to be the last item after the reload; selecting it makes
                // lbItem.Value the new id used for the selector key below.
                Form.lbItem.SelectedIndex = Form.lbItem.ItemCount - 1;

                //刷新数据类型
                var selfdataSelector = new XWSelfDataSelector(Convert.ToInt32(Form.lbItem.Value));
                // For type id 7 the key is "__SelfDataType7", the same format DoModifyType and
                // DoDelType use to find or remove the entry.
                string _key = "__SelfDataType" + Form.lbItem.Value.ToString();
                XWSelectorManager.RegisterSelector(_key, selfdataSelector.GetType(), value, XWSelectorKind.SupportsBoth, _key);

                this.RershGridPagerSource();
            });
        }

        /// <summary>
        /// 单击字典类型
        /// </summary>
        internal void DoItemClick(object sender, System.EventArgs e)
        {
            // Picking a type always goes back to the top level before the grid reloads.
            Form.lbItem.Tag = "00000";
            RershGridPagerSource();
        }

        private void RershGridPagerSource()
        {
            XWGrid grid = Form.grid;
            // Without a pager or a data source nothing is reloaded, and the re-parent button state
            // is not updated either.
            if (grid.HasPager && grid.DataSource != null)
            {
                IHashObject prams = new HashObject();
                // _id picks the dictionary type and partypeid picks the level within it.
                prams["_id"] = Form.lbItem.Value;
                prams["partypeid"] = Form.lbItem.Tag;
                Form.grid.Pager.Refresh(prams);

                SetReParentButtonEabled();
            }
        }

        /// <summary>
        /// 删除字典类型按钮的单击处理。
        /// </summary>
        internal void DoDelType(object sender, EventArgs e)
        {
            // Index and id are captured before the asynchronous Ask, so the callback works on the
            // type that was selected when the button was clicked.
            int index = Form.lbItem.SelectedIndex;
            if (index == -1)
            {
                MessageBox.Show("未选中删除类型！");
                return;
            }
            object typeId = Form.lbItem.Value;
            string m = "确定要删除自定义类型：【" + Form.lbItem.Text + "】";
            string[] v = new string[] { " 是 ", " 否 " };
            MessageBox.Ask(m, v, flag =>
            {
                // Flag 1 is the second button, " 否 ", so the callback returns without deleting.
                if (flag == 1) return;
                if (!Service.DelSelfDataTypeNames(typeId)) throw new AbortException("删除失败");
                this.RefreshListBoxContronl();

                // If the list is now empty there is nothing to select, so the grid is reloaded
                // with the deleted id directly. Otherwise the same position is kept, or the
                // previous one at the end: deleting index 2 of 3 leaves 2 items and selects index
                // 1.
                if (index >= 0)
                {
                    if (Form.lbItem.ItemCount == 0)
                    {
                        IHashObject prams = new HashObject();
                        prams["_id"] = typeId;
                        prams["partypeid"] = Form.lbItem.Tag;
                        Form.grid.Pager.Refresh(prams);
                        SetReParentButtonEabled();
                    }
                    else
                    {
                        if (index < Form.lbItem.ItemCount)
                            Form.lbItem.SelectedIndex = index;
                        else
                            Form.lbItem.SelectedIndex = index - 1;

                        //刷新数据类型
                        XWSelectorManager.SelectorsEx.Remove("__SelfDataType" + typeId);
                        this.RershGridPagerSource();
                    }
                }

            });
        }

        /// <summary>
        /// 编辑字典类型按钮的单击处理。
        /// </summary>
        internal void DoModifyType(object sender, EventArgs e)
        {
            int index = Form.lbItem.SelectedIndex;
            if (index == -1)
            {
                MessageBox.Show("未选中编辑类型！");
                return;
            }
            object typeId = Form.lbItem.Value;
            string m = "请输入修改类型名称:";
            MessageBox.Prompt(m, Form.lbItem.Text, value =>
            {
                if (value == null) return;
                if (string.IsNullOrEmpty(value))
                {
                    MessageBox.Show("不能保存空名的数据类型！");
                    return;
                }
                // A failed rename throws before the selector entry is touched.
                if (!Service.UpdateSelfDataTypeNames(value, typeId)) throw new AbortException("修改失败");

                //刷新数据类型
                var id = string.Format("__SelfDataType{0}", typeId);
                // The existing selector entry is renamed and stored again under the same key, so
                // its other settings stay as they were.
                var savedSelector = XWSelectorManager.SelectorsEx[id];
                savedSelector.DisplayName = value;
                XWSelectorManager.SelectorsEx.Remove(id);
                XWSelectorManager.SelectorsEx.Add(id, savedSelector);

                this.RefreshListBoxContronl();
                // Restores the selection that the rebinding in RefreshListBoxContronl may have
                // changed.
                Form.lbItem.SelectedIndex = index;
            });
        }

        /// <summary>
        /// 增加记录按钮的单击处理。
        /// </summary>
        internal void DoAddRecord(object sender, EventArgs e)
        {
            if (Form.lbItem.ItemCount == 0)
            {
                MessageBox.Show("没有需要的类型！");
                return;
            }
            var p = new HashObject();
            p["datatypeid"] = Form.lbItem.Value;
            p["typename"] = Form.lbItem.Text;
            // Tag.ToString() needs Tag to have been set, for example by DoItemClick, or this line
            // throws.
            p["partypeid"] = Form.lbItem.Tag.ToString();
            SelfDataEditAction action = new SelfDataEditAction(p, SelfDataEditUIType.New, !XWClientSettings.HideCustomColumnInSelfData);
            action.ExecuteModal();


            action.Form.Ok += (sender1, e1) =>
              {
                  this.RershGridPagerSource();

                  // Cancelling the Ok keeps the dialog open for another entry: the usercode,
                  // fullname and pycode fields are cleared and usercode gets focus.
                  e1.Cancel = true;

                  action.Form.usercode.Text = "";
                  action.Form.fullname.Text = "";
                  action.Form.pycode.Text = "";
                  action.Form.usercode.Focus();

                  if (this.AddedCallEB != null)
                  {
                      AddedCallEB();
                  }
              };
        }

        /// <summary>
        /// 复制增加记录按钮的单击处理。
        /// </summary>
        internal void DoCopyAddRecord(object sender, EventArgs e)
        {
            SelfDataEditUIType formType = SelfDataEditUIType.CopyNew;
            IHashObject selectedRowData = Form.grid.SelectedRowData;
            if (selectedRowData == null)
            {
                MessageBox.Show("未选中需要复制的数据项！");
                return;
            }
            // Works on the result of Clone(true) rather than the grid row itself, unlike
            // DoModifyRecord, which writes into the selected row object.
            IHashObject p = selectedRowData.Clone(true);
            p["datatypeid"] = Form.lbItem.Value;
            p["typename"] = Form.lbItem.Text;
            p["partypeid"] = Form.lbItem.Tag.ToString();

            if (this.CopyNew != null)
            {
                this.CopyNew(this, new HashObjectEventArgs() { Value = p });
            }

            SelfDataEditAction action = new SelfDataEditAction(p, formType, !XWClientSettings.HideCustomColumnInSelfData);
            action.ExecuteModal();
            action.Form.Ok += (sender1, e1) =>
            {
                this.RershGridPagerSource();
                if (this.AddedCallEB != null)
                {
                    AddedCallEB();
                }
            };
        }

        /// <summary>
        /// 编辑记录按钮的单击处理。
        /// </summary>
        internal void DoModifyRecord(object sender, EventArgs e)
        {
            var p = Form.grid.SelectedRowData;
            if (p == null) return;
            p["datatypeid"] = Form.lbItem.Value;
            p["typename"] = Form.lbItem.Text;
            p["partypeid"] = Form.lbItem.Tag.ToString();
            // Unlike add and copy-add, this constructor call passes no custom-column flag.
            SelfDataEditAction action = new SelfDataEditAction(p, SelfDataEditUIType.Modify);
            action.ExecuteModal();
            action.Form.Ok += (sender1, e1) =>
            {
                this.RershGridPagerSource();
            };

        }

        /// <summary>
        /// 删除记录按钮的单击处理。
        /// </summary>
        internal void DoDelRecord(object sender, EventArgs e)
        {
            var sparams = Form.grid.SelectedRowData;
            var list = Form.grid.SelectedItems;
            if (list == null) list = new HashObjectList();
            IList items = list;
            // Uses the multi-selection when there is one, and otherwise the single selected row.
            if (sparams == null && items.Count == 0)
            {
                MessageBox.Show("未选中删除项!");
                return;
            }
            if (items.Count == 0)
            {
                // A lone selected row that has children (sonnum > 0) aborts the delete, while
                // parents inside a multi-selection are skipped silently below.
                if (sparams.GetValue<int>("sonnum") > 0) throw new AbortException("不允许删除父类!");
                items.Add(sparams);
            }
            IList list2 = items;
            IList list3 = new HashObjectList();
            foreach (IHashObject item in list2)
            {
                if (item.GetValue<int>("sonnum") > 0) continue;
                list3.Add(item);
            }
            if (list3.Count == 0) throw new AbortException("没有可以删除的项，请注意不要选择父类!");
            // Created only so its Service can be used for the delete and the child count.
            SelfDataEditAction action = new SelfDataEditAction();

            IList newRows = new HashObjectList();
            foreach (IHashObject item in list3)
            {
                if (IsEBUsed != null)
                {
                    if (IsEBUsed(item))
                    {
                        continue;
                    }
                }
                newRows.Add(item);
            }
            if (newRows.Count == 0)
            {
                MessageBox.Show("所选项值已在电商使用中，请勿删除！");
                return;
            }

            MessageBox.Ask("确定要删除当前记录吗?", new[] { " 是 ", " 否 "}, flag =>
            {
                if (flag == 1) return;
                if (!action.Service.DelSelfDataRecordList(newRows)) throw new AbortException("删除失败!");
                // The first deleted row's partypeid names the level that was shown. If
                // CheckParentSounum reports no records left there, ReParent moves up one level;
                // otherwise the same level is reloaded.
                sparams = newRows[0] as HashObject ?? new HashObject();
                // The cast needs lbItem.Value to hold a boxed int.
                int typeid = (int)Form.lbItem.Value;
                string typeCode = sparams.GetValue<string>("partypeid");
                int num = action.Service.CheckParentSounum(typeid, typeCode);
                if (num == 0) ReParent(); else this.RershGridPagerSource();
            });
        }

        /// <summary>
        /// 分类记录按钮单击处理
        /// </summary>
        internal void DoClassRecord(object sender, EventArgs e)
        {
            var sparams = Form.grid.SelectedRowData;
            if (sparams == null) return;
            sparams["datatypeid"] = Form.lbItem.Value;
            sparams["typename"] = Form.lbItem.Text;
            // The row's own typeid becomes the parent for the dialog, and on Ok the grid moves
            // into that row's level.
            sparams["partypeid"] = sparams["typeid"];
            SelfDataEditAction action = new SelfDataEditAction(sparams, SelfDataEditUIType.Class);
            action.ExecuteModal();

            action.Form.Ok += (sender1, e1) =>
              {
                  Form.lbItem.Tag = sparams["typeid"];
                  this.RershGridPagerSource();
              };

        }

        /// <summary>
        /// Grid行双击事件
        /// </summary>
        internal void DoRowDbClick(object sender, System.EventArgs e)
        {
            var sparams = Form.grid.SelectedRowData;
            if (sparams == null) return;
            // Moves the view into the children of the double-clicked row.
            Form.lbItem.Tag = sparams["typeid"];
            RershGridPagerSource();

        }

        internal void DoReParent(object sender, EventArgs e)
        {
              ReParent();
        }

        private void ReParent()
        {
            var sparams = Form.grid.SelectedRowData;
            if (sparams == null) return;
            // Codes grow by five characters per level: "0000100003" becomes "00001", and any code
            // of five or fewer characters goes to the top level "00000". A null partypeid would
            // throw on Length.
            string typeCode = sparams.GetValue<string>("partypeid");
            if (typeCode.Length > 5)
                Form.lbItem.Tag = typeCode.Substring(0, typeCode.Length - 5);
            else
                Form.lbItem.Tag = "00000";
            RershGridPagerSource();
        }

        private void SetReParentButtonEabled()
        {
            // The button is disabled only at the top level, where there is no parent to move up
            // to.
            Form.btnReParent.IsEnabled = !Form.lbItem.Tag.Equals("00000");
        }

        #endregion

        #region 构造器

        /// <summary>
        /// 初始化类 <see cref="SelfDataAction"/> 的新实例。
        /// </summary>
        public SelfDataAction(SelfDataForm form)
            : base(form)
        {
        }

        /// <summary>
        /// 初始化类 <see cref="SelfDataAction"/> 的新实例。
        /// </summary>
        public SelfDataAction() : base() { }

        #endregion

        /// <summary>
        /// 从GAML文件创建窗体。
        /// </summary>
        protected override SelfDataForm CreateForm()
        {
            // The form is built from the GAML layout on each call.
            return GamlReader.LoadForm<SelfDataForm>("IxveRix/UI/SelfData.gaml");
        }
    }
}
