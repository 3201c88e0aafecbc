/*
 * Form for editing the head, body and foot font settings of the file template store's FontStyle.
 * On construction it fills the three colour combo boxes from a fixed twelve-colour palette and
 * binds the font-name and font-size lists. It then copies every public property of the FontStyle
 * into a hash object that becomes the form's data source, turning double values into strings. On
 * commit it reads the form back, swaps in palette strings chosen by index for the colours, writes
 * matching keys back onto the FontStyle by reflection and finishes with DoOk.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Galbenia.Windows.Controls;
using Galbenia.Report.Controls.Internal;
using FontManager = Galbenia.Report.Controls.Internal.FontManager;
using Galbenia.Report.Elements;
using Galbenia.Report.Kernel;
using Galbenia.Windows.Common;
using Galbenia.Collections;


namespace Galbenia.Report.Themes
{
    public partial class ReportConfig : Galbenia.Windows.Controls.Form
    {
        /// <summary>
        /// This list and colorTextList run in parallel, twelve entries each: entry i of this one is
        /// the colour value and entry i of the other is its display name. LoadLineColor and
        /// DoCommit both depend on that shared index.
        /// </summary>
        private static string[] colorList = new string[] {"White","Black","#8B0000","Red","#FFA500","Yellow","#90EE90","Green","#ADD8E6","Blue","#00008B","#800080" };

        private static string[] colorTextList = new string[] { "白色", "黑色", "深红", "红色", "橙色", "黄色", "浅绿", "绿色", "浅蓝", "蓝色", "深蓝", "紫色", };

        /// <summary>
        /// Read once when the form is created; DataBind reads from this object and DoCommit writes
        /// the edited values back into it.
        /// </summary>
        Galbenia.Report.Elements.FontStyle fontStyle = Engine.Instance.FileTemplateStore.TemplateInfo.FontStyle;
        
        public ReportConfig()
        {
            InitializeComponent();
            DataBind();
            // Queued on the dispatcher instead of called directly, so setting setup.IsEnabled from
            // the IsUseConfig check box happens after the constructor has finished.
            this.Dispatcher.BeginInvoke(() => DoUseConfig(null, null));
        }

        private void DataBind()
        {
            LoadLineColor(HeadFontColor, fontStyle.HeadFontColor);
            LoadLineColor(BodyFontColor, fontStyle.BodyFontColor);
            LoadLineColor(FootFontColor, fontStyle.FootFontColor);
            LoadFontStyle();
            LoadFontSize();
            this.DataSource = ConvertToIHashObject(fontStyle);
        }

        public Galbenia.Collections.IHashObject ConvertToIHashObject(object obj)
        {
            PropertyInfo[] prs = obj.GetType().GetProperties();
            Galbenia.Collections.IHashObject hash = new Galbenia.Collections.HashObject();
            foreach (PropertyInfo pr in prs)
            {
                // The type is matched by its full name. Only System.Double properties are stored
                // as text, for example 12.0 becomes "12"; every other value is stored as the
                // object itself.
                if (pr.PropertyType.ToString() == "System.Double")
                    hash[pr.Name] = pr.GetValue(obj, null).ToString();
                else
                    hash[pr.Name] = pr.GetValue(obj, null);

            }
            return hash;
        }

        public static void LoadLineColor(Galbenia.Windows.Controls.ComboBox cb, string standerColor)
        {
            // Items are appended, so the combo index equals the palette index only if the box
            // starts empty. An item is preselected only when standerColor equals a palette string
            // exactly, so "red" would select nothing.
            for (int i = 0; i < colorList.Length; i++)
            {
                Galbenia.Windows.Controls.Label lb = new Galbenia.Windows.Controls.Label();
                lb.Foreground = ColorUtils.CreateSolidColorBrush(colorList[i]);
                lb.Text = colorTextList[i];
                Galbenia.Windows.Controls.ComboBoxItem cbi = new Galbenia.Windows.Controls.ComboBoxItem();
                cbi.Height = 20;
                cbi.Content = lb;
                if(standerColor == colorList[i])
                    cbi.IsSelected = true;
                cb.Items.Add(cbi);
            }
        }

        private void LoadFontStyle()
        {
            HeadFontStyle.DataSource = ConvertToDataSource<string>(FontManager.FontNames);
            BodyFontStyle.DataSource = ConvertToDataSource<string>(FontManager.FontNames);
            FootFontStyle.DataSource = ConvertToDataSource<string>(FontManager.FontNames);
        }

        private Galbenia.Collections.HashObjectList ConvertToDataSource<T>(T[] objs)
        {
            Galbenia.Collections.HashObjectList hashObjectList = new Galbenia.Collections.HashObjectList();
            foreach (T obj in objs)
            {
                IHashObject hashObject = new HashObject();
                // Name and value both hold the same converted text; for font sizes the int is
                // turned into text first, so 12 is passed on as "12".
                hashObject["name"] = UIUtils.ConvertLanguage(obj.ToString());
                hashObject["value"] = UIUtils.ConvertLanguage(obj.ToString());
                hashObjectList.Add(hashObject);
            }
            return hashObjectList;
        }

        private void LoadFontSize()
        {
            HeadFontSize.DataSource = ConvertToDataSource<System.Int32>(FontManager.FontSizes);
            BodyFontSize.DataSource = ConvertToDataSource<System.Int32>(FontManager.FontSizes);
            FootFontSize.DataSource = ConvertToDataSource<System.Int32>(FontManager.FontSizes);
        }
        private void DoCommit(object sender, EventArgs e)
        {
            IHashObject ihash = base.SaveData();
            // The combo items hold labels rather than colour values, so the colour is looked up in
            // the palette by the selected index; index 3 gives "Red". With no selection (index -1)
            // the current FontStyle colour is kept.
            ihash["HeadFontColor"] = HeadFontColor.SelectedIndex >= 0 ? colorList[HeadFontColor.SelectedIndex] : fontStyle.HeadFontColor;
            ihash["BodyFontColor"] = BodyFontColor.SelectedIndex >= 0 ? colorList[BodyFontColor.SelectedIndex] : fontStyle.BodyFontColor;
            ihash["FootFontColor"] = FootFontColor.SelectedIndex >= 0 ? colorList[FootFontColor.SelectedIndex] : fontStyle.FootFontColor;
            ConvertFromHashObject(fontStyle, ihash);
            DoOk();
        }

        private void ConvertFromHashObject(object obj,IHashObject data)
        {
            PropertyInfo[] prs = obj.GetType().GetProperties();
            foreach (PropertyInfo pr in prs)
            {
                // Only properties that have a matching key are written, and all others keep their
                // values; Double properties go through Convert.ToInt32 first.
                if (data.ContainsKey(pr.Name))
                {
                    if (pr.PropertyType.ToString() == "System.Double")
                        pr.SetValue(obj, Convert.ToInt32(data[pr.Name]), null);
                    else
                        pr.SetValue(obj, data[pr.Name], null);
                }
            }
        }

        private void DoUseConfig(object sender, EventArgs e)
        {
            setup.IsEnabled = IsUseConfig.IsChecked;
        }

    }
}
