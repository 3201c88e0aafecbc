/*
 * Implements a formatting toolbar for an XWRichTextBox. OnApplyTemplate finds the named template
 * parts, fills the font boxes from FontManager and hooks each control to a handler. Each
 * formatting handler puts one keyed value into a hash and passes it to
 * RichTextBox.ApplyMenuHandle; images and tables are passed as objects. A caret focus change
 * copies the caret's formatting back into the toolbar. RichTextBox must be set before the template
 * is applied, and OnLineEditer before the color button is used.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Galbenia.Collections;
using Galbenia.Net;
using Galbenia.Windows.Common;
using System.Windows.Resources;
using Galbenia.Windows.Controls;
namespace Galbenia.Windows.Controls
{
    public class XWOnlineEditerMenu : Control, IApproach
    {
        public XWOnlineEditerMenu()
        {
            DefaultStyleKey = typeof(XWOnlineEditerMenu);
        }
        private Canvas startCanvas;       
        private ToolBarButton openImage;
        private ToolBarButton insertTable;
        private ComboBox fontfamily;
        private ComboBox fontsize;
        private ToolBarButton fontColorToolBar;
        private Line fontColor;
        private ToolBarButton fontBold;
        private ToolBarButton fontItalic;
        private ToolBarButton underline;
        /// <summary>
        /// Created in code, not taken from the template. It is shown by adding it to the editor's
        /// canvas and hidden by removing it.
        /// </summary>
        private ColorSelector selector;
        private XWRichTextBox richTextBox;
        private XWOnlineEditer onLineEditer;
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Each part is fetched with as, so a template missing one of these names leaves a null
            // field, and the later property sets or event hooks throw.
            this.startCanvas = this.GetTemplateChild("startCanvas") as Canvas;
            selector = new ColorSelector();
            this.openImage = this.GetTemplateChild("openImage") as ToolBarButton;
            this.insertTable = this.GetTemplateChild("inserttable") as ToolBarButton;
            this.fontfamily = this.GetTemplateChild("fontfamily") as ComboBox;
            this.fontfamily.DataSource = FontManager.FontNames;
            this.fontfamily.SelectedIndex = 0;
            this.fontsize = this.GetTemplateChild("fontsize") as ComboBox;
            this.fontsize.DataSource = FontManager.FontSizes;
            this.fontsize.SelectedIndex = 0;
            this.fontColorToolBar = this.GetTemplateChild("color") as ToolBarButton;
            this.fontColor = this.GetTemplateChild("fontcolor") as Line;
            this.fontBold = this.GetTemplateChild("fontbold") as ToolBarButton;
            this.fontItalic = this.GetTemplateChild("fontitalic") as ToolBarButton;
            this.underline = this.GetTemplateChild("underline") as ToolBarButton;      
            // Handlers are attached only after both initial selections of index 0 are set, so any
            // change raised during that setup reaches no handler.
            this.fontfamily.Change += new EventHandler(this.FontfamilyChange);
            this.fontsize.Change += new EventHandler(this.FontsizeChange);
            this.openImage.Click += new EventHandler(this.OpenToolBarClick);
            this.insertTable.Click += new EventHandler(this.InsertTableClick);
            this.fontColorToolBar.Click += new EventHandler(this.FontColorClick);
            this.fontBold.Click += new EventHandler(this.FontBoldClick);
            this.fontItalic.Click += new EventHandler(this.FontItalicClick);
            this.underline.Click += new EventHandler(this.UnderlineClick);          
            this.selector.ColorSelectorChange += new EventHandler(this.SelectorColorSelectorChange);
            // This reads RichTextBox during template setup, so it must already be assigned. Each
            // focus change then copies the focused control's bold, italic and underline state into
            // the toggle buttons.
            this.RichTextBox.Caret.FocusControlChanged += (sender, e) =>
            {
                this.fontBold.IsChecked = this.RichTextBox.Caret.InnerControl.GetFontBold() == FontWeights.Bold;
                this.fontItalic.IsChecked = this.RichTextBox.Caret.InnerControl.GetFontItalic() == FontStyles.Italic;
                this.underline.IsChecked = this.RichTextBox.Caret.InnerControl.GetFontUnderline()==null ? false : true;
                // Selects the first size entry equal to the caret's size, so a size found at index
                // 3 selects index 3. If nothing matches, the previous selection stays.
                for(int i=0;i< FontManager.FontSizes.Length;i++)
                {
                    if (FontManager.FontSizes[i] == this.RichTextBox.Caret.InnerControl.GetFontSize())
                    {
                        this.fontsize.SelectedIndex = i;
                        break;
                    }
                }
                string[] names = FontManager.FontNames;
                // Display names are mapped through GetFontFamilyName before they are compared with
                // the caret family's Source. Only the first match is selected, and no match leaves
                // the selection unchanged.
                for (int i = 0; i < names.Length; i++)
                {
                    if (FontManager.GetFontFamilyName(names[i]) == this.RichTextBox.Caret.InnerControl.GetFontFamily().Source)
                    {
                        this.fontfamily.SelectedIndex = i;
                        break;
                    }
                }
            };
        }
       public XWRichTextBox RichTextBox
       {
           get
           {
               return richTextBox;
           }
           internal set
           {
               richTextBox = value;
           }
       }
       internal XWOnlineEditer OnLineEditer
       {
           get { return onLineEditer; }
           set { onLineEditer = value; }
       }
        private void OpenToolBarClick(object sender, EventArgs e)
        {
            OpenFileDialog ofn = new OpenFileDialog();
            ofn.Filter = "*.jpg|*.jpg";
            // ShowDialog returns a nullable bool, so only an explicit true opens the file;
            // cancelling skips straight to resetting the button.
            if (ofn.ShowDialog() == true)
            {
                using (var stream = ofn.File.OpenRead())
                {
                    BitmapImage bmp = CreateImage(stream);
                    richTextBox.ApplyMenuHandle(bmp);
                }
            }
            // The button is unchecked whether or not a file was chosen.
            this.openImage .IsChecked = false;
        }
        private void InsertTableClick(object sender, EventArgs e)
        {
            XWTable table = new XWTable();            
            richTextBox.ApplyMenuHandle(table);
        }
        private void FontColorClick(object sender, EventArgs e)
        {
            // Works as a toggle. The palette is placed just below the color button in the editor
            // canvas's coordinates, then added if absent or removed if already shown.
            this.selector.IsShowColorPalette = true;
            var position= UIUtils.GetPosition(this.fontColorToolBar, this.OnLineEditer.EditerCanvas);
            this.selector.SetValue(Canvas.LeftProperty, position.X);
            this.selector.SetValue(Canvas.TopProperty, position.Y + this.fontColorToolBar.ActualHeight);
            if (this.OnLineEditer.EditerCanvas.Children.Contains(this.selector) == false)
            {
                this.OnLineEditer.EditerCanvas.Children.Add(this.selector);
            }
            else
            {
                this.OnLineEditer.EditerCanvas.Children.Remove(this.selector);
            }
        }
        private void FontBoldClick(object sender, EventArgs e)
        {
            IHashObject prox = new HashObject();
            // IsChecked is compared with true, so an unset state counts as off and sends Normal.
            // Italic and underline follow the same pattern; for underline, off sends null.
            prox.Add("bold",this.fontBold.IsChecked==true?FontWeights.Bold:FontWeights.Normal);
            richTextBox.ApplyMenuHandle(prox);
        }

        private void FontItalicClick(object sender, EventArgs e)
        {
            IHashObject prox = new HashObject();
            prox.Add("italic", this.fontItalic.IsChecked == true ? FontStyles.Italic : FontStyles.Normal);
            richTextBox.ApplyMenuHandle(prox);
        }
        private void UnderlineClick(object sender, EventArgs e)
        {
            IHashObject prox = new HashObject();
            prox.Add("underline",this.underline.IsChecked==true?TextDecorations.Underline:null);
            richTextBox.ApplyMenuHandle(prox);
         
        }
        private void FontsizeChange(object sender,EventArgs e)
        {
            IHashObject prox = new HashObject();
            prox.Add("fontsize", this.fontsize.Value);
            richTextBox.ApplyMenuHandle(prox);
        }
        private void FontfamilyChange(object sender, EventArgs e)
        {
            IHashObject prox = new HashObject();
            // A Value of "0" keeps the caret's current family. Any other entry maps the displayed
            // name to a family name through FontManager.
            FontFamily f = this.fontfamily.Value.ToString()=="0"? this.RichTextBox.Caret.FontFamily:new FontFamily(FontManager.GetFontFamilyName(this.fontfamily.Text));
            prox.Add("fontfamily",f);
            richTextBox.ApplyMenuHandle(prox);

        }
        private void SelectorColorSelectorChange(object sender, EventArgs e)
        {
            // Choosing a color closes the palette and unchecks its button, then applies the color
            // to both the sample line and the text.
            this.OnLineEditer.EditerCanvas.Children.Remove(this.selector);
            this.fontColorToolBar.IsChecked = false;
            fontColor.Stroke = selector.SelectedColor;
            IHashObject prox = new HashObject();
            prox.Add("fontcolor", selector.SelectedColor);
            richTextBox.ApplyMenuHandle(prox);
        }
        /// <summary>
        /// Builds the image from the caller's stream; the caller keeps ownership of the stream and
        /// disposes it.
        /// </summary>
        private static BitmapImage CreateImage(Stream stream)
        {   
                BitmapImage image = new BitmapImage();
                image.SetSource(stream);
                return image;          
        }

        #region IApproach 成员

        public object GetNewValue()
        {
            return null;
        }

        #endregion
    }
}
