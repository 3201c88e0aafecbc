/*
 * Holds a set of report controls so that one call can read or change a formatting property across
 * all of them. Each Get method walks the members and returns the value they all share, or null, an
 * empty string or false when they differ or a value is missing. Each Set method assigns the value
 * to every member that supports it and calls RenderControl on it. Border settings touch only
 * members that implement IBorderProperty, and inner table lines touch only TableControl members.
 * The Add, AddRange, Remove, RemoveAt, RemoveRange and Clear methods keep hasTable and table in
 * step, and adding a second TableControl throws.
 */
namespace Galbenia.Report.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Galbenia.Report.Elements;

    /// <summary>
    /// Derives from List&lt;ReportControl&gt; and hides its Add, AddRange, Remove, RemoveAt,
    /// RemoveRange and Clear with new rather than overriding them. The table tracking therefore
    /// runs only when these methods are called through a ReportControlCollection reference; a call
    /// made through a List&lt;ReportControl&gt; or interface reference goes straight to the base
    /// list.
    /// </summary>
    public class ReportControlCollection : List<ReportControl>
    {
        /// <summary>
        /// Set and cleared together with table, so hasTable is true exactly when table refers to
        /// the TableControl member, as long as the hidden list methods below are used.
        /// </summary>
        private bool hasTable;
        private TableControl table;
        
        /// <summary>
        /// 是否包含表格。
        /// </summary>
        public bool HasTable
        {
            get { return this.hasTable; }
        }
        
        /// <summary>
        /// 获取此控件集合中包含的表格。
        /// </summary>
        public TableControl Table
        {
            get { return this.table; }
        }
       
        /// <summary>
        /// 获取背景色。
        /// </summary>
        public string GetBackColor()
        {
            // All Get methods share one scheme: each value is compared with the values already
            // collected, and the first mismatch returns null. Because every stored value equals
            // the first one, the check is in effect a comparison with the first member. For
            // example, BackColor values "Red", "Red", "Blue" return null at the third control,
            // while "Red", "Red" return "Red".
            if (this.Count == 0) return null;
            IList<string> backcolor = new List<string>();
            foreach (ReportControl control in this)
            {
                // List<string>.Contains compares strings by value and also matches null, so
                // members that all have a null BackColor pass this check and the method returns
                // null.
                if (backcolor.Contains(control.BackColor) == false && backcolor.Count > 0)
                    return null;
                backcolor.Add(control.BackColor);
            }
            return backcolor[0];
        }

        /// <summary>
        /// 设置背景色。
        /// </summary>
        public void SetBackColor(string value)
        {
            foreach (ReportControl control in this)
            {
                control.BackColor = value;
                // The control is re-rendered right after each assignment so the new colour shows
                // without a separate refresh; every Set method in this class follows the same
                // pattern.
                control.RenderControl();
            }
        }

        /// <summary>
        /// 获取此对象集中文本的颜色，如果所有对象具有一直的值。否则返回null。
        /// </summary>
        public string GetTextColor()
        {
            if (this.Count == 0) return null;
            IList<string> textColor = new List<string>();
            foreach (ReportControl control in this)
            {
                if (textColor.Contains(control.TextColor) == false && textColor.Count > 0)
                    return null;
                textColor.Add(control.TextColor);
            }
            return textColor[0];
        }

        /// <summary>
        /// 设置此集合内文本的颜色。
        /// </summary>
        public void SetTextColor(string value)
        {
            foreach (ReportControl control in this)
            {
                control.TextColor = value;
                control.RenderControl();
            }
        }

        /// <summary>
        /// 获取此对象集中文本的加粗属性，如果所有对象具有一直的值。否则返回null。
        /// </summary>
        public bool? GetBorderFont()
        {
            if (this.Count == 0) return null;
            IList<bool> value = new List<bool>();
            foreach (ReportControl control in this)
            {
                // A member with no bold value makes the whole result null, even if every other
                // member agrees. GetFontSize, GetItalicFont and GetUnderlineFont apply the same
                // rule.
                if (control.BorderFont.HasValue == false)
                    return null;
                if (value.Contains(control.BorderFont.Value) == false && value.Count > 0)
                    return null;
                value.Add(control.BorderFont.Value);
            }
            return value[0];
        }

        /// <summary>
        /// 设置此集合内文本的加粗。
        /// </summary>
        public void SetBorderFont(bool value)
        {
            foreach (ReportControl control in this)
            {
                control.BorderFont = value;
                control.RenderControl();
            }
        }
        
        /// <summary>
        /// 获取此对象集中文本的的字体名，如果所有对象具有一直的值。否则返回null。
        /// </summary>
        public string GetFontName()
        {
            if (this.Count == 0) return null;
            IList<string> fontName = new List<string>();
            foreach (ReportControl control in this)
            {
                if (fontName.Contains(control.FontName) == false && fontName.Count > 0)
                    return null;
                fontName.Add(control.FontName);
            }
            return fontName[0];
        }

        /// <summary>
        /// 设置此集合内文本的字体名。
        /// </summary>
        public void SetFontName(string value)
        {
            foreach (ReportControl control in this)
            {
                control.FontName = value;
                control.RenderControl();
            }
        }

        /// <summary>
        /// 获取此对象集中文本的字体大小，如果所有对象具有一直的值。否则返回null。
        /// </summary>
        public double? GetFontSize()
        {
            if (this.Count == 0) return null;
            IList<double> fontSize = new List<double>();
            foreach (ReportControl control in this)
            {
                if (control.FontSize.HasValue == false)
                    return null;
                if (fontSize.Contains(control.FontSize.Value) == false && fontSize.Count > 0)
                    return null;
                fontSize.Add(control.FontSize.Value);
            }
            return fontSize[0];
        }
        
        /// <summary>
        /// 设置此集合内文本的字体大小。
        /// </summary>
        public void SetFontSize(double value)
        {
            foreach (ReportControl control in this)
            {
                control.FontSize = value;
                control.RenderControl();
            }
        }

        /// <summary>
        /// 获取此对象集中文本的斜体属性，如果所有对象具有一直的值。否则返回null。
        /// </summary>
        public bool? GetItalicFont()
        {
            if (this.Count == 0) return null;
            IList<bool> value = new List<bool>();
            foreach (ReportControl control in this)
            {
                if (control.ItalicFont.HasValue == false)
                    return null;
                if (value.Contains(control.ItalicFont.Value) == false && value.Count > 0)
                    return null;
                value.Add(control.ItalicFont.Value);
            }
            return value[0];
        }

        /// <summary>
        /// 设置此集合内文本的斜体。
        /// </summary>
        public void SetItalicFont(bool value)
        {
            foreach (ReportControl control in this)
            {
                control.ItalicFont = value;
                control.RenderControl();
            }
        }

        /// <summary>
        /// 获取此对象集中文本的下划线属性，如果所有对象具有一直的值。否则返回null。
        /// </summary>
        public bool? GetUnderlineFont()
        {
            if (this.Count == 0) return null;
            IList<bool> value = new List<bool>();
            foreach (ReportControl control in this)
            {
                if (control.UnderlineFont.HasValue == false)
                    return null;
                if (value.Contains(control.UnderlineFont.Value) == false && value.Count > 0)
                    return null;
                value.Add(control.UnderlineFont.Value);
            }
            return value[0];
        }

        /// <summary>
        /// 设置此集合内文本的下划线。
        /// </summary>
        public void SetUnderlineFont(bool value)
        {
            foreach (ReportControl control in this)
            {
                control.UnderlineFont = value;
                control.RenderControl();
            }
        }

        /// <summary>
        /// 获取此对象集中左边框是否可见，如果所有对象具有一直的值。否则返回null。
        /// </summary>
        public bool? GetLeftLineVisible()
        {
            if (this.Count == 0) return null;
            IList<bool> value = new List<bool>();
            foreach (ReportControl control1 in this)
            {
                // Members that are not IBorderProperty are skipped rather than ending the method,
                // so a text control mixed with bordered controls does not hide their shared value.
                if (control1 is IBorderProperty == false) continue;
                IBorderProperty control = (IBorderProperty)control1;
                // Unlike the font getters, a bordered member with no left-line value is skipped
                // instead of forcing null. For example, members with values true, none and true
                // return true.
                if (control.LeftLineVisible.HasValue == false) continue;
                if (value.Contains(control.LeftLineVisible.Value) == false && value.Count > 0) return null;
                value.Add(control.LeftLineVisible.Value);
            }
            // Reached when no member has a border or none has a value. Returning null here avoids
            // reading value[0] from an empty list.
            if (value.Count == 0)
                return null;
            return value[0];
        }

        /// <summary>
        /// 设置此集合内左边框是否可见。
        /// </summary>
        public void SetLeftLineVisible(bool value)
        {
            foreach (ReportControl control1 in this)
            {
                if (!(control1 is IBorderProperty)) continue;
                ((IBorderProperty)control1).LeftLineVisible = value;
                control1.RenderControl();
            }
        }

        /// <summary>
        /// 获取此对象集中上边框是否可见，如果所有对象具有一直的值。否则返回null。
        /// </summary>
        public bool? GetTopLineVisible()
        {
            if (this.Count == 0) return null;
            IList<bool> value = new List<bool>();
            foreach (ReportControl control1 in this)
            {
                if (control1 is IBorderProperty == false) continue;
                IBorderProperty control = (IBorderProperty)control1;
                if (control.TopLineVisible.HasValue == false) continue;
                if (value.Contains(control.TopLineVisible.Value) == false && value.Count > 0) return null;
                value.Add(control.TopLineVisible.Value);
            }
            if (value.Count == 0)
                return null;
            return value[0];
        }

        /// <summary>
        /// 设置此集合内上边框是否可见。
        /// </summary>
        public void SetTopLineVisible(bool value)
        {
            foreach (ReportControl control1 in this)
            {
                if (!(control1 is IBorderProperty)) continue;
                ((IBorderProperty)control1).TopLineVisible = value;
                control1.RenderControl();
            }
        }
       
        /// <summary>
        /// 获取此对象集中右边框是否可见，如果所有对象具有一直的值。否则返回null。
        /// </summary>
        public bool? GetRightLineVisible()
        {
            if (this.Count == 0) return null;
            IList<bool> value = new List<bool>();
            foreach (ReportControl control1 in this)
            {
                if (control1 is IBorderProperty == false) continue;
                IBorderProperty control = (IBorderProperty)control1;
                if (control.RightLineVisible.HasValue == false) continue;
                if (value.Contains(control.RightLineVisible.Value) == false && value.Count > 0) return null;
                value.Add(control.RightLineVisible.Value);
            }
            if (value.Count == 0)
                return null;
            return value[0];
        }

        /// <summary>
        /// 设置此集合内右边框是否可见。
        /// </summary>
        public void SetRightLineVisible(bool value)
        {
            foreach (ReportControl control1 in this)
            {
                if (!(control1 is IBorderProperty)) continue;
                ((IBorderProperty)control1).RightLineVisible = value;
                control1.RenderControl();
            }
        }

        /// <summary>
        /// 获取此对象集中下边框是否可见，如果所有对象具有一直的值。否则返回null。
        /// </summary>
        public bool? GetBottomLineVisible()
        {
            if (this.Count == 0) return null;
            IList<bool> value = new List<bool>();
            foreach (ReportControl control1 in this)
            {
                if (control1 is IBorderProperty == false) continue;
                IBorderProperty control = (IBorderProperty)control1;
                if (control.BottomLineVisible.HasValue == false) continue;
                if (value.Contains(control.BottomLineVisible.Value) == false && value.Count > 0) return null;
                value.Add(control.BottomLineVisible.Value);
            }
            if (value.Count == 0)
                return null;
            return value[0];
        }

        /// <summary>
        /// 设置此集合内下边框是否可见。
        /// </summary>
        public void SetBottomLineVisible(bool value)
        {
            foreach (ReportControl control1 in this)
            {
                if (!(control1 is IBorderProperty)) continue;
                ((IBorderProperty)control1).BottomLineVisible = value;
                control1.RenderControl();
            }
        }

        /// <summary>
        /// 获取此对象集中全表边框是否可见，如果所有对象具有一直的值。否则返回null。
        /// </summary>
        public bool? GetLineVisible()
        {
            if (this.Count == 0) return null;
            // The list holds bool? so that a missing LineVisible takes part in the comparison.
            // Members with null and true return null, and members that are all null return null
            // through value[0].
            IList<bool?> value = new List<bool?>();
            foreach (ReportControl control1 in this)
            {
                if (control1 is IBorderProperty == false) continue;
                IBorderProperty control = (IBorderProperty)control1;
                if (value.Contains(control.LineVisible) == false && value.Count > 0) return null;
                value.Add(control.LineVisible);
            }
            if (value.Count == 0)
                return null;
            return value[0];
        }

        /// <summary>
        /// 设置此集合内全部边框是否可见。
        /// </summary>
        public void SetLineVisible(bool? value)
        {
            foreach (ReportControl control1 in this)
            {
                if (!(control1 is IBorderProperty)) continue;
                ((IBorderProperty)control1).LineVisible = value;
                control1.RenderControl();
            }
        }

        /// <summary>
        /// 获取此对象集中表格的内部垂直边框是否可见，没有表格时返回false。
        /// </summary>
        public bool? GetVCenterLineVisible()
        {
            // Returns the answer of the first TableControl found by walking the list; the table
            // field is not consulted. With no table the result is false, not null.
            // GetHCenterLineVisible works the same way.
            foreach (ReportControl control1 in this)
            {
                if(control1 is TableControl)
                    return ((TableControl)control1).GetVCenterBorderVisible();
            }
            return false;
        }

        /// <summary>
        /// 获取此对象集中表格的内部水平边框是否可见，没有表格时返回false。
        /// </summary>
        public bool? GetHCenterLineVisible()
        {
            foreach (ReportControl control1 in this)
            {
                if (control1 is TableControl)
                    return ((TableControl)control1).GetHCenterBorderVisible();
            }
            return false;
        }

        /// <summary>
        /// 设置此集合内部水平边框是否可见。
        /// </summary>
        public void SetHCenterLineVisible(bool? value)
        {
            foreach (ReportControl control1 in this)
            {
                // A null value is ignored, so no table is changed or re-rendered. Only
                // TableControl members are affected; the same holds for SetVCenterLineVisible.
                if (control1 is TableControl && value.HasValue == true)
                {
                    ((TableControl)control1).SetHCenterBorderVisible(value.Value);
                    control1.RenderControl();
                }
            }
        }

        /// <summary>
        /// 设置此集合内部垂直边框是否可见。
        /// </summary>
        public void SetVCenterLineVisible(bool? value)
        {
            foreach (ReportControl control1 in this)
            {
                if (control1 is TableControl && value.HasValue == true)
                {
                    ((TableControl)control1).SetVCenterBorderVisible(value.Value);
                    control1.RenderControl();
                }
            }
        }

        /// <summary>
        /// 获取此对象集中边框的线宽，如果所有对象具有一直的值。否则返回null。
        /// </summary>
        public int? GetLineWidth()
        {
            if (this.Count == 0) return null;
            IList<int> value = new List<int>();
            foreach (ReportControl control1 in this)
            {
                if (control1 is IBorderProperty == false) continue;
                IBorderProperty control = (IBorderProperty)control1;
                // Unlike the side-visibility getters, a bordered member with no width returns null
                // straight away, while members without borders are still skipped. GetLineKind
                // follows the same rule.
                if (control.LineWidth.HasValue == false)
                    return null;
                if (value.Contains(control.LineWidth.Value) == false && value.Count > 0)
                    return null;
                value.Add(control.LineWidth.Value);
            }
            if (value.Count == 0)
                return null;
            return value[0];
        }

        /// <summary>
        /// 设置此集合内边框的线宽。
        /// </summary>
        public void SetLineWidth(int value)
        {
            foreach (ReportControl control1 in this)
            {
                if (!(control1 is IBorderProperty)) continue;
                ((IBorderProperty)control1).LineWidth = value;
                control1.RenderControl();
            }
        }

        /// <summary>
        /// 获取此对象集中边框的线型，如果所有对象具有一直的值。否则返回null。
        /// </summary>
        public LineKind? GetLineKind()
        {
            if (this.Count == 0) return null;
            IList<LineKind> value = new List<LineKind>();
            foreach (ReportControl control1 in this)
            {
                if (control1 is IBorderProperty == false) continue;
                IBorderProperty control = (IBorderProperty)control1;
                if (control.LineKind.HasValue == false)
                    return null;
                if (value.Contains(control.LineKind.Value) == false && value.Count > 0)
                    return null;
                value.Add(control.LineKind.Value);
            }
            if(value.Count == 0)
                return null;
            return value[0];
        }

        /// <summary>
        /// 设置此集合内边框的线型。
        /// </summary>
        public void SetLineKind(LineKind value)
        {
            foreach (ReportControl control1 in this)
            {
                if (!(control1 is IBorderProperty)) continue;
                ((IBorderProperty)control1).LineKind = value;
                control1.RenderControl();
            }
        }

        /// <summary>
        /// 获取此对象集中边框的线色，如果所有对象具有一直的值。否则返回null。
        /// </summary>
        public string GetLineColor()
        {
            if (this.Count == 0) return null;
            IList<string> value = new List<string>();
            foreach (ReportControl control1 in this)
            {
                if (control1 is IBorderProperty == false) continue;
                IBorderProperty control = (IBorderProperty)control1;
                // As in GetBackColor, null colours compare equal to each other, so bordered
                // members that all have no colour return null.
                if (value.Contains(control.LineColor) == false && value.Count > 0) return null;
                value.Add(control.LineColor);
            }
            if (value.Count == 0)
                return null;
            return value[0];
        }

        /// <summary>
        /// 设置此集合内边框的线色。
        /// </summary>
        public void SetLineColor(string value)
        {
            foreach (ReportControl control1 in this)
            {
                if (!(control1 is IBorderProperty)) continue;
                ((IBorderProperty)control1).LineColor = value;
                control1.RenderControl();
            }
        }
        
        ///<summary>
        ///设置此集合的文本水平对齐方式。
        ///</summary>
        public void SetTextHAlign(HorizontalAlignment hAlign)
        {
            foreach (ReportControl control in this)
            {
                control.TextHAlign = hAlign;
                control.RenderControl();
            }
        }

        ///<summary>
        ///获取此集合的文本水平对齐方式。
        ///</summary>
        public string GetTextHAlign()
        {
            // Returns an empty string instead of null when there is nothing to report. The result
            // is the enum name, for example "Left" when all members are left-aligned.
            if (this.Count == 0) return string.Empty;
            IList<string> hAlign = new List<string>();
            foreach (ReportControl control in this)
            {
                // Any member that is neither a TableControl nor a TextControl makes the result
                // empty, so a selection that includes another control kind never shows an
                // alignment.
                if (control is TableControl==false && control is TextControl == false)return string.Empty;
                if (hAlign.Contains(control.TextHAlign.ToString()) == false && hAlign.Count > 0)
                    return string.Empty;
                hAlign.Add(control.TextHAlign.ToString());
            }
            // Stretch is reported as empty, so when all members share Stretch the caller sees the
            // same value as for mixed alignments.
            if (hAlign[0].Equals("Stretch")) return string.Empty;
            return hAlign[0];
        }

        /// <summary>
        /// 设置此集合的文本垂直对齐方式。
        /// </summary>
        public void SetTextVAlign(VerticalAlignment vAlign)
        {
            foreach (ReportControl control in this)
            {
                control.TextVAlign = vAlign;
                control.RenderControl();
            }
        }

        ///<summary>
        ///获取此集合的文本垂直对齐方式。
        ///</summary>
        public string GetTextVAlign()
        {
            // Same rules as GetTextHAlign but applied to TextVAlign: an empty result means no
            // members, a non-text member, mixed values or a shared Stretch.
            if (this.Count == 0) return string.Empty;
            IList<string> hAlign = new List<string>();
            foreach (ReportControl control in this)
            {
                if (control is TableControl == false && control is TextControl == false) return string.Empty;
                if (hAlign.Contains(control.TextVAlign.ToString()) == false && hAlign.Count > 0)
                    return string.Empty;
                hAlign.Add(control.TextVAlign.ToString());
            }
            if (hAlign[0].Equals("Stretch")) return string.Empty;
            return hAlign[0];
        }

        /// <summary>
        /// 设置此集合的文本是否自动换行。
        /// </summary>
        public void SetTextWordWrap(bool wrap)
        {
            foreach (ReportControl control in this)
            {
                control.WordWrap = wrap;
                control.RenderControl();
            }
        }

        ///<summary>
        ///获取此集合的文本是否自动换行。
        ///</summary>
        public bool GetWordWrap()
        {
            // False is returned for no members, for a non-text member and for mixed values, so a
            // false result cannot be told apart from all members actually having wrapping turned
            // off.
            if (this.Count == 0) return false;
            IList<bool> wordWrap = new List<bool>();
            foreach (ReportControl control in this)
            {
                if (control is TableControl == false && control is TextControl == false) return false;
                if (wordWrap.Contains(control.WordWrap) == false && wordWrap.Count > 0)
                    return false;
                wordWrap.Add(control.WordWrap);
            }
            return wordWrap[0];
        }

        /// <summary>
        /// 从集合中移除所有对象。
        /// </summary>     
        public new void Clear()
        {
            // The table state is reset before the base list is emptied, so the collection no
            // longer reports a table once it has no members.
            this.hasTable = false;
            this.table = null;
            base.Clear();
        }

        /// <summary>
        /// 将一个报表控件添加到集合。
        /// </summary>
        public new void Add(ReportControl item)
        {
            // A control that is already in the list (by List.Contains equality) is ignored, so
            // adding it twice leaves one entry and leaves the table state unchanged.
            if (this.Contains(item)) return;
            // The table check runs before the control is stored, so when it throws on a second
            // table the list and the table fields stay as they were.
            CheckTableOnAddControl(item);
            base.Add(item);
        }

        /// <summary>
        /// 将报表控件数组添加到集合。
        /// </summary>
        public new void AddRange(IEnumerable<ReportControl> collection)
        {
            // Items are processed one by one with the same duplicate and table rules as Add. If a
            // later item is a second table and the check throws, the items before it have already
            // been added.
            foreach (ReportControl item in collection)
            {
                if (this.Contains(item)) continue;
                CheckTableOnAddControl(item);
                base.Add(item);
            }
        }

        /// <summary>
        /// 从集合中移除一个报表控件。
        /// </summary>
        public new void Remove(ReportControl item)
        {
            // Passing any TableControl clears hasTable and table before the base removal runs.
            CheckTableOnRemoveControl(item);
            base.Remove(item);
        }

        public new void RemoveAt(int index)
        {
            // Reading this[index] first means a bad index throws from the indexer before the table
            // state is changed.
            ReportControl control = this[index];
            CheckTableOnRemoveControl(control);
            base.RemoveAt(index);
        }

        public new void RemoveRange(int index, int count)
        {
            // The upper bound also stops at Count, which keeps the indexer in range when index +
            // count goes past the end. Every TableControl inside the range clears the table state.
            for (int i = index; i < index + count && i < this.Count; ++i)
                CheckTableOnRemoveControl(this[i]);
            base.RemoveRange(index, count);
        }

        private void CheckTableOnAddControl(ReportControl control)
        {
            if (control is TableControl == false) return;
            // A collection may hold at most one TableControl. For example, adding table A and then
            // table B throws on B and leaves A tracked.
            if (HasTable) throw new Exception("列表中不能出现多个表格，抛出异常");
            this.hasTable = true;
            this.table = control as TableControl;
        }

        private void CheckTableOnRemoveControl(ReportControl control)
        {
            if (control is TableControl == false) return;
            // Removal only needs to reset the fields, because the single-table rule guarantees
            // there is no other table left to track.
            this.hasTable = false;
            this.table = null;
        }

        public ReportControlCollection Clone()
        {
            // The new list holds the same control instances, not copies, so a change made to a
            // control through either collection shows in both.
            ReportControlCollection newCollection = new ReportControlCollection();
            foreach (ReportControl control in this)
            {
                // Adding through the hidden Add rebuilds hasTable and table for the new
                // collection. Because the source already holds at most one table, this call does
                // not throw.
                newCollection.Add(control); 
            }
            return newCollection;
        }

        /// <summary>
        /// 设置文本控件风格。
        /// </summary>
        public void SetTextControlStyle(bool isBlod, bool isItalic, bool isUnderline)
        {
            // Each true flag flips that font property on the control's ReportElement, and a false
            // flag leaves it alone. For example, with isBlod true a control whose BoldFont is
            // false becomes bold and a bold one loses bold, so a mixed set stays mixed with every
            // member flipped.
            foreach (ReportControl control1 in this)
            {
                // Only TextControl and TableControl members are changed; all other members are
                // skipped without being re-rendered.
                if (control1 is TextControl == false && control1 is TableControl==false)continue;
                ReportElement reportElement = control1.ReportElement;
                reportElement.BoldFont = (isBlod ? !reportElement.BoldFont : reportElement.BoldFont);
                reportElement.ItalicFont = (isItalic ? !reportElement.ItalicFont : reportElement.ItalicFont);
                reportElement.UnderlineFont = (isUnderline ? !reportElement.UnderlineFont : reportElement.UnderlineFont);
                // The control is re-rendered after all three flags are applied, so each member is
                // drawn once per call.
                control1.RenderControl();
            }
        }
    }
}
