/*
 * A plain data holder for one stored-procedure parameter: its caption, name, data type, parameter
 * and control kinds, default value, and list items. Properties only read and write their backing
 * fields. Nothing here validates the name's prefix, parses the default, or checks that Captions
 * and Values have the same length.
 */
using System.Collections.Generic;

namespace Galbenia.Windows.Controls.IxveRix.Common.CustomReport
{
    /// <summary>
    /// 自定义报表存储过程的一个参数：查询条件窗体按它建立输入控件。
    /// </summary>
    public class CustomReportParameter
    {
        private string mCaption;
        private string parameterName;
        private DataType dataType;
        private string typeName;
        private Galbenia.Windows.Common.CustomReport.ParameterType parameterType;
        private Galbenia.Windows.Common.CustomReport.ControlType controlType;
        /// <summary>
        /// Stored as text whatever DataType is; conversion is left to the code that builds the
        /// input control.
        /// </summary>
        private string defalutValue;
        /// <summary>
        /// Both lists are null until set. The setters keep the caller's list reference, so later
        /// changes to that list show up here.
        /// </summary>
        private IList<string> captions;
        private IList<string> values;

        #region 属性

        public string Caption
        {
            get { return mCaption; }
            set { mCaption = value; }
        }

        /// <summary>
        /// 参数名称，带一个前缀字符，如 "@Year"
        /// </summary>
        public string ParameterName
        {
            get { return parameterName; }
            set { parameterName = value; }
        }

        public DataType DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }

        public Galbenia.Windows.Common.CustomReport.ParameterType ParameterType
        {
            get { return parameterType; }
            set { parameterType = value; }
        }

        public Galbenia.Windows.Common.CustomReport.ControlType ControlType
        {
            get { return controlType; }
            set { controlType = value; }
        }

        /// <summary>
        /// 参数默认值；复选框列表的默认值以逗号分隔
        /// </summary>
        public string DefalutValue
        {
            get { return defalutValue; }
            set { defalutValue = value; }
        }

        /// <summary>
        /// 下拉项的显示文字，与 Values 一一对应
        /// </summary>
        public IList<string> Captions
        {
            // Item i of Captions is shown for item i of Values.
            get { return captions; }
            set { captions = value; }
        }

        /// <summary>
        /// 下拉项的值
        /// </summary>
        public IList<string> Values
        {
            get { return values; }
            set { values = value; }
        }

        #endregion
    }
}
