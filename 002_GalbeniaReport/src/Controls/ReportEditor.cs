/*
 * Hosts the report designer canvas: it holds ReportControls built from the current page's
 * ReportElements and divides the page into horizontal bands with draggable divider lines. It also
 * handles selection, moving, resizing, copy and paste, format painting and z-order. Each position
 * is stored twice, in millimetres on the ReportElement and in pixels as Canvas.Left/Top, and the
 * code converts between the two through Screen or the 25.4/Dpi formula. hashSaveShowTable maps
 * each shown band to an AreaFrameworkElementCellection that holds the band's top line and a
 * snapshot of the controls lying in it. SetArea, SaveControlIntoBand and SetDisabledAreas rebuild
 * this state in a fixed order after each reload. Grid mouse handlers drive a MouseState machine,
 * and every content change goes through RaiseContentChange, which also stores an undo step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Ink;
using Galbenia.Report.Controls.CustomEvent;
using Galbenia.Report.Elements;
using Galbenia.Report.Devices;
using Galbenia.Report.Common;
using Galbenia.Report.Kernel;
using Galbenia.Windows.Controls;
using Message = Galbenia.Windows.Common.MessageBox;
using Galbenia.Windows.Common;
using System.Windows.Shapes;
using Galbenia.Windows;
using Galbenia.Serialization.Xml;
using Galbenia.Common;
using Galbenia.Data;
using Page = Galbenia.Report.Elements.Page;

namespace Galbenia.Report.Controls
{
    public  class ReportEditor : ReportControlBase
    {
        #region Constant Definitions
        /// <summary>
        /// Stroke colour of the rubber-band selection rectangle drawn by CreateSelectRectangle.
        /// </summary>
        private const string AREA_COLOR_STRING = "#898989";
        /// <summary>
        /// Pixel size of the stop-cursor image and the basis for centring it on the pointer;
        /// SetArea also uses it as a factor in the default report header and footer height.
        /// </summary>
        private const double cursorImgSize = 30;
        #endregion

        #region Field Definitions

        /// <summary>
        /// Template parts resolved in Initialize; they are null until OnApplyTemplate has run, so
        /// every method that touches the canvas needs the template applied first.
        /// </summary>
        private Canvas canvas;
        private Screen screen;
        private Grid grid;
        private Border border;
        /// <summary>
        /// Top lines of the shown bands in layout order. MouseMoveState skips index 0 when looking
        /// for a draggable line, and JudgeControlIsInPageDetail uses the entry after the detail
        /// line as the detail bottom.
        /// </summary>
        private List<Line> areaLine = new List<Line>();
        /// <summary>
        /// Band line currently under the pointer, set by MouseMoveState; a left press starts a
        /// divider drag on it, and ChangeControlSizeAndPosition clears it once a band change has
        /// been applied.
        /// </summary>
        private Line tpDragLine;
        /// <summary>
        /// Active divider drag. It is replaced on each line press and finished on mouse up, on
        /// leaving the grid, or when a new line press begins.
        /// </summary>
        private DragXLine dragXLine;
        /// <summary>
        /// Rubber-band rectangle; it exists from a press on empty space until the next left button
        /// release.
        /// </summary>
        private Rectangle rectangle;
        /// <summary>
        /// Every ReportControl shown for the current page. AppendReportControl and
        /// RemoveReportControl keep it in step with canvas.Children and the page's Elements.
        /// </summary>
        private ReportControlCollection controls = new ReportControlCollection();
        /// <summary>
        /// Only shown bands have an entry; a missing key means the band is hidden or unsupported,
        /// which is why most loops check ContainsKey first.
        /// </summary>
        private IDictionary<BandKind, AreaFrameworkElementCellection> hashSaveShowTable = new Dictionary<BandKind, AreaFrameworkElementCellection>();
        private ReportEditorArea reportEditorArea;
        /// <summary>
        /// Decides which BandKinds the current report kind supports; LoadStyle rebuilds it for the
        /// loaded report's kind.
        /// </summary>
        private ReportEditorConfig config;
        private MouseState mouseState = MouseState.None;
        /// <summary>
        /// Corner where the rubber band started; ChangeSelectRectangle measures the rectangle's
        /// size from it.
        /// </summary>
        private System.Windows.Point mouseLeftDownPoint = new System.Windows.Point();
        bool isShowTitle = true;

        /// <summary>
        /// Current selection; a table may stay in it while other controls are deselected (see
        /// CannelSelectedControls).
        /// </summary>
        ReportControlCollection selectedControls = new ReportControlCollection();
        XmlSerializer xmlSerializer = new XmlSerializer();
        /// <summary>
        /// XML of the last copied elements. It is replaced only when a copy yields at least one
        /// non-table control, so an empty copy keeps the previous clipboard.
        /// </summary>
        List<string> copySerializedControls = new List<string>();
        /// <summary>
        /// Undo and redo store. RaiseContentChange saves a step each time, and the ReDoReport
        /// handler reloads the step it points to.
        /// </summary>
        HandleStep reportHandleStep=new HandleStep();

        //拖动控件产生的事件及变量
        private bool isDragControlMode;
        /// <summary>
        /// Control pressed under the pointer, assigned through the SelectedReportControl property;
        /// gridAndRectangle_MouseLeftButtonUp resets it to null.
        /// </summary>
        private ReportControl selectedReportControl;
        /// <summary>
        /// Last pointer position in canvas pixels. Resize and drag offsets are measured from it,
        /// and it is reset to (0,0) on mouse up.
        /// </summary>
        System.Windows.Point mousePosition;
        /// <summary>
        /// Pixel position of the pressed control when a drag began; it is passed to every DragMove
        /// and DragFinished handler.
        /// </summary>
        System.Windows.Point dragStartedPosition;

        List<Rectangle> disabledAreas = new List<Rectangle>();
        AlignLine alignLine;

        Galbenia.Windows.Controls.Image stopCursorImg = new Galbenia.Windows.Controls.Image();
        Galbenia.Windows.Controls.Image formatPaintImg = new Galbenia.Windows.Controls.Image();
        Galbenia.Windows.Controls.Image addControlImg = new Galbenia.Windows.Controls.Image();
       
        /// <summary>
        /// Popup menu child of the canvas; it is added back after every canvas.Children.Clear().
        /// </summary>
        PopupMenu popMenu = new PopupMenu();

        /// <summary>
        /// Page background picture; RenderBackground keeps it at index 0 of the canvas, beneath
        /// everything else.
        /// </summary>
        System.Windows.Controls.Image backgroundImage = new System.Windows.Controls.Image();

        /// <summary>
        /// Tracked through KeyDown and KeyUp; while it is true, a click toggles one control instead
        /// of replacing the selection.
        /// </summary>
        private bool isCtrlKeyDown = false;
        /// <summary>
        /// Set on a press over a control and cleared by the first control drag move or by release.
        /// Together with trackingMouseMove it tells DragMove whether to resize, and tells release
        /// whether a plain click happened.
        /// </summary>
        private bool hadActualMove = false;
        /// <summary>
        /// Format painter source, chosen in FormatPaint; for a table the source is one of its cells
        /// (sourceFormatCell).
        /// </summary>
        private ReportControl sourceFormatControl = null;
        private Cell sourceFormatCell = null;

        #endregion

        public ReportEditor()
        {
            base.DefaultStyleKey = typeof(ReportEditor);

            // Column and row counts at construction are the baseline from which
            // ChangeOthersSizeAndPosByPageChange rescales element positions.
            pageOriColumns = Engine.Instance.Template.PageSettings.PageColumns;
            pageOriRows = Engine.Instance.Template.PageSettings.PageRows;
            
            // On undo or redo, the current step's XML is loaded with isRaiseContentChange false,
            // so restoring a step does not save a new step. The selection is then emptied.
            reportHandleStep.ReDoReport += new ReDoReportEventHandler((object sender, ReDoReportEventArgs e)=> 
            {
                string reportStyle = reportHandleStep.CurrentDetail;
                Galbenia.Report.Elements.Report report = xmlSerializer.Deserialize<Galbenia.Report.Elements.Report>(reportStyle);
                LoadStyle(report, false);
                selectedControls.Clear();
                RaiseSelectChange();
                // Refreshes listeners of the table's toolbar state after a step is restored, and
                // only when both the table and a TableClick delegate exist.
                if (this.TableControl != null&&TableClick!=null) TableClick(this.TableControl, new TableClickEventArgs());
            });
            config = new ReportEditorConfig(Engine.Instance.Template.ReportKind);
        }

        #region Normal Properties

        public HandleStep ReportHandleStep { get { return reportHandleStep; } }

        internal PopupMenu PopMenu { get { return popMenu; } }
        /// <summary>
        /// Both setters return early on an unchanged value, so ShowTableLine runs only on a real
        /// change. alignLine must exist, which means Initialize has run.
        /// </summary>
        internal bool IsShowTableLines
        {
            get { return alignLine.IsShowGriddingLines; }
            set
            {
                if (alignLine.IsShowGriddingLines == value) return;
                alignLine.IsShowGriddingLines = value;
                alignLine.ShowTableLine();
            }
        }

        internal double GriddingSize
        {
            get { return alignLine.GriddingSize; }
            set
            {
                if (alignLine.GriddingSize == value) return;
                alignLine.GriddingSize = value;
                alignLine.ShowTableLine();
            }
        }

        internal bool IsShowTitle
        {
            get { return isShowTitle; }
            set
            {
                if (isShowTitle == value) return;
                isShowTitle = value;
                ShowTitle();
            }
        }

        internal ReportControlCollection SelectedControls { get { return selectedControls; } }

        internal IList<string> CopySerializedControls { get { return copySerializedControls; } }

        internal Screen Screen { get { return screen; } }

        internal Grid Grid { get { return grid; } }

        internal Canvas Canvas { get { return canvas; } }

        internal ReportControlCollection Controls { get { return controls; } }

        internal ReportControl SelectedReportControl { get { return selectedReportControl; } set { selectedReportControl = value; } }

        internal TableControl TableControl { get { return controls.Table; } }

        /// <summary>
        /// Builds a new context around this editor on every read, so each event carries its own
        /// instance.
        /// </summary>
        protected ReportEditorContex Contex { get { return new ReportEditorContex(this); } }

        internal ReportEditorConfig Config { get { return config; } }

        #endregion

        #region Event ContentChange

        public event ContentChangeEventHandler ContentChange;
        public event ContentChangeEventHandler SelectChange;

        /// <summary>
        /// A plain delegate field, not an event. InitializeTableControl adds its value at that
        /// moment to the table's TableClick, so handlers assigned after the table is created are
        /// not forwarded to it.
        /// </summary>
        public TableClickEventHandler TableClick = null;

        public event DragSelectRectangleInTableChangeToolEventHandler DragSelectRectangleInTableChangeTool;

        public event AfterFormatPaintEventHandler AfterFormatPaint;
        public delegate void AfterFormatPaintEventHandler();

        public event AfterAddControlEventHandler AfterAddControl;
        public delegate void AfterAddControlEventHandler();

        #endregion

        #region Drag Event

        public event DragControlEventHandler DragStarted;

        public event DragControlEventHandler DragMove;

        public event DragControlEventHandler DragFinished;
        #endregion

        #region Methods

        private bool isChangeTable = false;
        public bool IsChangeTable
        {
            get
            {
                return isChangeTable;
            }
            set
            {
                isChangeTable = value;
            }
        }

        /// <summary>
        /// Initialize needs the template parts, so it can only run after base.OnApplyTemplate.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Initialize();
        }

        /// <summary>
        /// Rebuilds the editor from an XML copy of the template and re-adds all elements.
        /// SaveControlIntoBand first records each control's offset inside its old band. SetArea
        /// then lays out the bands, and ChangeControlPosition moves the controls to keep those
        /// offsets. The closing SaveControlIntoBand records membership against the new band
        /// positions.
        /// </summary>
        internal void ReLoadReportEditor(bool isChangeTable)
        {
            this.isChangeTable = isChangeTable;
            Engine.Instance.Dataset.GenerateExpression();
            // ResetTableElementSize reads the isChangeTable field set just above, so the table is
            // forced to the column width only on this path.
            if (isChangeTable) ChangeTableWidthByPageChange();
            // The template is serialized after GenerateExpression, so the copy carries the
            // regenerated expressions.
            string xml = xmlSerializer.Serialize(Engine.Instance.Template);
            ReSetEngine(xmlSerializer.Deserialize<Galbenia.Report.Elements.Report>(xml));
            SetDisabledAreas();//非用户区域
            foreach (ReportElement reportElement in Engine.Instance.Template.CurrentPage.Elements)
            {
                AppendReportElement(reportElement, false);
            }
            SaveControlIntoBand();//新增控件归类到可用区域
            alignLine.SetLinesPosition();//重新设置对齐虚拟线位置
            SetArea();//设置区 
            alignLine.ShowTableLine();//设置虚拟线位置开关
            ShowTitle();
            SetDisabledAreas();//重新设置非用户区域
            ChangeControlPosition();
            ChangeOtherPageControlPosition();
            SaveControlIntoBand();//重新对齐区域
            RaiseContentChange();
        }

        /// <summary>
        /// Picks a default report object by report kind. The current kind and PageSettings are
        /// copied onto it, so a new style keeps the page setup.
        /// </summary>
        internal void CreateNewReportStyle()
        {
            Galbenia.Report.Elements.Report report = null;
            switch (Engine.Instance.Template.ReportKind)
            {
                case ReportKind.AcountReport:
                    report = Galbenia.Report.Elements.Report.AccountReportDefaultInstance;
                    break;
                case ReportKind.LabelReport:
                case ReportKind.OverprintReport:
                case ReportKind.DistributingReport:
                    report = Galbenia.Report.Elements.Report.LableReportDefaultInstance;
                    break;
                case ReportKind.DetailSpliteColumnReport:
                case ReportKind.StandardReport:
                    report = Galbenia.Report.Elements.Report.StandardReportDefaultInstance;
                    break;
            }
            report.ReportKind = Engine.Instance.Template.ReportKind;
            report.PageSettings = Engine.Instance.Template.PageSettings;
            SetDisabledAreas();//非用户区域
            LoadStyle(report);
            SetArea();
        }

        /// <summary>
        /// 根据现在的区域，重新设置控件所在区和位置
        /// </summary>
        private void ChangeControlPosition()
        {
            // Only BandKind values 0 to 4 are visited. Each control's stored pixel offset in its
            // band is turned back into millimetres against the band's current Y, clamped by
            // SetReportElement, and then placed on the canvas.
            for (int i = 0; i < 5; i++)
            {
                BandKind bandKind = (BandKind)i;
                if (!hashSaveShowTable.ContainsKey(bandKind)) continue;
                AreaFrameworkElementCellection areaFrameworkElementCellection = hashSaveShowTable[bandKind];
                Point p;
                foreach (ReportControl reportControl in areaFrameworkElementCellection.ControlsInBandArea.Keys)
                {
                    p = areaFrameworkElementCellection.ControlsInBandArea[reportControl];
                    reportControl.ReportElement.X = Screen.XPixieToMM(p.X);
                    // Example: a stored offset of 12 pixels in a band now starting at 30 mm gives
                    // Y = 30 + YPixieToMM(12).
                    reportControl.ReportElement.Y = areaFrameworkElementCellection.AreaBand.Y + Screen.YPixieToMM(p.Y);
                    SetReportElement(areaFrameworkElementCellection.AreaBand.Y, areaFrameworkElementCellection.AreaBand.Height, reportControl.ReportElement);

                    Canvas.SetLeft(reportControl, p.X);
                    Canvas.SetTop(reportControl, Screen.MMToYPixie(reportControl.ReportElement.Y));
                }
            }
        }

        /// <summary>
        /// 根据区域页眉，页脚跨度大小，调整其它页面控件所在区和位置
        /// </summary>
        private void ChangeOtherPageControlPosition()
        {
            // Lays out the bands again on every page except the current one, top to bottom. Page
            // header takes MarginTop and page footer takes MarginBottom. Report header and detail
            // are scaled by elementMarginHeightSpace, and report footer takes what is left of the
            // printable height. Each call returns the height it used, and relY adds these up down
            // the page.
            double bandHeight;
            List<ReportElement> reportElementLists;
            double pageWidth, relY, elementMarginHeightSpace;

            foreach (Page page in Engine.Instance.Template.Pages)
            {
                if (page == Engine.Instance.Template.CurrentPage) continue;
                // Bottom edge of the page footer, in millimetres, is taken as the total height the
                // old layout used.
                bandHeight = page.Bands[BandKind.PageFooter].Y + page.Bands[BandKind.PageFooter].Height;
                reportElementLists = new List<ReportElement>();
                foreach (var element in page.Elements)
                {
                    reportElementLists.Add(element);
                }
                relY = 0;
                // Despite its name, pageWidth holds the printable height: page height minus top
                // and bottom margins.
                pageWidth = Engine.Instance.Template.PageSettings.PageHeight - Engine.Instance.Template.PageSettings.MarginTop - Engine.Instance.Template.PageSettings.MarginBottom;
                // Scale from the old band heights to the printable height. Example: printable 250,
                // footer bottom 280, footer height 20 and report header 10 give 250 / (280 - 20 -
                // 10) = 1.0.
                elementMarginHeightSpace = pageWidth / (bandHeight - page.Bands[BandKind.PageFooter].Height - page.Bands[BandKind.ReportHeader].Height);
                relY += AdjustControlPositionByBand(page.Bands[BandKind.PageHeader], reportElementLists, Engine.Instance.Template.PageSettings.MarginTop, relY);
                relY += AdjustControlPositionByBand(page.Bands[BandKind.ReportHeader], reportElementLists, elementMarginHeightSpace * page.Bands[BandKind.ReportHeader].Height, relY);
                relY += AdjustControlPositionByBand(page.Bands[BandKind.PageDetail], reportElementLists, elementMarginHeightSpace * page.Bands[BandKind.PageDetail].Height, relY);
                // Report footer gets the printable height minus what the header and detail bands
                // have already used below MarginTop.
                relY += AdjustControlPositionByBand(page.Bands[BandKind.ReportFooter], reportElementLists, pageWidth - (relY - Engine.Instance.Template.PageSettings.MarginTop), relY);
                relY += AdjustControlPositionByBand(page.Bands[BandKind.PageFooter], reportElementLists, Engine.Instance.Template.PageSettings.MarginBottom, relY);
            }
        }

        /// <summary>
        /// A hidden band takes no height and leaves its elements in the list.
        /// </summary>
        private double AdjustControlPositionByBand(Band band,List<ReportElement> lists,double heightPix,double YPix)
        {
            if (!band.IsVisible) return 0;
            // tmpLists is the caller's list, not a copy, so claimed elements disappear for the
            // bands handled after this one.
            List<ReportElement> tmpLists = lists;
            for (int j = 0; j < tmpLists.Count; j++)
            {
                // Membership uses the band's old Y and Height, inclusive at both ends. Elements
                // are only clamped into the new range, not shifted by the band's move.
                if (band.Y <=tmpLists[j].Y&& tmpLists[j].Y <= band.Y+band.Height)
                {
                    SetReportElement(YPix, heightPix, tmpLists[j]);
                    // After RemoveAt, j-- keeps the index on the element that slid into slot j.
                    tmpLists.RemoveAt(j);
                    j--;
                }
            }
            band.Height = heightPix;
            band.Y = YPix;
            return heightPix;
        }

        /// <summary>
        /// Clamps an element in millimetres: vertically into [bandY, bandY + bandHeight],
        /// horizontally onto the page width.
        /// </summary>
        private void SetReportElement(double bandY, double bandHeight, ReportElement reportElement)
        {
            // Only a top past the band end is moved, and it is moved so the element's bottom meets
            // the band end. Example: band 30..60, Y 70, height 10 gives Y 50. A top inside the
            // band stays even if the bottom overflows.
            if (reportElement.Y > bandY+bandHeight)
            {
                reportElement.Y = bandY + bandHeight - reportElement.Height;
            }
            // Runs after the first check, so an element taller than the band ends up at bandY.
            if (reportElement.Y < bandY)
            {
                reportElement.Y = bandY;
            }
            // Example: page width 200, X 190 and width 20 give X 180.
            if (reportElement.X + reportElement.Width > Engine.Instance.Template.PageSettings.PageWidth)
            {
                reportElement.X = Engine.Instance.Template.PageSettings.PageWidth - reportElement.Width;
            }
            if (reportElement.X < 0)
            {
                reportElement.X = 0;
            }
        }

        /// <summary>
        /// 删除指定的区域
        /// </summary>
        internal void IsShowArea(bool isShow, BandKind reportRowType)
        {
            IsShowArea(isShow, reportRowType, true);
            // Runs after SetArea has added the band lines again, so the lines and other helper
            // children end up beneath the report controls.
            RegroupCanvas();
        }

        /// <summary>
        /// 获取当前风格
        /// </summary>
        /// <returns></returns>
        internal Galbenia.Report.Elements.Report GetCurrentStyleReport()
        {
            return Engine.Instance.Template;
        }

        /// <summary>
        /// 设置新风格
        /// </summary>
        /// <param name="report"></param>
        internal void LoadStyle(Galbenia.Report.Elements.Report report)
        {
            LoadStyle(report, true);
        }

        private void LoadStyle(Galbenia.Report.Elements.Report report, bool isRaiseContentChange)
        {
            // Expressions are regenerated and hashSaveShowTable is rebuilt before ReSetEngine
            // swaps in the new pages, so ReSetBand reads band visibility from the page that is
            // current at this moment.
            Engine.Instance.Dataset.GenerateExpression();
            ReSetBand();
            config = new ReportEditorConfig(report.ReportKind);
            // ReSetEngine clears the canvas and controls, so the elements added below are the only
            // ones shown.
            ReSetEngine(report);
            SetDisabledAreas();
            foreach (ReportElement reportElement in Engine.Instance.Template.CurrentPage.Elements)
            {
                AppendReportElement(reportElement, false);
            }
            alignLine.SetLinesPosition();
            // The loaded page's own band positions are used here; the parameterless SetArea would
            // compute default positions instead.
            SetArea(Engine.Instance.Template.CurrentPage.Bands);
            alignLine.ShowTableLine();
            ShowTitle();
            // Membership is saved after SetArea, so offsets are measured from the final band
            // positions.
            SaveControlIntoBand();
            if (isRaiseContentChange) RaiseContentChange();
        }

        /// <summary>
        /// Swaps the canvas to another page. The controls are taken out of controls first,
        /// because canvas.Children.Clear() alone would leave them tracked.
        /// </summary>
        internal void LoadPage(Page page)
        {
            controls.Clear();
            canvas.Children.Clear();
            // Clear removed the popup menu, so it is added again first.
            canvas.Children.Add(popMenu);
            ReSetBand();
            foreach (ReportElement reportElement in page.Elements)
            {
                AppendReportElement(reportElement, false);
            }
            alignLine.SetLinesPosition();
            // A page without bands gets the computed default layout; otherwise its stored bands
            // are used.
            if (page.Bands.Count == 0)
                SetArea();
            else
                SetArea(page.Bands);
            alignLine.ShowTableLine();
            ShowTitle();
            alignLine.ShowTableLine();
            SaveControlIntoBand();
        }

        internal ReportControlCollection SelectAllControls()
        {
            selectedControls.Clear();
            foreach (ReportControl control in controls)
            {
                selectedControls.Add(control);
                ReportElement.SetSelected(control, true);
                // A table is shown as selected by selecting all its cells instead of drawing the
                // selection border.
                if (!(control is TableControl)) control.SetReportControlBorderBush(true);
                else (control as TableControl).SelectedAllCells(true);
            }
            RaiseSelectChange();
            return selectedControls;
        }

        /// <summary>
        /// Returns the control that follows the last selected one in controls order, never a table.
        /// </summary>
        internal ReportControl GetLastSelectedControlIsNextControl()
        {
            // An empty editor gives null; an empty selection gives the first control.
            if (controls.Count == 0) return null;
            ReportControl nextControl = controls[0];
            if (selectedControls.Count == 0) return nextControl;
         
            int i = 1;
            while (i < controls.Count)
            {
                // A table at index i is skipped without checking its predecessor, so a control
                // placed just before a table never leads anywhere.
                if (controls[i] is TableControl)
                {
                    i++;
                    continue;
                }
                // Example: controls A, B, C with B selected last give C. With C selected last no
                // match is found and A is returned, which wraps around.
                if (selectedControls[selectedControls.Count - 1] == controls[i - 1])
                {
                    nextControl = controls[i];
                    break;
                }
                i++;
            }
            return nextControl;
        }

        /// <summary>
        /// Applies each side's value to every selected text control; a null argument keeps that
        /// side as it is.
        /// </summary>
        internal void SetTextControlBorderVisible(bool? valueLeft, bool? valueTop, bool? valueRight, bool? valueBottom)
        {
            for (int i = 0; i < controls.Count; i++)
            {
                TextControl textControl = controls[i] as TextControl;
                if (textControl == null || !ReportElement.GetSelected(textControl)) continue;

                // Reads the current side flag through .Value, so each side's flag must be non-null
                // for every selected text control.
                textControl.LeftLineVisible = GetNullAbleValue<bool>(valueLeft, textControl.LeftLineVisible.Value);
                textControl.RightLineVisible = GetNullAbleValue<bool>(valueRight, textControl.RightLineVisible.Value);
                textControl.TopLineVisible = GetNullAbleValue<bool>(valueTop, textControl.TopLineVisible.Value);
                textControl.BottomLineVisible = GetNullAbleValue<bool>(valueBottom, textControl.BottomLineVisible.Value);

                textControl.RenderControl();
            }
        }

        internal void SetTextControlBorderWidth(int width)
        {
            for (int i = 0; i < controls.Count; i++)
            {
                TextControl textControl = controls[i] as TextControl;
                if (textControl == null || !ReportElement.GetSelected(textControl)) continue;
                textControl.LineWidth = width;
                textControl.RenderControl();
            }
        }

        private static T GetNullAbleValue<T>(T? nullAbleValue, T elseValue) where T : struct
        {
            if (nullAbleValue.HasValue)
            {
                return nullAbleValue.Value;
            }
            return elseValue;
        }

        /// <summary>
        /// 重置控件大小
        /// </summary>
        /// <param name="size"></param>
        internal void SetControlSize(int size)
        {
            // Grows or shrinks every selected control by size millimetres in both directions.
            foreach (ReportControl control in controls)
            {
               
                if (!ReportElement.GetSelected(control)) continue;
                //控件的新尺寸 

                double newWidth, newHeight;
                newWidth = control.ReportElement.Width + size;//先加，判断偏离值再修改size,加的原因是由于除双可能的偏移错误
                newHeight = control.ReportElement.Height + size;
                // Sizes never drop below 0.5, and they are capped so the right and bottom edges
                // stay on the page. Example: page width 200, X 185, width 20, size 5 gives 25,
                // which is capped to 15.
                if (newWidth <= 0) newWidth = 0.5;
                if (newWidth + control.ReportElement.X > Engine.Instance.Template.PageSettings.PageWidth) newWidth = Engine.Instance.Template.PageSettings.PageWidth - control.ReportElement.X;
                if (newHeight <= 0) newHeight = 0.5;
                if (newHeight + control.ReportElement.Y > Engine.Instance.Template.PageSettings.PageHeight) newHeight = Engine.Instance.Template.PageSettings.PageHeight - control.ReportElement.Y;
                control.ReportElement.Width = newWidth;
                control.ReportElement.Height = newHeight;

                control.RenderControl();
            }
        }

        /// <summary>
        /// 复制和剪切命令
        /// </summary>
        /// <param name="isCutMode">true-剪切,false-复制,默认false</param>
        internal void CopySelectedControls(bool isCutMode)
        {
            //这里将工具栏与编辑器分开，是为了方便以后切换编辑器
            IList<string> serializedControls = GetSelectControlsList();
            // GetSelectControlsList skips tables, so a selection of only tables copies nothing and
            // leaves the clipboard as it was.
            if (serializedControls.Count == 0) return;
            copySerializedControls.Clear();
            copySerializedControls.AddRange(serializedControls);
            // Cut passes true, so tables are never deleted by a cut, just as they are never
            // copied.
            if (isCutMode)
            {
                DeleteSelectedControl(true);
            }
        }

        private IList<string> GetSelectControlsList()
        {
            IList<string> serializedControls = new List<string>();
            foreach (ReportControl control in SelectedControls)
            {
                // Tables are never serialized into the clipboard.
                if (control is TableControl) continue;
                serializedControls.Add(xmlSerializer.Serialize(control.ReportElement));
            }
            return serializedControls;
        }

        private void RemoveReportControl(ReportControl control)
        {
            // A table is cleared before it is taken off the canvas.
            if (control is TableControl) ((TableControl)control).Clear();
            // Each removal first checks membership, so removing a control that is only partly
            // registered is harmless.
            if (canvas.Children.Contains((FrameworkElement)control))
            {

                canvas.Children.Remove((FrameworkElement)control);
            }
            if (controls.Contains(control))
            {
                controls.Remove(control);
            }
            ReportElement reportElement = control.ReportElement;
            if (Engine.Instance.Template.CurrentPage.Elements.Contains(reportElement))
            {
                Engine.Instance.Template.CurrentPage.Elements.Remove(reportElement);
            }
        }

        /// <summary>
        /// Mirror of RemoveReportControl: adds to canvas.Children, controls and the page's
        /// Elements, each only if it is missing, so calling it twice creates no duplicates.
        /// </summary>
        private void AppendReportControl(ReportControl control)
        {
            if (!canvas.Children.Contains((FrameworkElement)control))
            {
                canvas.Children.Add((FrameworkElement)control);
            }
            if (!controls.Contains(control))
            {
                controls.Add(control);
            }
            ReportElement reportElement = control.ReportElement;
            if (!Engine.Instance.Template.CurrentPage.Elements.Contains(reportElement))
            {
                Engine.Instance.Template.CurrentPage.Elements.Add(reportElement);
            }
        }

        internal void CtrlVControl()
        {
            if (copySerializedControls.Count == 0) return;
            foreach (string reportElementXml in copySerializedControls)
            {
                // Each paste builds a fresh element from the stored XML, so repeated pastes give
                // independent copies at the copied millimetre position.
                ReportElement reportElement = xmlSerializer.Deserialize<ReportElement>(reportElementXml);
                AppendReportElement(reportElement, false);    
            }
            // One ContentChange, and so one undo step, for the whole paste; the per-element calls
            // pass false.
            RaiseContentChange();
        }

        internal void CtrlBControl()
        {
            // CtrlB, CtrlI and CtrlU each pass a different one of the three flags as true and
            // raise one ContentChange.
            selectedControls.SetTextControlStyle(true, false, false);
            RaiseContentChange();
        }

        internal void CtrlIControl()
        {
            selectedControls.SetTextControlStyle(false, true, false);
            RaiseContentChange();
        }

        internal void CtrlUControl()
        {
            selectedControls.SetTextControlStyle(false, false, true);
            RaiseContentChange();
        }

        /// <summary>
        /// 删除已执行选择的控件
        /// </summary>
        internal void DeleteSelectedControl()
        {
            DeleteSelectedControl(false);
        }

        private void DeleteSelectedControl(bool isIgnoreTableControl)
        {
            // Nothing is raised when the selection is empty.
            if (selectedControls.Count == 0) return;
            int deletedReportControlCount = 0;
            foreach (ReportControl control in selectedControls)
            {
                if (!(control is TableControl))
                {
                    // A control being edited is kept.
                    if (control.IsEditState) continue;
                    RemoveReportControl(control);
                    deletedReportControlCount++;
                }
                else
                {
                    if (isIgnoreTableControl) continue;
                    TableControl tableControl = control as TableControl;
                    // A table is deleted only when it is selected as a whole, not just some of its
                    // cells.
                    if(tableControl.IsNotSelectAll)continue;
                    RemoveReportControl(control);
                    deletedReportControlCount++;
                }
            }
            // Selection and events are touched only when something was actually removed.
            if (deletedReportControlCount == 0) return;
            RaiseContentChange();
            selectedControls.Clear();
            RaiseSelectChange();
        }

        internal void ToFront()
        {
            if (selectedControls.Count == 0) return;
            foreach (ReportControl reportControl in selectedControls)
            {
                // Selected controls that are not on the canvas are ignored.
                if (!canvas.Children.Contains(reportControl)) continue;
                // Moving the element to the end of Elements keeps the saved z-order in step with
                // the canvas, where later children are drawn on top.
                if (Engine.Instance.Template.CurrentPage.Elements.Contains(reportControl.ReportElement))
                {
                    Engine.Instance.Template.CurrentPage.Elements.Remove(reportControl.ReportElement);
                    Engine.Instance.Template.CurrentPage.Elements.Add(reportControl.ReportElement);
                }
                // The table draws its border lines again using its index before it is moved.
                if (reportControl is TableControl) ((TableControl)reportControl).ReResetTableBorderLines(canvas.Children.IndexOf(reportControl));
                canvas.Children.Remove(reportControl);
                canvas.Children.Add(reportControl);
            }
            // RegroupCanvas puts non-control children such as lines back beneath the controls
            // after the move.
            RegroupCanvas();
            RaiseContentChange();
        }

        internal void ToBack()
        {
            if (selectedControls.Count == 0) return;
            // Index of the first ReportControl, taken once before the loop; each selected control
            // is inserted there. With several selected, the last one handled ends lowest.
            int startIndex = GetReportControlInCanvasStartIndex();
            foreach (ReportControl reportControl in selectedControls)
            {
                if (!canvas.Children.Contains(reportControl)) continue;
                if (Engine.Instance.Template.CurrentPage.Elements.Contains(reportControl.ReportElement))
                {
                    Engine.Instance.Template.CurrentPage.Elements.Remove(reportControl.ReportElement);
                    // Insert(0) makes the element the first in Elements, the lowest in saved
                    // order.
                    Engine.Instance.Template.CurrentPage.Elements.Insert(0, reportControl.ReportElement);
                }
                if (reportControl is TableControl) ((TableControl)reportControl).ReResetTableBorderLines(canvas.Children.IndexOf(reportControl));
                canvas.Children.Remove(reportControl);
                canvas.Children.Insert(startIndex, reportControl);
            }
            RegroupCanvas();
            RaiseContentChange();
        }

        /// <summary>
        /// Returns 0 when the canvas holds no ReportControl.
        /// </summary>
        private int GetReportControlInCanvasStartIndex()
        {
            int result=0;
            for (int i = 0; i < canvas.Children.Count; i++)
            {
                if (canvas.Children[i] is ReportControl)
                {
                    result = i;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Moves every child that is not a ReportControl below all report controls while keeping
        /// their relative order. Lines tagged "tableBorderLine" are instead put just before the
        /// table.
        /// </summary>
        private void RegroupCanvas()
        {
            List<UIElement> elements = new List<UIElement>();
            List<UIElement> tableBorderLines = new List<UIElement>();
            // Walking from the end lets RemoveAt run without skipping items; elements collects
            // them in reverse.
            for (int i = canvas.Children.Count - 1; i >= 0; i--)
            {
                if (canvas.Children[i] is ReportControl) continue;
                Line cLine = canvas.Children[i] as Line;
                if (cLine != null && cLine.Tag != null && cLine.Tag.ToString() == "tableBorderLine")
                {
                    tableBorderLines.Add(canvas.Children[i]);
                    canvas.Children.RemoveAt(i);
                    continue;
                }
                elements.Add(canvas.Children[i]);
                canvas.Children.RemoveAt(i);
            }
            // Inserting each collected item at index 0 undoes the reverse collection order.
            // Example: A, R1, B gives A, B, R1.
            foreach (var element in elements)
            {
                UIElement u = element;
                canvas.Children.Insert(0, u);
            }
            foreach (var tb in tableBorderLines)
            {
                UIElement u = tb;
                int index = canvas.Children.IndexOf(TableControl);
                // Border lines are only put back when the table is on the canvas; without a table
                // they stay removed.
                if (index > -1) canvas.Children.Insert(index, u);
            }
        }

        /// <summary>
        /// Tab键选中报表控件
        /// </summary>
        internal void TabSelectControl()
        {
            // Tab needs an existing selection; the first selected control is the starting point.
            if (selectedControls.Count < 1) return;
            // Sorts controls by Y in place, and this order stays for every later use of controls.
            controls.Sort(ReportControlYSort);
            //是表格
            bool isUsedTableChange=true;
            if (selectedControls[0] is TableControl)
            {
                TableControl tableControl = selectedControls[0] as TableControl;
                // IsSelectLastCell is read before TabSelectCell moves on, so the Tab press that
                // leaves the last cell moves on to the next control.
                isUsedTableChange = tableControl.IsSelectLastCell;
                tableControl.TabSelectCell();
            }
            if (!isUsedTableChange)
            {
                RaiseSelectChange();
                return;
            }
                
            int selectedControlIndex = controls.IndexOf(selectedControls[0]);
            // Wraps around: from the lowest control, Tab goes back to the topmost one.
            ReportControl selectReportControl = selectedControlIndex == controls.Count - 1 ? controls[0] : controls[selectedControlIndex + 1];
            
            bool isSelected;
            foreach (ReportControl control in controls)
            {
                isSelected = control == selectReportControl;
                if (control is TableControl && isSelected)
                {
                    (control as TableControl).TabSelectCell();
                }
                control.SetReportControlBorderBush(isSelected);
                ReportElement.SetSelected(control, isSelected);
            }
            // After the loop, the chosen control gets focus and becomes the only selected one.
            selectReportControl.Focus();
            selectedControls.Clear();
            selectedControls.Add(selectReportControl);
            RaiseSelectChange();
        }

        /// <summary>
        /// 当控件选中时回车执行控件设置
        /// </summary>
        internal void ShowControlProperty()
        {
            // Acts on the first table or text control in selection order, starts its editing if it
            // is not already editing, and returns; other control types are passed over.
            if (selectedControls.Count == 0) return;
            foreach (ReportControl control in selectedControls)
            {
                if (control is TableControl)
                {
                    TableControl table = control as TableControl;
                    if (!table.IsEditState) table.StartCellEdit();
                    return;
                }
                if (control is TextControl)
                {
                    TextControl text = control as TextControl;
                    if (!text.IsEditState) text.StartTextEdit();
                    return;
                }
            }
        }

        /// <summary>
        /// Ascending by the controls' Y, used by TabSelectControl.
        /// </summary>
        private int ReportControlYSort(ReportControl control1, ReportControl control2)
        {
            return control1.Y.CompareTo(control2.Y);
        }


        /// <summary>
        /// point and size are in millimetres. The insert must fit in the first cell of the page
        /// grid: the bottom may not pass detail Y plus detail height / PageRows, and the right edge
        /// may not pass canvas width / PageColumns in pixels.
        /// </summary>
        internal bool CheckEnableInsertInTable(Point point, Size size)
        {
            AreaFrameworkElementCellection areaFrameworkElementCellection = hashSaveShowTable[BandKind.PageDetail];
            // Example: detail Y 40, height 200 and 2 rows give a bottom limit of 140 mm.
            if (areaFrameworkElementCellection.AreaBand.Y + areaFrameworkElementCellection.AreaBand.Height / Engine.Instance.Template.PageSettings.PageRows < point.Y + size.Height)
            {

                Message.Show("当前插入行,高出设计范围，操作不成功！");
                return false;
            }
            else if (Screen.MMToXPixie(point.X + size.Width) > canvas.Width / Engine.Instance.Template.PageSettings.PageColumns)
            {
                Message.Show("当前插入列,宽于设计范围，操作不成功！");
                return false;
            }
            return true;
        }
        #region Edietor Mouse Event
        public bool IsFormatPaint { get { return isFormatPaint; } }
        
        public bool IsAddControl { get { return isAddControl; } }
        /// <summary>
        /// 设置报表控件选中效果
        /// </summary>
        private void SetReportControlsSelected()
        {
            // With Ctrl held, the pressed control's selection is toggled and it is added or
            // removed alone; without Ctrl, the other controls are deselected as well.
            if (isCtrlKeyDown)
            {
                bool isSelected = !ReportElement.GetSelected(selectedReportControl);
                if (selectedReportControl != null) selectedReportControl.SetReportControlBorderBush(isSelected);
                ReportElement.SetSelected(selectedReportControl, isSelected);
                selectedReportControl.Focus();
                if (isSelected)
                {
                    selectedControls.Add(selectedReportControl);
                }
                else
                {
                    selectedControls.Remove(selectedReportControl);
                }
            }
            else SelectReportControlWhenCtrlKeyNotDown();
            RaiseSelectChange();
        }

        /// <summary>
        /// Entry point for adding an element. Tables are added at once; any other element switches
        /// the editor into add mode and waits for the next left click on the grid (AddControl).
        /// </summary>
        internal void AppendReportElement(ReportElement reportElement)
        {
            // Background colour is emptied for these two report kinds.
            if (Engine.Instance.Template.ReportKind == ReportKind.OverprintReport||Engine.Instance.Template.ReportKind== ReportKind.DistributingReport) reportElement.BackColor = "";
            // In this report kind a non-table element is moved into a band outside the detail
            // band, or refused.
            if (Engine.Instance.Template.ReportKind == ReportKind.DetailSpliteColumnReport && !(reportElement is TableElement))
            {
                if (!SetNoTableYInDetailSpliteColumnReport(reportElement)) return;
            }
            // Kept for AddControl, which sets X and Y from the click point and appends the
            // element.
            addReportElement = reportElement;
            if (reportElement is TableElement)
            {
                AppendReportElement(reportElement, true);
            }
            else
            {
                // Add mode hides the system cursor and shows addControlImg, which
                // MoveAddControlImage keeps under the pointer.
                isAddControl = true;
                foreach (ReportControl reportControl in controls)
                {
                    reportControl.Cursor = null;
                }
                canvas.Cursor = Cursors.None;
                if(!canvas.Children.Contains(addControlImg)) canvas.Children.Add(addControlImg);
                addControlImg.IsVisible = false;
            }
        }

        private bool isFormatPaint = false;
        private bool isAddControl = false;
        ReportElement addReportElement=null;
        /// <summary>
        /// Active only in add mode. The image hides when the pointer is within 1 pixel of the
        /// canvas edge or outside the canvas.
        /// </summary>
        private void MoveAddControlImage(object sender, MouseEventArgs e)
        {
            if (!isAddControl) return;
            if (e.GetPosition(canvas).X <= 1 || e.GetPosition(canvas).X >= canvas.Width || e.GetPosition(canvas).Y <= 1 || e.GetPosition(canvas).Y >= canvas.Height)
            {
                addControlImg.IsVisible = false;
                return;
            }
            addControlImg.IsVisible = true;
            // Offset by 10, half of the 20-pixel image size set in IniCursorImage, so the image is
            // centred on the pointer.
            addControlImg.SetValue(Canvas.LeftProperty, e.GetPosition(canvas).X -10);
            addControlImg.SetValue(Canvas.TopProperty,e.GetPosition(canvas).Y-10);
        }

        /// <summary>
        /// Ends add mode; called by SelectAddControl after an element is placed and by a right
        /// click.
        /// </summary>
        internal void FinishAddControl()
        {
            if (AfterAddControl != null) AfterAddControl();
            isAddControl = false;
            addControlImg.IsVisible = false;
            canvas.Cursor = null;
        }

        /// <summary>
        /// Appends the rows of tableElement to the editor's existing table; the editor must already
        /// hold a table.
        /// </summary>
        internal void AddTableRows(TableElement tableElement)
        {
            TableElement tE = this.Controls.Table.ReportElement as TableElement;
            tE.Rows.AddRange(tableElement.Rows);
            // Grows the control's pixel height by the added rows' height before the table is
            // resized and laid out again.
            tE.ReportControl.Height += Screen.MMToYPixie(tableElement.ActualHeight());
            ResetTableElementSize(tE);            
            InitializeTableControl(tE);
            tE.RefreshLayout(true);//刷新布局,重新设置表格大小
            controls.Table.RenderControl();
            RaiseContentChange();
        }
        /// <summary>
        /// 往编辑器中添加控件(除TableControl之外)
        /// </summary>
        internal void AppendReportElement(ReportElement reportElement, BandKind bandKind)
        {
            // Places the element 1 mm below the band's top. For a non-table element, AddControl
            // later overwrites X and Y with the click point.
            BandElement bandElement = Engine.Instance.Template.CurrentPage.Bands[bandKind];
            reportElement.Y =bandElement.Y+1;
            
            //控件的偏移偏差
            PageSettings pageSettings = Engine.Instance.Template.PageSettings;
            // Width is capped to the printable width between the side margins.
            double controlWidth = pageSettings.PageWidth - pageSettings.MarginLeft - pageSettings.MarginRight;
            
            if (reportElement.Width > controlWidth) reportElement.Width = controlWidth;
            // Height is capped to 1 mm less than the band height, but only when the band is taller
            // than 1 mm.
            if (bandElement.Height > 1&&reportElement.Height > bandElement.Height - 1) reportElement.Height = bandElement.Height - 1;
            AppendReportElement(reportElement);
        }

        /// <summary>
        /// Chooses a Y outside the detail band. Later checks overwrite earlier ones, so the order
        /// of preference is report header, then page header, then report footer, then page footer.
        /// </summary>
        private bool SetNoTableYInDetailSpliteColumnReport(ReportElement reportElement)
        {
            //不允许放置到非明细区
            reportElement.Y = -1;
            // Page header and footer count when taller than 0.1 mm; report header and footer count
            // when IsVisible is set.
            if (Engine.Instance.Template.CurrentPage.Bands[BandKind.PageFooter].Height > 0.1) reportElement.Y = Engine.Instance.Template.CurrentPage.Bands[BandKind.PageFooter].Y;
            if (Engine.Instance.Template.CurrentPage.Bands[BandKind.ReportFooter].IsVisible) reportElement.Y = Engine.Instance.Template.CurrentPage.Bands[BandKind.ReportFooter].Y;
            if (Engine.Instance.Template.CurrentPage.Bands[BandKind.PageHeader].Height > 0.1) reportElement.Y = Engine.Instance.Template.CurrentPage.Bands[BandKind.PageHeader].Y;
            if (Engine.Instance.Template.CurrentPage.Bands[BandKind.ReportHeader].IsVisible) reportElement.Y = Engine.Instance.Template.CurrentPage.Bands[BandKind.ReportHeader].Y;
            // -1 means no band qualified: a message is shown and the element is not added.
            if (reportElement.Y == -1)
            {
                Message.Show("无法放置非表格控件");
                return false;
            }
            //在Y坐标下添加一个半行高度
            reportElement.Y += 0.5;
            return true;
        }

        private void CheckReportElement(ReportElementType reportElementType)
        {
            if (reportElementType == ReportElementType.ChartElement)
            {
                // A chart needs at least one detail row; AbortException stops the add.
                if (Engine.Instance.Dataset.DetailTable.Rows.Count == 0)
                    throw new AbortException("数据源为空,不能绘制图表控件!");
            }
        }

        /// <summary>
        /// 添加控件到区域并根据区域重新设置控件位置，大小
        /// </summary>
        /// <param name="reportElement">控件的ReportElement</param>
        private void AppendReportElement(ReportElement reportElement, bool isRaiseContentChange)
        {
            // The element type comes from the text after the last '.' in the element's ToString(),
            // parsed case-sensitively. Example: "A.B.TextElement" gives TextElement.
            ReportElementType reportElementType = (ReportElementType)Enum.Parse(typeof(ReportElementType), reportElement.ToString().Substring(reportElement.ToString().LastIndexOf('.') + 1), false);
            CheckReportElement(reportElementType);
            // A table with negative height gets the real page height minus 20.
            if (reportElement.Height < 0 && reportElementType == ReportElementType.TableElement) reportElement.Height = Engine.Instance.Template.PageSettings.RealPageHeight - 20;
            ReportControl reportControl = reportElement.ReportControl;
            //显示

            reportControl = reportElement.CreateControl();

            reportControl.Screen = screen;
            reportControl.Container = this;


            // The control is registered with canvas, controls and the page at once; its size and
            // position are set in the deferred callback.
            AppendReportControl(reportControl);
            // BeginInvoke defers sizing and placement until the control has joined the layout. The
            // optional ContentChange therefore fires after this method returns.
            reportControl.Dispatcher.BeginInvoke(() =>
            {
                reportControl.UpdateLayout();
                // A control without its own Canvas is registered but never sized, placed or
                // rendered.
                if (reportControl.Canvas == null) return;


                // Millimetre size becomes pixels for both the control and its inner canvas.
                reportControl.Canvas.Width = reportControl.Width = screen.MMToXPixie(reportElement.Width);
                reportControl.Canvas.Height = reportControl.Height = screen.MMToYPixie(reportElement.Height);
                if (reportControl is TableControl)
                {
                    InitializeTableControl(reportElement as TableElement);//完成数据重置
                }
                else
                {
                    InitialzeOtherControl(reportElement);//完成数据重置
                }
                // Selects the new control only when the editor is in add mode.
                SelectAddControl(reportControl);
                //定位
                Canvas.SetLeft(reportControl, screen.MMToXPixie(reportElement.X));
                Canvas.SetTop(reportControl, screen.MMToYPixie(reportElement.Y));

                // The shared screen is pointed at this control's canvas and offset by minus its
                // position, so Render draws in the control's local coordinates.
                screen.Canvas = reportControl.Canvas;
                this.screen.RenderOffset = new Point(-Canvas.GetLeft(reportControl),- Canvas.GetTop(reportControl));
                screen.RenderState = RenderState.Design;
                if (reportControl is ChartControl)
                {
                    IList<string> fields = Engine.Instance.Dataset.GetDetailFields(false);
                    ChartElement chartElement = reportControl.ReportElement as ChartElement;
                   
                    // A chart with no group field gets the first detail field.
                    if (fields.Count > 0 && chartElement.GroupFeildName == null) chartElement.GroupFeildName = fields[0];
                    // A chart with no fields gets only the first field whose first-row value is
                    // numeric; the continue skips every field after one has been added.
                    if (chartElement.ChartFields.Count < 1)
                    {
                        ChartFieldCollection chartFields = new ChartFieldCollection();
                        foreach (string fieldName in fields)
                        {
                            if (chartFields.Count > 0) continue;
                            if (Engine.Instance.Dataset.IsNumberInFirstRowValue(fieldName)) chartFields.Add(new ChartField(fieldName));
                            
                        }
                        chartElement.AssignChartFields(chartFields);
                    }
                }
                
                reportElement.Render(screen);
                // isRaiseContentChange is true for clicks and table inserts and false for reloads
                // and pastes.
                if (isRaiseContentChange) RaiseContentChange();
                
            });
            
        }

        /// <summary>
        /// Outside add mode nothing changes. In add mode, table cell selection is dropped, the new
        /// control becomes the only selection, and add mode ends.
        /// </summary>
        private void SelectAddControl(ReportControl reportControl)
        {
            if (isAddControl)
            {
                if (TableControl != null && selectedControls.Contains(TableControl))
                {
                    foreach (Cell cell in TableControl.SelectedCells)
                    {
                        cell.IsSelected = false;
                    }
                    TableControl.RenderControl();
                }
                selectedControls.Clear();
                selectedControls.Add(reportControl);

                ReportElement.SetSelected(reportControl, true);
                reportControl.SetReportControlBorderBush(true);
                RaiseSelectChange();
                FinishAddControl();
            }
        }
        
        /// <summary>
        /// 其它报表控件增删之后，执行此方法，可以完成数据重置(除TableControl之外)
        /// </summary>
        /// <param name="reportElement">控件的ReportElement</param>
        private void InitialzeOtherControl(ReportElement reportElement)
        {
            ReportControl reportControl = reportElement.ReportControl;
            if (reportControl == null) return;
            // Rescales every non-table element on every page, not only the new one.
            ChangeOthersSizeAndPosByPageChange();
        }

        /// <summary>
        /// 表格控件增删之后，执行此方法，可以完成数据重置
        /// </summary>
        /// <param name="tableElement">表格的TableElement</param>
        private void InitializeTableControl(TableElement tableElement)
        {
            TableControl tableControl = tableElement.ReportControl as TableControl;
            if (tableControl == null) return;
            // headerHeight and footerHeight are the detail band's Y and Height in millimetres.
            double headerHeight = Engine.Instance.Template.CurrentPage.Bands[BandKind.PageDetail].Y;
            double footerHeight = Engine.Instance.Template.CurrentPage.Bands[BandKind.PageDetail].Height;
            // A table at X 0 moves to the left margin.
            if (tableElement.X == 0) tableElement.X = Engine.Instance.Template.PageSettings.MarginLeft;
            // A table at Y 0 moves to the detail top, or to 5 mm when the detail band starts at 0.
            if (tableElement.Y == 0) tableElement.Y = headerHeight == 0 ? 5 : headerHeight;
            tableElement.ChangeTableHeightByBands(headerHeight, footerHeight);
            // The table reports presses and reads or changes mouseState through these delegates,
            // so table gestures share the editor's state machine.
            tableControl.MouseLeftButtonDown += TableMouseLeftButtonDown;
            tableControl.GetMouseState = GetTableLineMouseState;
            tableControl.SetMouseState =SetTableLineMouseState;
            tableControl.Screen = screen;
            tableControl.TableClick += (object sender, ToolBarStyleChangeEventArgs e) =>
            {
                // Without Ctrl, a table click replaces the selection. The table is added only if
                // the selection does not already contain one.
                if (!isCtrlKeyDown)
                {
                    selectedControls.Clear();
                }
                if (!selectedControls.HasTable)
                {
                    selectedReportControl = tableControl;
                    selectedControls.Add(tableControl);
                    RaiseSelectChange();
                }
            };
            // Forwards to the delegate held in TableClick right now; later changes to that field
            // are not seen.
            tableControl.TableClick += TableClick;
           
            // Runs with the table already registered, then sets the inner canvas size and border
            // before RegroupCanvas orders the border lines.
            ChangeTableWidthByPageChange();
            tableControl.Canvas.Width = Screen.MMToXPixie(tableElement.Width);
            tableControl.Canvas.Height = Screen.MMToXPixie(tableElement.ActualHeight(true));
            tableControl.SetTableBorder();
            RegroupCanvas();
        }

        #region 报表控件(表格和非表格)的拖动改变大小
        /// <summary>
        /// 检查非表格控件是否可以改变大小
        /// </summary>
        /// <param name="reortPoint"></param>
        /// <param name="reportSize"></param>
        /// <returns></returns>
        private bool AllowDragReportControlSize(Point reortPoint, Size reportSize, double minSize)
        {
            // Returns false when no control is pressed.
            if (selectedReportControl == null) return false;
            // A line only checks the length along its direction; any other control needs both
            // sides larger than minSize.
            if (selectedReportControl is LineControl)
            {
                LineElement lineElement = selectedReportControl.ReportElement as LineElement;
                if (lineElement.IsHorizontal)
                {
                    if (reportSize.Width <= minSize) return false;
                }
                else
                {
                    if (reportSize.Height <= minSize) return false;
                }
            }
            else
            {
                if (reportSize.Height <= minSize || reportSize.Width <= minSize) return false;
            }
            // The proposed top-left must lie strictly inside the canvas, leaving room for the
            // proposed size.
            if (reortPoint.X <= 0 || reortPoint.X >= canvas.ActualWidth - reportSize.Width) return false;
            if (reortPoint.Y <= 0 || reortPoint.Y >= canvas.ActualHeight - reportSize.Height) return false;
            // In this report kind, a non-table control's top may not fall strictly inside the
            // detail band.
            if (Engine.Instance.Template.ReportKind == ReportKind.DetailSpliteColumnReport)
            {
                if (selectedReportControl != null && selectedReportControl is TableControl) return true;
                Band detailBand = Engine.Instance.Template.CurrentPage.Bands[BandKind.PageDetail];
                double x = screen.MMToXPixie(detailBand.X);
                double y = screen.MMToXPixie(detailBand.Y);
                double height = screen.MMToXPixie(detailBand.Height);
                if (reortPoint.Y > y && reortPoint.Y < y + height) return false;
            }
            return true;
        }

        /// <summary>
        /// 修改控件的大小
        /// </summary>
        /// <param name="cursor"></param>
        /// <param name="currentPoint"></param>
        private bool DragReportControlSize(Cursor cursor, Point currentPoint)
        {
            //鼠标的偏移值
            double offsetY = currentPoint.Y - mousePosition.Y;
            // Offset since the last accepted resize step; the caller updates mousePosition only
            // after a success, so refused steps add up.
            double offsetX = currentPoint.X - mousePosition.X;
            string name = selectedReportControl.SelectedBorderName;
            // ReportControlBorder turns the grabbed border and the offset into size changes
            // (GetHV) and a new top-left (Positon).
            ReportControlBorder reportControlBorder = new ReportControlBorder(name, offsetX, offsetY, selectedReportControl);
            
            Point point = reportControlBorder.GetHV();//↑↓宽度、高度偏移值
            // Math.Abs keeps sizes positive when an edge is dragged past the opposite one.
            double control_height = Math.Abs(selectedReportControl.Height + point.Y);
            double control_width = Math.Abs(selectedReportControl.Width + point.X);
            double control_x = reportControlBorder.Positon.X;
            double control_y = reportControlBorder.Positon.Y;
            // Both sides have a 10-pixel floor; AllowDragReportControlSize gets the same value as
            // its minimum.
            double limitSMaxValue = 10;
            control_height = control_height > limitSMaxValue ? control_height : limitSMaxValue;
            control_width = control_width > limitSMaxValue ? control_width : limitSMaxValue;
            Size renderSize = new Size(control_width, control_height);
            if (!AllowDragReportControlSize(reportControlBorder.Positon, renderSize, limitSMaxValue)) return false;
            ReportElement reportElement = selectedReportControl.ReportElement;
            // Pixels become millimetres as 25.4 * px / dpi. Example: 96 pixels at 96 dpi give 25.4
            // mm.
            reportElement.Width = 25.4 * control_width / screen.Dpi.Width;
            reportElement.Height = 25.4 * control_height / screen.Dpi.Height;
            reportElement.X = 25.4 * control_x / screen.Dpi.Width;
            reportElement.Y = 25.4 * control_y / screen.Dpi.Height;
            
            selectedReportControl.RenderControl();
            cursor = null;
            return true;
        }

        /// <summary>
        /// reportElementPoint is in millimetres and reportSize in pixels; a table must also fit the
        /// detail band.
        /// </summary>
        private bool CheckReportControlInCanvas(ReportControl reportControl, Point reportElementPoint, Size reportSize)
        {
            double x = screen.MMToXPixie(reportElementPoint.X);
            double y = screen.MMToYPixie(reportElementPoint.Y);
            if (x < 0 || y < 0) return false;
            if (x + reportSize.Width > canvas.Width || y + reportSize.Height > canvas.Height) return false;
            if (reportControl is TableControl) return JudgeControlIsInPageDetail(reportControl, screen.MMToYPixie(reportElementPoint.Y), reportSize.Height);
            return true;
        }
        #endregion

        #region 按键方向移动控件
        /// <summary>
        /// 按键对所有已选择控件位置移动
        /// </summary>
        /// <param name="key">按下环境</param>
        private void MoveReportControls(Key key)
        {
            // Called on every KeyUp, so arrow keys move the selection when they are released.
            if (selectedControls.Count == 0) return;
            foreach (ReportControl reportControl in selectedControls)
            {
                // Controls being edited stay where they are.
                if (reportControl.IsEditState) continue;
                Point reportElementPoint = new Point(reportControl.ReportElement.X, reportControl.ReportElement.Y);
                // Steps are 1 mm. Any key other than the four arrows returns at the first control
                // that is not being edited, so nothing moves.
                if (key == Key.Up) reportElementPoint.Y = reportControl.ReportElement.Y - 1;
                else if (key == Key.Down) reportElementPoint.Y = reportControl.ReportElement.Y + 1;
                else if (key == Key.Left) reportElementPoint.X = reportControl.ReportElement.X - 1;
                else if (key == Key.Right) reportElementPoint.X = reportControl.ReportElement.X + 1;
                else return;

                double reportControlWidth = reportControl.Width;//控件宽
                double reportControlHeight = reportControl.Height;//控件高
                // A table is measured by its actual layout height and width instead of the
                // control's size.
                if (reportControl is TableControl)
                {
                    ((TableControl)reportControl).SetTableBorder();
                    TableElement tableE = (TableElement)reportControl.ReportElement;
                    reportControlHeight = screen.MMToYPixie(tableE.ActualHeight());
                    reportControlWidth = screen.MMToYPixie(tableE.Width);
                }
                Size reportSize = new Size(reportControlWidth, reportControlHeight);       
                // A control whose new position would leave the canvas is skipped; the others still
                // move.
                if (!CheckReportControlInCanvas(reportControl, reportElementPoint, reportSize)) continue;//控件是否在区域内


                // Element and canvas position are updated together. No ContentChange is raised, so
                // arrow moves create no undo step.
                reportControl.ReportElement.X = reportElementPoint.X;
                reportControl.SetValue(Canvas.LeftProperty, screen.MMToXPixie(reportElementPoint.X));
                reportControl.ReportElement.Y = reportElementPoint.Y;
                reportControl.SetValue(Canvas.TopProperty, screen.MMToYPixie(reportElementPoint.Y));
            }
        }
        #endregion

        #region 已选择一个或多个控件拖动移动
        
        /// <summary>
        /// 拖动向走
        /// </summary>
        private void MoveReportControls(ReportControl reportControl, DragControlEventArgs e)
        {
            //定性，鼠标点下后拖动不前，不能移动
            if (selectedControls.Count == 0) return;
            Point newPoint = new Point();
            Point reportControlPoint = GetReportControlPosition(reportControl);
            // New position is the current Canvas.Left/Top plus the pointer's step since the last
            // event (Point minus LastPoint).
            newPoint.X = e.Point.X - e.LastPoint.X + reportControlPoint.X;
            newPoint.Y = e.Point.Y - e.LastPoint.Y + reportControlPoint.Y;//控件的新坐标位置
            RangePoint rangePoint=GetReportControlRangePoint(e.Point);
            double reportControlWidth = reportControl.Width;//控件宽
            double reportControlHeight = reportControl.Height;//控件高
            // A table is measured by its layout and must stay inside the detail band, otherwise
            // this step is dropped.
            if (reportControl is TableControl)
            {
                ((TableControl)reportControl).SetTableBorder();
                TableElement tableE = (TableElement)reportControl.ReportElement;
                reportControlHeight = screen.MMToYPixie(tableE.ActualHeight());
                reportControlWidth = screen.MMToYPixie(tableE.Width);

                if (!JudgeControlIsInPageDetail(reportControl, newPoint.Y, reportControlHeight)) return;//控件是否在区域内
            }
            // Millimetres are worked out from the pixel position with 25.4 / dpi, so element and
            // canvas stay matched.
            reportControl.ReportElement.X = 25.4 * newPoint.X / screen.Dpi.Width;
            reportControl.SetValue(Canvas.LeftProperty, newPoint.X);
            reportControl.ReportElement.Y = 25.4 * newPoint.Y / screen.Dpi.Height;
            reportControl.SetValue(Canvas.TopProperty, newPoint.Y);
        }

        /// <summary>
        /// 检查控件是否超编辑器
        /// </summary>
        /// <param name="rangePoint"></param>
        /// <returns></returns>
        private bool IsOverEditor(RangePoint rangePoint)
        {
            // Detects a selection box that has left the editor. The left and top sides count only
            // when the whole box is outside; the right and bottom count as soon as any part passes
            // the canvas.
            double width = rangePoint.MaxPoint.X - rangePoint.MinPoint.X;
            double height = rangePoint.MaxPoint.Y - rangePoint.MinPoint.Y;
            if (rangePoint.MinPoint.X + width < 0 || rangePoint.MaxPoint.X > canvas.ActualWidth) return true;
            if (rangePoint.MinPoint.Y + height < 0 || rangePoint.MaxPoint.Y > canvas.ActualHeight) return true;
            return false;
        }
        /// <summary>
        /// 检查已选择控件是否允许拖放
        /// </summary>
        /// <param name="rangePoint"></param>
        /// <returns></returns>
        private bool allowDragMove(RangePoint rangePoint)
        {
            // reportEditorArea decides whether the selected controls may enter the areas they are
            // in; SetDisabledAreas builds those areas.
            if (!reportEditorArea.CheckAllowDragIn(selectedControls)) return false;
            // In this report kind a non-table selection may not have its top strictly inside the
            // detail band; a pressed table is always allowed.
            if (Engine.Instance.Template.ReportKind == ReportKind.DetailSpliteColumnReport)
            {
                if (selectedReportControl != null && selectedReportControl is TableControl) return true;
                Band detailBand = Engine.Instance.Template.CurrentPage.Bands[BandKind.PageDetail];
                double x = screen.MMToXPixie(detailBand.X);
                double y = screen.MMToXPixie(detailBand.Y);
                double height = screen.MMToXPixie(detailBand.Height);
                if (rangePoint.MinPoint.Y > y && rangePoint.MinPoint.Y < y + height) return false;
            }
            return true;
        }
        #endregion

        #region Public Method
        /// <summary>
        /// 选择报表控件ctrl非
        /// </summary>
        private void SelectReportControlWhenCtrlKeyNotDown()
        {
            // Every control except the pressed one is deselected; the pressed one toggles.
            selectedControls.Clear();
            bool isSelected;
            foreach (ReportControl reportControl in controls)
            {
                isSelected = false;
                if (reportControl == selectedReportControl)
                {
                    isSelected = !ReportElement.GetSelected(reportControl);
                }
                ReportElement.SetSelected(reportControl, isSelected);
                // Focus goes to each control in turn, so the last one in controls order ends up
                // with focus.
                reportControl.Focus();
                if (reportControl != null) reportControl.SetReportControlBorderBush(isSelected);
            }
            // The pressed control is added to selectedControls even when the toggle just
            // deselected it.
            if (selectedReportControl != null) selectedControls.Add(selectedReportControl);
        }

        private void SelectReportControlWhenCtrlKeyNotDown(bool isControlSelected)
        {
            selectedControls.Clear();
            bool isSelected;
            foreach (ReportControl reportControl in controls)
            {
                isSelected = false;
                if (reportControl == selectedReportControl)
                {
                    // Same as the parameterless version, except that the pressed control is set to
                    // isControlSelected instead of toggled.
                    isSelected = isControlSelected;
                }
                ReportElement.SetSelected(reportControl, isSelected);
                reportControl.Focus();
                if (reportControl != null) reportControl.SetReportControlBorderBush(isSelected);
            }
            if (selectedReportControl != null) selectedControls.Add(selectedReportControl);
        }

       
        #endregion
        #region Private Method

        /// <summary>
        /// Bounding box, in pixels, of the selected controls at the positions they would reach with
        /// the pointer's offset from mousePosition.
        /// </summary>
        private RangePoint GetReportControlRangePoint(Point mPoint)
        {
            RangePoint rangePoint = new RangePoint();
            List<double> listMinY = new List<double>();
            List<double> listMinX = new List<double>();
            List<double> listMaxY = new List<double>();
            List<double> listMaxX = new List<double>();
            // An empty selection returns a default RangePoint.
            if (selectedControls.Count < 1) return rangePoint;
            
            foreach (ReportControl control in selectedControls)
            {
                if (control == null) continue;
                // A table's height is its actual layout height.
                double height=control is TableControl?(control.ReportElement as TableElement).ActualHeight():control.ReportElement.Height;
                double width = control.ReportElement.Width;
                Point p = GetNewTextControlPosition(control, mPoint);
                listMinY.Add(p.Y);
                listMinX.Add(p.X);
                listMaxY.Add(p.Y + screen.MMToXPixie(height));
                listMaxX.Add(p.X + screen.MMToXPixie(width));
            }
            // Sorting each list separately yields the smallest left and top and the largest right
            // and bottom, which may come from different controls.
            listMinY.Sort();
            listMinX.Sort();
            
            Point minPoint = new Point();
            minPoint.X = listMinX[0];
            minPoint.Y = listMinY[0];
            listMaxY.Sort();
            listMaxX.Sort();
            rangePoint.MaxPoint = new Point() { X = listMaxX[listMaxX.Count - 1], Y = listMaxY[listMaxY.Count - 1] };
            rangePoint.MinPoint = minPoint;
            return rangePoint;
        }

        /// <summary>
        /// 拖动小控件时获取小控件在区域的位置
        /// </summary>
        /// <param name="reportControl"></param>
        /// <returns></returns>
        private Point GetNewTextControlPosition(ReportControl reportControl, Point mPoint)
        {
            Point newPoint = new Point();
            // Offset since mousePosition; it is added to the control's current canvas position.
            double offsetY = mPoint.Y - mousePosition.Y;
            double offsetX = mPoint.X - mousePosition.X;
            newPoint.Y = offsetY + GetReportControlPosition(reportControl).Y;
            newPoint.X = offsetX + GetReportControlPosition(reportControl).X;
            return newPoint;
        }

        private Point GetReportControlPosition(ReportControl control)
        {
            Point point = new Point();
            // Reads the attached Canvas position; it is only meaningful once the control has been
            // placed.
            point.Y = (double)control.GetValue(Canvas.TopProperty);
            point.X = (double)control.GetValue(Canvas.LeftProperty);
            return point;
        }

        private void Initialize()
        {
            screen = new Screen();
            canvas = GetTemplateChild("Canvas") as Canvas;
            grid = GetTemplateChild("GridPanel") as Grid;
            border = GetTemplateChild("border") as Border;
            alignLine = new AlignLine(this);
            reportEditorArea = new ReportEditorArea(canvas);
            // A canvas without an explicit size gets a fallback size. The grid is 45 pixels wider
            // than the canvas, as ReSetEngine also sets.
            if (double.IsNaN(canvas.Width) || double.IsNaN(canvas.Height))
            {
                grid.Width = screen.MMToXPixie(210) + 45;
                grid.Height =screen.MMToYPixie(297);
                canvas.Width=screen.MMToXPixie(210);
                canvas.Height = grid.Height;
                border.Width = canvas.Width;
            }
            
            ReSetBand();
            RenderBackground();//显示背景
            // Three move handlers are attached; each returns at once unless its own mode is
            // active.
            grid.MouseMove += grid_MouseMove;
            grid.MouseMove += MoveFormatPainter;
            grid.MouseMove += MoveAddControlImage;
            grid.MouseLeftButtonDown += new MouseButtonEventHandler(grid_MouseLeftButtonDown);
            grid.MouseLeftButtonUp += new MouseButtonEventHandler(gridAndRectangle_MouseLeftButtonUp);

            grid.MouseRightButtonDown += grid_MouseRightButtonDown;
            // Leaving the grid during a divider drag finishes it exactly like a release, with null
            // arguments.
            grid.MouseLeave += (object a, MouseEventArgs b) =>
                {
                    if (dragXLine != null && dragXLine.Visibled)
                    {
                        dragXLine.line_MouseLeftButtonUp(dragXLine, null);
                        dragXLine.Visibled = false;
                    }
                };
            // Only Ctrl presses are tracked on KeyDown; arrow moves happen on KeyUp.
            KeyDown += (object sender, KeyEventArgs e) =>
            {
                if (e.Key == Key.Ctrl) isCtrlKeyDown = true;    
            };
            KeyUp += (object sender, KeyEventArgs e) =>
            {
                if (e.Key == Key.Ctrl) isCtrlKeyDown = false;
                MoveReportControls(e.Key);
            };
            // The editor handles its own drag events; RaiseDragMove and RaiseDragFinished act only
            // when a handler is attached.
            this.DragMove += ReportEditor_DragMove;
            this.DragStarted += ReportEditor_DragStarted;
            this.DragFinished += ReportEditor_DragFinished;
            alignLine.SetLinesPosition();//设置虚拟线的位置
            SetArea();//设置区 
            // The popup menu is added after SetArea has drawn the band lines.
            canvas.Children.Add(popMenu);
            IniCursorImage();        
        }

        private void IniCursorImage()
        {
            stopCursorImg.Url = "Images/StopCursor.png";
            stopCursorImg.UrlKind = UrlKind.Embed;
            stopCursorImg.Width = cursorImgSize;
            stopCursorImg.Height = cursorImgSize;
            formatPaintImg.Url = "Images/FormatPainter.png";
            formatPaintImg.UrlKind = UrlKind.Embed;
            // Format painter image is 16 pixels; MoveFormatPainter places it 5 pixels up and left
            // of the pointer.
            formatPaintImg.Width = 16;
            formatPaintImg.Height = 16;

            addControlImg.Url = "Images/addControl.png";
            addControlImg.UrlKind = UrlKind.Embed;
            addControlImg.Width = 20;
            addControlImg.Height = 20;
        }

        internal void RenderBackground()
        {
            // Removed first so it can never appear twice.
            if (this.canvas.Children.Contains(backgroundImage)) this.canvas.Children.Remove(backgroundImage);
            // A background is shown only for overprint and distributing reports whose current page
            // has display turned on.
            if ((Engine.Instance.Template.ReportKind != ReportKind.OverprintReport
                && Engine.Instance.Template.ReportKind != ReportKind.DistributingReport)
                || !Engine.Instance.Template.CurrentPage.IsDisplayBackground) return;
            bool isConvertToGray = Engine.Instance.Template.CurrentPage.IsGrayBackground;
            string backgroundBase64String = Engine.Instance.Template.CurrentPage.Background;
            // An empty background string clears the image source, but the image is still inserted
            // and sized.
            if (!string.IsNullOrEmpty(backgroundBase64String))
            {
                backgroundImage.Source = ConvertUtils.GetBackgroundSource(backgroundBase64String, isConvertToGray);
            }
            else
                backgroundImage.Source = null;
            backgroundImage.Width = screen.MMToXPixie(Engine.Instance.Template.CurrentPage.Width);
            backgroundImage.Height = screen.MMToYPixie(Engine.Instance.Template.CurrentPage.Height);
            backgroundImage.Stretch = Stretch.Fill;
            // Index 0 keeps the background beneath every other child.
            this.canvas.Children.Insert(0, backgroundImage);
        }
        /// <summary>
        /// 重新设置
        /// </summary>
        private void ReSetBand()
        {
            // Rebuilds the band table with new, empty collections, one for each band the current
            // page marks visible.
            this.hashSaveShowTable.Clear();
            CheckBandVisible(BandKind.ReportFooter);
            CheckBandVisible(BandKind.ReportHeader);
            CheckBandVisible(BandKind.PageDetail);
            CheckBandVisible(BandKind.PageHeader);
            CheckBandVisible(BandKind.PageFooter);
            // Marks the dataset's expressions as needing initialization again.
            Engine.Instance.Dataset.IsExpressionInitialize = false;
        }

        private void CheckBandVisible(BandKind bandKind)
        {
            bool isVisible = Engine.Instance.Template.CurrentPage.Bands[bandKind].IsVisible;
            if (isVisible) hashSaveShowTable.Add(bandKind, new AreaFrameworkElementCellection(canvas, bandKind));
        }

        #endregion

        #region Operate
        /// <summary>
        /// 调用此方法报表表将会引发ContentChange事件,外部便可操作
        /// </summary>
        public void RaiseContentChange()
        {
            // The undo step is saved before handlers run, so every content change becomes an
            // undoable state.
            reportHandleStep.SaveOperatePath();
            ContentChangeEventArgs e = new ContentChangeEventArgs(Contex);
            OnContentChange(this, e);
        }
        protected virtual void OnContentChange(object sender, ContentChangeEventArgs e)
        {
            if (ContentChange != null)
                ContentChange(sender, e);
            // Focus returns to the editor after handlers, so keyboard shortcuts keep working.
            base.Focus();
        }
        /// <summary>
        /// Same arguments as ContentChange, but no undo step is saved.
        /// </summary>
        public void RaiseSelectChange()
        {
            ContentChangeEventArgs e = new ContentChangeEventArgs(Contex);
            if (SelectChange != null)
                SelectChange(this, e);
        }
        #endregion
        #endregion

        #region Mouse Event

        private void grid_MouseMove(object sender, MouseEventArgs e)
        {
            // A control drag takes over all other move handling.
            if(mouseState == MouseState.DragReportControl)
            {
                RaiseDragMove(e);
                return;
            }
            // Any divider drag object gets the move, even one that has already been released.
            if (dragXLine != null)
            {
                dragXLine.dragLine_MouseMove(dragXLine, e);
            }
            // A press on a table that is followed by a move turns into a rubber-band selection
            // starting at the current point.
            if (mouseState == MouseState.EditTableCell)
            {
                mouseState = MouseState.DragRectangle;
                CreateSelectRectangle(e.GetPosition(canvas));
            }
            if (mouseState == MouseState.DragRectangle)
            {
                ChangeSelectRectangle(e);
                return;
            }
            if (mouseState == MouseState.DragTableLine)
            {
                return;
            }
            // Green-line drags do nothing on move here.
            if (mouseState == MouseState.DragGreenLine)
            {
                Point p = e.GetPosition(canvas);//位置变化的绿线

                return;
            }
            // Otherwise, hover tracking updates the cursor and tpDragLine.
            MouseMoveState(e);
        }

        private void RaiseDragStarted(DragControlEventArgs e)
        {
            // Drag start position in pixels, from the pressed control's millimetre position.
            dragStartedPosition.X = screen.MMToXPixie(selectedReportControl.ReportElement.X);
            dragStartedPosition.Y = screen.MMToXPixie(selectedReportControl.ReportElement.Y);
            // Copied to a local first, so a handler that unsubscribes cannot clear it mid-call.
            DragControlEventHandler de = DragStarted;
            if (de != null)
            {
                DragControlEventArgs args = new DragControlEventArgs(selectedControls, e.StartPoint);
                de(this, args);
            }
        }

        private void RaiseDragMove(MouseEventArgs e)
        {
            DragControlEventHandler de = DragMove;
            if (de != null)
            {
                // Handlers get the start position, the previous pointer point and the current one;
                // mousePosition moves on only after them, so the next event steps from here.
                DragControlEventArgs args = new DragControlEventArgs(selectedControls, dragStartedPosition, mousePosition, e.GetPosition(canvas));
                de(this, args);
                mousePosition = e.GetPosition(canvas);
            }
        }

        private void RaiseDragFinished(MouseEventArgs e)
        {
            DragControlEventHandler de = DragFinished;
            if (de != null)
            {
                DragControlEventArgs args = new DragControlEventArgs(selectedControls, dragStartedPosition, mousePosition, e.GetPosition(canvas));
                de(this, args);
                // The drop is saved as a content change only when a DragFinished handler exists.
                RaiseContentChange();
            }
        }

        private void ReportEditor_DragStarted(object sender, DragControlEventArgs e)
        {
        }

        private bool trackingMouseMove = false;
        /// <summary>
        /// One drag move: resizes when the press was on a resize border, otherwise moves the whole
        /// selection.
        /// </summary>
        private void ReportEditor_DragMove(object sender, DragControlEventArgs e)
        {
            // Bounding box of the selection at the pointer's new offset, used by the allow and
            // edge checks below.
            RangePoint rangePoint=GetReportControlRangePoint(e.Point);
            // Resize mode stays active for the whole gesture because this branch never clears
            // hadActualMove.
            if (hadActualMove && trackingMouseMove)//拖动改变控件大小
            {
                if (selectedReportControl != null && selectedControls.Count > 0)
                {
                    //移动报表控件
                    if (selectedReportControl is TableControl) return;
                    // Tables are never resized here; a refused resize keeps mousePosition, so the
                    // next event retries from the same origin.
                    if (!DragReportControlSize(selectedReportControl.Cursor, e.Point)) return;
                    SelectReportControlWhenCtrlKeyNotDown(true);//改变大小时已处理控件位置，所以选择不取消偏移
                    mousePosition = e.Point;
                }
            }
            else//拖动控件
            {
                // isDragControlMode becomes true on the first move of a control drag, and
                // DragStarted fires once; release clears it after DragFinished.
                if (!isDragControlMode)
                {
                    RaiseDragStarted(e);
                    isDragControlMode = true;
                }
                // Dragging an unselected control first makes it the only selection.
                if (!ReportElement.GetSelected(selectedReportControl)) SelectReportControlWhenCtrlKeyNotDown();
                foreach (ReportControl reportControl in selectedControls)
                {
                    if (reportControl == null) return;
                    // Disallowed or off-editor positions show the stop image under the pointer;
                    // the controls still follow the pointer, and DragFinished undoes a bad drop.
                    if (!allowDragMove(rangePoint) || IsOverEditor(rangePoint))
                    {
                        if (!canvas.Children.Contains(stopCursorImg)) canvas.Children.Add(stopCursorImg);
                        stopCursorImg.IsVisible = true;
                        stopCursorImg.SetValue(Canvas.LeftProperty, e.Point.X - cursorImgSize / 2);
                        stopCursorImg.SetValue(Canvas.TopProperty, e.Point.Y - cursorImgSize / 2);

                        // A control is collapsed only when the position is both disallowed and off
                        // the editor.
                        reportControl.Visibility = allowDragMove(rangePoint) || !IsOverEditor(rangePoint) ? Visibility.Visible : Visibility.Collapsed;
                        reportControl.Cursor = Cursors.None;
                        canvas.Cursor = Cursors.None;

                    }
                    else
                    {
                        if (canvas.Children.Contains(stopCursorImg)) canvas.Children.Remove(stopCursorImg);
                        reportControl.Visibility = Visibility.Visible;
                        reportControl.Cursor = Cursors.Hand;
                        canvas.Cursor = Cursors.Hand;
                    }
                    MoveReportControls(reportControl, e);
                }
                // Clearing hadActualMove marks that a real drag happened, so release will not
                // treat the press as a click.
                hadActualMove = false;
                alignLine.ShowAlignLine(selectedReportControl);
            }
        }

        /// <summary>
        /// The drop snaps the pressed control to the alignment line's position and saves the state.
        /// The state is undone with UnDo(false) when the final range is disallowed or off the
        /// editor.
        /// </summary>
        private void ReportEditor_DragFinished(object sender, DragControlEventArgs e)
        {
            alignLine.HiddenAlignLine();
            SetReportControlPosition(selectedReportControl, alignLine.Position);
            RangePoint rangePoint = GetReportControlRangePoint(e.Point);
            reportHandleStep.SaveOperatePath();//保存最原始状态
            if (!allowDragMove(rangePoint) || IsOverEditor(rangePoint))
            {
                reportHandleStep.UnDo(false);
            }
            stopCursorImg.IsVisible = false;
            canvas.Cursor = null;
        }

        /// <summary>
        /// Sets canvas position and millimetres together. Example: 192 pixels at 96 dpi give 50.8
        /// mm.
        /// </summary>
        private void SetReportControlPosition(ReportControl control, Point position)
        {
            control.SetValue(Canvas.LeftProperty, position.X);
            control.SetValue(Canvas.TopProperty, position.Y);
            control.ReportElement.X = position.X * 25.4 / screen.Dpi.Width;
            control.ReportElement.Y = position.Y * 25.4 / screen.Dpi.Height;
        }

        internal void grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mousePosition = e.GetPosition(canvas);
            // Format painting and add mode take precedence; a click in either mode performs that
            // action instead of selecting.
            if (isFormatPaint)
            {
                CannelSelectedControls();
                FormatCotrol(mousePosition);
                FinishFormatPaint();
                
            }
            else if (isAddControl)
            {
                CannelSelectedControls();
                AddControl(mousePosition);
            }
            else
            {
                // Empty space or a rubber band starts a new selection rectangle; a hovered band
                // line starts a divider drag.
                switch (mouseState)
                {
                    case MouseState.None:
                    case MouseState.DragRectangle:
                        {
                            CreateSelectRectangle(e.GetPosition(canvas));
                            // With table cells selected, the new rectangle is sized at once so the
                            // selection passes from the table to the editor.
                            if (TableControl != null && TableControl.SelectedCells.Count != 0) ChangeSelectRectangle(e);//由表格选择框转换到报表编辑框
                            mouseState = MouseState.DragRectangle;
                            break;
                        }
                    case MouseState.OverLine:
                    case MouseState.DragLine:
                        {
                            //可能存在tpDragLine为空的情况
                            if (tpDragLine != null)
                            {
                                line_MouseLeftButtonDown(tpDragLine, e);
                            }
                            break;
                        }
                }
                // Runs after the switch, so pressing a control changes mouseState to
                // DragReportControl.
                DoMouseDownSelectedReportControl();
                // With a control pressed this only matters in SelectTable state; with nothing
                // pressed it clears the selection.
                CannelSelectedControls();
            }
        }

        private void AddControl(Point point)
        {
            if (addReportElement != null) 
            {
                // The click point becomes the element's millimetre position; the element is
                // appended and raises ContentChange once it is laid out.
                addReportElement.X = Screen.XPixieToMM(point.X);
                addReportElement.Y = Screen.YPixieToMM(point.Y);
                AppendReportElement(addReportElement, true);
            }
        }

        private void FormatCotrol(Point point)
        {
            // A table source formats the cell at the click point with the source cell.
            if (sourceFormatControl is TableControl)
            {
                TableControl.FormatCell(sourceFormatCell, point);
            }
            else
            {
                ReportControl reportControl = null;
                double left, top, right, bottom;
                foreach (ReportControl control in controls)
                {
                    left = (double)control.GetValue(Canvas.LeftProperty);
                    top = (double)control.GetValue(Canvas.TopProperty);
                    right = left + control.Width;
                    bottom = top + control.Height;
                    // The hit test includes the edges, and the target must have the source's exact
                    // runtime type; the first match in controls order wins.
                    if (left <= point.X && point.X <= right && top <= point.Y && point.Y <= bottom && control.GetType() == sourceFormatControl.GetType())
                    {
                        reportControl = control;
                        break;
                    }
                }
                // A click that hits no matching control does nothing.
                if (reportControl == null) return;

                (reportControl.ReportElement as TextElement).CloneProperty(sourceFormatControl.ReportElement as TextElement);
                reportControl.RenderControl();
                
                // The formatted control is added to the selection and one undo step is saved.
                selectedControls.Add(reportControl);

                ReportElement.SetSelected(reportControl, true);
                reportControl.SetReportControlBorderBush(true);
                RaiseSelectChange();
                RaiseContentChange();
            }
        }
        /// <summary>
        /// A right click cancels format painting or add mode and clears the selection.
        /// </summary>
        internal void grid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isFormatPaint) FinishFormatPaint();
            if (isAddControl) FinishAddControl();
            CannelSelectedControls();
        }
        /// <summary>
        /// 取消已经选择的控件
        /// </summary>
        private void CannelSelectedControls()
        {
            foreach (ReportControl control in this.Controls)
            {
                // In SelectTable state, every non-table control is drawn as unselected but stays
                // in selectedControls.
                if (mouseState == MouseState.SelectTable)
                {
                    if (!(control is TableControl))
                    {
                        ReportElement.SetSelected(control, false);
                        if (control != null)
                        {
                            control.SetReportControlBorderBush(false);
                        }
                        continue;
                    }
                }
                // With nothing pressed, all controls are deselected and every non-table control
                // leaves selectedControls; tables stay in it.
                if (selectedReportControl == null)
                {
                    if (selectedControls.Contains(control))
                    {
                        if (!(control is TableControl))
                            selectedControls.Remove(control);
                    }
                    ReportElement.SetSelected(control, false);
                    if (control != null)
                    {
                        control.SetReportControlBorderBush(false);
                    }
                }
            }
            RaiseSelectChange();
        }

        private void DoMouseDownSelectedReportControl()
        {
            if (selectedReportControl == null) return;
            // A pressed non-table control always starts a control drag; a table starts one only
            // when no cell edit, rubber band or table selection is in progress.
            if (!(selectedReportControl is TableControl)) mouseState = MouseState.DragReportControl;
            else if (mouseState != MouseState.EditTableCell && mouseState != MouseState.DragRectangle && mouseState != MouseState.SelectTable)mouseState = MouseState.DragReportControl;
            // Set on every press; the first drag move clears it, so release can tell a click from
            // a drag.
            hadActualMove = true;
            Cursor lCursor = selectedReportControl.Cursor;
            // A resize cursor on the pressed control means the press was on its border, so moves
            // will resize instead of moving.
            trackingMouseMove =
                    lCursor == Cursors.SizeNS
                    || lCursor == Cursors.SizeWE
                    || lCursor == Cursors.SizeNWSE
                    || lCursor == Cursors.SizeNESW;
        }

        private void DoMouseUpSelectedReportControl()
        {
            if (selectedReportControl == null) return;
            // Releasing on a table always runs the selection logic.
            if (selectedReportControl is TableControl)
            {
                selectedReportControl.Cursor = Cursors.Arrow;
                SetReportControlsSelected();    
                hadActualMove = false;
                return;
            }
            // Other controls change selection only on a plain click, that is, when no drag move
            // happened and the press was not on a resize border.
            if(hadActualMove && !trackingMouseMove)
                SetReportControlsSelected();
            hadActualMove = false;
            trackingMouseMove = false;
        }

        internal void gridAndRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // DragFinished fires before the selection is updated and the rectangle is removed.
            if (isDragControlMode)
            {
                RaiseDragFinished(e);
                isDragControlMode = false;
            }
            DoMouseUpSelectedReportControl();
            // Picks the controls inside the rubber band, but only when one was being dragged.
            SelectElementByRectangle();
            canvas.Children.Remove(rectangle);
            if (mouseState == MouseState.DragReportControl || mouseState == MouseState.DragGreenLine)
            {
                RaiseContentChange();
            }
            // Finishes a divider drag; the null arguments keep the popup closed.
            if (mouseState == MouseState.DragLine)
            {
                dragXLine.line_MouseLeftButtonUp(dragXLine, null);
                dragXLine.Visibled = false;
            }
            mouseState = MouseState.None;
            rectangle = null;
            if (selectedReportControl != null)
                selectedReportControl.Cursor = Cursors.Arrow;
            // Releasing on a table removes its drag border.
            TableControl tempTableControl = selectedReportControl as TableControl;
            if (tempTableControl != null)
            {
                tempTableControl.DragCanvas.Children.Remove(tempTableControl.DragBorder);
                selectedReportControl = null;
            }
            // Every Line on the canvas gets the arrow cursor back, including band lines left with
            // a resize cursor.
            for (int i = 0; i < canvas.Children.Count; i++)
            {
                if (canvas.Children[i] is Line)
                    ((Line)canvas.Children[i]).Cursor = Cursors.Arrow;
            }

            // Pointer origin and pressed control are reset, so the next press starts clean.
            mousePosition.X = mousePosition.Y = 0;
            selectedReportControl = null;
        }

        /// <summary>
        /// 鼠标点击控件上部线段
        /// </summary>
        /// <param name="sender">线段</param>
        internal void line_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A divider drag still open is finished before a new one starts.
            if (dragXLine != null)
            {
                if(dragXLine.Visibled)
                {
                    dragXLine.line_MouseLeftButtonUp(dragXLine, e);
                    dragXLine.Visibled = false;
                }
            }
            Line tpLine = (Line)sender;
            // The dashed stroke marks the line being dragged; DragXLine resets it on release.
            tpLine.StrokeDashArray = new DoubleCollection() { 2, 2 };
            double tpUpHeight = CalculateLineMoveUpArea(tpLine);//控制此区域Y最大值
            double tpDWHeight = CalculateLineMoveBottomArea(tpLine);//控制此区域height最小值
            // The limits are in pixels and are worked out from the line and the bands before the
            // drag starts.
            dragXLine = new DragXLine((Line)sender, e.GetPosition(grid), tpUpHeight, tpDWHeight, grid, canvas);
            // Band change handler: applies the new Y to the bands around the line.
            dragXLine.DragAreaLineChangeBands += (object tpSender, DragAreaLineChangeBandsEventArgs tpE) =>
            {
                ChangeControlSizeAndPosition(tpE.Arealine, tpE.Y);
            };
            // Saves one undo step when the drag finishes.
            dragXLine.RecordOperate += (object sSender, RecordOperateEventArgs sE) =>
                {
                    RaiseContentChange();
                };//记录操作事件
            // Runs last, so disabled areas and band membership are rebuilt against the final band
            // positions.
            dragXLine.SaveControlsIntoBand += (object sSender, SaveControlsIntoBandEventArgs sE) =>
                {
                    SetDisabledAreas();//非用户区域
                    SaveControlIntoBand();
                };//保存对区和控件引用关系
            mouseState = MouseState.DragLine;
        }

        /// <summary>
        /// 计算出线所能移动的上空间
        /// </summary>
        /// <param name="tpLine"></param>
        /// <returns></returns>
        private double CalculateLineMoveUpArea(Line tpLine)
        {
            // The table must hold a detail band entry, since every divider limit depends on the
            // detail band.
            AreaFrameworkElementCellection areaCollection = hashSaveShowTable[BandKind.PageDetail];
            //detailarea
            double tpUpHeight = 0;
            Band detail = Engine.Instance.Template.CurrentPage.Bands[BandKind.PageDetail];
            // Detail top line: the limit is the distance up to the report header's Y.
            if (tpLine == areaCollection.TopLine)//开始区
            {
                //报表头所占空间(最上空间)
                tpUpHeight = tpLine.Y1 - Screen.MMToYPixie(Engine.Instance.Template.CurrentPage.Bands[BandKind.ReportHeader].Y);

                if (Engine.Instance.Template.ReportKind == ReportKind.StandardReport || Engine.Instance.Template.ReportKind == ReportKind.AcountReport)
                {
                    // For these kinds the limit is also capped by the space left in one detail
                    // row: (detail Y + detail height / rows - lowest control bottom) * rows, plus
                    // 15 pixels. Example: Y 50, height 200, 2 rows, lowest bottom 120 give 60 mm.
                    double tpHeight = (detail.Y + detail.Height / Engine.Instance.Template.PageSettings.PageRows - GetDetailBandBestBelowControlsY(false))
                        * Engine.Instance.Template.PageSettings.PageRows;
                    tpHeight = Screen.MMToYPixie(tpHeight) + 15;
                    tpUpHeight = Math.Min(tpHeight, tpUpHeight);
                }
                if (Engine.Instance.Template.ReportKind == ReportKind.DetailSpliteColumnReport)
                {
                    //获得明细区下方空间位置
                    double y = GetTopDetailBandControlsBelowY();
                    // For split-column reports, the gap down from the lowest control above the
                    // detail band replaces the limit when that gap is not negative.
                    if (y >= 0) tpUpHeight = Screen.MMToYPixie(y);
                }
            }
            else //结束区
            {
                //屏幕中间空间
                tpUpHeight = Screen.MMToYPixie(Engine.Instance.Template.CurrentPage.Bands[BandKind.PageDetail].Height);
                // For other lines the room is the detail height less the table height, with 20
                // pixels added back.
                if (TableControl != null)
                {
                    tpUpHeight -= Screen.MMToYPixie(((TableElement)TableControl.ReportElement).ActualHeight()) - 20;
                }

                if (Engine.Instance.Template.ReportKind == ReportKind.StandardReport || Engine.Instance.Template.ReportKind == ReportKind.AcountReport)
                {
                    double tpHeight = (detail.Y + detail.Height / Engine.Instance.Template.PageSettings.PageRows - GetDetailBandBestBelowControlsY(true))
                         * Engine.Instance.Template.PageSettings.PageRows; ;
                    tpHeight = Screen.MMToYPixie(tpHeight) + 15;
                    tpUpHeight = Math.Min(tpHeight, tpUpHeight);
                }
            }
            return tpUpHeight;
        }

        /// <summary>
        /// 计算出线所能移动的下空间
        /// </summary>
        /// <param name="tpLine"></param>
        /// <returns></returns>
        private double CalculateLineMoveBottomArea(Line tpLine)
        {
            // Downward limit in pixels for the dragged divider.
            AreaFrameworkElementCellection areaCollection = hashSaveShowTable[BandKind.PageDetail];
            double tpDWHeight = 0;
            if (tpLine == areaCollection.TopLine)
            {
                tpDWHeight = Engine.Instance.Template.CurrentPage.Bands[BandKind.PageDetail].Height;
                tpDWHeight = Screen.MMToYPixie(tpDWHeight);
                if (TableControl != null)
                {
                    // With a table, the detail top line may only go down as far as the table,
                    // repeated over the page rows, still fits; 18 pixels are added on top.
                    tpDWHeight = Engine.Instance.Template.CurrentPage.Bands[BandKind.PageDetail].Height - ((TableElement)TableControl.ReportElement).ActualHeight() * Engine.Instance.Template.PageSettings.PageRows;
                    tpDWHeight = Screen.MMToYPixie(tpDWHeight) + 18;
                }
            }
            else
            {
                // For other lines the limit starts at the report footer height.
                tpDWHeight = Screen.MMToYPixie(Engine.Instance.Template.CurrentPage.Bands[BandKind.ReportFooter].Height);
                if (Engine.Instance.Template.ReportKind == ReportKind.StandardReport || Engine.Instance.Template.ReportKind == ReportKind.AcountReport
                    || Engine.Instance.Template.ReportKind == ReportKind.DetailSpliteColumnReport)
                {
                    //获得明细区下方空间位置
                    double y = GetBelowDetailBandControlsY();
                    // A negative gap means no control lies below the detail band, and the footer
                    // height is kept.
                    if (y >= 0) tpDWHeight = Screen.MMToYPixie(y) + 20;
                }
            }
            return tpDWHeight;
        }

        /// <summary>
        /// 获得明细区下方空间位置
        /// </summary>
        /// <returns></returns>
        private double GetBelowDetailBandControlsY()
        {
            // Bottom of the detail band in millimetres.
            double detailBottomY = Engine.Instance.Template.CurrentPage.Bands[BandKind.PageDetail].Y + Engine.Instance.Template.CurrentPage.Bands[BandKind.PageDetail].Height;
            double y = -1;//下空间位置
            foreach (ReportControl reportControl in controls)
            {
                if (reportControl.Y > detailBottomY)
                {
                    if (y == -1) y = reportControl.Y;
                    y = Math.Min(y, reportControl.Y);
                }
            }
            // Gap between the detail bottom and the nearest control below it; with no such control
            // y stays -1 and the result is negative.
            return y - detailBottomY;
        }

        /// <summary>
        /// 获得明细区上方方空间位置
        /// </summary>
        /// <returns></returns>
        private double GetTopDetailBandControlsBelowY()
        {
            double detailBottomY = Engine.Instance.Template.CurrentPage.Bands[BandKind.PageDetail].Y;
            double y = -1;//下空间位置
            double bottomY;
            // Finds the lowest bottom edge among controls lying wholly above the detail top.
            foreach (ReportControl reportControl in controls)
            {
                bottomY = reportControl.Y + Screen.YPixieToMM(reportControl.Height);
                if (bottomY < detailBottomY)
                {
                    if (y == -1) y = bottomY;
                    y = Math.Max(y, bottomY);
                }
            }
            // With no control above, the report header's Y is used if that band is visible.
            if (y == -1 && Engine.Instance.Template.CurrentPage.Bands[BandKind.ReportHeader].IsVisible)
            {
                y = Engine.Instance.Template.CurrentPage.Bands[BandKind.ReportHeader].Y;
            }
            // With neither a control nor a visible report header, y stays -1 and the result is
            // detail Y plus 1.
            return detailBottomY - y;
        }
        /// <summary>
        /// 获得明细区应该位置
        /// </summary>
        /// <returns></returns>
        private double GetDetailBandBestBelowControlsY(bool isIncludeTable)
        {
            // Lowest bottom edge in millimetres of the controls recorded in the detail band; 0
            // when the band holds none.
            AreaFrameworkElementCellection areaCollection = hashSaveShowTable[BandKind.PageDetail];
            if (areaCollection.ControlsInBandArea == null)
                return Screen.MMToYPixie(areaCollection.AreaBand.Y);
            double y = 0;
            foreach (ReportControl reportControl in areaCollection.ControlsInBandArea.Keys)
            {
                // Tables are counted only when isIncludeTable is true; when counted, their actual
                // layout height is used.
                if (!isIncludeTable && reportControl is TableControl) continue;
                if (reportControl is TableControl)
                {
                    y = Math.Max(y, reportControl.ReportElement.Y + (reportControl.ReportElement as TableElement).ActualHeight());
                }
                else
                {
                    y = Math.Max(y, reportControl.ReportElement.Y + reportControl.ReportElement.Height);
                }
            }
            return y;
        }

        private void TableMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A press on a table starts cell editing unless a table-line drag, control drag or
            // table selection is already running.
            if (mouseState != MouseState.DragTableLine
                && mouseState != MouseState.DragReportControl
                && mouseState != MouseState.SelectTable) mouseState = MouseState.EditTableCell;
        }


        /// <summary>
        /// 检查是否从面结果模式创建
        /// </summary>
        /// <param name="pageHeaderHeight"></param>
        /// <param name="reportHeaderHeight"></param>
        /// <param name="reportFooterHeight"></param>
        /// <param name="pageFooterHeight"></param>
        private void CheckIsFacadeCreate(ref double pageHeaderHeight, ref double reportHeaderHeight, ref double reportFooterHeight, ref double pageFooterHeight)
        {
            // Band heights are copied from BaseTemplate only when style loading is off and
            // StyleIndex is 0; otherwise the ref values are left as passed.
            if (!Engine.Instance.AllowLoadReportStyle && Engine.Instance.StyleIndex == 0)
            {
                Page currentPage = Engine.Instance.BaseTemplate.CurrentPage;
                pageHeaderHeight = currentPage.Bands[BandKind.PageHeader].Height;
                reportHeaderHeight = currentPage.Bands[BandKind.ReportHeader].Height;
                reportFooterHeight = currentPage.Bands[BandKind.ReportFooter].Height;
                pageFooterHeight = currentPage.Bands[BandKind.PageFooter].Height;
            }
        }

        private void SetArea()
        {
            // Default layout: page header and footer take the top and bottom margins.
            double pageHeaderHeight = Engine.Instance.Template.PageSettings.MarginTop;
            double pageFooterHeight = Engine.Instance.Template.PageSettings.MarginBottom;
            // Default height for a report header or footer whose stored height is 0, scaled from
            // the height between the margins.
            double reportHeaderMinHeight = (Engine.Instance.Template.PageSettings.RealPageHeight - pageHeaderHeight - pageFooterHeight) * cursorImgSize / 257;
            double reportHeaderHeight = Engine.Instance.Template.CurrentPage.Bands[BandKind.ReportHeader].Height == 0 ? reportHeaderMinHeight : Engine.Instance.Template.CurrentPage.Bands[BandKind.ReportHeader].Height;
            double reportFooterHeight = Engine.Instance.Template.CurrentPage.Bands[BandKind.ReportFooter].Height == 0 ? reportHeaderMinHeight : Engine.Instance.Template.CurrentPage.Bands[BandKind.ReportFooter].Height;
            // The detail band takes the page height left after the other supported, shown bands.
            double detailHeight = GetDetailAreaHeight(pageHeaderHeight, pageFooterHeight, reportHeaderHeight, reportFooterHeight);
            double areaHeight = 0;//区域高度
            // Becomes 1 once a hidden ReportHeader kind has been visited; after that, detail and
            // footer lines are placed as if the header had no height.
            int add = 0;

            areaLine.Clear();
            // Visits BandKind values 0 to 8 except AutoDetect.
            for (int i = 0; i < 9; i++)
            {
                BandKind bandKind = (BandKind)i;
                if (bandKind == BandKind.AutoDetect) continue;

                // Only bands the config supports and the table shows get a line and a collection.
                if (config.BandTypes.Contains(bandKind) && hashSaveShowTable.ContainsKey(bandKind))
                {
                    double y = 0;
                    Line Line = new Line();
                    switch (bandKind)
                    {
                        case BandKind.PageHeader:
                            y = 0;
                            areaHeight = pageHeaderHeight;
                            break;
                        case BandKind.ReportHeader:
                            y = pageHeaderHeight;
                            areaHeight = reportHeaderHeight;
                            break;
                        case BandKind.PageDetail:
                            // Example: MarginTop 20 and report header 30 put the detail line at 50
                            // mm, or at 20 mm once the hidden header has set add to 1.
                            y = pageHeaderHeight + reportHeaderHeight - add * reportHeaderHeight;
                            areaHeight = detailHeight;
                            break;
                        case BandKind.ReportFooter:
                            y = pageHeaderHeight + reportHeaderHeight - add * reportHeaderHeight + detailHeight;
                            areaHeight = reportFooterHeight;
                            break;
                        case BandKind.PageFooter:
                            Line.Stroke = ColorUtils.CreateSolidColorBrush("#000000");
                            // Page footer starts at page height minus the bottom margin.
                            y = Engine.Instance.Template.CurrentPage.Height - pageFooterHeight;
                            areaHeight = pageFooterHeight;
                            break;
                    }
                    // The line at the page header's bottom and the page footer line get the stroke
                    // set here.
                    if (y == pageHeaderHeight)
                    {
                        Line.Stroke = ColorUtils.CreateSolidColorBrush("#000000");
                    }
                    // Millimetres become pixels here; AddBand turns the line's pixel Y back into
                    // millimetres for the band.
                    y = Screen.MMToYPixie(y);
                    alignLine.SetAreaLine(Line, 0, y, grid.Width, y);
                    areaLine.Add(Line);
                    SetAreaControlCellection(areaHeight, bandKind, y, Line, hashSaveShowTable);
                    continue;
                }
                // Unsupported or hidden kinds are marked invisible on the page.
                Engine.Instance.Template.CurrentPage.Bands[bandKind].IsVisible = false;
                if (bandKind == BandKind.ReportHeader) add++;
            }
        }

        private void ShowGridding()
        {
            var pageSettings = Engine.Instance.Template.PageSettings;
            // Applies grid settings only when gridding is on; turning it off in the settings
            // leaves the current display as it is.
            if (pageSettings.IsShowGridding)
            {
                IsShowTableLines = pageSettings.IsShowGridding;
                GriddingSize = pageSettings.GriddingSize;
            }
        }

        private void ShowBandCaption()
        {
            IsShowTitle = Engine.Instance.Template.PageSettings.IsShowBandCaption;
        }
        /// <summary>
        /// 使用新的区域值
        /// </summary>
        private void SetArea(BandCollection bands)
        {
            // Copies the bands and empties the passed collection before they are sorted by
            // BandKind.
            BandCollection _bands = new BandCollection();
            foreach (var item in bands) { _bands.Add(item); }
            bands.Clear();

            _bands.Sort(delegate(Band band1, Band band2) { return band1.BandKind.CompareTo(band2.BandKind); });

            // Built fresh and swapped in at the end, so kinds that are dropped here disappear from
            // hashSaveShowTable.
            IDictionary<BandKind, AreaFrameworkElementCellection> tempHashSaveShowTable = new Dictionary<BandKind, AreaFrameworkElementCellection>();

            areaLine.Clear();
            for (int i = 0; i < _bands.Count; i++)
            {
                Band band = _bands[i];
                double y = screen.MMToYPixie(band.Y);
                double pageDetailY = screen.MMToYPixie(_bands[BandKind.PageDetail].Y);

                // Skips hidden or unsupported bands and any second band of a kind already handled.
                if (!band.IsVisible || tempHashSaveShowTable.ContainsKey(band.BandKind) || !config.BandTypes.Contains(band.BandKind)) continue;

                // The new collection reuses the previous membership dictionary, or a new empty
                // one, so controls keep their band offsets.
                AreaFrameworkElementCellection arect = hashSaveShowTable.ContainsKey(band.BandKind) ? hashSaveShowTable[band.BandKind] : null;
                AreaFrameworkElementCellection newCollection = new AreaFrameworkElementCellection(canvas, band.BandKind);
                if (arect == null)
                {
                    newCollection.ControlsInBandArea = new Dictionary<ReportControl, Point>();
                }
                else
                {
                    newCollection.ControlsInBandArea = arect.ControlsInBandArea;
                }
                tempHashSaveShowTable.Add(band.BandKind, newCollection);

                // The old table gets an entry too, so the top line can be reused next time.
                if (arect == null)
                {
                    arect = new AreaFrameworkElementCellection(canvas, band.BandKind);
                    hashSaveShowTable[band.BandKind] = arect;
                }
                if (arect.TopLine == null)
                {
                    arect.TopLine = new Line();
                }
                // The band's stored Y places the line, with the pixel value cut to a whole number.
                alignLine.SetAreaLine(arect.TopLine, 0, (int)y, grid.Width, (int)y);
                SetAreaControlCellection(band.Height, band.BandKind, y, arect.TopLine, tempHashSaveShowTable);
                areaLine.Add(arect.TopLine);
                continue;
            }
            IsShowTableLines = IsShowTableLines;
            // The old table is emptied and replaced by the one built here.
            hashSaveShowTable.Clear();
            hashSaveShowTable = tempHashSaveShowTable;
            IsShowTitle = isShowTitle;
        }

        /// <summary>
        /// Applies a divider moved to pixel Y: the band above ends at Y and the band whose top line
        /// was moved now starts at Y.
        /// </summary>
        private void ChangeControlSizeAndPosition(Line line, double Y)
        {
            AreaFrameworkElementCellection preAreaCollection = null;
            AreaFrameworkElementCellection nextAreaCollection = null;
            // Only BandKind values 0 to 6 are searched; pre ends up as the shown band just before
            // the one with this line.
            for (int i = 0; i < 7; i++)
            {
                if (!hashSaveShowTable.ContainsKey((BandKind)i)) continue;
                preAreaCollection = nextAreaCollection;
                nextAreaCollection = hashSaveShowTable[(BandKind)i];
                if (nextAreaCollection.TopLine == line) break;
            }
            if (preAreaCollection != null)
            {
                // Caption of the band above is centred between its top line and Y, less 10 pixels.
                preAreaCollection.MarginHeight = (preAreaCollection.TopLine.Y1 + Y) / 2 - 10;
                preAreaCollection.ShowName();
                // Example at 96 dpi: Y 240 pixels is 63.5 mm, so a band above starting at 20 mm
                // becomes 43.5 mm tall.
                preAreaCollection.AreaBand.Height = Y * 25.4 / screen.Dpi.Height - preAreaCollection.AreaBand.Y;
                //修改记录尺寸
            }
            if (nextAreaCollection != null)
            {
                // 2 * (MarginHeight + 10) - TopLine.Y1 recovers the band's old bottom, so the
                // caption is centred between Y and that bottom. TopLine.Y1 still holds the old
                // position here.
                nextAreaCollection.MarginHeight = (Y + (nextAreaCollection.MarginHeight + 10) * 2 - nextAreaCollection.TopLine.Y1) / 2 - 10;
                nextAreaCollection.ShowName();
                // The lower band keeps its bottom: Y 50 and height 100 with a new top at 63.5 give
                // height 86.5.
                nextAreaCollection.AreaBand.Height = (nextAreaCollection.AreaBand.Y + nextAreaCollection.AreaBand.Height - Y * 25.4 / screen.Dpi.Height);
                nextAreaCollection.AreaBand.Y = Y * 25.4 / screen.Dpi.Height;
                //修改记录位置与尺寸
            }
            // The table is moved back inside the detail band after the bands change.
            ChangeTablePositionByBand();
            mouseState = MouseState.OverLine;
            tpDragLine = null;
        }

        private void ChangeSelectRectangle(MouseEventArgs e)
        {
            // A drag in any direction gives a positive size; the top-left corner comes from
            // whichever point is smaller.
            double width = e.GetPosition(canvas).X - mouseLeftDownPoint.X;
            double height = e.GetPosition(canvas).Y - mouseLeftDownPoint.Y;
            rectangle.Width = Math.Abs(width);
            rectangle.Height = Math.Abs(height);
            rectangle.SetValue(Canvas.TopProperty, height >= 0 ? mouseLeftDownPoint.Y : e.GetPosition(canvas).Y);
            rectangle.SetValue(Canvas.LeftProperty, width >= 0 ? mouseLeftDownPoint.X : e.GetPosition(canvas).X);
            rectangle.StrokeDashArray = new DoubleCollection() { 2, 2 };
            // Cell selection is updated as the rectangle changes; listeners hear of it when the
            // table reports selected cells.
            if (TableControl != null && TableControl.SelectTableCells(mouseLeftDownPoint, e.GetPosition(canvas)))
            {
                if (DragSelectRectangleInTableChangeTool != null)
                    DragSelectRectangleInTableChangeTool(null, null);
            }
        }

        private void CreateSelectRectangle(Point point)
        {
            // Any earlier rectangle is removed first, so there is never more than one.
            if (rectangle != null) canvas.Children.Remove(rectangle);
            mouseLeftDownPoint = point;
            rectangle = new Rectangle();
            rectangle.StrokeThickness = 1;
            // Pressing on the rectangle removes it; releasing on it runs the grid's release
            // handler.
            rectangle.MouseLeftButtonDown += (object a, MouseButtonEventArgs b) =>
            {
                canvas.Children.Remove(rectangle); rectangle = null;
            };
            rectangle.MouseLeftButtonUp += gridAndRectangle_MouseLeftButtonUp;
            rectangle.Stroke = ColorUtils.CreateSolidColorBrush(AREA_COLOR_STRING);
            canvas.Children.Add(rectangle);
        }

        private void MouseMoveState(MouseEventArgs e)
        {
            // Hover tracking runs only when nothing else is in progress.
            if (mouseState != MouseState.None && mouseState != MouseState.OverLine) return;
            Point p = e.GetPosition(grid);//位置变化的绿线
            // Index 0, the topmost line, is never offered for dragging.
            for (int i = 1; i < areaLine.Count; i++)
            {
                if (CheckBerchLine(p, areaLine[i]))
                {
                    grid.Cursor = Cursors.SizeNS;
                    tpDragLine = areaLine[i];
                    mouseState = MouseState.OverLine;
                    tpDragLine.Cursor = Cursors.SizeNS;
                    return;
                }
                else
                {
                    // Each line that does not match resets the cursor and state. A later match
                    // still wins because it returns at once, and with no match the state ends as
                    // None.
                    if (hadActualMove)
                    {
                        grid.Cursor = Cursors.Hand;
                        areaLine[i].Cursor = Cursors.Hand;
                    }
                    else
                    {
                        grid.Cursor = Cursors.Arrow;
                        areaLine[i].Cursor = Cursors.Arrow;
                    }
                    mouseState = MouseState.None;
                    tpDragLine = null;
                }
            }
        }

        private bool CheckBerchLine(Point p, Line line)
        {
            // The pointer must be within 4 pixels of the line.
            if (!CheckBerthPosition(p.Y, line.Y1)) return false;
            // Near the top of the grid the line is always accepted.
            if (p.Y <= 4)//.modify2012-02-16--原4最上条线拖不动
            {
                return true;
            }
            // Lines within 4 pixels of the top margin's pixel row are refused. Example: MarginTop
            // 20, page 300 and canvas 1000 give row 66.
            double topY = Math.Floor(Engine.Instance.Template.PageSettings.MarginTop / Engine.Instance.Template.PageSettings.RealPageHeight * canvas.Height);
            if (CheckBerthPosition(p.Y, topY, 4)) return false;
            // The same refusal applies at the bottom margin's row.
            double bottomY = Math.Floor((Engine.Instance.Template.PageSettings.RealPageHeight-Engine.Instance.Template.PageSettings.MarginBottom) / Engine.Instance.Template.PageSettings.RealPageHeight * canvas.Height);
            if (CheckBerthPosition(p.Y, bottomY, 4)) return false;
            return true;
        }

        private bool CheckBerthPosition(double d1, double d2)
        {
            return CheckBerthPosition(d1, d2, 4);
        }

        private bool CheckBerthPosition(double d1, double d2, double distance)
        {
            // Inclusive: a distance of exactly 4 pixels counts as on the line.
            if (Math.Abs(d1 - d2) <= distance) { return true; }
            return false;
        }

        /// <summary>
        /// 选择带有矩型的元素
        /// </summary>
        private void SelectElementByRectangle()
        {
            if (rectangle != null && mouseState == MouseState.DragRectangle)
            {
                // The selection is rebuilt from the rectangle alone.
                selectedControls.Clear();
                foreach (ReportControl control in controls)
                {
                    double tpX = (double)control.GetValue(Canvas.LeftProperty);
                    double tpY = (double)control.GetValue(Canvas.TopProperty);
                    double tepX = tpX + control.Width;
                    double tepY = tpY + control.Height;
                    // A table with selected cells joins the selection whether or not it lies
                    // inside the rectangle.
                    if (control is TableControl)
                    {
                        TableControl tableControl = (TableControl)control;
                        if (tableControl.SelectedCells.Count != 0)
                        {
                            selectedControls.Add(tableControl);
                            continue;
                        }
                    }
                    // Other controls must lie wholly inside the rectangle; edges may touch.
                    if (tpX >= (double)rectangle.GetValue(Canvas.LeftProperty)
                        && tpY >= (double)rectangle.GetValue(Canvas.TopProperty)
                        && tepX <= (double)rectangle.GetValue(Canvas.LeftProperty) + rectangle.Width
                        && tepY <= (double)rectangle.GetValue(Canvas.TopProperty) + rectangle.Height)
                    {
                        ReportElement.SetSelected(control, true);
                        if (control != null) control.SetReportControlBorderBush(true);
                        selectedControls.Add(control);
                    }

                }
                RaiseSelectChange();
            }
            Focus();
        }
        /// <summary>
        /// 等于区头或区尾时，新增区，区域检查已经完成,
        /// 在面版区头最新位置,由于区头对比了高度大小进行叠加,但其它区没对比
        /// </summary>
        /// <param name="tpHeight"></param>
        private Band AddBand(BandKind bandKind, double tpHeight, double Y)
        {
            Page page = Engine.Instance.Template.CurrentPage;
            Band band = page.Bands[bandKind];
            band.Height = tpHeight;
            // Height is stored as given in millimetres, while Y arrives in pixels and is
            // converted.
            band.Y = Y * 25.4 / screen.Dpi.Height;
            return band;
        }
        /// <summary>
        /// 显示区域标题
        /// </summary>
        private void ShowTitle()
        {
            for (int i = 0; i < 9; i++)
            {
                BandKind bandKind = (BandKind)i;
                if (hashSaveShowTable.ContainsKey(bandKind))
                {
                    AreaFrameworkElementCellection collection = hashSaveShowTable[bandKind];
                    // Hiding titles shows every band as AutoDetect instead of its own kind.
                    if (isShowTitle)
                    {
                        collection.AreaReportRowType = bandKind;
                    }
                    else
                    {
                        collection.AreaReportRowType = BandKind.AutoDetect;
                    }
                    collection.ShowName();
                }
            }
        }
        /// <summary>
        /// 获得明细区域高度
        /// </summary>
        /// <param name="headerAreaHeight">页头</param>
        /// <param name="footerAreaHeight">页尾</param>
        /// <param name="reportHeaderAreaHeight">报表头</param>
        /// <param name="reportFooterAreaHeight">报表尾</param>
        /// <returns></returns>
        private double GetDetailAreaHeight(double headerAreaHeight, double footerAreaHeight, double reportHeaderAreaHeight, double reportFooterAreaHeight)
        {
            double detailAreaHeight = Engine.Instance.Template.CurrentPage.Height;
            if (config.BandTypes.Contains(BandKind.ReportFooter) && hashSaveShowTable.Keys.Contains(BandKind.ReportFooter))
            {
                detailAreaHeight -= reportFooterAreaHeight;
            }
            if (config.BandTypes.Contains(BandKind.ReportHeader) && hashSaveShowTable.Keys.Contains(BandKind.ReportHeader))
            {
                detailAreaHeight -= reportHeaderAreaHeight;
            }
            if (config.BandTypes.Contains(BandKind.PageHeader) && hashSaveShowTable.Keys.Contains(BandKind.PageHeader))
            {
                detailAreaHeight -= headerAreaHeight;
            }
            if (config.BandTypes.Contains(BandKind.PageFooter) && hashSaveShowTable.Keys.Contains(BandKind.PageFooter))
            {
                detailAreaHeight -= footerAreaHeight;
            }
            // The detail height never goes below 0. Example: page 300 with shown bands of 20, 30,
            // 30 and 20 leaves 200.
            return detailAreaHeight < 0 ? 0 : detailAreaHeight;//明细区到最后值为0
        }
        /// <summary>
        /// 设置区内对象集合类
        /// </summary>
        /// <param name="_areaHeight">区域高度</param>
        /// <param name="_reportRowType">区域行类型</param>
        /// <param name="tpHeight">页头区的高度</param>
        /// <param name="_Line">行区线</param>
        private void SetAreaControlCellection(double _areaHeight, BandKind _reportRowType, double tpHeight, Line _Line, IDictionary<BandKind, AreaFrameworkElementCellection> tpHashSaveShowTable)
        {
            int bandIndex = (int)_reportRowType;//..区域代号
            // Page header and footer heights always come from the margins, whatever _areaHeight
            // says.
            double controlHeight = _reportRowType == BandKind.PageHeader ? Engine.Instance.Template.PageSettings.MarginTop : Engine.Instance.Template.PageSettings.MarginBottom;
            AreaFrameworkElementCellection item = tpHashSaveShowTable[_reportRowType];
            if (_reportRowType == BandKind.PageHeader || _reportRowType == BandKind.PageFooter)
            {
                item.AreaBand = AddBand(_reportRowType, controlHeight, _Line.Y1);
            }
            else
            {
                item.AreaBand = AddBand(_reportRowType, _areaHeight, _Line.Y1);
            }
            item.AreaBand.IsVisible = true;
            // The band's previous top line is removed from the canvas before the new one replaces
            // it.
            canvas.Children.Remove(item.TopLine);
            item.TopLine = _Line;
            if (_reportRowType == BandKind.PageHeader || _reportRowType == BandKind.PageFooter)
            {
                // tpHeight arrives as the line's pixel Y; the caption goes at the middle of the
                // band, 10 pixels up.
                tpHeight += Screen.MMToYPixie(controlHeight) / 2 - 10;
            }
            else
            {
                tpHeight += Screen.MMToYPixie(_areaHeight) / 2 - 10;//10----addControl中为加10
            }
            item.MarginHeight = tpHeight;
            // Captions sit 5 pixels right of the canvas.
            item.MarginWidth = canvas.Width + 5;
            item.ShowName();
        }

        /// <summary>
        /// 删除指定的区域
        /// </summary>
        private void IsShowArea(bool isShow, BandKind reportRowType, bool isSaveOperate)
        {
            // The detail band can never be shown or hidden.
            if (reportRowType != BandKind.PageDetail)
            {
                // All band lines are removed; SetArea then draws them again at computed default
                // positions.
                foreach (Line line in areaLine)
                {
                    canvas.Children.Remove(line);
                }
                areaLine.Clear();

                // Showing adds an empty collection only when the band is not already present.
                if (isShow && !hashSaveShowTable.ContainsKey(reportRowType))//展开
                {
                    hashSaveShowTable.Add(reportRowType, new AreaFrameworkElementCellection(canvas, reportRowType));
                }
                else if (!isShow)//隐藏
                {
                    // Hiding clears the band's collection before its key is removed.
                    if (hashSaveShowTable.ContainsKey(reportRowType) && hashSaveShowTable[reportRowType] != null)
                    {
                        AreaFrameworkElementCellection areaCollection = hashSaveShowTable[reportRowType];
                        areaCollection.Clear();
                    }
                    hashSaveShowTable.Remove(reportRowType);
                }
                SetArea();//重新设置相应的区

                SetDisabledAreas();//重新设置非用户区域
                ChangeTablePositionByBand();
                if (isSaveOperate)
                {
                    RaiseContentChange();
                }
            }
        }

        /// <summary>
        /// 当拖放动作完成后让报表放在区域内
        /// </summary>
        /// <param name="reportControl">控件</param>
        /// <param name="reportControlY">控件Y值</param>
        /// <param name="tableActualHeight">控件实际Y</param>
        /// <returns></returns>
        private bool JudgeControlIsInPageDetail(ReportControl reportControl, double reportControlY, double tableActualHeight)
        {
            // Works in pixels: the table's top must not be above the detail line and its bottom
            // must not pass the detail bottom.
            AreaFrameworkElementCellection areaFrameworkElementCellection = hashSaveShowTable[BandKind.PageDetail];
            int i = 1;
            // Finds the line that follows the detail top line in areaLine. When the detail band
            // is the last band shown, its own bottom edge is used instead.
            for (; i < areaLine.Count; i++)
            {
                if (areaFrameworkElementCellection.TopLine == areaLine[i - 1]) break;
            }
            double detailBottomY = i < areaLine.Count ? areaLine[i].Y1 : screen.MMToYPixie(areaFrameworkElementCellection.AreaBand.Y + areaFrameworkElementCellection.AreaBand.Height);
            // A refused control is also deselected.
            if (tableActualHeight + reportControlY > detailBottomY || reportControlY < areaFrameworkElementCellection.TopLine.Y1)
            {
                ReportElement.SetSelected(reportControl, false);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 设置线条位置
        /// </summary>
        /// <param name="mouseState"></param>
        private void SetTableLineMouseState(MouseState mouseState)
        {
            // When the table switches to SelectTable, it becomes the only selected control.
            if (mouseState == MouseState.SelectTable)
            {
                selectedControls.Clear();
                selectedControls.Add(TableControl);
                RaiseSelectChange();
            }
            this.mouseState = mouseState;
        }

        private MouseState GetTableLineMouseState()
        {
            return mouseState;
        }
        /// <summary>
        /// 将控件保存入所在区内
        /// </summary>
        private void SaveControlIntoBand()
        {
            // Only BandKind values 0 to 4 get membership.
            for (int i = 0; i < 5; i++)
            {
                BandKind bandKind = (BandKind)i;
                if (!hashSaveShowTable.ContainsKey(bandKind)) continue;
                AreaFrameworkElementCellection areaFrameworkElementCellection = hashSaveShowTable[bandKind];
                // Membership is rebuilt from scratch each time.
                areaFrameworkElementCellection.ControlsInBandArea.Clear();
                for (int j = 0; j < controls.Count; j++)
                {
                    ReportControl reportControl = controls[j];
                    // Both band edges are inclusive, so a control whose Y sits exactly on a shared
                    // edge is recorded in both bands.
                    if (reportControl.ReportElement.Y >= areaFrameworkElementCellection.AreaBand.Y &&
                        reportControl.ReportElement.Y <= areaFrameworkElementCellection.AreaBand.Y + areaFrameworkElementCellection.AreaBand.Height)
                    {
                        // Offsets are pixels relative to the band's top; ChangeControlPosition
                        // uses them to move controls when bands shift.
                        areaFrameworkElementCellection.ControlsInBandArea.Add(reportControl, new Point(
                            Screen.MMToXPixie(reportControl.ReportElement.X), Screen.MMToXPixie(reportControl.ReportElement.Y - areaFrameworkElementCellection.AreaBand.Y)));
                    }
                }
            }
        }
        /// <summary>
        /// 获得明细区应该位置
        /// </summary>
        /// <returns></returns>
        private double GetDetailBandBestBelowY()
        {
            // Like GetDetailBandBestBelowControlsY with tables always counted, but the result is
            // converted to pixels.
            AreaFrameworkElementCellection areaCollection = hashSaveShowTable[BandKind.PageDetail];
            if (areaCollection.ControlsInBandArea == null)
                return Screen.MMToYPixie(areaCollection.AreaBand.Y);
            double y = 0;
            foreach (ReportControl reportControl in areaCollection.ControlsInBandArea.Keys)
            {
                if (reportControl is TableControl)
                {
                    y = Math.Max(y, reportControl.ReportElement.Y + (reportControl.ReportElement as TableElement).ActualHeight());
                }
                else
                {
                    y = Math.Max(y, reportControl.ReportElement.Y + reportControl.ReportElement.Height);
                }
            }
            return Screen.MMToYPixie(y);
        }

        /// <summary>
        /// 根据区域变化调整表格的开始位置
        /// </summary>
        private void ChangeTablePositionByBand()
        {
            if (TableControl != null)
            {
                AreaFrameworkElementCellection areaFrameworkElementCellection = hashSaveShowTable[BandKind.PageDetail];
                // A table above the detail top is moved 0.2 mm below it.
                if (areaFrameworkElementCellection.AreaBand.Y > TableControl.ReportElement.Y)
                {
                    TableControl.ReportElement.Y = areaFrameworkElementCellection.AreaBand.Y + 0.2;
                }
                TableElement tableElement = (TableElement)TableControl.ReportElement;
                // The table's bottom may not pass the first grid row: detail Y + detail height /
                // PageRows. Example: Y 40, height 200, 2 rows give 140.
                double lowestY = areaFrameworkElementCellection.AreaBand.Height / Engine.Instance.Template.PageSettings.PageRows
                    + (areaFrameworkElementCellection.AreaBand.Y);
                // A table that ends lower is moved up so its bottom sits on that limit.
                if (lowestY < TableControl.ReportElement.Y + tableElement.ActualHeight())
                {
                    tableElement.Y = lowestY - tableElement.ActualHeight();
                }
                TableControl.RenderControl();
            }
        }

        #region 区域变化改变当前区中控件大小及位置
        /// <summary>
        /// 当页面变化时，调整非表格控件的大小和位置适应新报表
        /// </summary>
        public void ChangeOthersSizeAndPosByPageChange()
        {
            // Only non-table elements, on every page.
            foreach (var page in Engine.Instance.Template.Pages)
            {
                foreach (ReportElement element in page.Elements)
                {
                    if (!(element is TableElement))
                    {
                        var reportElement = element;
                        ResetOthersElementsSizeAndPos(reportElement);
                    }
                }
            }
            // These are updated after the page loop, so every page is rescaled from the old
            // counts.
            pageOriColumns = Engine.Instance.Template.PageSettings.PageColumns;
            pageOriRows = Engine.Instance.Template.PageSettings.PageRows;
        }
        /// <summary>
        /// Column and row counts in effect at the last rescale; the constructor sets them and
        /// ChangeOthersSizeAndPosByPageChange updates them.
        /// </summary>
        int pageOriColumns=1;
        int pageOriRows=1;

        public void ChangeTableWidthByPageChange()
        {
            foreach (var page in Engine.Instance.Template.Pages)
            {
                foreach (ReportElement element in page.Elements)
                {
                    // Only the first table on each page is resized; break leaves the page's loop.
                    if (element is TableElement)
                    {
                        TableElement tableElement = (TableElement)element;
                        ResetTableElementSize(tableElement);
                        tableElement.RefreshLayout(true);
                        break;
                    }

                }
            }
        }

        private void ChangeTableHeightByPageDetailBandHeight()
        {
            foreach (var page in Engine.Instance.Template.Pages)
            {
                foreach (ReportElement element in page.Elements)
                {
                    if (element is TableElement)
                    {
                        TableElement tableElement = (TableElement)element;
                        // Fits the first table on each page to that page's detail band and renders
                        // its control.
                        tableElement.ChangeTableHeightByBands(page.Bands[BandKind.PageDetail].Y, page.Bands[BandKind.PageDetail].Height);
                        tableElement.RefreshLayout(true);
                        tableElement.ReportControl.RenderControl();
                        break;
                    }

                }
            }
        }

        /// <summary>
        /// 根据分辨率控件调整其它控件在面内完成数据重设
        /// </summary>
        /// <param name="reportElement"></param>
        private void ResetOthersElementsSizeAndPos(ReportElement reportElement)
        {
            PageSettings pageSettings = Engine.Instance.Template.PageSettings;
            // One grid cell's width and height between the margins.
            double width = pageSettings.RealPageWidth - pageSettings.MarginLeft - pageSettings.MarginRight;
            width /= pageSettings.PageColumns;
            double height = pageSettings.RealPageHeight - pageSettings.MarginTop - pageSettings.MarginBottom;
            height /= pageSettings.PageRows;
            // A size of zero or less shows a message and leaves the element unchanged.
            if (width <= 0 || height <= 0)
            {
                Message.Show("调整后文本框尺寸错误");
                return;
            }
            // A single-cell page needs no rescaling.
            if (pageSettings.PageColumns <= 1 && pageSettings.PageRows <= 1) return;
            // An element reaching past the first cell's right edge keeps its gap to the old cell's
            // right edge, scaled by old/new columns. Example: printable 200, MarginLeft 10, 1 to 2
            // columns, X 150, width 30 give X 60.
            if (width + pageSettings.MarginLeft <= reportElement.X + reportElement.Width)
            {
                double reportWidth = (pageSettings.RealPageWidth - pageSettings.MarginLeft - pageSettings.MarginRight)/pageOriColumns;
                reportWidth = reportWidth - (reportElement.X + reportElement.Width);
                reportWidth = reportWidth * pageOriColumns/pageSettings.PageColumns;
                reportElement.X = width - reportWidth - reportElement.Width;
                // If that puts it left of the margin, its width is scaled by old/new columns too,
                // and X is worked out again.
                if (reportElement.X- pageSettings.MarginLeft < 0)
                {
                    reportElement.Width=reportElement.Width*pageOriColumns/pageSettings.PageColumns;
                    reportElement.ReportControl.Width = Screen.MMToXPixie(reportElement.Width);
                    reportElement.X = width - reportWidth - reportElement.Width;
                }
            }
            // The same rule applies vertically, with rows and the top margin.
            if (height + pageSettings.MarginTop <= reportElement.Y + reportElement.Height)
            {
                double reportHeight = (pageSettings.RealPageHeight - pageSettings.MarginTop - pageSettings.MarginBottom) / pageOriRows;
                reportHeight = reportHeight - (reportElement.Y + reportElement.Height);
                reportHeight = reportHeight * pageOriRows / pageSettings.PageRows;
                reportElement.Y = height - reportHeight - reportElement.Height;
                if (reportElement.Y - pageSettings.MarginTop < 0)
                {
                    reportElement.Height = reportElement.Height * pageOriRows / pageSettings.PageRows;
                    reportElement.ReportControl.Height = Screen.MMToYPixie(reportElement.Height);
                    reportElement.Y = height - reportHeight - reportElement.Height;
                }
            }
        }
        /// <summary>
        /// 根据分辨率调整表格元素在面内完成控件重设
        /// </summary>
        /// <param name="tableElement"></param>
        private void ResetTableElementSize(TableElement tableElement)
        {
            PageSettings pageSettings = Engine.Instance.Template.PageSettings;
            double width = pageSettings.RealPageWidth - pageSettings.MarginLeft - pageSettings.MarginRight;
            width /= pageSettings.PageColumns;
            // A single-column page with no left margin loses 10 mm of table width.
            if (pageSettings.MarginLeft == 0 && pageSettings.PageColumns == 1) width -= 10;
            if (width <= 0)
            {
                Message.Show("调整后的表格宽度小于0，表格将不显示");
                return;
            }
            // After a column change the table is laid out to the cell width and moved to the
            // margin (5 mm without one). The flag is consumed.
            if (isChangeTable)
            {
                tableElement.RefreshLayoutByTableWidth(width, true);
                tableElement.X = pageSettings.MarginLeft;
                if (pageSettings.PageColumns == 1) tableElement.X = pageSettings.MarginLeft == 0 ? 5 : pageSettings.MarginLeft;
                isChangeTable = false;
            }
            // Otherwise the table is only shrunk, never widened, when it is wider than the cell,
            // with its width rounded to 2 decimals for the check.
            if(width < Math.Round(tableElement.Width,2))
            {
                tableElement.RefreshLayoutByTableWidth(width, true);
            }
            // A table at X 0 on a single-column page moves to the margin, or to 5 mm without one.
            if (tableElement.X == 0 && pageSettings.PageColumns == 1) tableElement.X = pageSettings.MarginLeft == 0 ? 5 : pageSettings.MarginLeft;
        }
        #endregion

        /// <summary>
        /// 根据报表、区域等重置页面
        /// </summary>
        /// <param name="report"></param>
        private void ReSetEngine(Galbenia.Report.Elements.Report report)
        {
            controls.Clear();
            canvas.Children.Clear();
            canvas.Children.Add(popMenu);
            disabledAreas.Clear();

            // Current page index and detail table index are kept across the page swap.
            int currentPageIndex = Engine.Instance.Template.CurrentPageIndex;
            int detailTableIndex = Engine.Instance.Dataset.DetailTableIndex;

            Engine.Instance.Template.Pages.Clear();
            Engine.Instance.Template.PageSettings = report.PageSettings;
            for (int i = 0; i < report.Pages.Count; i++)
            {
                Page page = report.Pages[i];
                // Each page gets its size from the new page settings.
                page.Height = report.PageSettings.RealPageHeight;
                page.Width = report.PageSettings.RealPageWidth;
                Engine.Instance.Template.Pages.Add(page);
            }
            Engine.Instance.Template.CurrentPageIndex = currentPageIndex;
            // The detail table index is restored only when the dataset has more than one table.
            if (Engine.Instance.Dataset.DataSet.Tables.Count > 1)
            {
                Engine.Instance.Dataset.DetailTableIndex = detailTableIndex;
            }
            // Expression fields come from the loaded report only when style loading is allowed.
            if (Engine.Instance.AllowLoadReportStyle)
            Engine.Instance.Template.ExpressionFields = report.ExpressionFields;
            if (Engine.Instance.Template.PageSettings != null)
            {
                canvas.Width = Screen.MMToXPixie(report.PageSettings.RealPageWidth);
                canvas.Height = Screen.MMToYPixie(report.PageSettings.RealPageHeight);
                // Canvas is sized from the real page size; grid, border and canvas stay matched,
                // with the grid 45 pixels wider.
                grid.Width = canvas.Width + 45;
                border.Width = canvas.Width;
                border.Height = canvas.Height;
                grid.Height = canvas.Height;
                foreach (var page in report.Pages)
                {
                    page.Width = report.PageSettings.RealPageWidth;
                    page.Height = report.PageSettings.RealPageHeight;
                }
            }
            Engine.Instance.Template.ReportKind = report.ReportKind;
            RenderBackground();
        }

        /// <summary>
        /// 格式刷点击命令
        /// </summary>
        /// <param name="formatPaint"></param>
        /// <returns></returns>
        internal bool FormatPaint(bool formatPaint)
        {
            // A second call while painting ends the mode and returns false.
            if (isFormatPaint)
            {
                FinishFormatPaint();
                return false;
            }
            if (selectedControls.Count == 0) return false;
            // The first selected control is the source; a table needs a selected cell, which
            // becomes the source cell, and any other control must be a TextControl.
            sourceFormatControl = selectedControls[0];
            if (selectedControls[0] is TableControl)
            {
                TableControl table = selectedControls[0] as TableControl;
                if (table.SelectedCells.Count != 0) sourceFormatCell = table.SelectedCells[0];
                else return false;
            }
            else if (!(sourceFormatControl is TextControl)) return false;

            // The mode hides the cursor and shows formatPaintImg; the next left click applies the
            // format, and a right click cancels.
            isFormatPaint = true;
            foreach (ReportControl reportControl in controls)
            {
                reportControl.Cursor = null;
            }
            canvas.Cursor = Cursors.None;
            if (!canvas.Children.Contains(formatPaintImg)) canvas.Children.Add(formatPaintImg);
            formatPaintImg.IsVisible = false;
            return true;
        }

        private void MoveFormatPainter(object sender, MouseEventArgs e)
        {

            if (!isFormatPaint) return;
            // The image hides within 1 pixel of the canvas edge or outside the canvas.
            if (e.GetPosition(canvas).X <= 1 || e.GetPosition(canvas).X >= canvas.Width || e.GetPosition(canvas).Y <= 1 || e.GetPosition(canvas).Y >= canvas.Height)
            {
                formatPaintImg.IsVisible = false;
                return;
            }
            formatPaintImg.IsVisible = true;
            formatPaintImg.SetValue(Canvas.LeftProperty, e.GetPosition(canvas).X - 5);
            formatPaintImg.SetValue(Canvas.TopProperty, e.GetPosition(canvas).Y - 5);
        }

        /// <summary>
        /// 取消格式刷功能
        /// </summary>
        internal void FinishFormatPaint()
        {
            // Listeners hear of it before the flag is cleared.
            if (AfterFormatPaint != null) AfterFormatPaint();
            isFormatPaint = false;
            formatPaintImg.IsVisible = false;
            canvas.Cursor = null;
        }
        #endregion

        /// <summary>
        /// 设置非用户区域
        /// </summary>
        private void SetDisabledAreas()
        {
            // Areas are rebuilt from scratch: a top strip, the detail band split into a
            // rows-by-columns grid, and a bottom strip.
            reportEditorArea.Clear();
            ReportEditorRectangleArea topArea = new ReportEditorRectangleArea(Canvas);
            topArea.X = 0;
            topArea.Y = 0;
            topArea.Width = Screen.MMToXPixie(Engine.Instance.Template.CurrentPage.Width);
            // The top strip covers the full width from 0 down to the detail top.
            topArea.Height = Screen.MMToYPixie(Engine.Instance.Template.CurrentPage.Bands[BandKind.PageDetail].Y);
            reportEditorArea.AddArea(topArea);
            int columnCount = Engine.Instance.Template.PageSettings.PageColumns;
            int rowCount = Engine.Instance.Template.PageSettings.PageRows;
            // Fewer than two cells, including counts of 0, become a single 1 x 1 grid.
            if (columnCount * rowCount < 2)
            {
                columnCount = 1;
                rowCount = 1;
            }
            Galbenia.Report.Elements.Report report = Engine.Instance.Template;
            // Each cell's width is the printable width divided by the column count, in pixels.
            // Example: 180 mm and 2 columns give 90 mm each.
            double width = Screen.MMToXPixie(report.CurrentPage.Width - report.PageSettings.MarginLeft - report.PageSettings.MarginRight) / columnCount;
            double height = screen.MMToYPixie(Engine.Instance.Template.CurrentPage.Bands[BandKind.PageDetail].Height) / rowCount;
            double y = screen.MMToYPixie(Engine.Instance.Template.CurrentPage.Bands[BandKind.PageDetail].Y);
            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    //多行多列
                    ReportEditorRectangleArea tempArea = new ReportEditorRectangleArea(canvas);
                    tempArea.X = j * width + Screen.MMToXPixie(report.PageSettings.MarginLeft);
                    tempArea.Y = y;
                    // With a single cell, the cell starts at the canvas top.
                    if (columnCount * rowCount == 1) tempArea.Y = 0;
                    tempArea.Width = width;
                    tempArea.Height = height;
                    tempArea.IsDisable = true;
                    // Only the top-left cell is enabled; every other cell is disabled.
                    if (i == 0 && j == 0)
                    {
                        tempArea.IsDisable = false;//启用虚拟编辑部份
                    }
                    reportEditorArea.AddArea(tempArea);
                }
                y += height;
            }
            // The bottom strip starts where the detail grid ends, and its height is the full page
            // height.
            ReportEditorRectangleArea bottomArea = new ReportEditorRectangleArea(Canvas);
            bottomArea.X = 0;
            bottomArea.Y = y;
            bottomArea.Width = Screen.MMToXPixie(Engine.Instance.Template.CurrentPage.Width);
            bottomArea.Height = Screen.MMToYPixie(Engine.Instance.Template.CurrentPage.Height);
            reportEditorArea.AddArea(bottomArea);
            // Render shows the areas after all of them have been added.
            reportEditorArea.Render();
        }
        #endregion
    }
}
