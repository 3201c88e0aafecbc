namespace Galbenia.Report.Toolkit.BarCode
{
    /// <summary>
    /// The symbologies BarCodeElement.GetBarCode can create; Unspecified (the default) creates none.
    /// </summary>
    public enum BarCodeKind
    {
        Unspecified,
        UPC_A,
        UPC_E,
        UPC_Supp2,
        UPC_Supp5,
        EAN13,
        EAN8,
        Interleaved2of5,
        Industrial2of5,
        Code39,
        Code39Extended,
        Codabar,
        ISBN,
        MSI_Mod10,
        MSI_2Mod10,
        MSI_Mod11,
        MSI_Mod11_Mod10,
        Code11,
        Code93,
        Code128,
        Code128A,
        Code128B,
        Code128C
    }
}
