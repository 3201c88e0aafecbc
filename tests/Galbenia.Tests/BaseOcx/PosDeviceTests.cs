/*
 * Checks three POS device services reached through BaseService once it is initialised from the
 * printing control's script object: the ini file service, the customer display and the cash
 * drawer. CreatePos must run before control is read, because the assertions look at what the
 * control recorded, such as the lines shown and the drawers opened. The class is in the
 * PrintingControl collection, so it never runs in parallel with the other classes of that
 * collection.
 */
using System.IO;
using System.Windows.Browser;
using Galbenia.BaseOcx.Common;
using Xunit;

namespace Galbenia.Tests.BaseOcx
{
    [Collection("PrintingControl")]
    public class PosDeviceTests
    {
        private GalbeniaBase.BaseService control;

        private IPosService CreatePos()
        {
            // As a page hands the printing control to the program.
            ScriptObject ocx = (ScriptObject)HtmlPage.Window.CreateInstance("ActiveXObject", "GalbeniaBase.BaseService");
            control = (GalbeniaBase.BaseService)ocx.ManagedObject;
            BaseService.Init(ocx);
            return BaseService.Instance.PosService;
        }

        [Fact]
        public void KeepsIniValuesInTheFile()
        {
            // A GUID in the name keeps this run's ini file apart from any other. The finally block
            // deletes it from ReportService.Folder, which is the folder the test expects Open to
            // use.
            string fileName = "PosDeviceTests" + System.Guid.NewGuid().ToString("N") + ".ini";
            IIniFileService ini = CreatePos().IniFileService;
            try
            {
                Assert.True(ini.Open(fileName));
                ini.WriteInteger("Pos", "PaperWidth", 80);
                ini.Close();

                // Closing and reopening makes the reads come from the file. PaperWidth was written
                // as 80, so the default 55 is not used. Copies was never written, so it gives back
                // its default of 2.
                ini.Open(fileName);
                Assert.Equal(80, ini.ReadInteger("Pos", "PaperWidth", 55));
                Assert.Equal(2, ini.ReadInteger("Pos", "Copies", 2));
                ini.Close();
            }
            finally
            {
                File.Delete(Path.Combine(GalbeniaBase.ReportService.Folder, fileName));
            }
        }

        [Fact]
        public void ShowsOnTheDisplayAndOpensTheDrawer()
        {
            IPosService pos = CreatePos();
            IPosScreenService screen = pos.PosScreenService;
            string display = screen.GetDriverNames()[0];
            // The display's port at index 1 is expected to be COM2. The 2 passed to Output appears
            // as "type 2" in the recorded line.
            screen.SetPort(screen.GetPortList(display)[1], string.Empty, 1000);
            screen.Output(display, 2, "合计 12.50");
            ICashboxService cashbox = pos.CashboxService;
            string drawer = cashbox.GetDriverNames()[0];
            // The drawer's port at index 2 is expected to be LPT1, which is the name Opened
            // records.
            cashbox.SetPort(cashbox.GetPortList(drawer)[2], string.Empty, 1000);

            Assert.True(cashbox.Open(drawer));
            Assert.Equal(new[] { "COM2 type 2: 合计 12.50" }, control.PosService.PosScreenService.Shown);
            Assert.Equal(new[] { "LPT1" }, control.PosService.CashboxService.Opened);
        }

        [Fact]
        public void RefusesTheDrawerOnAPortNotInTheList()
        {
            ICashboxService cashbox = CreatePos().CashboxService;
            // COM9 is expected to be absent from the drawer's port list, so Open returns false and
            // nothing is recorded in Opened.
            cashbox.SetPort("COM9", string.Empty, 1000);

            Assert.False(cashbox.Open(cashbox.GetDriverNames()[0]));
            Assert.Empty(control.PosService.CashboxService.Opened);
        }
    }
}
