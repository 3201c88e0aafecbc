/*
 * A report-designer control for a barcode element. It keeps the element it was built with, looks
 * up a "Canvas" part in its template, and opens a modal BarCodeEdit dialog on double-click or from
 * a "属性" pop-up menu item. Before the base rendering runs, it sets the element's width from the
 * length of the barcode's encoded value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using Galbenia.Report.Elements;
using Galbenia.Report.Themes;
using Galbenia.Report.Toolkit.BarCode;
using Galbenia.Windows.Controls;
using MenuItem = Galbenia.Windows.Controls.MenuItem;

namespace Galbenia.Report.Controls
{
  public class BarCodeControl : ReportControl
  {
    private BarCodeElement barCodeElement;
    private Canvas canvas;
    internal BarCodeControl(BarCodeElement element)
      : base(element)
    {
      this.Shape = ReportControlShape.BarCode; ;
      this.barCodeElement = element;
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      // The "as" cast leaves canvas null when the template has no Canvas part, or when that part
      // is not a Canvas.
      canvas = GetTemplateChild("Canvas") as Canvas;

      DoubleClick += new MouseButtonEventHandler(BarCodeControl_MouseLeftButtonDown);
    }

    public void BarCodeControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      BarCodeEdit editor = new BarCodeEdit(this.barCodeElement,this,this.ReportEditor);
      editor.ShowModal();
    }
    internal override System.Windows.Controls.Canvas Canvas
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
        return barCodeElement;
      }
    }
    protected override void AddPopMenu(PopupMenu popupMenu)
    {
      popupMenu.Height = 30;
      popupMenu.Width = 50;

      MenuItem miDeleteControl1 = new MenuItem();
      miDeleteControl1.Text = "属性";
      miDeleteControl1.Icon = "Images/controlProperty.png";
      miDeleteControl1.Click += (s, ev) =>
      {
        var barcodecontrol = this;
        BarCodeEdit editor = new BarCodeEdit((BarCodeElement)ReportElement, barcodecontrol,this.ReportEditor);
        editor.ShowModal();
      };
      popupMenu.Items.Add(miDeleteControl1);
    }

    internal override void RenderControl()
    {
      IBarCode barCode = barCodeElement.GetBarCode();
      int length = barCode.EncodedValue.Length;
      // Each encoded symbol is counted as one screen pixel. For example, 95 encoded symbols become
      // 95 pixels, which the screen then converts to millimetres.
      ReportElement.Width = barCodeElement.Screen.XPixieToMM(length);
      base.RenderControl();
    }
  }


}
