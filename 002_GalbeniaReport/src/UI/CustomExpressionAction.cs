/*
 * Runs a dialog that edits the template's list of computed expression columns. The list box items
 * carry ExpressionField objects as their values, and DoOK is the one place that writes them back
 * to the engine template and regenerates expressions in the dataset. Add and modify share a
 * DoModify chain that validates name, table and expression, rebuilds the list box source, and
 * reselects the edited row. Deleting or renaming is refused while a page's grouping or
 * detail-order settings name the field, and GetUsedFields recomputes those settings from the
 * template on each check. Helper buttons insert operators, function names and column names into
 * the expression memo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Common;
using Galbenia.Report.Controls;
using Galbenia.Report.Common.Expression;
using Galbenia.Report.Elements;
using Galbenia.Report.Kernel;
using Galbenia.Collections;
using Galbenia.Data;

namespace Galbenia.Report.UI
{
    public class CustomExpressionAction : PageAction<CustomExpressionForm>
    {
        ExpressionFieldCollection usingFields;

        /// <summary>
        /// Controls are filled after base.Initialize. The list box starts from the template's
        /// current expression fields, and edits stay in the list box until DoOK copies them back.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            usingFields = GetUsedFields();

            SetListBoxFieldSource(Form.expressionFieldList, Engine.Instance.Template.ExpressionFields);

            this.InitializeReturnType(Form.drpFieldType);

            this.InitializeTableList(Form.ddeTable);
        }

        #region 初始化工作
        /// <summary>
        /// 初始化表达式的返回值类型
        /// </summary>
        private void InitializeReturnType(DropDownEdit dde)
        {
            // Each entry is a HashObject keyed "Text" and "Value". The drop-down shows the text
            // and yields the EReturnType enum value, which DoModify later casts back.
            IHashObjectList list = new HashObjectList();
            IHashObject newItem = new HashObject();
            newItem["Text"] = "数值数据(Double)";
            newItem["Value"] = EReturnType.Numberic;
            list.Add(newItem);

            newItem = new HashObject();
            newItem["Text"] = "字符数据(String)";
            newItem["Value"] = EReturnType.String;
            list.Add(newItem);

            dde.DataTextField = "Text";
            dde.DataValueField = "Value";
            dde.DataSource = list;
        }

        /// <summary>
        /// 初始化表名的下拉列表数据
        /// </summary>
        private void InitializeTableList(DropDownEdit dde)
        {
            IHashObjectList list = new HashObjectList();
            // One entry per dataset table in the DataSet's own order, with the table name used as
            // both text and value.
            foreach (DataTable dt in Engine.Instance.Dataset.DataSet.Tables)
            {
                IHashObject newItem = new HashObject();
                string tn = dt.TableName;
                newItem["Text"] = tn;
                newItem["Value"] = tn;
                list.Add(newItem);
            }
            dde.DataTextField = "Text";
            dde.DataValueField = "Value";
            dde.DataSource = list;
        }
        #endregion

        #region 事件响应

        /// <summary>
        /// Whatever the list box holds at this point replaces the template's expression fields
        /// wholesale, including an empty list after DelAll.
        /// </summary>
        internal void DoOK(object sender, EventArgs e)
        {
            //先保存。
            Engine.Instance.Template.ExpressionFields = this.GetFields(Form.expressionFieldList);

            Engine.Instance.Dataset.IsExpressionInitialize = false;
            Engine.Instance.Dataset.GenerateExpression();

            // HasEdited is set only if IsNeedReRender was already true on entry, as it is after
            // any add or modify in this dialog. IsNeedReRender is then left true regardless.
            if (Engine.Instance.IsNeedReRender) Engine.Instance.Template.HasEdited = true;
            Engine.Instance.IsNeedReRender = true;

            Form.Close();
        }

        internal void DoClose(object sender, EventArgs e)
        {
            Form.Close();
        }

        internal void DoClearMemo(object sender, EventArgs e)
        {
            Form.exprText.Text = "";
        }

        internal void DoAdd(object sender, EventArgs e)
        {
            // IsNeedReRender is set after the call whether or not the field passed validation.
            this.DoModify(sender, e, false);
            
            Engine.Instance.IsNeedReRender = true;
        }

        internal void DoModify(object sender, EventArgs e)
        {
            this.DoModify(sender, e, true);

            Engine.Instance.IsNeedReRender = true;
        }

        internal void DoInsertOperator(object sender, EventArgs e)
        {
            // The clicked button's caption is the text that gets appended.
            this.AppendExpressionText((sender as Button).Text);
        }

        internal void FunctionClick(object sender, EventArgs e)
        {
            ChooseFunctionAction action = new ChooseFunctionAction();

            action.ExecuteModal();

            action.Form.Ok += delegate(object senderA, CancelEventArgs eA)
            {
                // Only the function name and an opening parenthesis are added. Arguments and the
                // closing parenthesis are left for the user to type.
                this.AppendExpressionText(action.Form.tlFunctionName.Text + "(");
            };
        }

        internal void FieldClick(object sender, EventArgs e)
        {
            string tableName = (string)Form.ddeTable.Value;
            // A table is required because the column list offered below is built per table.
            if (string.IsNullOrEmpty(tableName)) 
            {
                MessageBox.Show("表名不能为空,请先选择字段所在表名.");
                return;
            }

            // The chooser lists the table's non-binary columns plus the list box's expression
            // fields for that table, all with spaces removed.
            ChooseField page = new ChooseField(this.GetAllFields(tableName));
            page.ShowCloseButton = false;
            page.ShowModal();
            
            page.Ok += delegate(object senderA, CancelEventArgs eA)
            {
                this.AppendExpressionText((string)page.FieldList.Value);
            };
        }

        internal void DoListBoxChange(object sender, EventArgs e)
        {
            ListBox lb = sender as ListBox;
            // Fires with no selection too, for example after the source is rebuilt. In that case
            // the editors are left as they are.
            if (lb == null || lb.Value == null) return;

            ExpressionField field = lb.Value as ExpressionField;
            if (field == null) return;

            // Copies the selected field into the editors so that Modify can apply changes to it.
            Form.expressionField.Text = field.FieldName;
            Form.ddeTable.Value = field.TableName;
            Form.exprText.Text = field.ExpressionText;
            Form.drpFieldType.Value = field.ReturnType;
        }

        internal void DelOne(object sender, EventArgs e)
        {
            ListBox lb = Form.expressionFieldList;
            // A negative index means no row is selected.
            if (lb.SelectedIndex < 0) return;

            ExpressionField ef = lb.Value as ExpressionField;

            if (CheckFieldUsed(ef))
            {
                MessageBox.Show("该公式字段已经在使用中，无法删除。请确认该字段是否在明细排序或者分单字段中使用。");
                return;
            }

            // After the item is removed, the source is rebuilt from the remaining items so every
            // row again has its Text and Value pair.
            lb.Items.RemoveAt(lb.SelectedIndex);

            SetListBoxFieldSource(lb, GetFields(lb));
        }

        internal void DelAll(object sender, EventArgs e)
        {
            ListBox lb = Form.expressionFieldList;
            ExpressionFieldCollection fields = GetFields(lb);

            // Every field is checked before anything is cleared, so a single field in use blocks
            // the whole clear and the list stays unchanged.
            foreach(ExpressionField ef in fields)
            {
                if (CheckFieldUsed(ef))
                {
                    MessageBox.Show(string.Format("公式字段“{0}”已经在使用中，无法执行全部删除的操作。请确认字段“{0}”是否在明细排序或者分单字段中使用。", ef.FieldName));
                    return;
                }
            }

            // Only the list box is emptied here. The template itself changes when DoOK runs.
            lb.DataSource = null;
        }
        #endregion

        #region 添加、修改公式字段
        internal void DoModify(object sender, EventArgs e, bool isModifyMode)
        {
            ListBox lb = Form.expressionFieldList;

            string fieldName = Form.expressionField.Text;
            string tableName = Form.ddeTable.Value as string;
            string expression = Form.exprText.Text;
            // Value is null if no return type has been chosen, so that case is reported first.
            object typeValue = Form.drpFieldType.Value;
            if (typeValue == null)
            {
                MessageBox.Show("返回值类型不能为空。");
                return;
            }
            // Safe to cast because the drop-down values are the EReturnType members set in
            // InitializeReturnType.
            EReturnType returnType = (EReturnType)typeValue;
            ExpressionField newValue = new ExpressionField(fieldName, tableName, expression, returnType);

            DoModify(lb, newValue, isModifyMode);
        }

        private void AppendExpressionText(string text)
        {
            AppendExpressionText(Form.exprText, text);
        }

        private void AppendExpressionText(MemoEdit edit, string text)
        {
            if (string.IsNullOrEmpty(text)) return;
            // Appending to SelectedText keeps any currently selected text and adds the new text
            // after it.
            edit.SelectedText += text;
        }

        internal void DoModify(ListBox lb, ExpressionField field, bool isModifyMode)
        {
            // CheckExpression has already shown the reason when it returns false.
            if (!CheckExpression(field)) return;

            // GetFields builds a new collection from the list box items. Until
            // SetListBoxFieldSource runs, changes to it do not touch the list box, and fields[idx]
            // matches the selected row.
            ExpressionFieldCollection fields = GetFields(lb);

            if (isModifyMode)
            {
                int idx = lb.SelectedIndex;
                // In modify mode with no row selected, nothing happens and no message is shown.
                if (idx >= 0)
                {
                    // 这里如果修改了公式字段的名字或者所属表格，先删除该公式列，再添加该对象
                    if (!fields[idx].Sames(field))
                    {
                        // The usage check applies only when Sames reports a difference between the
                        // old and new field.
                        if (CheckFieldUsed(fields[idx]))
                        {
                            //1、如果该公式字段已经在使用了，就不能替换。
                            MessageBox.Show("该公式字段已经在使用中，无法修改字段名或所属表格。请确认该字段是否在明细排序或者分单字段中使用。");
                            return;
                        }
                    }

                    //2、先移除该公式列。
                    fields.RemoveAt(idx);

                    //3、如果该公式列名字重复，不能替换。
                    if (fields.ContainsField(field))
                    {
                        // The old entry was removed before the duplicate check, so saving a field
                        // under its unchanged name passes. On this return the list box still shows
                        // the original field, because only the separate collection was altered.
                        MessageBox.Show("对应表中已经存在相同名称的公式字段，无法修改。");
                        return;
                    }

                    //4、可以替换。
                    fields.Insert(idx, field); // insert还能插入回原处。
                    SetListBoxFieldSource(lb, fields);

                    // Reselecting the row fires DoListBoxChange, which refills the editors from
                    // the stored field.
                    lb.SelectedIndex = idx;
                }
            }
            else
            {
                // In add mode a field that ContainsField already finds in the list is refused. No
                // row is removed beforehand.
                if (fields.ContainsField(field))
                {
                    MessageBox.Show("对应表中已经存在相同名称的公式字段，无法添加。");
                    return;
                }
                fields.Add(field);
                SetListBoxFieldSource(lb, fields);
                // The new field is appended at the end, so the last row is selected.
                lb.SelectedIndex = fields.Count - 1;
            }
        }

        private bool CheckFieldUsed(ExpressionField field)
        {
            // Recomputed from the template on every call, so it reflects the pages' current
            // settings.
            ExpressionFieldCollection usingFields = GetUsedFields();
            if (usingFields.ContainsField(field)) return true;
            return false;
        }

        public ExpressionFieldCollection GetUsedFields()
        {
            ExpressionFieldCollection result = new ExpressionFieldCollection();
            for (int i = 0; i < Engine.Instance.Template.Pages.Count; i++ )
            {
                Page p = Engine.Instance.Template.Pages[i];
                // Page i is paired with dataset table i + 1, so Tables[0] belongs to no page. For
                // example, pages 0 and 1 map to Tables[1] and Tables[2].
                string tableName = Engine.Instance.Dataset.DataSet.Tables[i + 1].TableName;
                // A grouping field counts as used only while grouping is allowed on the page, and
                // order fields only while detail ordering is allowed.
                if (p.GetIsAllowGrouping() && p.GroupingField != null)
                {
                    // Only the name and table are filled in. The expression text is left empty.
                    result.Add(new ExpressionField(p.GroupingField.FieldName, tableName, ""));
                }
                if (p.GetIsAllowDetailOrder() && p.OrderFields != null)
                {
                    foreach(OrderField field in p.OrderFields)
                    {
                        result.Add(new ExpressionField(field.FieldName, tableName, ""));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Finds an existing field by name and table and copies the new values into that same
        /// object. Returns false when no match exists.
        /// </summary>
        private bool ModifyFields(ExpressionFieldCollection fields, ExpressionField field)
        {
            ExpressionField target = null;
            if (fields.TryGetField(field.FieldName, field.TableName, out target))
            {
                target.CloneFrom(field);
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null list box is ignored, and a null or empty collection clears it. A field named
        /// Total on table Orders is displayed as "Total(Orders)".
        /// </summary>
        private static void SetListBoxFieldSource(ListBox lb, ExpressionFieldCollection fields)
        {
            if (lb == null) return;

            if (fields == null || fields.Count == 0)
            {
                lb.DataSource = null;
                return;
            }

            IHashObjectList list = new HashObjectList();
            foreach (ExpressionField field in fields)
            {
                IHashObject newItem = new HashObject();
                newItem["Text"] = field.FieldName + "(" + field.TableName + ")";
                newItem["Value"] = field;
                list.Add(newItem);
            }

            lb.DataTextField = "Text";
            lb.DataValueField = "Value";
            lb.DataSource = list;
        }

        private ExpressionFieldCollection GetFields(ListBox lb)
        {
            ExpressionFieldCollection fields = new ExpressionFieldCollection();

            if (lb == null) return fields;

            foreach (ListItem item in lb.Items)
            {
                fields.Add(item.Value as ExpressionField);
            }
            return fields;
        }

        private bool CheckExpression(ExpressionField field)
        {
            string fieldName = field.FieldName;
            string tableName = field.TableName;
            string expression = field.ExpressionText;

            // The checks run in order, and the first one that fails shows its message and returns
            // false.
            if (string.IsNullOrEmpty(fieldName))
            {
                MessageBox.Show("字段名称不能为空。");
                return false;
            }
            // char.IsLetter accepts CJK ideographs, so "金额" passes while "1a" and "_a" are
            // rejected.
            if (char.IsLetter(fieldName[0]) == false)
            {
                MessageBox.Show("字段名称请以字母或中文开头。");
                return false;
            }
            if (string.IsNullOrEmpty(tableName))
            {
                MessageBox.Show("表名不能为空。");
                return false;
            }
            if (string.IsNullOrEmpty(expression))
            {
                MessageBox.Show("表达式内容不能为空。");
                return false;
            }
            // Uses the overload that includes binary columns, so a name matching any real column
            // of the table is refused.
            if (GetTableFields(tableName).Contains(fieldName))
            {
                MessageBox.Show(string.Format("表“{0}”中存在字段名为“{1}”的字段，不能添加。", field.TableName, field.FieldName));
                return false;
            }

            try
            {
                // Parsing happens in the constructor and the names are checked against
                // GetAllFields. A parser error shows its own message, and any other exception
                // shows a generic one.
                ColumnExpression expr = new ColumnExpression(field);
                expr.CheckFields(GetAllFields(field.TableName));
            }
            catch (ExpressionParserException ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
            catch
            {
                MessageBox.Show("解析表达式时发生错误。");
                return false;
            }
            return true;
        }

        private IList<string> GetTableFields(string tableName)
        {
            return GetTableFields(tableName, true);
        }

        private IList<string> GetTableFields(string tableName, bool hasBinaryField)
        {
            DataTable dt = Engine.Instance.Dataset.GetDataTableByName(tableName);
            return Engine.Instance.Dataset.GetTableFields(dt, hasBinaryField);
        }

        /// <summary>
        /// Lists every column name of the given table in column order. A null table yields an empty
        /// list.
        /// </summary>
        private IList<string> GetTableFields(DataTable dt)
        {
            IList<string> result = new List<string>();

            if (dt == null) return result;

            foreach (DataColumn col in dt.Columns)
            {
                result.Add(col.ColumnName);
            }

            return result;
        }

        private IList<string> GetAllFields(string tableName)
        {
            // Binary columns are excluded. Expression fields of the same table taken from the list
            // box are appended after them, including fields not yet saved with OK.
            IList<string> result = GetTableFields(tableName, false);

            ExpressionFieldCollection fields = GetFields(Form.expressionFieldList);

            foreach (string name in fields.GetFieldNames(tableName))
            {
                result.Add(name);
            }

            // 去掉“ ”
            IList<string> removedFieldList = new List<string>();
            // Spaces are removed everywhere in each name, so "Unit Price" becomes "UnitPrice".
            foreach (string f in result)
            {
                removedFieldList.Add(f.Replace(" ", ""));
            }

            return removedFieldList;
        }
        #endregion

        #region 构造函数
        public CustomExpressionAction(CustomExpressionForm form)
            : base(form)
        {
        }

        public CustomExpressionAction()
        {
        }

        protected override CustomExpressionForm CreateForm()
        {
            // Builds the dialog from the GAML layout at the relative path
            // "UI/CustomExpression.gaml".
            return Windows.Gaml.GamlReader.LoadForm<CustomExpressionForm>("UI/CustomExpression.gaml");
        }

        #endregion
    }
}
