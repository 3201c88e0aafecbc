/*
 * Configures a control creator for triangle report elements by setting the base class's element
 * type and display name.
 */
namespace Galbenia.Report.Controls {

    using Galbenia.Report.Elements;
    using Galbenia.Windows.Controls;


    /// <summary>
    /// 三角形控件创建类
    /// </summary>
    public class TriangleControlCreator : ReportControlCreator {
	/// <summary>
	/// 实例化三角形控件创建类
	/// </summary>
	public TriangleControlCreator() {
	    ReportElementType = ReportElementType.TriangleElement;
	    Name = "三角形";
	}
    }
}
