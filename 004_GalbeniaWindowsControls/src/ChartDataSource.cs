/*
 * Builds input for a chart. Series are added one at a time, and each one collects its labels and
 * values in two parallel lists. Data rebuilds a hash object from the current series every time it
 * is read.
 */
using System.Collections.Generic;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 图表的数据源：每个 ChartItem 是一个系列。Data 按 Chart 读取的格式给出：
    /// "items" 中每个系列有 "title"、"xLabels"（标签数组）和 "yValues"（值数组，与标签一一对应）。
    /// </summary>
    public class ChartDataSource
    {
        private List<ChartItem> chartItems = new List<ChartItem>();

        public IList<ChartItem> ChartItems
        {
            get { return chartItems; }
        }

        /// <summary>
        /// 添加一个系列
        /// </summary>
        public ChartItem AddItem()
        {
            ChartItem item = new ChartItem();
            chartItems.Add(item);
            return item;
        }

        /// <summary>
        /// 每次读取都按当前的系列新建
        /// </summary>
        public IHashObject Data
        {
            get
            {
                // With no series, "items" is still present and holds no entries.
                ArrayList items = new ArrayList(chartItems.Count);
                foreach (ChartItem item in chartItems)
                {
                    items.Add(item.ToHashObject());
                }
                IHashObject data = new HashObject();
                data["items"] = items;
                return data;
            }
        }
    }

    /// <summary>
    /// 图表的一个系列：标题和按顺序添加的坐标（X 标签、Y 值）
    /// </summary>
    public class ChartItem
    {
        private List<object> xLabels = new List<object>();
        private List<object> yValues = new List<object>();

        public string Title { get; set; }

        /// <summary>
        /// Adding both in one call keeps the two lists the same length, so index i of xLabels pairs
        /// with index i of yValues; two calls give two labels and two values.
        /// </summary>
        public void AddCoordinate(string xLabel, decimal yValue)
        {
            xLabels.Add(xLabel);
            yValues.Add(yValue);
        }

        internal IHashObject ToHashObject()
        {
            IHashObject item = new HashObject();
            item["title"] = Title;
            // ToArray copies the lists, so coordinates added after a Data read do not show up in
            // the object already returned.
            item["xLabels"] = xLabels.ToArray();
            item["yValues"] = yValues.ToArray();
            return item;
        }
    }
}
