/*
 * Hosts the report editor with its two rulers and toolbars, and keeps the toolbars, rulers and
 * main-form status in step with the editor and with the template held by Engine.Instance. The
 * constructor wires editor events to toolbar refreshes. Initialize then installs the close prompt,
 * and the Loaded handler binds the current style, sets the rulers and loads the pages. Styles are
 * kept in the shared FileTemplateStore and listed in order in the ddeStyles drop-down, so
 * drop-down index i is style index i. Switching goes through SetStyleIndex, while saving writes
 * the editor's style back to the current StyleIndex before the template is saved. Ctrl and Shift
 * are tracked as flags across KeyDown and KeyUp, and these flags turn arrow, letter and digit keys
 * into move, resize, clipboard, border and undo/redo commands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Galbenia.Report.Controls;
using Galbenia.Windows.Controls;
using Galbenia.Report.Elements;
using Page = Galbenia.Report.Elements.Page;
using Galbenia.Windows.Common;
using Galbenia.Report.Controls.CustomEvent;
using Galbenia.Report.Kernel;
using Galbenia.Serialization;
using Galbenia.Serialization.Xml;
using Galbenia.Common;
using MessageBox = Galbenia.Windows.Common.MessageBox;

namespace Galbenia.Report.UI
{
    public partial class Design : Form
    {
        /// <summary>
        /// Created in the constructor and also assigned to Engine.Instance.FileTemplateStore, so
        /// this form and the engine work on the same style list.
        /// </summary>
        private FileTemplateStore fileTemplateStore;

        /// <summary>
        /// These flags are set on Ctrl or Shift KeyDown and cleared only on the matching KeyUp. The
        /// key handlers read these flags, not the event's modifier state.
        /// </summary>
        private bool isCtrlDown = false;
        private bool isShiftDown = false; 
        /// <summary>
        /// Backing field for StyleIndex. It is written only by that setter, which also copies the
        /// value into TemplateInfo.CurrentStyleIndex.
        /// </summary>
        private int styleIndex = 0;

        public Design()
        {
            InitializeComponent();
            // Each mouse move positions the horizontal ruler's marker at the pointer's X and the
            // vertical ruler's marker at its Y, both measured relative to the editor.
            TestReportEditor.MouseMove += (sender, e) =>
            {
                Point p = e.GetPosition(TestReportEditor);
                rulerH.SetCoordinateLine(p.X);
                rulerV.SetCoordinateLine(p.Y);
            };

            Focus();
 
            // Selection, content, in-table drag-rectangle, undo-state and drag-finished events all
            // lead to toolbar refreshes, so the buttons follow the current selection and undo
            // availability.
            TestReportEditor.SelectChange += new ContentChangeEventHandler(TestReportEditor_SelectChange);
            TestReportEditor.ContentChange += new ContentChangeEventHandler(TestReportEditor_ContentChange);
            TestReportEditor.DragSelectRectangleInTableChangeTool += new DragSelectRectangleInTableChangeToolEventHandler(onDragSelectRectangleInTableChangeTool);
            TestReportEditor.ReportHandleStep.DoStateChange += new DoStateChangeEventHandler(SetDoEnable);
            TestReportEditor.DragFinished += new DragControlEventHandler(SetDoEnable);
            formatToolBar.ReportEdit = TestReportEditor;
            // TemplateName reads Engine.Instance.TemplateName, so the engine's template name must
            // be set before this form is constructed.
            fileTemplateStore = new FileTemplateStore(TemplateName);

            // SetPageButton reads Engine.Instance.Dataset, so the dataset must also be loaded
            // before construction.
            SetPageButton();
            // Each toolbar is given the editor it acts on and, where it calls back into the form,
            // this form as well.
            standardToolbar.reportEdit = TestReportEditor;
            standardToolbar.DesignForm = this;
            frameToolbar._reportEdit = TestReportEditor;
            frameToolbar.DesignForm = this;
            ControlToolbar.ReportEdit = TestReportEditor;
            ControlToolbar.Design = this;
            alignToolbar.ReportEdit = TestReportEditor;
            alignToolbar.DesignForm = this;
            TestReportEditor.AfterFormatPaint += new ReportEditor.AfterFormatPaintEventHandler(AfterFormatPaint);
            TestReportEditor.AfterAddControl += new ReportEditor.AfterAddControlEventHandler(AfterAddControl);

            Engine.Instance.FileTemplateStore = fileTemplateStore;
        }

        private void AfterFormatPaint()
        {
            formatToolBar.AfterFormatPaint();
        }

        private void AfterAddControl()
        {
            ControlToolbar.AfterAddControl();
        }
        #region property

        /// <summary>
        /// Assigning a new store here does not update Engine.Instance.FileTemplateStore, which
        /// keeps the store set in the constructor.
        /// </summary>
        internal FileTemplateStore FileTemplateStore
        {
            get { return fileTemplateStore; }
            set { fileTemplateStore = value; }
        }

        public string TemplateName
        {
            get { return Engine.Instance.TemplateName; }
        }

        private TemplateInfo TemplateInfo
        {
            get
            {
                return fileTemplateStore.TemplateInfo;
            }
        }

        /// <summary>
        /// The valid range is 0 to Styles.Count - 1, and the upper bound is checked first. With 3
        /// styles, 3 throws, -1 throws at the negative check, and 2 is stored. With no styles,
        /// every value throws.
        /// </summary>
        private int StyleIndex
        {
            get
            {
                return styleIndex;
            }
            set
            {
                if (TemplateInfo.Styles.Count <= value)
                {
                    throw new Exception(string.Format("Index为{0}的样式不存在，请确认。", value));
                }
                if (value < 0)
                {
                    throw new Exception(string.Format("样式的Index不能为负数，请确认。", value));
                }
                // The template's current index is written before the field, so after a successful
                // set both hold the same value.
                TemplateInfo.CurrentStyleIndex = value;
                styleIndex = value;
            }
        }
        #endregion property

        /// <summary>
        /// Any edit flags the engine to re-render and refreshes the undo/redo buttons.
        /// </summary>
        private void TestReportEditor_ContentChange(object sender, ContentChangeEventArgs e)
        {
            Engine.Instance.IsNeedReRender = true;
            standardToolbar.SetDoEnable(TestReportEditor);
        }
        
        public override void Initialize()
        {
            DisplayMainFormStatusInfo();

            // The main form is captured here and reused by the Closing handler below.
            MainForm mainForm = (MainForm)Galbenia.Windows.Controls.PageManager.MainForm;
            if (mainForm != null)
            {
                mainForm.muShowGridding.IsChecked = false;
            }

            this.Closing += delegate(object sender, CancelEventArgs e)
            {
                // Closing is always cancelled first. The form really closes only through
                // Close(true), after the checks below or the user's answer, so this handler is the
                // single gate for closing.
                e.Cancel = true;
                // If there is no main form, the close stays cancelled and the form remains open.
                if (mainForm == null) return;
                
                // While a preview window is open, closing is refused by throwing AbortException.
                if ((mainForm.Action as MainAction).PreviewForm != null)
                    throw new AbortException("请先关闭预览窗口!");

                if (!Engine.Instance.Template.HasEdited)
                {
                    this.Close(true);
                    return;
                }
                
                // The button order matters. Index 0 saves and then closes, index 1 closes without
                // saving, and any other index returns and leaves the editor open.
                string[] btnTexts = new string[] { " 是 ", " 否 ", "取消" };
                string msgText = "报表已变动，是否保存修改?\n      选择[是]则关闭并保存;\n      选择[否]则关闭不保存;\n      选择[取消]则继续编辑;";
                
                Galbenia.Windows.Common.MessageBox.Ask(msgText, btnTexts, delegate(int btnIndex)
                {
                    if (btnIndex == 0)
                    {
                        SaveReportTemplate();
                        // SaveReportTemplate can leave HasEdited set (for the base style it only
                        // offers Save As), so the form closes only if the flag was really cleared.
                        if (!Engine.Instance.Template.HasEdited) this.Close(true);
                    }
                    else if (btnIndex == 1)
                    {
                        this.Close(true);
                    }
                    else
                    {
                        return;
                    }
                });
            };

            // Once the last MDI form has closed and the engine's IsExecute is set, the engine's
            // Execute runs.
            this.Closed += delegate(object sender, EventArgs e)
            {
                if((Galbenia.Windows.Controls.PageManager.MDIForms.Length == 0) && Engine.Instance.IsExecute)
                    Engine.Instance.Execute();
            };
        }

        private void CheckMutilPages()
        {
            // Tables.Count - 1 is taken as the number of pages the dataset calls for. Pages are
            // loaded only when that number is above 1.
            int tablecount = Engine.Instance.Dataset.DataSet.Tables.Count - 1;
            int pagecount= Engine.Instance.Template.Pages.Count;

            if (tablecount > 1)
            {
                // This loads each page index from the template's current page count up to that
                // number, then returns to page 0. For example, with 4 tables and 1 page, indices 1
                // and 2 are loaded, then 0.
                for (int i = pagecount; i < tablecount; i++)
                {
                    Engine.Instance.Template.CurrentPageIndex = i;
                    this.TestReportEditor.LoadPage(Engine.Instance.Template.CurrentPage);
                }

                Engine.Instance.Template.CurrentPageIndex = 0;
                this.TestReportEditor.LoadPage(Engine.Instance.Template.CurrentPage);
            }
        }

        private void TestReportEditor_SelectChange(object sender, ContentChangeEventArgs e)
        {
            standardToolbar.SetDoEnable(TestReportEditor);
            formatToolBar.ChangeFormatToolbar();
            frameToolbar.ChangeFrameToolbar();
            alignToolbar.ChangeAlignToolBar();

            // The main form is used here without a null check, so this handler assumes one exists.
            MainForm mainForm = (MainForm)Galbenia.Windows.Controls.PageManager.MainForm;
            // The two check items mirror the current page's report header and footer band
            // visibility.
            mainForm.showReportHead.IsChecked = Engine.Instance.Template.CurrentPage.Bands[BandKind.ReportHeader].IsVisible;
            mainForm.showReportFooter.IsChecked = Engine.Instance.Template.CurrentPage.Bands[BandKind.ReportFooter].IsVisible;
            DisplayMainFormStatusInfo();
        }

        /// <summary>
        /// Selects the first style whose StyleContent equals (by ==) the editor's CurrentDetail. If
        /// nothing matches, the drop-down selection is left as it was.
        /// </summary>
        private void ChangeSelectedStyles()
        {
            for (int i = 0; i < fileTemplateStore.TemplateInfo.Styles.Count; i++)
            {
                if (fileTemplateStore.TemplateInfo.Styles[i].StyleContent == TestReportEditor.ReportHandleStep.CurrentDetail)
                {
                    ddeStyles.SelectedIndex = i;
                    return;
                }
            }
        }

        private void onDragSelectRectangleInTableChangeTool(object sender, DragSelectRectangleInTableChangeToolEventArgs e)
        {
            formatToolBar.ChangeFormatToolbar();
            frameToolbar.ChangeFrameToolbar();
            alignToolbar.ChangeAlignToolBar();
        }

        /// <summary>
        /// The public entry point and both event overloads below do the same four refreshes. The
        /// drag overload simply forwards here.
        /// </summary>
        public void SetDoEnable()
        {
            standardToolbar.SetDoEnable(TestReportEditor);
            formatToolBar.ChangeFormatToolbar();
            frameToolbar.ChangeFrameToolbar();
            alignToolbar.ChangeAlignToolBar();               
        }

        private void SetDoEnable(object sender, HandleStepDoEnableEventArgs e)
        {
            standardToolbar.SetDoEnable(TestReportEditor);
            formatToolBar.ChangeFormatToolbar();
            frameToolbar.ChangeFrameToolbar();
            alignToolbar.ChangeAlignToolBar();
        }

        private void SetDoEnable(object sender, DragControlEventArgs e)
        {
            SetDoEnable();
        }

        private void SetPageButton()
        {
            // One page button per detail table, counted as Tables.Count - 1. A count of 1 or less
            // gives no buttons: with 3 tables there are 2 buttons named after detail tables 0 and
            // 1, and with 2 tables the method returns at once.
            int tablecount = Engine.Instance.Dataset.DataSet.Tables.Count -1;
            pageButton.PageCount = tablecount > 1 ? tablecount : 0;
            if (pageButton.PageCount == 0) return;

            for (int i = 0; i < tablecount; i++)
            {
                pageButton.AddPageName(Engine.Instance.Dataset.GetDetailTable(i).TableName);
            }
        }

        void page_OnClick(object sender, PageButtonEventArgs e)
        {
            // The detail table index and the page index are set to the same value, so page i is
            // always bound to detail table i.
            Engine.Instance.Dataset.DetailTableIndex = e.PageIndex;
            Engine.Instance.Template.CurrentPageIndex = e.PageIndex;
            TestReportEditor.LoadPage(Engine.Instance.Template.CurrentPage);
            DisplayMainFormStatusInfo();
        }

        /// <summary>
        /// Ctrl and Shift only set flags, and arrows go to LightSign. Every other key goes to both
        /// modifier handlers, and each of those does nothing unless its own flag is set.
        /// </summary>
        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            switch(e.Key)
            {
                case Key.LeftCtrl: case Key.RightCtrl:
                    isCtrlDown = true;
                    break;
                case Key.LeftShift: case Key.RightShift:
                    isShiftDown = true;
                    break;
                case Key.Left:
                case Key.Right:
                case Key.Up:
                case Key.Down:
                    LightSign(e);
                    break;
                default:
                    CtrlKeyDownOperate(e);
                    ShiftKeyDownOperate(e);
                    break;             
            }             
        }

        /// <summary>
        /// Delete, Tab and Enter act on key release, whatever modifiers are held.
        /// </summary>
        private void Form_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.LeftCtrl: case Key.RightCtrl:
                    isCtrlDown = false;
                    break;
                case Key.LeftShift: case Key.RightShift:
                    isShiftDown = false;
                    break;
                case Key.Delete:
                    TestReportEditor.DeleteSelectedControl();
                    break;
                case Key.Tab:
                    TestReportEditor.TabSelectControl();
                    break;
                case Key.Enter:
                    TestReportEditor.ShowControlProperty();
                    break;

            }
        }

        /// <summary>
        /// Ctrl+arrow moves the selected controls and Shift+arrow resizes them; if both are held,
        /// both happen. With neither held, the arrow moves the selection on to the control returned
        /// by GetLastSelectedControlIsNextControl.
        /// </summary>
        private void LightSign(KeyEventArgs e)
        {            
            if (isCtrlDown)
            {
                CtrlKeyDownOperate(e);
            }
            if (isShiftDown)
            {
                ShiftKeyDownOperate(e);
            }              
            if(!isCtrlDown && !isShiftDown)
            {
                ReportControl reportControl = TestReportEditor.GetLastSelectedControlIsNextControl();
                // When there is no next control, the current selection is left untouched.
                if (reportControl == null) return;
                // Every selected control is deselected and its border highlight removed before the
                // new one is highlighted and selected, so afterwards only one control is selected.
                foreach (ReportControl item in TestReportEditor.SelectedControls)
                {                    
                    ReportElement.SetSelected(item, false);
                    if (item != null)
                    {
                        item.SetReportControlBorderBush(false);
                    }
                }
                if (reportControl != null )
                {
                    reportControl.SetReportControlBorderBush(true);
                }               
                ReportElement.SetSelected(reportControl, true);
            }                             
        }

        private void CtrlKeyDownOperate(KeyEventArgs e)
        {           
            if (isCtrlDown)
            {
                // The step for Ctrl+arrow moves, in canvas units.
                double _value = 10;

                switch (e.Key)
                {
                    case Key.Left:
                        // Left and Right move along X, while Up and Down move along Y. A negative
                        // step moves toward the canvas origin.
                        MoveSelectedControl(-_value, true);
                        break;
                    case Key.Right:
                        MoveSelectedControl(_value, true);
                        break;
                    case Key.Up:
                        MoveSelectedControl(-_value,false);
                        break;
                    case Key.Down:
                        MoveSelectedControl(_value, false);
                        break;
                    case Key.A:
                        TestReportEditor.SelectAllControls();
                        break;
                    case Key.B:
                        TestReportEditor.CtrlBControl();
                        break;
                    case Key.C:
                        // C calls the copy with false and X calls the same copy with true.
                        TestReportEditor.CopySelectedControls(false);
                        break;

                    case Key.D:
                        // D turns on all four borders of the selected text controls, and F turns
                        // all four off.
                        TestReportEditor.SetTextControlBorderVisible(true, true, true, true);
                        break;
                    case Key.F:
                        TestReportEditor.SetTextControlBorderVisible(false, false, false, false);
                        break;

                    case Key.I:
                        TestReportEditor.CtrlIControl();
                        break;
                    case Key.U:
                        TestReportEditor.CtrlUControl();
                        break;
                    case Key.V:
                        TestReportEditor.CtrlVControl();
                        break;
                    case Key.X:
                        TestReportEditor.CopySelectedControls(true);
                        break;
                    case Key.Z:
                        // After undo or redo the rulers are rebuilt from the template's page
                        // settings.
                        TestReportEditor.ReportHandleStep.UnDo();
                        SetRule();
                        break;

                    case Key.D1:
                        // Ctrl plus a digit from 1 to 9 sets the text control border width to that
                        // digit.
                        SetBorder(1);
                        break;
                    case Key.D2:
                        SetBorder(2);
                        break;
                    case Key.D3:
                        SetBorder(3);
                        break;
                    case Key.D4:
                        SetBorder(4);
                        break;
                    case Key.D5:
                        SetBorder(5);
                        break;
                    case Key.D6:
                        SetBorder(6);
                        break;
                    case Key.D7:
                        SetBorder(7);
                        break;
                    case Key.D8:
                        SetBorder(8);
                        break;
                    case Key.D9:
                        SetBorder(9);
                        break;

                    case Key.Y:
                        TestReportEditor.ReportHandleStep.ReDo();
                        SetRule();
                        break;
                }
            }
        }

        private void SetBorder(int width)
        {
            TestReportEditor.SetTextControlBorderWidth(width);
        }

        private void ShiftKeyDownOperate(KeyEventArgs e)
        {           
            if (isShiftDown)
            {
                switch(e.Key)
                {
                    // Left and Down pass -5 to SetControlSize, while Right and Up pass +5. Which
                    // dimension changes is decided by the editor.
                    case Key.Left:
                        TestReportEditor.SetControlSize(-5);
                        break;
                    case Key.Right:
                        TestReportEditor.SetControlSize(5);
                        break;
                    case Key.Up:
                        TestReportEditor.SetControlSize(5);
                        break;
                    case Key.Down:
                        TestReportEditor.SetControlSize(-5);
                        break;
                }
            }           
        }   

        /// <summary>
        /// Each selected control is shifted along one axis and clamped to the canvas. The clamp
        /// applies to the control's top-left point, so a control can still extend past the right or
        /// bottom edge.
        /// </summary>
        private void MoveSelectedControl(double length, bool isX)
        {            
            for( int i = TestReportEditor.SelectedControls.Count - 1; i >= 0 ; i-- )
            {
                double location = 0;
                if (isX)
                {
                    // For example, Left 5 with length -10 gives -5, which is clamped to 0. Left
                    // 395 with length 10 on a 400-wide canvas gives 405, which is clamped to 400.
                    location = double.Parse(TestReportEditor.SelectedControls[i].GetValue(Canvas.LeftProperty).ToString()) + length;
                    if (location < 0)
                    {
                        location = 0;
                    } 
                    if (location > TestReportEditor.Canvas.Width)
                    {
                        location = TestReportEditor.Canvas.Width;
                    }
                    TestReportEditor.SelectedControls[i].SetValue(Canvas.LeftProperty, location);
                }
                else
                {
                    location = double.Parse(TestReportEditor.SelectedControls[i].GetValue(Canvas.TopProperty).ToString()) + length;
                    if (location < 0)
                    {
                        location = 0;
                    }
                    if (location > TestReportEditor.Canvas.Height)
                    {
                        location = TestReportEditor.Canvas.Height;
                    }
                    TestReportEditor.SelectedControls[i].SetValue(Canvas.TopProperty, location);
                }
                
            }                       
        }

        /// <summary>
        /// Undo and redo for toolbars and menus. Unlike Ctrl+Z and Ctrl+Y, these do not rebuild the
        /// rulers.
        /// </summary>
        internal void UnDo()
        {
            TestReportEditor.ReportHandleStep.UnDo();
        }

        internal void ReDo()
        {
            TestReportEditor.ReportHandleStep.ReDo();
        }

        private void TestDesign_Loaded(object sender, EventArgs e)
        {    
            // The order matters here. DataBind loads the current style first, and only then do the
            // rulers and pages read the resulting template.
            DataBind();           
            SetRule();
            CheckMutilPages();
        }

        private static void RemoveSomePage()
        {
            // Pages are removed only when the template has more pages than there are detail
            // tables. Both the loop bound and the removed index are recomputed from Pages.Count
            // after each removal.
            if (Engine.Instance.Dataset.DetailTableCount < Engine.Instance.Template.Pages.Count)
            {
                for (int i = 1; i <= Engine.Instance.Template.Pages.Count - Engine.Instance.Dataset.DetailTableCount; i++)
                {
                    Engine.Instance.Template.Pages.Remove(Engine.Instance.Template.Pages[Engine.Instance.Template.Pages.Count - i]);
                }
            }
        }

        public void ReLoadReportEditor()
        {
            ReLoadReportEditor(null, false);
        }

        /// <summary>
        /// Reloads the editor, and when a preview is given and active, refreshes it too. A
        /// page-settings change with a table present first asks whether cell sizes should follow
        /// the paper, and the answer is passed to the editor's reload.
        /// </summary>
        public void ReLoadReportEditor(Preview preview, bool isChangePageSetting)
        {
            if (TestReportEditor.TableControl != null)
            {                
                if(isChangePageSetting)
                {
                    string message = "你是否需要根据打印纸张大小对报表所有表格的单元格大小进行自动调整？"; 
                    MessageBox.Confirm(message, delegate(bool result)
                    {
                        SetRule();
                        TestReportEditor.ReLoadReportEditor(result);
                        DisplayMainFormStatusInfo();
                        if (preview != null && preview.IsActive) PageManager.RefreshForm(preview);
                    });
                    // The method returns before the user answers, so with the prompt the reload
                    // happens later, inside the callback.
                    return;
                }                
            }           
            SetRule();
            TestReportEditor.ReLoadReportEditor(false);                
            DisplayMainFormStatusInfo();
            if (preview != null && preview.IsActive) PageManager.RefreshForm(preview);
        }

        public void CreateNewReportStyle(ReportKind reportType, string stlyeName)
        {
            // ChangeNewStyle adds the new style and returns its serialized content, which then
            // becomes the new undo baseline, so undo cannot go back past the new style.
            TestReportEditor.CreateNewReportStyle();

            TestReportEditor.ReportHandleStep.Clear(ChangeNewStyle(stlyeName));
            standardToolbar.SetDoEnable(TestReportEditor);           
        }

        public void CreateNewReportStyle(string template, string styleName, bool isLoad)        
        {
            // The given text is deserialized as XML into a Report. Every expression field is then
            // pointed at detail table 0 and the kind is forced to StandardReport before it is
            // stored as a new style.
            XmlSerializer xmlSerializer = new XmlSerializer();
            Galbenia.Report.Elements.Report report = xmlSerializer.Deserialize<Galbenia.Report.Elements.Report>(template);
            foreach(Galbenia.Report.Common.Expression.ExpressionField field in report.ExpressionFields)
            {
                field.TableName = Engine.Instance.Dataset.GetDetailTable(0).TableName;
            }
            report.ReportKind = ReportKind.StandardReport;

            TemplateStyleInfo templateStyle = new TemplateStyleInfo() { StyleName = styleName, StyleContent = FileTemplateStore.SerializerReport(report) };
            // The style is added before StyleIndex is set, so the setter's bounds check already
            // counts it.
            fileTemplateStore.TemplateInfo.Styles.Add(templateStyle);
            fileTemplateStore.TemplateInfo.CurrentStyleIndex = templateStyle.StyleIndex;
            StyleIndex = templateStyle.StyleIndex;
            // The drop-down and the editor are refreshed only when isLoad is true. Otherwise the
            // style is only recorded in the store.
            if (isLoad)
            {
                LoadStyleNames();
                ddeStyles.SelectedIndex = templateStyle.StyleIndex;
                DataBind();
                standardToolbar.SetDoEnable(TestReportEditor);
            }
        }

        private void SetRule()
        {
            rulerH.OffSet = 0;            
            // The horizontal ruler spans the real page width plus 10, rounded up, while the
            // vertical one spans the real height with no margin. For example, a width of 210.2
            // gives 221.
            rulerH.MaxScaleX = (int)Math.Ceiling(Engine.Instance.Template.PageSettings.RealPageWidth + 10);

            // OnApplyTemplate is called after the scale changes so the ruler redraws with the new
            // range.
            rulerH.OnApplyTemplate();

            rulerV.OffSet = 0;            
            rulerV.MaxScaleX = (int)Math.Ceiling(Engine.Instance.Template.PageSettings.RealPageHeight);            
            rulerV.OnApplyTemplate();
        }

        public void SaveStyleAs()
        {
            // On Ok, the editor binds to the style chosen in the dialog and saves the template. On
            // Cancel, the drop-down's current selection is reapplied through StyleChange.
            ReportStyleEdit reportStyleEdit = new ReportStyleEdit(fileTemplateStore, TestReportEditor);
            reportStyleEdit.ShowModal();
            reportStyleEdit.Ok += delegate(object sender1, CancelEventArgs e1)
            {
                DataBind(reportStyleEdit.Styles.SelectedIndex);
                SaveReportTemplate();
            };
            reportStyleEdit.Cancel += delegate(object sender1, CancelEventArgs e1)
            {
                this.StyleChange();
            };
        }

        public void ManageStyles()
        {
            // The editor's current style is saved first, so the manager works on the latest
            // content.
            SaveStyle();
            TemplateStyleManage reportStyleEdit = new TemplateStyleManage(fileTemplateStore);
            reportStyleEdit.ShowModal();
            reportStyleEdit.Ok += delegate(object sender1, CancelEventArgs e1)
            {
                int selectedIndex = reportStyleEdit.Styles.SelectedIndex;
                // A selection that falls outside the drop-down's current items falls back to style
                // 0.
                if (selectedIndex < 0 || selectedIndex >= ddeStyles.Items.Count) selectedIndex = 0;                
                
                // This is computed before DataBind changes ddeStyles.SelectedIndex. Checking after
                // the bind would always report no change.
                bool isSelectStyleChange = ddeStyles.SelectedIndex != selectedIndex;

                DataBind(selectedIndex);
                if (isSelectStyleChange)                
                {
                    SaveTemplate();
                    Engine.Instance.Template.HasEdited = false;
                }
                // The undo history is cleared whenever the manager's Ok runs, whether or not the
                // selection changed.
                ClearHandleStep();
            };
        }

        private void DataBind()
        {
            int styleIndex = fileTemplateStore.TemplateInfo.CurrentStyleIndex;
            // The stored current index is bound before AllowLoadReportStyle is set. If the flag
            // was still false, this first bind loads the engine's own pages rather than the stored
            // style, and later binds load from the store.
            DataBind(styleIndex);

            Engine.Instance.AllowLoadReportStyle = true;
        }

        public void DataBind(int styleIndex)
        {
            LoadStyleNames();
            // Out-of-range indexes fall back to 0. For example, 5 with 3 styles gives 0.
            if (styleIndex  < 0 || styleIndex >= ddeStyles.Items.Count)
            {
                styleIndex = 0;
            }
            SetStyleIndex(styleIndex);
            ddeStyles.SelectedIndex = styleIndex;            
        }

        /// <summary>
        /// The names are rebuilt from TemplateInfo.Styles in list order, which keeps drop-down
        /// index i equal to style index i. Each style's content is also deserialized on the way.
        /// </summary>
        private void LoadStyleNames()
        {
            ddeStyles.Items.Clear();
            List<string> dataSource = new List<string>();
            XmlSerializer xmlSerializer = new XmlSerializer();
            Galbenia.Report.Elements.Report report;
            foreach (TemplateStyleInfo item in TemplateInfo.Styles)
            {
                report = xmlSerializer.Deserialize<Galbenia.Report.Elements.Report>(item.StyleContent);
                dataSource.Add(item.StyleDisplayName);
            }
            ddeStyles.DataSource = dataSource;
        }

        private void ddeStyles_Change(object sender, EventArgs e)
        {
            // With no pending edits, the switch happens at once.
            if (!Engine.Instance.Template.HasEdited)
            {
                this.StyleChange();
                return;
            }         

            // StyleIndex still holds the style being left here, so SaveStyle writes the edits to
            // that style. "Yes" on the base style (index 0) opens Save As and returns, and the
            // switch then happens through that dialog's Ok or Cancel. "No" switches and discards
            // the edits.
            MessageBoxConfirmClosedHandler reLoad = delegate(bool isOk)
            {
                if (isOk)
                {
                    if(StyleIndex != 0) SaveStyle();
                    else
                    {
                        SaveStyleAs();
                        return;
                    }
                }
                this.StyleChange();
             };
            MessageBox.Confirm("是否保存当前样式的操作?", reLoad);
        }

        private void StyleChange()
        {
            // This applies the drop-down's selection (which throws if it is out of range), resets
            // the control toolbar, rebases undo and regenerates the dataset expressions.
            SetStyleIndex(ddeStyles.SelectedIndex);
            ControlToolbar.OnApplyTemplate();
            ClearHandleStep();
            Engine.Instance.Dataset.GenerateExpression();
            // For a template that the engine marks as facade-created, switching to the base style
            // also reloads the editor.
            if (Engine.Instance.IsFacadeCreate && StyleIndex == 0) ReLoadReportEditor();

            SaveTemplate();
            // The template is saved right after the switch, so the style change itself does not
            // count as an unsaved edit.
            Engine.Instance.Template.HasEdited = false;
        }

        private void ClearHandleStep()
        {
            // The engine template as it stands now becomes the undo baseline.
            TestReportEditor.ReportHandleStep.Clear(FileTemplateStore.SerializerReport(Engine.Instance.Template));
            standardToolbar.SetDoEnable(TestReportEditor);
        }

        private void DisplayMainFormStatusInfo()
        {
            MainForm mainForm = (MainForm)Galbenia.Windows.Controls.PageManager.MainForm;
            if (mainForm == null) return;

            mainForm.trackBar.IsVisible = false;

            // Band actions (show header and footer) are hidden for standard, account, overprint
            // and distributing reports.
            bool bEnableBandAction = true;
            if (Engine.Instance.Template.ReportKind == ReportKind.StandardReport
                || Engine.Instance.Template.ReportKind == ReportKind.AcountReport
                || Engine.Instance.Template.ReportKind == ReportKind.OverprintReport
                || Engine.Instance.Template.ReportKind == ReportKind.DistributingReport)
            {
                bEnableBandAction = false;
            }

            mainForm.showReportHead.IsVisible = bEnableBandAction;

            mainForm.showReportFooter.IsVisible = bEnableBandAction;

            Page activePage = Engine.Instance.Template.CurrentPage;
            mainForm.showReportHead.IsChecked = activePage.Bands[BandKind.ReportHeader].IsVisible;
            mainForm.showReportFooter.IsChecked = activePage.Bands[BandKind.ReportFooter].IsVisible;
            // The detail property item is shown only when band actions are allowed, the dataset
            // has exactly 2 tables, and it is not an associated dataset.
            mainForm.reportDetailProperty.IsVisible = (bEnableBandAction &&
                Engine.Instance.Dataset.DataSet.Tables.Count == 2 && !Engine.Instance.Dataset.IsAssociateDataSet)
                ? true : false;

            // Maps each of the six listed kinds to its display label. The lookup below throws for
            // a ReportKind that is not in this table.
            IDictionary<ReportKind, string> reportStyle = new Dictionary<ReportKind, string>();

            reportStyle.Add(ReportKind.StandardReport, "标准报表类型");
            reportStyle.Add(ReportKind.LabelReport, "标签报表类型");
            reportStyle.Add(ReportKind.AcountReport, "凭证报表类型");
            reportStyle.Add(ReportKind.DetailSpliteColumnReport, "明细分栏报表类型");
            reportStyle.Add(ReportKind.OverprintReport, "套打报表类型");
            reportStyle.Add(ReportKind.DistributingReport, "横向分页套打类型");

            string paperName = Engine.Instance.Template.PageSettings.PaperTypeName;
            // An empty or null paper name is shown as A4.
            if (string.IsNullOrEmpty(paperName)) paperName = "A4";
            string paperData = "   宽:" + Engine.Instance.Template.PageSettings.PageWidth + "(毫米)" + "   高:" +
                Engine.Instance.Template.PageSettings.PageHeight + "(毫米)";  
        
            mainForm.lblSytemInfo.Text = "【" + Engine.Instance.TemplateName + "】 " + reportStyle[Engine.Instance.Template.ReportKind] + "   纸张名称:" + paperName + paperData;

            mainForm.muPosSet.IsVisible = Engine.Instance.Template.PageSettings.UsePosPrint;
            mainForm.BarcodePrintSet.IsVisible = Engine.Instance.Template.PageSettings.UseBarcodePrint;
            mainForm.muOverprint.IsVisible = Engine.Instance.Template.ReportKind == ReportKind.OverprintReport;
            mainForm.ColumnsSet.IsVisible = Engine.Instance.Template.ReportKind == ReportKind.AcountReport
                || Engine.Instance.Template.ReportKind == ReportKind.LabelReport;
             // The current-page property item is shown whenever there is more than one table and
             // the dataset is not associated.
             mainForm.muCurPageProperty.IsVisible = (Engine.Instance.Dataset.DataSet.Tables.Count > 1 && !Engine.Instance.Dataset.IsAssociateDataSet) ? true : false;
        }
        
        private void SetStyleIndex(int index)
        {
            // The setter validates first, so an invalid index throws before anything is loaded.
            StyleIndex = index;

            LoadStyle();

            DisplayMainFormStatusInfo();

            standardToolbar.SetDoEnable(TestReportEditor);
        }

        public void SaveReportTemplate()
        {
            // The base style (index 0) cannot be saved in place unless the engine allows it. The
            // user can only confirm to go to Save As, or cancel, and in both cases HasEdited stays
            // set.
            if ((StyleIndex == 0)&& !Engine.Instance.AllowSaveBaseStyle)
            {
                string[] btnTexts = new string[] { " 确定 ", "取消" };
                string msgText = "【基本样式】在升级安装时会被覆盖，不能直接保存，只能用【另存为】的方式保存;";


                MessageBox.Ask(msgText, btnTexts, delegate(int btnIndex)
                {
                    if (btnIndex == 0)
                    {
                        SaveStyleAs();
                        return;
                    }
                });
               
            }
            else
            {
                SaveStyle();
                SaveTemplate();

                // The edited flag is cleared only once the style and template have been saved.
                Engine.Instance.Template.HasEdited = false;
            }
        }

        public void ResetTableSize()
        {
            // Without a table there is nothing to resize.
            if (TestReportEditor.Controls.Table == null) return;

            TestReportEditor.IsChangeTable = true;
            TestReportEditor.ChangeTableWidthByPageChange();
            TestReportEditor.Controls.Table.RenderControl();
            // Raising content change marks the template for re-rendering through this form's
            // ContentChange handler.
            TestReportEditor.RaiseContentChange();
        }
        
        /// <summary>
        /// Loads the given report as the current style. Unlike the private LoadStyle, it does not
        /// rebuild the rulers.
        /// </summary>
        public void LoadStyle(Galbenia.Report.Elements.Report report)
        {
            Engine.Instance.IsNeedReRender = true;
            TestReportEditor.LoadStyle(report);
            standardToolbar.SetDoEnable(TestReportEditor);
            DisplayMainFormStatusInfo();
        }

        private void SaveStyle()
        {
            // This writes into the slot given by StyleIndex, so it must run before StyleIndex
            // moves on, or the edits would land in the wrong style.
            fileTemplateStore.SaveStyle(TestReportEditor.GetCurrentStyleReport(), StyleIndex);
        }
            
        private void LoadStyle()
        {
            // A report built from the engine template's page settings, current page, kind and
            // pages. It is used only while AllowLoadReportStyle is false, and otherwise replaced
            // by the stored style at StyleIndex.
            Galbenia.Report.Elements.Report report = new Galbenia.Report.Elements.Report();
            report.PageSettings = Engine.Instance.Template.PageSettings;
            report.CurrentPageIndex = Engine.Instance.Template.CurrentPageIndex;
            report.ReportKind = Engine.Instance.Template.ReportKind;
            foreach (Page page in Engine.Instance.Template.Pages)
            {
                report.Pages.Add(page);
            }

            if (Engine.Instance.AllowLoadReportStyle)
            {
                report = fileTemplateStore.GetStyle(StyleIndex);
            }
            TestReportEditor.LoadStyle(report);
            // The rulers are rebuilt after the load, because they read
            // Engine.Instance.Template.PageSettings.
            SetRule();
        }

        private void SaveTemplate()
        {
            fileTemplateStore.SaveTemplate();
        }

        private string ChangeNewStyle(string name)
        {
            // The new style starts as a copy of the engine template as it is now. The same
            // serialized text is returned so the caller can use it as the undo baseline.
            string styleContent = FileTemplateStore.SerializerReport(Engine.Instance.Template);
            TemplateStyleInfo templateStyle = new TemplateStyleInfo() { StyleName = name, StyleContent = styleContent };
            fileTemplateStore.TemplateInfo.Styles.Add(templateStyle);
            LoadStyleNames();
            fileTemplateStore.TemplateInfo.CurrentStyleIndex = templateStyle.StyleIndex;
            ddeStyles.SelectedIndex = templateStyle.StyleIndex;
            // DataBind binds to CurrentStyleIndex, so that index is set first to make the new
            // style the one that gets loaded.
            DataBind();
            ControlToolbar.OnApplyTemplate();
            return styleContent;
        }

        private void DoFeedback(object sender, EventArgs e)
        {
            // Exports the engine's data through ExportDataForTest.
            Engine.Instance.ExportDataForTest();
        }
   
        private void TestReportEditor_KeyDown(object sender, KeyEventArgs e)
        {
            // Unlike Form_KeyDown, only Left and Right go to LightSign here, while Up and Down
            // show a message box instead of moving the selection.
            switch (e.Key)
            {
                case Key.LeftCtrl: case Key.RightCtrl:
                    isCtrlDown = true;
                    break;
                case Key.LeftShift: case Key.RightShift:
                    isShiftDown = true;
                    break;
                case Key.Up:
                    MessageBox.Show("Up");
                    break;
                case Key.Down:
                    MessageBox.Show("Down");
                    break;
                case Key.Left:
                case Key.Right:
                    LightSign(e);
                    break;
                default:
                    CtrlKeyDownOperate(e);
                    ShiftKeyDownOperate(e);
                    break;
            }
        }

        private void DeleteHandleClick(object sender, EventArgs e)
        {            
            // Requires a table with at least one selected cell.
            if(TestReportEditor.TableControl == null || TestReportEditor.TableControl.SelectedCells.Count <= 0)
            {
                MessageBox.Show("请先选中单元格!");
            }
            else
            {
                // A partial selection opens a dialog to choose how cells are deleted, and its Ok
                // raises content change. A full selection deletes the selected control directly.
                if (TestReportEditor.TableControl.IsNotSelectAll)
                {
                  ChooseCellHandle chooseCellHandle= new ChooseCellHandle(TestReportEditor.TableControl);
                  chooseCellHandle.Ok += delegate(object sender1, CancelEventArgs e1)
                  {                      
                      TestReportEditor.RaiseContentChange();
                  };
                  chooseCellHandle.ShowModal();
                }
                else TestReportEditor.DeleteSelectedControl();
            }
            // The toggle button is unchecked on every path, including the no-selection message.
            deleteHandle.IsChecked = false;
        }
 
        private void InserHandleClick(object sender, EventArgs e)
        {
            // The same check as delete: there must be a table with selected cells.
            if(TestReportEditor.TableControl == null || TestReportEditor.TableControl.SelectedCells.Count <= 0)
            {
                MessageBox.Show("请先选中单元格!");
            }
            else
            {
                // Insertion always goes through the chooser dialog, and its Ok raises content
                // change.
                ChooseInsertHandle chooseInsertHandle = new ChooseInsertHandle(TestReportEditor.TableControl);
                chooseInsertHandle.Ok += delegate(object sender1, CancelEventArgs e1)
                {                
                    TestReportEditor.RaiseContentChange();
                };
                chooseInsertHandle.ShowModal();
            }
            // As with delete, the toggle is unchecked on every path.
            InserHandle.IsChecked = false;
        }
    }
}
