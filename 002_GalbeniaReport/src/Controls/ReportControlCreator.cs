using System.Reflection;
using Galbenia.Report.Elements;

namespace Galbenia.Report.Controls
{
    public class ReportControlCreator
    {
        internal ReportElementType ReportElementType;
        internal string Name;

        internal ReportControlCreator()
        {
        }

        internal ReportControlCreator(ReportElementType reportElementType, string name)
        {
            this.ReportElementType = reportElementType;
            Name = name;
        }

        /// <summary>
        /// Builds the element by reflection from the enum name inside the Galbenia.Report.Elements
        /// namespace. Any failure, including a name with no matching type, yields null, so callers
        /// must check the result.
        /// </summary>
        internal ReportControl CreateControl()
        {
            ReportControl reportControl = null;
            Assembly assembly = Assembly.GetExecutingAssembly();
            try
            {
                ReportElement reportElement = (ReportElement)assembly.CreateInstance("Galbenia.Report.Elements." + this.ReportElementType.ToString());
                reportControl = reportElement.CreateControl();
                return reportControl;
            }
            catch
            {
                return reportControl;
            }
        }
    }
}
