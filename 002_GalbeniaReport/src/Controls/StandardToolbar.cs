/*
 * Provides the designer's standard toolbar, binding template buttons to ReportEditor commands such
 * as save, preview, clipboard, delete, undo/redo, z-order, select-all and page setup. Both
 * reportEdit and DesignForm must be set before the buttons are clicked. Every command handler
 * first ends format-paint mode and add-control mode if either is active, then runs its command and
 * clears the button's checked state. SetDoEnable recomputes which buttons are enabled from the
 * editor's undo history, selection and copy buffer. Undo and redo call it themselves; the other
 * commands rely on outside calls to it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Galbenia.Report.Themes;
using Galbenia.Windows.Controls;
using Galbenia.Report.UI;
using Galbenia.Report.Elements;
using Control = System.Windows.Controls.Control;

namespace Galbenia.Report.Controls
{
    public class StandardToolbar : Control 
    {
        /// <summary>
        /// These buttons are kept as fields because SetDoEnable changes their enabled state after
        /// the template has been applied; the other buttons are needed only inside OnApplyTemplate.
        /// </summary>
        ToolBarButton undoButton;       // 正常态工具条上的按钮句柄
        ToolBarButton redoButton;       // 正常态工具条上的按钮句柄

        ToolBarButton copyButton;       // 正常态工具条上的按钮句柄
        ToolBarButton cutButton;        // 正常态工具条上的按钮句柄
        ToolBarButton pastButton;       // 正常态工具条上的按钮句柄
        ToolBarButton deleteButton;     // 正常态工具条上的按钮句柄

        ToolBarButton toFrontButton;    // 调整叠放次序按钮句柄
        ToolBarButton toBackButton;     // 调整叠放次序按钮句柄

        /// <summary>
        /// Used by save and by the page-settings dialog to reload the editor; only the save handler
        /// checks it for null.
        /// </summary>
        Design design;
        ReportEditor reportEditor;

        public Design DesignForm
        {
            get { return design; }
            set { design = value; }
        }

        public ReportEditor reportEdit
        {
            get { return this.reportEditor; }
            set { this.reportEditor = value; }
        }

        public StandardToolbar()
        {
            // Makes the control look up its default style under its own type.
            DefaultStyleKey = typeof(StandardToolbar);
        }

        public override void OnApplyTemplate()
        {
            // Each named part must be present in the template, because every lookup result is used
            // without a null check.
            base.OnApplyTemplate();

            ToolBarButton saveReportButton = this.GetTemplateChild("SaveReportButton") as ToolBarButton;
            saveReportButton.Click += (sender, e) =>            // 保存
            {
                if (reportEdit.IsFormatPaint) reportEdit.FinishFormatPaint();
                if (reportEdit.IsAddControl) reportEdit.FinishAddControl();
                // With no design form, the save does nothing and the button stays checked.
                if (DesignForm == null) return;
                DesignForm.SaveReportTemplate();
                saveReportButton.IsChecked = false;
            };

            ToolBarButton reviewReportButton = this.GetTemplateChild("ReviewReportButton") as ToolBarButton;
            reviewReportButton.Click += (sender, e) =>          // 预览
            {
                if (reportEdit.IsFormatPaint) reportEdit.FinishFormatPaint();
                if (reportEdit.IsAddControl) reportEdit.FinishAddControl();
                // Marks the engine command as preview before OtherPrintExecute. The preview page
                // is opened, and re-rendering is switched off, only when OtherPrintIsExecuted is
                // false afterwards.
                Kernel.Engine.Instance.ExecuteCommand = ExecuteCommand.Preview;
                Kernel.Engine.Instance.OtherPrintExecute();
                if (!Kernel.Engine.Instance.OtherPrintIsExecuted)
                {
                    Windows.Controls.PageManager.RefreshPage("UI/Preview.xaml");
                    Kernel.Engine.Instance.IsNeedReRender = false;
                    reviewReportButton.IsChecked = false;
                }
            };

            cutButton = this.GetTemplateChild("CutButton") as ToolBarButton;
            // Starts disabled; SetDoEnable decides later whether a selection allows cutting.
            cutButton.IsEnabled = false;
            cutButton.Click += (sender, e) =>                   // 剪切
            {
                if (reportEdit.IsFormatPaint) reportEdit.FinishFormatPaint();
                if (reportEdit.IsAddControl) reportEdit.FinishAddControl();
                // The argument tells cut (true) from copy (false); the same editor method handles
                // both.
                reportEdit.CopySelectedControls(true);
                cutButton.IsChecked = false;
            };

            copyButton = this.GetTemplateChild("CopyButton") as ToolBarButton;
            copyButton.Click += (sender, e) =>                  // 复制
            {
                if (reportEdit.IsFormatPaint) reportEdit.FinishFormatPaint();
                if (reportEdit.IsAddControl) reportEdit.FinishAddControl();
                reportEdit.CopySelectedControls(false);
                copyButton.IsChecked = false;
            };

            pastButton = this.GetTemplateChild("PastButton") as ToolBarButton;
            pastButton.Click += (sender, e) =>                  // 粘贴
            {
                if (reportEdit.IsFormatPaint) reportEdit.FinishFormatPaint();
                if (reportEdit.IsAddControl) reportEdit.FinishAddControl();
                reportEdit.CtrlVControl();
                pastButton.IsChecked = false;
            };

            deleteButton = this.GetTemplateChild("DeleteButton") as ToolBarButton;
            deleteButton.Click += (sender, e) =>                // 删除
            {
                if (reportEdit.IsFormatPaint) reportEdit.FinishFormatPaint();
                if (reportEdit.IsAddControl) reportEdit.FinishAddControl();
                reportEdit.DeleteSelectedControl();
                deleteButton.IsChecked = false;
            };

            undoButton = this.GetTemplateChild("UndoButton") as ToolBarButton;
            redoButton = this.GetTemplateChild("RedoButton") as ToolBarButton;
            
            undoButton.Click += (sender, e) =>                    // 撤消
            {
                if (reportEdit.IsAddControl) reportEdit.FinishAddControl();
                if (reportEdit.IsFormatPaint) reportEdit.FinishFormatPaint();

                // After the history step, SetDoEnable runs so that undo, redo and the selection
                // buttons match the new state.
                reportEdit.ReportHandleStep.UnDo();
                undoButton.IsChecked = false;
                SetDoEnable(reportEdit);
            };

            redoButton.Click += (sender, e) =>                      // 重做
            {
                if (reportEdit.IsFormatPaint) reportEdit.FinishFormatPaint();
                if (reportEdit.IsAddControl) reportEdit.FinishAddControl();

                reportEdit.ReportHandleStep.ReDo();
                redoButton.IsChecked = false;
                SetDoEnable(reportEdit);
            };

            toFrontButton = this.GetTemplateChild("ToFrontButton") as ToolBarButton;          // 向前
            toFrontButton.Click += (sender, e) =>
            {
                if (reportEdit.IsFormatPaint) reportEdit.FinishFormatPaint();
                if (reportEdit.IsAddControl) reportEdit.FinishAddControl();
                reportEdit.ToFront();
                toFrontButton.IsChecked = false;
            };

            toBackButton = this.GetTemplateChild("ToBackButton") as ToolBarButton;// 向后
            toBackButton.Click += (sender, e) =>
            {
                if (reportEdit.IsFormatPaint) reportEdit.FinishFormatPaint();
                if (reportEdit.IsAddControl) reportEdit.FinishAddControl();
                reportEdit.ToBack();
                toBackButton.IsChecked = false;
            };

            ToolBarButton selectAllButton = this.GetTemplateChild("SelectAllButton") as ToolBarButton;      // 全选
            selectAllButton.Click += (sender, e) =>         // 全选
            {
                if (reportEdit.IsFormatPaint) reportEdit.FinishFormatPaint();
                if (reportEdit.IsAddControl) reportEdit.FinishAddControl();
                reportEdit.SelectAllControls();
                selectAllButton.IsChecked = false;
            };

            ToolBarButton pagePropertyButton = this.GetTemplateChild("PagePropertyButton") as ToolBarButton;      // 页面属性
            pagePropertyButton.Click += (sender, e) =>                      // 页面属性
            {
                if (reportEdit.IsFormatPaint) reportEdit.FinishFormatPaint();
                if (reportEdit.IsAddControl) reportEdit.FinishAddControl();
                // Captured before the dialog opens, so the Ok handler can compare it with the
                // template's settings afterwards.
                PageSettings oldPageSetting = Kernel.Engine.Instance.Template.PageSettings; // 调整前的Page信息
                PageOptions pageOpitions = new PageOptions();
                pageOpitions.ShowModal();
                // The editor is reloaded only when CheckPageSettingChange reports a difference,
                // but IsNeedReRender is set on every Ok.
                pageOpitions.Ok += (sender1, e1) =>
                {
                    if (CheckPageSettingChange(oldPageSetting))
                        DesignForm.ReLoadReportEditor(null, true);
                    Kernel.Engine.Instance.IsNeedReRender = true;
                };
                pagePropertyButton.IsChecked = false;
            };

            ToolBarButton helpButton = this.GetTemplateChild("HelpButton") as ToolBarButton;      // 帮助
            helpButton.Click += (sender, e) =>                          // 帮助
            {
                if (reportEdit.IsFormatPaint) reportEdit.FinishFormatPaint();
                if (reportEdit.IsAddControl) reportEdit.FinishAddControl();
                helpButton.IsChecked = false;
            };
        }

        /// <summary>
        /// Returns false only when all seven fields are equal by Equals. For example, changing only
        /// MarginTop from 10 to 15 makes the condition false, so the method returns true.
        /// </summary>
        private bool CheckPageSettingChange(PageSettings oldPageSetting)
        {
            PageSettings newPageSetting = Kernel.Engine.Instance.Template.PageSettings;
            if (oldPageSetting.PageWidth.Equals(newPageSetting.PageWidth)
            && oldPageSetting.PageHeight.Equals(newPageSetting.PageHeight)
            && oldPageSetting.MarginBottom.Equals(newPageSetting.MarginBottom)
            && oldPageSetting.MarginLeft.Equals(newPageSetting.MarginLeft)
            && oldPageSetting.MarginRight.Equals(newPageSetting.MarginRight)
            && oldPageSetting.MarginTop.Equals(newPageSetting.MarginTop)
            && oldPageSetting.PageOrientation.Equals(newPageSetting.PageOrientation))
                return false;
            else
                return true;
        }

        /// <summary>
        /// The parameter is never read; every check goes through the reportEdit property.
        /// </summary>
        public void SetDoEnable(ReportEditor reportEditor)
        {
            HandleStep handleStep = reportEdit.ReportHandleStep;
            // Undo and redo follow the history object's CanUnDo and CanReDo flags directly.
            if (handleStep.CanReDo) redoButton.IsEnabled = true;
            else redoButton.IsEnabled = false;

            if (handleStep.CanUnDo) undoButton.IsEnabled = true;
            else undoButton.IsEnabled = false;

            #region 改变当前的按钮是否可用
            bool isEnable = true;
            // Cut and copy need at least one selected control. A single selected TableControl
            // disables them, but a selection of two that includes a table leaves them enabled,
            // because only a count of 1 is checked.
            if (reportEdit.SelectedControls.Count == 0)    // 未选中
                isEnable = false;
            if (reportEdit.SelectedControls.Count == 1)    // 选中一个，如果为表格控件，则不能复制
            {
                ReportControl reportControl = reportEdit.SelectedControls[0];
                if (reportControl is TableControl) isEnable = false;
            }
            cutButton.IsEnabled = copyButton.IsEnabled = isEnable;

            // Paste depends only on whether the copy buffer holds serialized controls, not on the
            // current selection.
            if (reportEdit.CopySerializedControls.Count > 0) pastButton.IsEnabled = true;
            else pastButton.IsEnabled = false;

            // The front and back buttons are enabled again and then disabled only when nothing is
            // selected, so unlike cut and copy they ignore the table case.
            toFrontButton.IsEnabled = toBackButton.IsEnabled = isEnable = true;
            if (reportEdit.SelectedControls.Count == 0)
                toFrontButton.IsEnabled = toBackButton.IsEnabled = isEnable = false;
            #endregion
        }
    }
}
