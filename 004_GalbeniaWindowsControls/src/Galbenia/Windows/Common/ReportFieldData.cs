/*
 * Holds plain report field records that are copied out of MasterFields and DetailFields report
 * fields, along with the list types that build, copy and search them. ReportFieldData.Copy fills
 * the shared name, data field, hidden and line-break values from a ReportField. Each FromXxx
 * factory creates one record per field in source order. MasterFieldDataCollection additionally
 * carries the field's value. A detail record gets only the shared values, and its other members
 * keep their defaults until some other code sets them. Both collections offer a shallow Clone and
 * a lookup that returns the first match.
 */
using System.Collections.Generic;
using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Common
{
    /// <summary>类型: Galbenia.Windows.Common.ReportFieldData </summary>
    /// <remarks>报表字段数据</remarks>
    public abstract class ReportFieldData
    {
        /// <summary>标题名称</summary>
        public string name;

        /// <summary>数据字段</summary>
        public string dataField;

        /// <summary>是否隐藏</summary>
        public bool hidden;

        /// <summary>之后是否换行</summary>
        public string after;

        /// <summary>复制数据</summary>
        internal void Copy(ReportField field)
        {
            // Only the four shared members are set here, so callers fill any subtype members
            // themselves.
            name = field.FieldName;
            dataField = field.DataField;
            // The record stores the inverse of visibility, so a visible field copies as hidden =
            // false.
            hidden = !field.IsVisible;
            after = field.After;
        }
    }

    /// <summary>类型: Galbenia.Windows.Common.MasterFieldData </summary>
    /// <remarks>主单字段数据</remarks>
    public class MasterFieldData : ReportFieldData
    {
        /// <summary>值 string</summary>
        public string value;

        /// <summary>是否有值 bool</summary>
        public bool hasValue;

        /// <summary>是否为Footer bool</summary>
        public bool isFooter;

        /// <summary>图片信息</summary>
        public ReportImageInfo imageInfo;
    }


    /// <summary>类型: Galbenia.Windows.Common.ReportImageInfo </summary>
    /// <remarks>报表图片信息</remarks>
    public class ReportImageInfo
    {
        /// <summary>图片宽度</summary>
        public double width;

        /// <summary>图片高度</summary>
        public double height;

        public ReportImageInfo()
        {
        }

        public ReportImageInfo(double imgWidth, double imgHeight)
        {
            width = imgWidth;
            height = imgHeight;
        }
    }

    /// <summary>类型: Galbenia.Windows.Common.DetailFieldData</summary>
    /// <remarks>明细字段数据</remarks>
    public class DetailFieldData : ReportFieldData
    {
        /// <summary>大小</summary>
        public int size;

        /// <summary>字段标题 string</summary>
        public string caption;

        /// <summary>列宽 int</summary>
        public int columnWidth;

        /// <summary>表头对齐方式 string</summary>
        public string headerAlign;

        /// <summary>文本对齐方式 string</summary>
        public string textAlign;

        /// <summary>页脚 string</summary>
        public string footer;

        /// <summary>小数位数(为空时=0,有效值为：0,1,2)</summary>
        public int decimalDigits;

        /// <summary>取整放大倍数(为空时=0,有效值为:0,100,10000)</summary>
        public int decimalScale;

        /// <summary>是否显示千位符号</summary>
        public bool displayThousandSeperator;

        /// <summary>数据项 object</summary>
        public object itemData;

        /// <summary>大小写类型. FirstChinese(首字母大写),FirstEng(汉字/英文首字母大写), Lower(小写), Upper(大写)，仅对文本框有效。</summary>
        public int upperCaseKind;

        /// <summary>新名称,为了提高性能,现改用名称常量如:data0</summary>
        internal string newName;

        /// <summary>分组名。</summary>
        /// <remarks>
        /// 可用于折叠展开组（如图表）。
        /// 
        /// 组名不能有重复。
        /// 
        /// 折叠时，这个组中所有字段都是折叠状态；展开时都是展开状态。
        /// </remarks>
        public string groupName;
        
        /// <summary>记录明细当前页合计值。</summary>
        public bool calcSum;

        /// <summary>是否为动态列。</summary>
        public bool isDynamic;


        #region 标记属性

        /// <summary>从主记录加载合计值。</summary>
        internal bool sumFromMaster;

        /// <summary>是否为明细主键信息。</summary>
        internal bool isDetailKeyField;

        /// <summary>数字0是否显示为空字符串。</summary>
        internal bool displayEmptyForZero;

        #endregion

        /// <summary>图片信息</summary>
        public ReportImageInfo imageInfo;

        /// <summary>明细字段列类型</summary>
        public string columnType = string.Empty;

        /// <summary>明细字段替换文本</summary>
        public string replaceText = string.Empty;
    }


    /// <summary>类型: Galbenia.Windows.Common.MasterFieldDataCollection </summary>
    /// <remarks>主单字段数据集合</remarks>
    public sealed class MasterFieldDataCollection : List<MasterFieldData>
    {
        /// <summary>从 MasterFields 创建 MasterFieldDataCollection</summary>
        internal static MasterFieldDataCollection FromMasterFields(MasterFields fields)
        {
            // A null source yields an empty collection rather than null.
            var ret = new MasterFieldDataCollection();
            if (fields != null)
            {
                foreach (ReportField field in fields.Fields)
                {
                    // hasValue separates a null value from an empty string: Value "" gives
                    // hasValue true, null gives false. isFooter is always false for records made
                    // here.
                    var masterField = new MasterFieldData
                                          {
                                              value = field.Value,
                                              hasValue = field.Value != null,
                                              isFooter = false
                                          };
                    // Copy only writes the base members, so calling it after the initializer does
                    // not overwrite value, hasValue or isFooter.
                    masterField.Copy(field);
                    ret.Add(masterField);
                }
            }
            return ret;
        }

        /// <summary>复制一个当前对象的副本</summary>
        internal MasterFieldDataCollection Clone()
        {
            // The copy is shallow: both lists share the same MasterFieldData instances. A change
            // to a field of one element shows in the original, but adding or removing items does
            // not.
            var clone = new MasterFieldDataCollection();
            foreach (MasterFieldData data in this)
            {
                clone.Add(data);
            }
            return clone;
        }

        /// <summary>查找指定名称或数据字段的索引</summary>
        /// <param name="nameOrDataField">名称或数据字段</param>
        internal int FindIndexByNameOrDataField(string nameOrDataField)
        {
            for (int i = 0; i < this.Count; i++)
            {
                MasterFieldData field = this[i];
                // The first field whose name or data field equals the argument exactly wins, so a
                // name that equals another field's data field can shadow a later match. A null
                // argument matches the first field whose name or dataField is null.
                if (field.name == nameOrDataField || field.dataField == nameOrDataField)
                {
                    return i;
                }
            }
            // Returns -1 when nothing matches, including on an empty list.
            return -1;
        }
    }

    /// <summary>类型: Galbenia.Windows.Common.DetailFieldDataCollection </summary>
    /// <remarks>明细字段数据集合</remarks>
    public sealed class DetailFieldDataCollection : List<DetailFieldData>
    {
        /// <summary>从 DetailFields 创建 DetailFieldDataCollection</summary>
        internal static DetailFieldDataCollection FromDetailFields(DetailFields fields)
        {
            // As with master fields, a null source gives an empty collection.
            var ret = new DetailFieldDataCollection();
            if (fields != null)
            {
                foreach (ReportField field in fields.Fields)
                {
                    // Only the shared members are copied. Numeric members stay 0, flags false and
                    // references null, while columnType and replaceText start as empty strings.
                    var detailField = new DetailFieldData();
                    detailField.Copy(field);
                    ret.Add(detailField);
                }
            }
            return ret;
        }

        /// <summary>复制一个当前对象的副本</summary>
        internal DetailFieldDataCollection Clone()
        {
            // This is a shallow copy, so the DetailFieldData instances are shared with the source
            // list.
            var clone = new DetailFieldDataCollection();
            foreach (DetailFieldData data in this)
            {
                clone.Add(data);
            }
            return clone;
        }

        /// <summary>查找指定分组名的索引</summary>
        /// <param name="groupName">分组名</param>
        /// <param name="firstField">第一个这个分组的字段数据。</param>
        internal int FindIndexByGroupName(string groupName, out DetailFieldData firstField)
        {
            for (int i = 0; i < this.Count; i++)
            {
                DetailFieldData field = this[i];
                // Group names are compared exactly, and the scan stops at the first hit. For
                // example, groups [null, "A", "A"] searched for "A" return index 1 with that
                // element as firstField.
                if (field.groupName == groupName)
                {
                    firstField = field;
                    return i;
                }
            }
            // firstField is null whenever -1 is returned, so callers must check the index before
            // using it.
            firstField = null;
            return -1;
        }

        /// <summary>获取指定分组名的索引(不存在时将报错)</summary>
        /// <param name="groupName">分组名</param>
        /// <param name="firstField">第一个这个分组的字段数据。</param>
        internal int GetIndexByGroupName(string groupName, out DetailFieldData firstField)
        {
            // This is the strict form of FindIndexByGroupName for callers that require the group
            // to exist: a missing group throws InvalidOperationException instead of returning -1.
            int idx = FindIndexByGroupName(groupName, out firstField);
            if (idx < 0)
            {
                throw new System.InvalidOperationException("找不到展开组：" + groupName);
            }
            return idx;
        }
    }
}
