/*
 * Controller for the dialog that adds a static-area field. It loads the form from a GAML layout,
 * optionally fills the self-defined field list, and keeps that list's visibility in line with the
 * chosen radio button. The three-argument constructor chains through the two-argument one to the
 * parameterless one. So the form exists and the list is filled before the radio state is forced.
 */
using System.Collections.Generic;
using Galbenia.Collections;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Controls.IxveRix;
using Galbenia.Windows.Gaml;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    /// <summary>
    /// 添加静态区字段信息
    /// </summary>
    public class AddStaticAreaFieldAction : PageAction<AddStaticAreaFieldForm, Galbenia.IxveRix.UI.Proxy.AddStaticAreaFieldServiceProxy>
    {
        /// <summary>
        /// Rows for the self-defined field list. Null and empty are treated alike: both keep the
        /// list hidden when the self-defined radio is chosen.
        /// </summary>
        private IHashObjectList _lstSelfFieldDataSource;
        #region 构造函数

        /// <summary>
        /// 显示字段模式-不需要显示可以选择要显示的方式时用此构造函数。
        /// </summary>
        public AddStaticAreaFieldAction(IHashObjectList lstSelfFieldDataSource, IList<ControlNode> controlNodes, bool showDisplayField)
            : this(lstSelfFieldDataSource,controlNodes)
        {
            // When display fields are not offered, the show-field radio is hidden and the
            // self-defined one is selected. DoFieldTypeChange is then called directly so the
            // list's visibility matches the new selection.
            if (!showDisplayField)
            {
                this.Form.radShowField.IsVisible = false;
                this.Form.radShowField.IsChecked = false;
                this.Form.radSelfDefField.IsChecked = true;
                this.DoFieldTypeChange(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// 显示字段模式。
        /// </summary>
        public AddStaticAreaFieldAction(IHashObjectList lstSelfFieldDataSource, IList<ControlNode> controlNodes)
            : this()
        {
            this._lstSelfFieldDataSource = lstSelfFieldDataSource;
            // DataSource is assigned only when there is at least one row; otherwise the list keeps
            // what the GAML form gave it.
            if (_lstSelfFieldDataSource != null && _lstSelfFieldDataSource.Count > 0)
                Form.lstSelfDefField.DataSource = this._lstSelfFieldDataSource;
        }
        #endregion

        public override void Initialize()
        {
            base.Initialize();
        }


        internal void DoAddField(object sender, System.EventArgs e)
        {
            Form.DoOk();
        }

        /// <summary>
        /// Show-field mode always hides the list; self-defined mode shows it only when rows exist.
        /// With neither radio checked, nothing changes.
        /// </summary>
        internal void DoFieldTypeChange(object sender, System.EventArgs e)
        {
            if (Form.radShowField.IsChecked)
            {
                Form.lstSelfDefField.IsVisible = false;
            }
            else if (Form.radSelfDefField.IsChecked)
            {
                //如果没有自定义字段信息。就隐藏自定义列表
                if (_lstSelfFieldDataSource == null || _lstSelfFieldDataSource.Count == 0)
                    Form.lstSelfDefField.IsVisible = false;
                else
                    Form.lstSelfDefField.IsVisible = true;
            }
        }
        #region Constructors

        public AddStaticAreaFieldAction() : base() { }
        public AddStaticAreaFieldAction(AddStaticAreaFieldForm form) : base(form) { }

        #endregion

        #region Methods

        /// <summary>
        /// The form layout comes from the named GAML resource each time a form is created.
        /// </summary>
        protected override AddStaticAreaFieldForm CreateForm() {
            return GamlReader.LoadForm<AddStaticAreaFieldForm>("IxveRix/UI/AddStaticAreaField.gaml");
        }

        #endregion

    }//AddStaticAreaFieldAction
}
