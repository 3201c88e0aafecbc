/*
 * A plain data holder for one display column of a custom report: field name, shown name, caption,
 * data type, visibility and type names. Each property simply reads and writes its backing field,
 * with no validation or logic.
 */
namespace Galbenia.Windows.Controls.IxveRix.Common.CustomReport
{
    /// <summary>
    /// 自定义报表的一个显示列。
    /// </summary>
    public class CustomReportField
    {
        private string fieldName;
        private string showFieldName;
        private string mCaption;
        private string dataType;
        /// <summary>
        /// Defaults to false, so a new field stays hidden until IsVisible is set.
        /// </summary>
        private bool isVisible;
        private string typeName;
        private string typeNameName;

        #region 属性

        /// <summary>
        /// 名称
        /// </summary>
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        /// <summary>
        /// 显示名称
        /// </summary>
        public string ShowFieldName
        {
            get { return showFieldName; }
            set { showFieldName = value; }
        }

        /// <summary>
        /// Stored separately from ShowFieldName; nothing here keeps the two in sync.
        /// </summary>
        public string Caption
        {
            get { return mCaption; }
            set { mCaption = value; }
        }

        /// <summary>
        /// Kept as free text; no set of allowed values is enforced here.
        /// </summary>
        public string DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        /// <summary>
        /// 是否显示
        /// </summary>
        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }

        public string TypeNameName
        {
            get { return typeNameName; }
            set { typeNameName = value; }
        }

        #endregion
    }
}
