/*
 * Drives a chart form. Initialize fills the X-axis label angle dropdown and the chart-type radio
 * list, records the chart's starting size and aspect ratio, sizes the scroll area from the host
 * window and hooks the mouse wheel. The Do* handlers push the chosen mode, value labels, 3D view,
 * label angle and decimal scale onto the chart, or refresh it from the form's saved data, or save
 * it as an image. Zooming by wheel or by buttons changes width and height together using the ratio
 * captured at start, so Initialize must run before any zoom.
 */
using System;
using System.Linq;
using Galbenia.Web.UI;
using Galbenia.Collections;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    /// <summary>
    /// 圆形图操作类
    /// </summary>
    public class DistributingChartAction : PageAction<DistributingChartForm, Galbenia.Web.UI.Proxy.DistributingChartServiceProxy>
    {
        /// <summary>
        /// Width added or removed per zoom step; height moves by this times scale, e.g. 80 × 0.75 =
        /// 60.
        /// </summary>
        const double incrementSize = 80;

        /// <summary>
        /// 图的宽度
        /// </summary>
        double chartWidth;

        /// <summary>
        /// 图的高度
        /// </summary>
        double chartHeight;
        /// <summary>
        /// 高宽比
        /// </summary>
        double scale;

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Keys are boxed doubles to match the (double?) unboxing in DoChangeAxisXLabelAngle,
            // which cannot unbox a boxed int; key 0 is shown as 无.
            Hashtable dic = new Hashtable();
            dic[(double)0] = "无";
            dic[(double)-30] = "-30";
            dic[(double)-60] = "-60";
            dic[(double)-90] = "-90";
            dic[(double)90] = "90";
            dic[(double)60] = "60";
            dic[(double)30] = "30";
            Form.axisXLabelAngle.DataSource = dic;

            // The starting size is taken once here, and the zoom limits and ratio are measured
            // against it. Example: 400 × 300 gives scale 0.75.
            chartWidth = Form.chart.Width;
            chartHeight = Form.chart.Height;
            scale = chartHeight / chartWidth;

            Int32 existCircus = (Int32)Form.ExistsCircus.Value;
            String[] strList = { "柱状图", "饼图", "曲线图" };
            // Item values stay 0, 1, 2 even when the pie entry is skipped because ExistsCircus is
            // 0. DoChangeMode casts the stored value, not the list position, to ChartMode.
            for (int i = 0; i < 3; i++)
            {
                if (i == 1 && existCircus == 0)
                {
                    continue;
                }

                ListItem listItem = new ListItem();
                listItem.Value = i;
                listItem.Text = strList[i];

                Form.rbtn.Items.Add(listItem);
            }


            // The scroll area follows the host size with a floor of 200: a host width of 1000
            // gives 900, and a host width of 250 gives 200.
            Form.chart.ScrollWidth = Math.Max(UIUtils.ApplicationHostSize.Width - 100, 200);
            Form.chart.ScrollHeight = Math.Max(UIUtils.ApplicationHostSize.Height - 150, 200);

            Form.chart.MouseWheel += OnMouseWheel;
        }

        /// <summary>
        /// 鼠标滚轮  
        /// </summary>
        protected void OnMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // Same step logic as DoLarge and DoSmall; a zero delta does nothing.
            if (e.Delta > 0)
            {
                // Grows while width is at most three times the start, so a 400-wide chart can step
                // from 1200 to 1280 and then stops.
                if (Form.chart.Width <= chartWidth * 3)
                {
                    Form.chart.Width += incrementSize;
                    Form.chart.Height += incrementSize * scale;
                }
            }
            if (e.Delta < 0)
            {
                // Shrinks while width exceeds 100, so the last step can leave width just above 20.
                if (Form.chart.Width > 100)
                {
                    Form.chart.Width -= incrementSize;
                    Form.chart.Height -= incrementSize * scale;
                }
            }
        }

        /// <summary>
        /// 改变模式
        /// </summary>
        internal void DoChangeMode(object sender, EventArgs e)
        {
            // The sender's value is the index stored in Initialize.
            ChartMode mode = (ChartMode)((sender as RadioButtonList).Value);
            Form.chart.Mode = mode;
        }

        /// <summary>
        /// 改变数值显示
        /// </summary>
        internal void DoChangeValueVisible(object sender, EventArgs e)
        {
            Form.chart.IsValueVisible = (sender as CheckBox).IsChecked;
        }

        /// <summary>
        /// 刷新
        /// </summary>
        internal void DoRefresh(object sender, EventArgs e)
        {
            // The chart is rebuilt from the form's current saved data.
            IHashObject data = Form.SaveData();
            Form.chart.Refresh(data);
        }

        /// <summary>
        /// 改变3D显示
        /// </summary>
        internal void DoChangeView3D(object sender, EventArgs e)
        {
            Form.chart.View3D = (sender as CheckBox).IsChecked;
        }

        /// <summary>
        /// 另存为
        /// </summary>
        internal void DoSaveAs(object sender, EventArgs e)
        {
            Form.chart.SaveImage();
        }

        /// <summary>
        /// 改变坐标横轴标签的旋转角度
        /// </summary>
        internal void DoChangeAxisXLabelAngle(object sender, EventArgs e)
        {
            Form.chart.AxisXLabelAngle = (double?)Form.axisXLabelAngle.Value;
        }

        /// <summary>
        /// 放大
        /// </summary>
        internal void DoLarge(object sender, EventArgs e)
        {
            if (Form.chart.Width <= chartWidth * 3)
            {
                Form.chart.Width += incrementSize;
                Form.chart.Height += incrementSize * scale;
            }
        }

        /// <summary>
        /// 缩小
        /// </summary>
        internal void DoSmall(object sender, EventArgs e)
        {
            if (Form.chart.Width > 100)
            {
                Form.chart.Width -= incrementSize;
                Form.chart.Height -= incrementSize * scale;
            }
        }

        /// <summary>
        /// This action copies the value to the chart only in DoFormLoading, so it must be set
        /// before the form's loading event fires.
        /// </summary>
        private int decimalScale;
        public int DecimalScale
        {
            get { return decimalScale; }
            set { decimalScale = value; }
        }


        internal void DoFormLoading(object sender, EventArgs e)
        {
            Form.chart.DecimalScale = DecimalScale;
        }

        #region 构造函数

        /// <summary>
        /// 初始化一个<see cref="DistributingChartAction"/>类实例
        /// </summary>
        /// <param name="form">窗体引用</param>
        public DistributingChartAction(DistributingChartForm form)
            : base(form)
        { }

        /// <summary>
        /// 初始化一个<see cref="DistributingChartAction"/>类实例
        /// </summary>
        public DistributingChartAction()
        { }

        #endregion

        #region 抽象实现

        /// <summary>
        /// 创建窗体对象实例
        /// </summary>
        /// <returns>窗体实例</returns>
        protected override DistributingChartForm CreateForm()
        {
            // Form layout is loaded from this gaml resource path.
            return Gaml.GamlReader.LoadForm<DistributingChartForm>("IxveRix/UI/DistributingChart.gaml");
        }

        #endregion

    }
}
