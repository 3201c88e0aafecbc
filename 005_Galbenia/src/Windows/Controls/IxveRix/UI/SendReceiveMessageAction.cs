/*
 * Runs a messaging form in one of two modes chosen by IsSend. In compose mode the user moves
 * employees from the list grid into the receive grid, building receiverList, then sends one
 * message to all of them. In inbox mode received messages are grouped per sender into
 * senderMessageList and shown as tabs, and selecting a tab makes that sender the only receiver for
 * replies. Both modes start from GetUserList, whose callback fills userHash (id to name), which
 * the display methods read, so messages are shown only after that reply. Service calls continue in
 * the _...Succeeded callbacks.
 */
using System;
using System.Collections.Generic;
using Galbenia.Windows.Common;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    /// <summary>
    /// 发送/接收消息窗体
    /// </summary>
    public class SendReceiveMessageAction : PageAction<SendReceiveMessageForm, Galbenia.IxveRix.UI.Proxy.SendReceiveMessageServiceProxy>
    {
        /// <summary>
        /// 多行且大小不定的字符串类型发送人ID
        /// </summary>
        const string STRING_SENDERID = "senderid";
        /// <summary>
        /// 消息
        /// </summary>
        const string STRING_MESSAGE = "message";
        /// <summary>
        /// 小整型(2 字节)、大整型(4 字节)整数数据ID
        /// </summary>
        const string STRING_ID = "id";
        /// <summary>
        /// 不定长度的字符类型(100)职员姓名
        /// </summary>
        const string STRING_NAME = "name";
        /// <summary>
        /// 发送时间
        /// </summary>
        const string STRING_SEND = "senddate";

        /// <summary>
        /// 接收职员列表
        /// </summary>
        Dictionary<string, string> receiverList = new Dictionary<string, string>();
        /// <summary>
        /// 发送人为key,所有消息空中为value
        /// </summary>
        Dictionary<string, IHashObjectList> senderMessageList = new Dictionary<string, IHashObjectList>();
        /// <summary>
        /// 用户hash
        /// </summary>
        HashObject userHash = null;
        /// <summary>
        /// 通过此参数判断进入当前页面的方式true为点新增进入，false为消息导航点击进入(收件箱)
        /// </summary>
        private bool isSend;
        /// <summary>
        /// Must be set before Initialize, which reads it to hide one panel and to choose what the
        /// user list callback loads.
        /// </summary>
        public bool IsSend
        {
            get { return isSend; }
            set { isSend = value; }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            if (IsSend)
            {
                Form.ReceiveModel.IsVisible = false;
            }
            else
            {
                Form.SendModel.IsVisible = false;
            }


            // Each grid's context menu gets one extra item: the list grid's adds to receivers, and
            // the receive grid's removes.
            Form.list.PopopMenuLoading += DoGridPopopMenuLoadingList; //新增
            Form.receive.PopopMenuLoading += DoGridPopopMenuLoadingListReceive;
            DataBind();
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        private void DataBind()
        {
            // The user list is needed in both modes, because the names of message senders come
            // from it.
            Service.GetUserList(_GetUserListSucceeded); //无论新增还是消息导航
        }
        /// <summary>
        /// 绑定消息
        /// </summary>
        private void BindReceiveMessage()
        {
            Service.ReceiveMessage(_ReceiveMessageSucceeded);
        }
        /// <summary>
        /// 绑定带会话选项卡的TabControlList
        /// </summary>
        /// <param name="data">消息列表</param>
        /// <returns>HashObject格式的数据</returns>
        private HashObject ConstructDataSource(System.Collections.IList data)
        {
            // Groups rows by senderid. Example: rows from senders A, B, A give senderMessageList A
            // → [1st, 3rd] and B → [2nd]. The result has one entry each for A and B, mapped to the
            // user's name or to an empty string when the id is unknown.
            HashObject rs = new HashObject();
            foreach (HashObject row in data)
            {
                string id = row[STRING_SENDERID].ToString();
                // Every incoming row is also written to the display at once, for all senders,
                // before any tab is chosen.
                ShowMessage(row); //发过来的新消息
                if (senderMessageList.ContainsKey(id))
                { //包含则添加到已经
                    senderMessageList[id].Add(row);
                }
                else
                {
                    IHashObjectList list = new HashObjectList();
                    list.Add(row);
                    senderMessageList.Add(id, list);
                    object name = null;
                    if (userHash.TryGetValue(id, out name))
                    {
                        rs.Add(id, name);
                    }
                    else
                    {
                        rs.Add(id, "");
                    }
                }
            }
            return rs;
        }
        #region 操作左侧职员列表

        /// <summary>
        /// 绑定左侧菜单
        /// </summary>
        private void DoGridPopopMenuLoadingList(object sender, XWGridPopopMenuEventArgs e)
        {
            // Requires the menu to already hold a MenuItem at index 0: that item is marked to
            // start a group, and the new item goes above it.
            MenuItem item = new MenuItem();
            item.Text = "新增到接收职员";
            item.Click += (sender1, e1) => { AppandToReceive(sender1, e1); };
            (e.PopupMenu.Items[0] as MenuItem).BeginGroup = true;
            e.PopupMenu.Items.Insert(0, item);
        }
        /// <summary>
        /// 绑定右侧菜单
        /// </summary>
        private void DoGridPopopMenuLoadingListReceive(object sender, XWGridPopopMenuEventArgs e)
        {
            MenuItem item = new MenuItem();
            item.Text = "移除该接收职员";
            item.Click += (sender1, e1) => { RemoveFromReceive(sender1, e1); };
            (e.PopupMenu.Items[0] as MenuItem).BeginGroup = true;
            e.PopupMenu.Items.Insert(0, item);
        }
        /// <summary>
        /// 历史消息
        /// </summary>
        internal void DoHistroy(object sender, EventArgs e)
        {
            // History is requested only when there is exactly one receiver; with none or several,
            // nothing happens.
            if (receiverList.Count == 1)
            { 
                string[] key= new string[1];
                receiverList.Keys.CopyTo(key,0);
                Service.GetHistoryMessage(key[0], _GetHistoryMessageSucceeded);
            }           
        }
        #endregion

        /// <summary>
        /// 发送
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void DoSend(object sender, EventArgs e)
        {
            if (IsNonCapableSend())
                return;
            // Receiver ids are sent as keys of a nested object with empty values, under
            // receiverid.
            IHashObject dic = new HashObject();
            foreach (string key in receiverList.Keys)
            {
                dic.Add(key, "");
            }
            HashObject data = new HashObject();
            data["receiverid"] = dic;
            // The text comes from the text box of the current mode.
            data[STRING_MESSAGE] = IsSend ? Form.sSendMessage.Text : Form.rSendMessage.Text;
            Service.SendMessage(data, tdata => {
                // The reply must carry senderid, senddate and message, since ShowMessage reads all
                // three from it.
                ShowMessage(tdata);
                if (!IsSend)//发送的消息不由自己来记录，由服务器记录
                {
                    data[STRING_SEND] = tdata[STRING_SEND];
                    data[STRING_SENDERID] = tdata[STRING_SENDERID];
                    // In inbox mode the sent message is stored under the tab selected when the
                    // reply arrives. Switching back to that tab replays it with the server's time
                    // and sender id.
                    senderMessageList[Form.tlMain.Value.ToString()].Add(data);
                }
            });
        }
        /// <summary>
        /// 是否可以发送
        /// </summary>
        /// <returns></returns>
        private bool IsNonCapableSend()
        {
            // || stops at the first true check, so at most one alert applies. Receivers are
            // checked before text, and whitespace-only text counts as empty because of Trim.
            return UIUtils.CheckAlert(receiverList.Count == 0, "请添加接收人!")
                                || UIUtils.CheckAlert(IsSend && String.IsNullOrEmpty(Form.sSendMessage.Text.Trim()), "发送内容不能为空!")
                                || UIUtils.CheckAlert(!IsSend && String.IsNullOrEmpty(Form.rSendMessage.Text.Trim()), "发送内容不能为空!");
        }

        internal void DoClose(object sender, EventArgs e)
        {
            Form.Close();
        }

        internal void DoTabChange(object sender, EventArgs e)
        {
            // Tab values are the sender ids that ConstructDataSource used as keys, so this lookup
            // finds that sender's messages.
            IHashObjectList data = senderMessageList[Form.tlMain.Value.ToString()];
            Form.rMessage.Clear();
            // After a tab change, replies go only to that tab's sender.
            receiverList.Clear();
            receiverList.Add(Form.tlMain.Value.ToString(), Form.tlMain.Text);
            foreach (HashObject row in data)
            {
                ShowMessage(row);
            }
        }
        #region 操作左侧职员列表

        /// <summary>
        /// 追加到接收职员列表
        /// </summary>
        internal void AppandToReceive(object sender, EventArgs e)
        {
            // Nothing happens when no row is selected or the selected index is past the row count.
            if (Form.list.RowCount < Form.list.SelectedRowIndex || Form.list.SelectedRow == null)
                return;
            AdjustFormDataSource(true);
        }

        internal void RemoveFromReceive(object sender, EventArgs e)
        {
            if (Form.receive.RowCount < Form.receive.SelectedRowIndex || Form.receive.SelectedRow == null)
                return;
            AdjustFormDataSource(false);
        }

        private void AdjustFormDataSource(bool isAppand)
        {
            // A grid without a data source starts from an empty list, so the first move into the
            // receive grid works.
            ArrayList rowAppandedData = (ArrayList)Form.list.PagerDataSource ?? new ArrayList();
            ArrayList rowRemovedData = (ArrayList)Form.receive.PagerDataSource ?? new ArrayList();
            IHashObject row;
            if (isAppand)
            {
                // Adding moves the selected row from the list grid to the receive grid and records
                // the receiver. Removing moves it back and drops the receiver by id.
                row = UpdateXwGuidPagerDataSource(rowAppandedData, rowRemovedData, Form.list);
                receiverList.Add(row[STRING_ID].ToString(), row[STRING_NAME].ToString());
            }
            else
            {
                row = UpdateXwGuidPagerDataSource(rowRemovedData, rowAppandedData, Form.receive);
                receiverList.Remove(row[STRING_ID].ToString());
            }
            // After every move, both grids have their lists reassigned and refreshed.
            Form.list.PagerDataSource = rowAppandedData;
            Form.list.Refresh(rowAppandedData);
            Form.receive.PagerDataSource = rowRemovedData;
            Form.receive.Refresh(rowRemovedData);
        }
        /// <summary>
        /// 刷新有序列表
        /// </summary>
        private IHashObject UpdateXwGuidPagerDataSource(ArrayList rowRemovedXwGuid, ArrayList rowAppandedXwGuid, XWGrid xwGrid)
        {
            // The rebuilt row holds only strings, because every value comes from a TextBlock.
            HashObject row = GetHashObjectFromRow(xwGrid);
            foreach (HashObject rowBegin in rowRemovedXwGuid)
            {
                // The source id is converted to a string so it can match the cell text: a server
                // id 42 becomes "42" and equals the cell's "42".
                if (Object.Equals(row[STRING_ID], Convert.ToString(rowBegin[STRING_ID])))
                { //已经存在,在以前的列表中移除一个相同的对象
                    rowRemovedXwGuid.Remove(rowBegin);
                    // The break is required, because removing from the list being enumerated would
                    // make the next foreach step throw.
                    break;
                }
            }
            // The string-valued copy is added, not the original row object.
            rowAppandedXwGuid.Add(row);
            return row;
        }
        /// <summary>
        /// 获取行数据
        /// </summary>
        private HashObject GetHashObjectFromRow(XWGrid xwGrid)
        {
            HashObject data = new HashObject();
            for (int i = 0; i < xwGrid.Columns.Count; i++)
            {
                // One entry per column, keyed by column name; every cell of the selected row must
                // hold a TextBlock for this cast.
                data[xwGrid.Columns[i].ColumnName] = ((System.Windows.Controls.TextBlock)xwGrid.SelectedRow.Cells[i].Content).Text;
            }
            return data;
        }
        #endregion
        /// <summary>
        /// 展示消息
        /// </summary>
        /// <param name="data"></param>
        private void ShowMessage(IHashObject data)
        {
            // Unknown sender ids show an empty name, and userHash must already be filled.
            string name = userHash.ContainsKey(data[STRING_SENDERID].ToString()) ? userHash[data[STRING_SENDERID].ToString()].ToString() : "";
            // Compose mode rebuilds the whole text with the new entry appended, while inbox mode
            // appends to rMessage. Each entry is a line with the name and send time, then a line
            // with the text.
            if (IsSend)
                Form.sMessage.Text = string.Format("{0}\r\n{1} {2}\r\n{3}", Form.sMessage.Text,name, data[STRING_SEND], data[STRING_MESSAGE]);
            else
                Form.rMessage.AppendMessage(string.Format("\r\n{0} {1}\r\n{2}", name, data[STRING_SEND], data[STRING_MESSAGE]));
        }

        #region 构造函数

        /// <summary>
        /// 初始化一个<see cref="SendReceiveMessageAction"/>类实例
        /// </summary>
        /// <param name="form">窗体引用</param>
        public SendReceiveMessageAction(SendReceiveMessageForm form)
            : base(form)
        { }

        /// <summary>
        /// 初始化一个<see cref="SendReceiveMessageAction"/>类实例
        /// </summary>
        public SendReceiveMessageAction()
        { }

        #endregion

        #region 抽象实现
        private void _GetHistoryMessageSucceeded(System.Collections.IList data)
        { //绑定会话记录
            if (data == null)
                return;
            // Replaces the display with the returned history; a null reply leaves the display
            // unchanged.
            Form.rMessage.Clear();
            foreach (HashObject row in data)
            {
                Form.rMessage.AppendMessage(string.Format("\r\n{0} {1}\r\n{2}",userHash[row[STRING_SENDERID].ToString()], row[STRING_SEND], row[STRING_MESSAGE]));
            }
        }
        private void _GetUserListSucceeded(System.Collections.IList userList)
        { //绑定户列表
            // A null list leaves userHash null and loads neither the grid nor the messages.
            if (userList == null)
                return;
            userHash = new HashObject();
            foreach (HashObject row in userList)
            {
                userHash.Add(row[STRING_ID].ToString(), row[STRING_NAME]);
            }
            // Compose mode shows all users in the list grid, while inbox mode goes on to load
            // received messages.
            if (IsSend)
            {
                // AdjustFormDataSource moves rows between the grids' ArrayLists; the answer is an array
                ArrayList users = new ArrayList();
                foreach (object user in userList) users.Add(user);
                Form.list.PagerDataSource = users;
                Form.list.Refresh(users);
            }
            else
                BindReceiveMessage();
        }
        private void _ReceiveMessageSucceeded(System.Collections.IList data)
        { //获取消息
            // With no messages, the form closes after the alert.
            if (data == null || data.Count == 0)
            {
                MessageBox.Show("没有您的信息!");
                Form.Close();
                return;
            }
            Form.tlMain.DataSource = ConstructDataSource(data);
            // Receivers start as the sender of whichever tab tlMain reports as selected after its
            // data source is set.
            receiverList.Clear();
            receiverList.Add(Form.tlMain.Value.ToString(), Form.tlMain.Text);
        }
        /// <summary>
        /// 创建窗体对象实例
        /// </summary>
        /// <returns>窗体实例</returns>
        protected override SendReceiveMessageForm CreateForm()
        {
            // Form layout is loaded from this gaml path.
            return Gaml.GamlReader.LoadForm<SendReceiveMessageForm>("IxveRix/UI/SendReceiveMessage.gaml");
        }

        #endregion

    }
}
