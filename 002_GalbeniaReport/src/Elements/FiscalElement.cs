/*
 * Draws an accounting money cell as a row of digit boxes of CellWidth each, counted from the right
 * edge. Render fills the background and works out how many whole boxes fit in Width. It then
 * writes either place names (header) or the amount's digits (body) into the boxes from right to
 * left. When lines are enabled, it draws a divider at each box's left edge.
 */
using System;
using System.Windows;
using Galbenia.Report.Devices;

namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 会计格子(金额栏)：单元格自右向左按 CellWidth 分为数位格(分、角、元、十、百、千、万……)。
    /// 表头在各格中写数位名称，表体把金额的各位数字写在对应的格中；
    /// AccounttantLineVisble 时画出数位格之间的分隔线，元与角之间为红线。
    /// 单元格的边框由单元格自己绘制。
    /// </summary>
    internal class FiscalElement : TextElementBase
    {
        /// <summary>
        /// Index 0 is the rightmost box (fen). The 14 names run up to the thousands of yi, and
        /// GetUnitTexts wraps around past them.
        /// </summary>
        private static readonly string[] UnitNames = { "分", "角", "元", "十", "百", "千", "万", "十", "百", "千", "亿", "十", "百", "千" };

        private bool isHeader;
        private double cellWidth;
        private bool accounttantLineVisble;
        private bool isSelected;

        /// <summary>
        /// 是否表头(写数位名称)，否则为表体(写金额的数字)
        /// </summary>
        internal bool IsHeader
        {
            get { return isHeader; }
            set { isHeader = value; }
        }

        /// <summary>
        /// 每个数位格的宽度(毫米)
        /// </summary>
        internal double CellWidth
        {
            get { return cellWidth; }
            set { cellWidth = value; }
        }

        /// <summary>
        /// 是否画出数位格之间的分隔线
        /// </summary>
        internal bool AccounttantLineVisble
        {
            get { return accounttantLineVisble; }
            set { accounttantLineVisble = value; }
        }

        /// <summary>
        /// 设计时是否选中(选中时背景与文字颜色互换)
        /// </summary>
        internal bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }

        internal override void Render(Device device)
        {
            Rect rect = GetClientRect(device);
            // Width 30 and CellWidth 4 give 7.5, floored to 7 boxes. The tiny addend keeps a ratio
            // that should be whole, such as 2.9999999, from losing a box. A CellWidth of zero or
            // less gives no boxes.
            int count = cellWidth > 0 ? (int)Math.Floor(Width / cellWidth + 0.000001) : 0;
            bool selected = IsSelected && device.RenderState == RenderState.Design;

            device.FillRect(selected ? "black" : BackColor, GetBackColorRect(device));
            // The background is filled even when no box fits.
            if (count == 0) return;

            string[] texts = isHeader ? GetUnitTexts(count) : GetDigitTexts(count);
            double cellPixie = device.MMToXPixie(cellWidth);

            device.SetFontStyle(BoldFont, ItalicFont, UnderlineFont);
            device.SetTextAlign(HorizontalAlignment.Center, VerticalAlignment.Center);
            device.SetTextWrap(false);
            device.SetTextStyle(FontName, device.FontSizeToPixel(FontSize), selected ? DefaultBackColor : TextColor);
            // 第 i 格自右数起，0 为分
            for (int i = 0; i < count; i++)
            {
                // x is this box's left edge; box 0 ends at the client rect's right edge.
                double x = rect.Right - (i + 1) * cellPixie;
                if (!string.IsNullOrEmpty(texts[i]))
                {
                    device.DrawText(texts[i], new Rect(x, rect.Y, cellPixie, rect.Height));
                }
                // The leftmost box gets no line, so its edge is left to the cell's own border. Box
                // 1 is jiao, so its left edge is the red line between yuan and jiao.
                if (accounttantLineVisble && i < count - 1)
                {
                    device.SetLineStyle(1, LineKind.Solid, i == 1 ? "red" : LeftLineColor);
                    device.MoveTo(x, rect.Y);
                    device.LineTo(x, rect.Bottom);
                }
            }
        }

        private static string[] GetUnitTexts(int count)
        {
            string[] texts = new string[count];
            for (int i = 0; i < count; i++)
            {
                // With 16 boxes, box 14 shows fen again.
                texts[i] = UnitNames[i % UnitNames.Length];
            }
            return texts;
        }

        /// <summary>
        /// 金额按分取整后的各位数字，自右向左；负数在最高位之前写负号。不是数字的文本不写
        /// </summary>
        private string[] GetDigitTexts(int count)
        {
            // Entries left null are skipped by Render.
            string[] texts = new string[count];
            decimal value;
            if (string.IsNullOrEmpty(Text) || !decimal.TryParse(Text, out value))
            {
                return texts;
            }
            // With 12.346, this gives 1234.6, rounded to 1235, and the text "1235".
            string digits = Math.Round(Math.Abs(value) * 100).ToString("0");
            // Digits beyond the box count are dropped from the high end. For "1235", box 0 gets 5
            // and box 3 gets 1.
            for (int i = 0; i < count && i < digits.Length; i++)
            {
                texts[i] = digits[digits.Length - 1 - i].ToString();
            }
            // For -12.346 with 7 boxes, the sign goes in box 4, the hundreds box. With no box
            // left, no sign is written.
            if (value < 0 && digits.Length < count)
            {
                texts[digits.Length] = "-";
            }
            return texts;
        }
    }
}
