namespace Galbenia.Report.Elements
{
    using System;

    using Galbenia.Report.Kernel;
    using Galbenia.Serialization.Xml;
    using Galbenia.Windows.Common;

    public class FileTemplateStore
    {
        /// <summary>
        /// xml file path
        /// </summary>
        private const string STR_XML_PATH = "rwx\\";
        /// <summary>
        /// xml index file name
        /// </summary>
        private const string STR_INDEX_FILE_NAME = "styles.idx";
        /// <summary>
        /// template file extension
        /// </summary>
        private const string STR_TEMPLATE_FILE_EXP = ".rpt";

        /// <summary>
        /// Initializes a new instance of the <see cref="FileTemplateStore"/> class.
        /// </summary>
        /// <param name="templateName">Name of the template.</param>
        public FileTemplateStore(string templateName)
        {
            this.CurrentTemplateName = templateName;
        }

        private string currentTemplateName;
        /// <summary>
        /// Gets Name of the current template.
        /// </summary>
        /// <value>Name of the current template.</value>
        internal string CurrentTemplateName
        {
            get
            {
                return this.currentTemplateName;
            }
            set
            {
                // Setting the same name does not reload. Any other value, including the one passed
                // to the constructor, reads the index and the style files right away.
                if (this.currentTemplateName == value) return;
                this.currentTemplateName = value;
                this.ReadTemplate();
            }
        }

        /// <summary>
        /// Gets the template info.
        /// </summary>
        /// <value>The template info.</value>
        private TemplateInfo templateInfo;

        /// <summary>
        /// Gets the template info.
        /// </summary>
        /// <value>The template info.</value>
        public TemplateInfo TemplateInfo
        {
            get { return templateInfo; }
        }

        /// <summary>
        /// Gets the current style.
        /// </summary>
        /// <value>The current style.</value>
        internal Report CurrentStyle
        {
            get
            {
                // A missing or unreadable style gives Report.DefaultInstance rather than throwing,
                // because DeSerializeReport catches the error.
                return DeSerializeReport(this.TemplateInfo.CurrentStyle.StyleContent);
            }
        }

        /// <summary>
        /// Gets the styls IDX path.
        /// </summary>
        /// <returns></returns>
        private static string IndexFilePath
        {
            get
            {
                string filename = "rwx\\styles.idx";
                return filename;
            }
        }

        /// <summary>
        /// Gets the serializer.
        /// </summary>
        /// <value>The serializer.</value>
        private static XmlSerializer serializer = new XmlSerializer();
        /// <summary>
        /// Gets the serializer.
        /// </summary>
        /// <value>The serializer.</value>
        private static XmlSerializer Serializer
        {
            get { return serializer; }
        }

        /// <summary>
        /// Gets the default style info.
        /// </summary>
        /// <value>The default style info.</value>
        private static TemplateStyleInfo DefaultStyleInfo
        {
            get
            {
                TemplateStyleInfo styleInfo = new TemplateStyleInfo
                {
                    StyleName = "基本样式",
                    StyleIndex = 0,
                    StyleContent = Serializer.Serialize(Report.DefaultInstance),
                };
                styleInfo.StyleName = UIUtils.ConvertLanguage(styleInfo.StyleName);
                return styleInfo;
            }
        }

        private static IReportService ReportService
        {
            get
            {
                return Galbenia.BaseOcx.Common.ReportService.Instance;
            }
        }

        /// <summary>
        /// Reads the template.
        /// </summary>
        internal void ReadTemplate()
        {
            this.templateInfo = ReadTemplate(this.currentTemplateName);
        }

        /// <summary>
        /// Saves the template.
        /// </summary>
        internal void SaveTemplate()
        {
            SaveTemplate(this.TemplateInfo);
        }
        /// <summary>
        /// Gets the style.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        internal Report GetStyle(int index)
        {
            string styleContent = this.TemplateInfo.Styles[index].StyleContent;
            return DeSerializeReport(styleContent);
        }

        /// <summary>
        /// Saves the style.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="index">The index.</param>
        internal void SaveStyle(Report report, int index)
        {
            this.TemplateInfo.Styles[index].StyleContent = Serializer.Serialize(report);
        }

