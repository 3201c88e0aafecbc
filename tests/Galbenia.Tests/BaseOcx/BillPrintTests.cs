/*
 * Drives the bill printing service the way a page does: each test creates the printing control as
 * an ActiveX script object, keeps its managed object in control so it can read what was printed,
 * and initialises BaseService with the script object before taking the printer service from
 * BaseService.Instance. The class is in the PrintingControl collection, so xunit runs it one test
 * at a time with the other classes of that collection, never in parallel with them.
 */
using System;
using System.Windows.Browser;
using Galbenia.BaseOcx.Common;
using Xunit;

namespace Galbenia.Tests.BaseOcx
{
    [Collection("PrintingControl")]
    public class BillPrintTests
    {
        /// <summary>
        /// Set only by CreatePrinter, so a test must call CreatePrinter before it reads the
        /// receipts through this field.
        /// </summary>
        private GalbeniaBase.BaseService control;

        private IBillPrintService CreatePrinter()
        {
            // As a page hands the printing control to the program.
            ScriptObject ocx = (ScriptObject)HtmlPage.Window.CreateInstance("ActiveXObject", "GalbeniaBase.BaseService");
            control = (GalbeniaBase.BaseService)ocx.ManagedObject;
            // Init runs before Instance is read, so the service handed back belongs to the control
            // created just above.
            BaseService.Init(ocx);
            return BaseService.Instance.PosService.BillPrintService;
        }

        [Fact]
        public void PrintsAReceiptBetweenOpenAndClose()
        {
            IBillPrintService printer = CreatePrinter();
            string driver = printer.GetPrinterDrivers()[0];
            int handle = printer.OpenPrinter(driver, printer.GetPortList(driver)[0], string.Empty, 1000);
            printer.PrintSingleLine(handle, "小票 No.1");
            printer.FeedLine(handle, 1);
            printer.PrintSingleLine(handle, "合计 12.50");
            printer.ClosePrinter(handle);

            // Three lines are expected: FeedLine(handle, 1) between the two prints shows up as one
            // empty line. Receipts[0] is read only after ClosePrinter has run.
            Assert.Equal(new[] { "小票 No.1", "", "合计 12.50" }, control.PosService.BillPrintService.Receipts[0]);
        }

        [Fact]
        public void RefusesADeviceThatDoesNotOpen()
        {
            // Assert.Throws needs exactly Exception, not a subclass, so OpenPrinter must throw the
            // plain type for an unknown driver name, with the message checked below.
            Exception e = Assert.Throws<Exception>(() => CreatePrinter().OpenPrinter("No such printer", "COM1", string.Empty, 1000));
            Assert.Equal("打开设备失败", e.Message);
        }
    }
}
