/*
 * Report element that draws an image inside a band, optionally framed by a border whose four sides
 * each have their own visibility, width, line kind and colour. When IsFileSource is set, the
 * picture is a file loaded through the report service, with an embedded placeholder when nothing
 * loads. Otherwise it is data-bound: PrepareMasterData copies the field's text into ImageSource,
 * and RenderField turns that text, or the raw master-row value, into image bytes. Render brackets
 * all drawing in the device's BeginRenderControl and EndRenderControl, and CreateControl builds
 * the editor control for the element.
 */
namespace Galbenia.Report.Elements
{
    using Galbenia.Report.Controls;
    using Galbenia.Report.Devices;
    using Galbenia.Report.Kernel;
    using Galbenia.Serialization.Xml;
    using System;
    using System.Windows;
    using System.Windows.Media;

    public class ImageElement : BandElement, IPrepareRenderData
    {
        // Fields
        private ImageControl imageConrtol;
        private bool isFileSource;
        private ImageRenderStyle imageStyle;
        private string imageSource;
        private bool leftLineVisible;
        private int leftLineWidth;
        private LineKind leftLineKind;
        private string leftLineColor;
        private bool topLineVisible;
        private int topLineWidth;
        private LineKind topLineKind;
        private string topLineColor;
        private bool rightLineVisible;
        private int rightLineWidth;
        private LineKind rightLineKind;
        private string rightLineColor;
        private bool bottomLineVisible;
        private int bottomLineWidth;
        private LineKind bottomLineKind;
        private string bottomLineColor;
        private bool showBorder;
        /// <summary>
        /// The column name read when IsFileSource is false, both by PrepareMasterData and by
        /// RenderField.
        /// </summary>
        private string fieldName;

        // Methods
        public ImageElement()
        {
            // Position and size are in the units the device converts with MMToXPixie and
            // MMToYPixie; the default is a 30 by 30 box at X 20.
            base.X = 20.0;
            base.Y = 0.0;
            base.Width = 30.0;
            base.Height = 30.0;
            // Starts as a file-sourced image with all four border sides visible, solid and one
            // unit wide.
            this.IsFileSource = true;
            this.ShowBorder = true;
            this.BottomLineColor = ReportElement.DefaultTextColor;
            this.BottomLineKind = LineKind.Solid;
            this.BottomLineVisible = true;
            this.BottomLineWidth = 1;
            this.LeftLineColor = ReportElement.DefaultTextColor;
            this.LeftLineKind = LineKind.Solid;
            this.LeftLineVisible = true;
            this.LeftLineWidth = 1;
            this.RightLineColor = ReportElement.DefaultTextColor;
            this.RightLineKind = LineKind.Solid;
            this.RightLineVisible = true;
            this.RightLineWidth = 1;
            this.TopLineColor = ReportElement.DefaultTextColor;
            this.TopLineKind = LineKind.Solid;
            this.TopLineVisible = true;
            this.TopLineWidth = 1;
        }

        /// <summary>
        /// The copy constructor used by Clone. The base copies the shared element settings, and
        /// this body copies every image and border setting, but not the editor control.
        /// </summary>
        internal ImageElement(ImageElement imageElement)
            : base(imageElement)
        {
            this.IsFileSource = imageElement.IsFileSource;
            this.ShowBorder = imageElement.ShowBorder;
            this.FieldName = imageElement.FieldName;
            this.ImageSource = imageElement.ImageSource;
            this.ImageStyle = imageElement.ImageStyle;
            this.LeftLineColor = imageElement.LeftLineColor;
            this.LeftLineKind = imageElement.LeftLineKind;
            this.LeftLineVisible = imageElement.LeftLineVisible;
            this.LeftLineWidth = imageElement.LeftLineWidth;
            this.TopLineColor = imageElement.TopLineColor;
            this.TopLineKind = imageElement.TopLineKind;
            this.TopLineVisible = imageElement.TopLineVisible;
            this.TopLineWidth = imageElement.TopLineWidth;
            this.RightLineColor = imageElement.RightLineColor;
            this.RightLineKind = imageElement.RightLineKind;
            this.RightLineVisible = imageElement.RightLineVisible;
            this.RightLineWidth = imageElement.RightLineWidth;
            this.BottomLineColor = imageElement.BottomLineColor;
            this.BottomLineKind = imageElement.BottomLineKind;
            this.BottomLineVisible = imageElement.BottomLineVisible;
            this.BottomLineWidth = imageElement.BottomLineWidth;
        }

