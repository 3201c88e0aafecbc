/*
 * Content control that loads another form from Url and shows it as its content, nested under the
 * form that contains it. The first Loaded event, or the first read of ChildForm, runs DoRefresh
 * once; Refresh then reloads with a new url and parameters. Each reload aborts and detaches the
 * previous child form, creates a new one, and finishes in a callback that initializes it, applies
 * read-only state, attaches it to the parent form and raises ChildFormInitialized.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Markup;
using Galbenia.Common;
using Galbenia.Collections;
using Galbenia.Windows.Common;
using System.Windows.Browser;
using Galbenia.Windows.Data;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Net;
using Galbenia.Windows.Editors;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 通用窗口
    /// </summary>
    public class Run : ContentControl, IControl, IFormInject
    {
        private Form form;
        /// <summary>
        /// The latest form requested by DoRefresh; it is set before its data arrives so that the
        /// next refresh can abort or detach it.
        /// </summary>
        private Form childForm;
        private bool isInitialized;
        private string url;
        private IHashObject pageParams;
        private bool isVisible = true;
        private bool isReadOnly;

        public Run()
        {
            this.Loaded += new RoutedEventHandler(DoRun);
        }

        private void DoRun(object sender, RoutedEventArgs e)
        {
            // isInitialized makes the loading run once, whether it is triggered by Loaded or by
            // ChildForm.
            if (this.isInitialized)
                return;

            this.DoRefresh();

            this.isInitialized = true;
        }

        bool IControl.CanFocus
        {
            get
            {
                return false;
            }
        }


        void IFormInject.SetForm(Form form)
        {
            this.form = form;
        }

        public Form Form
        {
            get
            {
                // The owning form is resolved through UIUtils.GetForm, which receives the cached
                // field by reference.
                return UIUtils.GetForm(this, ref this.form);
            }
        }
        private void DoRefresh()
        {
            // When the control is hidden or has no url, existing content is cleared, but only
            // after the first load.
            if (!this.IsVisible || string.IsNullOrEmpty(this.Url))
            {
                if (this.isInitialized)
                {
                    this.Content = null;
                }
            }
            else
            {
                Form parentForm = this.Form;
                if (childForm != null)
                {
                    // A form still fetching its context data is aborted before it is removed from
                    // the parent.
                    if (childForm.IsLoading)
                    {
                        childForm.AbortGetContextDataFromServer();
                    }
                    parentForm.RemoveChild(childForm);
                }

                var tmpform = PageManager.CreateForm(this.Url, this.PageParams, null);
                tmpform.FullWindow = true;
                childForm = tmpform;

                // Finishes a load: the new form is initialized and made read-only if requested
                // before it is shown and registered as a child of the parent form.
                var cl = new WebServiceSucceedEventHandler(() =>
                {
                    tmpform.InternalInitialize();
                    if (IsReadOnly) SetFormReadOnly(tmpform);
                    this.Content = tmpform;

                    tmpform.ParentForm = parentForm;
                    parentForm.AddChild(tmpform);

                    this.childForm = tmpform;

                    this.RaiseChildFormInitialized();
                });

                tmpform.DisableShowWaitingImmediately = true;
                tmpform.DisableAutoFocus = true;//不然控制台嵌套控制台会导致焦点混乱
                // When this call returns false, the callback runs immediately; otherwise running
                // it is left to that call.
                if (!tmpform.CheckGetContextDataFromServer(cl, parentForm, false))
                {
                    cl();
                }
            }
        }

        private void SetFormReadOnly(Form childForm)
        {
            // Grids and text editors become read-only and buttons are disabled; other controls are
            // left unchanged.
            foreach (IControl controller in childForm.Controls)
            {
                if (controller is IDataGrid)
                    (controller as IDataGrid).IsReadOnly = true;
                else if (controller is ITextEditControl)//处理 文本框，文本域，数字框，账号框，密码框，日期框等基础输入框
                    (controller as ITextEditControl).IsReadOnly = true;   
                else if (controller is ButtonBase)
                    (controller as ButtonBase).IsEnabled = false;
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void Refresh(string url, IHashObject pageParams)
        {
            this.Url = url;
            this.PageParams = pageParams;
            // Before the first load only the settings are stored, and the pending Loaded event
            // uses them.
            if (this.isInitialized)
            {
                DoRefresh();
            }
        }

        public string Url
        {
            get => url;
            set => url = value;
        }

        /// <summary>
        /// A plain flag read by DoRefresh, so a change takes effect only on the next refresh.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return this.isVisible;
            }
            set
            {
                this.isVisible = value;
            }
        }

        public IHashObject PageParams
        {
            get => pageParams;
            set => pageParams = value;
        }

        public Form ChildForm
        {
            get
            {
                // Reading this before Loaded starts the load early; the returned form may not be
                // initialized yet if its data is still pending.
                if (!this.isInitialized)
                {
                    DoRun(null, null);
                }
                return this.childForm;
            }
        }

        /// <summary>
        /// Applied only when a child form finishes loading, so a change needs a refresh to take
        /// effect.
        /// </summary>
        public bool IsReadOnly
        {
            get => isReadOnly; 
            set=>isReadOnly=value;
        }

        public event EventHandler ChildFormInitialized;

        private void RaiseChildFormInitialized()
        {
            EventHandler handler = this.ChildFormInitialized;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        string IControl.Name
        {
            get => base.Name;
            set => base.Name = value;
        }

        bool IControl.Focus()
        {
            return base.Focus();
        }

        bool IControl.IsEnabled
        {
            get => base.IsEnabled;
            set => base.IsEnabled = value;
        }

        bool IControl.IsTabStop
        {
            get => base.IsTabStop;
            set => base.IsTabStop = value;
        }

        double IControl.Width
        {
            get => base.Width;
            set => base.Width = value;
        }

        double IControl.Height
        {
            get => base.Height;
            set => base.Height = value;
        }
    }
}
