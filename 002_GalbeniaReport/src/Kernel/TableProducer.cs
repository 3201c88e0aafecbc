/*
 * Builds the table area of report pages from the template's body header, detail and body footer
 * bands, using three ContentRowsProducer instances. The constructor does all data work at once: it
 * turns every detail data row into a copy of the detail band's rows, then builds the header and
 * footer rows. Run is then called once per page and lays out header, detail within the remaining
 * height, footer and blank filler rows in that order, each starting at the height accumulated so
 * far. When cell expansion is configured, cells are split into extra columns and rows either while
 * rows are built or, in dynamic mode, after a page's detail rows are produced. Eof and
 * ProduceFooterRows carry pagination state from one Run to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galbenia.Report.Elements;
using Galbenia.Report.Common;
using Galbenia.Data;

namespace Galbenia.Report.Kernel
{
	/// <summary>
	/// Holds both the data-building state filled once by the constructor and the per-page layout
	/// state that Run resets and updates.
	/// </summary>
	internal class TableProducer
	{
        #region Private Fields
        /// <summary>
        /// Supplies the template page, data sources, device, progress reporter and table element
        /// used throughout.
        /// </summary>
        private ProducerContext context;

        /// <summary>
        /// Number of rows a header row is split into during static expansion; ExpandRowByInfo
        /// resets it to 1 for each row and GetExpandRowCount raises it to the largest line count
        /// found in an expanded master cell.
        /// </summary>
        private int expandRowCount = 1;
        /// <summary>
        /// Extra rows created for the row currently being expanded; AddContentRow adds them right
        /// after that row and then clears the list, so they never carry over to the next row.
        /// </summary>
        private IList<Row> expandRows = new List<Row>();
        /// <summary>
        /// Cell positions in the current row where an expansion definition matched, in the order
        /// ExpandByColumn visits them; ExpandByRow treats each as the first of a run of expanded
        /// cells.
        /// </summary>
        private IList<int> expandStartIndex = new List<int>();

        /// <summary>
        /// Index into detailDataRows of the data row being turned into content; after InitContent's
        /// loop it stays at the last detail index while the header and footer bands are built.
        /// </summary>
        private int curDataRowIndex;
        private DataRowCollection detailDataRows;

        private VirtualPage contentPage;

        /// <summary>
        /// Indexed by (int)RowType: 0 body header, 1 detail and 2 body footer, the order in which
        /// the constructor fills the array. The body header and footer producers are also stored
        /// under (int)BandKind.PageBodyHeader and (int)BandKind.PageBodyFooter, by which most of
        /// this class reaches them; the detail producer is reached by RowType.BodyDetail.
        /// </summary>
        private ContentRowsProducer[] rowsProducers = new ContentRowsProducer[(int)BandKind.AutoDetect];


        /// <summary>
        /// Y of the table element on the current page, and the height used so far below it; Run
        /// resets the height and each produce step adds its band's height.
        /// </summary>
        private double tableTop;
        private double tableHeight;

        /// <summary>
        /// Height that rows containing Total cells add to the footer producer;
        /// CalcDetailRowsMaxHeight gives this space back to detail rows when totals are not shown
        /// on pages.
        /// </summary>
        private double totalRowHeight = 0;
        private BandKind expandBandKind;
        #endregion
        /// <summary>
        /// Positions of detail cells flagged for dynamic expansion, recorded once each by
        /// InitRowContent; ExpandDetail walks them from last to first so inserting cells does not
        /// shift positions still to be handled.
        /// </summary>
        IList<int> detailExpandCellIndexs = new List<int>();
        /// <summary>
        /// Maps a header row's position in the header band to the column indexes of its master
        /// cells flagged for dynamic expansion; once a row has two or more entries the list is kept
        /// in descending order.
        /// </summary>
        IDictionary<int, IList<int>> headExpandCellIndexDic = new Dictionary<int, IList<int>>();
        /// <summary>
        /// Counts detail rows expanded by ExpandDetail and selects the data row that
        /// ExpandByColumnCount fills dynamic detail cells from; this class only ever increments it.
        /// </summary>
        int expandRowIndex = 0;
        /// <summary>
        /// Position of the current Row among the header band's rows, used as the key of
        /// headExpandCellIndexDic.
        /// </summary>
        int headCurElementIndex = 0;
        /// <summary>
        /// Height of the content row built for the first detail data row; InitContent builds detail
        /// rows before header rows, so this is already set when ExpandByRow reads it to keep room
        /// for one detail row.
        /// </summary>
        double firstDetailRowHeight = 0;
		/// <summary>
		/// Creating the producer also builds every content row at once through InitContent, so Run
		/// only has to lay rows out.
		/// </summary>
		internal TableProducer(ProducerContext context)
		{
			this.context = context;

			rowsProducers[0] = new ContentRowsProducer(context, BandKind.PageBodyHeader);
			rowsProducers[1] = new ContentRowsProducer(context, BandKind.PageDetail);
            rowsProducers[2] = new ContentRowsProducer(context, BandKind.PageBodyFooter);
            // Aliases let the header and footer producers be reached both by slot 0 and 2 and by
            // their BandKind values; this relies on the array, sized by (int)BandKind.AutoDetect,
            // being long enough for both.
            rowsProducers[(int)BandKind.PageBodyHeader] = rowsProducers[0];
            rowsProducers[(int)BandKind.PageBodyFooter] = rowsProducers[2];

            InitContent();
		}

        /// <summary>
        /// Chooses the detail data source: associate reports use the view's rows renumbered;
        /// grouping or ordering uses the total table when only group totals are shown, otherwise
        /// the view; any other case uses context.DetailRows. UpdatePageVariables calls this again
        /// for each page.
        /// </summary>
        private DataRowCollection GetDetailDataRows()
        {
            var template = context.TemplatePage;
            if (context.IsAssociateContex)
            {
                return GetAssociateDetailRows(context.PageDetailData.DataView.Rows);
            }
            else if (template.GetIsAllowGrouping() || template.GetIsAllowDetailOrder())
            {
                if (template.GetIsAllowGrouping() && template.IsShowGroupingTotalOnly)
                {
                    return context.PageDetailData.TotalTable.Rows;
                }
                else
                {
                    return context.PageDetailData.DataView.Rows;
                }
            }
            else return context.DetailRows; 
        }

        //单独处理下关联数据报表，实现行号功能
        private DataRowCollection GetAssociateDetailRows(DataRowCollection rows)
        {
            // Null or empty collections are returned unchanged, and only tables that have a "行号"
            // column are modified.
            if(rows == null || rows.Count < 1) return rows;
            if (!rows[0].Table.Columns.Contains("行号")) return rows;
            for (int i = 0; i < rows.Count; i++)
			{
                // Numbers are 1-based positions in view order, so the third row gets 3,
                // overwriting any earlier value.
                rows[i]["行号"] = i + 1;
			}
            return rows;
        }

		#region Init Content
		/// <summary>
		/// Fills every producer: one pass of the detail band per data row, then the header and
		/// footer bands once, then stores the footer height for later page calculations.
		/// </summary>
		private void InitContent()
		{
            detailDataRows = GetDetailDataRows();

            //进度条最大值
            context.Progressor.Maximum = detailDataRows.Count;
            
            for (int i = 0; i < detailDataRows.Count; i++)
			{
                // Progress is reported only every 100 rows, so for 250 rows the value goes to 0,
                // 100 and 200 against a maximum of 250.
                if (i % 100 == 0) context.Progressor.Value = (double)i;

                curDataRowIndex = i;
				// Each data row instantiates the whole detail band once, so a detail band with 2
				// rows and 10 data rows yields up to 20 content rows.
				InitContentRows(BandKind.PageDetail);
			}
            
			// put the summary and the subtotal rows
            InitContentRows(BandKind.PageBodyHeader);
            InitContentRows(BandKind.PageBodyFooter);

            // Read by CalcDetailRowsMaxHeight on every page to reserve room for the footer.
            context.TableElement.FooterRowsHeight = rowsProducers[2].TotalRowsHeight;

		}

		/// <summary>
		/// Adds a content row for each Row element of the band; other element kinds are skipped and
		/// do not advance headCurElementIndex.
		/// </summary>
		internal void InitContentRows(BandKind bandKind)
		{
			expandBandKind = bandKind;
			Band band = context.TemplatePage.Bands[bandKind];
			if (bandKind == BandKind.PageBodyHeader) headCurElementIndex = 0;
            for (int j = 0; j < band.Elements.Count; j++)
            {
                BandElement item = band.Elements[j] as BandElement;
                if (item is Row)
                {
                    Row bandRow = item as Row;
                    bandRow.IsTotalRow = IsTotalRow(bandRow);
                    // Measuring the footer producer before and after adding gives the height a
                    // total row added there; for example, 30 before and 50 after adds 20 to
                    // totalRowHeight, while a total row placed in another band adds nothing.
                    double totalRowsHeight = rowsProducers[2].TotalRowsHeight;
                   
                    AddContentRow(bandRow);
                    if (bandRow.IsTotalRow)
                    {
                        totalRowHeight += rowsProducers[2].TotalRowsHeight - totalRowsHeight;
                    }
                    if (bandKind == BandKind.PageBodyHeader) headCurElementIndex++;
                }
            }
		}

        /// <summary>
        /// A row counts as a total row when any of its cells has FieldKind.Total.
        /// </summary>
        private bool IsTotalRow(Row row)
        {
            for (int i = 0; i < row.Cells.Count; i++)
            {
                if (row.Cells[i].FieldKind == FieldKind.Total) return true;
            }
            return false;
        }
		/// <summary>
		/// Init content of a cell
		/// </summary>
		/// <param name="cell"></param>
		private void InitCellContent(Cell cell)
		{
			// Master data comes from the row at MasterIndex, and only when the master table has
			// rows.
			if (context.MasterTable.Rows.Count > 0)
				cell.PrepareMasterData(context.MasterTable.Rows[context.MasterIndex]);

			// Detail data is applied only while curDataRowIndex points inside the collection; with
			// no detail rows this step is skipped.
			if (detailDataRows.Count >= 0 && curDataRowIndex < detailDataRows.Count)
				cell.PrepareDetailData(detailDataRows[curDataRowIndex]);

            // Runs after the data is applied so a computed zero can be blanked.
            FormatEmptyForZero(cell);
		}

		/// <summary>
		/// Init content of each cell of a row
		/// </summary>
		/// <param name="row"></param>
		private void InitRowContent(Row row)
		{
			// Fills each visible cell; cells hidden because a span covers them are left as they
			// are.
			for (int i = 0; i < row.Cells.Count; i++)
			{
                if (!row.Cells[i].IsVisible)
                {
                    continue;
                }
			
                // In dynamic expansion, flagged cells are not filled here; their positions are
                // recorded instead (detail cells by position in the row, master cells by
                // ColumnIndex under the current header row) for ExpandRowAfterProduce.
                if (Engine.Instance.ExpandDynamic && row.Cells[i].IsExpandSizeGroup)
			    {
                    if (row.Cells[i].FieldKind == FieldKind.Detail && !detailExpandCellIndexs.Contains(i))
                        detailExpandCellIndexs.Add(i);
                    if (row.Cells[i].FieldKind == FieldKind.Master)
                    {
                        if(!headExpandCellIndexDic.ContainsKey(headCurElementIndex))
                            headExpandCellIndexDic.Add(headCurElementIndex, new[] { row.Cells[i].ColumnIndex });
                        else
                        {
                            var indexs = headExpandCellIndexDic[headCurElementIndex];
                            List<int> listIndexs = new List<int>();
                            foreach (var index in indexs)
                            {
                                listIndexs.Add(index);
                            }
                            if(!indexs.Contains(row.Cells[i].ColumnIndex))listIndexs.Add(row.Cells[i].ColumnIndex);
                            // Keeping the list in descending order lets ExpandHead insert cells at
                            // higher columns before lower ones without shifting the lower
                            // positions.
                            listIndexs.Sort((one, two) => two.CompareTo(one));
                            headExpandCellIndexDic[headCurElementIndex] = listIndexs;
                        }
                    }
			    }
				else // 通常处理，准备单元格内容
			    {
                    InitCellContent(row.Cells[i]);
			    }
			}

            //如果是动态扩展，扩展列的表达式用整组的第一列赋值
            if (Engine.Instance.ExpandDynamic)
            {
                // The row keeps the data row's value in the size-group column of the current
                // detail table; ExpandRowAfterProduce later splits it on commas.
                var sizeGroupIndex = Engine.Instance.SizeGroupIndex[Engine.Instance.CurDetailTableIndex];
                if(sizeGroupIndex >= 0 && detailDataRows.Count > curDataRowIndex)row.ExpandSizeGroup = detailDataRows[curDataRowIndex][sizeGroupIndex].ToString();
            }
		}

        /// <summary>
        /// 表扩展行，以表头最大扩展列数扩展行
        /// </summary>
        /// <param name="row"></param>
        private void ExpandRowByInfo(Row row)
        {
            // Static expansion: clears per-row state, splits every matching cell into columns, and
            // only when some expanded master cell text has several lines splits the row
            // vertically. The loop re-reads Cells.Count, so cells inserted during the pass are
            // visited too.
            expandStartIndex.Clear();
            expandRowCount = 1;
            for (int i = 0; i < row.Cells.Count; i++)
            {
                ExpandByColumn(row, i);
            }
            if (expandRowCount > 1)
                ExpandByRow(row);
        }

        private void ExpandByColumn(Row row, int i)
        {
            // An expansion is looked up by the cell's field kind, its template text and the
            // current detail table; a match records the position and splits the cell into one
            // column per entry of CellArray.
            var cellExpand = Engine.Instance.CellExpand.FindExpand(row.Cells[i].FieldKind, row.Cells[i].Text, Engine.Instance.CurDetailTableIndex);
            if(cellExpand != null)
            {
                expandStartIndex.Add(i);
                IList<string> texts = new List<string>();
                foreach (var text in cellExpand.CellArray)
                {
                    texts.Add(text);
                }
                ExpandByColumnCount(row.Cells[i], texts);
            }
        }

        /// <summary>
        /// Measures each text line of every expanded cell with a cloned cell, keeps the tallest
        /// height per line, drops the lines that would push the table past its allowed height, then
        /// makes one copy of the row for each remaining line after the first.
        /// </summary>
        private void ExpandByRow(Row row)
        {
            //求出表头每行最大高度
            IList<double> cellMaxHeights=new List<double>();
            for (int i = 0; i < expandRowCount; i++)
            {
                cellMaxHeights.Add(0);
            }
            IList<int> expandCellsIndex = new List<int>();
            var headMaxColumnCount = Engine.Instance.CellExpand.GetHeadMaxColumnCount(Engine.Instance.CurDetailTableIndex);
            for (int i = 0; i < expandStartIndex.Count; i++)
            {
                for (int j = 0; j < headMaxColumnCount; j++)
                {
                    expandCellsIndex.Add(expandStartIndex[i] + j);
                    var text = row.Cells[expandStartIndex[i] + j].Text;
                    var texts = text.Split(new[] {"\r\n"},StringSplitOptions.None);
                    var cell = (Cell) row.Cells[expandStartIndex[i] + j].Clone();
                    for (int k = 0; k < texts.Length; k++)
                    {
                        cell.Text = texts[k];
                        double cellHeight = Engine.Instance.GetTextHeight(cell, context.Device);
                        cellMaxHeights[k] = Math.Max(cellMaxHeights[k], cellHeight);
                    }
                }
            }
            
            // 当表头加上必要的行高大于内容区时，表头最后几行无法打印，应该减少横排开口的行数以便合理排版
            var bodyHeader = rowsProducers[(int)(BandKind.PageBodyHeader)];
            // 目前的表格总高度
            double tableTotalHeight = bodyHeader.TotalRowsHeight + (cellMaxHeights[0] - row.Height);
            // 表格许可高度
            var expandMaxTableHeight = context.Template.PageSettings.FixedHeight
                                   ? context.TableElement.Height / context.DetailBandRowCount
                                   : Double.MaxValue;

            for (int i = 1; i < cellMaxHeights.Count; i++)
            {
                if (cellMaxHeights[i] + tableTotalHeight + firstDetailRowHeight > expandMaxTableHeight)
                {
                    expandRowCount -= cellMaxHeights.Count - i;
                    break;
                }
                tableTotalHeight = cellMaxHeights[i] + tableTotalHeight;
            }
            expandRows.Clear();
            if (expandRowCount < 1)
                return;
            // The first expanded cell's height is shared equally; a 60-high cell over 3 rows gives
            // rows 20 high.
            row.Height = row.Cells[expandStartIndex[0]].Height / expandRowCount;
            // The original row serves as the first line, so only expandRowCount - 1 copies are
            // made.
            for (int i = 0; i < expandRowCount - 1; i++)
            {
                Row rowClone = new Row(row);
                expandRows.Add(rowClone);
            }
            
            RefreshExpandRow(row, expandCellsIndex);
        }

        /// <summary>
        /// Spreads multi-line text over the original row and its copies: an expanded cell
        /// "S\r\nM\r\nL" with two copies shows S, M and L, with blanks where lines run out. Cells
        /// that are not expanded are hidden in the copies and instead span downward from the
        /// original row with their height multiplied.
        /// </summary>
        private void RefreshExpandRow(Row row, IList<int> expandCellsIndex)
        {
            for (int i = 0; i < row.Cells.Count; i++)
            {
                row.Cells[i].RowSpan = 1;
                bool isExpandCell = false;
                string[] cellTextSplits = null;
                if (expandCellsIndex.Contains(i))
                {
                    cellTextSplits = row.Cells[i].Text.Split(new[] { "\r\n" }, StringSplitOptions.None);
                    isExpandCell = true;
                }
                for (int j = 0; j < expandRows.Count; j++)
                {
                    var rowExpand = expandRows[j];
                    if (!isExpandCell || cellTextSplits.Length <= j + 1)
                        rowExpand.Cells[i].Text = "";
                    else rowExpand.Cells[i].Text = cellTextSplits[j + 1];
                    // Cells in the copies become plain default cells that show only the text set
                    // here.
                    rowExpand.Cells[i].BackColor = "white";
                    rowExpand.Cells[i].TextColor = "black";
                    rowExpand.Cells[i].CellKind = CellKind.Default;
                    rowExpand.Cells[i].FieldKind = FieldKind.None;

                    rowExpand.Cells[i].RowSpan = 1;
                    rowExpand.Cells[i].OrigHeight = row.Height;
                    rowExpand.Height = row.Height;
                    if (!isExpandCell) rowExpand.Cells[i].IsVisible = false;
                }

                if (!isExpandCell)
                {
                    // The cell's span grows by the number of copies, e.g. a RowSpan of 1 with 2
                    // copies becomes 3; a hidden cell instead lengthens the visible cell above
                    // whose span covers it.
                    SetStrideRowCellRowSpan(row, row.Cells[i], expandRows.Count);
                    row.Cells[i].Height = row.Height * (expandRows.Count + 1);
                }
                else row.Cells[i].Text = cellTextSplits[0];
            }
        }

        /// <summary>
        /// A visible cell simply has its RowSpan raised by count. A hidden cell is traced upward
        /// through the rows already added for this row type until a visible cell spanning more than
        /// one row is found, and that cell gets the increase; with no earlier rows nothing changes.
        /// </summary>
        private void SetStrideRowCellRowSpan(Row row, Cell cell, int count)
        {
            if (row == null) return;
            if (!cell.IsVisible)
            {
                Row aboveRow = null;
                for (int j = rowsProducers[(int)row.RowType].GetRows.Count - 1; j >= 0; j--)
                {
                    // 动态扩展不一定按照表达式扩展。如规格列为空必然被清空以致隐藏，此后的行无法再查找到此单元格
                    aboveRow = Engine.Instance.ExpandDynamic ? rowsProducers[(int)row.RowType].ProducedRows[j] : rowsProducers[(int)row.RowType].GetRows[j];
                    
                    cell = aboveRow.CalcInSpanAreaCell(cell);
                    if (cell != null && cell.RowSpan > 1 && cell.IsVisible)
                    {
                        break;
                    }
                }
                SetStrideRowCellRowSpan(aboveRow, cell, count);
            }
            else
            {
                cell.RowSpan += count;
            }
        }

        /// <summary>
        /// 获取表达式拆分的行数
        /// </summary>
        /// <param name="cell"></param>
        private void GetExpandRowCount(Cell cell)
        {
            // Only master cells count: their content is filled here when no expand fields are
            // configured for any table or for the current one, the field kind is cleared, and the
            // number of lines raises expandRowCount, so "A\r\nB" makes it at least 2.
            if (cell.FieldKind == FieldKind.Master)
            {
                if (Engine.Instance.AllExpandFiledsDic.Count == 0 || Engine.Instance.AllExpandFiledsDic[Engine.Instance.CurDetailTableIndex].Count == 0)
                {
                    InitCellContent(cell);
                }
                cell.FieldKind = FieldKind.None;
                var cellTexts = cell.Text.Split(new[] { "\r\n" }, StringSplitOptions.None);
                expandRowCount = Math.Max(expandRowCount, cellTexts.Length);
            }
        }

		/// <summary>
		/// Add a row inside the band with the specified index.
		/// Each row must be added to Table Element before producing
		/// </summary>
		/// <param name="row"></param>
        private void AddContentRow(Row row)
        {
            // The template row is copied; DataRowIndex points at the detail data row for detail
            // rows and at the master row otherwise.
            Row newRow = new Row(row);
            newRow.TableElement = row.TableElement;

            newRow.DataRowIndex = (row.RowType == RowType.BodyDetail) ? curDataRowIndex : context.MasterIndex;

            //按照模板单元格中表达式动态扩展表格
            if (Engine.Instance.CellExpand.HasExpand)
            {
                // Dynamic mode only flags cells now and expands after page production; static mode
                // expands before the content is filled.
                if (Engine.Instance.ExpandDynamic)
                    ExpandRowDynamic(newRow);
                else ExpandRowByInfo(newRow);
            }

            // judge the group header and the group summary, ensure that print the row of the last record in the page
            if (IsGroupSumRow(row) && !CanAddGropSumRow(newRow))
            {
                return;
            }

            InitRowContent(newRow);

            //空行可以通过模板设置中的去空行属性来过滤掉
            if (!IsEmptyRow(newRow))
            {
                newRow.MasterIndex = context.MasterIndex;
                newRow.TemplatePageIndex = context.TemplatePage.Index;
                rowsProducers[(int) (row.RowType)].AddRow(newRow);

                if (row.RowType == RowType.BodyDetail && curDataRowIndex == 0)
                {
                    firstDetailRowHeight = newRow.Height;
                }
                // In dynamic mode detail rows are registered with the engine later by
                // ExpandDetail, in their expanded clone form.
                if (!Engine.Instance.ExpandDynamic || row.RowType != RowType.BodyDetail)
                    Engine.Instance.AddTemplateDataRow(newRow, row.RowType);
            }

            // Extra rows from static expansion follow the original row in the same producer and
            // are then cleared so the next row starts fresh.
            if (expandRows.Count > 0)
            {
                foreach (var expandRow in expandRows)
                {
                    expandRow.MasterIndex = context.MasterIndex;
                    expandRow.TemplatePageIndex = context.TemplatePage.Index;
                    rowsProducers[(int) (row.RowType)].AddRow(expandRow);
                    Engine.Instance.AddTemplateDataRow(expandRow, row.RowType);
                }
                expandRows.Clear();
            }
        }

        private bool IsGroupSumRow(Row row)
        {
            if (!context.TemplatePage.GetIsAllowGrouping())
                return false;
            for (int i = 0; i < row.Cells.Count; i++)
			{
                if (row.Cells[i].FieldKind == FieldKind.GroupSum)
                    return true;
			}
            return false;
        }

        private bool CanAddGropSumRow(Row row)
        {
            // Returns true when the row's data index is the end index of any grouping range; with
            // no groupings it returns false.
            foreach (var groupingIndex in context.PageDetailData.GroupingIndexs)
            {
               if(row.DataRowIndex == groupingIndex.ToIndex)return true;
            }
            return false;
        }

        /// <summary>
        /// Marks cells that match an expansion definition, and gives each detail cell the field
        /// prefix belonging to the matching master expansion of the current table.
        /// </summary>
        private void ExpandRowDynamic(Row row)
        {
            var masterCellExpands = Engine.Instance.CellExpand.GetExpands(FieldKind.Master);
            foreach (var cell in row.Cells)
            {
                if (Engine.Instance.CellExpand.FindExpand(cell.FieldKind, cell.Text, Engine.Instance.CurDetailTableIndex) != null)
                {
                    row.IsExpandDynamicRow = true;
                    cell.IsExpandSizeGroup = true;
                }
                if (cell.FieldKind == FieldKind.Detail)
                {
                    // cellIndex counts only the master expansions of the current table, so if the
                    // second such entry has the cell's text the prefix is
                    // ExpandFiledsDic[table][1].
                    int cellIndex = -1;
                    foreach (CellExpandInfo info in masterCellExpands)
                    {
                        if (info.PageIndex == Engine.Instance.CurDetailTableIndex)
                        {
                            cellIndex++;
                            if (info.CellText != cell.Text) continue;
                            
                            cell.SizeColumnStartWith = Engine.Instance.ExpandFiledsDic[Engine.Instance.CurDetailTableIndex][cellIndex];
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 一行中，每个格子数据都为空则认为是空行
        /// </summary>
        /// <param name="newRow"></param>
        /// <returns></returns>
		private static bool IsEmptyRow(Row newRow)
		{
			bool isEmptyRow = false;
            if (Engine.Instance.Template.PageSettings.IsRemoveEmptyRows)
            {
                if (newRow.Cells.Count == 1 && string.IsNullOrEmpty(newRow.Cells[0].Text)
                    && !newRow.Cells[0].LeftLineVisible && !newRow.Cells[0].RightLineVisible)
                {
                    isEmptyRow = false;
                }
                else
                {
                    for (int i = 0; i < newRow.Cells.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(newRow.Cells[i].Text))
                        {
                            isEmptyRow = false;
                            break;
                        }
                        //合并行的单元格不为空行
                        if (newRow.Cells[i].RowSpan > 1 || !newRow.Cells[i].IsVisible)
                        {
                            isEmptyRow = false;
                            break;
                        }
                        if (i == newRow.Cells.Count - 1) isEmptyRow = true;
                    }
                }
            }
			return isEmptyRow;
		}
		
		#endregion

		#region Produce Page
		/// <summary>
		/// Places all header rows at the table top with no height limit; on pages after the first
		/// they are left out unless the header is set to repeat. EndProducePage runs in finally so
		/// every BeginProducePage is closed even on the early return.
		/// </summary>
		private void ProduceHeader()
		{
			ContentRowsProducer rowsProducer = rowsProducers[(int)BandKind.PageBodyHeader];

			rowsProducer.ProduceClone = true;
			rowsProducer.Top = tableTop;
			rowsProducer.MaxHeight = Double.MaxValue;
			rowsProducer.BeginProducePage(contentPage);

			try
			{
				if (rowsProducer.Eof() || (!context.IsFirstPage && !context.Template.PageSettings.IsShowHeaderInPage))
				{
                    
					return;
				}
                
				rowsProducer.ProduceAllRows();
				tableHeight += rowsProducer.Height;
			}
			finally
			{
				rowsProducer.EndProducePage();
			}
		}

        /// <summary>
        /// Space left for detail rows after the header, less the footer when the footer goes on
        /// this page; if totals are hidden on pages and a sheet holds one page, the total rows'
        /// height is given back. For MaxHeight 500, header 60, footer 80 and totals 20: 500 - 60 -
        /// 80 + 20 = 380.
        /// </summary>
        private double CalcDetailRowsMaxHeight()
        {
            double detailRowsMaxHeight = MaxHeight - tableHeight;

            // 考虑到表尾的高度,表身行的高度应均分
            if (ProduceFooterRows)
            {
                var pageRows = Engine.Instance.Template.PageSettings.PageRows;
                var pageColumns = Engine.Instance.Template.PageSettings.PageColumns;
                
                detailRowsMaxHeight -= context.TableElement.FooterRowsHeight;
                //不允许显示
                if (Engine.Instance.Template.PageSettings.IsShowTotalInPage == false && pageRows * pageColumns == 1)
                    detailRowsMaxHeight += totalRowHeight;//不允许显示合计行
            }
            return detailRowsMaxHeight;
        }

        /// <summary>
        /// Feeds page variables with data rows: every row when the detail band has no elements,
        /// otherwise each distinct data row behind this page's produced rows that need account
        /// totals, stopping at the first index outside the data.
        /// </summary>
        private void UpdatePageVariables()
        {
            var rowsProducer = rowsProducers[(int)(RowType.BodyDetail)];
            DataRowCollection allDetailDataRows = GetDetailDataRows();
            if (context.PageDetail.Elements.Count <= 0)
            {
                context.IsEmptyDetail = true;
                for (int i = 0; i < allDetailDataRows.Count; i++)
			    {
			        DataRow dr = allDetailDataRows[i];
                    contentPage.PageVariable.UpdateValues(dr);
                    contentPage.PageVariables.UpdateValues(dr);
			    }
            }
            else
            {
                // Account reports also get their total page count from this page's row count.
                if (Engine.Instance.Template.ReportKind == ReportKind.AcountReport)
                {
                    Engine.Instance.Template.TotalPageOfAcccountReport = GetTotalPageOfAccountReport(allDetailDataRows.Count, rowsProducer.ProducedRows.Count);
                }
                Engine.Instance.Template.ProducedRowsCount = rowsProducer.ProducedRows.Count;

                Band band = context.TemplatePage.Bands[BandKind.PageDetail];
                List<int> allDataRows = new List<int>();
                for (int i = 0; i < rowsProducer.ProducedRows.Count; i++)
                {
                    Row row = rowsProducer.ProducedRows[i];
                    if (!row.NeedAccountTotal)
                    {
                        continue;
                    }
                    int index = row.DataRowIndex;
                    if (index >= allDetailDataRows.Count) return;
                    if (allDataRows.IndexOf(index) >= 0)
                        continue;
                    else
                        allDataRows.Add(index);

                    DataRow dr = allDetailDataRows[index];
                    contentPage.PageVariable.UpdateValues(dr);
                    contentPage.PageVariables.UpdateValues(dr);
                }
            }
        }

        /// <summary>
        /// Ceiling of data rows over rows per page, e.g. 25 rows at 10 per page gives 3; zero
        /// produced rows gives 1.
        /// </summary>
        private int GetTotalPageOfAccountReport(int detailDataRowsCount, int producedRowsCount)
        {
            if (producedRowsCount == 0) return 1;
            int totalPage = detailDataRowsCount/producedRowsCount;
            if (detailDataRowsCount%producedRowsCount != 0) totalPage++;
            return totalPage;
        }
        /// <summary>
        /// Produces as many detail rows as fit below the header, applies dynamic expansion, updates
        /// page variables and adds the detail height.
        /// </summary>
        private void ProduceDetail()
		{
			ContentRowsProducer rowsProducer = rowsProducers[(int)RowType.BodyDetail];
            //计算页体区最大高度

			rowsProducer.Top = TableBottom;
            rowsProducer.MaxHeight = CalcDetailRowsMaxHeight();
			rowsProducer.BeginProducePage(contentPage);	
			
			try
			{
				rowsProducer.ProducePageRows();
                if (Engine.Instance.ExpandDynamic && detailExpandCellIndexs.Count >= 0)
                {
                    ExpandRowAfterProduce(rowsProducer);
                }
				UpdatePageVariables();
				tableHeight += rowsProducer.Height;
                
			}
			finally
			{
				rowsProducer.EndProducePage();
			}
			
            // The footer's limit is reset here and narrowed below only when the footer has to fit
            // into the space left on this page.
            rowsProducers[(int)(BandKind.PageBodyFooter)].MaxHeight = Double.MaxValue;
			Eof = rowsProducer.Eof();
            
			// 将detailband打印完以后，剩余的空间能否打印出footband。
            // 如果不行，需要再留出一个页面空间打印footband.
			if (!ProduceFooterRows && Eof)
			{
				double afterDetailHeight = MaxHeight - tableHeight;
				ProduceFooterRows = afterDetailHeight.IsGreaterThanOrClose(0);
                rowsProducers[(int) BandKind.PageBodyFooter].MaxHeight = afterDetailHeight;	
			}
		}

        /// <summary>
        /// Collects distinct non-empty size groups of this page's rows and the longest one's
        /// length, e.g. "S,M,L" and "28,30" give two groups and a maximum of 3, then expands detail
        /// rows before header rows.
        /// </summary>
        private void ExpandRowAfterProduce(ContentRowsProducer rowsProducer)
        {
            IList<string> sizeGroups = new List<string>();
            IList<string[]> sizeGroupsArray = new List<string[]>();
            int maxSizeGroup = 0;
            foreach (var row in rowsProducer.ProducedRows)
            {
                //先求动态扩展横向尺码组合的最大个数
                if (!string.IsNullOrEmpty(row.ExpandSizeGroup) && !sizeGroups.Contains(row.ExpandSizeGroup))
                {
                    var sizeGroupArray = row.ExpandSizeGroup.Split(new[] { "," }, StringSplitOptions.None);
                    maxSizeGroup = Math.Max(maxSizeGroup, sizeGroupArray.Length);
                    sizeGroups.Add(row.ExpandSizeGroup);
                    sizeGroupsArray.Add(sizeGroupArray);
                }
                
            }
            ExpandDetail(rowsProducer, maxSizeGroup);
            ExpandHead(sizeGroupsArray, maxSizeGroup);
        }

        /// <summary>
        /// Splits each flagged header cell into one column per combined size and, when there are
        /// several size groups, splits the header row into one row per group. Header rows are
        /// handled from the highest position down.
        /// </summary>
        private void ExpandHead(IList<string[]> sizeGroupsArray, int maxSizeGroup)
        {
            var rowsProducer = rowsProducers[(int)BandKind.PageBodyHeader];
            var combineSizes = GetCombineSizes(sizeGroupsArray, maxSizeGroup);//返回横向组合的规格
            if (rowsProducer.ProducedRows.Count > 0 && headExpandCellIndexDic.Count > 0)
            {
                var curRowIndexs = new List<int>();
                foreach (var curElementIndex in headExpandCellIndexDic.Keys)
                {
                    curRowIndexs.Add(curElementIndex);
                }
                curRowIndexs.Sort((one, two) => two.CompareTo(one));
                foreach (var curRowIndex in curRowIndexs)
                {
                    var curRow = rowsProducer.ProducedRows[curRowIndex];
                    
                    var expandCellIndex = new List<int>();
                    
                    foreach (var curCellIndex in headExpandCellIndexDic[curRowIndex])
                    {
                        // Inserting at the front turns the descending column list into ascending
                        // order for the index calculation below, while cells are still expanded
                        // from the highest column down.
                        expandCellIndex.Insert(0, curCellIndex);
                        ExpandByColumnCount(curRow.Cells[curCellIndex], combineSizes);
                    }
                    if(sizeGroupsArray.Count <= 1) continue;
                    var expandRowCellsIndex = new List<int>();
                    for (int i = 0; i < expandCellIndex.Count; i++)
                    {
                        for (int j = 0; j < combineSizes.Count; j++)
                        {
                            // Position of the j-th new cell of the i-th expanded cell, shifted by
                            // the cells inserted for earlier ones: cells at 2 and 5 with 3 sizes
                            // give 2, 3, 4 and 7, 8, 9.
                            expandRowCellsIndex.Add(expandCellIndex[i] + i * (combineSizes.Count - 1) + j);
                        }
                    }
                    ExpandByRowCount(curRow, sizeGroupsArray.Count, expandRowCellsIndex);
                }
            }
        }

        /// <summary>
        /// Expands each produced detail row to the page's largest size group, and a clone taken
        /// before expansion to the header's maximum column count, with generated texts prefix +
        /// index such as F0, F1, F2; the clone is what gets registered with the engine.
        /// </summary>
        private void ExpandDetail(ContentRowsProducer rowsProducer,int maxSizeGroup)
        {
            foreach (var item in rowsProducer.ProducedRows)
            {
                Row rowClone = (Row)item.Clone();//克隆的对象正常显示，表头行在缓存中时，用原始模板行，格子显示不会正常显示
                //以最大扩展列数来扩展每行
                for (int i = detailExpandCellIndexs.Count - 1; i >= 0; i--)
                {
                    Cell cell = item.Cells[detailExpandCellIndexs[i]];
                    IList<string> cellTexts = new List<string>();

                    for (int j = 0; j < maxSizeGroup; j++)
                    {
                        cellTexts.Add(cell.SizeColumnStartWith + j.ToString());
                    }

                    ExpandByColumnCount(cell, cellTexts);

                    cell = rowClone.Cells[detailExpandCellIndexs[i]];
                    cellTexts.Clear();
                    var headMaxColumnCount = Engine.Instance.CellExpand.GetHeadMaxColumnCount(Engine.Instance.CurDetailTableIndex);
                    for (int j = 0; j < headMaxColumnCount; j++)
                    {
                        cellTexts.Add(cell.SizeColumnStartWith + j.ToString());
                    }
                    ExpandByColumnCount(cell, cellTexts);
                }

                Engine.Instance.AddTemplateDataRow(rowClone, RowType.BodyDetail);
                // Advances the data row that ExpandByColumnCount fills the next row's detail cells
                // from.
                expandRowIndex++;
            }
        }

        /// <summary>
        /// Builds one entry per size column, joining that column's value from each group with
        /// "\r\n": ["S","M","L"] and ["28","30"] give "S\r\n28", "M\r\n30" and "L\r\n", so every
        /// entry has one line per group.
        /// </summary>
        private static IList<string> GetCombineSizes(IList<string[]> sizeGroupsArray, int maxSizeGroup)
        {
            IList<string> combineSizes = new List<string>();
            //横排开口，如果一行为N个，多出来的拆分项回车，保证整个扩展项的个数固定
            for (int i = 0; i < maxSizeGroup; i++)
            {
                string sizes = string.Empty;
                for (int j = 0; j < sizeGroupsArray.Count; j++)
                {
                    var sizeGroup = sizeGroupsArray[j];
                    if (j == 0)
                    {
                        sizes = i < sizeGroup.Length ? sizeGroup[i] : "";
                    }
                    else if (i < sizeGroup.Length)
                        sizes += "\r\n" + sizeGroup[i];
                    else
                        sizes += "\r\n";
                }
                combineSizes.Add(sizes);
            }
            return combineSizes;
        }

        /// <summary>
        /// Splits a cell into one column per text, placing clones right after it in the row's cell
        /// list at ColumnIndex + i. An empty text list leaves the cell unchanged.
        /// </summary>
        private void ExpandByColumnCount(Cell expandCell, IList<string> cellTexts)
        {
            var fieldKind = expandCell.FieldKind;
            if (cellTexts.Count == 0) return;
            int originalCellIndex = expandCell.ColumnIndex;
            int column = cellTexts.Count;
            expandCell.Text = cellTexts[0];
            if (Engine.Instance.ExpandDynamic )
            {
                if(expandCell.FieldKind == FieldKind.Detail)
                {
                    expandCell.PrepareDetailData(detailDataRows[expandRowIndex]);
                    FormatEmptyForZero(expandCell);
                }
            }
            else
            {
                GetExpandRowCount(expandCell);
            }
            // Each part gets width / count, and the original takes what remains so the total stays
            // the original width; 100 split 3 ways gives clones 33.33 and the original 100 - 2 *
            // 33.33.
            var originalCellWidth = expandCell.Width;
            expandCell.Width = expandCell.Width/column;
            for (int i = 1; i < column; i++)
            {
                Cell cell = (Cell)expandCell.Clone();
                cell.OrigWidth = expandCell.Width;
                cell.Y = expandCell.Y;
                cell.X = expandCell.X + i * expandCell.Width;
                cell.Text = cellTexts[i];
                
                cell.FieldKind = fieldKind;
                cell.CellKind = expandCell.CellKind;
                cell.RowSpan = expandCell.RowSpan;
                cell.ColSpan = 1;
                cell.Row = expandCell.Row;
                
                expandCell.Row.Cells.Insert(originalCellIndex + i, cell);
                
                cell.DisplayEmptyForZero = expandCell.DisplayEmptyForZero;
                
                if(Engine.Instance.ExpandDynamic)
                {
                    if(expandCell.FieldKind == FieldKind.Detail)
                    {
                        cell.PrepareDetailData(detailDataRows[expandRowIndex]);
                        FormatEmptyForZero(cell);
                    }
                }
                else GetExpandRowCount(cell);
            }
            expandCell.OrigWidth = originalCellWidth - (column - 1) * expandCell.Width;
            expandCell.Width = expandCell.OrigWidth;
        }

        /// <summary>
        /// When the cell asks for it, numeric text equal to zero such as "0" or "0.00" is blanked;
        /// other text is left as is.
        /// </summary>
        private void FormatEmptyForZero(Cell cell)
        {
            if (cell.DisplayEmptyForZero)
            {
                try
                {
                    double number;
                    if (double.TryParse(cell.Text, out number))
                    {
                        if (number == 0)
                            cell.Text = string.Empty;
                    }
                }
                catch
                {
                    
                }
            }
        }

        /// <summary>
        /// Splits a header row into rowCount rows of equal height, e.g. 60 into two rows of 30,
        /// shifts each copy down by whole row heights, and spreads the expanded cells' lines over
        /// them with RefreshExpandRow.
        /// </summary>
        private void ExpandByRowCount(Row row, int rowCount, IList<int> expandRowCellsIndex)
        {
            expandRows.Clear();
            row.Height = row.Height / rowCount;
            row.Cells.ForEach(item => item.OrigHeight = item.Height = row.Height);
            for (int i = 0; i < rowCount - 1; i++)
            {
                Row rowExpand = new Row(row);
                rowExpand.Y += row.Height * (i + 1);
                rowExpand.Cells.ForEach(item => item.Y += row.Height * (i + 1));
                expandRows.Add(rowExpand);
            }

            RefreshExpandRow(row, expandRowCellsIndex);

            //把扩展的行插入页，还未向文档发布，需要把追加的行也添加到头行列表中，以便文档发布页码
            var rowsProducer = rowsProducers[(int)BandKind.PageBodyHeader];
            foreach (var expandRow in expandRows)
            {
                // The insert index is the current header row count, which grows by one with each
                // row added, so the extra rows follow each other in order.
                contentPage.InsertElement(rowsProducer.ProducedRows.Count, expandRow);
                rowsProducers[(int)BandKind.PageBodyHeader].ProducedRows.Add(expandRow);
            }
        }
		#endregion

        /// <summary>
        /// Marks the page's last element as the last row with its bottom border only when it is a
        /// Row.
        /// </summary>
        private void UpdateLastRow(ReportElement lastElement)
        {
            if (lastElement == null || !(lastElement is Row))
                return;

            Row lastRow = lastElement as Row;

            lastRow.IsLastRow = true;
            lastRow.SetRenderBottomBorder();
        }

		/// <summary>
		/// A blank row copies the page's last row, placed at the current table bottom with all
		/// texts cleared.
		/// </summary>
		private Row NewEmptyRow()
		{
			Row lastContentRow = contentPage.LastElement as Row;
			Row blankRow = new Row(lastContentRow);

			blankRow.Y = tableTop + tableHeight;

			// 空行各列不应有文字
			for(int i = 0; i < blankRow.Cells.Count; i++)
			{
				blankRow.Cells[i].Y = blankRow.Y;
				blankRow.Cells[i].Text = "";
			}

			return blankRow;
		}

		// 输出空白行
		private void ProduceBlankLines()
		{
			if (!Eof || !context.TableElement.PrintBlankLine)
				return;

			while (true)
			{
				Row bankRow = NewEmptyRow();

				if ((bankRow.Height + tableHeight).IsGreaterThan(MaxHeight - context.ReportFooterHeight))
					break;

				contentPage.AddElement(bankRow);
				tableHeight += bankRow.Height;
			}
		}

		private void UpdateLastPageRows(List<Row> rows)
		{
			for (int i = 0; i < rows.Count; i++)
			{
				rows[i].IsLastContentRow = true;
			}
		}

		/// <summary>
		/// On the page where the data ends, every produced row of all three bands is marked as
		/// last-page content, then header borders are adjusted.
		/// </summary>
		private void UpdateLastPageRows()
		{
			if (!Eof)
				return;

			UpdateLastPageRows(rowsProducers[(int)BandKind.PageBodyFooter].ProducedRows);
			UpdateLastPageRows(rowsProducers[(int)BandKind.PageBodyHeader].ProducedRows);
			UpdateLastPageRows(rowsProducers[(int)RowType.BodyDetail].ProducedRows);

			UpdateHeaderLastRow();
		}

		/// <summary>
		/// Applies only when the page has no detail rows, so the header's bottom edge meets the
		/// footer directly.
		/// </summary>
		private void UpdateHeaderLastRow()
		{
			if (rowsProducers[(int)RowType.BodyDetail].ProducedRows.Count != 0)
				return;

			bool hasEmptyCell = false;
			List<Row> bodyHeaderRows = rowsProducers[(int)BandKind.PageBodyHeader].ProducedRows;

			if (bodyHeaderRows.Count <= 0)
				return;

            // BodyHeader的最后一行
            Row lastHeaderRow = bodyHeaderRows[bodyHeaderRows.Count - 1];
			foreach (Cell cell in lastHeaderRow.Cells)
			{
				if (!cell.IsVisible)
					hasEmptyCell = true;
			}

			if (rowsProducers[(int)BandKind.PageBodyFooter].ProducedRows.Count != 0)
			{
				// BodyFooter的第一行
				Row firstFoortRow = rowsProducers[(int)BandKind.PageBodyFooter].ProducedRows[0];
				// For each cell of the last header row, the footer cell whose X range holds the
				// cell's X is found; the bottom border is allowed when the header cell's bottom
				// line is visible and that footer cell draws no top line, while the footer's last
				// cell only needs the bottom line.
				foreach (Cell cell in lastHeaderRow.Cells)
				{
					for (int i = 0; i < firstFoortRow.Cells.Count; i++)
					{
						if (i == firstFoortRow.Cells.Count - 1)
						{
							if (firstFoortRow.Cells[i].X <= cell.X)
							{
								if (cell.BottomLineVisible)
									cell.CanRenderBottomBorder = true;
							}
							break;
						}
						if (firstFoortRow.Cells[i].X <= cell.X && firstFoortRow.Cells[i + 1].X > cell.X)
						{
							if (cell.BottomLineVisible && !firstFoortRow.Cells[i].TopLineVisible)
							{
								cell.CanRenderBottomBorder = true;
							}
							break;
						}
					}
				}
			}

			if (hasEmptyCell)
			{
				for (int i = 0; i < bodyHeaderRows.Count; i++)
				{
					foreach (Cell cell in bodyHeaderRows[i].Cells)
					{
						// Cells whose span reaches the last header row also draw their bottom
						// border, e.g. a RowSpan of 2 starting at row 3 of 5.
						if (cell.RowSpan >= 2 && i + cell.RowSpan >= bodyHeaderRows.Count)
						{
							cell.CanRenderBottomBorder = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Places the footer right below the detail rows. When the footer belongs to this page,
		/// non-fixed pages show it only once detail ends; fixed pages without a repeated header
		/// continue from the saved footer row index, and fixed pages with a repeated header show
		/// all rows.
		/// </summary>
		private void ProduceFooter()
		{
			ContentRowsProducer rowsProducer = rowsProducers[(int)BandKind.PageBodyFooter];
			rowsProducer.ProduceClone = true;
			rowsProducer.Top = rowsProducers[1].Bottom;

			rowsProducer.BeginProducePage(contentPage);
			
			try
			{
				bool eod = rowsProducers[1].Eof();

                if (ProduceFooterRows)
                {
                    if (!Engine.Instance.Template.PageSettings.FixedHeight)
                    {
                        if (eod)
                        {
                            rowsProducer.ProduceAllRows(eod);
                            tableHeight += rowsProducer.Height;
                        }
                    }
                    else
                    {
                        if (!Engine.Instance.Template.PageSettings.IsShowHeaderInPage)
                        {
                            // The returned index is where the next page continues; Eof stays false
                            // until every footer row is out, then the index is reset for later
                            // use.
                            Engine.Instance.ProduedFootRowIndex = rowsProducer.ProduceFooterRows(Engine.Instance.ProduedFootRowIndex, eod);
                            if (rowsProducer.GetRows.Count == Engine.Instance.ProduedFootRowIndex)
                            {
                                Eof = true;
                                Engine.Instance.ProduedFootRowIndex = 0;
                            }
                            else
                            {
                                Eof = false;
                            }
                            tableHeight += rowsProducer.Height;
                        }
                        else
                        {
                            rowsProducer.ProduceAllRows(eod);
                            tableHeight += rowsProducer.Height;
                        }
                    }
                }
                else if (eod)
                {
                    // The detail ended but the footer did not fit, so another page is needed for
                    // it.
                    Eof = false;
                }
			}
			finally
			{
				rowsProducer.EndProducePage();
			}
		}

		/// <summary>
		/// The order matters: each step starts at the height left by the previous one, and the
		/// footer's top is the detail producer's bottom. Nothing happens when there is no table
		/// element.
		/// </summary>
		internal void Run(VirtualPage contentPage)
		{
			if (context.TableElement == null)
				return;

			this.contentPage = contentPage;
			tableTop = context.TableElement.Y;
			tableHeight = 0.0;

			ProduceHeader();
			ProduceDetail();
			ProduceFooter();
			ProduceBlankLines();

			UpdateLastRow(contentPage.LastElement);
			UpdateLastPageRows();
		}

		/// <summary>
		/// Only the detail producer is reset here.
		/// </summary>
		internal void Init()
		{
			rowsProducers[1].Init();
		}

		/// <summary>
		/// Height used by the table on the current page.
		/// </summary>
		internal double Height { get { return tableHeight; } }

		/// <summary>
		/// Calculate the table bottom pos
		/// </summary>
		internal double TableBottom
		{
			get
			{
				return tableTop + tableHeight;
			}
		}

		/// <summary>
		/// Set by ProduceDetail from the detail producer and adjusted by ProduceFooter, so it
		/// becomes true only once the detail and the footer are both placed.
		/// </summary>
		internal bool Eof { get; private set; }
		/// <summary>
		/// Height available to the table on the current page, set by the caller before Run.
		/// </summary>
		internal double MaxHeight { get; set; }
        /// <summary>
        /// Besides outside callers, ProduceDetail turns this on once the footer fits after the last
        /// detail row.
        /// </summary>
        internal bool ProduceFooterRows { get; set; }//是否发布页尾
	}
}
