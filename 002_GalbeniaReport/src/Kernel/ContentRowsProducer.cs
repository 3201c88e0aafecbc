/*
 * Lays out one band's template rows onto virtual pages. AddRow collects the rows; when row heights
 * are dynamic it measures each cell's text and sets aside the cells that span rows.
 * InitSpanRowsHeight then fits those spanning cells to the rows they cover. For each page,
 * BeginProducePage resets the per-page state, and then ProducePageRows, ProduceAllRows or
 * ProduceFooterRows place rows at Top plus the height already produced. Placement stops when Top +
 * MaxHeight would be passed, the group changes, or the fixed row count is reached. curRowIndex is
 * not reset between pages, so each page resumes where the last one stopped.
 */
using System;
using System.Collections.Generic;
using Galbenia.Report.Elements;
using Galbenia.Report.Devices;
using Galbenia.Report.Common;


namespace Galbenia.Report.Kernel
{
  /// <summary>
  /// 主报表生成器
  /// 生成主内容
  /// </summary>
  class ContentRowsProducer
  {
    Device device;
    List<Row> rows = new List<Row>();
    /// <summary>
    /// Holds one list per added row, made up of that row's cells with RowSpan of 2 or more, sorted
    /// by ascending span.
    /// </summary>
    List<List<Cell>> spanCellsList = new List<List<Cell>>();

    int curRowIndex; //当前正在处理的行号
    int curGroupIndex; //当前正在处理的分组序号
    /// <summary>
    /// Height placed on the current page. BeginProducePage resets it to 0.
    /// </summary>
    double producedHeight = 0;
    VirtualPage contentPage;

    /// <summary>
    /// Rows placed on the current page; these are copies when ProduceClone is set.
    /// </summary>
    private List<Row> producedRows = new List<Row>();
    private ProducerContext context;
    private Row lastProducedRow;
    private BandKind bandKind;

    internal ContentRowsProducer(ProducerContext context, BandKind bandKind)
    {
      this.context = context;
      this.bandKind = bandKind;

      device = context.Device; 

      Init();

    }

    /// <summary>
    /// Returns null when there are no rows. Once curRowIndex has run past the end, it returns the
    /// last row.
    /// </summary>
    internal Row CurrentRow
    {
      get
      {
        if (rows.Count == 0)
          return null;

        if (curRowIndex >= rows.Count)
          return rows[rows.Count - 1];

        return rows[curRowIndex];
      }
    }

    /// <summary>
    /// When true, ProduceRow places a copy of each template row and leaves the rows list itself
    /// untouched.
    /// </summary>
    internal bool ProduceClone { get; set; }

    //当前生成内容的高度
    //这个高度是由详细数据
    internal double Height
    {
      get
      {
        return this.producedHeight;
      }
    }

    /// <summary>
    /// 这个高度是由详细数据
    /// </summary>
    internal double Bottom
    {
      get
      {
        return this.Top + this.producedHeight;
      }
    }

    /// <summary>
    /// Vertical offset at which the band starts on the page. Row Y values and the page limit Top +
    /// MaxHeight are both measured from it.
    /// </summary>
    public double Top { get; set; }

    public double MaxHeight { get; set; }

    public double TotalRowsHeight { get; private set; }

