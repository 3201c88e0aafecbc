/*
 * Shows a list of data items as images: one item at a time with a strip of buttons beneath it, or
 * all of them at once in a computed grid. The DataSource setter and Initialize both run DoInit,
 * which builds one Image per item, looks up template parts, shows the first image and builds the
 * buttons. Buttons, thumbnail clicks and Refresh all swap grid content through GridItemClear,
 * while currentImage, image and isShowAll record what is on screen for the Selected* properties. A
 * double click on the single image opens a modal ImageForm, and GetImages exposes every item's URL
 * and name for reports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using Galbenia.Collections;
using System.Windows.Input;
using Galbenia.Windows.Common;
using System.Windows.Media.Animation;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 图片浏览控件，图片可以自动缩放，可以多图浏览显示
    /// </summary>
    public class ImageViewer : Control, IReportControl, IMultiImageReportControl
    {

        private const string DOUBLE_CLICK_SHOW_IMAGE = "双击显示原图";  

        #region 声明变量

        private System.Windows.Controls.Image image;
        private System.Windows.Controls.Button button;
        private Grid grid;
        private Canvas canvas;

        /// <summary>
        /// 绑定客户端的字段
        /// </summary>
        private string dataValueField = null;
        private string dataTextField = null;
        private IList dataSource = null;
        /// <summary>
        /// Data item behind the image now shown; the Selected* properties read from it.
        /// </summary>
        private IHashObject currentImage = null;
        private UrlKind urlKind = UrlKind.Thumbnail;
        /// <summary>
        /// One Image per data item, built by DoInit; list index, data index and each image's Tag
        /// are the same number.
        /// </summary>
        private List<System.Windows.Controls.Image> images = null;
        /// <summary>
        /// One panel reused by every ShowAllImage call; GridItemClear empties its children, rows
        /// and columns before each reuse.
        /// </summary>
        private Grid gridAllImage = new Grid();
        private Style numericButtonStyle = null;
        /// <summary>
        /// How many buttons each inner panel holds, computed from the grid width; ImageMouseEvent
        /// uses it to find a button again.
        /// </summary>
        private int rowButtons = 1;
        /// <summary>
        /// True while the all-images grid is shown; SelectedItem and SelectedIndex then report no
        /// selection.
        /// </summary>
        private bool isShowAll = false;
        private bool reportVisible = true;

        private DoubleClickHelper doubleClickHelper;
        private string mz;
        #endregion

        #region ^_^ 属性

        /// <summary>
        /// 获取客户端数据源，必须是IList类型,原来类型使用IEnumerable，但此时没有Count属性
        /// </summary>
        public IList DataSource
        {
            get { return dataSource; }
            set
            {
                // True when a data source was already set, so the old images and grid cells must
                // be torn down and shown again.
                bool isFirst = this.dataSource != null;
                if (value == null)
                {
                    throw new Exception("DataSource Is null!");
                }
                if (value.Count == 0)
                {
                    throw new Exception("DataSource's Count is 0!");
                }
                if (isFirst)
                {
                    this.GridItemClear();
                    images.Clear();
                }
                // The new list must exist before DoInit, which appends one image per item to it.
                images = new List<System.Windows.Controls.Image>();
                dataSource = value;
                if (base.IsInitialized)
                {
                    this.DoInit();
                }
                if (isFirst && grid != null)
                {
                    // Refresh needs the template grid, which DoInit has only looked up if the
                    // control was already initialized.
                    Refresh(value);
                }
               

            }
        }

        public string SelectedImageUrl
        {
            get {
                return currentImage[dataValueField] == null ? null : currentImage[dataValueField].ToString();
            }
        }

        public string SelectedImageText
        {
            get
            {
                return currentImage[dataTextField] == null ? null : currentImage[dataTextField].ToString();
            }
        }

        public object SelectedItem
        {
            get {
                // In the all-images view no single item is selected, so null is returned.
                return isShowAll ? null : currentImage;
            }
        }

        public int SelectedIndex
        {
            get {
                // The shown image's Tag holds its data index; -1 stands for the all-images view.
                return isShowAll ? -1 : (int) image.Tag;
            }
        }

        public string DataValueField
        {
            get { return dataValueField; }
            set { dataValueField = value; }
        }

        public string DataTextField
        {
            get { return dataTextField; }
            set { dataTextField = value; }
        }
        public bool ReportVisible
        {
            get { return reportVisible; }
            set { reportVisible = value; }
        }

        public string ReportField { get => mz; set => mz = value; }
        string IReportControl.ReportText
        {
            get { return null; }
        }

        IList<ReportImageFieldInfo> IMultiImageReportControl.GetImages()
        {
            List<ReportImageFieldInfo> resultList = new List<ReportImageFieldInfo>();
            ReportImageFieldInfo info;
            foreach (IHashObject data in DataSource)
            {
                info = new ReportImageFieldInfo();
                // URLs are built with the same UrlKind the viewer uses, so a report gets the same
                // image variant as the screen.
                info.Url = UIUtils.GetImageUrl(data.GetValue<string>(DataValueField), this.urlKind);
                info.Name = data.GetValue<string>(DataTextField);
                resultList.Add(info);
            }
            return resultList;
        }
        #endregion

        #region 构造函数
        public ImageViewer()
        {
            // Sets the key used to find this control's default template, which must provide the
            // parts named grid, buttons, images and autoButton.
            DefaultStyleKey = typeof(ImageViewer);
            this.Padding = new Thickness(2, 0, 18, 0);
            // The helper gets the left-button events that ImageLeftMouseUp passes on in single
            // view and calls OnDoubleClick on a double click.
            this.doubleClickHelper = new DoubleClickHelper(this, OnDoubleClick);
            this.Background = new SolidColorBrush(Colors.Black);
        }
        #endregion





        protected override void Initialize()
        {
            base.Initialize();
            DoInit();
        }

        private void DoInit()
        {

            // Both field names must be set before any image is built, because each item is read
            // through them; otherwise MissingPropertyException is thrown.
            if (string.IsNullOrEmpty(dataValueField))
            {
                throw new MissingPropertyException("DataValueField");
            }

            if (string.IsNullOrEmpty(dataTextField))
            {
                throw new MissingPropertyException("DataTextField");
            }

            for (int i = 0; i < dataSource.Count; i++)
            {
                IHashObject data = dataSource[i] as IHashObject;

                System.Windows.Controls.Image img = new System.Windows.Controls.Image();
                img.Source = UIUtils.GetFormImageSource(this, data[this.dataValueField].ToString(), this.urlKind);
                img.Stretch = Stretch.Uniform;//显示设置为自动缩放
                ToolTipService.SetToolTip(img, "双击显示原图“" + data[dataTextField] + "”");
                img.MouseLeftButtonUp += new MouseButtonEventHandler(ImageLeftMouseUp);
                img.MouseEnter += new MouseEventHandler(ImageMouseEnter);
                img.MouseLeave += new MouseEventHandler(ImageMouseLeave);
                // The Tag stores the item's index so click and hover handlers can map an image
                // back to its data item and its button.
                img.Tag = i;
                images.Add(img);
            }
            grid = GetTemplateChild("grid") as Grid;
            // The grid is kept 10 units smaller than the control, and its Width and Height feed
            // every later layout calculation.
            grid.Width = Width - 10;
            grid.Height = Height - 10;
            // The style must be read before ImagesButtonDataBind, because SetAutoButton applies it
            // to each button it creates.
            numericButtonStyle = grid.Resources["NumericButtonStyle"] as Style;

            canvas = GetTemplateChild("buttons") as Canvas;


            InitImage();
            // Row 1 of the template grid holds the buttons; its height is the value
            // ImagesButtonDataBind returns.
            grid.RowDefinitions[1].Height = new GridLength(this.ImagesButtonDataBind());
        }

        /// <summary>
        /// 默认显示第一张图片
        /// </summary>
        private void InitImage()
        {
            if (dataSource.Count > 0)
            {
                // The cast needs the concrete HashObject type, not only IHashObject.
                currentImage = (HashObject) dataSource[0];
                image = GetTemplateChild("images") as System.Windows.Controls.Image;
                if(image==null)
                    image = new System.Windows.Controls.Image();
                //显示详细
                ToolTipService.SetToolTip(image, ToolTipService.GetToolTip(images[0]).ToString());
                image.MouseLeftButtonUp += new MouseButtonEventHandler(ImageLeftMouseUp);
                // The template's image takes the first item's source and Tag, so SelectedIndex
                // reads 0 until another image is chosen.
                image.Source = images[0].Source;
                image.Tag = images[0].Tag;
            }
        }

        /// <summary>
        /// 次方法主要用于添加图片下方的自动按钮
        /// </summary>
        private int ImagesButtonDataBind()
        {
            int heightMargin = 0;
            StackPanel autoButton = GetTemplateChild("autoButton") as StackPanel;
            int i = 0;
            for (; i < autoButton.Children.Count; i++)
            {
                autoButton.Children.RemoveAt(0);
            }
            // With zero or one item no buttons are made and the button row gets height 0.
            if (dataSource.Count <= 1)
            {
                return heightMargin;
            }
            WrapPanel wrapPanel = new WrapPanel();
            WrapPanel rows = null;
            int topMargin = 5;
            int x = 5;

            // Each button takes about 85 units of width; a grid 300 wide gives Floor(300/85) = 3
            // buttons per inner panel, and anything under 85 gives 1.
            rowButtons = grid.Width<85? 1: (int)Math.Floor(grid.Width / 85);
            //如果宽度小于85，那么autobutton为一个纵向排列
            for (i = 0; i < dataSource.Count; i++)
            {
                // Every rowButtons-th item starts a new inner panel and adds one to the count that
                // sets the row height.
                if (i % rowButtons == 0)
                {
                    heightMargin++;
                    rows = new WrapPanel();
                    rows.Orientation = Orientation.Vertical;

                    wrapPanel.Children.Add(rows);
                    topMargin = 0;
                }
                else
                {
                    topMargin = 5;
                }
                IHashObject data = dataSource[i] as IHashObject;
                //小button控件
                System.Windows.Controls.Button btn = new System.Windows.Controls.Button();
                // SetAutoButton receives topMargin as its left margin and x as its top margin, so
                // a panel's first button gets left margin 0 and the others 5.
                SetAutoButton(i, topMargin, x, data[dataTextField], btn);
                btn.Click += new RoutedEventHandler(ShowImage);
                ToolTipService.SetToolTip(btn, data[dataTextField]);
                rows.Children.Add(btn);
            }
            wrapPanel.Orientation = Orientation.Horizontal;
            autoButton.Children.Add(wrapPanel);
            // The show-all button goes after the last item button and opens a new panel when the
            // item count fills the last one: 5 items at 3 per panel leave room in the second
            // panel, and the row height is 2 × 25 = 50.
            if (i % rowButtons == 0)
            {
                heightMargin++;
                rows = new WrapPanel();
                rows.Orientation = Orientation.Vertical;

                wrapPanel.Children.Add(rows);
                topMargin = 0;
            }
            button = new System.Windows.Controls.Button();
            // This button's Name becomes the item count, but ShowImage never parses it because it
            // is wired to ShowAllImage.
            SetAutoButton(i, topMargin, x, "显示全部", button);
            button.Click += new RoutedEventHandler(ShowAllImage);
            rows.Children.Add(button);


            return heightMargin * 25;
        }
        /// <param name="i">button.text</param>
        /// <param name="marginX">button间距</param>
        /// <param name="marginY">button间距</param>
        /// <param name="text">button.content</param>
        private void SetAutoButton(int i, int marginX, int marginY, object text, System.Windows.Controls.Button _buttons)
        {
            _buttons.Content = text;
            // Labels are cut to 5 characters to fit the fixed 80 × 20 button; a null label becomes
            // the 1-based item number.
            if (text != null && (text.ToString().Length > 5))
            {
                _buttons.Content = text.ToString().Substring(0, 5);
            }
            if (text == null)
            {
                _buttons.Content = i + 1;
            }
            // ShowImage parses this Name back into the index of the image to show.
            _buttons.Name = i.ToString();
            _buttons.Width = 80;
            _buttons.Height = 20;
            _buttons.Margin = new Thickness(marginX, marginY, 0, 0);
            _buttons.Style = numericButtonStyle;
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        private void Refresh(IList list)
        {
            grid.RowDefinitions[1].Height = new GridLength(this.ImagesButtonDataBind());
            InitImage();
            // A null sender makes ShowImage show the first image.
            ShowImage(null, null);
        }

        internal void ShowAllImage(object sender, RoutedEventArgs e)
        {
            int marginX = 5;
            int marginY = 5;
            this.GridItemClear();
            // GetXdate returns the column count, and the row count is then count / columns + 1; 10
            // images give 4 columns and 3 rows.
            int x = GetXdate(dataSource.Count);//要显示所有的图片，计算横排数
            int y = dataSource.Count / x + 1;
            // GridColumnWidth may lower the column count, add rows and widen marginX to center the
            // cells, so the values passed by ref change here.
            int gridMagin = GridColumnWidth(ref marginX, ref x, ref y);
            int gridHeight = GridRowHeight(ref marginY, ref y, x);

            for (int i = 0; i < y; i++)
            {
                gridAllImage.RowDefinitions.Add(new RowDefinition { Height = new GridLength(gridHeight) });
                for (int j = 0; j < x; j++)
                {
                    // The last row can be partly filled, so placement stops once the running index
                    // passes the last image.
                    if (i * x + j >= images.Count)
                        break;
                    // Columns are only added during the first row, until there are x of them.
                    if (gridAllImage.ColumnDefinitions.Count < x)
                    {
                        gridAllImage.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(gridMagin) });
                    }
                    images[i * x + j].SetValue(Grid.RowProperty, i);
                    images[i * x + j].SetValue(Grid.ColumnProperty, j);
                    images[i * x + j].SetValue(Grid.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                    images[i * x + j].SetValue(Grid.VerticalAlignmentProperty, VerticalAlignment.Center);
                    images[i * x + j].Margin = new Thickness(2, 2, 2, 2);
                    // In the grid the double-click hint is dropped: TrimStart strips leading
                    // characters found in the hint string.
                    ToolTipService.SetToolTip(images[i * x + j], ToolTipService.GetToolTip(images[i * x + j]).ToString().TrimStart(DOUBLE_CLICK_SHOW_IMAGE.ToCharArray()));
                    gridAllImage.Children.Add(images[i * x + j]);//将图片全部加载进去，以便显示
                }

            }
            gridAllImage.SetValue(Grid.MarginProperty, new Thickness(marginX, marginY, marginX, marginY));
            gridAllImage.SetValue(Grid.RowProperty, 0);
           
            grid.Children.Add(gridAllImage);
            isShowAll = true;
        }

        internal void ShowImage(object sender, RoutedEventArgs e)
        {
            this.GridItemClear();

            if(sender==null)
            {
                // Shows the first image when called without a button, as Refresh does.
                image = images[0];
            }
            else
            {
                image = images[int.Parse(((System.Windows.Controls.Button)sender).Name)];
            }
            string text = ToolTipService.GetToolTip(image).ToString();
            // The hint is prefixed only when missing, so moving back and forth between views does
            // not stack it.
            if (!text.StartsWith(DOUBLE_CLICK_SHOW_IMAGE))
            {
                ToolTipService.SetToolTip(image, DOUBLE_CLICK_SHOW_IMAGE +text);
            }
            image.SetValue(Grid.RowProperty, 0);
            // The image's Tag gives the data index, so the selection always follows the image that
            // is shown.
            currentImage = (HashObject)DataSource[(int)image.Tag];
            grid.Children.Add(image);
            isShowAll = false;
        }

        internal void ImageLeftMouseUp(object sender, MouseButtonEventArgs e)
        {
            image = (System.Windows.Controls.Image)sender;
            currentImage = (HashObject)DataSource[(int)image.Tag];
            // A click on a thumbnail in the all-images view switches to single view with that
            // image and does not count toward a double click.
            if (isShowAll)
            {
                GridItemClear();
                image.SetValue(Grid.RowProperty, 0);
                //将以前选择的图片显示详细
                for (int i = 0; i < images.Count; i++)
                {
                    // The hint is added to every image again, undoing the trim that ShowAllImage
                    // applied in the grid.
                    ToolTipService.SetToolTip(images[i], DOUBLE_CLICK_SHOW_IMAGE + ToolTipService.GetToolTip(images[i]).ToString());
                }

                grid.Children.Add(image);
                isShowAll = false;
            }
            else
            {
                // In single view the click is passed on so DoubleClickHelper can detect a second
                // click and open the original size.
                doubleClickHelper.DoMouseLeftButtonDown(e);
            }
        }

        internal void ImageMouseEnter(object sender, MouseEventArgs e)
        {
            System.Windows.Controls.Image img = (System.Windows.Controls.Image)sender;
            ImageMouseEvent((int)img.Tag, true);
        }

        internal void ImageMouseLeave(object sender, MouseEventArgs e)
        {
            System.Windows.Controls.Image img = (System.Windows.Controls.Image)sender;
            ImageMouseEvent((int)img.Tag, false);
        }

        private void OnDoubleClick(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.Image img = new System.Windows.Controls.Image();
            img.Source = UIUtils.GetFormImageSource(this, this.SelectedImageUrl.ToString(), this.urlKind);
            // Stretch.None shows the image at its own pixel size; the form's ScrollViewer lets the
            // user scroll over larger images.
            img.Stretch = Stretch.None;
            ImageForm form = new ImageForm(img, this.SelectedImageText);
            form.ShowModal();
        }

        private void GridItemClear()
        {
            for (int i = 0; i < images.Count; i++)
            {
                gridAllImage.Children.Remove(images[i]);
            }
            // Definitions are removed from the end so the indices of those not yet removed stay
            // valid.
            for (int i = gridAllImage.RowDefinitions.Count - 1; i >= 0; i--)
                gridAllImage.RowDefinitions.RemoveAt(i);
            for (int i = gridAllImage.ColumnDefinitions.Count - 1; i >= 0; i--)
                gridAllImage.ColumnDefinitions.RemoveAt(i);
            // Grid is null until DoInit has run, as when the DataSource setter runs before the
            // template is applied.
            if (grid != null)
            {
                grid.Children.Remove(gridAllImage);
                grid.Children.Remove(image);
            }
        }

        /// <summary>
        /// Returns the smallest i with date / i &lt; i, roughly one more than the square root: date
        /// 10 checks 10/1, 5/2, 3/3 and stops at 2/4, giving 4.
        /// </summary>
        private int GetXdate(int date)
        {
            int i = 1;
            while (date / i >= i)
            {
                i++;
            }
            return i;
        }

        private int GridColumnWidth(ref int marginX, ref int x, ref int y)
        {
            int gridWidth = (int)grid.Width / x;
            // When x equal cells leave less than marginX on each side, one column is dropped and
            // rows are added; at width 400 with 4 columns of 100, 400 > 390, so x becomes 3 and
            // marginX becomes (400 − 300 − 10) / 2 = 45.
            if (gridWidth * x > grid.Width - marginX * 2)
            {
                if (y >= x)
                {
                    y = y + y/x +(y % x == 0 ? 0 : 1);
                }
                else
                {
                    y = y + 1;
                }
                x = x - 1;
                marginX = (int)(grid.Width - gridWidth * x - marginX * 2) / 2;
            }
            // Returns the width measured for the original column count, which each column then
            // uses.
            return gridWidth;
        }

        private int GridRowHeight(ref int marginY, ref int y, int x)
        {
            // Height left for images is the grid height minus the button row.
            int gridHeight = (int)(grid.Height - grid.RowDefinitions[1].Height.Value);
            int cy = (int)(Math.Ceiling((float)dataSource.Count / (float)x));
            // The row count is capped at the number of rows the images actually fill, ceil(count /
            // x).
            if (cy < y)
            {
                y = cy;
            }
            // With 294 units, margin 5 and 4 rows this gives (294 − 10 + 4) / 4 − 2 = 70 per row.
            int height = (gridHeight - marginY * 2 + y) / y - 2;
            return height;
        }

        //鼠标移动到预览图和自动按钮上的效果，鼠标移动上去的图和按钮都显示出来
        private void ImageMouseEvent(int index, bool isEnter)
        {
            // Buttons only exist when there are at least two items.
            if (dataSource.Count > 1 )
            {
                Canvas scrollPanel = grid.Children[0] is Canvas ? (Canvas)grid.Children[0] : (Canvas)grid.Children[1];
                // Walks the template and ImagesButtonDataBind layout down to the outer WrapPanel
                // of button groups, so both layouts must keep this nesting.
                WrapPanel btn = (((grid.Children[0] as Canvas).Children[0] as StackPanel).Children[0] as StackPanel).Children[0] as WrapPanel;

                // Item index maps to inner panel index / rowButtons and position index %
                // rowButtons; with 3 per panel item 7 is the second button of the third panel.
                btn = btn.Children[(int)Math.Floor((double)(index / rowButtons))] as WrapPanel;

                System.Windows.Controls.Button myBtn = btn.Children[index % rowButtons] as System.Windows.Controls.Button;
                if (isEnter)
                {
                    // Hovering an image shows its matching button in the MouseOver state, and
                    // leaving returns it to Normal.
                    VisualStateManager.GoToState(myBtn, "MouseOver", true);
                }
                else
                {
                    VisualStateManager.GoToState(myBtn, "Normal", true);
                }
            }
        }

        #region ImageForm
        /// <summary>
        /// Modal window that shows one image at full size in a scroll viewer, and closes on a click
        /// or the close button.
        /// </summary>
        private class ImageForm : Form
        {
            public ImageForm(System.Windows.Controls.Image image)
                : this(image, null)
            {

            }
            private System.Windows.Controls.Image image = null;

            public ImageForm(System.Windows.Controls.Image image, object descript)
            {
                this.image = image;
                ScrollViewer scroll = new ScrollViewer();
                scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

                CloseButton closeButton = new CloseButton();
                // The close button and the image share row 0 of the same grid cell.
                closeButton.SetValue(Grid.RowProperty, 0);
                image.SetValue(Grid.RowProperty, 0);
                ToolTipService.SetToolTip(image, "单击或按Esc关闭“" + descript + "”");
                image.MouseLeftButtonUp += new MouseButtonEventHandler(ImageLeftMouseUp);

                Grid grid = new Grid();
                grid.Children.Add(closeButton);
                grid.Children.Add(image);

                scroll.Content = grid;
                if (descript != null)
                {
                    Title = descript.ToString().Trim();
                    // Titles longer than 10 characters are cut to 10 and end with an ellipsis.
                    if (Title.Length > 10) { Title = Title.Substring(0, 10) + "…"; }
                }
                this.Content = scroll;
            }

            internal void ImageLeftMouseUp(object sender, MouseButtonEventArgs e)
            {
                // Any left click on the image closes the window.
                this.Close();
            }
        }
        #endregion

    }
}
