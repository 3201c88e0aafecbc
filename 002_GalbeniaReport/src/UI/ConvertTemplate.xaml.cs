/*
 * Dialog that upgrades an old .mdb template file into report styles of the current template. The
 * user picks the file and a style name. DoConvert then finds the open design form, validates the
 * input through DoCheck, asks ReportService for the converted templates and adds each one as a
 * style on the design form. Saving the template store is queued on the dispatcher, and the dialog
 * closes only when conversion succeeds; failures surface as AbortException messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using Galbenia.Windows.Controls;
using Galbenia.Report.Kernel;

using Galbenia.Silverlight.Extensions;
using Galbenia.Report.Controls.Internal;
using Galbenia.Report.UI;

using Galbenia.Windows.Common;
using Galbenia.Report.Elements;
using Galbenia.Serialization.Xml;

namespace Galbenia.Report.UI
{
    public partial class ConvertTemplate : Form
    {
        public ConvertTemplate()
        {
            InitializeComponent();
        }

        private void DoChooseFile(object sender, System.EventArgs e)
        {
            Galbenia.Report.Controls.Internal.OpenFileDialog dlg = new Galbenia.Report.Controls.Internal.OpenFileDialog();
            dlg.Filter = "mdb Files | *.mdb";
            bool? result = dlg.ShowDialog();
            // The path is copied only when the dialog returns true; a cancelled or null result
            // leaves the text box unchanged.
            if (result.GetValueOrDefault() && result.HasValue)
            {
                this.oldTemplateFilePath.Text = dlg.FullName;
            }
        }

        private void DoConvert(object sender, System.EventArgs e)
        {
            Design DesignForm = null;
            // If several forms are named "TestDesign", the loop keeps the last one. If there are
            // none, DesignForm stays null and DoCheck aborts.
            foreach (Form f in PageManager.MDIForms)
            {
                if (f.Name.Equals("TestDesign"))
                {
                    DesignForm = f as Design;
                }
            }

            // Validation runs outside the try so that its specific AbortException messages reach
            // the user instead of being replaced by the generic failure message below.
            DoCheck(DesignForm);
            try
            {
                string[] templates = ReportService.Instance.ConvertTemplate(this.oldTemplateFilePath.Text, Engine.Instance.TemplateName);
                // An empty result, or an empty first entry, means there is nothing to upgrade. A
                // message is shown and the method returns without closing the dialog.
                if (templates.Length == 0 || string.IsNullOrEmpty(templates[0]))
                {
                    Galbenia.Windows.Common.MessageBox.Show("不存在需要升级的样式!");
                    return;
                }
                bool overwrite = false;
                // The first style takes the entered name and later ones append their index:
                // "Sales" with three templates gives "Sales", "Sales1" and "Sales2". The overwrite
                // flag is true only on the final call.
                for (int i = 0; i < templates.Length; i++)
                {
                    string sName = this.styleName.Text;
                    if (i == templates.Length - 1) overwrite = true;
                    if (i != 0) sName += i.ToString();
                    DesignForm.CreateNewReportStyle(templates[i], sName,overwrite);
                }
                // Saving and clearing HasEdited are queued on the UI dispatcher, so they run after
                // this handler finishes rather than inside it.
                Dispatcher.BeginInvoke(() =>
                    {
                        Engine.Instance.FileTemplateStore.SaveTemplate();
                        Engine.Instance.Template.HasEdited = false;
                    });
            }
            catch (Exception)
            {
                throw new Galbenia.Common.AbortException("样式升级失败!");
            }
            this.Close();
        }

        /// <summary>
        /// Checks run in order and the first failure throws: an open design form, a chosen file, a
        /// non-empty style name, a name not already among the template's styles, and a template
        /// with no more than one page.
        /// </summary>
        private void DoCheck(Design DesignForm)
        {
            if (DesignForm == null) throw new Galbenia.Common.AbortException("请先打开设计页面!");
            if (string.IsNullOrEmpty(this.oldTemplateFilePath.Text))
            {
                throw new Galbenia.Common.AbortException("请选择需要升级的模板文件!");
            }
            if (string.IsNullOrEmpty(this.styleName.Text))
            {
                throw new Galbenia.Common.AbortException("请输入样式的名称!");
            }
            TemplateStyleInfoCollection styles = Engine.Instance.FileTemplateStore.TemplateInfo.Styles;
            if (styles.Contains(this.styleName.Text))
            {
                throw new Galbenia.Common.AbortException("已经存在同名的样式，请修改!");
            }

            if (Engine.Instance.Template.Pages.Count > 1)
            {
                throw new Galbenia.Common.AbortException("不存在需要升级的样式");
            }
        }

        private void LoadTemplate(string template)
        {
            XmlSerializer serializer = new XmlSerializer();
            Galbenia.Report.Elements.Report report = serializer.Deserialize<Galbenia.Report.Elements.Report>(template);
            DesignForm.LoadStyle(report);
            Engine.Instance.Template.PageSettings.IsShowHeaderInPage = report.PageSettings.IsShowHeaderInPage;
            Engine.Instance.Template.PageSettings.IsShowTotalInPage = report.PageSettings.IsShowTotalInPage;
        }

        /// <summary>
        /// Returns the first open form named "TestDesign" and throws AbortException when none is
        /// open, so it never returns null for a missing form.
        /// </summary>
        internal Design DesignForm
        {
            get
            {
                foreach (Form f in PageManager.MDIForms)
                {
                    if (f.Name.Equals("TestDesign"))
                    {
                        return f as Design;
                    }
                }
                throw new Galbenia.Common.AbortException("请先打开设计页面!");
            }
        }
    }
}
