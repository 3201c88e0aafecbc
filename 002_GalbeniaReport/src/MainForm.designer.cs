namespace Galbenia.Report
{
    using System;
    using Galbenia.Windows.Controls;


    public class MainForm : Form
    {
        internal MenuItem muFile;
        internal MenuItem menuNewStyles;
        internal MenuItem menuSaveTemplate;
        internal MenuItem menuSaveStyleAs;
        internal MenuItem menuManageStyles;
        internal MenuItem menuLoadTemplate;
        internal MenuItem menuExportTemplate;
        internal MenuItem menuDownLoadStyle;
        internal MenuItem menuConvertTemplate;
        internal MenuItem menuPrintOptions;
        internal MenuItem muStyle;
        internal MenuItem menuPageSetting;
        internal MenuItem menuReportProperty;
        internal MenuItem muCurPageProperty;
        internal MenuItem reportDetailProperty;
        internal MenuItem ColumnsSet;
        internal MenuItem muOverprint;
        internal MenuItem menuExpression;
        internal MenuItem muPosSet;
        internal MenuItem BarcodePrintSet;
        internal MenuItem menuReportConfig;
        internal MenuItem menuResetTableSize;
        internal MenuItem muView;
        internal MenuItem showReportHead;
        internal MenuItem showReportFooter;
        internal MenuItem muShowGridding;
        internal MenuItem menuDesignSelector;
        internal MenuItem menuUnDo;
        internal MenuItem menuReDo;
        internal MenuItem menuDesign;
        internal MenuItem menuPreview;
        internal MenuItem menuPrint;
        internal MenuItem menuExportData;
        internal MenuItem menuHelp;
        internal MenuItem menuAbout;
        internal MDIPanel mdiPanel;
        internal Label lblSytemInfo;
        internal TrackBar trackBar;

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void InitializeAction()
        {
            muFile = base.GetControl<MenuItem>("muFile");
            menuNewStyles = base.GetControl<MenuItem>("menuNewStyles");
            menuSaveTemplate = base.GetControl<MenuItem>("menuSaveTemplate");
            menuSaveStyleAs = base.GetControl<MenuItem>("menuSaveStyleAs");
            menuManageStyles = base.GetControl<MenuItem>("menuManageStyles");
            menuLoadTemplate = base.GetControl<MenuItem>("menuLoadTemplate");
            menuExportTemplate = base.GetControl<MenuItem>("menuExportTemplate");
            menuDownLoadStyle = base.GetControl<MenuItem>("menuDownLoadStyle");
            menuConvertTemplate = base.GetControl<MenuItem>("menuConvertTemplate");
            menuPrintOptions = base.GetControl<MenuItem>("menuPrintOptions");
            muStyle = base.GetControl<MenuItem>("muStyle");
            menuPageSetting = base.GetControl<MenuItem>("menuPageSetting");
            menuReportProperty = base.GetControl<MenuItem>("menuReportProperty");
            muCurPageProperty = base.GetControl<MenuItem>("muCurPageProperty");
            reportDetailProperty = base.GetControl<MenuItem>("reportDetailProperty");
            ColumnsSet = base.GetControl<MenuItem>("ColumnsSet");
            muOverprint = base.GetControl<MenuItem>("muOverprint");
            menuExpression = base.GetControl<MenuItem>("menuExpression");
            muPosSet = base.GetControl<MenuItem>("muPosSet");
            BarcodePrintSet = base.GetControl<MenuItem>("BarcodePrintSet");
            menuReportConfig = base.GetControl<MenuItem>("menuReportConfig");
            menuResetTableSize = base.GetControl<MenuItem>("menuResetTableSize");
            muView = base.GetControl<MenuItem>("muView");
            showReportHead = base.GetControl<MenuItem>("showReportHead");
            showReportFooter = base.GetControl<MenuItem>("showReportFooter");
            muShowGridding = base.GetControl<MenuItem>("muShowGridding");
            menuDesignSelector = base.GetControl<MenuItem>("menuDesignSelector");
            menuUnDo = base.GetControl<MenuItem>("menuUnDo");
            menuReDo = base.GetControl<MenuItem>("menuReDo");
            menuDesign = base.GetControl<MenuItem>("menuDesign");
            menuPreview = base.GetControl<MenuItem>("menuPreview");
            menuPrint = base.GetControl<MenuItem>("menuPrint");
            menuExportData = base.GetControl<MenuItem>("menuExportData");
            menuHelp = base.GetControl<MenuItem>("menuHelp");
            menuAbout = base.GetControl<MenuItem>("menuAbout");
            mdiPanel = base.GetControl<MDIPanel>("mdiPanel");
            lblSytemInfo = base.GetControl<Label>("lblSytemInfo");
            trackBar = base.GetControl<TrackBar>("trackBar");

            MainAction _action = ((MainAction)(this.Action));
            menuNewStyles.Click += new EventHandler(_action.DoNewStyles);
            menuSaveTemplate.Click += new EventHandler(_action.DoSaveTemplate);
            menuSaveStyleAs.Click += new EventHandler(_action.DoSaveStyleAs);
            menuManageStyles.Click += new EventHandler(_action.DoManageStyles);
            menuLoadTemplate.Click += new EventHandler(_action.DoLoadTemplate);
            menuExportTemplate.Click += new EventHandler(_action.DoExportTemplate);
            menuDownLoadStyle.Click += new EventHandler(_action.DoDownloadTemplate);
            menuConvertTemplate.Click += new EventHandler(_action.DoConvertTemplate);
            menuPrintOptions.Click += new EventHandler(_action.DoPrintOptions);
            menuPageSetting.Click += new EventHandler(_action.DoPageSetting);
            menuReportProperty.Click += new EventHandler(_action.DoReportProperty);
            muCurPageProperty.Click += new EventHandler(_action.DoPageProperty);
            reportDetailProperty.Click += new EventHandler(_action.DoReportDetailProperty);
            ColumnsSet.Click += new EventHandler(_action.DoColumnsSetting);
            muOverprint.Click += new EventHandler(_action.DoOverPrintSetting);
            menuExpression.Click += new EventHandler(_action.DoExpression);
            muPosSet.Click += new EventHandler(_action.DoPosPrintSet);
            BarcodePrintSet.Click += new EventHandler(_action.DoBarcodePrintSet);
            menuReportConfig.Click += new EventHandler(_action.DoReportConfig);
            menuResetTableSize.Click += new EventHandler(_action.DoResetTableSize);
            showReportHead.Click += new EventHandler(_action.DoShowReportHeader);
            showReportFooter.Click += new EventHandler(_action.DoShowReportFooter);
            muShowGridding.Click += new EventHandler(_action.DoShowTableLine);
            menuDesignSelector.Click += new EventHandler(_action.DoDesignSelector);
            menuUnDo.Click += new EventHandler(_action.DoUnDo);
            menuReDo.Click += new EventHandler(_action.DoReDo);
            menuDesign.Click += new EventHandler(_action.DoDesign);
            menuPreview.Click += new EventHandler(_action.DoPreview);
            menuPrint.Click += new EventHandler(_action.DoPrint);
            menuExportData.Click += new EventHandler(_action.DoExportData);
            menuHelp.Click += new EventHandler(_action.DoHelp);
            menuAbout.Click += new EventHandler(_action.DoAbout);
            mdiPanel.PageSelecting += _action.DoPageSelecting;
            trackBar.ValueChanged += _action.DoTrackBarChange;
        }
    }
}
