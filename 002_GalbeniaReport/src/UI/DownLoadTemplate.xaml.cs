/*
 * Lists the report templates (.rpt files) found in a server "styles/" folder and fetches the one
 * the user picks. Depending on the user's answer, the file is saved locally or loaded into the
 * open design form. Requests run asynchronously, and their callbacks marshal all UI work back
 * through the Dispatcher. The fileName field links the prompt to the download: empty means load,
 * non-empty means save to that path. Loading checks that the template matches the current report
 * before the style is applied.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Galbenia.Common;
using Galbenia.Data;
using Galbenia.Report.Common.Expression.AST;
using Galbenia.Report.Controls.Internal;
using Galbenia.Report.Kernel;
using Galbenia.Serialization.Xml;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;
namespace Galbenia.Report.UI
{
    public partial class DownLoadTemplate : Form
    {
        private const int BUFFER_SIZE = 1024;
        private List<string> allStyles = new List<string>();

        private List<string> choicedStyles = new List<string>();
        /// <summary>
        /// Base address for template downloads, built from the given URL with "styles/" appended.
        /// </summary>
        private string filePath = string.Empty;
        /// <summary>
        /// Local save path from the save dialog. An empty value makes Download load the template
        /// instead of saving it.
        /// </summary>
        private string fileName = string.Empty;
        public DownLoadTemplate(string url)
        {
            InitializeComponent();
            filePath = Path.Combine(url, "styles/");
            ReadTemplates();
        }

        private void ReadTemplates()
        {
            WebRequest request = WebRequest.Create(filePath);
            // The callback runs off the UI thread, so binding the list is sent through the
            // Dispatcher. Any error is swallowed and the list stays unbound.
            request.BeginGetResponse(responseAsyncCallBack =>
            {
                try
                {
                    WebResponse response = request.EndGetResponse(responseAsyncCallBack);
                    Stream streamResult = response.GetResponseStream();
                    streamResult.Seek(0, 0);
                    StreamReader sr = new StreamReader(streamResult);
                    string content = sr.ReadToEnd();
                    // Takes the inner text of each anchor in the returned listing. For example, <a
                    // href="x">Sales.RPT</a> gives "Sales.RPT", which is kept because the
                    // extension test ignores case.
                    string regexStr = "<a.*?>(?<item>.*?)</a>";
                    Regex regex = new Regex(regexStr, RegexOptions.IgnoreCase | RegexOptions.Multiline);

                    MatchCollection mc = regex.Matches(content);

                    IList<string> styles = new List<string>();
                    foreach (Match ma in mc)
                    {
                        string style = ma.Groups["item"].ToString();
                        // Duplicate names are dropped, and only names ending in .rpt are kept.
                        if (!styles.Contains(style) && style.ToLower().EndsWith(".rpt"))
                        {
                            styles.Add(style);
                        }
                    }
                    this.Dispatcher.BeginInvoke(new Action(delegate()
                                                               {
                                                                   allTemplates.DataSource = styles;
                                                               }));
                }
                catch
                {
                }
            }, null);
        }

        private void btnDownload(object sender, EventArgs e)
        {
            if(this.allTemplates.SelectedIndex == -1)
            {
                MessageBox.Show("请选择需要下载的样式！");
                return ;
            }
            MessageBox.Ask("下载后是否立即加载?", new string[] { "是", "否", "取消" }, result =>
            {
                // Cleared on every answer so a path saved earlier does not carry over into this
                // download.
                fileName = string.Empty;
                string downloadFilePath = filePath + this.allTemplates.Items[this.allTemplates.SelectedIndex].Text;
                // Result 1 asks for a save path and result 2 cancels. Any other result downloads
                // with fileName empty, so the template is loaded. If the save dialog is cancelled,
                // fileName also stays empty, and the downloaded template is loaded instead of
                // saved.
                if (result == 1)
                {
                    SaveFileDialog sfd = new SaveFileDialog();
                    sfd.Filter = "rpt Files | *.rpt";
                    sfd.DefaultExt = "rpt";
                    if (sfd.ShowDialog() == true)
                    {
                        fileName = sfd.FullName;
                    }
                }                
                if (result != 2)
                    Download(downloadFilePath);
            }); 
        }
        private void Download(string downloadFilePath)
        {
            WebRequest request = WebRequest.Create(downloadFilePath);
            request.BeginGetResponse(responseAsyncCallBack =>
            {
                try
                {
                    WebResponse response = request.EndGetResponse(responseAsyncCallBack);
                    Stream streamResult = response.GetResponseStream();
                    streamResult.Seek(0, 0);
                    StreamReader sr = new StreamReader(streamResult);
                    string content = sr.ReadToEnd();
                    this.Dispatcher.BeginInvoke(new Action(delegate()
                                                               {
                                                                 // fileName is read when this delegate runs on the UI
                                                                 // thread, so it reflects the choice made in
                                                                 // btnDownload.
                                                                 if(!string.IsNullOrEmpty(this.fileName))
                                                                 {
                                                                     ReportService.Instance.SaveTextFile(this.fileName, content);
                                                                     MessageBox.Show("下载完成!");
                                                                 }
                                                                 else 
                                                                 {
                                                                     DoLoadTemplate(content);
                                                                 }
                                                               }));
                }
                catch (Exception)
                {
                    // Any failure while requesting or reading is reported on the UI thread with
                    // one generic message.
                    this.Dispatcher.BeginInvoke(new Action(delegate()
                                                               {
                                                                   MessageBox.Show("下载失败!");
                                                               }));
                }
            }, null);
        }

        /// <summary>
        /// Deserializes the template and runs these checks in order: page count, report kind,
        /// grouping fields, charts in a single-table dataset, and the master-detail flag. The first
        /// failing check shows its message and returns before DesignForm.LoadStyle, so the design
        /// is left untouched. Any exception, including a failed deserialize or a missing design
        /// form, ends in the generic failure message.
        /// </summary>
        internal void DoLoadTemplate(string style)
        {
            try
            {
                var serializer = new XmlSerializer();
                var rptTemplate = serializer.Deserialize<Elements.Report>(style);
                if(!(Engine.Instance.Template.Pages.Count == rptTemplate.Pages.Count))
                {
                    MessageBox.Show("下载的模板和页面要求的模板类型不同，加载失败！");
                    return ;
                }
                //设置的分单字段拆分的情况判断
                var names = Engine.Instance.Dataset.GetDetailFields();
                bool exists = false;
                StringBuilder sb = new StringBuilder();
                //报表类型一致性判断
                if (rptTemplate.ReportKind != Engine.Instance.Template.ReportKind)
                {
                    MessageBox.Show(string.Format("下载的报表类型为{0}，实际需要的报表类型为{1}，请确认下载报表类型与实际类型相同后再下载!",
                                                  GetReportName(rptTemplate.ReportKind),
                                                  GetReportName(Engine.Instance.Template.ReportKind)));
                    return;
                }
                // Collects every page grouping field missing from the current detail fields. For
                // example, missing "Region" and "Dept" produce "Region,Dept" once the trailing
                // comma is trimmed.
                foreach (var page in rptTemplate.Pages)
                {
                    if (page.GroupingField != null &&
                        !string.IsNullOrEmpty(page.GroupingField.FieldName) &&
                        !names.Contains(page.GroupingField.FieldName))
                    {
                        sb.Append(page.GroupingField.FieldName + ',');
                        exists = true;
                    }
                }
                if (exists)
                {
                    MessageBox.Show(string.Format("分单字段[{0}]在下载的模板中没有找到，该模板不能被加载", sb.ToString().TrimEnd(',')));
                    return;
                }                
                //数据源判断
                //数据源只有一个时候，不允许导入图表类型的模板

                if (Engine.Instance.Dataset.DataSet.Tables.Count == 1)
                {
                    bool exist = false;
                    foreach (Elements.Page page in rptTemplate.Pages)
                    {
                        foreach (Elements.ReportElement ele in page.Elements)
                        {
                            if (ele is Elements.ChartElement) exist = true;
                        }
                        if (exist) break;
                    }

                    if (exist)
                    {
                        MessageBox.Show(string.Format("导入的报表样式中包含图表控件，而当前报表数据源不支持图表控件!"));
                        return;
                    }
                }
                //主从关系一致性判断
                if (Engine.Instance.Dataset.IsAssociateDataSet != rptTemplate.IsAssociateDataSet)
                {
                    string tooltip = Engine.Instance.Dataset.IsAssociateDataSet ? "下载的报表数据源不是主从关系与当前报表数据源类型不一致,不允许加载!" : "下载的报表数据源是主从关系与当前报表数据源类型不一致,不允许加载!";
                    MessageBox.Show(tooltip);
                    return;
                }
                // The remaining flags are copied to the live template only after LoadStyle
                // succeeds.
                DesignForm.LoadStyle(rptTemplate);
                Engine.Instance.Template.IsOverPrint = rptTemplate.IsOverPrint;
                Engine.Instance.Template.IsAssociateDataSet = rptTemplate.IsAssociateDataSet;
                Engine.Instance.Template.PageSettings.IsShowHeaderInPage = rptTemplate.PageSettings.IsShowHeaderInPage;
                Engine.Instance.Template.PageSettings.IsShowTotalInPage = rptTemplate.PageSettings.IsShowTotalInPage;
                Close();
            }
            catch (Exception)
            {
                MessageBox.Show("导入文件不能被加载成功！");
            }
        }

        ///   转换报表样式名称   
        private string GetReportName(Elements.ReportKind reportType)
        {
            string reportName = "";

            switch (reportType)
            {
                case Elements.ReportKind.AcountReport:
                    reportName = "凭证报表"; break;
                case Elements.ReportKind.DetailSpliteColumnReport:
                    reportName = "明细分栏报表"; break;
                case Elements.ReportKind.LabelReport:
                    reportName = "标签报表"; break;
                case Elements.ReportKind.StandardReport:
                    reportName = "标准报表"; break;
                case Elements.ReportKind.OverprintReport:
                    reportName = "套打报表"; break;
                default:
                    throw new Exception(string.Format("位置的报表类型", ""));
            }
            return reportName;
        }

        internal Design DesignForm
        {
            get
            {
                // Returns the first MDI form named "TestDesign". If none exists it throws
                // AbortException; a form with that name that is not a Design comes back as null.
                Form[] forms = PageManager.MDIForms;
                foreach (Form form in forms)
                {
                    if (((System.Windows.FrameworkElement)form).Name.Equals("TestDesign"))
                    {
                        return form as Design;
                    }
                }
                throw new AbortException("请先打开设计页面!");
            }

        }


        private void BeginDownLoad()
        {

            // Requests one fixed template file and passes the request itself as the async state so
            // that RespCallback can finish it.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(filePath + "经营历程.rpt");
            IAsyncResult r = request.BeginGetResponse(new AsyncCallback(RespCallback), request);
        }

        private void RespCallback(IAsyncResult asynchronousResult)
        {

            // The request is recovered from AsyncState to end the call. The body is then saved to
            // fileName on the UI thread.
            HttpWebRequest myHttpWebRequest = (HttpWebRequest)asynchronousResult.AsyncState;
            HttpWebResponse response = (HttpWebResponse)myHttpWebRequest.EndGetResponse(asynchronousResult);
            Stream streamResult = response.GetResponseStream();
            StreamReader sr = new StreamReader(streamResult);
            string content = sr.ReadToEnd();
            this.Dispatcher.BeginInvoke(new Action(delegate()
                                            {
                                                ReportService.Instance.SaveTextFile(this.fileName, content);
                                                MessageBox.Show("下载完成!");
                                            }));

        }
    }
}
