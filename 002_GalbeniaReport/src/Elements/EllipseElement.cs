/*
 * Holds an ellipse's position and outline settings within a report band. Clone uses the copy
 * constructor, CreateControl builds an EllipseControl bound to this element and stores it both
 * locally and in the base ReportControl, and Render draws the outline on a device.
 */
namespace Galbenia.Report.Elements {
    using Galbenia.Report.Controls;
    using Galbenia.Report.Devices;
    using Galbenia.Serialization.Xml;


    /// <summary>
    /// 椭圆报表元素类
    /// </summary>
    public class EllipseElement : BandElement {
	/// <summary>
	/// Assigned only by CreateControl, so it stays null until then and is not carried over by
	/// Clone.
	/// </summary>
	EllipseControl ellipseConrtol;
	bool lineVisible;
	int lineWidth;
	LineKind lineKind;
        string lineColor;
	public EllipseElement() {
	    X = 20;
	    Y = 0;
	    Width = 30;
	    Height = 20;

	    LineVisible = true;
	    LineWidth = 1;
            LineKind = LineKind.Solid;
	    LineColor = DefaultTextColor;
	}

	internal EllipseElement(EllipseElement ellipseElement)
            : base(ellipseElement) {
	    LineColor = ellipseElement.LineColor;
	    LineKind = ellipseElement.LineKind;
	    LineVisible = ellipseElement.LineVisible;
	    LineWidth = ellipseElement.LineWidth;
	}

	/// <summary>
	/// 是否需要描绘椭圆的外边线
	/// </summary>
	[DefaultValue (true)]
	public bool LineVisible {
	    get { return lineVisible; }
	    set { lineVisible = value; }
	}

	/// <summary>
	/// 椭圆外边线的宽度
	/// </summary>
	[DefaultValue (1)]
	public int LineWidth {
	    get { return lineWidth; }
	    set { lineWidth = value; }
	}

	/// <summary>
	/// 椭圆外边线的线形
	/// </summary>
	[DefaultValue (LineKind.Solid)]
	public LineKind LineKind {
	    get { return lineKind; }
	    set { lineKind = value; }
	}

	/// <summary>
	/// 椭圆外边线的颜色
	/// </summary>
	[DefaultValue ("#FF000000")]
	public string LineColor {
	    get { return lineColor; }
	    set { lineColor = value; }
	}

	internal EllipseControl EllipseConrtol {
	    get {
		return ellipseConrtol;
	    }
	}

	internal override ReportElement Clone() {
	    return new EllipseElement(this);
	}

	internal override ReportControl CreateControl() {
	    ellipseConrtol = new EllipseControl(this);
	    ReportControl = ellipseConrtol;
	    return ellipseConrtol;
	}

	internal override void Render(Device device) {
	    // The begin/end bracket is opened and closed even when the outline is hidden, in which
	    // case nothing is drawn inside it.
	    device.BeginRenderControl();
	    if (LineVisible) {
		device.SetLineStyle(LineWidth, LineKind, LineColor);
		// The box runs from X,Y to X+Width,Y+Height, each converted through MMToXPixie/MMToYPixie;
		// the defaults give corners 20,0 and 50,20 before conversion.
		device.Ellipse(device.MMToXPixie(X), device.MMToYPixie(Y), device.MMToXPixie(X + Width), device.MMToYPixie(Y + Height));
	    }
	    device.EndRenderControl();
	}
    }
}
