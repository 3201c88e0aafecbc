/*
 * Drives the dialog that edits a user-defined grid column. It loads the column's caption, kind,
 * length, scale, value type and expression into the form, and keeps the controls' enabled and
 * visible states consistent as the data kind or value kind changes. It also validates the edit
 * before committing. DoSure and the expression editor's Ok handler both end in Form.DoOk and
 * Form.Close. GetColumn builds the replacement column and its settings hash: it reuses the grid's
 * selected expression column once DoDefine has set IsExpressionColumn, and otherwise removes the
 * old child from its dynamic parent and creates a new column of the chosen kind.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Galbenia.Collections;
using Galbenia.Windows.Common;
using System.Windows.Controls;
using System.ComponentModel;
using System.Text;
using Galbenia.Net;
using Galbenia.Windows.Gaml;
using Galbenia.IxveRix.UI.Proxy;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class UserColumnEditAction : PageAction<UserColumnEditForm, UserColumnEditServiceProxy>
    {
        private Column column;
        /// <summary>
        /// Derived from the column's runtime type in the constructor and used only by DataBind to
        /// preset the form; ColumnKind reads the current form selection instead.
        /// </summary>
        private XWColumnKind columnKind;
        private XWGrid xwGird;//如果已经存在的列，可以从这个xwGird获取其他列的信息
        /// <summary>
        /// Set to true only by DoDefine's Ok handler; when true, CreateColumn reuses the grid's
        /// selected column instead of creating a new one.
        /// </summary>
        bool isExpressionColumn;

        #region 重写方法
        public override void Initialize()
        {
            base.Initialize();
            DataBind();
            // The clear button is shown only when the expression memo holds non-whitespace text,
            // so this must run after DataBind has filled the memo.
            base.Form.clear.IsVisible = !string.IsNullOrEmpty(base.Form.expressionsMemo.Text.Trim());
        }
        #endregion

        #region 初始化方法和属性
        /// <summary>
        /// DataBind, CreateColumn, DoDefine and IsChangeDataField dereference column, and
        /// CreateColumn and GetExpressColumn use xwGird. The kind is chosen by runtime type, and
        /// any column that is not text, selector or date is treated as a number column.
        /// </summary>
        public UserColumnEditAction(Column column, XWGrid xwGird)
            : this()
        {
            this.xwGird = xwGird;           
            this.column = column;
            if (column is TextColumn)
                columnKind = XWColumnKind.Text;
            else if (column is XWSelectorColumn)
                columnKind = XWColumnKind.Selector;
            else if (column is DateColumn)
                columnKind = XWColumnKind.Date;
            else
                columnKind = XWColumnKind.Number;
        }

        public bool IsExpressionColumn
        {
            get { return isExpressionColumn; }
            private set { isExpressionColumn = value; }
        }
        /// <summary>
        /// Maps the selection index 0 to Text, 1 to Number, 2 to Date and any later index to
        /// Selector, matching DataKindDataBind, which adds its three fixed entries before the
        /// selector entries.
        /// </summary>
        public XWColumnKind ColumnKind
        {
            get
            {
                if (base.Form.dataKind.SelectedIndex == 0)
                    return XWColumnKind.Text;
                else if (base.Form.dataKind.SelectedIndex == 1)
                    return XWColumnKind.Number;
                else if (base.Form.dataKind.SelectedIndex == 2)
                    return XWColumnKind.Date;
                else
                    return XWColumnKind.Selector;
            }
        }
        #endregion

        #region 获取自定义列
        /// <summary>
        /// Fills a fresh hash with ColumnKind plus kind-specific keys (MaxLength; DecimalPrecision,
        /// DecimalScale, ColumnExpression and TypeName; or TypeName for selectors). New columns
        /// also get DesignVisible and Caption.
        /// </summary>
        public Column GetColumn(out IHashObject data)
        {
            data = new HashObject();
            Column column = CreateColumn(data);
            return column;
        }
        private Column CreateColumn(IHashObject data)
        {
            Column defineColumn = null;
            // For an expression column, the selected grid column is adjusted in place and returned
            // with the form's caption; on this path Caption and DesignVisible are not written into
            // data.
            GetExpressColumn(out defineColumn, data);
            if (defineColumn != null)
            {
                defineColumn.Caption = base.Form.feild.Text;
                return defineColumn;
            }
            // Precondition: the edited column's parent is an XWDynamicColumn, otherwise this cast
            // throws InvalidCastException. The first child with the same DataField is removed so
            // the column created below takes its place, and break ends the loop before the changed
            // collection is enumerated again.
            XWDynamicColumn parent = (XWDynamicColumn)column.Parent;
            foreach (Column columnItem in parent.Children)
            {
                if (columnItem.DataField == column.DataField)
                {
                    parent.Children.Remove(columnItem);
                    break;
                }
            }
            // Lengths and scales go into data as raw form texts; for example Number with length
            // "10" and scale "2" stores the strings "10" and "2" under DecimalPrecision and
            // DecimalScale.
            switch (base.Form.dataKind.SelectedIndex)
            {
                case 0://文本
                    data.Add("ColumnKind", (int)XWColumnKind.Text);
                    data.Add("MaxLength", base.Form.lengthText.Text);
                    defineColumn = XWDynamicColumn.CreateTextColumn(column.DataField, column.Caption, data, parent);
                    break;
                case 1://数字
                    data.Add("ColumnKind", (int)XWColumnKind.Number);
                    data.Add("DecimalPrecision", base.Form.lengthText.Text);
                    data.Add("DecimalScale", base.Form.digit.Text);
                    data.Add("ColumnExpression", base.Form.hideExpressions.Text);
                    data.Add("TypeName", base.Form.valueKind.Value);
                    column.Parent.OwningGrid = xwGird;
                    defineColumn = XWDynamicColumn.CreateXWNumberColumn(column.DataField, column.Caption, data, parent);
                    break;
                case 2:
                    data.Add("ColumnKind", (int)XWColumnKind.Date);
                    defineColumn = XWDynamicColumn.CreateXWDateColumn(column.DataField, column.Caption, parent);
                    break;
                default://选择类型    
                    data.Add("ColumnKind", (int)XWColumnKind.Selector);
                    data.Add("TypeName", base.Form.dataKind.Value);
                    defineColumn = XWDynamicColumn.CreateXWSelectorColumn(column.DataField, column.Caption, data, parent);
                    break;
            }
            data.Add("DesignVisible", true);
            data.Add("Caption", base.Form.feild.Text);
            defineColumn.Caption = base.Form.feild.Text;
            // The new column starts hidden in the grid, while the hash records DesignVisible as
            // true and the caption typed in the form.
            defineColumn.IsVisible = false;
            return defineColumn;
        }
        /// <summary>
        /// Does nothing unless IsExpressionColumn is true, leaving column null so CreateColumn
        /// takes the regular path. Otherwise the grid's SelectedColumn must be an
        /// XWExpressionNumberColumn, and Convert.ToInt32 throws FormatException if the length or
        /// scale text is not an integer.
        /// </summary>
        private void GetExpressColumn(out Column column, IHashObject data)
        {
            column = null;
            if (!IsExpressionColumn)
                return;
            column = xwGird.SelectedColumn;
            // The column is detached from its grid while precision, scale and number type change,
            // and InternalInitialize runs only after all three are set.
            column.OwningGrid = null;
            XWExpressionNumberColumn temporaryColumn = (XWExpressionNumberColumn)column;
            temporaryColumn.DecimalPrecision = Convert.ToInt32(base.Form.lengthText.Text);
            temporaryColumn.DecimalScale = Convert.ToInt32(base.Form.digit.Text);
            temporaryColumn.TypeName = base.Form.valueKind.Value.ToString();
            // Int32 is chosen only for this type name with a scale of 0; the same name with scale
            // 2, or any other name, yields Decimal.
            if (temporaryColumn.TypeName == "整数" && temporaryColumn.DecimalScale == 0)
            {
                temporaryColumn.NumberType = NumberType.Int32;
            }
            else
            {
                temporaryColumn.NumberType = NumberType.Decimal;
            }
            temporaryColumn.InternalInitialize();
            // Unlike CreateColumn's number branch, these values are the converted integers and the
            // column's stored Expression, not the form texts.
            data.Add("ColumnKind", (int)XWColumnKind.Number);
            data.Add("DecimalPrecision", temporaryColumn.DecimalPrecision);
            data.Add("DecimalScale", temporaryColumn.DecimalScale);
            data.Add("ColumnExpression", temporaryColumn.Expression);
            data.Add("TypeName", temporaryColumn.TypeName);
        }
        #endregion

        #region 相应事件
        /// <summary>
        /// Checks run in order and stop at the first failure. The caption must be non-empty and
        /// must differ from every other grid column's caption (string.Equals, so case-sensitive).
        /// Existing cell data must be numeric when Number is chosen, and a number column with an
        /// expression must not be referenced by another expression.
        /// </summary>
        internal void DoSure(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(base.Form.feild.Text))
            {
                Windows.Common.MessageBox.Show("自定义列标题不能为空");
                return;
            }
            if (xwGird != null)
            {
                bool flag = true;
                foreach (Column column in xwGird.Columns)
                {
                    if (column != this.column && base.Form.feild.Text.Equals(column.Caption))
                    {
                        flag = false;
                        break;
                    }
                }
                if (!flag)
                {
                    Windows.Common.MessageBox.Show(string.Format("已经存在名为【{0}】的列", base.Form.feild.Text));
                    return;
                }
            }
            if (!IsChangeDataField()) return;
            // The dialog closes at once when Number is chosen or no evaluable expression is held.
            // A non-number kind with an expression first asks for confirmation, and only a
            // positive answer commits.
            if (base.Form.dataKind.SelectedIndex == 1 || string.IsNullOrEmpty(base.Form.hideExpressions.Text))
            {
                if (base.Form.dataKind.SelectedIndex == 1 && !string.IsNullOrEmpty(base.Form.expressionsMemo.Text))
                {
                    List<string> referencedKeys = new List<string>();
                    // Keys come from the ColumnsExpressions entry of the grid configuration, but
                    // each expression text is read from xwGird.ExpressionInfo under the same key;
                    // keys without a non-null Expression are skipped.
                    ColumnExpressionInfoCollection expressions = (ColumnExpressionInfoCollection)xwGird.ConfigData["ColumnsExpressions"];
                    foreach (string key in expressions.Keys)
                    {
                        object expression;
                        if (!((IHashObject)xwGird.ExpressionInfo[key]).TryGetValue("Expression", out expression) || expression == null)
                            continue;
                        // A reference is a case-insensitive substring match of this column's
                        // DataField within the expression text; for example DataField "Amt"
                        // matches the expression "amt*2".
                        if (expression.ToString().ToLower().IndexOf(this.column.DataField.ToLower()) != -1)
                            referencedKeys.Add(key);
                    }
                    if (referencedKeys.Count != 0)
                    {
                        Windows.Common.MessageBox.Show("此列已经被其他公式列引用，无法保存为公式列，请先删除引用再添加。");
                        return;
                    }
                }
                base.Form.DoOk();
                base.Form.Close();
            }
            else
                Windows.Common.MessageBox.Confirm("已经使用公式，如果修改数据类型，公式将被删除，是否继续？", result =>
                {
                    if (result)
                    {
                        base.Form.DoOk();
                        base.Form.Close();
                    }
                });
        }

        internal void DoCancel(object sender, EventArgs e)
        {
            base.Form.Close();
        }
        /// <summary>
        /// Runs the same numeric-data check as DoSure, then opens the expression editor with the
        /// current display expression and the scale from the digit box. The scale is -1 when that
        /// text is not a non-negative integer: "2" gives 2, while "" or "-1" gives -1.
        /// </summary>
        internal void DoDefine(object sender, EventArgs e)
        {
            if (!IsChangeDataField()) return;
            string field = column.DataField;
            int index;
            ColumnExpressionAction action = new ColumnExpressionAction(xwGird, field, column.ColumnName, base.Form.expressionsMemo.Text, int.TryParse(base.Form.digit.Text, out index) && index >= 0 ? index : -1);
            action.ExecuteModal();
            // On a non-cancelled Ok, the display text goes to the memo and the evaluable text to
            // the hidden box. IsExpressionColumn is set so CreateColumn reuses the selected
            // column, and this form is committed and closed.
            action.Form.Ok += (o, e1) =>
            {
                if (e1.Cancel)
                    return;
                base.Form.expressionsMemo.Text = action.ExpressionText;
                base.Form.hideExpressions.Text = action.ExpressionEvalableText;
                IsExpressionColumn = true;
                base.Form.DoOk();
                base.Form.Close();
            };
        }
        /// <summary>
        /// Resets every control to enabled with defaults (scale "0", length "20", length maximum
        /// 500, clear disabled), then disables what the selected kind does not use. The result
        /// therefore depends only on the current kind, not on the previous one.
        /// </summary>
        internal void DoDataKindChange(object sender, EventArgs e)
        {   
            base.Form.valueKind.IsEnabled = true;
            base.Form.lengthText.IsEnabled = true;
            base.Form.digit.IsEnabled = true;
            base.Form.define.IsEnabled = true;

            base.Form.digit.Text = (string.IsNullOrEmpty(base.Form.digit.Text)) ? "0" : base.Form.digit.Text;//数值类数，分隔符不能为空
            base.Form.lengthText.Text = string.IsNullOrEmpty(base.Form.lengthText.Text) ? "20" : base.Form.lengthText.Text;//长度
            base.Form.lengthText.MaxValue = 500;
            base.Form.clear.IsEnabled = false;

            switch (base.Form.dataKind.SelectedIndex)
            {
                ////文本
                case 0:
                    base.Form.define.IsEnabled = false;

                    base.Form.valueKind.IsEnabled = false;
                    base.Form.digit.IsEnabled = false;
                    break;
                case 1://数字
                    base.Form.clear.IsEnabled = true;
                    // Convert.ToInt32 throws if the length text is not an integer; a length above
                    // 24, such as 30, becomes 18 before the maximum drops to 18, and
                    // DoValueKindChange then sets the digit box's visibility.
                    if (Convert.ToInt32(base.Form.lengthText.Text) > 24)
                    {
                        base.Form.lengthText.Text = "18";
                    }
                    base.Form.lengthText.MaxValue = 18;
                    DoValueKindChange(null, null);
                    break;
                case 2://日期
                    DateKindSelected();
                    break;
                default://选择
                    base.Form.define.IsEnabled = false;

                    base.Form.valueKind.IsEnabled = false;
                    base.Form.lengthText.IsEnabled = false;
                    base.Form.digit.IsEnabled = false;
                    break;
            }
        }
        /// <summary>
        /// Date columns take no value type, length, scale or expression, so all of those controls
        /// and both expression buttons are disabled.
        /// </summary>
        private void DateKindSelected()
        {
            base.Form.valueKind.IsEnabled = false;
            base.Form.lengthText.IsEnabled = false;
            base.Form.digit.IsEnabled = false;
            base.Form.expressionsMemo.IsEnabled = false;
            base.Form.define.IsEnabled = false;
            base.Form.clear.IsEnabled = false;
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// Both lists are bound before any selection is made, then the kind-specific fields are
        /// set. DoDataKindChange and DoValueKindChange apply the enabled and visible states for
        /// that kind last.
        /// </summary>
        private void DataBind()
        {
            base.Form.feild.Text = column.Caption;
            // The value-kind list is filled in the service callback, which reselects the number
            // column's TypeName if the number kind is selected by then.
            ValueKindDataBind();
            DataKindDataBind();
            switch (columnKind)
            {
                case XWColumnKind.Text:
                    base.Form.dataKind.SelectedIndex = 0;
                    // Only reached when the constructor saw a TextColumn, so the as-cast is
                    // non-null here.
                    base.Form.lengthText.Text = ((column as TextColumn).MaxLength).ToString();
                    break;
                case XWColumnKind.Number:
                    NumberColumnDataBind();
                    break;
                case XWColumnKind.Date:
                    DateKindSelected();
                    base.Form.dataKind.SelectedIndex = 2;
                    break;
                case XWColumnKind.Selector:
                    // Looks up the selector entry whose value equals the column's TypeName; if
                    // none matches, the selection stays as it was.
                    SetSelectIndex(base.Form.dataKind, (column as XWSelectorColumn).TypeName);
                    break;
            }
            DoDataKindChange(null, null);
            DoValueKindChange(null, null);
        }
        /// <summary>
        /// Loads scale, precision and value type. For an expression column, the stored expression
        /// goes to the hidden box and its readable form, with column names replaced by captions,
        /// goes to the memo.
        /// </summary>
        private void NumberColumnDataBind()
        {
            base.Form.dataKind.SelectedIndex = 1;
            XWNumberColumn column = (this.column as XWNumberColumn);
            base.Form.digit.Text = column.DecimalScale.ToString();
            base.Form.lengthText.Text = column.DecimalPrecision.ToString();
            SetSelectIndex(base.Form.valueKind, column.TypeName);
            XWExpressionNumberColumn exColumn = (this.column as XWExpressionNumberColumn);
            if (exColumn != null)
            {
                base.Form.hideExpressions.Text = exColumn.Expression;
                base.Form.expressionsMemo.Text = ConvertExpressions(exColumn.Expression);
            }
            if (("整数").Equals(base.Form.dataKind.Value))
            {
                base.Form.digit.IsVisible = false;
                base.Form.digit.Value = 0;
            }
            else
            {
                base.Form.digit.IsVisible = true;
            }
        }
        /// <summary>
        /// Splits the expression on + - * / ( ). For each token that names a grid column, it copies
        /// the text since the last match and then the column's caption in brackets, with a fixed
        /// prefix when the parent is an XWDynamicColumn. Other tokens such as numbers survive
        /// through the copied gaps and the final tail; "A+B*2" with columns A and B gives
        /// "【capA】+【capB】*2", where capA is A's caption.
        /// </summary>
        private string ConvertExpressions(string str)
        {
            if (string.IsNullOrEmpty(str))
                return str;
            string[] colexs = str.Split(new char[] { '+', '-', '*', '/', '(', ')' });
            StringBuilder @return = new StringBuilder();
            int index = 0;
            foreach (string colex in colexs)
            {
                if (string.IsNullOrEmpty(colex))
                    continue;
                Column column = xwGird.FindColumn(colex);
                if (column != null)
                {
                    // IndexOf searches from index, so each token is matched at or after the end of
                    // the previous replacement.
                    @return.Append(str.Substring(index, str.IndexOf(colex, index) - index));
                    string parentName = column.Parent is XWDynamicColumn ? "动态列_" : "";
                    @return.Append(string.Format("【{0}{1}】", parentName, xwGird.ColumnsInternal[colex].Caption));
                    index = str.IndexOf(colex, index) + colex.Length;
                }
            }
            @return.Append(str.Substring(index));
            return @return.ToString();

        }
        /// <summary>
        /// The list holds three fixed entries followed by each selector that is not already a key
        /// and not of SupportsEdit kind. Keys starting with __selfdatatype (case-insensitive) are
        /// left out unless CustomFormIncludeSelfData is set.
        /// </summary>
        private void DataKindDataBind()
        {
            IHashObject dataSource = new HashObject();
            dataSource.Add("文本", "文本");
            dataSource.Add("数值", "数值");
            dataSource.Add("日期", "日期");
            IDictionary<string, XWSelectorProperty> selectors = XWSelectorManager.SelectorsEx;
            foreach (var key in selectors.Keys)
            {
                XWSelectorProperty proty = selectors[key];
                if (dataSource.ContainsKey(key) || proty.SelectorKind == XWSelectorKind.SupportsEdit)
                    continue;
                if (!XWClientSettings.CustomFormIncludeSelfData && key.ToLower().StartsWith("__selfdatatype"))
                {
                    continue;
                }
                dataSource.Add(key, proty.DisplayName);
            }
            base.Form.dataKind.DataSource = dataSource;
        }
        private void ValueKindDataBind()
        {
            base.Service.GetNumberConfig(data =>
            {
                base.Form.valueKind.DataTextField = "key";
                base.Form.valueKind.DataValueField = "value";
                base.Form.valueKind.DataSource = data;
                // An empty configuration leaves the value-kind selection unset.
                if (data.Count > 0)
                    base.Form.valueKind.SelectedIndex = 0;
                if (base.Form.dataKind.SelectedIndex == 1)
                {
                    XWNumberColumn exColumn = (this.column as XWNumberColumn);
                    SetSelectIndex(base.Form.valueKind, exColumn.TypeName);
                }
            });
        }
        /// <summary>
        /// Selects the first item whose Value equals typeName by object.Equals; with no match the
        /// current selection is kept.
        /// </summary>
        private void SetSelectIndex(DropDownEdit drop, string typeName)
        {
            for (int i = 0; i < drop.Items.Count; i++)
            {
                ListItem item = drop.Items[i];
                if (object.Equals(item.Value, typeName))
                {
                    drop.SelectedIndex = i;
                    return;
                }
            }
        }
        /// <summary>
        /// Returns true for every kind except Number. For Number it shows a message and returns
        /// false as soon as a non-empty cell text of this column parses as neither double nor
        /// decimal; rows are counted from the grid's SaveData, and empty cells pass.
        /// </summary>
        private bool IsChangeDataField()
        {
            if (base.Form.dataKind.SelectedIndex != 1)
                return true;
            IList data = xwGird.SaveData();
            decimal temp = 0;
            double ds = 0;
            for (int i = 0; i < data.Count; i++)
            {
                var value = column.GetCellText(i);
                if (string.IsNullOrEmpty(value))
                    continue;
                if (!double.TryParse(value, out ds) && !decimal.TryParse(value, out temp))
                {
                    Windows.Common.MessageBox.Show(string.Format("表格中列'{0}'数据存在非数值类型数据，不允许修改类型为数值型！", column.Caption));
                    return false;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// With both texts empty, DoSure no longer sees an expression and closes without the
        /// confirmation prompt.
        /// </summary>
        internal void DoClear(object sender, EventArgs e)
        {
            base.Form.hideExpressions.Text = "";
            base.Form.expressionsMemo.Text = "";
            base.Form.clear.IsVisible = false;
        }

        internal void LengthLostFocus(object sender, EventArgs e)
        {
            LimitedData();
        }

        internal void DigitLostFocus(object sender, EventArgs e)
        {
            LimitedData();
        }

        /// <summary>
        /// Applies only to the number kind and only when both boxes hold integers. The length
        /// minimum becomes scale + 1, and the length is then capped at 18 or raised above the
        /// scale: with scale 2, length 1 becomes 3 and length 25 becomes 18.
        /// </summary>
        private void LimitedData()
        {
            if (base.Form.dataKind.SelectedIndex != 1)
                return;
            int digit, length;
            if (!int.TryParse(base.Form.digit.Text, out digit) || !int.TryParse(base.Form.lengthText.Text, out length))
                return;
            base.Form.lengthText.MinValue = digit + 1;
            if (18 < length)
            {
                base.Form.lengthText.Text = "18";
            }
            else if (length <= digit)
            {
                length = digit + 1;
                base.Form.lengthText.Text = length.ToString();
            }
        }

        /// <summary>
        /// The first value kind takes no scale, so the digit box is forced to "0" and hidden; any
        /// other value kind shows it.
        /// </summary>
        internal void DoValueKindChange(object sender, EventArgs e)
        {
            if (base.Form.valueKind.SelectedIndex == 0)
            {
                base.Form.digit.Text = "0";
                base.Form.digit.IsVisible = false;
            }
            else
            {
                base.Form.digit.IsVisible = true;
            }
        }

        internal void DoKeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = e.Char == ',';
        }

        #region
        public UserColumnEditAction(UserColumnEditForm form) : base(form) { }
        public UserColumnEditAction() : base() { }
        #endregion

        #region 重写方法
        protected override UserColumnEditForm CreateForm()
        {
            return GamlReader.LoadForm<UserColumnEditForm>("IxveRix/UI/UserColumnEdit.gaml");
        }
        #endregion
    }
}
