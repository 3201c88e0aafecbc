/*
 * Keeps a DataGrid's rows in two stores. The bound list holds rows below its count, and a lazily
 * created buffer, keyed by absolute row index, holds rows written past its end. RecordCount is the
 * larger of the list size and the buffer's row bound. Reads and writes pick a store by comparing
 * the row index with the list count, and cell values are read through IHashObject lookups or
 * public properties found by reflection. New records get column defaults and raise the grid's
 * NewRecord event before a value is written. Insert and delete shift buffered keys to keep indices
 * aligned, Save merges both stores into one list without blank rows, and SortBy reorders both in
 * place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Galbenia.Collections;
using Galbenia.Common;
using Galbenia.Windows.Common;
using ArrayList = Galbenia.Collections.ArrayList;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// One instance serves one grid; the owner supplies the columns, the change and new-record
    /// events, and the NeedRowIndex flag used by Save.
    /// </summary>
    internal class DataGridDataController
    {
        // the items presented in the grid
        private IList dataSource;
        /// <summary>
        /// Used for its column list, its NeedRowIndex flag and to raise the change and new-record
        /// events.
        /// </summary>
        private DataGrid owner;

        public DataGridDataController(DataGrid owner)
        {
            this.owner = owner;
        }

        public int RecordCount
        {
            get
            {
                // Rows past the list end exist only in the buffer, so the row count is whichever
                // is larger; e.g. a 3-item list with a buffered row at index 5 gives a bound of 6
                // and RecordCount 6, with rows 3 and 4 reading as null.
                int count = dataSource == null ? 0 : dataSource.Count;
                return Math.Max(count, RecordCountInEditBuffer);
            }
        }

        /// <summary>
        /// One past the highest absolute row index the buffer has held, not a count of buffered
        /// entries; writes raise it, MoveEditBuffer shifts it, and ClearEditBuffer or a delete that
        /// empties the buffer resets it.
        /// </summary>
        internal int RecordCountInEditBuffer { get; set; }
        private int GetRecordCountInEditBuffer()
        {
            int count = 0;
            if (editBuffer != null)
            {
                // Keys.Max needs at least one key, and the only caller checks that the buffer is
                // non-empty first; keys 2 and 4 give 5.
                count = editBuffer.Keys.Max() + 1;
            }
            return count;
        }
        public IList DataSource
        {
            get { return dataSource; }
            // Items are converted only at assignment, which is why DataSourceItemType must already
            // be set; IHashObject items are replaced inside the given list by entities from
            // TypeManager, and other items are kept as they are.
            set
            {
                dataSource = value;
                if (dataSource != null && DataSourceItemType != null)
                {
                    for (int i = 0; i < dataSource.Count; i++)
                    {
                        object obj = dataSource[i];
                        if (obj is IHashObject)
                        {
                            dataSource[i] = TypeManager.GetEntity(
                                DataSourceItemType, obj, true);
                        }
                    }
                }
            }
        }

        // 一定要在设置DataSource之前设置DataSourceItemType
        internal Type DataSourceItemType { get; set; }
        /// <summary>
        /// Builds a blank entity of DataSourceItemType; every new row starts from this, and so does
        /// every buffered row that Save copies out.
        /// </summary>
        internal IHashObject CreateRecord()
        {
            return TypeManager.GetEntity(DataSourceItemType, null, false);
        }

        public object GetRecord(int rowIndex)
        {
            DebugUtils.Assert(rowIndex >= 0);
            // Indices below the list count read the bound list; any other index, including gaps,
            // comes from the buffer and is null when no entry exists.
            if (dataSource != null && rowIndex < dataSource.Count)
            {
                return dataSource[rowIndex];
            }
            return GetRecordInEditBuffer(rowIndex);
        }

        public object ClearRecord(int rowIndex)
        {
            // Empties the record's fields in place rather than removing the row, so the row count
            // stays the same; a non-null record that isn't an IHashObject fails the cast.
            object rec = GetRecord(rowIndex);
            if (rec == null) return null;

            // 仅针对IHashObject进行操作
            IHashObject obj = (IHashObject)rec;
            obj.Clear();
            return obj;
        }

        private object GetRecordInEditBuffer(int rowIndex)
        {
            // Reads the field rather than the EditBuffer property, so a lookup never creates the
            // buffer.
            return editBuffer != null && editBuffer.ContainsKey(rowIndex) ? editBuffer[rowIndex] : null;
        }

        /// <summary>
        /// Replaces the whole record at a row, using the same list-count test as GetRecord; SortBy
        /// writes every row back through this.
        /// </summary>
        public void ModifyRecord(int rowIndex, object data)
        {
            if (dataSource != null && rowIndex < dataSource.Count)
            {
                dataSource[rowIndex] = data;
            }
            else
            {
                SetRecordInEditBuffer(rowIndex, data);
            }
        }

        private EditBuffer editBuffer;
        /// <summary>
        /// Created on first write only; readers test the field for null, so a null buffer means
        /// nothing has been written past the list end.
        /// </summary>
        private EditBuffer EditBuffer
        {
            get
            {
                if (editBuffer == null)
                {
                    editBuffer = new EditBuffer();
                }
                return editBuffer;
            }
        }
        internal void ClearEditBuffer()
        {
            // Drops every buffered row and the bound together, so RecordCount falls back to the
            // list size.
            editBuffer = null;
            RecordCountInEditBuffer = 0;
        }
        /// <summary>
        /// works only when rowIndex is in [dataSource.Count, dataSource.Count + RecordCountInEditBuffer).
        /// 这只是处理新行溢出部分的命令。
        /// </summary>
        private void SetRecordInEditBuffer(int rowIndex, object record)
        {
            // Reading the property here creates the buffer even when the call ends up storing
            // nothing.
            EditBuffer buf = this.EditBuffer;
            object cur = GetRecordInEditBuffer(rowIndex);
            // Writing null into a row that has no entry does nothing, so blank writes don't raise
            // the bound.
            if (cur == null && record == null) { /* nothing */ }
            else if (!(record is IHashObject))
            {
                // Non-hash values, and null written over an existing entry, are stored as given
                // without defaults.
                buf[rowIndex] = record;
                RecordCountInEditBuffer = Math.Max(RecordCountInEditBuffer, rowIndex + 1);
            }
            else
            {
                IHashObject hashRecord = (IHashObject)record;
                if (cur == null)
                {
                    buf[rowIndex] = hashRecord;

                    // A new, non-empty hash record gets only the defaults it lacks: a fresh record
                    // is filled with column defaults and passed through the NewRecord event, then
                    // each of its keys that the incoming record doesn't have is copied over. E.g.
                    // an incoming {name:"a"} with a qty column defaulting to 1 becomes {name:"a",
                    // qty:1}, while an incoming qty would be kept.
                    if (!IsEmptyData(hashRecord))
                    {
                        // 在添加新对象时，添加的是默认值
                        IHashObject newItem = CreateRecord();
                        DoNewRecord(newItem, rowIndex);
                        // 用默认值填充缺少的字段
                        foreach (KeyValuePair<string, object> pair in newItem)
                        {
                            if (!hashRecord.ContainsKey(pair.Key))
                            {
                                hashRecord[pair.Key] = pair.Value;
                            }
                        }
                    }
                    RecordCountInEditBuffer = Math.Max(RecordCountInEditBuffer, rowIndex + 1);
                }
                else
                {
                    // Replacing an existing entry skips the defaults and leaves the bound alone,
                    // since that row was already counted.
                    buf[rowIndex] = hashRecord;
                }
            }
        }

        private void DoNewRecord(IHashObject newRecord, int rowIndex)
        {
            // Defaults go in before the event, so handlers receive a record that already holds
            // them, together with its row index.
            FillColumnsDefaultValue(newRecord);
            owner.RaiseNewRecord(new DataGridNewRecordEventArgs(newRecord, rowIndex));
        }

        internal void FillColumnsDefaultValue(IHashObject rowData)
        {
            foreach (Column col in owner.ColumnsItemsInternal)
            {
                string field = col.DataField;
                if (!string.IsNullOrEmpty(field))
                {
                    object def = col.GetDefaultValue();
                    // A column default is written only when the field is null or missing, so
                    // values already present win; columns without a DataField are skipped.
                    if (def != null && rowData.GetValue<object>(field) == null)
                    {
                        // 必须直接写入到rowData中。
                        rowData[field] = def;
                    }
                }
            }
        }

        public int IndexOf(object record)
        {
            // Source rows match through IList.IndexOf, buffered rows only by reference; the first
            // matching key in the buffer's enumeration order is returned, and -1 when neither
            // store holds the object.
            int index = -1;
            if (dataSource != null)
            {
                index = dataSource.IndexOf(record);
            }
            if (index < 0 && editBuffer != null)
            {
                foreach (var pair in editBuffer)
                {
                    if (pair.Value == record)
                    {
                        index = pair.Key;
                        break;
                    }
                }
            }
            return index;
        }

        internal void RemoveColumnValue(string field)
        {
            // Strips a field from every record, but the buffer is visited only when there is no
            // bound list; source items are cast to HashObject, so another record kind throws,
            // while buffered items of other kinds are skipped.
            if (dataSource != null)
            {
                foreach (var data in dataSource)
                {
                    HashObject item = (HashObject)data;
                    if (item != null && item.ContainsKey(field)) item.Remove(field);
                }
            }
            else if (editBuffer != null)
            {
                foreach (var pair in editBuffer)
                {
                    HashObject item = pair.Value as HashObject;
                    if (item != null && item.ContainsKey(field)) item.Remove(field);
                }
            }
        }

        public object GetCellValue(int rowIndex, IColumn column)
        {
            // With a row index, a missing row gives a null record and so a null value.
            return GetCellValue(GetRecord(rowIndex), column.DataField);
        }

        public object GetCellValue(object rowData, IColumn column)
        {
            return GetCellValue(rowData, column.DataField);
        }

        public object GetFieldValue(object rowData, string field)
        {
            return GetCellValue(rowData, field);
        }

        public string GetCellText(int rowIndex, IColumn column)
        {
            return GetCellText(GetRecord(rowIndex), column);
        }
        public string GetCellText(object rowData, IColumn column)
        {
            // Selector columns show their DisplayField when it is set and fall back to the
            // DataField otherwise; a null value reads as an empty string, which SortBy treats as
            // empty text.
            string expr = null;
            if (column is ISelectorColumn) expr = ((ISelectorColumn)column).DisplayField;
            if (string.IsNullOrEmpty(expr)) expr = column.DataField;
            object value = GetCellValue(rowData, expr);
            return value != null ? value.ToString() : string.Empty;
        }

        internal static object GetCellValue(object record, string dataField)
        {
            // A column without a DataField has no value; this returns null rather than throwing.
            if (string.IsNullOrEmpty(dataField))
            {
                return null;
            }
            return GetValue(record, dataField);
        }

        internal T GetValue<T>(object record, string dataField)
        {
            // The typed read is supported only for IHashObject records; any other record throws
            // NotImplementedException.
            if (record is IHashObject)
            {
                return ((IHashObject)record).GetValue<T>(dataField);
            }
            throw new NotImplementedException();
        }

        internal static object GetValue(object record, string dataField)
        {
            // A null record gives null and an IHashObject record looks the key up, with missing
            // keys giving null; any other object is read through a public instance property of
            // that name, which GetPropInfo requires to exist.
            if (record == null)
            {
                return null;
            }
            if (record is IHashObject)
            {
                return GetValue((IHashObject)record, dataField);
            }
            PropertyInfo pi = GetPropInfo(record, dataField);
            return pi.GetValue(record, null);
        }

        private static PropertyInfo GetPropInfo(object obj, string propName)
        {
            Type t = obj.GetType();
            BindingFlags flags = BindingFlags.Instance
                | BindingFlags.Public;
            // The lookup is case-sensitive; when no public instance property matches, it throws
            // InvalidOperationException naming the type and the property.
            PropertyInfo pi = t.GetProperty(propName, flags);
            if (pi == null)
            {
                throw new InvalidOperationException(
                    string.Format("“{0}.{1}”属性不存在。",
                    t.Name, propName));
            }
            return pi;
        }

        private static void SetValue(object record, string dataField, object value)
        {
            // Writing into a null record throws; hash records take the value under the key, and
            // any other record goes through the matching public property.
            if (record == null)
            {
                throw new InvalidOperationException();
            }

            if (record is IHashObject)
            {
                ((IHashObject)record)[dataField] = value;
            }
            else
            {
                PropertyInfo pi = GetPropInfo(record, dataField);
                pi.SetValue(record, value, null);
            }
        }

        private static object GetValue(IHashObject rowData, string dataField)
        {
            // Missing keys read as null instead of throwing, so an absent field and a field
            // holding null look the same to every caller.
            return rowData.ContainsKey(dataField) ? rowData[dataField] : null;
        }

        public bool SetCellValue(int rowIndex, IColumn column, object value)
        {
            // Only this data-field write decides the return value and the Change event; the
            // display-field write below does not count.
            bool changed = DoSetCellValue(rowIndex, column.DataField, value);
            // For a selector column an empty value is also written to its DisplayField, so
            // clearing the stored value clears the shown text too; a non-empty value leaves the
            // display field untouched here.
            if (column is ISelectorColumn && !HasData(value))
            {
                string displayField = (column as ISelectorColumn).DisplayField;
                if (!string.IsNullOrEmpty(displayField))
                {
                    DoSetCellValue(rowIndex, displayField, value);
                }
            }
            if (changed)
            {
                // 确认发生改变之后，引发改变事件
                owner.RaiseChange();
            }

            return changed;
        }
        private bool DoSetCellValue(int rowIndex, string dataField, object value)
        {
            // Returns false without writing anything when the field name is empty.
            if (string.IsNullOrEmpty(dataField)) return false;
            bool changed = false;
            object record = null, newRecord = null;
            if (dataSource != null && rowIndex < dataSource.Count)
            {
                record = dataSource[rowIndex];
                if (record == null)
                {
                    // 当数据组中某一项的RowData对象是null，说明空间被占用，但是里面的内容没有填充
                    record = newRecord = CreateRecord();
                    dataSource[rowIndex] = newRecord;
                    DoNewRecord((IHashObject)record, rowIndex);
                    changed = true;
                }
                else
                {
                    // Compared before writing, because SetValue overwrites the old value.
                    changed = !IsEquals(GetValue(record, dataField), value);
                }
                SetValue(record, dataField, value);
            }
            else
            {
                // 空数组的情况下，dataSource为null，可以从这里进入

                EditBuffer buf = this.EditBuffer;
                if (!buf.ContainsKey(rowIndex))
                {
                    // With no entry yet, an empty value creates nothing, so writing blanks into a
                    // blank row leaves no trace; a value with data creates, counts and defaults a
                    // record, e.g. a write to row 4 of a 3-item list sets the bound to 5.
                    changed = HasData(value);
                    if (changed)
                    {
                        record = newRecord = CreateRecord();
                        buf[rowIndex] = newRecord;

                        RecordCountInEditBuffer = Math.Max(RecordCountInEditBuffer, rowIndex + 1);
                        DoNewRecord((IHashObject)record, rowIndex);
                    }
                }
                else
                {
                    record = buf[rowIndex];
                    changed = !IsEquals(GetValue(record, dataField), value);
                }
                // The record stays null when nothing was created, and an entry stored as null is
                // also left unwritten.
                if (record != null)
                {
                    SetValue(record, dataField, value);
                }
            }

            return changed;
        }

        public void InsertRecord(int rowIndex, object rowData)
        {
            // An index equal to the list count appends through the buffer rather than the list; a
            // list insert shifts every buffered row down one, so each stays after the same source
            // rows.
            if (dataSource != null && rowIndex < dataSource.Count)
            {
                dataSource.Insert(rowIndex, rowData);
                MoveEditBuffer(rowIndex, 1);
            }
            else
            {
                InsertRecordInEditBuffer(rowIndex, rowData);
            }
        }

        //总是直接调用EditBuffer的方法，不做多余的判断，由调用者指定正确的调用方式
        private void InsertRecordInEditBuffer(int rowIndex, object rowData)
        {
            // Shifts the entry at rowIndex and every later entry up by one first, freeing the slot
            // for the new record.
            MoveEditBuffer(rowIndex, 1);
            SetRecordInEditBuffer(rowIndex, rowData);
        }

        public void DeleteRecord(int rowIndex)
        {
            // A list removal pulls every buffered row one index closer, so the buffered rows stay
            // behind the shorter list.
            if (dataSource != null && rowIndex < dataSource.Count)
            {
                dataSource.RemoveAt(rowIndex);
                MoveEditBuffer(rowIndex, -1);
            }
            else
            {
                DeleteRecordInEditBuffer(rowIndex);
            }
        }

        private void DeleteRecordInEditBuffer(int rowIndex)
        {
            if (editBuffer != null)
            {
                // Removes the entry, shifts later entries down and fixes the bound. E.g. with a
                // 2-item list, keys 2 and 4 and a bound of 5, deleting 4 moves nothing, and since
                // the bound equals 5 it is recomputed from key 2 as 3; deleting 2 instead moves
                // key 4 to 3, and that shift lowers the bound to 4.
                editBuffer.Remove(rowIndex);
                MoveEditBuffer(rowIndex, -1);
                if (editBuffer.Count > 0)
                {
                    if (RecordCountInEditBuffer == rowIndex + 1)
                    {
                        RecordCountInEditBuffer = GetRecordCountInEditBuffer();
                    }
                }
                else
                {
                    // With the buffer now empty, the bound falls back to the list size, which
                    // RecordCount already covers.
                    if (dataSource != null)
                    {
                        RecordCountInEditBuffer = dataSource.Count;
                    }
                    else
                    {
                        RecordCountInEditBuffer = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Moves every buffered entry at or past startIndex by offset, and adjusts the bound by the
        /// same amount when anything moved.
        /// </summary>
        private void MoveEditBuffer(int startIndex, int offset)
        {
            EditBuffer buf = editBuffer;
            if (buf == null || buf.Count == 0)
            {
                if (RecordCountInEditBuffer > 0)
                {
                    RecordCountInEditBuffer -= 1;
                }
                return;
            }

            // 将编辑缓冲区位置大于等于startIndex的数组整体移动的offset的新位置中
            // 移动动作应该有从前往后和从后往前之分
            // 向前移动时，应先处理startIndex指定位置，最后处理大序号的位置
            // 向后移动时，应先处理大序号的位置，最后处理startIndex指定位置

            // 获得内容区中应该移动的对象列表
            List<int> list = new List<int>(editBuffer.Count);
            // The keys are copied and sorted before moving, since entries are removed and re-added
            // during the shift.
            foreach (int key in buf.Keys)
            {
                int index = key;
                if (index < startIndex) continue;
                list.Add(index);
            }

            list.Sort();
            bool changed = false;

            // E.g. keys 5 and 6 shifted by +1: moving 6 to 7 first leaves 6 free for 5, whereas
            // moving 5 first would overwrite row 6.
            if (offset > 0)
            {
                // 向下移动，先处理较大的序号

                for (int i = list.Count - 1; i >= 0; i--)
                {
                    int index = list[i];
                    object record = buf[index];
                    buf.Remove(index);
                    buf[index + offset] = record;
                    changed = true;
                }

                if (changed)
                {
                    RecordCountInEditBuffer += offset;
                }
            }
            else
            {
                // E.g. keys 3 and 4 shifted by -1 become 2 and 3, and key 3 is vacated before key
                // 4 moves into it.
                changed = false;
                // 向上移动，先处理较小的序号
                for (int i = 0; i < list.Count; i++)
                {
                    int index = list[i];
                    object record = buf[index];
                    buf.Remove(index);
                    buf[index + offset] = record;
                    changed = true;
                }

                if (changed)
                {
                    RecordCountInEditBuffer += offset;
                }
            }
        }

        internal static bool IsEquals(object recordValue, object value)
        {
            // Decides whether a cell write counts as a change, and a null stored value equals only
            // a null new value. Values that the helper classes as primitive use Equals, which is
            // type-sensitive: a boxed int 1 doesn't equal a long 1. Any other stored value never
            // compares equal, so writing over it always counts as a change.
            if (recordValue == null)
            {
                if (value != null && value.GetType() == typeof(bool) && (bool)value == false)
                {
                    return false;
                }
                return value == null;
            }
            if (ReflectionUtils.IsPrimitiveType(recordValue.GetType()))
            {
                return recordValue.Equals(value);
            }

            return false;
        }

        public IList Save()
        {
            // Builds the list handed back to the caller, typed to DataSourceItemType when that is
            // set and untyped otherwise.
            bool needRowIndex = owner.NeedRowIndex;

            IList ret;
            if (DataSourceItemType == null)
            {
                ret = new ArrayList();
            }
            else
            {
                ret = ReflectionUtils.CreateGenericList(DataSourceItemType);
            }
            IList list = ret;
            if (dataSource != null)
            {
                for (int i = 0; i < dataSource.Count; i++)
                {
                    list.Add(dataSource[i]);
                }

                // Walking backwards lets RemoveAt drop blanks without shifting unvisited items,
                // and keeps each survivor's index equal to its grid row; for [A, blank, B], B is
                // stamped 2, the blank is removed and A is stamped 0.
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    var item = list[i];
                    bool empty = item == null;
                    IHashObject dic = item as IHashObject;
                    // A null item, or a hash record with no key other than __rowIndex, counts as
                    // blank; keys holding null still count as content here, unlike in the buffer
                    // check below.
                    if (dic != null)
                    {
                        empty = true;
                        foreach (var pair in dic)
                        {
                            if (pair.Key != "__rowIndex")
                            {
                                empty = false;
                                break;
                            }
                        }
                    }
                    if (empty)
                    {
                        list.RemoveAt(i); // remove empty item.
                    }
                    else if (needRowIndex && dic != null)
                    {
                        dic["__rowIndex"] = i;
                    }
                }
            }
            // Buffered rows are appended in ascending row order after the source rows. Each hash
            // record is copied into a fresh CreateRecord entity and kept only if some value has
            // data, and its __rowIndex is the absolute grid row. Non-hash entries are added as
            // they are.
            if (editBuffer != null)
            {
                // sort keys in buffer.
                int[] keys = new int[editBuffer.Count];
                editBuffer.Keys.CopyTo(keys, 0);
                Array.Sort(keys);

                for (int i = 0; i < keys.Length; i++)
                {
                    int index = keys[i];
                    object data = editBuffer[index];
                    if (data is IHashObject)
                    {
                        IHashObject newData = CreateRecord();
                        bool hasData = false;
                        foreach (var pair in (IHashObject)data)
                        {
                            var value = pair.Value;
                            newData[pair.Key] = value;

                            if (value != null && !hasData)
                            {
                                hasData = HasData(value); // if not null or empty
                            }
                        }
                        if (hasData)
                        {
                            if (needRowIndex)
                            {
                                newData["__rowIndex"] = index;
                            }
                            list.Add(newData);
                        }
                    }
                    else
                    {
                        list.Add(data);
                    }
                }
            }

            return ret;
        }
        private static bool HasData(object value)
        {
            // Emptiness is left to ObjectUtils.IsNullOrEmpty; HasData is its negation.
            return !ObjectUtils.IsNullOrEmpty(value);
        }

        private static bool IsEmptyData(object data)
        {
            return IsEmptyItem(data);
        }
        internal static bool IsEmptyItem(object item)
        {
            if (item == null) return true;
            if (item is IHashObject)
            {
                // The cast selects the IHashObject overload, so this doesn't recurse back into
                // IsEmptyData(object); records of any other kind are never empty.
                return IsEmptyData((IHashObject)item);
            }
            return false;
        }

        /// <summary>
        /// A record is empty when no field other than __rowIndex holds data, so a stamped row index
        /// alone doesn't make it content; a null record is empty.
        /// </summary>
        internal static bool IsEmptyData(IHashObject data)
        {
            if (data == null)
            {
                return true;
            }
            foreach (var pair in data)
            {
                if (HasData(pair.Value) && pair.Key != "__rowIndex") return false;
            }
            return true;
        }

        internal void SortBy(IColumn column, bool ascending)
        {
            // Sorts every grid row, from the bound list and the buffer together: it snapshots the
            // records, sorts their indices and then writes the records back in the new order
            // through ModifyRecord. List.Sort is not stable, so rows with equal keys may change
            // order.
            int count = RecordCount;

            List<int> list = new List<int>(count);

            var arr = new ArrayList(count);
            IList<object> items1 = arr;
            // The snapshot covers RecordCount rows, so gaps in the buffer come in as null.
            for (int i = 0; i < count; i++)
            {
                items1.Add(GetRecord(i));
                list.Add(i);
            }

            if (column is INumberColumn)
            {
                // Only integral types, decimal, and non-NaN double or float count as numbers;
                // null, NaN and anything else, strings included, are treated as missing.
                Func<object, bool> IsNotNumberValue =
                    (object value) =>
                    {
                        if (value == null) return true;
                        Type type = value.GetType();
                        if (
                            type == typeof(decimal)
                            || type == typeof(int) || type == typeof(long)
                            || type == typeof(uint) || type == typeof(ulong)
                            || type == typeof(sbyte) || type == typeof(short)
                            || type == typeof(byte) || type == typeof(ushort)
                            )
                        {
                            return false;
                        }
                        else if (type == typeof(double))
                        {
                            return double.IsNaN((double)value);
                        }
                        else if (type == typeof(float))
                        {
                            return float.IsNaN((float)value);
                        }
                        return true;
                    };
                list.Sort(
                    delegate(int index1, int index2)
                    {
                        object value1 = items1[index1], value2 = items1[index2];
                        // Blank records go last in either direction, since CompareEmptySpecial
                        // returns -1 when only the second one is blank.
                        bool isEmpty1 = IsEmptyData(value1), isEmpty2 = IsEmptyData(value2);
                        int result1;
                        if (CompareEmptySpecial(isEmpty1, isEmpty2, out result1))
                        {
                            return result1;
                        }
                        else
                        {
                            // The comparators read live rows by index; nothing is written until
                            // the loop after the sort, so the rows still match the snapshot.
                            object cellValue1 = GetCellValue(index1, column);
                            object cellValue2 = GetCellValue(index2, column);

                            bool b1 = IsNotNumberValue(cellValue1), b2 = IsNotNumberValue(cellValue2);
                            int value;
                            // Missing numbers are placed by CompareEmptyNumber; otherwise both
                            // values convert to decimal and the sign of their difference, reversed
                            // for descending, orders them; e.g. 2 and 5 ascending give -1.
                            if (CompareEmptyNumber(b1, b2, ascending, out value))
                            {
                                return value;
                            }

                            decimal dec1 = System.Convert.ToDecimal(cellValue1);
                            decimal dec2 = System.Convert.ToDecimal(cellValue2);
                            return ascending ? Math.Sign(dec1 - dec2) : Math.Sign(dec2 - dec1);
                        }
                    });
            }
            else
            {
                list.Sort(
                    delegate(int index1, int index2)
                    {
                        object value1 = items1[index1], value2 = items1[index2];
                        bool isEmpty1 = IsEmptyData(value1), isEmpty2 = IsEmptyData(value2);
                        int result1;
                        if (CompareEmptySpecial(isEmpty1, isEmpty2, out result1))
                        {
                            return result1;
                        }
                        else
                        {
                            // After the record check the display texts are compared: an empty text
                            // goes last in either direction, and other texts compare through
                            // string.CompareTo, which uses the current culture.
                            string s1 = GetCellText(index1, column), s2 = GetCellText(index2, column);

                            isEmpty1 = s1 == string.Empty; isEmpty2 = s2 == string.Empty;

                            if (CompareEmptySpecial(isEmpty1, isEmpty2, out result1))
                            {
                                return result1;
                            }
                            return ascending ? s1.CompareTo(s2) : s2.CompareTo(s1);
                        }
                    }
                );

            }

            // Null slots are written back as empty HashObject records, so after sorting every row
            // up to the old RecordCount holds a record; rows past the list end land in the buffer.
            for (int i = 0; i < count; i++)
            {
                int index1 = list[i];
                object value = items1[index1];
                ModifyRecord(i, value ?? new HashObject());
            }
        }

        /// <summary>
        /// Non-blank sorts before blank whatever the direction, and two blanks tie; it returns
        /// false only when both are non-blank, leaving the caller to compare values.
        /// </summary>
        private static bool CompareEmptySpecial(bool isEmpty1, bool isEmpty2, out int result)
        {
            if (isEmpty1 == false && isEmpty2)
            {
                result = -1;
                return true;
            }
            else if (isEmpty1 && isEmpty2 == false)
            {
                result = 1;
                return true;
            }
            else if (isEmpty1 && isEmpty2)
            {
                result = 0;
                return true;
            }
            result = 0;
            return false;
        }
        private static bool CompareEmptyNumber(bool isEmpty1, bool isEmpty2, bool ascending, out int result)
        {
            // The ClientSettings flag keeps missing numbers at the end; otherwise their place
            // follows the sort direction.
            return ClientSettings.GridNumberColumnSortEmptyToLast
                ? CompareEmptySpecial(isEmpty1, isEmpty2, out result)
                : CompareEmptyNormal(isEmpty1, isEmpty2, ascending, out result);
        }
        private static bool CompareEmptyNormal(bool isEmpty1, bool isEmpty2, bool ascending, out int result)
        {
            // Treats a missing number as smaller than any number: ascending with only the first
            // one missing gives 0 - 1 = -1, which puts it first, and descending gives 1 - 0 = 1,
            // which puts it last.
            if (isEmpty1 || isEmpty2)
            {
                int value1 = isEmpty1 ? 0 : 1;
                int value2 = isEmpty2 ? 0 : 1;

                result = ascending ? value1 - value2 : value2 - value1;
                return true;
            }
            result = 0;
            return false;
        }

        internal bool recordExists(object data)
        {
            // Matches by RecordEquals, so value-equal copies count, not only the same object.
            return IndexOfRecord(data) >= 0;
        }

        internal int IndexOfRecord(object data)
        {
            // Source rows are checked first in order, then buffered rows in the buffer's
            // enumeration order, and the first match's absolute row index is returned.
            if (dataSource != null)
            {
                for (int i = 0; i < dataSource.Count; i++)
                {
                    if (RecordEquals(data, dataSource[i]))
                    {
                        return i;
                    }
                }
            }
            if (editBuffer != null)
            {
                foreach (var pair in editBuffer)
                {
                    if (RecordEquals(data, pair.Value))
                    {
                        return pair.Key;
                    }
                }
            }
            return -1;
        }

        internal int IndexOfRecord(string keyField, object keyValue)
        {
            // An empty key field throws, and a null key value matches nothing.
            if (string.IsNullOrEmpty(keyField)) { throw new ArgumentNullException("keyField"); }
            if (keyValue == null) return -1;

            if (dataSource != null)
            {
                for (int i = 0; i < dataSource.Count; i++)
                {
                    if (RecordContains(dataSource[i], keyField, keyValue))
                    {
                        return i;
                    }
                }
            }
            if (editBuffer != null)
            {
                foreach (var pair in editBuffer)
                {
                    if (RecordContains(pair.Value, keyField, keyValue))
                    {
                        return pair.Key;
                    }
                }
            }
            return -1;
        }

        private bool RecordContains(object data, string keyField, object keyValue)
        {
            if (data == null)
            {
                return false;
            }
            // Non-hash records throw NotImplementedException, and matching uses Equals on the
            // stored value, so type matters: a stored int 5 doesn't match a long 5.
            if (!(data is IHashObject))
            {
                throw new NotImplementedException();
            }
            object value = GetValue(data, keyField);
            return value != null && keyValue != null && value.Equals(keyValue);
        }

        private static bool RecordEquals(object data1, object data2)
        {
            // Two nulls are equal and one null is not; anything but two IHashObject records
            // throws.
            if (data1 == null || data2 == null)
            {
                return data1 == data2;
            }
            if (!(data1 is IHashObject) || !(data2 is IHashObject))
            {
                throw new NotImplementedException();
            }
            IHashObject obj1 = (IHashObject)data1;
            IHashObject obj2 = (IHashObject)data2;
            object id1 = GetValue(obj1, "id");
            object id2 = GetValue(obj2, "id");
            // When both records have an id value, only the ids are compared. Otherwise each field
            // of the first record must equal the same field of the second, with a missing field
            // reading as null. Fields found only in the second aren't checked, so {a:1} equals
            // {a:1, b:2} in that order but not in reverse.
            if (id1 != null && id2 != null)
            {
                return id1.Equals(id2);
            }
            else
            {
                // 即使两个对象不是同一个引用，但只要对象的值相同，依然判定为相同记录
                foreach (var pair in obj1)
                {
                    object p1 = pair.Value;
                    object p2 = GetValue(obj2, pair.Key);
                    if (p1 == null)
                    {
                        if (p2 != null) return false;
                    }
                    else if (!p1.Equals(p2)) return false;
                }
                return true;
            }
        }
    }
}
