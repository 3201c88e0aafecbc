/*
 * Draws the footer area under a voucher grid on a templated canvas: debit and credit totals
 * aligned under the grid's columns, the 合计 and 备注 captions, and caption/value pairs taken from the
 * grid's selected row. OnApplyTemplate finds the canvas part named "canvas", renders once and sets
 * IsInitialized; after that Refresh clears the canvas and rebuilds everything. The layout has two
 * rows whose heights come from FirstRowHeight and SecondRowHeight, and setting either one sets the
 * panel Height to their sum. AssistInfo maps the grid's field names to values of the selected row,
 * and clicking any value raises AssistClick.
 */
using System;
using Galbenia.Collections;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Common;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace Galbenia.Windows.Controls.Primitives
{
	public class VoucherOuterPanel : System.Windows.Controls.Control
	{
	    #region Constructor
		public VoucherOuterPanel()
		{
			// The default template is looked up by this type and must supply the canvas part.
			this.DefaultStyleKey = typeof(VoucherOuterPanel);
		}
		#endregion
		#region Fields
		/// <summary>
		/// Widths reserved for the 合计 caption left of the debit column and for the 备注 caption at
		/// the start of the second row; both feed the slot-width formulas below.
		/// </summary>
		private const double DBL_TotalTextWidth = 50;
		private const double DBL_RemarkTextWidth = 60;
		/// <summary>
		/// Created lazily from the grid and selected row, and replaced by Render on every draw.
		/// </summary>
		private AssistInfo info = null;
		private VoucherGrid ownerGrid = null;
		/// <summary>
		/// Both heights start at 0, so the panel Height stays 0 until they are set.
		/// </summary>
		private double firstRowHeight = 0;
		private double secondRowHeight = 0;
		private bool isInitialized = false;
		private FiscalControl crebitTotal = null;
		private FiscalControl debitTotal = null;
		private Canvas canvas = null;
		#endregion
		#region Properties
		public double FirstRowHeight
		{
			get { return firstRowHeight; }
			set 
			{
				this.firstRowHeight = value;
				this.RefreshPanelHeight();
			}
		}
		public double SecondRowHeight
		{
			get { return secondRowHeight; }
			set 
			{
				this.secondRowHeight = value;
				this.RefreshPanelHeight();
			}
		}
		public VoucherGrid OwnerGrid
		{
			get { return ownerGrid; }
			set { this.ownerGrid = value; }
		}
		private AssistInfo Info
		{
			get 
			{
				// On first access, info is built from the current selected row and stored through
				// the setter, so the second read returns the stored value.
				if (this.info == null)
				{
					this.Info = new AssistInfo(this.OwnerGrid, this.Data);
					return this.Info;
				}
				return this.info;
			}
			set
			{
				// Null is replaced by info over an empty HashObject, so the field is never null
				// after a set.
				if (value == null)
				{
					this.info = new AssistInfo(this.OwnerGrid, new HashObject());
				}
				else
				{
					this.info = value;
				}
			}
		}
		public Canvas Canvas
		{
			get { return this.canvas; }
		}
		public bool IsInitialized
		{
			get { return isInitialized; }
			private set { isInitialized = value; }
		}
		public FiscalControl DebitTotal
		{
			get { return debitTotal; }
		}
		public FiscalControl creditTotal
		{
			get
			{
				return crebitTotal;
			}
		}
		public IHashObject Data
		{
			// The grid's selected row is read on every access, so OwnerGrid must be set before any
			// render.
			get { return this.OwnerGrid.SelectedRowData; }
		}
		public double DownItemWidth
		{
			// Three equal slots across the second row after the 60-unit remark caption and 40
			// units of margin; for example, Width 700 gives (700 - 60 - 40) / 3 = 200.
			get { return (this.Width - DBL_RemarkTextWidth - 40) / 3; }
		}
		private double UpItemWidth
		{
			// Two equal slots in the first row, left of the 合计 caption; for example,
			// DebitColumnLeft 370 gives (370 - 50 - 20) / 2 = 150.
			get { return (this.OwnerGrid.DebitColumnLeft - DBL_TotalTextWidth - 20) / 2; }
		}
		#endregion
		#region Events
		public event MouseButtonEventHandler AssistClick;
		#endregion
		#region Methods
		private void RefreshPanelHeight()
		{
			this.Height = this.firstRowHeight + this.secondRowHeight;
		}
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// Every render draws into this canvas, so a template without a Canvas named "canvas"
			// throws.
			this.canvas = this.GetTemplateChild("canvas") as Canvas;
			if (this.canvas == null)
				throw new InvalidProgramException();

			// IsInitialized is set only after the first render, so any earlier call to Refresh
			// does nothing.
			this.Render();
			this.IsInitialized = true;
		}
		public void Refresh()
		{
			if (!this.IsInitialized)
			{
				return;
			}
			this.Render();
		}
		private void Render()
		{
			// Each render starts from an empty canvas and fresh info, so values from a previously
			// selected row do not stay. The totals are also recreated, which replaces what
			// DebitTotal and creditTotal return.
			this.Canvas.Children.Clear();
			this.Info = new AssistInfo(this.OwnerGrid, this.Data);
			this.RenderTotalText();
			this.RenderRemarkText();
			this.RenderDebitTotal();
            this.RenderCreditTotal();
			this.RenderVerticalCenterLine();
			this.RenderBillNO();
			this.RenderQuantity();
			this.RenderDate();
			this.RenderPrice();
			this.RenderProject();
			this.RenderDepartment();
			this.RenderPersonal();
			this.RenderCustom();
		}
		private void RenderVerticalCenterLine()
		{
			// Full-width cell spanning the first row with only top and bottom borders.
			FiscalControlCell control = new FiscalControlCell();
            control.Width = this.Width;
			control.Height = this.firstRowHeight;
			control.BorderBrush = ColorUtils.CreateSolidColorBrush("Black");
			control.BorderThickness = new Thickness(0, 1, 0, 1);

			this.Canvas.Children.Add(control);
		}
		private void RenderTotalText()
		{
			double width = DBL_TotalTextWidth;
			FiscalControlCell control = new FiscalControlCell();
			control.Width = width;
			control.Height = this.firstRowHeight;
			control.BorderBrush = ColorUtils.CreateSolidColorBrush("Black");
			control.BorderThickness = new Thickness(1, 0, 0, 0);
			control.Text = "合计";
			control.FontSize = 14;

			this.Canvas.Children.Add(control);
			// The caption's right edge meets the debit column's left edge, so 合计 ends where the
			// totals begin.
			Canvas.SetLeft(control, this.OwnerGrid.DebitColumnLeft - width);
		}
		private void RenderRemarkText()
		{
			double width = DBL_RemarkTextWidth;
			FiscalControlCell control = new FiscalControlCell();
			control.Width = width;
			control.Height = this.firstRowHeight;
			control.BorderBrush = ColorUtils.CreateSolidColorBrush("Black");
			control.BorderThickness = new Thickness(0,0,1,0);
			control.Text = "备注";
			control.FontSize = 12;

			this.Canvas.Children.Add(control);
			// Placed at the left edge, at the top of the second row.
			Canvas.SetTop(control, this.FirstRowHeight);
		}
		private void RenderDebitTotal()
		{
			// Sized to the grid's debit column and showing its footer value, placed one unit right
			// of the column's left edge.
			FiscalControl control = new FiscalControl(FiscalControlType.Cell,
				this.OwnerGrid.DebitColumn.Footer, 
				this.OwnerGrid.DebitColumn.ShowWidth, 
				this.FirstRowHeight);
            control.ShowZero = true;

			this.Canvas.Children.Add(control);
			// Kept so that DebitTotal exposes the control from the latest render.
			this.debitTotal = control;
			Canvas.SetLeft(control, this.OwnerGrid.DebitColumnLeft + 1);
		}
        private void RenderCreditTotal()
        {
            FiscalControl control = new FiscalControl(FiscalControlType.Cell,
                this.OwnerGrid.CreditColumn.Footer,
                this.OwnerGrid.CreditColumn.ShowWidth,
                this.FirstRowHeight);
            control.ShowZero = true;

            this.Canvas.Children.Add(control);
            Canvas.SetLeft(control, this.OwnerGrid.CreditColumnLeft + 1);
            // Exposed through the creditTotal property.
            this.crebitTotal = control;
        }
		private void RenderBillNO()
		{
            Context context;
            // Context is a struct passed by value, so every field is assigned here before the
            // call; this places the first-row left slot at (5, 5).
            context.Top = 5;
            context.Left = 5;
			context.Width = this.UpItemWidth;
			context.LabelWidth = 35;
			context.Label = this.Info.BillNOName;
			context.Text = this.Info.BillNO;
			this.CreateTextLabel(context);
		}
		private void RenderQuantity()
		{
			Context context;
			context.Top = 5;
			// The right slot is one slot width further along, for example 150 + 5 = 155.
			context.Left = UpItemWidth + 5;
			context.Width = this.UpItemWidth;
			context.LabelWidth = 35;
			context.Label = this.Info.QuantityName;
			context.Text = this.Info.Quantity;
			this.CreateTextLabel(context);
		}
		private void RenderDate()
		{
			Context context;
			// The second line of the first row starts halfway down that row.
			context.Top = this.firstRowHeight / 2 + 5;
			context.Left = 5;
			context.Width = this.UpItemWidth;
			context.LabelWidth = 35;
			context.Label = this.Info.DateName;
			context.Text = this.Info.Date;
			this.CreateTextLabel(context);
		}
		private void RenderPrice()
		{
			Context context;
			context.Top = this.firstRowHeight / 2 + 5;
			context.Left = UpItemWidth + 5;
			context.Width = this.UpItemWidth;
			context.LabelWidth = 35;
			context.Label = this.Info.PriceName;
			context.Text = this.Info.Price;
			this.CreateTextLabel(context);
		}
		private void RenderProject()
		{
			Context context;
			context.Top = this.FirstRowHeight + 5;
			// 65 is 5 past the 60-unit 备注 caption, the same offset the other second-row slots use.
			context.Left = 65;
			context.Width = this.DownItemWidth;
			context.LabelWidth = 35;
			context.Label = this.Info.ProjectName;
			context.Text = this.Info.Project;
			this.CreateTextLabel(context);
		}
		private void RenderDepartment()
		{
			Context context;
			context.Top = this.FirstRowHeight + 5;
			// With DownItemWidth 200 this is 60 + 200 + 5 = 265; the next slot adds one more
			// width, giving 465.
			context.Left = DBL_RemarkTextWidth + DownItemWidth + 5;
			context.Width = this.DownItemWidth;
			context.LabelWidth = 35;
			context.Label = this.Info.DepartmentName;
			context.Text = this.Info.Department;
			this.CreateTextLabel(context);
		}
		private void RenderPersonal()
		{
			Context context;
			context.Top = this.FirstRowHeight + 5;
			context.Left = DBL_RemarkTextWidth + DownItemWidth * 2 + 5;
			context.Width = this.DownItemWidth;
			context.LabelWidth = 35;
			context.Label = this.Info.PersonalName;
			context.Text = this.Info.Personal;
			this.CreateTextLabel(context);
		}
		private void RenderCustom()
		{
			Context context;
			// Placed in the second half of the second row, under the project slot.
			context.Top = this.FirstRowHeight + this.SecondRowHeight/2 + 5;
			context.Left = 65;
			context.Width = this.DownItemWidth;
			context.LabelWidth = 35;
			context.Label = this.Info.CustomerName;
			context.Text = this.Info.Customer;
			this.CreateTextLabel(context);
		}
		private void CreateTextLabel(Context context)
		{
			// The caption sits at Left and is LabelWidth wide; the value starts at TextLeft and
			// takes the rest of Width, for example 150 - 35 = 115.
			TextBlock textBlock = new TextBlock();
			textBlock.Width = context.LabelWidth;
			textBlock.Text = context.Label;
			this.Canvas.Children.Add(textBlock);
			Canvas.SetLeft(textBlock, context.Left);
			Canvas.SetTop(textBlock, context.Top);

			textBlock = new TextBlock();
			textBlock.Width = context.Width - context.LabelWidth;
			textBlock.Text = context.Text;
			textBlock.Foreground = ColorUtils.CreateSolidColorBrush("Blue");
            // Only value blocks forward clicks, and AssistClick receives the panel as sender
            // instead of the text block.
            textBlock.MouseLeftButtonDown += new MouseButtonEventHandler(this.TextMouseDown);
			this.Canvas.Children.Add(textBlock);
			Canvas.SetTop(textBlock, context.Top);
			Canvas.SetLeft(textBlock, context.TextLeft);
		}
		private void TextMouseDown(object sender, MouseButtonEventArgs e)
		{
			MouseButtonEventHandler handler = this.AssistClick;
			if (null != handler)
			{
				handler(this, e);
			}
		}
		#endregion

		#region AssistInfo
		/// <summary>
		/// Pairs fixed Chinese captions with values read from one row's data, using the field names
		/// configured on the grid.
		/// </summary>
		private class AssistInfo
		{
			private IHashObject data;
			private VoucherGrid ownerGrid;
			public AssistInfo(VoucherGrid ownerGrid, IHashObject data)
			{
				this.ownerGrid = ownerGrid;
				this.data = data;
			}
			public IHashObject Data
			{
				get
				{
                    // Missing data yields an empty HashObject, so every value read calls GetValue
                    // on an object, never on null.
                    if (this.data == null)
                    {
                        return new HashObject();
                    }

					return this.data;
				}
			}
			public VoucherGrid OwnerGrid
			{
				get { return ownerGrid; }
			}
			public string BillNOName
			{
				get { return "编号"; }
			}
			public string BillNO
			{
                get { return this.Data.GetValue<string>(this.ownerGrid.BillNOField); }
			}
			public string QuantityName
			{
				get { return "数量"; }
			}
			public string Quantity
			{
                get { return this.Data.GetValue<string>(this.OwnerGrid.QuantityField); }
			}
			public string DateName
			{
				get { return "日期"; }
			}
			public string Date
			{
                get { return this.Data.GetValue<string>(this.OwnerGrid.DateField); }
			}
			public string PriceName
			{
				get { return "单价"; }
			}
			public string Price
			{
                get { return this.Data.GetValue<string>(this.OwnerGrid.PriceField); }
			}
			public string ProjectName
			{
				get { return "项目"; }
			}
			public string Project
			{
                get { return this.Data.GetValue<string>(this.OwnerGrid.ProjectField); }
			}
			public string DepartmentName
			{
				get { return "部门"; }
			}
			public string Department
			{
                get { return this.Data.GetValue<string>(this.OwnerGrid.DepartmentField); }
			}
			public string PersonalName
			{
				get { return "个人"; }
			}
			public string Personal
			{
                get { return this.Data.GetValue<string>(this.OwnerGrid.PersonalField); }
			}
			public string CustomerName
			{
				get { return "客户"; }
			}
			public string Customer
			{
                get { return this.Data.GetValue<string>(this.OwnerGrid.CustomerField); }
			}
		}
		#endregion
		#region Context
		/// <summary>
		/// Layout for one caption/value pair; TextLeft gives the value's x position, for example
		/// Left 5 + LabelWidth 35 = 40.
		/// </summary>
		private struct Context
		{
			public double Top;
			public double Left;
			public double Width;
			public double LabelWidth;
			public string Label;
			public string Text;

			public double TextLeft
			{
				get { return this.Left + this.LabelWidth; }
			}
		}
		#endregion
	}
}
