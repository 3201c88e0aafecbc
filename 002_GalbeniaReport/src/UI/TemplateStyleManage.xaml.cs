/*
 * Style manager dialog that works on its own TemplateInfo filled from the store's style list. The
 * constructor also records each style's name by position. Deletes and renames act on the dialog's
 * list. OK replaces the store's list with that list, and Cancel writes the recorded names back
 * onto the store's entries by position. Index 0 is the basic style, which can be neither deleted
 * nor renamed, and the delete button is enabled only for later entries.
 */
using System;
using System.Collections.Generic;

using Galbenia.Report.Elements;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;

namespace Galbenia.Report.UI
{
    public partial class TemplateStyleManage : Form
	{
		private FileTemplateStore fileTemplateStore;

		/// <summary>
		/// Style names as they were when the dialog opened, put back on Cancel.
		/// </summary>
		private List<string> originalStyleNames = new List<string>();

        public TemplateStyleManage(FileTemplateStore fileTemplateStore)
		{
			this.InitializeComponent();

            // A separate list lets deletions stay out of the store until OK is pressed.
            this.templateInfo = new TemplateInfo();
            this.templateInfo.Styles.AddRange(fileTemplateStore.TemplateInfo.Styles);
            foreach (TemplateStyleInfo ps in fileTemplateStore.TemplateInfo.Styles)
                this.originalStyleNames.Add(ps.StyleName);

            this.fileTemplateStore = fileTemplateStore;
            this.DataBind(0);
        }

		private TemplateInfo templateInfo;
        
		/// <summary>
		/// Rebuilds the list from the dialog's styles, with each row showing the display name and
		/// holding the style object as its value. It then selects selectIndex and runs
		/// Styles_Change so the delete button matches the selection.
		/// </summary>
		private void DataBind(int selectIndex)
		{
            // 绑定样式列表
            this.Styles.Items.Clear();
            Galbenia.Collections.IHashObjectList ds = new Galbenia.Collections.HashObjectList();
            foreach (TemplateStyleInfo ps in this.TemplateInfo.Styles)
			{
				Galbenia.Collections.HashObject row = new Galbenia.Collections.HashObject();
				row["Text"] = ps.StyleDisplayName;
				row["Value"] = ps;
                ds.Add(row);
			}

            this.Styles.DataTextField = "Text";
            this.Styles.DataValueField = "Value";
            this.Styles.DataSource = ds;
			
			// 选择当前行
            if (selectIndex >= 0 && selectIndex < ds.Count)
			{
                this.Styles.SelectedIndex = selectIndex;
				this.Styles_Change(null, null);
			}
		}

		private bool CheckIndexStyleExists(int index)
		{
            bool flag = index >= 0 && index < this.TemplateInfo.Styles.Count;
            return flag;
		}

        /// <summary>
		/// 样式选择发生改变
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Styles_Change(object sender, EventArgs e)
		{
            int index = this.Styles.SelectedIndex;
			// Index 0 is the basic style, so delete is enabled only for indices above 0.
			if(index > 0)
			{
				btnDelete.IsEnabled = true;
			}
			else
			{
				btnDelete.IsEnabled = false;
			}
		}


		#region 按钮事件
		private void Delete_Click(object sender, EventArgs e)
		{
			int index = this.Styles.SelectedIndex;
			if(index == 0)
			{
				//基本样式不应允许删除
                //否则再打开的时候没有基本样式，会报找不到样式的错误
				MessageBox.Show("基本样式不可删除！");
				return;
			}
			else if(index == -1)
			{
				// With no selection, this throws rather than showing a message.
				throw new Exception("请选择样式");
			}

            // This guards against a selection that no longer matches the dialog's list.
            if (!CheckIndexStyleExists(index))
                return;
            
			this.TemplateInfo.Styles.RemoveAt(index);
			// After a delete, the first style is selected again.
			this.DataBind(0);
		}

		private void Rename_Click(object sender, EventArgs e)
        {
            int index = this.Styles.SelectedIndex;

			if(index == -1)
			{
				throw new Galbenia.Common.AbortException("请选择样式");
			}

			if(index == 0)
			{
				throw new Galbenia.Common.AbortException("【基本样式】在升级安装时会被覆盖，不允许重命名");
			}

            if (!CheckIndexStyleExists(index))
                return;

            // The prompt reports its answer through the callback. A null answer returns without a
            // message, while an empty one shows an error.
            MessageBox.Prompt("请输入新的样式名称", this.templateInfo.Styles[index].StyleName,false,
                delegate(string newName)
                {
                    if (newName == null)
                    {
                        return;
                    }

                    if (string.IsNullOrEmpty(newName))
                    {
                        MessageBox.Show("样式名称不能为空!");
                        return;
                    }
                    
                    // The message treats a failed CheckCanRename as a name already used by another
                    // style.
                    if (!templateInfo.Styles.CheckCanRename(index, newName))
                    {
                        MessageBox.Show("已经存在同名的样式，无法重命名。");
                        return;
                    }
                    
                    // After a rename, the list is rebuilt and the first entry is selected.
                    this.templateInfo.Styles[index].StyleName = newName;
                    this.DataBind(0);
                });
		}


		#region 命令实现
		private void OK_Click(object sender, EventArgs e)
		{
            // The store's list is cleared and refilled, so deletions made in the dialog take
            // effect only here.
            this.fileTemplateStore.TemplateInfo.Styles.Clear();
            this.fileTemplateStore.TemplateInfo.Styles.AddRange(this.TemplateInfo.Styles);
            this.DoOk();
        }

		private void Cancel_Click(object sender, EventArgs e)
		{
            // Names are restored by position, one per recorded original name.
            for (int i = 0; i < this.originalStyleNames.Count; i++)
                this.fileTemplateStore.TemplateInfo.Styles[i].StyleName = this.originalStyleNames[i];
            this.Close();
		}
		#endregion
		#endregion

        #region 属性
        public TemplateInfo TemplateInfo
        {
            get { return this.templateInfo; }
        }
        #endregion
        
    }
}