        internal override ReportElement Clone()
        {
            return new ImageElement(this);
        }

        /// <summary>
        /// Each call builds a new ImageControl and replaces the base ReportControl with it.
        /// </summary>
        internal override ReportControl CreateControl()
        {
            this.imageConrtol = new ImageControl(this);
            base.ReportControl = this.imageConrtol;
            return this.imageConrtol;
        }

        /// <summary>
        /// Draws down the element's left outer edge from (X, Y) to (X, Y + Height), converted to
        /// device pixels. The line sits on the edge rather than inset by its width.
        /// </summary>
        internal void RenderLeftBorder(Device device)
        {
            if (this.LeftLineVisible)
            {
                device.SetLineStyle(this.LeftLineWidth, this.LeftLineKind, this.LeftLineColor);
                device.MoveTo(device.MMToXPixie(base.X), device.MMToYPixie(base.Y));
                device.LineTo(device.MMToXPixie(base.X), device.MMToYPixie(base.Y + base.Height));
            }
        }

        internal void RenderTopBorder(Device device)
        {
            if (this.TopLineVisible)
            {
                device.SetLineStyle(this.TopLineWidth, this.TopLineKind, this.TopLineColor);
                device.MoveTo(device.MMToXPixie(base.X), device.MMToYPixie(base.Y));
                device.LineTo(device.MMToXPixie(base.X + base.Width), device.MMToYPixie(base.Y));
            }
        }

        internal void RenderRightBorder(Device device)
        {
            if (this.RightLineVisible)
            {
                device.SetLineStyle(this.RightLineWidth, this.RightLineKind, this.RightLineColor);
                device.MoveTo(device.MMToXPixie(base.X + base.Width), device.MMToYPixie(base.Y));
                device.LineTo(device.MMToXPixie(base.X + base.Width), device.MMToYPixie(base.Y + base.Height));
            }
        }

        /// <summary>
        /// Returns the area inside the border in device pixels. Only the position from the first
        /// Rect constructor is kept, since width and height are overwritten below. For example, a
        /// client rect of (10, 20, 100, 50) with all widths 1 gives X 12, Y 22, Width 97, Height
        /// 47. Each side's width is removed, and one more pixel of gap is taken at the left and
        /// top.
        /// </summary>
        internal Rect GetContentRect(Device device)
        {
            Rect clientRect = base.GetClientRect(device);
            Rect rect2 = new Rect(clientRect.Left, clientRect.Top, clientRect.Right, clientRect.Bottom);
            rect2.X = rect2.X + ((double)this.LeftLineWidth);
            rect2.Y = rect2.Y + ((double)this.TopLineWidth);
            // If the line widths plus one exceed the client size, the width or height goes
            // negative, which WPF's Rect rejects with an exception.
            rect2.Width = (clientRect.Width - this.LeftLineWidth) - this.RightLineWidth;
            rect2.Height = (clientRect.Height - this.TopLineWidth) - this.BottomLineWidth;
            rect2.X++;
            rect2.Y++;
            rect2.Width--;
            rect2.Height--;
            return rect2;
        }

        /// <summary>
        /// Drawn from the bottom-right corner towards the bottom-left.
        /// </summary>
        internal void RenderBottomBorder(Device device)
        {
            if (this.BottomLineVisible)
            {
                device.SetLineStyle(this.BottomLineWidth, this.BottomLineKind, this.BottomLineColor);
                device.MoveTo(device.MMToXPixie(base.X + base.Width), device.MMToYPixie(base.Y + base.Height));
                device.LineTo(device.MMToXPixie(base.X), device.MMToYPixie(base.Y + base.Height));
            }
        }