    public List<Row> ProducedRows
    {
      get
      {
        return this.producedRows;
      }
    }
    /// <summary>
    /// Resets only the counters and the running total; rows and spanCellsList are kept.
    /// </summary>
    internal void Init()
    {
      TotalRowsHeight = 0;
      curRowIndex = 0;
      curGroupIndex = 0;
    }
    /// <summary>
    /// The row height starts at its design height and only grows to fit single-row cells.
    /// ExpandedHeight also takes spanning cells into account. For example, with a design height of
    /// 5, single-row text heights of 4 and 7 and a spanning cell of 12, Height becomes 7 and
    /// ExpandedHeight becomes 12.
    /// </summary>
    internal void AddRow(Row newRow)
    {
      double minHeight = newRow.Height;
      double totalHeight = newRow.Height;
      
      List<Cell> spanCells = new List<Cell>();
      //如果是动态行高，则计算出所有应该行高
      if (!Engine.Instance.Template.PageSettings.IsFixedRowHeigt)
      {
        for (int i = 0; i < newRow.Cells.Count; i++)
        {
          Cell cell = newRow.Cells[i];
          cell.ColumnIndex = i;
          if (!cell.IsVisible)
            continue;

          double textHeigth = Engine.Instance.GetTextHeight(cell, device);

          if (cell.RowSpan < 2)
          {
            minHeight = Math.Max(minHeight, textHeigth);

            // Uses the running maximum, so a cell measured earlier can end up lower than the final
            // row height. CalcCellHeight raises it to the covered rows' height when the row is
            // produced.
            cell.Height = Math.Max(textHeigth, minHeight);

          }
          else
          {
            spanCells.Add(cell);
          }

          totalHeight = Math.Max(totalHeight, textHeigth);
        }
      }
      //生成保存行
      if (spanCells.Count > 0)
      {

        //在这里排序，先处理小的再处理大的行高
        spanCells.Sort((cell1, cell2) => { return cell1.RowSpan - cell2.RowSpan; });
        // Shorter spans are handled first. Because InitSpanCellHeight enlarges the last row a span
        // covers, the longer spans then see those enlarged rows.
        spanCellsList.Add(spanCells);
      }
      newRow.ExpandedHeight = totalHeight;
      newRow.Height = minHeight;

      // InitSpanCellHeight and CalcCellHeight find the rows a cell covers through cell.Row.Index,
      // so this value must equal the row's position in rows.
      newRow.Index = rows.Count;

      rows.Add(newRow);
      this.TotalRowsHeight += newRow.Height;
    }
    public IList<Row> GetRows
    {
      get
      {
        return rows;
      }
    }

    //端点填充式报表行高计算
    private void InitSpanCellHeight(Cell cell)
    {
      Row curRow = null;

      double totalHeight = 0;

      for (int i = 0; i < cell.RowSpan; i++)
      {
        //如果到达了底部
        if (cell.Row.Index + i >= rows.Count)
          continue;

        curRow = rows[cell.Row.Index + i];
        totalHeight += rows[cell.Row.Index + i].Height;

      }


      if (totalHeight < cell.Height && !curRow.FixedHeight)
      {
        curRow.Height += cell.Height - totalHeight;
      }
      else
        cell.Height = totalHeight;
    }

    private void InitSpanCellsHeight(List<Cell> spanCells)
    {
      for (int i = 0; i < spanCells.Count; i++)
      {
        InitSpanCellHeight(spanCells[i]);
      }
    }
    /// <summary>
    /// Must run after every row has been added, because a span can reach rows that are added later.
    /// </summary>
    internal void InitSpanRowsHeight()
    {
      for (int i = 0; i < spanCellsList.Count; i++)
      {
        InitSpanCellsHeight(spanCellsList[i]);
      }
    }
    /// <summary>
    /// curRowIndex is left alone, so production carries on from the previous page.
    /// </summary>
    internal void BeginProducePage(VirtualPage contentPage)
    {
      this.contentPage = contentPage;
      this.producedHeight = 0;
      this.lastProducedRow = null;
      producedRows.Clear();


    }

