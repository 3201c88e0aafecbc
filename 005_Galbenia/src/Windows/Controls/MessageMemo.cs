namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 消息记录框：逐条追加收发的消息
    /// </summary>
    public class MessageMemo : MemoEdit
    {
        /// <summary>
        /// 清除所有消息
        /// </summary>
        public void Clear()
        {
            this.Text = "";
        }

        /// <summary>
        /// 在末尾追加一条消息
        /// </summary>
        public void AppendMessage(string message)
        {
            this.Text = this.Text + message;
        }
    }
}
