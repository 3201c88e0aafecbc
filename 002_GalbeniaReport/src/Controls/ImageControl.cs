/*
 * Designer control for an image element. It finds its drawing canvas in the template and opens the
 * image edit dialog on double-click or from its popup menu. Its IBorderProperty members read and
 * write the wrapped ImageElement directly, with no state of their own. The nullable setters ignore
 * null. The combined properties read only the left edge but write all four edges. Canvas stays
 * null until OnApplyTemplate has run and found a template part named "Canvas" of type Canvas.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using Galbenia.Report.Elements;
using Galbenia.Report.Kernel;
using Galbenia.Windows.Controls;

namespace Galbenia.Report.Controls
{
    public class ImageControl : ReportControl, IBorderProperty
    {
        /// <summary>
        /// The element given to the constructor. ReportElement returns this same object, which is
        /// why the border properties can cast it back to ImageElement.
        /// </summary>
        private ImageElement imageElement;
        /// <summary>
        /// Filled by OnApplyTemplate through an as-cast, so it is null before that call or when the
        /// template part is not a Canvas.
        /// </summary>
        private Canvas canvas;
        /// <summary>
        /// The base constructor also receives the element. This constructor only fixes the shape
        /// and keeps a typed reference.
        /// </summary>
        internal ImageControl(ImageElement element) : base(element)
        {
            this.Shape = ReportControlShape.Rectangle;
            this.imageElement = element;
            
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            canvas = GetTemplateChild("Canvas") as Canvas;
            // Hooks the control's DoubleClick event, not a plain mouse-down, to the dialog method
            // below.
            this.DoubleClick += new MouseButtonEventHandler(ImageControl_MouseLeftButtonDown);
            
        }
        /// <summary>
        /// Passes the element, this control and its editor to the image edit dialog and shows it
        /// with ShowModal.
        /// </summary>
        public void ImageControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Themes.ImageEdit imageEdit = new Themes.ImageEdit(this.imageElement, this, this.ReportEditor);
            imageEdit.ShowModal();
        }

        internal override Canvas Canvas
        {
            get
            {
                return canvas;
            }
        }
        internal override ReportElement ReportElement
        {
            get
            {
                return this.imageElement;
            }
        }
        /// <summary>
        /// Sizes the popup menu to 50 by 30 and adds a single property item. That item opens the
        /// same image edit dialog as double-clicking.
        /// </summary>
        protected override void AddPopMenu(Galbenia.Windows.Controls.PopupMenu popupMenu)
        {
            popupMenu.Height = 30;
            popupMenu.Width = 50;
            Galbenia.Windows.Controls.MenuItem i_miBandProperty = new Galbenia.Windows.Controls.MenuItem()
            {
                Text = "属性",
                Icon = "Images/controlProperty.png"
            };
            // The dialog gets ReportElement cast to ImageElement, which is the same object as
            // imageElement.
            i_miBandProperty.Click += (a, b) =>
            {
                Themes.ImageEdit fmtControlEdit = new Themes.ImageEdit(this.ReportElement as ImageElement, this, this.ReportEditor);
                fmtControlEdit.ShowModal();
            };
            popupMenu.Items.Add(i_miBandProperty);
        }
        #region IBorderProperty 成员


        /// <summary>
        /// The getter reads the element's left edge flag. A null assignment returns early and
        /// leaves the element unchanged. The top, right and bottom properties below follow the same
        /// rule for their edges.
        /// </summary>
        public bool? LeftLineVisible
        {
            get
            {
                return (this.ReportElement as ImageElement).LeftLineVisible;
            }
            set
            {
                if (value == null) return;
                (this.ReportElement as ImageElement).LeftLineVisible = value.Value;
            }
        }

        public bool? TopLineVisible
        {
            get
            {
                return (this.ReportElement as ImageElement).TopLineVisible;
            }
            set
            {
                if (value == null)
                    return;
                (this.ReportElement as ImageElement).TopLineVisible = value.Value;
            }
        }

        public bool? RightLineVisible
        {
            get
            {
                return (this.ReportElement as ImageElement).RightLineVisible;
            }
            set
            {
                if (value == null)
                    return;
                (this.ReportElement as ImageElement).RightLineVisible = value.Value;
            }
        }

        public bool? BottomLineVisible
        {
            get
            {
                return (this.ReportElement as ImageElement).BottomLineVisible;
            }
            set
            {
                if (value == null)
                    return;
                (this.ReportElement as ImageElement).BottomLineVisible = value.Value;
            }
        }

        /// <summary>
        /// The getter reports only the left edge, while the setter writes all four. For example,
        /// after setting false and then turning only TopLineVisible on, this still reads false.
        /// </summary>
        public bool? LineVisible
        {
            get
            {
                return (this.ReportElement as ImageElement).LeftLineVisible;
            }
            set
            {
                if (value == null)
                    return;
                ImageElement imageElement = this.ReportElement as ImageElement;
                imageElement.TopLineVisible = value.Value;
                imageElement.RightLineVisible = value.Value;
                imageElement.BottomLineVisible = value.Value;
                imageElement.LeftLineVisible = value.Value;
            }
        }

        /// <summary>
        /// Same pattern for width: assigning 2 sets all four edge widths to 2, and reading returns
        /// LeftLineWidth alone.
        /// </summary>
        public int? LineWidth
        {
            get
            {
                return (this.ReportElement as ImageElement).LeftLineWidth;
            }
            set
            {
                if (value == null)
                    return;
                ImageElement imageElement = this.ReportElement as ImageElement;
                imageElement.TopLineWidth = value.Value;
                imageElement.RightLineWidth = value.Value;
                imageElement.BottomLineWidth = value.Value;
                imageElement.LeftLineWidth = value.Value;
            }
        }

        /// <summary>
        /// Same pattern for line kind: a value is copied to all four edges, and reading returns
        /// only LeftLineKind.
        /// </summary>
        public LineKind? LineKind
        {
            get
            {
                return (this.ReportElement as ImageElement).LeftLineKind;
            }
            set
            {
                if (value == null)
                    return;
                ImageElement imageElement = this.ReportElement as ImageElement;
                imageElement.TopLineKind = value.Value;
                imageElement.RightLineKind = value.Value;
                imageElement.BottomLineKind = value.Value;
                imageElement.LeftLineKind = value.Value;
            }
        }
        /// <summary>
        /// Unlike the nullable properties above, there is no null check here, so a null color is
        /// written to all four edges.
        /// </summary>
        public string LineColor
        {
            get
            {
                return (this.ReportElement as ImageElement).LeftLineColor;
            }
            set
            {
                ImageElement imageElement = this.ReportElement as ImageElement;
                imageElement.TopLineColor = value;
                imageElement.RightLineColor = value;
                imageElement.BottomLineColor = value;
                imageElement.LeftLineColor = value;
            }
        }

        #endregion
    }
}
