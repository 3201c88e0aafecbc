#pragma warning disable 1591

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class SendReceiveMessageForm : global::Galbenia.Windows.Controls.Form
    {
        /// <summary>
        /// Gets the control named "ReceiveModel" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.VPanel ReceiveModel;
        /// <summary>
        /// Gets the control named "tlMain" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.TabList tlMain;
        /// <summary>
        /// Gets the control named "rMessage" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.MessageMemo rMessage;
        /// <summary>
        /// Gets the control named "rSendMessage" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.MemoEdit rSendMessage;
        /// <summary>
        /// Gets the control named "SendModel" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.VPanel SendModel;
        /// <summary>
        /// Gets the control named "list" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.XWGrid list;
        /// <summary>
        /// Gets the control named "receive" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.XWGrid receive;
        /// <summary>
        /// Gets the control named "sMessage" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.MemoEdit sMessage;
        /// <summary>
        /// Gets the control named "sSendMessage" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.MemoEdit sSendMessage;

        /// <summary>
        /// Performs initialization of associated action.
        /// Should not be called in user code.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void InitializeAction()
        {
            this.ReceiveModel = this.GetControl<global::Galbenia.Windows.Controls.VPanel>("ReceiveModel");
            this.tlMain = this.GetControl<global::Galbenia.Windows.Controls.TabList>("tlMain");
            this.rMessage = this.GetControl<global::Galbenia.Windows.Controls.MessageMemo>("rMessage");
            this.rSendMessage = this.GetControl<global::Galbenia.Windows.Controls.MemoEdit>("rSendMessage");
            global::Galbenia.Windows.Controls.Button __button1 = this.GetControl<global::Galbenia.Windows.Controls.Button>("__button1");
            global::Galbenia.Windows.Controls.Button __button2 = this.GetControl<global::Galbenia.Windows.Controls.Button>("__button2");
            global::Galbenia.Windows.Controls.Button __button3 = this.GetControl<global::Galbenia.Windows.Controls.Button>("__button3");
            this.SendModel = this.GetControl<global::Galbenia.Windows.Controls.VPanel>("SendModel");
            this.list = this.GetControl<global::Galbenia.Windows.Controls.XWGrid>("list");
            this.receive = this.GetControl<global::Galbenia.Windows.Controls.XWGrid>("receive");
            this.sMessage = this.GetControl<global::Galbenia.Windows.Controls.MemoEdit>("sMessage");
            this.sSendMessage = this.GetControl<global::Galbenia.Windows.Controls.MemoEdit>("sSendMessage");
            global::Galbenia.Windows.Controls.Button __button4 = this.GetControl<global::Galbenia.Windows.Controls.Button>("__button4");
            global::Galbenia.Windows.Controls.Button __button5 = this.GetControl<global::Galbenia.Windows.Controls.Button>("__button5");
            
            SendReceiveMessageAction action = (SendReceiveMessageAction)this.Action;
            
            
            this.tlMain.Change += new global::System.EventHandler(action.DoTabChange);
            __button1.Click += new global::System.EventHandler(action.DoHistroy);
            __button2.Click += new global::System.EventHandler(action.DoSend);
            __button3.Click += new global::System.EventHandler(action.DoClose);
            __button4.Click += new global::System.EventHandler(action.DoSend);
            __button5.Click += new global::System.EventHandler(action.DoClose);
        }
    }
}

#pragma warning restore 1591
