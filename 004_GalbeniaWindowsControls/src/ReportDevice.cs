/*
 * Wraps a browser-hosted ActiveX report service so managed code can fill data tables and drive POS
 * printing, preview, cash drawer, customer display and barcode labels. The constructor obtains the
 * service object once and stores it in a field that every other member calls through Invoke.
 * AddTable fills data tables starting at index 0, and the print and preview calls then receive the
 * table count. Most members catch any failure and show one fixed message instead of throwing;
 * StyleNameList instead returns null silently.
 */
using System;
using System.Windows.Browser;
using Galbenia.Common;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 报表打印设备
    /// </summary>
    public class ReportDevice
    {
        /// <summary>
        /// Script handle to the report service; set only by the constructor when running in the
        /// browser, and used by every other member.
        /// </summary>
        ScriptObject reportService;

        /// <summary>
        /// 初始化报表打印设备
        /// </summary>
        public ReportDevice()
        {
            if (BrowserUtils.IsRunningInBrowser && reportService == null)
            {
                // Creates the base ActiveX control by class id; its ReportService property is read
                // below unless a product-specific object replaces it.
                ScriptObject scriptObject = BrowserUtils.CreateOcx("38592508-BCD5-4EF3-918B-8C0C7416048C");
                // When a product tag is configured, a product-specific dispatch object is tried
                // and used in place of the base control if one is created.
                if (!String.IsNullOrEmpty(ClientSettings.ProductTag))
                {
                    ScriptObject productScriptObject = PrintDispatch.CreateActiveX("GetReportServiceDsp");
                    if (productScriptObject != null)
                        scriptObject = productScriptObject;
                }
                reportService = (ScriptObject)scriptObject.GetProperty("ReportService");
                // A missing ReportService property aborts construction with an instruction to
                // register the control or reinstall the print manager.
                if (reportService == null)
                    throw new AbortException("请先注册打印控件CarpaBase.ocx或重新安装打印管理器");
                reportService.Invoke("GetScreenDpi", "<REPORT_SERVICE_KEY>");
            }
        }

        /// <summary>
        /// 增加表头字段，只支持文本格式
        /// </summary>
        public void AddTable(int tableIndx, string[] dataFields, string[] values)
        {
            // Index 0 clears the whole dataset first, so a new set of tables should start at 0;
            // higher indices append to the existing dataset.
            if (tableIndx == 0)
                reportService.Invoke("ClearDataset");
            reportService.Invoke("AddDataTable", tableIndx.ToString());
            foreach (string gsField in dataFields)
            {
                reportService.Invoke("AddDataColumn", tableIndx, gsField, 1);
            }
            // values is a flat row-major grid: with 2 fields and 6 values there are 3 rows; with 7
            // values integer division still gives 3 rows and the last value is not sent.
            int nrow = values.Length / dataFields.Length;
            int ncol = dataFields.Length;
            for (int i = 0; i < nrow; i++)
            {
                reportService.Invoke("AddDataRow", tableIndx);
                for (int j = 0; j < ncol; j++)
                {
                    // Cell (i, j) comes from index i * ncol + j, so row 1, column 0 with 2 columns
                    // reads values[2].
                    reportService.Invoke("SetRowStr", tableIndx, i, j, values[i * ncol + j]);
                }
            }
        }

        /// <summary>
        /// 打印Pos小票
        /// </summary>
        public void PosPrint(string moduleFileName, bool isDesign, int tableCount)
        {
            // An empty module name shows a message and returns without contacting the service.
            if (String.IsNullOrEmpty(moduleFileName))
            {
                MessageBox.Show("模块名称不能为空");
                return;
            }
            try
            {
                reportService.Invoke("MultiTableBillPrint", moduleFileName, isDesign, tableCount);
            }
            catch
            {
                HandleError(true);
            }
        }

        /// <summary>
        /// Pos小票预览
        /// </summary>
        public void PosPreview(string moduleFileName, int tableCount)
        {
            if (String.IsNullOrEmpty(moduleFileName))
            {
                MessageBox.Show("模块名称不能为空");
                return;
            }
            try
            {
                // Unlike the print call, preview sends a leading 0 and no design flag.
                reportService.Invoke("PosPreview", 0, moduleFileName, tableCount);
            }
            catch
            {
                HandleError(true);
            }
        }

        /// <summary>
        /// 处理错误
        /// </summary>
        void HandleError(bool showError)
        {
            // Every caller here passes true, so any failure shows this same message whatever its
            // cause.
            if (showError)
                MessageBox.Show("不能使用POS。请检查打印管理器是否正确安装");
        }

        #region 方法

        /// <summary>
        /// 显示打印配置
        /// </summary>
        public void ShowPosCfg()
        {
            try
            {
                reportService.Invoke("ShowPosCfg");
            }
            catch
            {
                HandleError(true);
            }
        }

        /// <summary>
        /// 隐藏打印配置
        /// </summary>
        public void HideConfigPage(int pageIndex)
        {
            try
            {
                reportService.Invoke("HidePosConfigPage", pageIndex);
            }
            catch
            {
                HandleError(true);
            }
        }

        /// <summary>
        /// 打开钱箱
        /// </summary>
        public void OpenCashBox()
        {
            try
            {
                reportService.Invoke("PosOpenCashBox");
            }
            catch
            {
                HandleError(true);
            }
        }

        /// <summary>
        /// 屏显
        /// </summary>
        public void ScreenOut(int type, string money)
        {
            try
            {
                // A null amount is sent as an empty string.
                reportService.Invoke("PosScreenOut", type, money ?? string.Empty);
            }
            catch
            {
                HandleError(true);
            }
        }

        /// <summary>
        /// 配置标签样式
        /// </summary>
        public void BarcodeConfig()
        {
            try
            {
                reportService.Invoke("BarcodeConfig");
            }
            catch
            {
                HandleError(true);
            }
        }

        /// <summary>
        /// 打印标签
        /// </summary>
        public bool PrintBarcode(int nCopy, string styleName)
        {
            try
            {
                object result = reportService.Invoke("PrintBarcode", nCopy, styleName);
                // The service's result is converted to bool; a failed call shows the error message
                // and returns false.
                return Convert.ToBoolean(result);
            }
            catch
            {
                HandleError(true);
                return false;
            }
        }

        #endregion

        #region 属性

        /// <summary>
        /// 标签样式列表
        /// </summary>
        public string[] StyleNameList
        {
            get
            {
                try
                {
                    string s = (string)reportService.Invoke("GetBarStyleNames");
                    // The service returns one comma-separated string; empty entries are dropped,
                    // so "a,,b" yields two names.
                    return s.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                }
                catch
                {
                    // Any failure, including a non-string result from the service, returns null
                    // without showing a message.
                    return null;
                }
            }
        }
        #endregion
    }
}
