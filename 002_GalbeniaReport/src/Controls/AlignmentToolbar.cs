/*
 * Connects six alignment buttons and one word-wrap button from the control template to the
 * editor's selection. OnApplyTemplate looks up each button and subscribes its click handler at the
 * same moment. The handlers read reportEdit only when clicked, so ReportEdit must be set before
 * the first click. Each click ends any pending editor mode, writes one value to every selected
 * control and raises a content change. ChangeAlignToolBar then re-reads the selection, so the
 * checked states show what the selection holds rather than what was clicked.
 */
using System;
using System.Windows;
using Galbenia.Report.UI;
using Galbenia.Windows.Controls;
using Control = System.Windows.Controls.Control;

namespace Galbenia.Report.Controls
{
    /// <summary>
    /// Designer toolbar for the text alignment and word wrap of the selected text and table
    /// controls. Each click is written to the selection, recorded as one content change, and the
    /// buttons are then refreshed from the selection.
    /// </summary>
    public class AlignmentToolbar : Control
    {
        /// <summary>
        /// These fields stay null until OnApplyTemplate runs, and ChangeAlignToolBar dereferences
        /// every one of them, so it can only be called after the template is applied.
        /// </summary>
        ToolBarButton leftButton;
        ToolBarButton centerButton;
        ToolBarButton rightButton;
        ToolBarButton topButton;
        ToolBarButton middleButton;
        ToolBarButton bottomButton;
        ToolBarButton wordWrapButton;

        private Design designForm;
        private ReportEditor reportEdit;

        public Design DesignForm
        {
            get { return designForm; }
            set { designForm = value; }
        }

        public ReportEditor ReportEdit
        {
            get { return reportEdit; }
            set { reportEdit = value; }
        }

        public AlignmentToolbar()
        {
            DefaultStyleKey = typeof(AlignmentToolbar);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Each call both fetches the named template part and hooks its click, so each lambda
            // captures its own alignment value, for example Left for the "LeftAlign" button.
            leftButton = GetHAlignButton("LeftAlign", HorizontalAlignment.Left);         // 左对齐
            centerButton = GetHAlignButton("CenterAlign", HorizontalAlignment.Center);   // 水平居中
            rightButton = GetHAlignButton("RightAlign", HorizontalAlignment.Right);      // 右对齐
            topButton = GetVAlignButton("TopAlign", VerticalAlignment.Top);              // 顶端对齐
            middleButton = GetVAlignButton("MiddleAlign", VerticalAlignment.Center);     // 垂直居中
            bottomButton = GetVAlignButton("BottomAlign", VerticalAlignment.Bottom);     // 底端对齐

            wordWrapButton = GetTemplateChild("WordWrap") as ToolBarButton;              // 自动换行
            wordWrapButton.Click += (sender, e) =>
            {
                FinishEditorModes();
                // The button's current IsChecked is written as the word-wrap value;
                // ChangeAlignToolBar then resets the button from the selection's actual value.
                reportEdit.SelectedControls.SetTextWordWrap(wordWrapButton.IsChecked);
                reportEdit.RaiseContentChange();
                ChangeAlignToolBar();
            };
        }

        /// <summary>
        /// The button is returned so OnApplyTemplate can keep it in a field for later refreshes;
        /// hAlign is captured per button by the closure.
        /// </summary>
        private ToolBarButton GetHAlignButton(string name, HorizontalAlignment hAlign)
        {
            ToolBarButton button = GetTemplateChild(name) as ToolBarButton;
            button.Click += (sender, e) =>
            {
                FinishEditorModes();
                reportEdit.SelectedControls.SetTextHAlign(hAlign);
                reportEdit.RaiseContentChange();
                ChangeAlignToolBar();
            };
            return button;
        }

        private ToolBarButton GetVAlignButton(string name, VerticalAlignment vAlign)
        {
            ToolBarButton button = GetTemplateChild(name) as ToolBarButton;
            button.Click += (sender, e) =>
            {
                FinishEditorModes();
                reportEdit.SelectedControls.SetTextVAlign(vAlign);
                reportEdit.RaiseContentChange();
                ChangeAlignToolBar();
            };
            return button;
        }

        /// <summary>
        /// Ends format-paint and add-control modes if either is active, so a toolbar click leaves
        /// the editor in neither mode before the selection is changed.
        /// </summary>
        private void FinishEditorModes()
        {
            if (reportEdit.IsFormatPaint) reportEdit.FinishFormatPaint();
            if (reportEdit.IsAddControl) reportEdit.FinishAddControl();
        }

        /// <summary>
        /// Checks the buttons of the selection's common alignment; a mixed selection, or one
        /// holding a control other than text or table, checks none.
        /// </summary>
        public void ChangeAlignToolBar()
        {
            // The selection's value is compared with the enum names, so "Left" checks only the
            // left button, while null or any other string checks none of the three.
            string hAlign = reportEdit.SelectedControls.GetTextHAlign();
            leftButton.IsChecked = hAlign == HorizontalAlignment.Left.ToString();
            centerButton.IsChecked = hAlign == HorizontalAlignment.Center.ToString();
            rightButton.IsChecked = hAlign == HorizontalAlignment.Right.ToString();
            string vAlign = reportEdit.SelectedControls.GetTextVAlign();
            topButton.IsChecked = vAlign == VerticalAlignment.Top.ToString();
            middleButton.IsChecked = vAlign == VerticalAlignment.Center.ToString();
            bottomButton.IsChecked = vAlign == VerticalAlignment.Bottom.ToString();
            wordWrapButton.IsChecked = reportEdit.SelectedControls.GetWordWrap();
        }
    }
}
