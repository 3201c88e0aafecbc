using System;
using System.Collections.Generic;
using Galbenia.Common;
using Galbenia.Windows.Common;
using System.Linq;
using System.Windows.Browser;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 报表驱动服务特性
    /// 通过HTTP建立与硬件通讯
    /// </summary>
    internal class ReportService : IReportProvider
    {
        /// <summary>
        /// The page window once Initialize has run in a browser, and otherwise null. The Invoke
        /// helpers call the injected functions through it.
        /// </summary>
        internal ScriptObject writeData;
        /// <summary>
        /// 报表打印服务的端口号
        /// </summary>
        private string printServicePort;
        /// <summary>
        /// A null or empty value falls back to ClientSettings.ReportServicePort on each read, so
        /// assigning an empty string brings the setting back into use.
        /// </summary>
        public string PrintServicePort
        {
            get
            {
                if (string.IsNullOrEmpty(printServicePort))
                {
                    printServicePort = ClientSettings.ReportServicePort;
                }
                return printServicePort;
            }
            set { printServicePort = value; }
        }
        internal IReportProvider reportService;
        private string templateName;

        /// <summary>
        /// Becomes the type parameter in the escaped request URL: ReportV11 when UseGalbeniaReport
        /// is set, and ReportV10 otherwise.
        /// </summary>
        public string GetReportVision
        {
            get 
            {
                return ClientSettings.UseGalbeniaReport ?  "ReportV11" : "ReportV10";
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
            // Outside the browser no script is injected and writeData stays null. The provider is
            // then built with a null handle.
            if (BrowserUtils.IsRunningInBrowser)
            {

                var script = HtmlPage.Document.CreateElement("script");
                script.SetAttribute("type", "text/javascript");
                // The port and version are built into the script text here, so changing
                // PrintServicePort after Initialize does not change the URL the script uses.
                script.SetProperty("text", this.BuildBaseScriptStr());
                HtmlPage.Document.Body.AppendChild(script);
                writeData = HtmlPage.Window;
            }
            // The provider type is fixed here. AllowPreviewEdit reads the same setting again to
            // cast reportService, so the setting must keep its value after this call.
            if (ClientSettings.UseGalbeniaReport)
            {
                reportService = new ReportServiceV11(writeData);
            }
            else
            {
                reportService = new ReportServiceV10(writeData);
            }
        }


        public void SetUseNewDesignForm()
        {
            reportService.SetUseNewDesignForm();
        }
          
        internal string BuildBaseScriptStr()
        {
            return @"
            function ResumeError() 
            {
               return true;
            }
            window.onerror = ResumeError;
            var resValue;
            var xmlhttp;
            function state_Change(result) {
                 resValue=null;
                if (xmlhttp.readyState == 4) {
                    if (xmlhttp.status == 200) {// 200 = OK  此处firefox没有触发？
                        if (result) {
                           resValue= xmlhttp.responseText;
                        }
                    }
                }
            }
            function doHttpRequest(method,paramstr, data,result){
                xmlhttp=null;  
                if(window.XMLHttpRequest){       //chrome、 firefox
                    xmlhttp = new XMLHttpRequest(); 			 
                }else if (window.ActiveXObject) {  //ie11以下版本，不包括ie11 	 
                    xmlhttp = new ActiveXObject('Microsoft.XMLHTTP'); 
                }  
                if (xmlhttp!=null){          
                    xmlhttp.open('post','http://127.0.0.1:" + PrintServicePort + "?type=" + GetReportVision + @"&'+method+'='+escape(paramstr),false); //必须同步，360浏览器极速(webkit内核为21以下的)不支持post，应用get传递	
                    xmlhttp.setRequestHeader('Content-Type', 'application/json; charset=utf-8');  
                    xmlhttp.send(data);
                    state_Change(result);
                    if(result){
                      return resValue;
                    }
                } else {
                    alert('Your browser does not support XMLHTTP.');
                }
            }
             function doHttpRequestNoEscape(method,paramstr, data,result){
                xmlhttp=null;  
                if(window.XMLHttpRequest){       //chrome、 firefox
                    xmlhttp = new XMLHttpRequest(); 			 
                }else if (window.ActiveXObject) {  //ie11以下版本，不包括ie11 	 
                    xmlhttp = new ActiveXObject('Microsoft.XMLHTTP'); 
                }  
                if (xmlhttp!=null){          
                    xmlhttp.open('post','http://127.0.0.1:" + PrintServicePort + @"?'+method+'='+paramstr,false); //必须同步，360浏览器极速(webkit内核为21以下的)不支持post，应用get传递	
                    xmlhttp.setRequestHeader('Content-Type', 'application/json; charset=utf-8');  
                    xmlhttp.send(data);
                    state_Change(result);
                    if(result){
                      return resValue;
                    }
                } else {
                    alert('Your browser does not support XMLHTTP.');
                }
            }
";
        }

       /// <summary>
       /// Sends a get request and asks for the reply. A missing reply becomes an empty string.
       /// </summary>
       internal string GetScriptInvoke(string paramstr, string data)
        {
            try
            {
                var rs = writeData.Invoke("doHttpRequest",new object[]{"get",paramstr,data,true});
                if (rs != null)
                {
                    return rs.ToString();
                }
            }
            catch (Exception)
            {
                // Any failure, including a null writeData outside the browser, is replaced by this
                // AbortException. The original exception is not kept.
                throw new AbortException("不能打印。请检查打印管理器是否正确安装!");
            }
            return string.Empty;

        }

       /// <summary>
       /// Sends a set request with result false, so the script returns nothing and this method does
       /// not wait for a value.
       /// </summary>
       internal void SetScriptInvoke(string paramstr, string data)
       {
           try
           {
               writeData.Invoke("doHttpRequest",new object[]{"set",paramstr,data,false});
           }
           catch (Exception)
           {
               throw new AbortException("不能打印。请检查打印管理器是否正确安装!");
           }

       }

       /// <summary>
       /// The query key is the literal word method and its value is the escaped method name, so the
       /// print service picks the action from it.
       /// </summary>
       internal  void ActionInvoke(string method,string data)
        {
            try
            {
                writeData.Invoke("doHttpRequest",new object[]{"method",method,data,false});
            }
            catch (Exception)
            {
                throw new AbortException("不能打印。请检查打印管理器是否正确安装!");
            }

        }

       /// <summary>
       /// Works like ActionInvoke but asks for the response text, and returns an empty string when
       /// there is none.
       /// </summary>
       internal string ActionInvokeReturn(string method, string data)
       {
           try
           {
               var rs = writeData.Invoke("doHttpRequest",new object[]{"method",method,data,true});
               if (rs != null)
               {
                   return rs.ToString();
               }
           }
           catch (Exception)
           {
               throw new AbortException("不能打印。请检查打印管理器是否正确安装!");
           }
           return string.Empty;
       }

       /// <summary>
       /// Uses the unescaped helper, so method goes into the URL as given and no type parameter is
       /// added.
       /// </summary>
       internal void ActionInvokeNoEscape(string method, string data)
       {
           try
           {
               writeData.Invoke("doHttpRequestNoEscape", new object[] { "method", method, data, false });
           }
           catch (Exception)
           {
               throw new AbortException("不能打印。请检查打印管理器是否正确安装!");
           }
       }

       /// <summary>
       /// Works like ActionInvokeNoEscape but returns the response text, or an empty string when
       /// none comes back.
       /// </summary>
       internal string ActionInvokeNoEscapeReturn(string method, string data)
       {
           try
           {
               var rs = writeData.Invoke("doHttpRequestNoEscape", new object[] { "method", method, data, true });
               if (rs != null)
               {
                   return rs.ToString();
               }
           }
           catch (Exception)
           {
               throw new AbortException("不能打印。请检查打印管理器是否正确安装!");
           }
           return string.Empty;
       }

       /// <summary>
       /// The unescaped counterpart of GetScriptInvoke, with the same empty-string result when
       /// there is no reply.
       /// </summary>
       internal string GetScriptInvokeNoEscape(string paramstr, string data)
       {
           try
           {
               var rs = writeData.Invoke("doHttpRequestNoEscape", new object[] { "get", paramstr, data, true });
               if (rs != null)
               {
                   return rs.ToString();
               }
           }
           catch (Exception)
           {
               throw new AbortException("不能打印。请检查打印管理器是否正确安装!");
           }
           return string.Empty;

       }

        /// <summary>
        /// Forwards to the provider and so needs Initialize to have run first.
        /// </summary>
        public void Dispose()
        {
            reportService.Dispose();
        }


        public bool IsInitialized
        {
            get { return reportService.IsInitialized; }
        }

        public string Version
        {
            get { return reportService.Version; }
        }

        public string VersionInfo
        {
            get { return reportService.VersionInfo; }
        }


        /// <summary>
        /// Splits comma-separated text and honours double quotes, so a b c separated by commas
        /// gives a, b and c, while a quoted x,y gives one entry x,y. A backslash is dropped and
        /// makes a following quote part of the text. An empty field between two commas is added as
        /// null, and a trailing empty field is not added. Empty or null input gives an empty array.
        /// </summary>
        internal static string[] SplitString(string str)
        {
            if (string.IsNullOrEmpty(str))
                return new string[0];
            var qs = new List<string>();
            bool ins = false, isss = false;
            string os = null;
            foreach (var c in str)
            {
                // A comma inside quotes stays part of the field. Outside quotes it ends the
                // current field.
                if (c == ',')
                {
                    if (ins)
                        os = os + c;
                    else
                    {
                        qs.Add(os);
                        os = null;
                    }
                }
                else if (c == '\\') isss = true;
                else if (c == '"')
                {
                    // A quote after a backslash is kept as text. Any other quote opens a quoted
                    // field, or closes one and adds it at once.
                    if (isss)
                    {
                        isss = false;
                        os = os + c;
                    }
                    else
                    {
                        if (ins)
                        {
                            qs.Add(os);
                            os = null;
                            ins = false;
                        }
                        else
                        {
                            ins = true;
                        }
                    }
                }
                else os = os + c;
            }
            // Adds the last field only when it has at least one character.
            if (os != null)
            {
                qs.Add(os);
            }

            return qs.ToArray();
        }


        /// <summary>
        /// The getter returns the local copy. The setter also pushes the value to the provider.
        /// </summary>
        public string TemplateName
        {
            get { return templateName; }
            set
            {
                templateName = value;
                reportService.TemplateName = value;
            }
        }

        public string[] StyleNames
        {
            get { return reportService.StyleNames; }
        }

        public int StyleIndex
        {
            get
            {
                return reportService.StyleIndex;
            }
            set
            {
                reportService.StyleIndex = value;
            }
        }

        public int PrintTimes
        {
            get { return reportService.PrintTimes; }
        }

        public int ExportTimes
        {
            get { return reportService.ExportTimes; }
        }

        public int PrintTimesLimit
        {
            set { reportService.PrintTimesLimit = value; }
        }

        public bool AllowExport
        {
            set { reportService.AllowExport = value; }
        }

        /// <summary>
        /// There is no getter. The setter casts reportService to the concrete class named by the
        /// current setting, so the cast fails if the setting changed after Initialize.
        /// </summary>
        public bool AllowPreviewEdit
        {
            set
            {
                if (ClientSettings.UseGalbeniaReport)
                {
                    ((ReportServiceV11)reportService).AllowPreviewEdit = value;
                }
                else
                {
                    ((ReportServiceV10)reportService).AllowPreviewEdit = value;
                }
            }
        }

        /// <summary>
        /// Runs the named report through the provider chosen in Initialize. Like the other
        /// forwarding members, it throws if Initialize has not run.
        /// </summary>
        public void Execute(string reportName)
        {
            reportService.Execute(reportName);
        }

        public void PrintWithoutDialog()
        {
            reportService.PrintWithoutDialog();
        }

        public void Print()
        {
            reportService.Print();
        }

        public void ExportData()
        {
            reportService.ExportData();
        }

      
        public void Preview()
        {
            reportService.Preview();
        }

        public void Design()
        {
            reportService.Design();
        }
        


       

        /// <summary>
        /// Passes the data string to the provider and returns the provider's success flag
        /// unchanged.
        /// </summary>
        public bool LoadData(string data)
        {
            return reportService.LoadData(data);
        }

        /// <summary>
        /// The members from here to SetMasterDetailRelation build a template through the provider.
        /// Their order of calls is set by the provider and not checked here.
        /// </summary>
        public void CreateTemplate(string templateName, bool useVertPage)
        {
           reportService.CreateTemplate(templateName, useVertPage);
        }

        public void SetTempatePageMargin(int marginLeftRight, int marginTopBottom)
        {
            reportService.SetTempatePageMargin(marginLeftRight, marginTopBottom);
        }

        public void SaveTemplate()
        {
            reportService.SaveTemplate();
        }

        public void AddTable()
        {
            reportService.AddTable();
        }

        public void AddRow(int cellCount)
        {
            reportService.AddRow(cellCount);
        }

        public void SetRowHeight(double rowHeight)
        {
             reportService.SetRowHeight(rowHeight);
        }

        public int LanguageKind
        {
            set { reportService.LanguageKind = value; }
        }

        public string MacAddress
        {
            get
            {
                return reportService.MacAddress;
            }
        }

        /// <summary>
        /// All seven cell settings are passed through unchanged.
        /// </summary>
        public void AddCell(string text, ReportFieldKind fieldKind, double cellWidth, bool showLines, int decimalDigits, ReportHAlign hAlign, ReportFieldFormat fieldFormat)
        {
            reportService.AddCell(text, fieldKind, cellWidth, showLines,decimalDigits, hAlign, fieldFormat);            
        }

        public void SetCellFont(int fontSize, bool isBold)
        {
            reportService.SetCellFont(fontSize, isBold);            
        }
        
        public void SetCellForImage(double cellHeight)
        {
            reportService.SetCellForImage(cellHeight);            
        }

        public void SetCellForNumber(bool displayEmptyForZero)
        {
            reportService.SetCellForNumber(displayEmptyForZero);           
        }

        /// <summary>
        /// The corners are given as row and cell indexes of the top-left and bottom-right cells.
        /// </summary>
        public void MergeCell(int topLeftRowIndex, int topLeftCellIndex, int rightBottomRowIndex, int rightBottomCellIndex)
        {
            reportService.MergeCell(topLeftRowIndex, topLeftCellIndex, rightBottomRowIndex, rightBottomCellIndex);            
        }

        public void EndRow()
        {
            reportService.EndRow();            
        }

        public void ExpandRow(string cellText, string cellItems, bool expandHeader, bool expandDetail, bool expandFooter)
        {
            reportService.ExpandRow(cellText, cellItems, expandHeader, expandDetail, expandFooter);
        }

        /// <summary>
        /// The chart settings are passed through unchanged. No values are checked here.
        /// </summary>
        public void AddChart(int chartMode, int valueLabelKind, int decimalScale, string groupFieldName, string chartFields, string title, bool isValueVisible, bool isView3D, double width, double height)
        {
            reportService.AddChart(chartMode, valueLabelKind, decimalScale, groupFieldName, chartFields, title, isValueVisible, isView3D, width, height);            
        }

        public void SetMasterDetailRelation(string masterKeyField, string detailKeyField)
        {
            reportService.SetMasterDetailRelation(masterKeyField, detailKeyField);
        }

        public bool MasterDetailKeyFieldVisible
        {
            set { reportService.MasterDetailKeyFieldVisible = value;}
        }

        public int PageIndex
        {
            get { return reportService.PageIndex; }
        }

        public bool DefaultUsePosPrint
        {
            set { reportService.DefaultUsePosPrint = value; }
        }

        public void SetSitePath(string sitePath)
        {
            reportService.SetSitePath(sitePath);
        }

        public bool UseGalbeniaPos
        {
            set { reportService.UseGalbeniaPos = value; }
        }

        public int AppendReportStyle(string reportName, string styleName)
        {
            return reportService.AppendReportStyle(reportName, styleName);
        }

        public int AppendReportStyles(string styles)
        {
            return reportService.AppendReportStyles(styles);
        }

        public bool AllowSaveBaseStyle
        {
            set { reportService.AllowSaveBaseStyle = value; }

        }

        /// <summary>
        /// Read-only state reported by the provider.
        /// </summary>
        public bool EndShowDialog
        {
            get { return reportService.EndShowDialog; }
        }

        /// <summary>
        /// Both reading and writing go straight to the provider, so this class keeps no copy of the
        /// flag.
        /// </summary>
        public bool ReportIsBegin
        {
            get
            {
                return reportService.ReportIsBegin;
            }
            set
            {
                reportService.ReportIsBegin = value;
            }
        }
    }
}
