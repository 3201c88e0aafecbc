/*
 * A dialog that stores the report editor's current style under a name in the template's style
 * list, either as a new style or over an existing one. DataBind lists the existing styles plus one
 * trailing entry, and selects that entry. On Ok, Sure_Click reads the name and uses the selected
 * position to choose between ModifyStyle and AppendStyle. Both serialize the editor's current
 * style report into the stored content.
 */
namespace Galbenia.Report.UI {
    using System.Linq;
    using Galbenia.Common;
    using Galbenia.Report.Controls;
    using Galbenia.Report.Elements;
    using Galbenia.Report.Kernel;
    using Galbenia.Windows.Common;
    using Galbenia.Windows.Controls;

    public partial class ReportStyleEdit {
        #region Fields

        private ReportEditor reportEditor;
        private FileTemplateStore fileTemplateStore;

        /// <summary>
        /// Initialize a new ReportStyleEdit instance.
        /// </summary>
        public ReportStyleEdit(FileTemplateStore fileTemplateStore, ReportEditor reportEditor) {
            InitializeComponent();
            // The Ok handler is attached before DataBind, so confirming always goes through
            // Sure_Click.
            Ok += this.Sure_Click;
            this.fileTemplateStore = fileTemplateStore;
            this.reportEditor = reportEditor;

            DataBind();
        }

        /// <summary>
        /// 获取模板
        /// </summary>
        public TemplateInfo TemplateInfo {
            get {
                return fileTemplateStore.TemplateInfo;
            }
        }

        public string TemplateName {
            get { return Engine.Instance.TemplateName; }
        }

        #endregion

        #region 页面事件

        /// <summary>
        /// 确认修改
        /// </summary>
        private void Sure_Click(object sender, System.EventArgs e) {
            var styleName = Descript.Text.Trim();
            if(string.IsNullOrEmpty(styleName))
                throw new AbortException("样式名称不能为空!");

            int index = Styles.SelectedIndex;
            TemplateStyleInfoCollection styles = fileTemplateStore.TemplateInfo.Styles;
            // Positions below the style count refer to existing styles. The trailing entry sits at
            // the count itself, so with three styles, index 3 appends a new one.
            if(Styles.SelectedIndex < styles.Count)
                ModifyStyle(styles, index, styleName);
            else AppendStyle(styles, styleName);
        }

        /// <summary>
        /// 添加一个样式
        /// </summary>
        private void AppendStyle(TemplateStyleInfoCollection styles, string styleName) {
            if(string.IsNullOrEmpty(styleName)) {
                MessageBox.Show("样式名称不能为空。");
                return;
            }
            // A duplicate name is reported and nothing is added, so names stay unique within the
            // collection.
            if(styles.Contains(styleName)) {
                MessageBox.Show("已经存在同名的样式，无法添加。");
                return;
            }

            var templateStyleInfo = new TemplateStyleInfo() {
                StyleName = styleName,
                StyleContent = FileTemplateStore.SerializerReport(reportEditor.GetCurrentStyleReport())
            };
            styles.Add(templateStyleInfo);
        }

        /// <summary>
        /// 修改一个样式
        /// </summary>
        private void ModifyStyle(TemplateStyleInfoCollection styles, int index, string styleName) {
            // This returns without changes when the trailing "new" entry is selected.
            if(index >= styles.Count)
                return;
            // The rename check is given the index, so the style's own current name presumably does
            // not count as a clash.
            if(!styles.CheckCanRename(index, styleName)) {
                MessageBox.Show("已经存在同名的样式，无法重命名。");
                return;
            }

            var templateStyleInfo = TemplateInfo.Styles[index];
            templateStyleInfo.StyleName = styleName;
            templateStyleInfo.StyleContent = FileTemplateStore.SerializerReport(reportEditor.GetCurrentStyleReport());
        }

        private void DataBind() {
            Styles.Items.Clear();

            foreach(var item in TemplateInfo.Styles) {
                Styles.Items.Add(new ListItem { Text = item.StyleDisplayName, Value = item });
            }
            // After the clear, this holds the number of style entries just added, which is the
            // trailing entry's position.
            int count = Styles.ItemCount;
            Styles.Items.Add(new ListItem { Text = count.ToString(), Value = count });
            Styles.SelectedIndex = count;

            // The list is hidden with the trailing entry selected, so by default a confirm
            // appends.
            Styles.IsVisible = false;
        }

        private void Styles_Change(object sender, System.EventArgs e) {
            // The trailing entry's value is an int, so the cast gives null and the name box is
            // left unchanged.
            var templateStyleInfo = Styles.Value as TemplateStyleInfo;
            if(templateStyleInfo == null)
                return;
            Descript.Text = templateStyleInfo.StyleName;
        }

        #endregion
    }
}
