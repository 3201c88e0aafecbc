/*
 * Keeps undo and redo history as serialized snapshots of the report template in a ring of 100
 * slots. SaveOperatePath records a new snapshot and drops any redo tail. UnDo and ReDo move a
 * cursor and raise ReDoReport, after which CurrentDetail returns the snapshot at the cursor.
 * Positions count up without wrapping and map to slots by modulo 100, while firstOperate marks the
 * oldest position not yet overwritten. Clear seeds slot 0 with a starting state and resets all
 * counters.
 */
using System.Windows.Controls;
using System.Windows;
using Galbenia.Report.Kernel;
using Galbenia.Serialization.Xml;
using Galbenia.Report.Controls.CustomEvent;

namespace Galbenia.Report.Controls
{
    /// <summary>
    /// 撤消重做步骤
    /// </summary>
    public class HandleStep
    {
        /// <summary>
        /// 操作路径
        /// </summary>
        private class OperatePath
        {
            /// <summary>
            /// 改变内容
            /// </summary>
            private string changeDetail;
            /// <summary>
            /// 改变内容
            /// </summary>
            public string ChangeDetail
            {
                get { return changeDetail; }
                set { changeDetail = value; }
            }
        }
        /// <summary>
        /// 所有操作对象
        /// </summary>
        private OperatePath[] operateDetails;
        /// <summary>
        /// 当前操作总数
        /// </summary>
        private int allOperateCount = 0;
        /// <summary>
        /// 当前操作数
        /// </summary>
        private int currentOperate = 0;
        /// <summary>
        /// 最早可撤消到的操作数
        /// </summary>
        private int firstOperate = 0;
        /// <summary>
        /// 事件处理程序
        /// </summary>
        internal event ReDoReportEventHandler ReDoReport;
        /// <summary>
        /// 事件处理程序
        /// </summary>
        internal event DoStateChangeEventHandler DoStateChange;
        /// <summary>
        /// xml解析对象
        /// </summary>
        private XmlSerializer xmlSerializer = new XmlSerializer();
        /// <summary>
        /// 构造函数
        /// </summary>
        public HandleStep()
        {
            // 100 is the history depth; once more snapshots than that are saved, the oldest slots
            // are overwritten.
            operateDetails = new OperatePath[100];
        }
        /// <summary>
        /// 当前操作数
        /// </summary>
        public string CurrentDetail
        {
            // Positions keep counting past 100; for example, position 105 reads slot 5.
            get { return operateDetails[currentOperate % operateDetails.Length].ChangeDetail; }
        }

        /// <summary>
        /// 清空操作
        /// </summary>
        public void Clear(string newStyle)
        {
            // Resets history to a single entry holding the given state, leaving neither undo nor
            // redo available.
            operateDetails[0] = new OperatePath() { ChangeDetail = newStyle };
            allOperateCount = 1;
            currentOperate = 0;
            firstOperate = 0;
        }

        /// <summary>
        /// 能否重做
        /// </summary>
        public bool CanReDo
        {
            get 
            {
                // Redo is possible while the cursor is behind the newest position. Reading this
                // property also sets the template's HasEdited whenever redo is available, and it
                // never clears that flag.
                bool canReDo = (currentOperate < allOperateCount - 1);
                Engine.Instance.Template.HasEdited = Engine.Instance.Template.HasEdited ? true : canReDo;
                return canReDo;
            }
        }
        /// <summary>
        /// 能否撤消
        /// </summary>
        public bool CanUnDo 
        {
            get
            {
                // Undo stops at firstOperate, the oldest snapshot still held in the ring. As with
                // CanReDo, reading this property can set HasEdited but never resets it.
                bool canUnDo = (currentOperate > firstOperate);
                Engine.Instance.Template.HasEdited = Engine.Instance.Template.HasEdited ? true : canUnDo;
                return canUnDo;
            }
        }
        /// <summary>
        /// 撤消
        /// </summary>
        internal bool UnDo()
        {
            if (CanUnDo)
            {
                // The cursor moves before ReDoReport is raised, so CurrentDetail already returns
                // the target snapshot while handlers run.
                currentOperate--;
                ReDoReport(null, new ReDoReportEventArgs(false));
                RaiseDoStateChange();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same as UnDo, except the caller can skip raising DoStateChange.
        /// </summary>
        internal bool UnDo(bool refreshState)
        {
            if (CanUnDo)
            {
                currentOperate--;
                ReDoReport(null, new ReDoReportEventArgs(false));
                if (refreshState)
                    RaiseDoStateChange();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 重做
        /// </summary>
        internal bool ReDo()
        {
            if (CanReDo)
            {
                currentOperate++;
                ReDoReport(null, new ReDoReportEventArgs(false));
                RaiseDoStateChange();
                return true;
            }
            return false;
        }

        /// <summary>
        /// DoStateChange tells listeners that CanUnDo and CanReDo may now give different answers.
        /// </summary>
        private void RaiseDoStateChange()
        {
            if (DoStateChange != null)
                DoStateChange(this, new HandleStepDoEnableEventArgs());
        }

        /// <summary>
        /// 保存操作路径
        /// </summary>
        public void SaveOperatePath()
        {
            SaveOperatePath(string.Empty);
        }
        /// <summary>
        /// 保存操作路径
        /// </summary>
        private void SaveOperatePath(string detail)
        {
            OperatePath operatePath = new OperatePath();
            #region 一个bug的修复方式
            // If the cursor is behind the newest position, the positions after it are dropped, so
            // a save after an undo discards the redo tail.
            if (allOperateCount - 1 > currentOperate)
            {
                allOperateCount = currentOperate + 1;
            }
            #endregion
            if (string.IsNullOrEmpty(detail))
            {
                // An empty detail means the whole current template is serialized as the snapshot.
                operatePath.ChangeDetail = xmlSerializer.Serialize(Engine.Instance.Template);
            }
            else
            {
                operatePath.ChangeDetail = detail;
            }

            // A snapshot equal to the newest one is not stored. The check needs at least two
            // positions, so a save that matches only the state given to Clear is still kept.
            if (allOperateCount - 1 > 0 && operateDetails[(allOperateCount - 1) % operateDetails.Length].ChangeDetail == operatePath.ChangeDetail)
            {
                return;
            }
            // For example, after Clear and two saves, allOperateCount is 3 and currentOperate is
            // 2; the next save goes to slot 3 and becomes the current position.
            operateDetails[allOperateCount % operateDetails.Length] = operatePath;
            currentOperate = allOperateCount;
            allOperateCount++;
            if (!string.IsNullOrEmpty(detail))
            {
                // A non-empty detail is followed by an empty entry, which becomes the current
                // position.
                operateDetails[allOperateCount % operateDetails.Length] = new OperatePath();
                currentOperate = allOperateCount;
                allOperateCount++;
            }
            // For example, when allOperateCount reaches 101, position 100 has overwritten slot 0,
            // so firstOperate becomes 1.
            if (allOperateCount - firstOperate > operateDetails.Length)
                firstOperate = allOperateCount - operateDetails.Length;
            // Every stored snapshot flags the engine to re-render.
            Engine.Instance.IsNeedReRender = true;
        }
    }
}
