/*
 * Lets a handler adjust the detail field list of a report, which it edits in place, alongside the
 * data list, a settable execute action and the global report setting. The add methods match
 * existing entries by name or data field, so a match is updated or kept rather than added twice.
 * Removing a field named 行号 hands its footer on to another field.
 */
using System;
using System.Collections.Generic;
using Galbenia.Collections;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls {
    public class ReportInitDetailListEventArgs : EventArgs {
        private IList<DetailFieldData> detailFields;

        internal ReportInitDetailListEventArgs(IHashObjectList list, IList<DetailFieldData> detailFields)
            : base() {
            this.List = list;
            this.detailFields = detailFields;
        }

        private ReportExecuteAction executeAction;
        public ReportExecuteAction ExecuteAction {
            get {
                return this.executeAction;
            }
            set {
                this.executeAction = value;
            }
        }

        public IHashObjectList List {
            get {
                return this.list;
            }
            set {
                this.list = value;
            }
        }

        /// <summary>
        /// Returns the first non-null "__grid" value found in the list, or null when no item has
        /// one, including when the list is empty.
        /// </summary>
        public string GridName {
            get {
                foreach (IHashObject item in this.List) {
                    if (item.ContainsKey("__grid") && item.GetValue<string>("__grid") != null) {
                        return item.GetValue<string>("__grid");
                    }
                }
                return null;
            }
        }

        public bool UsingGalbeniaReport {
            get {
                return ClientSettings.UseGalbeniaReport;
            }
        }

        public void ClearDetailFields() {
            detailFields.Clear();
        }

        /// <summary>
        /// Only the first entry whose name or data field matches is removed.
        /// </summary>
        public void RemoveDetailField(string nameOrDataField) {
            for (int i = 0; i < detailFields.Count; i++) {
                DetailFieldData field = detailFields[i];
                if (field.name == nameOrDataField || field.dataField == nameOrDataField) {
                    detailFields.RemoveAt(i);
                    if (field.name == "行号" && !string.IsNullOrEmpty(field.footer)) {
                        MoveFooterToOtherDetailField(field.footer);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// The footer goes to the first visible field that has no footer; if no field qualifies,
        /// the footer is dropped.
        /// </summary>
        private void MoveFooterToOtherDetailField(string rowNofooter) {
            for (int i = 0; i < detailFields.Count; i++) {
                DetailFieldData field = detailFields[i];
                if (field.hidden == false && string.IsNullOrEmpty(field.footer)) {
                    field.footer = rowNofooter;
                    return;
                }
            }
        }

        /// <summary>
        /// An existing field that matches by name or data field is overwritten in place; passing
        /// true for visible leaves an earlier hidden flag as it was.
        /// </summary>
        public void AddDetailField(string name, string dataField, bool visible) {
            DetailFieldData field = null;
            foreach (DetailFieldData item in this.detailFields) {
                if (item.name == name || item.dataField == dataField) {
                    field = item;
                    break;
                }
            }
            if (field == null) {
                field = new DetailFieldData();
                this.detailFields.Add(field);
            }
            field.name = name;
            field.dataField = dataField;
            if (visible == false) {
                field.hidden = true;
            }
        }

        public void AddDetailField(string name, string dataField, bool visible, ReportImageInfo imgInfo) {
            DetailFieldData field = null;
            foreach (DetailFieldData item in this.detailFields) {
                if (item.name == name || item.dataField == dataField) {
                    field = item;
                    break;
                }
            }
            if (field == null) {
                field = new DetailFieldData();
                this.detailFields.Add(field);
            }
            field.name = name;
            field.dataField = dataField;
            if (visible == false) {
                field.hidden = true;
            }
            // A null image info keeps whatever image the matched field already had.
            if (imgInfo != null) {
                field.imageInfo = imgInfo;
            }
        }

        /// <summary>
        /// Unlike the other overloads, a match leaves the existing entry unchanged and the argument
        /// is discarded; the argument's name is compared with both the name and the data field of
        /// each entry.
        /// </summary>
        public void AddDetailField(DetailFieldData detailField) {
            DetailFieldData field = null;
            foreach (DetailFieldData item in this.detailFields) {
                if (item.name == detailField.name || item.dataField == detailField.name) {
                    field = item;
                    break;
                }
            }
            if (field == null) {
                this.detailFields.Add(detailField);
            }
        }

        private IHashObjectList list;
    }
}