        /// <summary>
        /// Saves the style.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="styleName">Name of the style.</param>
        /// <param name="index">The index.</param>
        private void SaveStyle(Report report, string styleName, int index)
        {
            TemplateStyleInfo styleInfo = this.TemplateInfo.Styles[index];
            styleInfo.StyleName = styleName;
            styleInfo.StyleContent = Serializer.Serialize(report);
        }

        /// <summary>
        /// Sets the style.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="styleName">Name of the style.</param>
        /// <param name="index">The index.</param>
        internal void SetStyle(Report report, string styleName, int index)
        {
            // Any failure to save, such as an index past the end of the list, falls back to
            // appending a new style under the same name.
            try
            {
                this.SaveStyle(report, styleName, index);
            }
            catch
            {
                this.Appendstyle(report, styleName);
            }
        }

        /// <summary>
        /// Appendstyle the specified style name.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="styleName">Name of the style.</param>
        internal void Appendstyle(Report report, string styleName)
        {
            TemplateStyleInfo styleInfo = new TemplateStyleInfo
            {
                StyleIndex = this.TemplateInfo.Styles.Count,
                StyleName = styleName,
                StyleContent = Serializer.Serialize(report)
            };
            this.TemplateInfo.Styles.Add(styleInfo);
        }

        /// <summary>
        /// Reads the template.
        /// </summary>
        /// <param name="templateName">Name of the template.</param>
        /// <returns>the template info.</returns>
        private static TemplateInfo ReadTemplate(string templateName)
        {
            //
            // styles.idx
            //
            TemplatesIndex index = GetTemplateIndex();
            //
            // find template
            //
            TemplateInfo templateInfo = new TemplateInfo();

            // A template not listed in the index is returned with only the default style. It is
            // not written to disk until SaveTemplate is called.
            if (!index.Templates.TryGetTemplateInfo(templateName, out templateInfo))
            {
                templateInfo = new TemplateInfo
                {
                    TemplateName = templateName
                };

                TemplateStyleInfo styleInfo = FileTemplateStore.DefaultStyleInfo;

                templateInfo.Styles.Add(styleInfo);
                return templateInfo;
            }

            ReadStyleContent(templateInfo);
            return templateInfo;
        }

        /// <summary>
        /// Saves the template.
        /// </summary>
        /// <param name="templateInfo">The template info.</param>
        private static void SaveTemplate(TemplateInfo templateInfo)
        {
            TemplatesIndex tempIndex = GetTemplateIndex();
            // The old template's style files that are no longer used are deleted after the new ones
            // and the index are written, so style files that are no longer used do not remain.
            TemplateInfo oldTemplateInfo = null;
            if (tempIndex.Templates.Contains(templateInfo.TemplateName))
            {
                oldTemplateInfo = tempIndex.Templates[templateInfo.TemplateName];
            }
            // The index is saved after the style files, so a failure while writing the style files
            // leaves the previous index on disk.
            tempIndex.Templates[templateInfo.TemplateName] = templateInfo;
            SaveStyleContent(templateInfo);
            SaveTemplateIndex(tempIndex);
            if (oldTemplateInfo != null)
            {
                DeleteStyleFile(templateInfo, oldTemplateInfo);
            }
        }

        /// <summary>
        /// Gets the template index.
        /// </summary>
        /// <returns></returns>
        private static TemplatesIndex GetTemplateIndex()
        {
            TemplatesIndex index;
            string content = ReportService.LoadTextFile(IndexFilePath);
            // A missing or empty index file is treated as an empty index rather than as an error.
            if (string.IsNullOrEmpty(content))
            {
                index = new TemplatesIndex();
            }
            else
                index = Serializer.Deserialize<TemplatesIndex>(content);
            return index;
        }

        /// <summary>
        /// Saves the template index.
        /// </summary>
        /// <param name="templatesIndex">Index of the templates.</param>
        private static void SaveTemplateIndex(TemplatesIndex templatesIndex)
        {
            ReportService.SaveTextFile(IndexFilePath, Serializer.Serialize(templatesIndex));
        }

