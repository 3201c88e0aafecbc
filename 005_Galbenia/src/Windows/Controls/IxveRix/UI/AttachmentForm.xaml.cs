/*
 * Looks up the attachment form's controls by name and hands each button's click to a method of the
 * form's AttachmentAction, so the form holds only control references while the action carries the
 * behaviour. Lookups come before subscriptions because the subscriptions read the fields just
 * filled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Galbenia.Windows.Controls.IxveRix.UI {
    public partial class AttachmentForm {
        public AttachmentForm() {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void InitializeAction() {
            AddAttachment = GetControl<Button>("AddAttachment");
            DeleteAttachment = GetControl<Button>("DeleteAttachment");
            UpdateAttachment = GetControl<Button>("UpdateAttachment");
            OpenAttachment = GetControl<Button>("OpenAttachment");
            SaveAttachment = GetControl<Button>("SaveAttachment");
            grid = GetControl<global::Galbenia.Windows.Controls.XWGrid>("grid");
            // __button1 stays a local rather than a field; its only use is the DoClose handler
            // wired below.
            var button = GetControl<global::Galbenia.Windows.Controls.Button>("__button1");
            AttachmentAction action = (AttachmentAction)Action;
            AddAttachment.Click += new EventHandler(action.DoAddAttachment);
            DeleteAttachment.Click += new EventHandler(action.DoDeleteAttachment);
            UpdateAttachment.Click += new EventHandler(action.DoUpdateAttachment);
            OpenAttachment.Click += new EventHandler(action.DoOpenAttachment);
            SaveAttachment.Click += new EventHandler(action.DoSaveAttachment);
            button.Click += new System.EventHandler(action.DoClose);
        }
    }
}
