/*
 * Shows and edits the debit, credit or foreign-currency amounts of a voucher grid row, with each
 * cell drawn by a FiscalControl built from the row's HashObject. Changed values go through
 * SetCurrentCellValue, which writes the record, updates the paired column, raises change events
 * and recomputes client-side sums. While a cell is being edited, typing a backslash copies a
 * foreign amount times its rate into the debit column. Typing an equals sign fills a debit or
 * credit cell with the amount that balances the two column totals. The column must sit inside a
 * VoucherGrid, which supplies row heights and the sibling debit and credit columns.
 */
namespace Galbenia.Windows.Controls
{
    using Galbenia.Collections;
    using Galbenia.Windows.Common;
    using Galbenia.Windows.Controls.Primitives;
    using System;
    using System.Windows;
    using System.Windows.Input;

    public class FiscalColumn : Column
    {
        /// <summary>
        /// Name of the record key that holds the exchange rate for a foreign-currency row; it is
        /// registered with no metadata, so it defaults to null.
        /// </summary>
        private static readonly DependencyProperty RateFieldProperty = DependencyProperty.Register("RateField", typeof(string), typeof(FiscalColumn), null);
        /// <summary>
        /// Name of the record key that holds the currency sign; it is read and written only for
        /// foreign columns or foreign values.
        /// </summary>
        private static readonly DependencyProperty SignFieldProperty = DependencyProperty.Register("SignField", typeof(string), typeof(FiscalColumn), null);
        private FiscalColumnType columnType;
        /// <summary>
        /// Cached owning grid, filled lazily by the VoucherGrid property.
        /// </summary>
        private VoucherGrid voucherGrid;

        /// <summary>
        /// Filtering and sorting are turned off and the footer shows a sum; GetBalance later parses
        /// these footer sums.
        /// </summary>
        public FiscalColumn()
        {
            base.AllowFilter = false;
            base.AllowSort = false;
            base.SummaryKind = ColumnSummaryKind.Sum;
        }

        /// <summary>
        /// Builds a display or editing control: the foreign column gets the ForeignCell layout,
        /// while debit and credit get Cell, sized by ShowWidth and the grid's row height.
        /// </summary>
        private Primitives.FiscalControl GetFiscalControl(object rowData)
        {
            return new Primitives.FiscalControl((ColumnType == FiscalColumnType.Foreign) ? FiscalControlType.ForeignCell : FiscalControlType.Cell, this.GetFiscalControlValue(rowData), this.ShowWidth, this.VoucherGrid.RowHeight);
        }

        /// <summary>
        /// Reads a row into a FiscalControlValue. A row that is not a HashObject is replaced by an
        /// empty one, so the value comes out empty instead of failing. The foreign column reads
        /// amount, sign and rate from DataField, SignField and RateField; the other columns use the
        /// base cell text.
        /// </summary>
        private FiscalControlValue GetFiscalControlValue(object rowData)
        {
            HashObject hashObject = rowData as HashObject;
            if (hashObject == null)
            {
                hashObject = new HashObject();
            }
            if (ColumnType == FiscalColumnType.Foreign)
            {
                return new FiscalControlValue(hashObject.GetValue<decimal?>(base.DataField), hashObject.GetValue<string>(SignField), hashObject.GetValue<decimal?>(RateField));
            }
            return new FiscalControlValue(base.DoGetCellText(hashObject));
        }

        private FiscalControlType GetHeaderControlType()
        {
            return FiscalControlType.Header;
        }

        /// <summary>
        /// Caption wins when it is set. Otherwise the default heading is the Chinese text for debit
        /// amount, credit amount or foreign currency, and any other enum value throws.
        /// </summary>
        private string GetHeaderText()
        {
            if (!string.IsNullOrEmpty(base.Caption))
            {
                return base.Caption;
            }
            if (this.columnType == FiscalColumnType.Debit)
            {
                return "借方金额";
            }
            if (this.columnType == FiscalColumnType.Credit)
            {
                return "贷方金额";
            }
            if (this.columnType == FiscalColumnType.Foreign)
            {
                return "外币";
            }
            throw new Exception("不可预期的枚举类型。");
        }

