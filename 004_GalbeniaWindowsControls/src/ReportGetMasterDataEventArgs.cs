/*
 * Lets a handler edit the master-table field list a report will use, in place, by clearing it,
 * removing fields by name, or adding or replacing fields at a chosen position, and carries a data
 * object as well. Each AddMasterField overload passes false for isFooter, or null for imageInfo or
 * after, on to the six-argument form. Because GetMasterFieldIndex removes any existing match,
 * adding a name that already exists replaces it instead of creating a duplicate.
 */
using System;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 报表取主表数据时，产生的事件
    /// </summary>
    public class ReportGetMasterDataEventArgs : EventArgs {
        /// <summary>
        /// 主表字段集合
        /// </summary>
        private MasterFieldDataCollection masterFields;


        internal ReportGetMasterDataEventArgs(MasterFieldDataCollection masterFields)
            : base() {
            this.masterFields = masterFields;
        }

        /// <summary>
        /// 主表字段集合
        /// </summary>
        public MasterFieldDataCollection MasterFields {
            get { return this.masterFields; }
        }

        /// <summary>
        /// 清空字段
        /// </summary>
        public void ClearMasterFields() {
            this.masterFields.Clear();
        }

        /// <summary>
        /// 去除主表指定字段
        /// </summary>
        /// <param name="name"></param>
        public void RemoveMasterField(string name) {
            // When several fields share the name, the last one found is removed; an empty or null
            // collection leaves nothing to do.
            MasterFieldData removeObject = null;

            if (this.masterFields == null) {
                return;
            }
            foreach (MasterFieldData mf in this.masterFields) {
                if (mf.name.Equals(name)) {
                    removeObject = mf;
                }
            }
            if (removeObject != null) {
                this.masterFields.Remove(removeObject);
            }
        }

        public void AddMasterField(string name, string dataField, bool visible) {
            AddMasterField(name, dataField, false, visible);
        }

        public void AddMasterField(string name, string dataField, bool isFooter, bool visible) {
            AddMasterField(name, dataField, isFooter, visible, null);
        }

        public void AddMasterField(string name, string dataField, bool isFooter, ReportImageInfo imageInfo, bool visible) {
            AddMasterField(name, dataField, isFooter, imageInfo, visible, null);
        }

        /// <summary>
        /// Besides locating the field by name or data field, it removes it from the collection, so
        /// the returned index is where a replacement can be inserted.
        /// </summary>
        private int GetMasterFieldIndex(string name) {
            if (this.masterFields == null) return -1;

            int index = masterFields.FindIndexByNameOrDataField(name);
            if (index > -1) {
                masterFields.RemoveAt(index);
            }
            return index;
        }

        /// <summary>
        /// 取主表数据时，添加的主表字段
        /// </summary>
        /// <param name="name">字段名称</param>
        /// <param name="dataField">数据列字段名称</param>
        /// <param name="isFooter">是否页脚的字段</param>
        /// <param name="visible">可见性</param>
        /// <param name="after">接在那个字段后，如果是空，增加到集合的最后</param>
        public void AddMasterField(string name, string dataField, bool isFooter, bool visible, string after) {
            AddMasterField(name, dataField, isFooter, null, visible, after);
        }

        /// <summary>
        /// With fields [A, B, C], adding B with no after puts the new B back at index 1. Adding B
        /// after C first removes B, giving [A, C]; C is then found at index 1, the last index, so B
        /// is appended, giving [A, C, B].
        /// </summary>
        public void AddMasterField(string name, string dataField, bool isFooter, ReportImageInfo imageInfo, bool visible, string after) {
            int afterIndex = -1;
            int currentIndex = this.GetMasterFieldIndex(name);

            MasterFieldData masterField = new MasterFieldData();
            masterField.name = name;
            masterField.dataField = dataField;
            masterField.isFooter = isFooter;
            masterField.imageInfo = imageInfo;
            // hidden is only ever set to true; a visible field keeps the default of a new
            // MasterFieldData.
            if (visible == false) {
                masterField.hidden = true;
            }
            if (currentIndex > -1 && string.IsNullOrEmpty(after)) {
                this.masterFields.Insert(currentIndex, masterField);
                return;
            }

            if (!string.IsNullOrEmpty(after)) {
                afterIndex = masterFields.FindIndexByNameOrDataField(after);
            }
            // When no after is given, or the after field is not found, or it is the last field,
            // the new field is appended to the end.
            if (afterIndex < 0 || afterIndex == masterFields.Count - 1) {
                this.masterFields.Add(masterField);
            } else {
                this.masterFields.Insert(afterIndex + 1, masterField);
            }
        }

        #region 接口调整解决方案

        private Galbenia.Collections.IHashObject data;

        public Galbenia.Collections.IHashObject Data {
            get {
                return this.data;
            }
            set {
                this.data = value;
            }
        }
        #endregion
    }
}
