/*
 * Builds the alignment and display-format submenu for the selected grid column and applies what
 * the user picks. Alignment items are always listed. Number-format items are added only for number
 * columns that have a TypeName and allow number formats at both grid and column level. Each
 * handler identifies the clicked item by comparing its text with a label passed through
 * UIUtils.ConvertLanguage, so item names must stay equal to these labels. A chosen format is
 * applied to the column's cells, then saved through the column together with its digits and
 * DataField.
 */
namespace Galbenia.Windows.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.ComponentModel;
    using Galbenia.Collections;
    using System.Windows.Browser;
    using System.Linq;
    using System.Xml.Linq;
    using System.Windows;
    using System.Data;
    using Galbenia.Data;
    using System.Windows.Controls;
    using Galbenia.Windows.Data;
    using Galbenia.Windows.Controls.IxveRix.UI;
    using Galbenia.IxveRix.Script;
    using Galbenia.IxveRix.Script.Proxy;
    using Galbenia.Windows.Common;

    public partial class XWGrid
    {
        #region 预置右键菜单-显示属性和对齐
        public partial class DisplayTextAlginFormat : ICondition, IPopupMenuItem
        {
            public static string STRING_SHOWSTYLE = "对齐方式和显示格式";

            private void TextAlignChildMenuItemList(Dictionary<string, XWGrid.ItemMessage> list)
            {
                // The order matters, because an item's position is compared with the column's
                // TextAlign as an integer.
                string[] aligns = new string[] { STRING_LEFT, STRING_MIDDLE, STRING_RIGHT };
                int index = 0;
                foreach (string align in aligns)
                {
                    // The item matching the current alignment is disabled; for example, position 2
                    // is disabled when TextAlign converts to 2.
                    list.Add(align, new ItemMessage()
                    {
                        Handler = new EventHandler(this._DoColumnTextAlign),
                        IsEnable = ((int)(this.xwGrid.SelectedColumn.TextAlign) == index) ? false : true
                    });
                    index++;
                }

                // Number-format items need all four conditions: a number column, a non-empty
                // TypeName, and permission on both the grid and the column.
                if ((this.xwGrid.SelectedColumn is XWNumberColumn) && (!string.IsNullOrEmpty((this.xwGrid.SelectedColumn as XWNumberColumn).TypeName)) && (this.xwGrid.allowDisplayNumberFormat == true) && (((this.xwGrid.SelectedColumn as XWNumberColumn).AllowDisplayNumberFormat)))
                {
                    this.NumberDisplayChildMenuItemList(list);
                }
            }
            private void _DoColumnTextAlign(object sender, EventArgs e)
            {
                // The item text and each label both pass through UIUtils.ConvertLanguage, so they
                // are compared in the same converted form.
                string selectedItemHeader = (sender as MenuItem).Text;
                selectedItemHeader = UIUtils.ConvertLanguage(selectedItemHeader);
                // The three checks are independent, and only the one matching the header applies
                // an alignment; an unmatched header changes nothing.
                if (selectedItemHeader == UIUtils.ConvertLanguage(STRING_LEFT))
                    this.xwGrid.ConfigColumnTextAlign(this.xwGrid.SelectedColumn, HorizontalAlignment.Left);
                if (selectedItemHeader == UIUtils.ConvertLanguage(STRING_MIDDLE))
                    this.xwGrid.ConfigColumnTextAlign(this.xwGrid.SelectedColumn, HorizontalAlignment.Center);
                if (selectedItemHeader == UIUtils.ConvertLanguage(STRING_RIGHT))
                    this.xwGrid.ConfigColumnTextAlign(this.xwGrid.SelectedColumn, HorizontalAlignment.Right);

            }
            private void NumberDisplayChildMenuItemList(Dictionary<string, XWGrid.ItemMessage> list)
            {
                IList<MenuItem> menuItemList = (IList<MenuItem>)new List<MenuItem>();
                // As with alignment, a label's position is cast to XWNumberFormat and compared
                // with the column's current format to disable the active item.
                string[] numberFormat = new string[] { "普通格式", "会计格式", "末位补零式", "大写式", "千分号格式" };
                int index = 0;
                XWNumberColumn xWNumberColumn = this.xwGrid.SelectedColumn as XWNumberColumn;
                foreach (string format in numberFormat)
                {
                    // Only the first label opens a new group in the menu.
                    list.Add(format, new ItemMessage()
                    {
                        Handler = new EventHandler(this._DoColumnDisplayFormat),
                        IsEnable = (xWNumberColumn.NumberFormat != (XWNumberFormat)index && !string.IsNullOrEmpty(xWNumberColumn.TypeName)),
                        IsBeginGroup = format == "普通格式" ? true : false
                    });
                    index++;
                }
            }

            private void _DoColumnDisplayFormat(object sender, EventArgs e)
            {
                // Digits are read from the column's current settings, so changing the format keeps
                // them.
                int digits = this.xwGrid.GetNumberConfigDigits(this.xwGrid.SelectedColumn as XWNumberColumn);
                string selectedItemHeader = (sender as MenuItem).Text;
                // The format stays Normal for the first label, because only the other branches
                // reassign it.
                XWNumberFormat format = XWNumberFormat.Normal;
                string normal = UIUtils.ConvertLanguage("普通格式");
                if (selectedItemHeader == UIUtils.ConvertLanguage("普通格式"))
                {
                    this.xwGrid.ConfigNumbeColumnFormat(this.xwGrid.SelectedColumn, XWNumberFormat.Normal, digits, true);
                }
                else if (selectedItemHeader == UIUtils.ConvertLanguage("会计格式"))
                {
                    this.xwGrid.ConfigNumbeColumnFormat(this.xwGrid.SelectedColumn, XWNumberFormat.Account, digits, true);
                    format = XWNumberFormat.Account;
                }
                else if (selectedItemHeader == UIUtils.ConvertLanguage("末位补零式"))
                {
                    this.xwGrid.ConfigNumbeColumnFormat(this.xwGrid.SelectedColumn, XWNumberFormat.ZeroPostfix, digits, true);
                    format = XWNumberFormat.ZeroPostfix;
                }
                else if (selectedItemHeader == UIUtils.ConvertLanguage("大写式"))
                {
                    this.xwGrid.ConfigNumbeColumnFormat(this.xwGrid.SelectedColumn, XWNumberFormat.UpperCase, digits, true);
                    format = XWNumberFormat.UpperCase;
                }
                else if (selectedItemHeader == UIUtils.ConvertLanguage("千分号格式"))
                {
                    this.xwGrid.ConfigNumbeColumnFormat(this.xwGrid.SelectedColumn, XWNumberFormat.Semicolon, digits, true);
                    format = XWNumberFormat.Semicolon;
                }
                // Runs on every click and persists the chosen format along with the digits read
                // above.
                this.SaveNumberFormat(this.xwGrid.SelectedColumn as XWNumberColumn, format, digits);
            }

            private void SaveNumberFormat(XWNumberColumn column, XWNumberFormat format, int digits)
            {
                // The saved object holds the format, the digits and the DataField that identifies
                // the column.
                IHashObject NumberFormat = new HashObject();
                NumberFormat.Add("NumberFormat", format);
                NumberFormat.Add("Digits", digits);
                NumberFormat.Add("DataField", column.DataField);
                column.SaveNumberFormat(NumberFormat);
            }

            public bool IsBeginGroup(string name)
            {
                // Every item reports true.
                return true;
            }
        }
        #endregion
    }
}