        /// <summary>
        /// The header uses the grid's header row height, with zero padding and margin so the
        /// FiscalControl fills the whole header.
        /// </summary>
        internal override DataGridColumnHeader CreateHeader()
        {
            DataGridColumnHeader header = new DataGridColumnHeader();
            header.Height = this.VoucherGrid.HeaderRowHeight;
            header.OwningColumn = this;
            header.Padding = new Thickness(0.0);
            header.Content = new Primitives.FiscalControl(this.GetHeaderControlType(), this.GetHeaderText(), this.ShowWidth, this.VoucherGrid.HeaderRowHeight);
            header.Margin = new Thickness(0.0);
            return header;
        }

        /// <summary>
        /// Returns true only when a changed FiscalControlValue was written. An element that is not
        /// a FiscalControl returns false without finishing the edit. A non-fiscal value, or one
        /// equal (==) to UneditedValue, finishes the edit without writing.
        /// </summary>
        protected internal override bool CommitCellEdit(FrameworkElement editingElement, int rowIndex)
        {
            FiscalControl control = editingElement as FiscalControl;
            if (control == null)
            {
                return false;
            }
            if (!(control.Value is FiscalControlValue))
            {
                base.DoAfterCommitCellEdit();
                return false;
            }
            if (((FiscalControlValue) base.UneditedValue) == ((FiscalControlValue) control.Value))
            {
                base.DoAfterCommitCellEdit();
                return false;
            }
            this.SetCurrentCellValue(rowIndex, (FiscalControlValue) control.Value);
            return true;
        }

        /// <summary>
        /// Only editing controls get the key handler, so the backslash and equals shortcuts work
        /// only while a cell is in edit mode.
        /// </summary>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object rowData)
        {
            FiscalControl control = this.GetFiscalControl(rowData);
            control.KeyDown += this.Cell_KeyDown;
            return control;
        }

        protected override FrameworkElement GenerateElement(DataGridRow row, DataGridCell cell, object rowData)
        {
            return this.GetFiscalControl(rowData);
        }

        /// <summary>
        /// Marks the control as editing; SetBalance does nothing unless IsEditing is true.
        /// </summary>
        protected override void InitEditingElement(FrameworkElement element, object rowData)
        {
            FiscalControl control = element as FiscalControl;
            if (control != null)
            {
                control.Value = this.GetFiscalControlValue(rowData);
                control.IsEditing = true;
            }
        }

        /// <summary>
        /// Returns the editing control's value, or null when the element does not implement
        /// IEditControl.
        /// </summary>
        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            IEditControl control = editingElement as IEditControl;
            if (control == null)
            {
                return null;
            }
            return control.Value;
        }

        /// <summary>
        /// Updates the existing control's value from the row instead of building a new control.
        /// </summary>
        protected internal override void RefreshCellContent(FrameworkElement element, object rowData, DataGridRow row, DataGridCell cell)
        {
            FiscalControl control = element as FiscalControl;
            if (control != null)
            {
                control.Value = this.GetFiscalControlValue(rowData);
            }
        }

        /// <summary>
        /// A backslash goes to SetForeign and an equals sign to SetBalance; other keys, and keys
        /// that map to no character, are ignored here.
        /// </summary>
        private void Cell_KeyDown(object sender, KeyEventArgs e)
        {
            FiscalControl control = sender as FiscalControl;
            if (control == null)
            {
                return;
            }
            char? keyChar = KeyboardUtils.KeyToChar(e);
            char? pressed = keyChar;
            if ((pressed.GetValueOrDefault() == '\\') && pressed.HasValue)
            {
                this.SetForeign(control, e);
            }
            else
            {
                pressed = keyChar;
                if ((pressed.GetValueOrDefault() == '=') && pressed.HasValue)
                {
                    this.SetBalance(control, e);
                }
            }
        }