    /// <summary>
    /// Gives the cell at least the summed height of the rows it covers. It copies the row's Y, so
    /// the row must be positioned first.
    /// </summary>
    private void CalcCellHeight(Cell cell)
    {
      double cellHeight = 0;
      cell.Y = cell.Row.Y;
      for (int i = 0; i < cell.RowSpan; i++)
      {
        if (cell.Row.Index + i >= rows.Count)
          continue;

        Row rw = rows[cell.Row.Index + i];
        cellHeight += rw.Height;
      }

      cell.Height = Math.Max(cellHeight, cell.Height);
    }
    private Row ProduceRow(Row row)
    {

      // Set before the cells are sized, because CalcCellHeight copies this Y into each cell.
      row.Y = this.producedHeight + this.Top;

      for (int i = 0; i < row.Cells.Count; i++)
      {
        CalcCellHeight(row.Cells[i]);
      }

      Row lineRow = ProduceClone ? new Row(row) : row;
      // Only rows of the main detail band are marked as counting towards totals.
      if (bandKind == BandKind.PageDetail)
        lineRow.NeedAccountTotal = true;
      for (int i = 0; i < lineRow.Cells.Count; i++)
      {
        lineRow.Cells[i].PrepareGroupData(context);
      }
      this.producedRows.Add(lineRow);

      contentPage.AddElement(lineRow);

      this.producedHeight += row.Height;
      this.lastProducedRow = lineRow;
      return lineRow;
    }

    /// <summary>
    /// Places every row with no height check. Setting MaxHeight to double.MaxValue lets any later
    /// limit check pass. Because the indices are reset in the finally block, Eof reports false
    /// afterwards whenever rows exist.
    /// </summary>
    internal void ProduceAllRows()
    {
      curRowIndex = 0;
      curGroupIndex = 0;
      this.MaxHeight = double.MaxValue;
      try
      {
        for (int i = 0; i < rows.Count; i++)
        {
          if (null == ProduceRow(rows[i]))
            break;
        }
      }
      finally
      {
        curRowIndex = 0;
        curGroupIndex = 0;

      }
    }

    /// <summary>
    /// Same as ProduceAllRows, except that total rows are left out while detail data has not ended,
    /// unless totals are shown on every page.
    /// </summary>
    internal void ProduceAllRows(bool detailEof)
    {
      curRowIndex = 0;
      curGroupIndex = 0;
      this.MaxHeight = double.MaxValue;
      try
      {
        for (int i = 0; i < rows.Count; i++)
        {
          if (!IsProduceFooterRow(detailEof, rows[i]))////如果不显示详细数据结束行时，且不是脚部行时
            continue;

          if (null == ProduceRow(rows[i]))
            break;
        }
      }
      finally
      {
        curRowIndex = 0;
        curGroupIndex = 0;
      }
    }
    /// <summary>
    /// Returns false only when totals are not shown per page, detail data has not ended, and the
    /// row is a total row.
    /// </summary>
    private bool IsProduceFooterRow(bool detailEof, Row row)
    {
      if (!Engine.Instance.Template.PageSettings.IsShowTotalInPage)//不是每个分组都显示总计行
      {
        if (!detailEof && row.IsTotalRow)
          return false;
      }
      return true;
    }
    /// <summary>
    /// Places every consecutive row that shares the current row's DataRowIndex, so one data record
    /// spread over several template rows is never split across pages.
    /// </summary>
    private void ProduceOneDataRow()
    {
      int rowDataIndex = rows[curRowIndex].DataRowIndex;

      //计算分组序号
      if (this.bandKind == BandKind.PageDetail&&
        context.TemplatePage.GetIsAllowGrouping()
        )// 是主详细数据区
      {
        if(context.TemplatePage.IsShowGroupingTotalOnly)
        {
          // When only grouping totals are shown, each data row index is used directly as its group
          // index.
          curGroupIndex = rowDataIndex;
        }
        else
        {
          curGroupIndex = context.PageDetailData.GroupingIndexs.CalcGroupIndex(rowDataIndex);
        }

        context.CurProduceGroupIndex = curGroupIndex;
        contentPage.GroupIndex = curGroupIndex;
      }

      //生成一条数据行，以及跨行的数据行
      while (curRowIndex < rows.Count)
      {
        
        if (rowDataIndex != rows[curRowIndex].DataRowIndex)
          break;

        ProduceRow(rows[curRowIndex]);
        curRowIndex++;
      } 
    }

