/*
 * Adds the grid's right-click "存储过程编辑" entry, which is shown only when the grid allows changes to
 * its procedure. The click handler reads the procedure name from the pager's data source settings
 * and opens a modal editor for it. When the editor confirms, the pager refreshes so the grid
 * reloads with the edited procedure.
 */
using System;
using Galbenia.Windows.Controls.IxveRix.UI;
using System.Collections.Generic;

using System.ComponentModel; 
using Galbenia.Common;
using Galbenia.Collections;
namespace Galbenia.Windows.Controls
{
    partial class XWGrid
    {
        /// <summary>
        /// 存储过程
        /// </summary>
        public class Procedure : XWGrid.ICondition, XWGrid.IPopupMenuItem
        {
            public static String STRING_PROCEDURE = "存储过程编辑";

            XWGrid xwGrid = null;

            public Procedure(XWGrid xwGrid)
            {
                this.xwGrid = xwGrid;
            }


            #region ICondition 成员

            public string[] GetControlItemsName()
            {
                return new string[] { STRING_PROCEDURE };
            }

            public ConditionDelegate DisplayCondition(string name)
            {
                if (name == STRING_PROCEDURE) return new ConditionDelegate(ProcedureIsVisiable);
                throw new NotImplementedException(String.Format("未实现对项{0}的约束", name));
            }

            /// <summary>
            /// Visibility depends on AllowModifyProcedure alone; focus and grid state are not
            /// checked.
            /// </summary>
            bool ProcedureIsVisiable(object sender, EventArgs e)
            {
                return xwGrid.AllowModifyProcedure;
            }

            public Dictionary<string, ItemMessage> GetItem(string name)
            {
                Dictionary<string, ItemMessage> dic = new Dictionary<string, ItemMessage>();
                if (String.IsNullOrEmpty(name))
                {
                    dic.Add(STRING_PROCEDURE, new ItemMessage() { Handler = DoProcedureClick }); ;
                    return dic;
                }
                return dic;
            }
            #endregion

            void DoProcedureClick(object sender, EventArgs e)
            {
                // A grid without a pager throws here, because the procedure name lives in the
                // pager's DataSourceSettings.
                if (!xwGrid.HasPager) throw new Exception("xwGrid没有分页器");
                IHashObject hoSetting = xwGrid.Pager.DataSourceSettings;

                // Missing settings and an empty or null "ProcedureName" both lead to the
                // "未设置存储过程名" exception; only a non-empty name opens the editor.
                if (hoSetting != null && !String.IsNullOrEmpty(hoSetting.GetValue<string>("ProcedureName")))
                {
                    CustomProcedureAction act = new CustomProcedureAction();
                    act.PageParams["ProcedureName"] = hoSetting.GetValue<string>("ProcedureName");
                    // Form_Ok is attached before the modal run, so confirming the editor reloads
                    // the pager.
                    act.Form.Ok += new EventHandler<CancelEventArgs>(Form_Ok);
                    act.ExecuteModal();
                }
                else throw new Exception("未设置存储过程名");
            }

            /// <summary>
            /// The refresh runs on every Ok, even when nothing in the procedure text changed.
            /// </summary>
            void Form_Ok(object sender, System.ComponentModel.CancelEventArgs e)
            {
                xwGrid.Pager.Refresh();
            }

            #region IPopupMenuItem 成员

            /// <summary>
            /// The procedure entry always begins a new menu group.
            /// </summary>
            public bool IsBeginGroup(string name)
            {
                return true;
            }



            #endregion
        }
    }
}