        /// <summary>
        /// Returns the amount this row needs for both column totals to match: the other column's
        /// total without this row, minus this column's total without this row. Example: this footer
        /// is 100 including an unedited 20, and the other footer is 300 with 0 in this row. That
        /// gives 20 - (100 - (300 - 0)) = 220, and 80 + 220 = 300. The other column's value is read
        /// from its control in the selected row.
        /// </summary>
        private decimal GetBalance()
        {
            FiscalControlValue uneditedValue = (FiscalControlValue) base.UneditedValue;
            decimal decimalValue = uneditedValue.DecimalValue;
            Primitives.FiscalControl cellContent = this.OtherColumn.GetCellContent(base.OwningGrid.SelectedRow) as Primitives.FiscalControl;
            decimal otherValue = ((FiscalControlValue) cellContent.Value).DecimalValue;
            decimal footerValue = this.GetValue(base.Footer);
            decimal otherFooterValue = this.GetValue(this.OtherColumn.Footer);
            decimal balance = decimalValue - (footerValue - (otherFooterValue - otherValue));
            return balance;
        }

        /// <summary>
        /// Parses footer text; null, empty, or text that decimal.TryParse rejects counts as 0.
        /// </summary>
        private decimal GetValue(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return 0m;
            }
            decimal result;
            if (decimal.TryParse(str, out result))
            {
                return result;
            }
            return 0m;
        }

        /// <summary>
        /// Only debit and credit columns balance, because the foreign column has no other column.
        /// After writing, UneditedValue is set to the new value, so a later CommitCellEdit sees no
        /// change and does not write it again.
        /// </summary>
        private void SetBalance(Primitives.FiscalControl control, KeyEventArgs e)
        {
            if (ColumnType != FiscalColumnType.Foreign)
            {
                if (!control.IsEditing)
                {
                    return;
                }
                if (!(control.Value is FiscalControlValue))
                {
                    return;
                }
                decimal balance = this.GetBalance();
                FiscalControlValue controlValue = (FiscalControlValue) control.Value;
                controlValue.Value = new decimal?(balance);
                control.Value = controlValue;
                int selectedRowIndex = base.OwningGrid.SelectedRowIndex;
                this.SetCurrentCellValue(selectedRowIndex, controlValue);
                base.UneditedValue = controlValue;
            }
        }

        /// <summary>
        /// Passes a null other value, so entering a debit amount clears the credit in the same row,
        /// and the reverse. For the foreign column OtherColumn is null and no other cell changes.
        /// </summary>
        private void SetCurrentCellValue(int rowIndex, FiscalControlValue value)
        {
            this.SetCurrentCellValue(rowIndex, value, this.OtherColumn, null);
        }

        /// <summary>
        /// Order matters: the old value is read before writing, so RaiseChange reports both old and
        /// new. This writes the cell, then sets and redraws the other column's cell, and raises
        /// grid and column changes. With client-side sums it recalculates both footers before
        /// finishing the edit.
        /// </summary>
        private void SetCurrentCellValue(int rowIndex, FiscalControlValue value, FiscalColumn otherColumn, decimal? otherValue)
        {
            FiscalControlValue uneditedValue = (FiscalControlValue) base.UneditedValue;
            this.SetFiscalCellValue(rowIndex, value);
            if (otherColumn != null)
            {
                base.DataController.SetCellValue(rowIndex, otherColumn, otherValue);
                base.OwningGrid.RefreshEditingRowColumnContent(otherColumn);
            }
            base.OwningGrid.RaiseChange();
            base.RaiseChange(value, uneditedValue);
            if (!base.IsClientSum)
            {
                base.DoAfterCommitCellEdit();
            }
            else
            {
                base.OwningGrid.CalcColumnSummary(this);
                if (otherColumn != null)
                {
                    base.OwningGrid.CalcColumnSummary(otherColumn);
                }
                base.DoAfterCommitCellEdit();
            }
        }

        /// <summary>
        /// Writes the amount into the row record under DataField and, for foreign values, the sign
        /// and rate as well. A row without an IHashObject record gets a new one, which ModifyRecord
        /// then stores.
        /// </summary>
        private void SetFiscalCellValue(int rowIndex, FiscalControlValue value)
        {
            IHashObject record = base.DataController.GetRecord(rowIndex) as IHashObject;
            if (record == null)
            {
                record = new HashObject();
            }
            record[base.DataField] = value.Value;
            if (value.IsForeign)
            {
                record[SignField] = value.Sign;
                record[RateField] = value.Rate;
            }
            base.DataController.ModifyRecord(rowIndex, record);
            base.DataController.SetCellValue(rowIndex, this, value.Value);
        }

        /// <summary>
        /// For a foreign value, writes amount times rate into the debit column of the selected row;
        /// for example, 100 at rate 6.5 puts 650 in debit. If either amount or rate is missing, the
        /// debit cell is set to null. Non-foreign values are left unchanged.
        /// </summary>
        private void SetForeign(Primitives.FiscalControl control, KeyEventArgs e)
        {
            FiscalControlValue controlValue = (FiscalControlValue) control.Value;
            if (controlValue.IsForeign)
            {
                decimal? otherValue = null;
                if (controlValue.Value.HasValue && controlValue.Rate.HasValue)
                {
                    otherValue = new decimal?(controlValue.Value.Value * controlValue.Rate.Value);
                }
                this.SetCurrentCellValue(base.OwningGrid.SelectedRowIndex, controlValue, this.VoucherGrid.DebitColumn, otherValue);
            }
        }

        public FiscalColumnType ColumnType
        {
            get
            {
                return this.columnType;
            }
            set
            {
                if (this.columnType != value)
                {
                    this.columnType = value;
                }
            }
        }

        private bool IsForeign
        {
            get
            {
                return (ColumnType == FiscalColumnType.Foreign);
            }
        }

        /// <summary>
        /// Debit and credit point at each other through the grid; the foreign column has no partner
        /// and returns null.
        /// </summary>
        public FiscalColumn OtherColumn
        {
            get
            {
                if (ColumnType == FiscalColumnType.Debit)
                {
                    return this.VoucherGrid.CreditColumn;
                }
                if (ColumnType == FiscalColumnType.Credit)
                {
                    return this.VoucherGrid.DebitColumn;
                }
                return null;
            }
        }

        public string RateField
        {
            get
            {
                return (string) base.GetValue(RateFieldProperty);
            }
            set
            {
                base.SetValue(RateFieldProperty, value);
            }
        }

        public string SignField
        {
            get
            {
                return (string) base.GetValue(SignFieldProperty);
            }
            set
            {
                base.SetValue(SignFieldProperty, value);
            }
        }

        /// <summary>
        /// Uses the fixed width when the column width is absolute, and otherwise the desired width
        /// computed for the column.
        /// </summary>
        internal double ShowWidth
        {
            get
            {
                if (base.Width.IsAbsolute)
                {
                    return base.Width.Value;
                }
                return base.DesiredWidth;
            }
        }

        /// <summary>
        /// Looks up and caches the owning grid, and throws when the column is not inside a
        /// VoucherGrid. Only a found grid is cached, so the lookup is repeated on each call until
        /// one is found.
        /// </summary>
        public VoucherGrid VoucherGrid
        {
            get
            {
                if (this.voucherGrid == null)
                {
                    this.voucherGrid = base.OwningGrid as VoucherGrid;
                }
                if (this.voucherGrid == null)
                {
                    throw new InvalidProgramException("FiscalColumn列必须包含在VoucherGrid中");
                }
                return this.voucherGrid;
            }
        }
    }
}