        /// <summary>
        /// Sides are drawn left, top, right, bottom, and each sets its own line style first, so one
        /// side's style never carries over to the next.
        /// </summary>
        private void RenderBorder(Device device)
        {
            this.RenderLeftBorder(device);
            this.RenderTopBorder(device);
            this.RenderRightBorder(device);
            this.RenderBottomBorder(device);
        }

        /// <summary>
        /// Loads the file named by ImageSource, under the "rwx\" prefix, through the report
        /// service. An empty name, or a null or empty result, falls back to the embedded
        /// ChooseImage.jpg resource.
        /// </summary>
        private void RenderFile(Device device)
        {
            byte[] buffer = null;
            if (!string.IsNullOrEmpty(this.ImageSource))
            {
                buffer = ReportService.Instance.LoadBinaryFile("rwx\\" + this.ImageSource);
            }

            if (buffer == null || buffer.Length <= 0)
            {
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                var stream = assembly.GetManifestResourceStream("Galbenia.Report.Images.ChooseImage.jpg");
                // Array.Resize on a null array allocates a new one of the resource's length, which
                // Read then fills.
                Array.Resize<byte>(ref buffer, (int)stream.Length);
                stream.Read(buffer, 0, (int)stream.Length);
                stream.Close();
            }

            // A file image fills the element's whole outer box, so a shown border is drawn over
            // its edges; a field image uses the smaller content rect.
            device.Image(device.MMToXPixie(base.X), device.MMToYPixie(base.Y), device.MMToXPixie(base.Width), device.MMToYPixie(base.Height), buffer, this.ImageStyle);
        }

        internal override void Render(Device device)
        {
            // The finally block makes EndRenderControl run even when drawing throws, keeping Begin
            // and End paired.
            device.BeginRenderControl();
            try
            {
                if (this.IsFileSource)
                {
                    this.RenderFile(device);
                }
                else
                {
                    this.RenderField(device);
                }

                // The border is drawn after the image so its lines lie on top.
                if (this.ShowBorder)
                    this.RenderBorder(device);
            }
            finally
            {
                device.EndRenderControl();
            }
        }

        private void RenderField(Device device)
        {
            // Computed outside the try, so an exception here reaches Render instead of falling
            // back to the file image.
            Rect z = this.GetContentRect(device);
            try
            {
                byte[] buffer;
                // With no ImageSource, the raw value of FieldName in the master table's first row
                // must be a byte array. Otherwise, the text that PrepareMasterData stored is
                // converted by StringToBytes.
                if (string.IsNullOrEmpty(this.ImageSource))
                    buffer = (byte[])Engine.Instance.Dataset.MasterTable.Rows[0][this.FieldName];
                else
                    buffer = Galbenia.Report.Common.ConvertUtils.StringToBytes(this.ImageSource);
                device.Image(z.X, z.Y, z.Width, z.Height, buffer, this.ImageStyle);
            }
            catch
            {
                // Any failure, such as no rows, a value that is not a byte array or a failed
                // conversion, draws the file image instead. With a non-empty ImageSource, that
                // first tries a file named by the field text, then the placeholder.
                this.RenderFile(device);
            }
        }

        /// <summary>
        /// Only data-bound images take part. The field's text replaces ImageSource, so after
        /// preparation ImageSource holds data, not a file name.
        /// </summary>
        public void PrepareMasterData(Galbenia.Data.DataRow dataRow)
        {
            if (!this.IsFileSource)
            {
                this.ImageSource = base.FieldTextByName(dataRow, this.FieldName);
            }
        }

        /// <summary>
        /// Detail rows are ignored; an image element binds only to master data.
        /// </summary>
        public void PrepareDetailData(Galbenia.Data.DataRow dataRow)
        {
        }

        // Properties
        [DefaultValue(true)]
        public bool IsFileSource
        {
            get
            {
                return this.isFileSource;
            }
            set
            {
                this.isFileSource = value;
            }
        }

        /// <summary>
        /// Passed unchanged to device.Image for both file and field images.
        /// </summary>
        [DefaultValue(ImageRenderStyle.FullExpand)]
        public ImageRenderStyle ImageStyle
        {
            get
            {
                return this.imageStyle;
            }
            set
            {
                this.imageStyle = value;
            }
        }

