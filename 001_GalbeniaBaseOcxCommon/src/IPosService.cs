/*
 * Groups six POS-side services, settings file, receipt, screen, cashbox, driver and barcode, as
 * read-only properties.
 */
namespace Galbenia.BaseOcx.Common
{
    public interface IPosService
    {
        IIniFileService IniFileService { get; }

        IBillPrintService BillPrintService { get; }

        IPosScreenService PosScreenService { get; }

        ICashboxService CashboxService { get; }

        IPosDriverService PosDriverService { get; }

        IBarcodePrintService BarcodePrintService { get; }
    }
}
