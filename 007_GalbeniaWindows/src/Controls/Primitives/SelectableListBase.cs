using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using Galbenia.Collections;
using Galbenia.Web;
using Galbenia.Windows.Common;
using Galbenia.Windows.Gaml;

namespace Galbenia.Windows.Controls.Primitives
{
    /// <summary>
    /// Holds list data for derived controls. Setting ListItems ("value=text,value=text") fills
    /// Items from it; setting DataSource calls DoDataSourceChanged, where a derived control binds
    /// it into Items.
    /// </summary>
    public abstract class SelectableListBase : EditBase, IListControl
    {
        private string _listItems;
        public string ListItems
        {
            get { return _listItems; }
            set
            {
                _listItems = value;
                ListControl.FillItems(Items, value);
                if (IsInitialized)
                {
                    DoInitElements();
                }
            }
        }

        object _dataSource;
        /// <summary>
        /// 数据源
        /// </summary>
        public object DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; DoDataSourceChanged(); }
        }
        string _dataValueField;
        /// <summary>
        /// 数据源的键值用来存储项目数据
        /// </summary>
        public string DataValueField
        {
            get { return _dataValueField; }
            set { _dataValueField = value; }
        }
        string _dataTextField;
        /// <summary>
        /// 数据显示字段，用来显示数据源中的项目
        /// </summary>
        public string DataTextField
        {
            get { return _dataTextField; }
            set { _dataTextField = value; }
        }
        /// <summary>
        /// Created once and never replaced, so callers can keep a reference to Items.
        /// </summary>
        private ListItemCollection items = new ListItemCollection();
        public ListItemCollection Items
        {
            get
            {
                return items;
            }
        }

        protected virtual void DoDataSourceChanged()
        {
        }

        /// <summary>
        /// Fills the inner control from Items; derived controls call it once the inner control
        /// exists.
        /// </summary>
        protected virtual void DoInitElements()
        {
        }
    }
}
