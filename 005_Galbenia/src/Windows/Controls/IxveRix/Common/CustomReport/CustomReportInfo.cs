/*
 * Builds a custom report definition from a JSON string or an already parsed hash object, and can
 * serialize itself back to JSON. The definition holds a caption, a procedure name, menu placement,
 * a system flag, and lists of parameters and result fields. Both constructors go through Init,
 * which reads the scalar entries by the key constants and then calls InitParameters and
 * InitFields. Those two create empty lists and pass the raw arrays to BuilderParameters and
 * BuilderFields, which append one typed object per element. ConvertToT and AddItems turn string
 * entries into enum values and string lists, and CheckFeilds checks the built field list for
 * repeated names.
 */
using System.Collections.Generic;
using Galbenia.Collections;
using Galbenia.Serialization.Json;
using Galbenia.Serialization;
using Galbenia.Windows.Common;
using Galbenia.Windows.Common.CustomReport;

namespace Galbenia.Windows.Controls.IxveRix.Common.CustomReport
{
    public class CustomReportInfo
    {
        #region 序列化key

        /// <summary>
        /// These constants are the key names read from the hash object. The report, its parameters
        /// and its fields share several of them, so STR_Caption and STR_DataType are read at more
        /// than one level.
        /// </summary>
        internal const string STR_ProcedureName = "ProcedureName";  //存储过程
        internal const string STR_IsSystemic = "IsSystemic";//是系统的

        internal const string STR_ParameterName = "ParameterName";    //参数名称
        internal const string STR_Caption = "Caption";
        internal const string STR_DataType = "DataType";
        internal const string STR_ParameterType = "ParameterType";
        internal const string STR_ControlType = "ControlType";
        internal const string STR_TypeName = "TypeName";        //类型名称
        internal const string STR_TypeNameName = "TypeNameName";        //类型名称
        internal const string STR_Captions = "Captions";
        internal const string STR_Values = "Values";
        internal const string STR_DefaultValue = "DefalutValue";  //参数默认值

        internal const string STR_FieldName = "FieldName";  //名称
        internal const string STR_ShowFieldName = "ShowFieldName";    //显示名称

        internal const string STR_IsVisible = "IsVisible";    //是否显示

        internal const string STR_Parameters = "Parameters"; //参数
        internal const string STR_Fields = "Fields";    //字段

        internal const string STR_SuperiorMenuName = "SuperiorMenuName";

        internal const string STR_SuperiorMenuText = "SuperiorMenuText";

        internal const string STR_MenuName = "MenuName";
        #endregion
        /// <summary>
        /// 标题
        /// </summary>
        private string mCaption;
        /// <summary>
        ///存储过程名称
        /// </summary>
        private string procedureName;

        /// <summary>
        /// Kept as a string and copied unchanged from the IsSystemic entry; it is not converted to
        /// bool.
        /// </summary>
        private string isSystemic;
        /// <summary>
        /// 参数集合
        /// </summary>
        private IList<CustomReportParameter> parameters;

        /// <summary>
        /// 字段集合
        /// </summary>
        private IList<CustomReportField> fields;

        private string superiorMenuName;

        private string superiorMenuText;

        private string menuName;

        #region 属性

        public string Caption
        {
            get { return mCaption; }
            set { mCaption = value; }
        }
        public string ProcedureName
        {
            get { return procedureName; }
            set { procedureName = value; }
        }

        public string IsSystemic
        {
            get { return isSystemic; }
            set { isSystemic = value; }
        }

        public IList<CustomReportParameter> Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }
        public IList<CustomReportField> Fields
        {
            get { return fields; }
            set { fields = value; }
        }

        public string SuperiorMenuName
        {
            get { return superiorMenuName; }
            set { superiorMenuName = value; }
        }

        public string SuperiorMenuText
        {
            get { return superiorMenuText; }
            set { superiorMenuText = value; }
        }

        public string MenuName
        {
          get { return menuName; }
          set { menuName = value; }
        }

