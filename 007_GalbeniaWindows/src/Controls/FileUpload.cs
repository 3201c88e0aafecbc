/*
 * Submits a form's data together with chosen files to a web method of the form's service. Submit
 * saves the form into a hash of parameters and moves every UploadFileInfo value out of that hash
 * into a file list. It then passes the files, the remaining parameters, the method URL and Timeout
 * to an HttpFileUploader, which reports through the success callback.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Threading;

using Galbenia.Collections;
using Galbenia.Net;
using Galbenia.Windows.Common;
using Galbenia.Windows.Data;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
    public class FileUpload : ContentControl
    {
        /// <summary>
        /// Default Timeout handed to the uploader; its unit is whatever HttpFileUploader expects.
        /// </summary>
        private int timeout = 600;

        public string WebMethod { get; set; }

        public void Submit<T>(WebServiceSucceedEventHandler<T> onSuccess)
        {
            string webMethod = this.WebMethod;
            if (String.IsNullOrEmpty(webMethod))
            {
                // WebMethod must be set before Submit, since it names the service method whose URL
                // receives the upload.
                throw new MissingPropertyException("WebMethod");
            }

            // 1. 取得最顶层的窗体
            Form form = UIUtils.GetForm(this);

            // 2. 提交窗体，使窗体中的输入数据生效
            HashObjectDataController dataController = new HashObjectDataController();
            form.SaveData(this, dataController, true, true);

            // 3. 参数包含上传的文件
            IHashObject webMethodParams = dataController.DataSource;

            // 4. 清除上传文件对应参数
            IList<UploadFileInfo> files = new List<UploadFileInfo>();
            // Files are gathered first and removed in a second loop so the parameter collection is
            // not changed while it is being enumerated; each file keeps its key as DataField.
            foreach (KeyValuePair<string, object> item in webMethodParams)
            {
                object value = item.Value;
                if (value is UploadFileInfo)
                {
                    UploadFileInfo file = (UploadFileInfo)value;
                    file.DataField = item.Key;
                    files.Add(file);
                }
            }
            foreach (UploadFileInfo item in files)
            {
                webMethodParams.Remove(item.DataField);
            }

            // 得到当前窗体的 WebMethod URL
            WebServiceProxy webServiceProxy = form.Service;
            string url = webServiceProxy.GetMethodUrl(webMethod);

            // 7. 开始上传
            HttpFileUploader<T> uploader = new HttpFileUploader<T>(this, url,
                files, webMethodParams, this.Timeout, onSuccess);
            uploader.Upload();
        }

        public int Timeout
        {
            get { return this.timeout; }
            set { this.timeout = value; }
        }
    }
}