    /// <summary>
    /// The first record on a page is placed without a height check, because succRowInPage is still
    /// false. This way every page makes progress, even when a record is taller than MaxHeight.
    /// </summary>
    internal void ProducePageRows()
    {
      bool succRowInPage = false;

      //空报表内容
      if (rows.Count == 0)
      {
        //如果固定行数，并且不删除空行
        if (Engine.Instance.Template.PageSettings.IsFixedRowCount)
        {
          if (!Engine.Instance.Template.PageSettings.IsRemoveEmptyRows)
          {
            Band curBand = context.TemplatePage.Bands[bandKind];
            // With no data, MaxRowCount empty copies of each Row element in the band are produced.
            for (int i = 0; i < Engine.Instance.Template.PageSettings.MaxRowCount; i++)
            {
              for (int j = 0; j < curBand.Elements.Count; j++)
              {
                BandElement ele = curBand.Elements[j] as BandElement;
                if (ele is Row)
                {
                  Row curRow = ele as Row;
                  Row lineRow = new Row(curRow);
                  ProduceOneEmptyRow(lineRow);
                }
              }
            }
          }
        }
      }
      else //有报表内容 
      {
        while (true)
        {
          if (curRowIndex >= rows.Count)
          {
            //生成剩余的空白行，
            PeoduceFixedBlankRow();


            // Only account, overprint and distributing reports keep filling the page with empty
            // rows after the data has run out.
            if ((Engine.Instance.Template.ReportKind != ReportKind.AcountReport &&
             Engine.Instance.Template.ReportKind != ReportKind.OverprintReport) &&
             Engine.Instance.Template.ReportKind != ReportKind.DistributingReport)
              return;

            // Empty rows copy the layout of the last row. CanProduceNextEmptyRow refuses them
            // under a fixed row count, so they fill by height only.
            Row lineRow = new Row(rows[rows.Count - 1]);
            if (!CanProduceNextEmptyRow(lineRow))
            {
              return;
            }

            ProduceOneEmptyRow(lineRow);
            succRowInPage = true;
          }
          else
          {
            if (succRowInPage)
            {
              if (!CanProduceNextDataRow())
              {
                PeoduceFixedBlankRow();
                return;
              }

            }
            ProduceOneDataRow();
            succRowInPage = true;
          }

        }
      }
    }
    /// <summary>
    /// 生成详细数据结束行
    /// </summary>
    /// <param name="startIndex">开始行号</param>
    /// <returns>
    /// 返回结束的行号，报表不记录
    /// 当报表内容生成详细数据是，进行行偏移量的计算
    /// </returns>
    internal int ProduceFooterRows(int startIndex, bool detailEof)
    {
      curRowIndex = startIndex;
      while (curRowIndex < rows.Count)
      {
        if (!IsProduceFooterRow(detailEof, rows[curRowIndex]))////如果不显示详细数据结束行时，且不是脚部行时
        {
          curRowIndex++;
          continue;
        }

        //先修改成两位的值，在比较
        double finalHeigh = Math.Round(rows[curRowIndex].Height + this.producedHeight + this.Top, 2);
        double maxHeigh = Math.Round(Top + MaxHeight, 2);
        if (finalHeigh.IsLessThanOrClose(maxHeigh))
        {
          ProduceRow(rows[curRowIndex]);
          curRowIndex++;
        }

        else
          return curRowIndex;
      }

      return curRowIndex;
    }

