using System;

namespace Galbenia.BaseOcx.Common
{
    public partial interface IReportService
    {
        Byte[] LoadBinaryFile(String fileName);

        String GetOpenFileName(String filter);

        /// <summary>
        /// Behaves as the three-argument overload with an empty default file name.
        /// </summary>
        String GetSaveFileName(String filter, String defaultExt);

        String GetSaveFileName(String defaultFilename, String filter, String defaultExt);

        void OpenExcelFile(String filename);

        void Log(String message);

        void SetTextAlign(Int32 textHAlign, Int32 textVAlign);        

        void SaveBinaryFile(String fileName, Byte[] data);     

        Int32 GetPrinterIndex();
       
        /// <summary>
        /// Names arrive as one ';'-separated list, passed on as the host gives it.
        /// </summary>
        String GetPrinters();      
    }
}
