/*
 * Lets the user choose how the date range held in the form's mindate and maxdate fields is split
 * into grid rows, either with a built-in preset (day, week, month, quarter, year) computed by
 * GroupDateList or with named custom groupings kept in the grid's CustomDateGroup dictionary.
 * Initialize measures the span in days, picks a default preset with GetQueryType, fills the
 * querymode dropdown with the presets that suit that span plus every saved custom caption, and
 * shows the preset rows. The custom group being worked on is described by dataGroup, and
 * CustomGroupByBtn switches the buttons, grid editability and queryType between preset and custom
 * mode. Adding and renaming open a modal DateCaptionInputAction whose Ok event is handled by
 * Form_Ok. CheckSave stops a change of grouping, an add or a rename while a newly added group is
 * still unsaved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Galbenia.Collections;
using Galbenia.Common;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Gaml;
using Galbenia.Web.UI.Proxy;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    /// <summary>
    /// 自定义日期分组设置
    /// </summary>
    public class DateGroupAction : PageAction<DateGroupForm, DateGroupServiceProxy>
    {
        /// <summary>
        /// Set only by CustomGroupByBtn: 1 while a custom group is shown, 0 for a preset; DoDel
        /// removes a group only when it is 1.
        /// </summary>
        int queryType = 0;//0:系统时间分组，1：自定义时间分组
        /// <summary>
        /// Counter that prefixes new custom keys. It starts at the five preset options and rises by
        /// one for each saved caption listed, so with two saved groups the next new key begins
        /// "7_".
        /// </summary>
        int num = 5;
        /// <summary>
        /// Holds DateCaptionName, Key, Index (dropdown position) and Type ("add" until saved, then
        /// "edit").
        /// </summary>
        HashObject dataGroup = new HashObject();//当前自定义时间分组信息
        /// <summary>
        /// Rows of the default preset, shown again after a custom group is deleted.
        /// </summary>
        HashObjectList sourceList = new HashObjectList();//原始分组信息
        public DateGroupAction(DateGroupForm form)
            : base(form)
        {
        }

        // When the application starup, there have no any Form opened.
        // And the instance of Form should auto created by itself.
        // The default constructor should be provided in this situution.
        public DateGroupAction()
        {
        }

        protected override DateGroupForm CreateForm()
        {
            return GamlReader.LoadForm<DateGroupForm>("IxveRix/UI/DateGroup.gaml");
        }

        private DateTime minDate;
        private DateTime maxDate;
        DateType dateType;

        /// <summary>
        /// True from the moment Form_Ok adds a group until DateCaptionSave marks it "edit", and
        /// false when dataGroup is empty.
        /// </summary>
        private bool IsAdd
        {
            get
            {
                return (dataGroup.ContainsKey("Type") && dataGroup["Type"].ToString()=="add");
            }
        }


        #region 初始化方法集
        public override void Initialize()
        {
            base.Initialize();
            minDate = Convert.ToDateTime(this.Form.mindate.Value);
            maxDate = Convert.ToDateTime(this.Form.maxdate.Value);
            TimeSpan ts = maxDate.Subtract(minDate);
            //相差天数
            int diffDays = (int)ts.TotalDays;
            // For example a 45-day span gives Month.
            this.dateType = GetQueryType(diffDays);
            LoadListItems(diffDays);
            // Preset values in the dropdown are DateType numbers as strings. Any span over 365
            // days gives Year, and "4" is listed for every span, so the default is always among
            // the items.
            this.Form.querymode.Value = ((int)this.dateType).ToString();//设置默认值
            GroupDateList list = new GroupDateList(minDate, maxDate);
            // The cast requires GetDateList to return a HashObjectList here.
            this.sourceList = (HashObjectList)list.GetDateList(this.dateType);
            this.Form.grid.DataSource = this.sourceList;
            Form.InitSystemShortcut();//工作台快捷操作　
        }

        /// <summary>
        /// 加载时间分组下拉列表
        /// </summary>
        private void LoadListItems(int diffDays)
        {
            this.Form.querymode.Items.Clear();
            // Each entry is a value=text pair. Spans over 365 days drop the day option, spans over
            // 730 also drop the week option, and spans over 1095 keep only the year option; for
            // example 800 days lists month, quarter and year.
            string strMode = "0=按日,1=按周,2=按月,3=按季度,4=按年";
            if (diffDays > 365 && diffDays <= 730)
            {
                strMode = "1=按周,2=按月,3=按季度,4=按年";
            }
            if (diffDays > 730 && diffDays <= 1095)
            {
                strMode = "2=按月,3=按季度,4=按年";
            }
            if (diffDays > 1095)
            {
                strMode = "4=按年";
            }
            string[] arr = strMode.Split(',');
            foreach (string s in arr)
            {
                string[] str = s.Split('=');
                // A pair without exactly one '=' is skipped.
                if (str.Length == 2)
                {
                    ListItem list = new ListItem(str[0], str[1]);
                    this.Form.querymode.Items.Add(list);
                }
            }
            AddCustomDateCaption();
        }

        private void AddCustomDateCaption()
        {
            // Each entry maps a key to the list of its rows, and the caption is read from the
            // first row. Entries whose first row has no DateCaption are not listed and do not
            // advance num.
            foreach (KeyValuePair<string, object> ii in this.Form.grid.CustomDateGroup)
            {
                if (((HashObject)((IList)ii.Value)[0]).ContainsKey("DateCaption"))
                {
                    string dateCation = ((HashObject)((IList)ii.Value)[0])["DateCaption"].ToString();
                    ListItem list = new ListItem(ii.Key, dateCation);
                    this.Form.querymode.Items.Add(list);
                    num++;
                }
            }
        }
        #endregion 初始化方法集


        #region Public Methods
        /// <summary>
        /// 选择行
        /// </summary>
        internal void DoGridSelectionChanged(object sender, EventArgs e)
        {
            IHashObject info = this.Form.grid.SelectedRowData;
        }
        /// <summary>
        /// 　为新增行增加一个默认值
        /// </summary>
        internal void DoGridNewRecord(object sender, DataGridNewRecordEventArgs e)
        {
            IHashObject hashobject = (IHashObject)e.RowData;
            // New rows start marked as in use.
            hashobject["InUse"] = true;
        }

        internal void DoDateLostFocus(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// 列标左键点击
        /// </summary>
        internal void DoRowDeleteColumnClick(object sender, RowDeleteColumnClickEventArgs e)
        {
            if (!UIUtils.Confirm("确定删除？"))
            {
                // Cancelling stops the row from being removed when the user declines.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 修改分组方式
        /// </summary>
        internal void DoChange(object sender, EventArgs e)
        {
            //检查新增的分组是否保存
            CheckSave();
            //根据下拉列表修改分组方式
            if (NumberUtils.IsDecimal(this.Form.querymode.Value.ToString()))
                GetDateGroup();     //自动时间
            else
                GetCustomGroup(this.Form.querymode.Value.ToString());   //自定义时间
        }
        /// <summary>
        /// Throws AbortException to stop the calling handler. When a new group is unsaved, the
        /// dropdown is first put back on that group's item so the user stays on it. It also stops
        /// when nothing is selected.
        /// </summary>
        private void CheckSave()
        {
            if (this.IsAdd)
            {
                int oldindex = int.Parse(dataGroup["Index"].ToString());
                this.Form.querymode.SelectedIndex = oldindex;
                throw new AbortException("刚才新增加的分组没有保存，请先保存。");
            }
            else if (this.Form.querymode.SelectedIndex == -1)
                throw new AbortException("请选择需要改名的项。");
        }
        /// <summary>
        /// 新增
        /// </summary>
        internal void DoAdd(object sender, EventArgs e)
        {
            //检查新增的分组是否保存
            CheckSave();
            PageAction pageAction = new DateCaptionInputAction();
            // "add" tells Form_Ok to create a new group instead of renaming.
            pageAction.PageParams["type"] = "add";
            pageAction.Form.ShowModal();
            pageAction.Form.Ok += new EventHandler<System.ComponentModel.CancelEventArgs>(Form_Ok);
        }

        //日期名称输入框事件
        private void Form_Ok(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string dateTime = ((DateCaptionInputForm)sender).dateCaption.Text;
            string type = ((DateCaptionInputForm)sender).PageParams["type"].ToString();

            //添加
            if (type == "add")
            {
                // Post-increment: with num 7 and caption "Q" the key is "7_Q" and num becomes 8.
                string key = string.Format("{0}_{1}", num++, dateTime);

                AddListItem(dateTime, key);
                dataGroup.Clear();
                dataGroup.Add("DateCaptionName", dateTime);
                dataGroup.Add("Type", type);
                dataGroup.Add("Key", key);
                // The new item is last; CheckSave uses this index to return to it.
                dataGroup.Add("Index", this.Form.querymode.Items.Count - 1);
                this.Form.querymode.SelectedIndex = this.Form.querymode.Items.Count - 1;
                // The grid starts empty for the new group's rows. CustomDateGroup gets nothing
                // until DoSave.
                this.Form.grid.DataSource = null;

                // Enables editing and sets queryType to 1, so the new group can be saved or
                // deleted.
                CustomGroupByBtn(true);
            }
            else//修改
            {
                // dataGroup was filled by GetCustomHashObject when the group was chosen, so its
                // Key names the group being renamed.
                dataGroup["DateCaptionName"] = dateTime;
                this.SetDateCaptionName(dataGroup);
            }
        }


        /// <summary>
        /// 改名
        /// </summary>
        internal void DoRename(object sender, EventArgs e)
        {
            //检查新增的分组是否保存
            CheckSave();
            //显示改名窗体
            PageAction pageAction = new DateCaptionInputAction();
            pageAction.PageParams["type"] = "edit";
            pageAction.Form.ShowModal();
            pageAction.Form.Ok += new EventHandler<System.ComponentModel.CancelEventArgs>(Form_Ok);
        }

        /// <summary>
        /// 修改下拉菜单列表名称
        /// </summary>
        private void SetDateCaptionName(HashObject hashobject)
        {
            string newName = hashobject["DateCaptionName"].ToString();
            string key = hashobject["Key"].ToString();
            // Keys that are not yet stored are ignored.
            if (this.Form.grid.CustomDateGroup.ContainsKey(key))
            {
                IList list = (IList)this.Form.grid.CustomDateGroup[key];
                ((HashObject)list[0])["DateCaption"] = newName;
                this.Form.grid.NotifyConfigChanged(true);
                this.SetSelectedItemText(newName);
            }
        }

        /// <summary>
        /// 更改下拉列表中相应项的text
        /// </summary>
        private void SetSelectedItemText(string newName)
        {
            // Relies on the renamed group still being the selected item.
            this.Form.querymode.Items[this.Form.querymode.SelectedIndex].Text = newName;
            this.Form.querymode.RefreshItems();
        }

        /// <summary>
        /// 删除
        /// </summary>
        internal void DoDel(object sender, EventArgs e)
        {
            if (this.Form.querymode.Value == null)
            {
                MessageBox.Show("请选中要删除的项");
            }
            else
                MessageBox.Confirm("确定删除？",
                    delegate(bool result)
                    {
                        if (result)
                        {
                            // Presets cannot be deleted; confirming while one is shown does
                            // nothing.
                            if (this.queryType == 1)
                            {
                                (base.Form.grid.CustomDateGroup).Remove(this.Form.querymode.Value.ToString());
                                base.Form.grid.NotifyConfigChanged(true);
                                // Removes the selected item, which is the group whose key was just
                                // removed.
                                base.Form.querymode.Items.RemoveAt(this.Form.querymode.SelectedIndex);
                                base.Form.querymode.RefreshItems();
                                // The default preset is selected by its value, so it is found
                                // whichever presets are listed.
                                this.Form.querymode.Value = ((int)this.dateType).ToString();
                                // Back to preset mode: buttons disabled, grid read-only, queryType
                                // 0.
                                CustomGroupByBtn(false);
                                dataGroup.Clear();

                                this.Form.grid.DataSource = this.sourceList;
                            }
                        }
                    });
        }
        #endregion Public Methods


        #region private fields
        #region 界面方法
        /// <summary>
        /// 自动分组方式
        /// </summary>
        private void GetDateGroup()
        {
            // Preset values are parsed back to DateType, so "2" shows monthly rows.
            DateType dateType = (DateType)int.Parse(this.Form.querymode.Value.ToString());
            GroupDateList list = new GroupDateList(minDate, maxDate);
            //更新界面日期范围数据;
            this.Form.grid.DataSource = list.GetDateList(dateType);
            CustomGroupByBtn(false);
        }

        /// <summary>
        /// 自定义分组方式
        /// </summary>
        private void GetCustomGroup(string strkey)
        {
            //更新界面日期范围数据;
            if (this.Form.grid.CustomDateGroup.ContainsKey(strkey))
            {
                IList list = (IList)this.Form.grid.CustomDateGroup[strkey];
                // Shows the stored rows of the chosen group.
                this.Form.grid.Refresh(list);
                // Records the chosen group so rename and save act on it.
                GetCustomHashObject();
                CustomGroupByBtn(true);
            }
        }

        /// <summary>
        /// 获取当前自定义分组的Hashobject信息
        /// </summary>
        private void GetCustomHashObject()
        {
            dataGroup.Clear();
            dataGroup.Add("DateCaptionName", this.Form.querymode.Text);
            dataGroup.Add("Key", this.Form.querymode.Value.ToString());
            dataGroup.Add("Index", this.Form.querymode.SelectedIndex);
            // "edit" keeps IsAdd false for a group that already exists.
            dataGroup.Add("Type", "edit");
        }

        /// <summary>
        /// 自定义分组按钮设置
        /// </summary>
        private void CustomGroupByBtn(bool flag)
        {
            this.Form.Save.IsEnabled = flag;
            this.Form.Delete.IsEnabled = flag;
            this.Form.Rename.IsEnabled = flag;
            this.Form.grid.IsReadOnly = !flag;
            // queryType always mirrors the button state.
            queryType = (flag) ? 1 : 0;
        }
        #endregion 界面选择日期方式


        /// <summary>
        /// 保存
        /// </summary>
        internal void DoSave(object sender, EventArgs e)
        {
            // Saves whichever group dataGroup currently describes, whether new or chosen.
            DateCaptionSave(dataGroup);
        }

        /// <summary>
        /// 保存自定义名称
        /// </summary>
        /// <param name="hashobject"></param>
        private void DateCaptionSave(HashObject hashobject)
        {
            string DateCaption = hashobject["DateCaptionName"].ToString();
            // Validation inside may throw before anything is stored.
            IList savedata = GetGridSaveData(DateCaption);

            //更新所有代表该自定义分组的startdate,enddate,DateCaption
            string key = hashobject["Key"].ToString();
            // Marks the group saved, so CheckSave lets the user move on.
            hashobject["Type"] = "edit";

            // Creates the entry for a new key or replaces the rows of an existing one.
            this.Form.grid.CustomDateGroup[key] = savedata;
            this.Form.grid.NotifyConfigChanged(true);
            MessageBox.Show("保存成功");
        }

        /// <summary>
        /// 添加时
        /// 增加名称列表名
        /// </summary>
        private void AddListItem(string DateCaption, string newkey)
        {
            ListItem list = new ListItem(newkey, DateCaption);
            this.Form.querymode.Items.Add(list);
            this.Form.querymode.RefreshItems();

        }

        /// <summary>
        /// 获取表格数据集
        /// </summary>
        private IList GetGridSaveData(string DateCaption)
        {
            //获取当前表格数据集的分组每行的数据
            IList list = this.Form.grid.SaveData();
            // Rebinds the grid to the list whose rows are updated below.
            this.Form.grid.DataSource = list;
            //开始结束日期校验
            object index = this.Form.grid.CheckDateList(list, minDate, maxDate);
            // A non-null result from CheckDateList aborts the save with a message built from that
            // value.
            if (null != index)
                throw new AbortException(index + "名称重复");
            for (int i = 0; i < list.Count; i++)
            {
                HashObject hashObject = (HashObject)list[i];
                hashObject["DateCaption"] = DateCaption;
                // Dates are stored as short date strings in the current culture's format.
                hashObject["startdate"] = DateTime.Parse(hashObject["startdate"].ToString()).ToShortDateString();
                hashObject["enddate"] = DateTime.Parse(hashObject["enddate"].ToString()).ToShortDateString();
            }
            return list;
        }

        /// <summary>
        /// Picks the default preset from the span in days: up to 7 gives Day, 8 to 30 Week, 31 to
        /// 90 Month, 91 to 365 Quarter, and over 365 Year. A negative span also gives Day.
        /// </summary>
        private DateType GetQueryType(int diffDays)
        {
            if (diffDays <= 30 && diffDays > 7)
            {
                return DateType.Week;
            }
            if (diffDays <= 90 && diffDays > 30)
            {
                return DateType.Month;
            }
            if (diffDays <= 365 && diffDays > 90)
            {
                return DateType.Quarter;
            }
            if (diffDays > 365)
            {
                return DateType.Year;
            }

            return DateType.Day;
        }
        #endregion private fields

    }
}