        #endregion

        /// <summary>
        /// 用于json字符串
        /// </summary>
        /// <param name="json"></param>
        public CustomReportInfo(string json)
        {
            // The JSON text is parsed into an IHashObject and then read exactly like the other
            // constructor's input.
            JavaScriptSerializer javaScript = JavaScriptSerializer.CreateInstance();
            this.Init(javaScript.Deserialize<IHashObject>(json));

        }
        /// <summary>
        /// 用于建立对象
        /// </summary>
        /// <param name="info">对象</param>
        public CustomReportInfo(IHashObject info)
        {
            this.Init(info);

        }
        /// <summary>
        /// Returns the JSON text produced by serializing this instance with JavaScriptSerializer,
        /// the reverse of the string constructor.
        /// </summary>
        public string DeSerializer()
        {
            JavaScriptSerializer javaScript = JavaScriptSerializer.CreateInstance();
            return javaScript.Serialize(this);

        }

        private void Init(IHashObject info)
        {
            // With no input or an empty hash, every property stays null, including Parameters and
            // Fields. Only a non-empty hash yields non-null lists.
            if (info == null || info.Count == 0)
            {
                return;
            }
            this.Caption = info.GetValue<string>(STR_Caption);
            this.ProcedureName = info.GetValue<string>(STR_ProcedureName);
            this.SuperiorMenuName = info.GetValue<string>(STR_SuperiorMenuName);
            this.SuperiorMenuText = info.GetValue<string>(STR_SuperiorMenuText);
            this.MenuName = info.GetValue<string>(STR_MenuName);
            this.IsSystemic = info.GetValue<string>(STR_IsSystemic);

            // Parameters are built before fields. Each builder only appends, so the Init methods
            // create the lists first.
            this.InitParameters(info);
            this.InitFields(info);
        }

        private void InitFields(IHashObject info)
        {
            // The list is created even when the Fields key is absent, so a non-empty input always
            // ends with a non-null, possibly empty, Fields list.
            this.Fields = new List<CustomReportField>();
            if (!info.ContainsKey(STR_Fields))
            {
                return;
            }
            // The entry is cast to a non-generic IList, and a value of any other type makes the
            // cast throw.
            this.BuilderFields((System.Collections.IList)info[STR_Fields]);




        }

        private void InitParameters(IHashObject info)
        {

            // Same pattern as InitFields: create a fresh list, then fill it only when the
            // Parameters key exists.
            this.Parameters = new List<CustomReportParameter>();
            if (!info.ContainsKey(STR_Parameters))
            {
                return;
            }
            this.BuilderParameters((System.Collections.IList)info[STR_Parameters]);
        }

        /// <summary>
        /// 建立字段对象
        /// </summary>
        /// <param name="obj"></param>
        public void BuilderFields(System.Collections.IList obj)
        {
            // A null list adds nothing. Entries are appended to the current Fields list, so a
            // second call adds to the earlier fields rather than replacing them.
            if (obj == null)
            {
                return;
            }
            CustomReportField field;
            // Each element must be a HashObject, because the foreach cast throws on any other
            // element type.
            foreach (HashObject param in obj)
            {

                field = new CustomReportField();

                field.FieldName = param.GetValue<string>(CustomReportInfo.STR_FieldName);
                field.ShowFieldName = param.GetValue<string>(CustomReportInfo.STR_ShowFieldName);
                field.Caption = param.GetValue<string>(CustomReportInfo.STR_Caption);
                field.DataType = param.GetValue<string>(CustomReportInfo.STR_DataType);
                // IsVisible passes "true" as the default, so a field without that entry is shown.
                // Convert.ToBoolean accepts "true" or "false" in any letter case.
                field.IsVisible = System.Convert.ToBoolean(param.GetValue<string>(CustomReportInfo.STR_IsVisible, "true"));
                field.TypeName = param.GetValue<string>(CustomReportInfo.STR_TypeName);
                field.TypeNameName = param.GetValue<string>(CustomReportInfo.STR_TypeNameName);

                this.Fields.Add(field);
            }
        }