    /// <summary>
    /// 生成固定行数据的空行
    /// </summary>
    private void PeoduceFixedBlankRow()
    {
      Band bnd = context.TemplatePage.Bands[bandKind];
      if (Engine.Instance.Template.PageSettings.IsFixedRowCount)
      {
        if (!Engine.Instance.Template.PageSettings.IsRemoveEmptyRows)
        {
          int nNumber = Convert.ToInt32(producedRows.Count / bnd.Elements.Count);

          if ((nNumber % Engine.Instance.Template.PageSettings.MaxRowCount) != 0)
          {
            int end = Engine.Instance.Template.PageSettings.MaxRowCount - (nNumber % Engine.Instance.Template.PageSettings.MaxRowCount);

            for (int j = 0; j < end; j++)
            {

              for (int i = 0; i < bnd.Elements.Count; i++)
              {
                BandElement ele = bnd.Elements[i] as BandElement;
                if (ele is Row)
                {
                  Row curRow = ele as Row;
                  Row lineRow = new Row(curRow);
                  ProduceOneEmptyRow(lineRow);

                }
              }
            }
          }
        }
      }
    }
    /// <summary>
    /// Always false under a fixed row count. Otherwise it checks whether one more row still fits
    /// within the page limit.
    /// </summary>
    private bool CanProduceNextEmptyRow(Row row)
    {
      if (Engine.Instance.Template.PageSettings.IsFixedRowCount)
        return false;

      int rowDataIndex = row.DataRowIndex;

      double curSpanRaw = row.Height;
      double finalHeigh = Math.Round(curSpanRaw + this.producedHeight + this.Top, 2);
      double maxHeigh = Math.Round(Top + MaxHeight, 2);
      return finalHeigh.IsLessThanOrClose(maxHeigh);
    }

    /// <summary>
    /// Places a copy of the row with every cell's text cleared and DataRowIndex set to curRowIndex.
    /// </summary>
    private void ProduceOneEmptyRow(Row row)
    {
      row.Y = this.producedHeight + this.Top;

      for (int i = 0; i < row.Cells.Count; i++)
      {
        CalcCellHeight(row.Cells[i]);
      }

      Row lineRow = new Row(row);
      for (int i = 0; i < lineRow.Cells.Count; i++)
      {
        lineRow.Cells[i].Text = null;
      }
      lineRow.DataRowIndex = curRowIndex;
      this.producedRows.Add(lineRow);
      contentPage.AddElement(lineRow);

      this.producedHeight += lineRow.Height;

      this.lastProducedRow = lineRow;
    }

    /// <summary>
    /// Returns false when the group changes on a group-rendered detail page, which ends the page.
    /// With dynamic heights, the whole record must fit. With a fixed count, for example MaxRowCount
    /// 10: a count of 5 passes, 10 stops, and 15 passes because 15 % 10 is 5.
    /// </summary>
    private bool CanProduceNextDataRow()
    {
      Row curRow = rows[curRowIndex];
      int rowDataIndex = curRow.DataRowIndex;

        if (bandKind == BandKind.PageDetail && context.IsRenderGroupPage)
        {

          int curGroupIndex = context.PageDetailData.GroupingIndexs.CalcGroupIndex(rowDataIndex);

          //如果不是相同的分组，输出页脚行
          if (curGroupIndex != this.curGroupIndex)
          {
            return false;

          }
        }

      if (!Engine.Instance.Template.PageSettings.IsFixedRowCount)
      {
        double prdHeight = GetProducingHeight(rowDataIndex);
        //把高度精度化到2位,考虑到行高的计算一般不会超过2位
        double finalHeigh = Math.Round(prdHeight + producedHeight + Top, 2);
        double maxHeigh = Math.Round(Top + MaxHeight, 2);
        return finalHeigh.IsLessThanOrClose(maxHeigh);
      }
      else
      {
        Band bnd = context.TemplatePage.Bands[bandKind];
        int nNumber = Convert.ToInt32(producedRows.Count / bnd.Elements.Count);
        return Engine.Instance.Template.PageSettings.MaxRowCount > nNumber ||
        (nNumber % Engine.Instance.Template.PageSettings.MaxRowCount) != 0;
      }
    }

    /// <param name="dataRowIndex">当前行的行号</param>
    private double GetProducingHeight(int dataRowIndex)
    {
      double totalHeight = 0;
      for (int i = curRowIndex; i < rows.Count; i++)
      {
        if (dataRowIndex != rows[i].DataRowIndex)//不是同一行数据的继续
          break;

        totalHeight += rows[i].Height;
      }
      return totalHeight;
    }

    internal void EndProducePage()
    {

    }

    /// <summary>
    /// True once every template row has been placed.
    /// </summary>
    internal bool Eof()
    {
      return curRowIndex >= rows.Count;
    }
  }
}
