namespace Galbenia.Report.UI
{
    using System;
    using System.Windows;
    using System.Windows.Browser;
    using System.Windows.Media.Animation;
    using System.Windows.Resources;
    using Galbenia.Windows.Controls;
    using GalbeniaCommon = Galbenia.Windows.Common;


    public class AskBoxFormForm : Form
    {
        internal HPanel msgPnl;
        internal Label lblMsg;
        internal HPanel btnPnl;
        internal Button btnYes;
        internal Button btnNo;

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void InitializeAction()
        {
            msgPnl = base.GetControl<HPanel>("msgPnl");
            lblMsg = base.GetControl<Label>("lblMsg");
            btnPnl = base.GetControl<HPanel>("btnPnl");
            btnYes = base.GetControl<Button>("btnYes");
            btnNo = base.GetControl<Button>("btnNo");

            AskBoxFormAction _action = ((AskBoxFormAction)(this.Action));
        }
    }
}
