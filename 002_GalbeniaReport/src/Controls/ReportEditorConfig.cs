/*
 * Derives, from a report kind, which bands, element types and page features the report editor
 * offers. The constructor first sets defaults: three page bands, element types 0 to 8, no
 * detail-page splitting and no multi-page. The switch then widens or narrows them per kind.
 */
namespace Galbenia.Report.Controls
{
    using Galbenia.Report.Common;
    using Galbenia.Report.Elements;
    using Galbenia.Report.Kernel;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Resources;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    internal class ReportEditorConfig
    {
        // Fields
        private List<BandKind> bandTypes;
        private bool canSplitDetailPage;
        private List<ReportElementType> elementTypes;
        private bool supportMultiPage;

        // Methods
        public ReportEditorConfig(ReportKind reportType)
        {
            this.bandTypes = new List<BandKind> { 
            BandKind.PageHeader, 
            BandKind.PageDetail, 
            BandKind.PageFooter
         };
            this.canSplitDetailPage = false;
            this.supportMultiPage = false;
            this.elementTypes = new List<ReportElementType>();
            // Adds the first nine values of ReportElementType by casting 0 through 8.
            for (int i = 0; i < 9; i++)
            {
                this.elementTypes.Add((ReportElementType)i);
            }
            switch (reportType)
            {
                // AcountReport keeps the defaults, as do OverprintReport, DistributingReport and
                // any kind with no case.
                case ReportKind.AcountReport:
                    break;

                // Label reports keep the three page bands but allow only text, barcode and image
                // elements.
                case ReportKind.LabelReport:
                    this.elementTypes.Clear();
                    this.elementTypes.Add(ReportElementType.TextElement);
                    this.elementTypes.Add(ReportElementType.BarCodeElement);
                    this.elementTypes.Add(ReportElementType.ImageElement);
                    break;

                // Report header and footer are appended after the page bands, giving PageHeader,
                // PageDetail, PageFooter, ReportHeader, ReportFooter. This is the only kind that
                // enables splitting and multi-page.
                case ReportKind.StandardReport:
                    this.bandTypes.Add(BandKind.ReportHeader);
                    this.bandTypes.Add(BandKind.ReportFooter);
                    this.canSplitDetailPage = true;
                    this.supportMultiPage = true;
                    break;

                // Same bands as a standard report, but splitting and multi-page stay off.
                case ReportKind.DetailSpliteColumnReport:
                    this.bandTypes.Add(BandKind.ReportHeader);
                    this.bandTypes.Add(BandKind.ReportFooter);
                    break;
            }
        }

        // Properties
        public List<BandKind> BandTypes
        {
            // Returns the stored list itself, so a caller that changes it changes this
            // configuration.
            get
            {
                return this.bandTypes;
            }
            private set
            {
                this.bandTypes = value;
            }
        }

        internal bool CanSplitDetailPage
        {
            get
            {
                return this.canSplitDetailPage;
            }
            private set
            {
                this.canSplitDetailPage = value;
            }
        }

        internal List<ReportElementType> ElementTypes
        {
            get
            {
                return this.elementTypes;
            }
            private set
            {
                this.elementTypes = value;
            }
        }

        public bool SupportMultiPage
        {
            get
            {
                return this.supportMultiPage;
            }
            private set
            {
                this.supportMultiPage = value;
            }
        }
    }
}
