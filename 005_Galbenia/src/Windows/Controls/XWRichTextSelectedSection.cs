/*
 * Tracks a text selection in a rich text box and draws one half-transparent Border per covered row
 * on the owner's canvas. StartPoint is stored without drawing; assigning a different EndPoint
 * triggers DrawBorder. DrawBorder locates the rows holding the upper and lower points and reuses
 * or creates a border for each row between them. It then swaps in the new row-to-border map, which
 * removes borders of rows that dropped out. AjuestBorder finally snaps the moving edge to a caret
 * position. ApplyPropertyValue replays the same per-row clipping to push a property hash into each
 * row's inner controls.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using Galbenia.Collections;
using Galbenia.Windows.Common;
using System.Security.Cryptography;

namespace Galbenia.Windows.Controls
{
    internal class XWRichTextSelectedSection
    {

        private Dictionary<XWRichTextRow, Border> selectedBorders;

        private Point startPoint;

        private Point endPoint;

        XWRichTextBox ownerRichTextBox;
        public XWRichTextSelectedSection(XWRichTextBox richTextBox)
        {
            ownerRichTextBox = richTextBox;
            selectedBorders = new Dictionary<XWRichTextRow, Border>();
            // Both fields still hold the default Point here, so this leaves the selection
            // collapsed at (0,0).
            startPoint = endPoint;
        }

        /// <summary>
        /// True as soon as any border is both visible and has a non-zero width; an empty map yields
        /// false.
        /// </summary>
        public bool HasBorder
        {
            get
            {
                bool result = false;
                foreach (Border border in SelectedBorders.Values)
                {
                    if (border.Width != 0 && border.Visibility == System.Windows.Visibility.Visible)
                    {
                        result = true;
                        break;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Returns a fresh list of the rows that currently own a border, sorted by a comparison
        /// built on each row's index in the owner's RowCollection.
        /// </summary>
        internal List<XWRichTextRow> ListRow
        {
            get
            {
                List<XWRichTextRow> result = new List<XWRichTextRow>();
                XWRichTextRow[] rows = new XWRichTextRow[SelectedBorders.Keys.Count];
                SelectedBorders.Keys.CopyTo(rows, 0);
                result.Clear();
                result.AddRange(rows);
                result.Sort(new Comparison<XWRichTextRow>((row1, row2) =>
                {
                    return ownerRichTextBox.RowCollection.IndexOf(row1) < ownerRichTextBox.RowCollection.IndexOf(row2) ? 1 : 0;
                }));
                return result;
            }
        }
        /// <summary>
        /// 开始点
        /// </summary>
        public Point StartPoint
        {
            get
            {
                return startPoint;
            }
            set
            {
                startPoint = value;
            }
        }

        /// <summary>
        /// 结束点。
        /// </summary>
        public Point EndPoint
        {
            get
            {
                return endPoint;
            }
            set
            {
                // Reassigning the same point does nothing, and StartPoint never redraws, so
                // callers set StartPoint first and let the EndPoint change do the drawing.
                if (endPoint == value) return;
                endPoint = value;
                // Before the owner or its canvas exists, only the point is stored and nothing is
                // drawn.
                if (ownerRichTextBox == null || ownerRichTextBox.Canvas == null) return;
                DrawBorder();
            }
        }

        protected Dictionary<XWRichTextRow, Border> SelectedBorders
        {
            get
            {
                return selectedBorders;
            }
            // Before replacing the map, any border whose row is absent from the new map is taken
            // off the canvas; borders present in both are kept and reused. A null value is stored
            // without this cleanup.
            set
            {
                if (value == null)
                {
                    selectedBorders = value;
                    return;
                }

                foreach (XWRichTextRow row in selectedBorders.Keys)
                {
                    if (value.ContainsKey(row)) continue;
                    ownerRichTextBox.Canvas.Children.Remove(selectedBorders[row]);
                }
                selectedBorders = value;
            }
        }

        /// <summary>
        /// 绘制边框
        /// </summary>
        private void DrawBorder()
        {
            // Here `start` receives the lower of the two points (larger Y), with its Y snapped to
            // the top of its row, and startWidth receives the first-row width. A null row means
            // the upper point lies in no row, and the whole selection is cleared.
            Point start;
            double startWidth;
            XWRichTextRow startRow = FindStartRow(out start, out startWidth);
            if (startRow == null)
            {
                RemveBorders();
                return;
            }
            Dictionary<XWRichTextRow, Border> newSelectedBorders = new Dictionary<XWRichTextRow, Border>();
            Border startBorder;

            //添加开始行开始边框
            if (!SelectedBorders.TryGetValue(startRow, out startBorder))
            {
                startBorder = CreateBorder(startWidth, startRow.Height);
                ownerRichTextBox.Canvas.Children.Add(startBorder);
            }
            newSelectedBorders.Add(startRow, startBorder);
            // The first row normally keeps startWidth. When it is the last row of the collection
            // and the start point is left of the end point, the width runs instead from the start
            // point to the row's right edge.
            startBorder.Width = ownerRichTextBox.RowCollection.IndexOf(startRow) != ownerRichTextBox.RowCollection.Count - 1 ||
                !(startPoint.X < endPoint.X) ? startWidth : Math.Abs(startRow.EndPoint.X - startPoint.X);

            // Picks the other point relative to `start`: on a single line the border begins at the
            // smaller X, otherwise at that other point's X.
            Point heightPoint = start == startPoint ? endPoint : startPoint;
            startBorder.SetValue(Canvas.LeftProperty, start.Y == heightPoint.Y ? Math.Min(start.X, heightPoint.X) : heightPoint.X);
            startBorder.SetValue(Canvas.TopProperty, startRow.StartPoint.Y);

            // Single-row case: the lower point falls inside the first row, so the width spans from
            // the start point to the lower point, clipped at the row's right edge.
            if (startRow.StartPoint.Y <= start.Y && startRow.StartPoint.Y + startRow.Height > start.Y)
            {
                startBorder.Width = Math.Abs(startPoint.X - Math.Min(startRow.EndPoint.X, start.X));
                SelectedBorders = newSelectedBorders;
                //设置开始行的边框宽度
                AjuestBorder(startRow, startRow);
            }
            else
            {
                XWRichTextRow endRow = null;
                int startRowPosition = ownerRichTextBox.RowCollection.IndexOf(startRow);
                // Multi-row case, for example rows at Y 0–20, 20–40 and 40–60 with points (10,5)
                // and (30,45). FindStartRow returns row 0 and start (30,40). Rows 1 and 2 get
                // full-width borders, and row 2, which contains Y 40, is cut to end at X 30.
                // endRow stays null when the first row is the last one.
                for (int i = startRowPosition + 1; i < ownerRichTextBox.RowCollection.Count; i++)
                {
                    endRow = ownerRichTextBox.RowCollection[i];
                    Point endPatient = endRow.EndPoint;
                    double endWidth = Math.Abs(endRow.StartPoint.X - endPatient.X);
                    Border endBorder;
                    if (!selectedBorders.TryGetValue(endRow, out endBorder))
                    {
                        endBorder = CreateBorder(endWidth, endRow.Height);
                        ownerRichTextBox.Canvas.Children.Add(endBorder);
                    }
                    endBorder.Width = endWidth;
                    endBorder.SetValue(Canvas.LeftProperty, endRow.StartPoint.X);
                    endBorder.SetValue(Canvas.TopProperty, endRow.StartPoint.Y);
                    newSelectedBorders.Add(endRow, endBorder);
                    if (endRow.StartPoint.Y <= start.Y && endPatient.Y > start.Y)
                    {
                        //设置最后一行边框的宽度
                        endBorder.Width = Math.Abs(Math.Min(endPatient.X, start.X) - endRow.StartPoint.X);
                        break;
                    }
                }
                // The new map must be in place before AjuestBorder, which indexes it by startRow
                // and endRow.
                SelectedBorders = newSelectedBorders;
                AjuestBorder(startRow, endRow);

            }
        }

        /// <summary>
        /// 调整边框的位置
        /// </summary>
        /// <param name="startRow"></param>
        /// <param name="endRow"></param>
        private void AjuestBorder(XWRichTextRow startRow, XWRichTextRow endRow)
        {
            // Reached only when the multi-row loop visited no rows, so there is no second edge to
            // adjust.
            if (endRow == null) return;
            InnerControlBase control = null;
            double cruetWidth;

            // The caret X comes from GetCaretX on the row the moving end lies in. For a forward
            // selection that is endRow; for a backward one it is startRow, and that border's left
            // edge is moved to the caret.
            if (EndGreaterThanStart(startRow))
            {
                cruetWidth = endRow.GetCaretX(endPoint.X, out control);
                //不是同行而且如果当前行光标在文字空白区域
                if (startRow != endRow)
                {
                    selectedBorders[endRow].Width = cruetWidth - endRow.StartPoint.X;
                }
                else
                {
                    // On a single row, if the caret ends up left of the start point, the border is
                    // shifted so it still spans from the smaller X to the larger one.
                    if (cruetWidth < StartPoint.X)
                    {
                        selectedBorders[endRow].SetValue(Canvas.LeftProperty, cruetWidth);
                    }
                    selectedBorders[endRow].Width = Math.Abs(cruetWidth - StartPoint.X);
                }

            }
            else
            {
                cruetWidth = startRow.GetCaretX(endPoint.X, out control);
                //不是同行而且如果当前行光标在文字空白区域
                if (startRow != endRow)
                {
                    selectedBorders[startRow].Width = startRow.StartPoint.X + startRow.EndPoint.X - cruetWidth;
                }
                else
                {
                    selectedBorders[startRow].Width = StartPoint.X - cruetWidth;
                }
                selectedBorders[startRow].SetValue(Canvas.LeftProperty, cruetWidth);
            }

        }

        /// <summary>
        /// 找到起始行
        /// </summary>
        /// <param name="endPoint"></param>
        /// <param name="startWidth"></param>
        /// <returns></returns>
        private XWRichTextRow FindStartRow(out Point endPoint, out double startWidth)
        {

            // The out parameter receives the lower point, not necessarily the EndPoint property;
            // its Y is rewritten below to the top of the row that contains it.
            startWidth = 0;

            Point endPatient;
            Point start;
            if (this.endPoint.Y > startPoint.Y)
            {
                endPoint = endPatient = this.endPoint;
                start = startPoint;
            }
            else
            {
                endPoint = endPatient = startPoint;
                start = this.endPoint;
            }

            XWRichTextRow startRow = null;
            Point patient;
            foreach (XWRichTextRow item in ownerRichTextBox.RowCollection)
            {
                patient = item.EndPoint;

                // Row membership is half-open: a point counts when row top <= Y < row bottom, with
                // EndPoint.Y acting as the row bottom.
                if (item.StartPoint.Y <= start.Y && patient.Y > start.Y)
                {
                    startWidth = Math.Abs(patient.X - start.X);
                    startRow = item;
                }
                if (item.StartPoint.Y <= endPatient.Y && patient.Y > endPatient.Y)
                {
                    // When both points sit in the same row, the width is the horizontal gap
                    // between them instead of the distance to the row's right edge.
                    if (startRow == item)
                    {
                        startWidth = Math.Abs(start.X - endPatient.X);
                    }
                    endPoint.Y = item.StartPoint.Y;
                    return startRow;
                }
            }
            // If the lower point lies below every row, its Y is clamped to the last row's top.
            // This indexing throws on an empty RowCollection.
            XWRichTextRow lastRow = ownerRichTextBox.RowCollection[ownerRichTextBox.RowCollection.Count - 1];
            if (endPoint.Y > lastRow.StartPoint.Y)
            {
                endPoint.Y = lastRow.StartPoint.Y;
            }

            return startRow;
        }

        /// <summary>
        /// 移除所有的选择边框
        /// </summary>
        internal void RemveBorders()
        {
            // Borders leave the canvas first, then the map is cleared. endPoint is written to the
            // field directly, so collapsing the selection does not trigger a redraw.
            foreach (XWRichTextRow key in SelectedBorders.Keys)
            {
                ownerRichTextBox.Canvas.Children.Remove(SelectedBorders[key]);
            }
            endPoint = startPoint;
            SelectedBorders.Clear();
        }

        /// <summary>
        /// 创建选择字符的border
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private Border CreateBorder(double width, double height)
        {
            // Every selection border uses a fixed fill at opacity 0.5, so text underneath stays
            // visible.
            return new Border()
            {
                Opacity = 0.5,
                Background = new System.Windows.Media.SolidColorBrush((ColorUtils.StrToColor("#4682b4"))),
                Width = width,
                Height = height,
            };
        }

        /// <summary>
        /// 得到结束点是否大于开始点。针对startRow
        /// </summary>
        /// <param name="startRow"></param>
        /// <returns></returns>
        internal bool EndGreaterThanStart(XWRichTextRow startRow)
        {
            Point rowStart = startRow.StartPoint;
            Point rowEnd = startRow.EndPoint;

            // Decides whether the selection runs forward, judged against startRow. If both points
            // lie in that row, X decides. If the end is above the start, the answer is false.
            // Otherwise X decides only when the end lies above the row's bottom, and true is
            // returned when it lies lower.
            bool endPonintBetweenRow = BetweenTowPoint(endPoint, rowStart, rowEnd);
            bool startPointBetweenRow = BetweenTowPoint(startPoint, rowStart, rowEnd);

            //同一行
            if (endPonintBetweenRow && startPointBetweenRow)
            {
                return endPoint.X > startPoint.X;
            }
            if (endPoint.Y < startPoint.Y) return false;
            else
            {
                //以startRow为标准得到另外点的相对位置
                if (rowEnd.Y > endPoint.Y) return endPoint.X > startPoint.X;
                else return true;
            }
        }

        private bool BetweenTowPoint(Point sourcePoint, Point startPoint, Point endPoint)
        {
            return startPoint.Y <= sourcePoint.Y && endPoint.Y > sourcePoint.Y;
        }

        #region 变更文档

        /// <summary>
        /// 根据approach的值设置选择的值
        /// </summary>
        /// <param name="approach"></param>
        public void SetValue(IApproach approach)
        {

        }

        /// <summary>
        /// 处理hash里面的值
        /// </summary>
        /// <param name="hash"></param>
        public void ApplyPropertyValue(IHashObject hash)
        {
            Point start, end, realStartPoint, realEndPoint;
            realStartPoint = new Point();
            realEndPoint = new Point();

            // Rows are processed in ListRow order, and for each one the range passed to its
            // controls is clipped to that row.
            List<XWRichTextRow> rows = ListRow;

            foreach (XWRichTextRow item in rows)
            {
                start = item.StartPoint;
                end = item.EndPoint;

                // The row's end point is moved up from the bottom edge to the row's top, giving
                // the Y coordinate that controls compare against.
                end.Y = end.Y - item.Height;


                // For a forward selection, start is the selection start and end is the selection
                // end; otherwise the two swap. The end Y is clamped to at most this row's top.
                if (EndGreaterThanStart(item))
                {
                    realStartPoint = startPoint;
                    realEndPoint.X = endPoint.X;
                    realEndPoint.Y = end.Y < endPoint.Y ? end.Y : endPoint.Y;
                }
                else
                {
                    realStartPoint = endPoint;
                    realEndPoint.X = startPoint.X;
                    realEndPoint.Y = end.Y < startPoint.Y ? end.Y : startPoint.Y;
                }
                // Only the row containing the real start gets a start other than its own left
                // edge, with the Y snapped to the row top.
                if (item.StartPoint.Y <= realStartPoint.Y && realStartPoint.Y < item.StartPoint.Y + item.Height)
                {
                    start = realStartPoint;
                    start.Y = item.StartPoint.Y;
                }
                if (item.StartPoint.Y + item.Height > realEndPoint.Y)
                {
                    end = realEndPoint;
                }
                // In the last row of the collection, the end Y is pinned to that row's top.
                if (ownerRichTextBox.RowCollection.IndexOf(item) + 1 == ownerRichTextBox.RowCollection.Count)
                {
                    end.Y = item.StartPoint.Y;
                }

                //处理选择范围

                //此行里面的控件
                for (int i = item.Controls.Count - 1; i >= 0; i--)
                {
                    // Controls are visited right to left; separator-line controls are skipped, and
                    // the loop stops at the first control whose ApplyPropertyValue returns false.
                    if (item.Controls[i] is SeparatelineInnerControl)
                    {

                    }
                    else//如果到达边界则跳出
                        if (!item.Controls[i].ApplyPropertyValue(start, end, hash))
                        {
                            break;
                        }
                }



            }
        }

        #endregion
    }
}
