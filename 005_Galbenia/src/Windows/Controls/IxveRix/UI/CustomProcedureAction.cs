/*
 * Drives a form for editing a stored procedure's text. Initialize loads one record from the server
 * context into the form and keeps its source-procedure description. Sure_Click refuses a body that
 * mentions delete, truncate or drop. Otherwise it sends the form data, with that description added
 * back, to AlterProcedure and closes the form once the call returns. Reset_Click asks for
 * confirmation, then asks the service to revert the procedure named in the form.
 */
using System;
using Galbenia.Collections;
using Galbenia.Net;
using Galbenia.Windows.Common;
using Galbenia.Windows.Gaml;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class CustomProcedureAction : PageAction<CustomProcedureForm, Galbenia.IxveRix.UI.Proxy.CustomProcedureServiceProxy>
    {
        private const string STR_SourceProcedureInfo = "sourceProcedureInfo";
        /// <summary>
        /// 存储要更改的存储过程的描述
        /// </summary>
        private string sourceProcedureInfo = "";

        public CustomProcedureAction(CustomProcedureForm form)
            : base(form)
        {
        }

        public CustomProcedureAction()
        {
        }

        protected override CustomProcedureForm CreateForm()
        {
            return GamlReader.LoadForm<CustomProcedureForm>("IxveRix/UI/CustomProcedure.gaml");
        }

        public override void Initialize()
        {
            base.Initialize();

            //自动绑定界面到数据。
            IHashObject hashObject = (IHashObject)((object[])((IHashObject)ServerContext["source"])["QueryData"])[0];
            // The record is the first element of the QueryData array under the "source" entry, so
            // an empty array throws here before anything is bound.
            Form.DataSource = hashObject;
            // When the record has no such key, the field keeps its initial value, and Sure_Click
            // still sends that value.
            if (hashObject.ContainsKey(STR_SourceProcedureInfo))
            {
                this.sourceProcedureInfo = hashObject.GetValue<string>(STR_SourceProcedureInfo);
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        internal void Sure_Click(object sender, EventArgs e)
        {
            // Any match stops the save with a message, and the service is never called.
            if (IsExist(Form.memo_ProcContent.Text, "delete") || IsExist(Form.memo_ProcContent.Text, "truncate") || IsExist(Form.memo_ProcContent.Text, "drop"))
            {
                MessageBox.Show("存储过程体中不能包含一下操作【delete】【truncate】【drop】");
                return;
            }
            //收集数据
            IHashObject hashObject = (IHashObject)Form.SaveData();
            // The description is added back because SaveData gathers only the bound form fields.
            hashObject[STR_SourceProcedureInfo] = sourceProcedureInfo;
            // The form closes only in the completion callback, so it stays open until the service
            // answers.
            base.Service.AlterProcedure(hashObject, delegate()
            {
                //关闭页面
                Form.DoOk();
            });

        }
        /// <summary>
        /// 判断字符串str中是否存在subStr
        /// </summary>
        /// <param name="str">完整的字符串</param>
        /// <param name="subStr">被包含的字符串</param>
        private bool IsExist(string str, string subStr)
        {
            // Matching is culture-aware and ignores case, and it finds the word anywhere, so
            // "Delete" or text inside a longer identifier also matches; a null str throws.
            return str.IndexOf(subStr, 0, str.Length, StringComparison.CurrentCultureIgnoreCase) != -1;
        }
        /// <summary>
        /// 还原
        /// 提示用户，确认后还原并关闭当前页面
        /// </summary>
        internal void Reset_Click(object sender, EventArgs e)
        {
            MessageBox.Confirm("确认要还原该存储过程", delegate(bool result)
            {
                if (!result) return;
                string text = Form.text_ProcName.Text.Trim();
                Service.RevertProcedure(text, delegate()
                {
                    this.Form.Close();
                });
                // Close runs right after the revert request is issued and again in its callback.
                base.Form.Close();
            });
        }
    }
}
