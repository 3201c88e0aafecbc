using System.Collections.Generic;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// Chart data built by the caller instead of fetched from the server: one ChartItem per
    /// series. Data gives it in the shape the server sends ("items", each with "title",
    /// "xLabels" and "yValues").
    /// </summary>
    public class ChartDataSource
    {
        private List<ChartItem> chartItems = new List<ChartItem>();

        public List<ChartItem> ChartItems
        {
            get { return chartItems; }
        }

        /// <summary>
        /// Adds an empty series at the end and returns it.
        /// </summary>
        public ChartItem AddItem()
        {
            ChartItem item = new ChartItem();
            chartItems.Add(item);
            return item;
        }

        public IHashObject Data
        {
            get
            {
                List<object> items = new List<object>();
                foreach (ChartItem item in chartItems)
                {
                    HashObject hash = new HashObject();
                    hash["title"] = item.Title;
                    hash["xLabels"] = item.XLabels.ToArray();
                    hash["yValues"] = item.YValues.ToArray();
                    items.Add(hash);
                }
                return new HashObject("items", items);
            }
        }
    }

    /// <summary>
    /// One chart series: a title and its points, an x label with a y value each.
    /// </summary>
    public class ChartItem
    {
        private string title;
        private List<object> xLabels = new List<object>();
        private List<object> yValues = new List<object>();

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        internal List<object> XLabels
        {
            get { return xLabels; }
        }

        internal List<object> YValues
        {
            get { return yValues; }
        }

        public void AddCoordinate(string xLabel, decimal yValue)
        {
            xLabels.Add(xLabel);
            yValues.Add(yValue);
        }
    }
}
