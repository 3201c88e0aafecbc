/*
 * Drives a small rename dialog. The form is loaded from a GAML layout, and a caller may set
 * NewName before initialization to change the title prompt. Saving copies the entered text back
 * into NewName before confirming and closing the form, so the caller reads the result from
 * NewName.
 */
using System;
using System.Windows;

using Galbenia.Web.UI.Proxy;
using Galbenia.Windows.Gaml;
using Galbenia.Windows.Controls;
using Galbenia.Collections;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.IxveRix;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.IxveRix.UI.Proxy;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class InterfaceConfigWayEditAction : PageAction<InterfaceConfigWayEditForm, InterfaceConfigWayEditServiceProxy>
    {
        private string newName;
        public override void Initialize()
        {
            base.Initialize();
                        
            // Only a non-empty preset name replaces the title; null or empty leaves the layout's
            // own label.
            if (string.IsNullOrEmpty(newName) == false)
            {
                this.Form.title.Label = "请输入修改后的颜色组名称";
            
            }
            
        }
        public string NewName
        {
            get {
                return newName;
            }
            set {
                newName = value;
            }
        }

        #region Events Handlers

        internal void DoSave(object sender, EventArgs e)
        {
 
            // The text box is read before DoOk and Close, so NewName already holds the entered
            // value when the form confirms.
            newName=this.Form.newName.Text;
            this.Form.DoOk();
            this.Form.Close();
        }


        internal void DoCancel(object sender, EventArgs e)
        {
            this.Form.Close();
        }
        #endregion
        #region ctor

        public InterfaceConfigWayEditAction( InterfaceConfigWayEditForm form )
            : base(form)
        {
        }

        public InterfaceConfigWayEditAction()
        {

        }

        protected override InterfaceConfigWayEditForm CreateForm()
        {
            return GamlReader.LoadForm<InterfaceConfigWayEditForm>("IxveRix/UI/InterfaceConfigWayEdit.gaml");
        }

        #endregion
    }
}
