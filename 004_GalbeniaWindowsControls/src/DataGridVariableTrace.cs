/*
 * Records a bounded, test-only history of value changes for one data grid, each with its time, old
 * and new values and a stack trace. PushTrace adds entries and clears the cached text; GetTrace
 * drains the queue into that cache.
 */
namespace Galbenia.Windows.Controls
{
	using Galbenia.Windows.Common;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Text;

	/// <summary>
	/// 记录表格变量变化的调用轨迹（仅在表格测试时启用）
	/// </summary>
	internal class DataGridVariableTrace
	{
		private DataGrid targetDataGrid;

		private Queue<string> traceStack = new Queue<string>();

		private StringBuilder sbuilder = new StringBuilder();

		public DataGridVariableTrace(DataGrid dataGrid)
		{
			this.targetDataGrid = dataGrid;
		}


		public void Clear()
		{
			this.traceStack.Clear();
			this.sbuilder.Clear();
		}


		public void PushTrace(object oldValue, object newValue)
		{
			if (!DebugUtils.IsDataGridTesting)
				return;

			// History is capped at 30 entries, so the 31st push drops the oldest one.
			if (this.traceStack.Count >= 30)
				this.traceStack.Dequeue();

			string values = string.Format("time={0}  oldValue={1}   newValue={2}",
				DateTime.Now, oldValue, newValue);
			this.traceStack.Enqueue(string.Format("{0}\r\n{1}\r\n",
				values, new StackTrace().ToString()));
			this.sbuilder.Clear();
		}


		public string GetTrace()
		{
			// The text is built only when empty, and building it drains the queue, so later calls
			// return this cached text until PushTrace or Clear resets it.
			if (this.sbuilder.Length == 0)
			{
				this.sbuilder.Append(string.Format("\r\nDataGridName={0}\r\n", this.targetDataGrid.Name));
				while (this.traceStack.Count > 0)
				{
					this.sbuilder.Append(string.Format("{0}\r\n", this.traceStack.Dequeue()));
				}
			}
			return this.sbuilder.ToString();
		}
	}
}
