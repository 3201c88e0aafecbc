/*
 * Chooses which report-control creators the editor offers for the current template's report kind.
 * The static constructor maps each kind to an array of creator class names. Every read of Instance
 * looks up the current kind, clears the shared list and refills it by reflection. Because the list
 * is static, EnableControlList shows whatever the last Instance read loaded, so read it through
 * Instance.
 */
namespace Galbenia.Report.Controls
{
    using Galbenia.Report.Elements;
    using Galbenia.Report.Kernel;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Resources;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    internal class ReportControltFactory
    {
        // Fields
        private static List<ReportControlCreator> enableControlList;
        private static Dictionary<ReportKind, string[]> factory;
        private static ReportControltFactory instance;

        // Methods
        static ReportControltFactory()
        {
            enableControlList = new List<ReportControlCreator>();
            instance = new ReportControltFactory();
            factory = new Dictionary<ReportKind, string[]>();
            // Creator class names resolved by reflection in the Galbenia.Report.Controls namespace;
            // each kind maps to one list.
            string[] reportControlCreators = new string[] { "TextControlCreator", "TableControlCreator", "LineControlCreator", "RectangleControlCreator", "EllipseControlCreator", "TriangleControlCreator", "ImageControlCreator", "BarCodeControlCreator", "ChartControlCreator" };
            factory.Add(ReportKind.StandardReport, reportControlCreators);
            factory.Add(ReportKind.DetailSpliteColumnReport, reportControlCreators);
            factory.Add(ReportKind.OverprintReport, reportControlCreators);
            factory.Add(ReportKind.DistributingReport, reportControlCreators);
            // Label reports leave out the table and chart creators.
            string[] strArray2 = new string[] { "TextControlCreator", "LineControlCreator", "RectangleControlCreator", "EllipseControlCreator", "TriangleControlCreator", "ImageControlCreator", "BarCodeControlCreator" };
            factory.Add(ReportKind.LabelReport, strArray2);
            // A kind missing from this dictionary makes the Instance getter throw
            // KeyNotFoundException.
            factory.Add(ReportKind.AcountReport, reportControlCreators);
        }

        /// <summary>
        /// An instance property over the static list; its contents depend on the kind used by the
        /// last Instance read.
        /// </summary>
        internal List<ReportControlCreator> EnableControlList
        {
            get
            {
                return enableControlList;
            }
        }

        internal static Dictionary<ReportKind, string[]> Factory
        {
            get
            {
                return factory;
            }
        }

        internal static ReportControltFactory Instance
        {
            get
            {
                // Needs Engine.Instance.Template to be set. The lookup happens on every access,
                // not once.
                ReportKind reportKind = Engine.Instance.Template.ReportKind;
                string[] reportControlCreators = Factory[reportKind];
                RegisterCreators(reportControlCreators);
                return instance;
            }
        }

        private static void RegisterCreators(string[] reportControlCreators)
        {
            // Clearing first stops creators from piling up across repeated Instance reads.
            enableControlList.Clear();
            if (reportControlCreators != null)
            {
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                ReportControlCreator reportControlCreator = null;
                foreach (string str in reportControlCreators)
                {
                    try
                    {
                        // Names are resolved in this assembly under the Galbenia.Report.Controls
                        // namespace. An unknown name gives null, which RegisterCreator drops. A
                        // failed cast or constructor is swallowed, so that creator is simply
                        // absent. The creators that remain keep the array's order.
                        reportControlCreator = (ReportControlCreator)executingAssembly.CreateInstance("Galbenia.Report.Controls." + str);
                        RegisterCreator(reportControlCreator);
                    }
                    catch
                    {
                    }
                }
            }
        }

        private static void RegisterCreator(ReportControlCreator reportControlCreator)
        {
            if (reportControlCreator != null)
            {
                enableControlList.Add(reportControlCreator);
            }
        }
    }
}
