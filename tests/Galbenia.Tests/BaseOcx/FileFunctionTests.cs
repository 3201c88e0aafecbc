using System;
using System.Windows.Browser;
using Xunit;

namespace Galbenia.Tests.BaseOcx
{
    [Collection("PrintingControl")]
    public class FileFunctionTests
    {
        [Fact]
        public void RefusesFileFunctionsWithoutAProductKey()
        {
            // 001's ReportService wrapper does not load under Mono (IReportService's FillRect takes
            // WPF's Color), so the calls are made as its lines make them: on the page's script object.
            ScriptObject ocx = (ScriptObject)HtmlPage.Window.CreateInstance("ActiveXObject", "GalbeniaBase.BaseService");
            ScriptObject reportService = (ScriptObject)ocx.GetProperty("ReportService");
            reportService.Invoke("GetScreenDpi", "YOUR_SCREEN_DPI_KEY");

            Exception e = Assert.Throws<InvalidOperationException>(() => reportService.Invoke("LoadTextFile", "BillPrintConfig.ini"));
            Assert.Contains("product key", e.Message);
        }
    }
}
