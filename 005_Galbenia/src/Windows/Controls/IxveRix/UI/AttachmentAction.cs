/*
 * Drives the attachment dialog: lists, adds, deletes, edits comments on, opens and saves files
 * attached to an owner record through AttachmentServiceProxy. Initialize either creates a
 * temporary Guid for an owner with no id yet, reporting it through the onSaved callback, or loads
 * the existing attachments into the grid. The handlers read the selected grid row by cell position
 * (cell 0 holds the guid, cell 3 the file name) and, after each service call succeeds, rebuild the
 * grid's PagerDataSource and refresh it, keeping the grid's local list in step with the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using Galbenia.Collections;
using Galbenia.Net;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;
using Galbenia.Common;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    using Galbenia.Windows.Gaml;
    using Galbenia.IxveRix.UI.Proxy;
    using System.ComponentModel;
    using System.Windows;
    using System.IO.IsolatedStorage;

    public class AttachmentAction : PageAction<AttachmentForm, AttachmentServiceProxy>
    {
        private const string STRING_COMMENT = "comment";

        private const string STRING_GUID    = "guid";

        private const string STRING_CONTENT = "content";

        /// <summary>
        /// ownerId and tempGuid together identify whose attachments are shown; new attachments
        /// carry both.
        /// </summary>
        private object ownerId;

        private XWAttachmentSavedEventHandler onSaved;

        private Guid tempGuid;

        /// <summary>
        /// Stays empty here, so every new attachment starts with an empty comment.
        /// </summary>
        private string comment = "";

        internal AttachmentAction(Guid tempGuid,object ownerId,XWAttachmentSavedEventHandler onSaved)
        {
            this.tempGuid = tempGuid;
            this.ownerId = ownerId;
            this.onSaved = onSaved;
        }

        public override void Initialize()
        {
            base.Initialize();

            // A null or empty owner id with no temporary Guid means nothing can be stored yet, so
            // a fresh Guid is created instead of querying the server.
            if ((ownerId == null || string.IsNullOrEmpty(ownerId.ToString()))
                 && tempGuid == Guid.Empty)
            {
                tempGuid = Guid.NewGuid();
                onSaved.Invoke(tempGuid);//附件保存时间.
            }
            else
                this.Service.ReadAttachmentByOwner(ownerId,tempGuid.ToString(),
                (list) =>
                {
                    // The returned items are copied into a HashObjectList so later add, delete and
                    // update callbacks can change the grid's source as an IHashObjectList.
                    IHashObjectList inList = new HashObjectList();
                    foreach (HashObject hash in list)
                        inList.Add(hash);
                    this.Form.grid.PagerDataSource = inList;
                    this.Form.grid.Refresh(list);

                });
        }

        internal void DoAddAttachment(object sender,EventArgs e)
        {

            OpenFileDialog open = new OpenFileDialog();
            open.Multiselect = false;//单文件上传.

            IHashObject hashData;

            if (open.ShowDialog()==true)
            {
                // Builds the attachment from the chosen file, read whole into memory, with a new
                // guid and the current tempGuid as owner guid.
                hashData = CreateHashObject(open);

                this.Service.AddAttachment(hashData,
                    (hash) =>
                    {
                        // Falls back to a new list when the grid has no source yet, so the first
                        // upload still shows up.
                        IHashObjectList inList = (Form.grid.PagerDataSource as IHashObjectList) ?? new HashObjectList();//将附件的集合返回给控件显示

                        inList.Add(hash);

                        Form.grid.PagerDataSource=inList;
                        Form.grid.Refresh(inList);
                    });//保存附件（包括文件和实体）
            }
        }

        internal void DoDeleteAttachment(object sender,EventArgs e)
        {
            if (!this.CheckEnableHandler()) return;

            Galbenia.Windows.Common.MessageBox.Confirm(string.Format("确定要删除附件[{0}]吗?",
                ((Form.grid.SelectedRow.Cells[3] as ContentControl).Content as TextBlock).Text),
                (result) =>
                {
                    if (result == true)
                    {
                        this.Service.DeleteAttachment(((Form.grid.SelectedRow.Cells[0] as ContentControl).Content as TextBlock).Text,
                            delegate()
                            {
                                // Removes the entry at the selected row index after the server
                                // confirms, so the local list order must match the grid's row
                                // order.
                                IHashObjectList inList = (IHashObjectList)Form.grid.PagerDataSource ?? new HashObjectList();
                                (inList as List<IHashObject>).RemoveAt(Form.grid.SelectedRow.Index);
                                Form.grid.PagerDataSource = inList;
                                Form.grid.Refresh(inList);

                            });
                    }

                });
        }

        internal void DoUpdateAttachment(object sender,EventArgs e)
        {
            IHashObject item = this.GetHashObjectFromGrid();
            if (item == null) return;
            UpdateAttachmentCommentAction action = new UpdateAttachmentCommentAction();
            //设置修改备注的默认值为选择单元格中的备注信息
            action.NewComment=item[STRING_COMMENT].ToString();
            action.ExecuteModal();
            // UpdateFormOk is attached as the Ok handler; it rebuilds the row item from the grid
            // and sends it with the new comment.
            action.Form.Ok += new EventHandler<CancelEventArgs>(this.UpdateFormOk);
        }

        private void UpdateFormOk(object obj, CancelEventArgs t)
        {
            IHashObject item = this.GetHashObjectFromGrid();
            // Walks from the sender form to its action to read the NewComment the user entered.
            string comment = ((UpdateAttachmentCommentAction)((UpdateAttachmentCommentForm)((Form)obj)).Action).NewComment;

            // The item holds every grid column as text, so the whole row is sent back, not just
            // the comment.
            item[STRING_COMMENT] = comment;
            Service.UpdateAttachment(item,UpdateAttachmentSuccess);
        }

        private void UpdateAttachmentSuccess(IHashObject hash)
        {
            IHashObjectList inList = (IHashObjectList)Form.grid.PagerDataSource ?? new HashObjectList();

            foreach (IHashObject item in inList)
            {
                // Rows are matched by guid; the server's returned item is inserted at the old
                // position and the old one removed, keeping row order.
                if (Object.Equals(item[STRING_GUID], hash[STRING_GUID]))
                {
                    inList.Insert(inList.IndexOf(item), hash);
                    inList.Remove(item);
                    break;
                }
            }
            Form.grid.PagerDataSource = inList;
            Form.grid.Refresh(inList);
        }



        internal void DoOpenAttachment(object sender,EventArgs e)
        {
            if (!CheckEnableHandler()) return;
            string guid = (((Form.grid.SelectedRow.Cells[0] as ContentControl).Content) as TextBlock).Text;//附件的GUID

            // The download page receives the guid as a query string, prefixed with
            // BrowserUtils.SitePath.
            string url =
                string.Format("{0}_XW/UI/AttachmentDownload.gspx?guid={1}",
                BrowserUtils.SitePath,
                guid);
            BrowserUtils.Navigate(url);
        }

        internal void DoSaveAttachment(object sender,EventArgs e)
        {
            if (!this.CheckEnableHandler()) return;
            SaveFileDialog save = new SaveFileDialog();
            // The default extension is taken from the file name shown in cell 3 of the selected
            // row.
            save.DefaultExt = Path.GetExtension(((Form.grid.SelectedRow.Cells[3] as ContentControl).Content as TextBlock).Text);
            save.Filter = string.Format("*.{0} | *.{0}", save.DefaultExt);
            if (save.ShowDialog() == true)
            {
                this.Service.ReadAttachmentByGuid((((Form.grid.SelectedRow.Cells[0] as ContentControl).Content) as TextBlock).Text, (data) =>
                {
                    if (string.IsNullOrEmpty(save.SafeFileName)) return;
                    // The content arrives as an array of objects, each turned into one byte by
                    // GetByteArray before being written to the chosen file.
                    byte[] byteArray = GetByteArray((object[])data[STRING_CONTENT]);
                    StreamWriter reader = new StreamWriter(save.OpenFile(), System.Text.Encoding.UTF8);
                    reader.BaseStream.Write(byteArray, 0, byteArray.Length);
                    reader.BaseStream.Flush();
                    reader.BaseStream.Close();
                });
            }
        }

        internal void DoClose(object sender,EventArgs e)
        {
            Form.Close();
        }


        /// <summary>
        /// 根据OpenFileDialog对象创建一个附件的实体
        /// </summary>
        /// <param name="open"></param>
        /// <returns></returns>
        private IHashObject CreateHashObject(OpenFileDialog open)
        {
            string guid = Guid.NewGuid().ToString();
            byte[] content = this.GetFileStream(open.File.OpenRead());
            return this.GetHashObject(
                    guid,
                    tempGuid.ToString(),
                    content,
                    open.File.Name,
                    comment);
        }
        /// <summary>
        /// 根据载体从网格中抓取选中行的实体
        /// </summary>
        /// <returns></returns>
        private IHashObject GetHashObjectFromGrid()
        {
            // Returns null when no usable row is selected; DoUpdateAttachment stops on that.
            if (!CheckEnableHandler()) return null;
            IHashObject item = new HashObject();
            // Each column name becomes a key holding that cell's text; later lookups of "comment"
            // and "guid" rely on the grid having columns with those names.
            for (int i = 0; i < Form.grid.Columns.Count; i++)
            {
                item[Form.grid.Columns[i].ColumnName] = (((Form.grid.SelectedRow.Cells[i] as ContentControl).Content) as TextBlock).Text;
            }
            return item;

        }

        private IHashObject GetHashObject(string guid, string ownerGuid, byte[] content, string fileName,string comment)
        {
            IHashObject item = new HashObject();

            item[STRING_GUID] = guid;
            item["ownerguid"] = ownerGuid;
            item["ownerid"] = ownerId;
            item[STRING_CONTENT] = content;
            item["filename"] = fileName;
            item[STRING_COMMENT] = comment;

            return item;
        }

        /// <summary>
        /// 从文件流中获取byte数组
        /// </summary>
        /// <param name="fileStream"></param>
        /// <returns></returns>
        private byte[] GetFileStream(FileStream fileStream)
        {
            // The buffer is sized to the whole file and filled with one Read call.
            byte[] byteArr = new byte[fileStream.Length];
            fileStream.Read(byteArr, 0, (int)fileStream.Length);//获取文件流数据
            return byteArr;
        }
        private bool CheckEnableHandler()
        {
            // A handler may act only when a row is selected and the grid has data.
            if (Form.grid.SelectedRow == null || Form.grid.DataSource == null || Form.grid.DataSource.Count == 0) return false;
            if (Form.grid.DataSource.Count < Form.grid.SelectedRow.Index) return false;
            return true;
        }
        /// <summary>
        /// 将object的数组转换成对应字节的Byte数组
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private byte[] GetByteArray(object[] obj)
        {
            byte[] byteArray = new byte[obj.Length];
            for (int i = 0; i < obj.Length; i++)
            {
                // Each element's text is parsed as a byte, so every value must lie in 0 to 255 or
                // byte.Parse throws.
                byteArray[i] = byte.Parse(obj[i].ToString());
            }
            return byteArray;
        }
        
        public AttachmentAction(AttachmentForm form) : base(form)
        {
        }

        public AttachmentAction()
        {
        }
        
        protected override AttachmentForm CreateForm(
        )
        {
            // The form layout is loaded from the Attachment.gaml resource path.
            return GamlReader.LoadForm<AttachmentForm>("IxveRix/UI/Attachment.gaml"
            );
        }
    }
}