        /// <summary>
        /// Means a file name under the rwx prefix when IsFileSource is true, and field text for
        /// StringToBytes when it is false.
        /// </summary>
        public string ImageSource
        {
            get
            {
                return this.imageSource;
            }
            set
            {
                this.imageSource = value;
            }
        }

        [DefaultValue(true)]
        public bool LeftLineVisible
        {
            get
            {
                return this.leftLineVisible;
            }
            set
            {
                this.leftLineVisible = value;
            }
        }

        /// <summary>
        /// Used both as the pen width handed to SetLineStyle and as the pixel inset in
        /// GetContentRect, even when LeftLineVisible is false.
        /// </summary>
        [DefaultValue(1)]
        public int LeftLineWidth
        {
            get
            {
                return this.leftLineWidth;
            }
            set
            {
                this.leftLineWidth = value;
            }
        }

        [DefaultValue(LineKind.Solid)]
        public LineKind LeftLineKind
        {
            get
            {
                return this.leftLineKind;
            }
            set
            {
                this.leftLineKind = value;
            }
        }

        [DefaultValue("#FF000000")]
        public string LeftLineColor
        {
            get
            {
                return this.leftLineColor;
            }
            set
            {
                this.leftLineColor = value;
            }
        }

        [DefaultValue(true)]
        public bool TopLineVisible
        {
            get
            {
                return this.topLineVisible;
            }
            set
            {
                this.topLineVisible = value;
            }
        }

        [DefaultValue(1)]
        public int TopLineWidth
        {
            get
            {
                return this.topLineWidth;
            }
            set
            {
                this.topLineWidth = value;
            }
        }

        [DefaultValue(LineKind.Solid)]
        public LineKind TopLineKind
        {
            get
            {
                return this.topLineKind;
            }
            set
            {
                this.topLineKind = value;
            }
        }

        [DefaultValue("#FF000000")]
        public string TopLineColor
        {
            get
            {
                return this.topLineColor;
            }
            set
            {
                this.topLineColor = value;
            }
        }

        [DefaultValue(true)]
        public bool RightLineVisible
        {
            get
            {
                return this.rightLineVisible;
            }
            set
            {
                this.rightLineVisible = value;
            }
        }

        [DefaultValue(1)]
        public int RightLineWidth
        {
            get
            {
                return this.rightLineWidth;
            }
            set
            {
                this.rightLineWidth = value;
            }
        }

        [DefaultValue(LineKind.Solid)]
        public LineKind RightLineKind
        {
            get
            {
                return this.rightLineKind;
            }
            set
            {
                this.rightLineKind = value;
            }
        }

        [DefaultValue("#FF000000")]
        public string RightLineColor
        {
            get
            {
                return this.rightLineColor;
            }
            set
            {
                this.rightLineColor = value;
            }
        }

        [DefaultValue(true)]
        public bool BottomLineVisible
        {
            get
            {
                return this.bottomLineVisible;
            }
            set
            {
                this.bottomLineVisible = value;
            }
        }

        [DefaultValue(1)]
        public int BottomLineWidth
        {
            get
            {
                return this.bottomLineWidth;
            }
            set
            {
                this.bottomLineWidth = value;
            }
        }

        [DefaultValue(LineKind.Solid)]
        public LineKind BottomLineKind
        {
            get
            {
                return this.bottomLineKind;
            }
            set
            {
                this.bottomLineKind = value;
            }
        }

        [DefaultValue("#FF000000")]
        public string BottomLineColor
        {
            get
            {
                return this.bottomLineColor;
            }
            set
            {
                this.bottomLineColor = value;
            }
        }

        /// <summary>
        /// Turns off all four sides at once at render time without touching their individual
        /// settings; GetContentRect still subtracts the line widths.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowBorder
        {
            get
            {
                return this.showBorder;
            }
            set
            {
                this.showBorder = value;
            }
        }

        /// <summary>
        /// Read on each call, so changing it after PrepareMasterData affects RenderField's
        /// first-row lookup but not the ImageSource already stored.
        /// </summary>
        public string FieldName
        {
            get
            {
                return this.fieldName;
            }
            set
            {
                this.fieldName = value;
            }
        }
    }
}
