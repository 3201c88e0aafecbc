using System.Windows;
using Galbenia.Report.Devices;

namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 打印前须先在界面上绘制一次的元素(如图表)：第一步创建界面元素，界面元素载入后第二步取回绘制结果
    /// </summary>
    internal interface IBeforePrintRender
    {
        /// <summary>
        /// 创建要绘制的界面元素
        /// </summary>
        /// <param name="device">打印设备</param>
        FrameworkElement DoBeforePrintRenderPass1(Device device);

        /// <summary>
        /// 界面元素载入后取回绘制结果
        /// </summary>
        /// <param name="element">第一步创建的界面元素</param>
        void DoBeforePrintRenderPass2(FrameworkElement element);
    }
}
