/*
 * Holds a detached snapshot of a grid column's settings: its names, bound and displayed fields,
 * captions, visibility, ordering and permission flags. One constructor fills every field from an
 * XWBaseInfoColumn. The parameterless one leaves everything at defaults so that callers can set
 * properties one at a time. Every property is a plain get/set over its own private field, with no
 * validation or change notification. Assigning a snapshot's properties only changes the snapshot's
 * own fields, not the column it was copied from.
 */
using System;
using System.Windows;
using Galbenia.IxveRix.Script.Proxy;
using Galbenia.Windows.Controls;


namespace Galbenia.Windows.Controls.Primitives
{
    public class XWBaseInfoColumnInfo
    {
        /// <summary>
        /// With the parameterless constructor, the string fields start as null, the int fields as 0
        /// and the bool fields as false.
        /// </summary>
        string columnName;
        string typeName;
        string displayFields;
        string dataField;
        int rootLayerIdLength;
        string displayCaptions;
        string disableFields;
        bool isVisible;
        bool designVisible;
        int displayIndex;
        int index;
        bool isReadOnly;
        bool isEnabled;
        /// <summary>
        /// Nullable, so null can be held as a third state besides true and false. The copy
        /// constructor passes a null through unchanged.
        /// </summary>
        bool? allowExpand;
        bool allowHide;
        bool allowAddColumn;
        /// <summary>
        /// Also nullable, like allowExpand, and copied as-is, including null.
        /// </summary>
        bool? onlyExpandVisible;
        bool saveInitVisible;
        bool saveInitConfig;
        bool isDiyCol;

        /// <summary>
        /// Leaves every field at its language default, including null for the two nullable flags.
        /// </summary>
        public XWBaseInfoColumnInfo()
        {
        }

        /// <summary>
        /// Copies each setting from the column once, through the public setters. A null column
        /// throws NullReferenceException on the first member read, since there is no check.
        /// </summary>
        public XWBaseInfoColumnInfo(XWBaseInfoColumn column)
        {
            this.ColumnName = column.ColumnName;
            this.TypeName = column.TypeName;
            this.DisplayFields = column.DisplayFields;
            this.DataField = column.DataField;
            this.DisableFields = column.DisableFields;
            this.RootLayerIdLength = column.RootLayerIdLength;
            this.DisplayCaptions = column.DisplayCaptions;
            this.Index = column.Index;
            // DisplayIndex is seeded from the column's Index, so a fresh snapshot has DisplayIndex
            // equal to Index until a caller changes one of them.
            this.DisplayIndex = column.Index;
            this.DesignVisible = column.DesignVisible;
            this.IsVisible = column.IsVisible;
            this.IsEnabled = column.IsEnabled;
            this.IsReadOnly = column.IsReadOnly;
            this.AllowExpand = column.AllowExpand;
            this.AllowHide = column.AllowHide;
            this.AllowAddColumn = column.AllowAddColumn;
            this.OnlyExpandVisible = column.OnlyExpandVisible;
            this.SaveInitConfig = column.SaveInitConfig;
            this.SaveInitVisible = column.SaveInitVisible;
            this.IsDiyCol = column.IsDiyCol;
        }

        public string ColumnName
        {
            get { return columnName; }
            set { columnName = value; }
        }

        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }

        public string DisplayFields
        {
            get { return displayFields; }
            set { displayFields = value; }
        }

        public string DataField
        {
            get { return dataField; }
            set { dataField = value; }
        }

        public int RootLayerIdLength
        {
            get { return rootLayerIdLength; }
            set { rootLayerIdLength = value; }
        }

        public string DisplayCaptions
        {
            get { return displayCaptions; }
            set { displayCaptions = value; }
        }

        public string DisableFields
        {
            get { return disableFields; }
            set { disableFields = value; }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        public bool DesignVisible
        {
            get { return designVisible; }
            set { designVisible = value; }
        }

        /// <summary>
        /// Independent of Index after construction: setting one leaves the other as it was.
        /// </summary>
        public int DisplayIndex
        {
            get { return displayIndex; }
            set { displayIndex = value; }
        }

        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        public bool IsReadOnly
        {
            get { return isReadOnly; }
            set { isReadOnly = value; }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        public bool? AllowExpand
        {
            get { return allowExpand; }
            set { allowExpand = value; }
        }

        public bool AllowHide
        {
            get { return allowHide; }
            set { allowHide = value; }
        }

        public bool AllowAddColumn
        {
            get { return allowAddColumn; }
            set { allowAddColumn = value; }
        }

        public bool? OnlyExpandVisible
        {
            get { return onlyExpandVisible; }
            set { onlyExpandVisible = value; }
        }

        public bool SaveInitVisible
        {
            get { return saveInitVisible; }
            set { saveInitVisible = value; }
        }

        public bool SaveInitConfig
        {
            get { return saveInitConfig; }
            set { saveInitConfig = value; }
        }


        public bool IsDiyCol
        {
            get { return isDiyCol; }
            set { isDiyCol = value; }
        }


    }
}
