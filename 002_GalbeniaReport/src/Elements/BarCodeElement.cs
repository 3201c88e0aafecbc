/*
 * Describes a barcode report element that stores its data and symbology, encodes the data into a
 * string of 0s and 1s, and draws one vertical line for each '1' on a device. Render checks its
 * inputs, builds the encoder through GetBarCode, and stores the encoded string. It then resizes
 * the element to the encoded width, aligns it within an owning cell, and draws inside a
 * Begin/EndRenderControl pair. Drawing reserves a fixed-height band below the bars for the
 * optional label. When IsStatic is false, PrepareMasterData takes RawData from a data row field
 * before rendering.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Galbenia.Report.Controls;
using Galbenia.Report.Devices;
using Galbenia.Report.Kernel;
using Galbenia.Report.Toolkit.BarCode;
using Galbenia.Report.Toolkit.BarCode.Symbologies;
using Galbenia.Data;
using Galbenia.Serialization.Xml;

namespace Galbenia.Report.Elements
{
    public class BarCodeElement : BandElement, IPrepareRenderData
    {
        /// <summary>
        /// The label band height, in the same units as Height. When ShowLabel is true it is taken
        /// off the bar height, and the label is drawn inside it.
        /// </summary>
        const int INT_TextHeight = 8;

        /// <summary>
        /// One Screen instance, created in the static constructor and shared by every barcode
        /// element.
        /// </summary>
        static Screen screen;
        BarCodeControl barCodeConrtol;

        string rawData = string.Empty;
        /// <summary>
        /// Holds the element width from before Render replaces Width with the encoded width; only
        /// the cell-alignment step reads it.
        /// </summary>
        double cellWidth = 0;            // valid only in large cell case
        /// <summary>
        /// Filled by Render from the encoder; DoRender refuses to draw while it is empty.
        /// </summary>
        string encodedValue = string.Empty;

        BarCodeKind barCodeKind = BarCodeKind.Unspecified;
        string foreColor = "#FF000000";
        bool showLabel = true;
        bool isStatic = true;
        string fieldName;
        #region 构造函数

        static BarCodeElement()
        {
            screen = new Screen();
        }

        /// <summary>
        /// Defaults for a new element: a Code39 barcode with sample digits at X 20, 48 by 23 in
        /// size, with 13-point Arial for the label.
        /// </summary>
        public BarCodeElement()
        {
            X = 20;
            Y = 0;
            Width = 48;
            Height = 23;

            BarCodeKind = BarCodeKind.Code39;
            RawData = "111111111111";
            FontName = "Arial";
            FontSize = 13;
        }

        /// <summary>
        /// Copies the user-set properties, including FieldName and IsStatic. Encoded output and the
        /// owning cell are not copied.
        /// </summary>
        internal BarCodeElement(BarCodeElement barCodeElement)
            : base(barCodeElement)
        {
            ForeColor = barCodeElement.ForeColor;
            BarCodeKind = barCodeElement.BarCodeKind;
            ShowLabel = barCodeElement.ShowLabel;
            RawData = barCodeElement.RawData;
            FontName = barCodeElement.FontName;
            FontSize = barCodeElement.FontSize;
            TextColor = barCodeElement.TextColor;
            UnderlineFont = barCodeElement.UnderlineFont;
            FieldName = barCodeElement.FieldName;
            IsStatic = barCodeElement.IsStatic;
        }

        internal override ReportElement Clone()
        {
            return new BarCodeElement(this);
        }

        #endregion
        internal Screen Screen
        {
            get { return screen; }
        }

        internal override ReportControl CreateControl()
        {
            // The created control is stored both here and in the base ReportControl, and the
            // BarCodeControl property returns it.
            barCodeConrtol = new BarCodeControl(this);
            ReportControl = barCodeConrtol;
            return barCodeConrtol;
        }

        Cell cl;
        internal Cell OwnerCell
        {
            get { return cl; }
            set { cl = value; }
        }

        public string RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        string cm;
        internal string FormattedData
        {
            get { return this.cm; }
            set { this.cm = value; }
        }

        /// <summary> 编码后的字符串 ，(0,1)字符串</summary>
        /// <returns>条形码实体类(实体类的Render方法已将特定编码的字符串解析成string格式的的条形码字符串,其中0代表一个色块,1代表一个线条)</returns>
        internal IBarCode GetBarCode()
        {
            IBarCode iBarCode;
            // Each symbology gets a new encoder built from the current RawData, so changing
            // RawData or BarCodeKind takes effect at the next call.
            switch ( this.BarCodeKind )
            {
                //LineBarcode
                case BarCodeKind.UPC_A:
                    iBarCode = new UPCA( this.RawData );
                    break;
                case BarCodeKind.EAN13:
                    iBarCode = new EAN13( this.RawData );
                    break;
                case BarCodeKind.Interleaved2of5:
                    iBarCode = new Interleaved2of5( this.RawData );
                    break;
                case BarCodeKind.Industrial2of5:
                    iBarCode = new Standard2of5( this.RawData );
                    break;
                case BarCodeKind.Code39:
                    iBarCode = new Code39( this.RawData );
                    break;
                case BarCodeKind.Code39Extended:
                    iBarCode = new Code39( this.RawData, true );
                    break;
                case BarCodeKind.Codabar:
                    iBarCode = new Codabar( this.RawData );
                    break;
                case BarCodeKind.ISBN:
                    iBarCode = new ISBN( this.RawData );
                    break;
                case BarCodeKind.UPC_Supp2:
                    iBarCode = new UPCSupplement2( this.RawData );
                    break;
                case BarCodeKind.MSI_Mod10:
                // The four MSI variants share one encoder class, which receives the kind to choose
                // its check-digit scheme.
                case BarCodeKind.MSI_2Mod10:
                case BarCodeKind.MSI_Mod11:
                case BarCodeKind.MSI_Mod11_Mod10:
                    iBarCode = new MSI( this.RawData, BarCodeKind );
                    break;
                case BarCodeKind.UPC_Supp5:
                    iBarCode = new UPCSupplement5( this.RawData );
                    break;
                case BarCodeKind.UPC_E:
                    iBarCode = new UPCE( this.RawData );
                    break;
                case BarCodeKind.EAN8:
                    iBarCode = new EAN8( this.RawData );
                    break;
                case BarCodeKind.Code11:
                    iBarCode = new Code11( this.RawData );
                    break;
                case BarCodeKind.Code128:
                    // Plain Code128 uses the dynamic encoder; the A, B and C variants below use
                    // fixed code sets.
                    iBarCode = new Code128Dynmic( this.RawData );
                    break;
                case BarCodeKind.Code128A:
                    iBarCode = new Code128A( this.RawData );
                    break;
                case BarCodeKind.Code128B:
                    iBarCode = new Code128B( this.RawData );
                    break;
                case BarCodeKind.Code128C:
                    iBarCode = new Code128C( rawData );
                    break;
                case BarCodeKind.Code93:
                    iBarCode = new Code93( this.RawData );
                    break;
                // Unspecified, or any kind not listed above, throws.
                default:
                    throw new InvalidOperationException( "未指定条形码类型." );
            }
            return iBarCode;
        }

        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        internal override void Render(Devices.Device device)
        {
            // Blank data and an unspecified kind are rejected before anything is encoded or drawn.
            if ( RawData.Trim() == "" ) throw new Exception("编码不能为空.");
            if ( BarCodeKind == BarCodeKind.Unspecified ) throw new Exception("请指定编码类型.");
            encodedValue = "";

            #region 将编码格式对应的编码解析成0,1条形码形式类表现字符串Backup

            // Taken before Width is overwritten below, so the space in the cell can still be
            // compared with the barcode width.
            cellWidth = Width;
            IBarCode iBarCode = GetBarCode();
            encodedValue = iBarCode.EncodedValue;
            // The element's data is replaced by the encoder's RawData, and the encoder's formatted
            // text is kept for the label.
            RawData = iBarCode.RawData;
            FormattedData = iBarCode.FormattedData;
            #endregion

            // The width is one pixel per encoded module times the DPI ratio, converted to
            // millimetres. For example, 95 modules at ratio 2 give 190 pixels converted to mm.
            double targetWidthM = device.XPixieToMM( encodedValue.Length * Engine.Instance.GetDpiRatio( device ) );

            this.Width = targetWidthM;

            // Everything drawn up to EndRenderControl belongs to this control; the finally block
            // below makes sure the End call runs even when DoRender throws.
            device.BeginRenderControl();
            if ( OwnerCell != null )
            {
                // Applies only when the cell is wider than the barcode. With a cell 48 wide and a
                // barcode 30 wide, Center moves X by 9 and Right moves it by 18.
                if ( cellWidth > targetWidthM )
                {
                    if ( TextHAlign == HorizontalAlignment.Center )
                        X += ( cellWidth - targetWidthM ) / 2;
                    if ( TextHAlign == HorizontalAlignment.Right )
                        X += ( cellWidth - targetWidthM );
                }
                #region 选中的样式

                // In design mode a selected cell is filled black, and the bars and label are then
                // drawn in the default back color so they stay visible.
                Rect cellRect = OwnerCell.GetClientRect( device );
                if ( device.RenderState == RenderState.DesignPage && OwnerCell.IsSelected )
                    device.FillRect( "black", cellRect );
                else
                    device.FillRect( DefaultBackColor, cellRect );

                #endregion
            }
            try
            {
                DoRender( device );
            }
            finally
            {
                device.EndRenderControl();
            }
        }

        public void PrepareMasterData( DataRow dataRow )
        {
            // Static barcodes keep their designed data; a dynamic one copies the named field of
            // the master row into RawData.
            if ( !isStatic )
            {
                this.RawData = FieldTextByName( dataRow, this.FieldName );
            }
        }

        public void PrepareDetailData( DataRow dataRow )
        {
        }

        internal BarCodeControl BarCodeControl
        {
            get { return barCodeConrtol; }
        }

        internal string ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; }
        }

        public BarCodeKind BarCodeKind
        {
            get { return barCodeKind; }
            set { barCodeKind = value; }
        }

        [DefaultValue(true)]
        public bool ShowLabel
        {
            get { return showLabel; }
            set { showLabel = value; }
        }

        [DefaultValue( true )]
        public bool IsStatic
        {
            get { return isStatic; }
            set { isStatic = value; }
        }

        private void DoRender(Devices.Device device)
        {
            // Guards against drawing before Render has encoded the data.
            if ( encodedValue == "" ) throw new Exception("未编码.");

            DoReallyRender( device );
        }

        /// <summary>对条码块进行渲染绘制</summary>
        private void DoReallyRender(Devices.Device device)
        {
            #region 渲染块
            // Convert.ToInt32 rounds to the nearest integer, with halves going to the even value
            // (1.5 gives 2, 2.5 gives 2). The result is both the pen width and the step between
            // modules.
            int resolution = Convert.ToInt32( Engine.Instance.GetDpiRatio( device ) );
            double renderHeight = Height;

            // With a Height of 23 and a label shown, the bars are drawn 15 tall and the label
            // takes the bottom band of 8.
            if ( ShowLabel )
            {
                renderHeight = Height - INT_TextHeight;
            }
            // The barcode-line flag is set only around the bar drawing and cleared before the
            // label is drawn.
            device.SetIsBarcodeLine( true );
            string foreColor = this.ForeColor;
            if ( device.RenderState == RenderState.DesignPage && OwnerCell != null && OwnerCell.IsSelected )
                foreColor = DefaultBackColor;
            device.SetLineStyle( resolution, LineKind.Solid, foreColor );
            // Each '1' at index i draws a line i times resolution pixels to the right of X. For
            // "101" at resolution 2, lines are drawn at offsets 0 and 4.
            for ( int i = 0; i < encodedValue.Length; i++ )
            {
                if ( encodedValue[i] == '1' )
                {
                    double offset = i * resolution;
                    device.MoveTo( offset + device.MMToXPixie( X ), device.MMToYPixie( Y ) );
                    device.LineTo( offset + device.MMToXPixie( X ), device.MMToYPixie( renderHeight + Y ) );
                }
            }
            device.SetIsBarcodeLine( false );
            #endregion
            if ( ShowLabel ) DoRenderLabel( device );
        }

        /// <summary>所有条码的标签都在块的下面INT_TextHeight处进行绘制</summary>
        private void DoRenderLabel(Devices.Device device)
        {
            device.SetFontStyle( BoldFont, ItalicFont, UnderlineFont );
            string foreColor = this.ForeColor;
            if ( device.RenderState == RenderState.DesignPage && OwnerCell != null && OwnerCell.IsSelected )
                foreColor = DefaultBackColor;
            device.SetTextStyle( FontName, device.FontSizeToPixel( FontSize ), foreColor ); //设置文字的基本样式
            device.SetTextAlign( HorizontalAlignment.Center, VerticalAlignment.Center );
            device.SetTextWrap( false );

            // The label spans the barcode's current Width, which Render has already set to the
            // encoded width, so the text is centred under the bars.
            Rect rect = new Rect( device.MMToXPixie( X ),
                                  device.MMToYPixie( Y + Height - INT_TextHeight ),
                                  device.MMToXPixie( Width ),
                                  device.MMToYPixie( INT_TextHeight ) );

            // The encoder's formatted text is preferred, and RawData is used when that text is
            // null or empty.
            string renderString = !string.IsNullOrEmpty( FormattedData ) ? FormattedData : RawData; //条形码实体类保存的RawData为原始字符串
            device.DrawText( renderString, rect, FieldKind.None );
        }
 
    }
}
