/*
 * A collapsible strip above an XWGrid that shows one toggle button for each saved filter of that
 * grid. After the template is applied, it copies the grid's border, wires the expand and
 * right-click handlers, and loads the grid's filter list from the data service by ConfigGUID,
 * building a button for each entry. Clicking a button toggles it and raises XWGridFilterChange
 * with a node built from every active button's data. Context menus add, edit or delete filters;
 * each change updates Filters, a list of Name/Data entries, and saves it back under the same
 * ConfigGUID. XWGrid must be set before the template is applied.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Galbenia.IxveRix.Script.Proxy;
using Galbenia.Collections;
using Galbenia.Windows.Controls.IxveRix.UI;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Common;
using Galbenia.Net;
using System.Collections;
using ArrayList = Galbenia.Collections.ArrayList;

namespace Galbenia.Windows.Controls.Primitives
{
    public class XWGridFilterPanel : Galbenia.Windows.Controls.Control
    {
        /// <summary>
        /// Height reported by ValidHeight while the filter area is expanded. The 10-unit toggle
        /// height below is reported while it is collapsed.
        /// </summary>
        const double DOUBLE_FilterPanelExpandHeight = 70;
        /// <summary>
        /// Keys of each saved filter entry: STR_Name holds the display name and STR_Data holds the
        /// filter data.
        /// </summary>
        private const string STR_Name = "Name";
        private const string STR_Data = "Data";
        const double DOUBLE_FilterPanelToggleHeight = 10;

        bool isExpand;
        public bool IsExpand
        {
            get { return isExpand; }
            set { isExpand = value; }
        }

        WrapPanel innerPanel;
        public WrapPanel InnerPanel
        {
            get { return innerPanel; }
            set { innerPanel = value; }
        }

        System.Windows.Controls.StackPanel buttonPanel;
        public System.Windows.Controls.StackPanel ButtonPanel
        {
            get { return buttonPanel; }
            set { buttonPanel = value; }
        }

        System.Windows.Controls.Button expandButton;
        public System.Windows.Controls.Button ExpandButton
        {
            get { return expandButton; }
            set { expandButton = value; }
        }

        public double ExpandHeight
        {
            get
            {
                return DOUBLE_FilterPanelExpandHeight;
            }
        }

        public double ToggleHeight
        {
            get
            {
                return DOUBLE_FilterPanelToggleHeight;
            }
        }

        /// <summary>
        /// Only reported to callers: this class sets no height of its own from it. A collapsed
        /// panel gives 10 and an expanded one gives 70.
        /// </summary>
        public double ValidHeight
        { 
            get
            {
                if (isExpand)
                {
                    return ExpandHeight;
                }
                else
                    return ToggleHeight;
            }
        }

        IList filters;
        public IList Filters
        {
            get
            {
                // While nothing has been assigned, each read returns a new empty list that is not
                // stored. The setter, by contrast, stores an empty list in place of null.
                if (filters == null)
                {
                    return new HashObjectList();
                }
                else
                    return filters;
            }
            set 
            {
                if (value == null)
                {
                    filters = new HashObjectList();
                }
                else
                    filters = value;
            }
        }

        #region 过滤方式改变 XWGridFilterChange
        /// <summary>
        /// Raised by a button toggle, with a GridFilterTreeNode built from the data of the buttons
        /// that are active after the toggle.
        /// </summary>
        public event XWGridFilterChangeEvent XWGridFilterChange;
        #endregion

        Galbenia.Windows.Controls.XWGrid xwGrid;
        public Galbenia.Windows.Controls.XWGrid XWGrid
        {
            get { return xwGrid; }
            set { xwGrid = value; }
        }

        public XWGridFilterPanel()
        {
            this.DefaultStyleKey = typeof(XWGridFilterPanel);
            // The panel starts collapsed, so only the toggle strip shows until the expand button
            // is clicked.
            this.isExpand = false;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template must supply these named parts. Initiallize uses innerPanel, buttonPanel
            // and expandButton directly, without checks.
            innerPanel = base.GetTemplateChild("innerPanel") as WrapPanel;
            buttonPanel = base.GetTemplateChild("buttonPanel") as System.Windows.Controls.StackPanel;
            expandButton = base.GetTemplateChild("expandButton") as System.Windows.Controls.Button;
            panelBorder = base.GetTemplateChild("panelBorder") as System.Windows.Controls.Border;

            this.VerticalAlignment = System.Windows.VerticalAlignment.Top;

            // Runs here rather than in the constructor because it needs the template parts found
            // above.
            Initiallize();
        }

        private void Initiallize()
        {
            // Reads the grid, so XWGrid must already be assigned when the template is applied.
            this.BorderThickness = XWGrid.BorderThickness;
            this.BorderBrush = XWGrid.BorderBrush;

            double panelMinHeight = 60;

            innerPanel.MinHeight = panelMinHeight;
            innerPanel.MouseRightButtonDown += new MouseButtonEventHandler(InnerPanel_MouseRightButtonDown);

            buttonPanel.Height = DOUBLE_FilterPanelToggleHeight;
            buttonPanel.HorizontalAlignment = HorizontalAlignment.Center;
            buttonPanel.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            expandButton.Height = DOUBLE_FilterPanelToggleHeight;
            expandButton.Width = 150;
            expandButton.Click += new RoutedEventHandler(ExpandButton_Click);

            // Button loading completes later, in the service callback. SetPanel applies the
            // current expand state at once.
            ShowButton();
            SetPanel();
        }

        #region 动态显示按钮
        /// <summary>
        /// Clears the old buttons immediately, then requests this grid's filters by ConfigGUID. The
        /// callback rebuilds the buttons, treating a null result as an empty list, which leaves
        /// none.
        /// </summary>
        private void ShowButton()
        {
            innerPanel.Children.Clear();

            XWDataServiceProxy serviceProxy = new XWDataServiceProxy();

            serviceProxy.GetGridFilters(XWGrid.ConfigGUID, (result) =>
                {
                    IList list = new HashObjectList();

                    if (result != null)
                    {
                        list = result;
                    }

                    SetShowButton(list);
                });
        }

        /// <summary>
        /// Filters takes this same list reference, so a later Filters.Add changes it in place. Each
        /// entry must be an IHashObject with a Name string and a Data hash; the typed foreach cast
        /// throws on anything else.
        /// </summary>
        private void SetShowButton(IList list)
        {
            innerPanel.Children.Clear();
            Filters = list;

            foreach (IHashObject node in list)
            {
                string name = node.GetValue<string>(STR_Name);
                IHashObject data = node.GetValue<IHashObject>(STR_Data);
                XWGridFilterButton fButton = new XWGridFilterButton(name, data);
                // Left click toggles the filter; right click opens the add/edit/delete menu for
                // this button.
                fButton.Click += new EventHandler(XWGridFilterButton_Click);
                fButton.MouseRightButtonDown += new MouseButtonEventHandler(XWGridFilterButton_MouseRightButtonDown);
                innerPanel.Children.Add(fButton);
            }
        }
        #endregion

        #region innerPanel上右键点击事件
        /// <summary>
        /// A right click on the empty area offers only "添加过滤". A right click on a button is marked
        /// handled there, so this handler does not also open a menu.
        /// </summary>
        private void InnerPanel_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            PopupMenu menu = this.Form.CreateControl<PopupMenu>();
            MenuItem miAddFilter = new MenuItem() { Text = "添加过滤" };

            miAddFilter.Click += new EventHandler(MiAddFilter_Click);

            menu.Items.Add(miAddFilter);

            menu.PopupAt(e.GetPosition(null));
        }
        #endregion

        #region 过滤按钮右键点击事件
        XWGridFilterButton currentButton;
        System.Windows.Controls.Border panelBorder;

        private void XWGridFilterButton_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops it from bubbling to innerPanel, whose handler would
            // open a second, add-only menu.
            e.Handled = true;
            XWGridFilterButton senderButton = sender as XWGridFilterButton;

            if (senderButton == null)
                return;

            // Remembered so that the edit and delete menu items know which button to act on.
            currentButton = senderButton;

            PopupMenu menu = this.Form.CreateControl<PopupMenu>();
            MenuItem miAddFilter = new MenuItem() { Text = "添加过滤" };
            MenuItem miDeleteFilter = new MenuItem() { Text = "删除过滤" };
            MenuItem miEditFilter = new MenuItem() { Text = "编辑过滤" };

            miAddFilter.Click += new EventHandler(MiAddFilter_Click);
            miDeleteFilter.Click += new EventHandler(MiDeleteFilter_Click);
            miEditFilter.Click += new EventHandler(MiEditFilter_Click);

            menu.Items.Add(miAddFilter);
            menu.Items.Add(miDeleteFilter);
            menu.Items.Add(miEditFilter);

            menu.PopupAt(e.GetPosition(null));
        }
        #endregion

        #region 菜单及其方法

        private void MiEditFilter_Click(object sender, EventArgs e)
        {
            // The filter passed is non-null, so on Ok the edited data replaces this button's
            // Filter.
            FilterModify(currentButton.Filter, true);
        }

        private void MiDeleteFilter_Click(object sender, EventArgs e)
        {
            if (currentButton == null)
                return;

            // After the removal, Filters is rebuilt from the remaining buttons and saved, so the
            // stored list matches the panel.
            innerPanel.Children.Remove(currentButton);
            currentButton = null;

            RefreshFilters();
            SaveFilters();
        }

        /// <summary>
        /// Removes every button whose filter refers to filedName, as judged by
        /// GridFilterTreeNode.IsExistFieldName, then rebuilds and saves Filters. Every child is
        /// cast directly, so all must be XWGridFilterButton here.
        /// </summary>
        public void DeleteFilters(string filedName)
        {
            // An empty panel returns early, and nothing is saved.
            if (innerPanel.Children == null
                || innerPanel.Children.Count == 0)
                return;

            IList tempList = new ArrayList();

            foreach (var item in innerPanel.Children)
            {
                XWGridFilterButton btn = (XWGridFilterButton)item;

                GridFilterTreeNode gftn = new GridFilterTreeNode(btn.Filter);

                bool isExit = gftn.IsExistFieldName(filedName, null);

                if (isExit)
                    tempList.Add(item);
            }

            // Matches are removed in a second pass so that Children is not modified while it is
            // being enumerated.
            foreach (var item in tempList)
            {
                innerPanel.Children.Remove(item as UIElement);
            }

            RefreshFilters();
            SaveFilters();
        }

        private void XWGridFilterButton_Click(object sender, EventArgs e)
        {
            XWGridFilterButton button = sender as XWGridFilterButton;

            if (button == null)
                return;

            // IsActive flips before collecting, so the raised node already includes or excludes
            // this button.
            button.IsActive = !button.IsActive;

            RaiseXWGridFilterChange(CollectFilters());
        }

        private void RaiseXWGridFilterChange(GridFilterTreeNode node)
        {
            // With no subscribers, toggling only changes the button's look.
            if (XWGridFilterChange == null)
                return;

            XWGridFilterChange(node);
        }

        private void MiAddFilter_Click(object sender, EventArgs e)
        {
            FilterModify(null, false);
        }

        /// <summary>
        /// Gathers the Filter data of active buttons in panel order and skips any non-button child.
        /// With buttons 1 and 3 of three active, the list holds two entries; with none active, the
        /// node wraps an empty list.
        /// </summary>
        private GridFilterTreeNode CollectFilters()
        {
            IList list = new HashObjectList();
            foreach (var item in this.innerPanel.Children)
            {
                if (!(item is XWGridFilterButton))
                    continue;

                XWGridFilterButton button = item as XWGridFilterButton;

                if (!button.IsActive)
                    continue;

                list.Add(button.Filter);
            }

            GridFilterTreeNode rootFilterNode = new GridFilterTreeNode(list);

            return rootFilterNode;
        }

        /// <summary>
        /// Opens the filter editor modally over the grid's columns, prefilled with filter. On Ok, a
        /// non-null filter means an edit of currentButton; a null filter leads to the naming prompt
        /// for a new entry.
        /// </summary>
        private void FilterModify(IHashObject filter, bool isNewFilter)
        {
            var action = new GridFilterExAction(this.XWGrid.Columns, filter);

            action.Form.Ok += (sendenAction, eAction) =>
            {
                if (filter != null)
                {
                    // The edited filter replaces the button's data; Filters is rebuilt and saved
                    // to the server.
                    currentButton.Filter = action.Filter.SaveData(); 
                    RefreshFilters();
                    SaveFilters();
                }
                else
                    AddFilters(action.Filter);
            };

            action.ExecuteModal();
        }

        /// <summary>
        /// Replaces Filters with a new list holding one Name/Data entry per button, in display
        /// order.
        /// </summary>
        private void RefreshFilters()
        {
            IList list = new HashObjectList();
            foreach (var item in innerPanel.Children)
            {
                if (!(item is XWGridFilterButton))
                    continue;

                XWGridFilterButton button = item as XWGridFilterButton;

                list.Add(GetFilterNode(button.FilterName, button.Filter));
            }

            Filters = list;
        }

        /// <summary>
        /// A null prompt result ends without adding. An empty name shows a message and prompts
        /// again through recursion. Any other name stores the data produced by SaveData(true) under
        /// that name.
        /// </summary>
        private void AddFilters(GridFilterTreeNode filterRootNode)
        {
            Galbenia.Windows.Common.MessageBox.Prompt("请输入过滤方式名称", null, (result) =>
                { 
                    if (result == null) return;

                    if (result == "")
                    {
                        System.Windows.MessageBox.Show("过滤方式名称不能为空，请重新输入。");
                        AddFilters(filterRootNode);
                    }
                    else
                        AddFilter(GetFilterNode(result, filterRootNode.SaveData(true))); 
                });
        }

        private void AddFilter(IHashObject filter)
        {
            // Appends to the current list, saves it, then rebuilds every button from it, so all
            // buttons return to inactive.
            Filters.Add(filter);            

            SaveFilters();

            SetShowButton(Filters);
        }

        /// <summary>
        /// Builds the entry shape that SetShowButton reads back: the name under STR_Name and the
        /// data under STR_Data.
        /// </summary>
        private IHashObject GetFilterNode(string name, IHashObject filter)
        {
            IHashObject node = new HashObject();

            node[STR_Name] = name;
            node[STR_Data] = filter;

            return node;
        }

        private void SaveFilters()
        {
            var serviceProxy = new XWDataServiceProxy();

            // The whole list is sent on each save, keyed by the grid's ConfigGUID, the same key
            // ShowButton loads with.
            serviceProxy.SaveGridFilters(this.XWGrid.ConfigGUID, Filters, null);
        }
        #endregion

        private void ExpandButton_Click(object sender, EventArgs e)
        {
            isExpand = !isExpand;
            SetPanel();
        }

        // 设定依附当前面板上的控件的可视效果。
        private void SetPanel()
        {
            // Only innerPanel is hidden, so the expand button stays visible and the panel can be
            // reopened.
            this.InnerPanel.Visibility = IsExpand ? Visibility.Visible : Visibility.Collapsed;
        }


        /// <summary>
        /// Sets every filter button inactive, refreshing its caption and visual state, without
        /// raising XWGridFilterChange.
        /// </summary>
        public void ResetFilterButtonShowState()
        {
            foreach (var item in this.innerPanel.Children)
            {
                if (!(item is XWGridFilterButton))
                    continue;

                XWGridFilterButton fb = item as XWGridFilterButton;

                fb.IsActive = false;
            }
        }
    }
}
