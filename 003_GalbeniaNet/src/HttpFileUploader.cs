using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using Galbenia.Collections;
using Galbenia.Serialization.Json;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Net
{
    /// <summary>
    /// Submits files with the other arguments of a web method as one multipart/form-data POST to
    /// the method's address: each file as a file part named after its data field, each other
    /// argument as a field holding its value as JSON. The answer is the method's result as JSON.
    /// </summary>
    public class HttpFileUploader<T>
    {
        private readonly string url;
        private readonly IList<UploadFileInfo> files;
        private readonly IHashObject parameters;
        private readonly int timeout;
        private readonly WebServiceSucceedEventHandler<T> onSuccess;
        private readonly UIElement owner;

        /// <summary>
        /// owner is the control that submits, on whose thread the result is handed on; timeout is in
        /// seconds. There is no failure callback (FileUpload.Submit takes none): an error goes to
        /// WebServiceProxy.HandleError.
        /// </summary>
        public HttpFileUploader(UIElement owner, string url, IList<UploadFileInfo> files, IHashObject parameters, int timeout, WebServiceSucceedEventHandler<T> onSuccess)
        {
            this.owner = owner;
            this.url = url;
            this.files = files;
            this.parameters = parameters;
            this.timeout = timeout;
            this.onSuccess = onSuccess;
        }

        /// <summary>
        /// Starts the upload and returns at once; the result or error is handed on through the
        /// owner's dispatcher, as HttpMultiFileUploader does.
        /// </summary>
        public void Upload()
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                T result = default(T);
                Exception error = null;
                try
                {
                    result = JavaScriptSerializer.CreateInstance().Deserialize<T>(this.Send());
                }
                catch (Exception ex)
                {
                    error = ex;
                }

                Action complete = delegate
                {
                    if (error != null)
                    {
                        WebServiceProxy.HandleError(error);
                    }
                    else if (this.onSuccess != null)
                    {
                        this.onSuccess(result);
                    }
                };
                this.owner.Dispatcher.BeginInvoke(complete);
            });
        }

        private string Send()
        {
            string boundary = "----------" + Guid.NewGuid().ToString("N");
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(this.url));
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            if (this.timeout > 0)
            {
                request.Timeout = this.timeout * 1000;
            }
            WebServiceProxy.InitClientType(request.Headers);

            using (Stream stream = request.GetRequestStream())
            {
                if (this.parameters != null)
                {
                    foreach (KeyValuePair<string, object> item in this.parameters)
                    {
                        WriteText(stream, string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}\r\n",
                            boundary, item.Key, JavaScriptSerializer.SerializeInternal(item.Value)));
                    }
                }

                foreach (UploadFileInfo file in this.files)
                {
                    WriteText(stream, string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\nContent-Type: application/octet-stream\r\n\r\n",
                        boundary, file.DataField, file.Name));
                    if (file.File != null)
                    {
                        using (FileStream content = file.File.OpenRead())
                        {
                            content.CopyTo(stream);
                        }
                    }
                    WriteText(stream, "\r\n");
                }
                WriteText(stream, "--" + boundary + "--\r\n");
            }

            string clientCache;
            return WebServiceProxy.ReadResponse(request, out clientCache);
        }

        private static void WriteText(Stream stream, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }
    }
}
