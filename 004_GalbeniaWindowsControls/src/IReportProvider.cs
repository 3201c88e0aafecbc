/*
 * Internal contract for a report engine backend. It covers setup and teardown, choosing a template
 * and style, building a template from tables, rows, cells, merges and charts, loading data as a
 * string, and running print, preview, export and design actions. Counters such as PrintTimes and
 * ExportTimes are read-only, while limits and switches like PrintTimesLimit and AllowExport are
 * write-only.
 */
using System;

namespace Galbenia.Windows.Controls
{
    internal interface IReportProvider
    {
        void Initialize();
        /// <summary>
        /// Dispose is declared here directly; the interface does not extend IDisposable, so a using
        /// statement will not accept it.
        /// </summary>
        void Dispose();

        bool IsInitialized { get; }
        string Version { get; }
        string VersionInfo { get; }

        /// <summary>
        /// Write-only: the template name can be set but never read back.
        /// </summary>
        string TemplateName { set; }
        string[] StyleNames { get; }
        int StyleIndex { get; set; }
        void SetUseNewDesignForm();

        void Execute(string reportName);
        void PrintWithoutDialog();
        void Print();
        void ExportData();
        void Preview();
        void Design();

        bool LoadData(string data);
        void CreateTemplate(string templateName, bool useVertPage);
        void SetTempatePageMargin(int marginLeftRight, int marginTopBottom);
        void SaveTemplate();

        void AddTable();
        void AddRow(int cellCount);
        void SetRowHeight(double rowHeight);
        /// <summary>
        /// Each cell carries its field kind, width, line visibility, decimal digits, alignment and
        /// format in one call.
        /// </summary>
        void AddCell(string text, ReportFieldKind fieldKind, double cellWidth, bool showLines, int decimalDigits, ReportHAlign hAlign, ReportFieldFormat fieldFormat);
        void SetCellFont(int fontSize, bool isBold);
        void SetCellForImage(double cellHeight);
        void SetCellForNumber(bool displayEmptyForZero);
        /// <summary>
        /// The merge area is given by its top-left and bottom-right row and cell indexes.
        /// </summary>
        void MergeCell(int topLeftRowIndex, int topLeftCellIndex, int rightBottomRowIndex, int rightBottomCellIndex);
        void EndRow();
        void ExpandRow(string cellText, string cellItems, bool expandHeader, bool expandDetail, bool expandFooter);
        /// <summary>
        /// Chart mode and value label kind are passed as plain integers, not as the ChartMode or
        /// ValueLabelKind enums.
        /// </summary>
        void AddChart(int chartMode, int valueLabelKind, int decimalScale, string groupFieldName,
            string chartFields, string title, bool isValueVisible, bool isView3D, double width, double height);

        int PrintTimes { get; }
        int ExportTimes { get; }
        int PrintTimesLimit { set; }
        bool AllowExport { set; }
        int LanguageKind { set; }
        int PageIndex { get; }
        bool DefaultUsePosPrint { set; }
        void SetMasterDetailRelation(string masterKeyField, string detailKeyField);
        bool MasterDetailKeyFieldVisible { set; }
        void SetSitePath(string sitePath);
        bool UseGalbeniaPos { set; }
        string MacAddress { get; }
        int AppendReportStyle(string reportName, string styleName);
        int AppendReportStyles(string styles);
        bool AllowSaveBaseStyle { set; }

        bool EndShowDialog { get; }
        bool ReportIsBegin { get; set; }
    }
}
