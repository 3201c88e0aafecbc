/*
 * Hosts a fixed five-column voucher table on top of XWGrid and adds a footer panel below it. When
 * the base grid configures columns, DoConfigColumns checks their count, kinds, foreign-column
 * fields and absolute widths. It then caches the five columns and sizes the control from their
 * widths and the row height. Initialize and the lazy OuterPanel getter build the footer, put it at
 * the bottom of OuterGrid and pad the grid's border so the rows stay above it. Summary changes
 * refresh the footer once the grid is initialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 表示XiWa凭证中的表格,有5列,从左到右为摘要列,科目列,外币列(特殊FiscalColumn),借方列,贷方列
    /// </summary>
    public class VoucherGrid : XWGrid
    {
        #region 依赖属性

        /// <summary>
        /// These are registered with null metadata, so they get no default value and no change
        /// callback; the constructor assigns the field names instead.
        /// </summary>
        private static readonly DependencyProperty BillNOFieldProperty =
            DependencyProperty.Register("BillNOField", typeof(string), typeof(VoucherGrid), null);
        private static readonly DependencyProperty QuantityFieldProperty =
            DependencyProperty.Register("QuantityField", typeof(string), typeof(VoucherGrid), null);
        private static readonly DependencyProperty DateFieldProperty =
            DependencyProperty.Register("DateField", typeof(string), typeof(VoucherGrid), null);
        private static readonly DependencyProperty PriceFieldProperty =
            DependencyProperty.Register("PriceField", typeof(string), typeof(VoucherGrid), null);
        private static readonly DependencyProperty ProjectFieldProperty =
            DependencyProperty.Register("ProjectField", typeof(string), typeof(VoucherGrid), null);
        private static readonly DependencyProperty DepartmentFieldProperty =
            DependencyProperty.Register("DepartmentField", typeof(string), typeof(VoucherGrid), null);
        private static readonly DependencyProperty PersonalFieldProperty =
            DependencyProperty.Register("PersonalField", typeof(string), typeof(VoucherGrid), null);
        private static readonly DependencyProperty CustomerFieldProperty =
            DependencyProperty.Register("CustomerField", typeof(string), typeof(VoucherGrid), null);

        #endregion

    	/// <summary>
    	/// Serves both as the required column count in CheckColumns and as the number of rows
    	/// counted in the height computed by InitializeColumns.
    	/// </summary>
    	private const int INT_FiscalRowCount = 5;
        private const double DBL_HeaderRowHeight = 50d;
        private const double DBL_FirstOuterRowHeight = 50d;
        private const double DBL_SecondOuterRowHeight = 50d;
        private const double DBL_OuterPanelHeight = DBL_FirstOuterRowHeight + DBL_SecondOuterRowHeight;
        private XWSelectorColumn summaryColumn;
        private XWSelectorColumn

            subjectColumn;
        private FiscalColumn foreignColumn;
        private FiscalColumn debitColumn;
        private FiscalColumn creditColumn;

        private VoucherOuterPanel outerPanel;

        private Border gridBorder;

        public VoucherGrid()
        {
            AllowXiWa = false;
            AllowResize = false;
            UseFilterPanel = false;
            ShowRowNo = false;
            this.Background = ColorUtils.CreateSolidColorBrush("White");

            BillNOField = "billno";
            QuantityField = "qty";
            DateField = "date";
            PriceField = "price";
            ProjectField = "project";
            DepartmentField = "department";
            PersonalField = "personal";
            CustomerField = "custom";

            // The handler ignores events raised before initialization, so subscribing here in the
            // constructor is harmless.
            SummaryChanged += VoucherGrid_SummaryChanged;
        }

        #region 公共属性

        public string BillNOField { get { return (string)GetValue(BillNOFieldProperty); } set { SetValue(BillNOFieldProperty, value); } }
        public string QuantityField { get { return (string)GetValue(QuantityFieldProperty); } set { SetValue(QuantityFieldProperty, value); } }
        public string DateField { get { return (string)GetValue(DateFieldProperty); } set { SetValue(DateFieldProperty, value); } }
        public string PriceField { get { return (string)GetValue(PriceFieldProperty); } set { SetValue(PriceFieldProperty, value); } }
        public string ProjectField { get { return (string)GetValue(ProjectFieldProperty); } set { SetValue(ProjectFieldProperty, value); } }
        public string DepartmentField { get { return (string)GetValue(DepartmentFieldProperty); } set { SetValue(DepartmentFieldProperty, value); } }
        public string PersonalField { get { return (string)GetValue(PersonalFieldProperty); } set { SetValue(PersonalFieldProperty, value); } }
        public string CustomerField { get { return (string)GetValue(CustomerFieldProperty); } set { SetValue(CustomerFieldProperty, value); } }

        public XWSelectorColumn SummaryColumn { get { return summaryColumn; } }
        public XWSelectorColumn SubjectColumn { get { return subjectColumn; } }
        public FiscalColumn ForeignColumn { get { return foreignColumn; } }
        public FiscalColumn DebitColumn { get { return debitColumn; } }
        public FiscalColumn CreditColumn { get { return creditColumn; } }

        /// <summary>
        /// Creates the panel on first access if Initialize has not yet built it, so callers such as
        /// the SummaryChanged handler always get a panel.
        /// </summary>
        public VoucherOuterPanel OuterPanel
        {
            get
            {
                if (outerPanel == null)
                    InitializeOuterPanel();
                return outerPanel;
            }
        }

        /// <summary>
        /// Reading Width.Value is only meaningful because CheckColumns rejects non-absolute widths.
        /// For example, widths 200, 150 and 100 give a debit left of 450, and a debit width of 120
        /// gives a credit left of 570.
        /// </summary>
        public double DebitColumnLeft { get { return this.SummaryColumn.Width.Value + this.SubjectColumn.Width.Value + this.ForeignColumn.Width.Value; } }
        public double CreditColumnLeft { get { return DebitColumnLeft + this.DebitColumn.Width.Value; } }

        public double HeaderRowHeight { get { return DBL_HeaderRowHeight; } }

        public double RowHeight { get { return base.RowHeight; } set { base.RowHeight = value; } }

        #endregion

        protected override void Initialize()
        {
            base.Initialize();
            InitializeOuterPanel();
        }

        /// <summary>
        /// The base configuration must run first so that Columns is populated. InitializeColumns
        /// relies on CheckColumns having passed, since its `as` casts would otherwise yield null
        /// fields.
        /// </summary>
        protected override void DoConfigColumns()
        {
            base.DoConfigColumns();
            CheckColumns();
            InitializeColumns();
        }

        #region 初始化

        private void CheckColumns()
        {
            // Any count other than five is rejected before index access, so Columns[0] to
            // Columns[4] below cannot go out of range.
            if (Columns.Count != INT_FiscalRowCount)
                throw new InvalidProgramException("VoucherGrid要求的列为5个");

            if (!(Columns[0] is XWSelectorColumn))
                throw new InvalidProgramException("VoucherGrid要求第一列为XWSelector列");
            if (!(Columns[1] is XWSelectorColumn))
                throw new InvalidProgramException("VoucherGrid要求第二列为XWSelector列");

            if (!CheckFiscalColumn(Columns[2], FiscalColumnType.Foreign))
                throw new InvalidProgramException("VoucherGrid要求第三列为FiscalColumn列，且类型为Foreign");
            // Runs only after the type check above, so the cast cannot be null here.
            this.CheckForeignColumn(Columns[2] as FiscalColumn);

            if (!CheckFiscalColumn(Columns[3], FiscalColumnType.Debit))
                throw new InvalidProgramException("VoucherGrid要求第四列为FiscalColumn列，且类型为Debit");

            if (!CheckFiscalColumn(Columns[4], FiscalColumnType.Credit))
                throw new InvalidProgramException("VoucherGrid要求第五列为FiscalColumn列，且类型为Credit");

            // Absolute widths are required because InitializeColumns and the left-offset
            // properties add the Width values together.
            foreach (var c in Columns)
            {
                if (!c.Width.IsAbsolute)
                    throw new InvalidProgramException(string.Format("“{0}”列的宽度必须指定。", c.Caption));
            }
        }
        private void CheckForeignColumn(FiscalColumn column)
        {
            if (string.IsNullOrEmpty(column.SignField))
                throw new InvalidProgramException("外币列的符号对应字段必须指定。");
            if (string.IsNullOrEmpty(column.RateField))
                throw new InvalidProgramException("外币列的汇率对应字段必须指定。");
        }
        /// <summary>
        /// Returns false both for a column that is not a FiscalColumn and for one of the wrong
        /// FiscalColumnType.
        /// </summary>
        private bool CheckFiscalColumn(Column column, FiscalColumnType columnType)
        {
            FiscalColumn fColumn = column as FiscalColumn;
            if (fColumn == null) return false;
            if (fColumn.ColumnType != columnType) return false;
            return true;
        }

        private void InitializeColumns()
        {
            summaryColumn = Columns[0] as XWSelectorColumn;
            subjectColumn = Columns[1] as XWSelectorColumn;
            foreignColumn = Columns[2] as FiscalColumn;
            debitColumn = Columns[3] as FiscalColumn;
            creditColumn = Columns[4] as FiscalColumn;

            // Starts at 20 on top of the column widths. For example, columns of 200, 150, 100, 120
            // and 120 give 690 + 20 = 710.
            double width = 20;
            foreach (Column c in Columns)
            {
                width += c.Width.Value;
            }
            this.Width = width;

            // The literals 50 and 100 equal DBL_HeaderRowHeight and DBL_OuterPanelHeight. With
            // RowHeight 30 the result is 150 + 5 × 30 = 300.
            double height = 50 + 100;
            height += INT_FiscalRowCount * this.RowHeight;
            this.Height = height;
        }

        #endregion

        #region UI事件

        /// <summary>
        /// Each call replaces any previous panel. It does this both when Initialize runs and when
        /// the getter finds no panel. The panel takes this.Width as it is at call time.
        /// </summary>
        private void InitializeOuterPanel()
        {
            // Removing the old panel first keeps repeated calls from leaving several footers in
            // OuterGrid.
            if (OuterGrid.Children.Contains(outerPanel))
                OuterGrid.Children.Remove(outerPanel);
            gridBorder = GetGridBorder();

            outerPanel = new VoucherOuterPanel();
            outerPanel.Width = this.Width;
            outerPanel.FirstRowHeight = DBL_FirstOuterRowHeight;
            outerPanel.SecondRowHeight = DBL_SecondOuterRowHeight;
            outerPanel.OwnerGrid = this;
            outerPanel.Background = ColorUtils.CreateSolidColorBrush("Green");
            outerPanel.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;

            outerPanel.AssistClick += OuterPanelAssistClick;

            // The bottom padding equals the panel's Height, so the bordered grid content ends
            // where the bottom-aligned panel begins.
            gridBorder.Padding = new Thickness(0, 0, 0, outerPanel.Height);
            // Inserting at index 0 puts the panel first among OuterGrid's children, so later
            // children draw over it where they overlap.
            OuterGrid.Children.Insert(0, outerPanel);
        }

        /// <summary>
        /// Returns early before initialization, so no footer is built or refreshed while columns
        /// and sizes are still unset.
        /// </summary>
        void VoucherGrid_SummaryChanged(object sender, EventArgs e)
        {
            if (!IsInitialized)
                return;
            OuterPanel.Refresh();
        }

        private void OuterPanelAssistClick(object sender, MouseButtonEventArgs e)
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the first Border child of OuterGrid. InitializeOuterPanel cannot pad the grid
        /// without it, so the absence of a Border throws.
        /// </summary>
        private Border GetGridBorder()
        {
            foreach (UIElement ui in OuterGrid.Children)
                if (ui is Border)
                    return ui as Border;
            throw new InvalidOperationException("没有找到Grid的边框，请联系平台开发人员。");
        }

        #endregion

    }
}