        /// <summary>
        /// 建立参数对象
        /// </summary>
        /// <param name="obj"></param>
        public void BuilderParameters(System.Collections.IList obj)
        {
            if (obj == null)
            {
                return;
            }
            CustomReportParameter repParam;
            // Each element becomes one CustomReportParameter, appended to Parameters in list
            // order.
            foreach (HashObject param in obj)
            {
                repParam = new CustomReportParameter();

                repParam.Caption = param.GetValue<string>(CustomReportInfo.STR_Caption);
                repParam.ParameterName = param.GetValue<string>(CustomReportInfo.STR_ParameterName);
                // DataType, ParameterType and ControlType are stored as enum names. ConvertToT
                // maps a missing or empty name to the enum's zero value.
                repParam.DataType = this.ConvertToT<DataType>(param.GetValue<string>(CustomReportInfo.STR_DataType));
                repParam.TypeName = param.GetValue<string>(CustomReportInfo.STR_TypeName);
                repParam.ParameterType = this.ConvertToT<Galbenia.Windows.Common.CustomReport.ParameterType>(param.GetValue<string>(CustomReportInfo.STR_ParameterType));
                repParam.ControlType = this.ConvertToT<Galbenia.Windows.Common.CustomReport.ControlType>(param.GetValue<string>(CustomReportInfo.STR_ControlType));
                repParam.DefalutValue = param.GetValue<string>(CustomReportInfo.STR_DefaultValue);
                // Captions and Values are read separately by AddItems, and each may be an array or
                // a comma-separated string.
                repParam.Captions = this.AddItems(param, CustomReportInfo.STR_Captions);
                repParam.Values = this.AddItems(param, CustomReportInfo.STR_Values);

                this.Parameters.Add(repParam);
            }
        }

        /// <summary>
        /// 校验字段
        /// </summary>
        /// <returns></returns>
        internal bool CheckFeilds()
        {
            // A missing field list counts as valid.
            if (this.Fields == null)
                return true;
            IList<string> tempCheck = new List<string>();
            // FieldName values are compared exactly, case-sensitive, in list order. For Name, Age,
            // Name the third entry matches, so a message naming Name is shown and false is
            // returned; only the first repeat is reported.
            foreach (CustomReportField field in this.Fields)
            {
                if (tempCheck.Contains(field.FieldName))
                {
                    MessageBox.Show(string.Format("已添加相同的显示列字段{0}", field.FieldName));
                    return false;
                }
                tempCheck.Add(field.FieldName);

            }
            return true;
        }

        /// <summary>
        /// A null or empty value returns default(T), the enum's zero value. Parsing ignores case,
        /// so "date" and "Date" give the same member, and a name with no matching member makes
        /// Enum.Parse throw.
        /// </summary>
        private T ConvertToT<T>(string value)
        {
            if (string.IsNullOrEmpty(value))
                return default(T);
            return (T)System.Enum.Parse(typeof(T), value, true);

        }

        private IList<string> AddItems(HashObject hash, string key)
        {
            // A missing key or a null value gives null rather than an empty list, so callers see
            // null for absent Captions or Values.
            if (!hash.ContainsKey(key))
            {
                return null;
            }
            object v = hash[key];
            if (v == null)
                return null;
            object[] arry = null;
            // An object array is used as it is. Any other value is turned into text and split on
            // commas, so "Low,Mid,High" gives Low, Mid and High. Split keeps spaces and empty
            // pieces, so "a, b" gives "a" and " b".
            if (v is object[])
            {
                arry = hash[key] as object[];
            }
            else
            {
                arry = v.ToString().Split(',');
            }
            

            IList<string> tempItem = new List<string>();

            // Elements are cast to string as they are copied, so an array holding non-string
            // values throws here.
            foreach (string item in arry)
            {
                tempItem.Add(item);
            }
            return tempItem;

        }


    }
}
