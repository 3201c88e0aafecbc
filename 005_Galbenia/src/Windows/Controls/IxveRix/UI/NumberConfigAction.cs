/*
 * Checks, saves and applies decimal-place settings for number types. Each entry in the numberTypes
 * list holds a hash with DisplayName, NumberTypeName and Digits. DoNumberTypeChange shows the
 * selected entry's Digits in the digit box, and DoDigitsChange writes the box back into that hash.
 * On Ok, DoOk checks every entry against MAX_Digits, sends the list to the service, and then
 * pushes a name-keyed map to the grids of every open MDI form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Galbenia.Collections;
using Galbenia.Web.UI.Proxy;
using Galbenia.Windows.Controls.IxveRix;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Windows.Gaml;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class NumberConfigAction : PageAction<NumberConfigForm, NumberConfigServiceProxy>
    {
        /// <summary>
        /// Upper bound for Digits: an entry with 10 passes the check in DoOk, while 11 makes the
        /// alert condition true.
        /// </summary>
        private const int MAX_Digits = 10;

        public override void Initialize()
        {
            base.Initialize();
            // DoOk is attached only after base initialization, so pressing Ok on the form runs the
            // check-save-apply sequence.
            Form.Ok += DoOk;
        }
        private void DoOk(object sender, EventArgs e)
        {
            IHashObject numberTypes = new HashObject();
            IList numberTypeList = new List<IHashObject>();
            foreach (ListItem item in Form.numberTypes.Items)
            {
                var instance = item.Value as IHashObject;
                // The condition and the message that names the entry and the limit are both passed
                // to UIUtils.CheckAlert for each entry in list order.
                bool condition = instance.GetValue<int>("Digits") > MAX_Digits;
                string str = string.Format("{0}:小数位不能超过{1}!", instance.GetValue<string>("DisplayName"), MAX_Digits);

                UIUtils.CheckAlert(condition, str);
                // The same hash goes into two collections: the map keyed by NumberTypeName is used
                // for the grids, and the list is used for the service.
                numberTypes.Add(instance.GetValue<string>("NumberTypeName"), instance);
                numberTypeList.Add(instance);
            }

            SaveNumberTypesConfig(numberTypeList, numberTypes);
        }

        #region 数值格式化配置更改

        /// <summary>
        /// An empty list leaves the digit box untouched; otherwise a list with no selection falls
        /// back to the first entry before its Digits is read.
        /// </summary>
        private void NumberTypeChanged()
        {
            if (Form.numberTypes.Items.Count == 0)
                return;
            if (Form.numberTypes.SelectedIndex < 0)
            {
                Form.numberTypes.SelectedIndex = 0;
            }
            IHashObject hash = Form.numberTypes.Value as IHashObject;
            Form.digit.Text = hash.GetValue<string>("Digits");
        }

        internal void DoNumberTypeChange(object sender, EventArgs e)
        {
            NumberTypeChanged();
        }

        internal void DoDigitsChange(object sender, EventArgs e)
        {
            // With no selected entry there is nowhere to store the new Digits, so the edit is
            // dropped.
            if (Form.numberTypes.Value == null) return;
            IHashObject hash = Form.numberTypes.Value as IHashObject;
            hash["Digits"] = Form.digit.Value;
        }
        private void SaveNumberTypesConfig(IList numberTypeList, IHashObject numberTypes)
        {
            // The service save runs first; only after it returns are the open forms updated.
            Service.SaveNumberTypesInfo(numberTypeList);

            foreach (Form form in PageManager.MDIForms)
            {
                ApplyNumberConfig(form, numberTypes);
            }
        }
        private void ApplyNumberConfig(Form form, IHashObject numberTypes)
        {
            // Only controls directly in the form's Controls collection are checked, and of those
            // only XWGrid instances receive the map.
            foreach (IControl control in form.Controls)
            {
                if (!(control is XWGrid))
                {
                    continue;
                }
                (control as XWGrid).ApplyNumberConfig(numberTypes);
            }
        }
        #endregion

        #region 构造

        public NumberConfigAction(NumberConfigForm form)
            : base(form)
        {
        }

        public NumberConfigAction()
            : base()
        {
        }
        #endregion

        #region 创建Form
        /// <summary>
        /// 页面创建
        /// </summary>
        protected override NumberConfigForm CreateForm()
        {
            // The form layout is read from the NumberConfig.gaml resource.
            return GamlReader.LoadForm<NumberConfigForm>(string.Format("IxveRix/UI/NumberConfig.gaml"));
        }
        #endregion
    }
}
