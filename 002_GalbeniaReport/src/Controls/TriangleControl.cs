/*
 * Report control for a triangle element. It keeps the TriangleElement it was built from, marks
 * itself with the Triangle shape, and exposes that element and its template canvas to the base
 * ReportControl through overridden members. Editing goes through the TriganleEdit dialog, which is
 * opened either by double-click or by the single item of the context menu. The border interface
 * maps outline-wide settings (visibility, width, kind, colour) straight onto the element, while
 * the four per-side properties carry no value.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Galbenia.Report.Elements;
using Galbenia.Report.Common;
using Galbenia.Report.Themes;
using Galbenia.Windows.Controls;
using MenuItem = Galbenia.Windows.Controls.MenuItem;
using System.Windows.Shapes;


namespace Galbenia.Report.Controls
{
    public class TriangleControl : ReportControl, IBorderProperty
    {
        private TriangleElement triangleElement;//对应的报表元素
        /// <summary>
        /// Stays null until OnApplyTemplate runs; the as-cast also leaves it null if the template
        /// has no part named "Canvas" of type Canvas.
        /// </summary>
        private Canvas canvas;

        internal TriangleControl(TriangleElement element) : base(element)
        {
            this.triangleElement = element;
            this.Shape = ReportControlShape.Triangle;
            this.DoubleClick += new MouseButtonEventHandler(TriangleControl_DoubleClick);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            canvas = GetTemplateChild("Canvas") as Canvas;
        }

        public void TriangleControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        internal override Canvas Canvas
        {
            get { return canvas; }
        }

        internal override ReportElement ReportElement
        {
            get { return this.triangleElement; }
        }

        private void TriangleControl_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            TriganleEdit dialog = new TriganleEdit(this.ReportElement as TriangleElement, this,this.ReportEditor);
            dialog.ShowModal();
            // The Ok handler is attached after ShowModal is called; when it fires it calls the
            // editor's RaiseContentChange.
            dialog.Ok += delegate(object senderSender, CancelEventArgs eE) { 
                this.ReportEditor.RaiseContentChange(); 
             };
        }
        /// <summary>
        /// 重写弹出菜单，只提供属性菜单
        /// </summary>
        protected override void AddPopMenu(PopupMenu popupMenu)
        {
            // The fixed 30 by 50 size fits the one item added below; base.AddPopMenu is not
            // called, so the menu holds only this item.
            popupMenu.Height = 30;
            popupMenu.Width = 50;

            //属性菜单
            MenuItem propertyItem = new MenuItem();
            propertyItem.Text = "属性";
            propertyItem.Icon = "Images/controlProperty.png";
            propertyItem.Click += (o, e) =>
            {
                TriangleControl textControl = this; //报表控件
                // Opens the same dialog as the double-click path, but no Ok handler is attached
                // here, so closing it does not call RaiseContentChange.
                TriganleEdit dialog = new TriganleEdit(textControl.ReportElement as TriangleElement, textControl, this.ReportEditor);
                dialog.ShowModal();
            };

            popupMenu.Items.Add(propertyItem);
        }

        #region IBorderProperty 成员

        /// <summary>
        /// All four per-side properties, including BottomLineVisible written as default(bool?),
        /// return null and discard any value assigned to them.
        /// </summary>
        public bool? LeftLineVisible
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public bool? TopLineVisible
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public bool? RightLineVisible
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public bool? BottomLineVisible
        {
            get
            {
                return default(bool?);
            }
            set
            {
            }
        }

        public bool? LineVisible
        {
            get
            {
                return new bool?((this.ReportElement as TriangleElement).LineVisible);
            }
            set
            {
                // A null assignment is ignored and the element keeps its current flag.
                if (!value.HasValue)
                    return;
                (this.ReportElement as TriangleElement).LineVisible = value.Value;
            }
        }

        public int? LineWidth
        {
            get
            {
                return new int?((this.ReportElement as TriangleElement).LineWidth);
            }
            set
            {
                if (!value.HasValue)
                    return;
                TriangleElement triangleElement = this.ReportElement as TriangleElement;
                // Setting the width or the line kind also forces IsEqualBorder to true before the
                // new value is stored.
                triangleElement.IsEqualBorder = true;
                triangleElement.LineWidth = value.Value;
            }
        }

        public Galbenia.Report.Elements.LineKind? LineKind
        {
            get
            {
                return new Galbenia.Report.Elements.LineKind?((this.ReportElement as TriangleElement).LineKind);
            }
            set
            {
                if (!value.HasValue)
                    return;
                TriangleElement triangleElement = this.ReportElement as TriangleElement;
                triangleElement.IsEqualBorder = true;
                triangleElement.LineKind = value.Value;
            }
        }

        public string LineColor
        {
            get
            {
                return (this.ReportElement as TriangleElement).LineColor;
            }
            set
            {
                // There is no null check here, unlike the nullable setters; a null colour is
                // written as-is, again with IsEqualBorder forced to true.
                TriangleElement triangleElement = this.ReportElement as TriangleElement;
                triangleElement.IsEqualBorder = true;
                triangleElement.LineColor = value;
            }
        }

        #endregion
    }
}
