/*
 * Holds process-wide field metadata: two static HHDictionary maps keyed by FieldsList, one of
 * BasicFieldType and one of FieldConfig entries. BaseFieldCaptionHelper reads DisplayCaption from
 * FFieldConfig. Because HHDictionary creates a blank entry on first access, any field can be
 * indexed without being registered first.
 */
namespace Galbenia.Windows.Controls
{
    public class BasicFieldType
    {
        public string Caption;                          // 用来构造EntityColumn的列名
        public string DisplayCaption;              
        public string DatabaseName;                     //实际数据库表字段名
        public bool UserVisible = true;                 // 基本信息没有
    }

    public class FieldConfig
    {
        public string Caption;                          // 用户配置的列名,用来构造EntityColumn的列名
        public string DisplayCaption;                   //用户配置的列名,用来在列表界面上的赋值
        public string DatabaseName;
        /// <summary>
        /// Stores a BasicType ordinal rather than the enum, and defaults to btNo.
        /// </summary>
        public int cBasicOrd = (int)BasicType.btNo;     //基础类型
        public int cOffSet = 0;                         //列号
        public bool cConfig = false;                    //是否可用
    }

    public class FieldHelp
    {
        public static HHDictionary<FieldsList, BasicFieldType> AFieldsArray = new HHDictionary<FieldsList, BasicFieldType>();
        public static HHDictionary<FieldsList, FieldConfig> FFieldConfig = new HHDictionary<FieldsList, FieldConfig>();

    }
}