        /// <summary>
        /// Deletes the style file.
        /// </summary>
        /// <param name="templateInfo">The template info.</param>
        /// <param name="oldTemplateInfo">The old template info.</param>
        private static void DeleteStyleFile(TemplateInfo templateInfo, TemplateInfo oldTemplateInfo)
        {
            foreach (TemplateStyleInfo styleInfo in oldTemplateInfo.Styles)
            {
                string filename = GetStylePath(templateInfo, styleInfo);
                bool inUse = false;
                foreach (TemplateStyleInfo newStyleInfo in templateInfo.Styles)
                {
                    if (GetStylePath(templateInfo, newStyleInfo) == filename)
                    {
                        inUse = true;
                    }
                }
                if (inUse)
                {
                    continue;
                }
                ReportService.DeleteTextFile(filename);
            }
        }

        /// <summary>
        /// Reads the style content.
        /// </summary>
        /// <param name="templateInfo">The template info.</param>
        private static void ReadStyleContent(TemplateInfo templateInfo)
        {
            foreach (TemplateStyleInfo styleInfo in templateInfo.Styles)
            {
                string filename = GetStylePath(templateInfo, styleInfo);
                string content = ReportService.LoadTextFile(filename);
                if (string.IsNullOrEmpty(content))
                {
                    // A missing or empty style file is loaded as the default report, so reading a
                    // template never returns an empty style.
                    content = DefaultStyleContent;
                }
                styleInfo.StyleContent = content;
            }
        }

        /// <summary>
        /// Saves the style content.
        /// </summary>
        /// <param name="templateInfo">The template info.</param>
        private static void SaveStyleContent(TemplateInfo templateInfo)
        {
            foreach (TemplateStyleInfo styleInfo in templateInfo.Styles)
            {
                string filename = GetStylePath(templateInfo, styleInfo);
                ReportService.SaveTextFile(filename, styleInfo.StyleContent);
            }
        }

        /// <summary>
        /// Gets the default style content.
        /// </summary>
        /// <value>The default style content.</value>
        private static string DefaultStyleContent
        {
            get { return Serializer.Serialize(Report.DefaultInstance); }
        }

        /// <summary>
        /// Gets the styls IDX path.
        /// </summary>
        /// <returns></returns>
        private static string GetStylsIdxPath()
        {
            string filename = "rwx\\styles.idx";
            return filename;
        }

        /// <summary>
        /// Gets the style path.
        /// </summary>
        /// <param name="templateInfo">The template info.</param>
        /// <param name="style">The style.</param>
        /// <returns></returns>
        private static string GetStylePath(TemplateInfo templateInfo, TemplateStyleInfo style)
        {
            // Style 0 uses the bare template name, and the others add their index. For example,
            // template "A" gives rwx\A.rpt for style 0 and rwx\A.2.rpt for style 2.
            string filename = STR_XML_PATH + templateInfo.TemplateName 
                + (style.StyleIndex == 0 ? "" : "." + style.StyleIndex)
                + STR_TEMPLATE_FILE_EXP;

            return filename;
        }

        /// <summary>
        /// Gets the style path.
        /// </summary>
        /// <param name="styleName">Name of the style.</param>
        /// <returns></returns>
        internal static string GetStylePath(string styleName)
        {
            string filename = STR_XML_PATH + styleName + STR_TEMPLATE_FILE_EXP;
            return filename;
        }

        /// <summary>
        /// Serializers report.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <returns></returns>
        internal static string SerializerReport(Report report)
        {
            return Serializer.Serialize(report);
        }
        /// <summary>
        /// Des serialize report.
        /// </summary>
        /// <param name="styleContent">Content of the style.</param>
        /// <returns></returns>
        internal static Report DeSerializeReport(string styleContent)
        {
            // Empty content and content that cannot be parsed both give the default report, so
            // callers never receive null.
            if (string.IsNullOrEmpty(styleContent))
            {
                return Report.DefaultInstance;
            }
            else
                try
                {
                    return Serializer.Deserialize<Report>(styleContent);
                }
                catch
                {
                    return Report.DefaultInstance;
                }
        }
    }
}
