using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using Galbenia.Collections;
using Galbenia.Common;
using Galbenia.Serialization.Json;
using Galbenia.Windows.Common;

namespace Galbenia.Net
{
    /// <summary>
    /// Client of one .ajax web service of the site. A method is called by POSTing its arguments,
    /// a JSON object keyed by parameter name, to site root + Path + "/" + method name; the answer
    /// is the result as JSON. Invoke&lt;T&gt;(method, params) waits for the answer and returns it;
    /// the overloads with callbacks return at once and report through onSuccess or onFailure.
    /// </summary>
    public class WebServiceProxy
    {
        /// <summary>
        /// Header that tells the site the request comes from this client rather than a page.
        /// </summary>
        private const string ClientTypeHeader = "X-Client-Type";

        private const string ClientType = "Silverlight";

        /// <summary>
        /// Client caches (ClientSettings' registered consumers): each call sends the version the
        /// client holds of every cache, 0 for none, as a JSON object keyed by cache key; the site
        /// answers the caches whose version differs in the response header, as a JSON object of
        /// key => { "version", "data" } with non-ASCII characters escaped as \uXXXX.
        /// </summary>
        private const string ClientCacheVersionsHeader = "X-Client-Cache-Versions";

        private const string ClientCacheHeader = "X-Client-Cache";

        private readonly string path;

        /// <summary>
        /// Requests still running, so that Abort can stop them.
        /// </summary>
        private readonly List<HttpWebRequest> pendingRequests = new List<HttpWebRequest>();

        /// <summary>
        /// Raised by Abort: a call started before it reports nothing.
        /// </summary>
        private int abortCount;

        private object waitingParent;
        private string waitingText;
        private bool waitingOverlay;
        private bool hideWaitingOnComplete;

        public WebServiceProxy(string path)
        {
            this.path = path;
            this.EnableShowWaiting = true;
        }

        /// <summary>
        /// User-interface side of every proxy; set by the UI layer. Without it nothing is shown.
        /// </summary>
        public static IWebServiceProgressor Progressor { get; set; }

        /// <summary>
        /// Path of the service below the site root, e.g. "Galbenia.Web/Galbenia.Web.Script.DataService.ajax".
        /// </summary>
        public string Path
        {
            get { return this.path; }
        }

        public IWebServiceProxyOwningForm OwningForm { get; set; }

        /// <summary>
        /// Identifies the page request whose server-side state the calls use; sent with each call.
        /// </summary>
        public string RequestId { get; set; }

        /// <summary>
        /// Covers the owning form with the waiting indicator while an asynchronous call runs.
        /// </summary>
        public bool AutoDisableOwningForm { get; set; }

        /// <summary>
        /// Whether the waiting indicator set by InitShowWaiting is shown while a call runs.
        /// </summary>
        public bool EnableShowWaiting { get; set; }

        /// <summary>
        /// Full address of a method of this service, with the request id when there is one.
        /// </summary>
        public string GetMethodUrl(string methodName)
        {
            string url = BrowserUtils.ConvertUrl("~/" + this.path) + "/" + methodName;
            if (!string.IsNullOrEmpty(this.RequestId))
            {
                url = BrowserUtils.AddUrlParam(url, "__RequestId", this.RequestId);
            }
            return url;
        }

        #region Invoke

        /// <summary>
        /// Calls the method and waits for its result; an error is thrown to the caller.
        /// </summary>
        public T Invoke<T>(string methodName, IHashObject parameters)
        {
            HttpWebRequest request = this.CreateRequest(methodName);
            string clientCache;
            string text = Send(request, JavaScriptSerializer.SerializeInternal(parameters ?? new HashObject()), out clientCache);
            SetClientCacheData(clientCache);
            return JavaScriptSerializer.CreateInstance().Deserialize<T>(text);
        }

        /// <summary>
        /// Calls the method without waiting; an error goes to HandleError.
        /// </summary>
        public void Invoke(string methodName, IHashObject parameters)
        {
            this.Invoke(methodName, parameters, null, null);
        }

        public void Invoke(string methodName, IHashObject parameters, WebServiceSucceedEventHandler onSuccess)
        {
            this.Invoke(methodName, parameters, onSuccess, null);
        }

        public void Invoke(string methodName, IHashObject parameters, WebServiceSucceedEventHandler onSuccess, WebServiceFailedEventHandler onFailure)
        {
            this.InvokeAsync<object>(methodName, parameters, delegate(object result)
            {
                if (onSuccess != null)
                {
                    onSuccess();
                }
            }, onFailure);
        }

        public void Invoke<T>(string methodName, IHashObject parameters, WebServiceSucceedEventHandler<T> onSuccess)
        {
            this.Invoke<T>(methodName, parameters, onSuccess, null);
        }

        /// <summary>
        /// Calls the method without waiting. The result, decoded to T, goes to onSuccess; an error
        /// goes to onFailure, or to HandleError when there is none.
        /// </summary>
        public void Invoke<T>(string methodName, IHashObject parameters, WebServiceSucceedEventHandler<T> onSuccess, WebServiceFailedEventHandler onFailure)
        {
            this.InvokeAsync<T>(methodName, parameters, delegate(T result)
            {
                if (onSuccess != null)
                {
                    onSuccess(result);
                }
            }, onFailure);
        }

        /// <summary>
        /// Sends the request on a pool thread. The callbacks run on the SynchronizationContext
        /// current at the call when there is one, else on the thread that completed the request.
        /// </summary>
        private void InvokeAsync<T>(string methodName, IHashObject parameters, Action<T> onSuccess, WebServiceFailedEventHandler onFailure)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            HttpWebRequest request = this.CreateRequest(methodName);
            string body = JavaScriptSerializer.SerializeInternal(parameters ?? new HashObject());
            int abortCountAtStart = this.abortCount;

            lock (this.pendingRequests)
            {
                this.pendingRequests.Add(request);
            }
            this.BeginWaiting();

            ThreadPool.QueueUserWorkItem(delegate
            {
                T result = default(T);
                Exception error = null;
                string clientCache = null;
                try
                {
                    result = JavaScriptSerializer.CreateInstance().Deserialize<T>(Send(request, body, out clientCache));
                }
                catch (Exception ex)
                {
                    error = ex;
                }

                lock (this.pendingRequests)
                {
                    this.pendingRequests.Remove(request);
                }

                SendOrPostCallback complete = delegate
                {
                    if (this.abortCount != abortCountAtStart)
                    {
                        return;
                    }

                    this.EndWaiting();
                    if (error == null)
                    {
                        SetClientCacheData(clientCache);
                        onSuccess(result);
                    }
                    else if (onFailure != null)
                    {
                        onFailure(error);
                    }
                    else
                    {
                        HandleError(error);
                    }
                };

                if (context != null)
                {
                    context.Post(complete, null);
                }
                else
                {
                    complete(null);
                }
            });
        }

        /// <summary>
        /// Stops the calls still running; none of them reports back.
        /// </summary>
        public void Abort()
        {
            this.abortCount++;
            HttpWebRequest[] requests;
            lock (this.pendingRequests)
            {
                requests = this.pendingRequests.ToArray();
                this.pendingRequests.Clear();
            }
            foreach (HttpWebRequest request in requests)
            {
                request.Abort();
            }
            this.EndWaiting();
        }

        private HttpWebRequest CreateRequest(string methodName)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(this.GetMethodUrl(methodName)));
            request.Method = "POST";
            request.ContentType = "application/json; charset=utf-8";
            InitClientType(request.Headers);
            if (ClientSettings.HasClientCacheConsumers)
            {
                IHashObject versions = new HashObject();
                foreach (string key in ClientSettings.ClientCacheConsumers.Keys)
                {
                    int version;
                    ClientSettings.ClientCacheVersions.TryGetValue(key, out version);
                    versions[key] = version;
                }
                request.Headers[ClientCacheVersionsHeader] = JavaScriptSerializer.SerializeInternal(versions);
            }
            return request;
        }

        /// <summary>
        /// Hands each cache the site answered to its consumer, then records its version; a cache
        /// whose consumer throws keeps its old version, so the next call asks for it again.
        /// </summary>
        private static void SetClientCacheData(string clientCache)
        {
            if (string.IsNullOrEmpty(clientCache))
            {
                return;
            }
            foreach (KeyValuePair<string, object> item in JavaScriptSerializer.CreateInstance().Deserialize<IHashObject>(clientCache))
            {
                IHashObject cache = (IHashObject)item.Value;
                ClientSettings.GetClientCacheConsumer(item.Key).SetData(cache["data"]);
                ClientSettings.ClientCacheVersions[item.Key] = cache.GetValue<int>("version");
            }
        }

        /// <summary>
        /// Posts the JSON body and returns the answer's text, with the client caches the site
        /// answered (null when none).
        /// </summary>
        private static string Send(HttpWebRequest request, string body, out string clientCache)
        {
            byte[] data = Encoding.UTF8.GetBytes(body);
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }

            return ReadResponse(request, out clientCache);
        }

        /// <summary>
        /// Waits for the answer and returns its text. An error status becomes a WebException
        /// whose message is the text the site answered.
        /// </summary>
        internal static string ReadResponse(HttpWebRequest request, out string clientCache)
        {
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    clientCache = response.Headers[ClientCacheHeader];
                    return GetResponseStr(response);
                }
            }
            catch (WebException ex)
            {
                HttpWebResponse response = ex.Response as HttpWebResponse;
                if (response == null)
                {
                    throw;
                }

                string message;
                using (response)
                {
                    message = GetResponseStr(response);
                    if (string.IsNullOrEmpty(message))
                    {
                        message = string.Format("{0} {1}", (int)response.StatusCode, response.StatusDescription);
                    }
                }
                throw new WebException(message, ex, ex.Status, null);
            }
        }

        #endregion

        #region Waiting

        /// <summary>
        /// Sets the waiting indicator that the next calls show while they run.
        /// </summary>
        public void InitShowWaiting(UIElement parentElement, string text, bool overlayParentElement)
        {
            this.waitingParent = parentElement;
            this.waitingText = text;
            this.waitingOverlay = overlayParentElement;
        }

        /// <summary>
        /// Shows the waiting indicator now; the end of the next call hides it.
        /// </summary>
        public void ShowWaiting(UIElement parentElement, string text, bool overlayParentElement, string title)
        {
            if (Progressor != null)
            {
                ShowProgressorWaiting(parentElement, text, overlayParentElement, title);
            }
            this.hideWaitingOnComplete = true;
        }

        private void BeginWaiting()
        {
            if (this.AutoDisableOwningForm && this.OwningForm != null)
            {
                this.OwningForm.IsTemporaryDisabled = true;
            }

            if (Progressor == null)
            {
                return;
            }

            if (this.EnableShowWaiting && this.waitingParent != null)
            {
                ShowProgressorWaiting(this.waitingParent, this.waitingText, this.waitingOverlay, null);
                this.hideWaitingOnComplete = true;
            }
            else if (this.AutoDisableOwningForm && this.OwningForm != null)
            {
                ShowProgressorWaiting(this.OwningForm, "", true, null);
                this.hideWaitingOnComplete = true;
            }
        }

        private void EndWaiting()
        {
            if (this.AutoDisableOwningForm && this.OwningForm != null)
            {
                this.OwningForm.IsTemporaryDisabled = false;
            }

            if (this.hideWaitingOnComplete || this.AutoDisableOwningForm)
            {
                this.hideWaitingOnComplete = false;
                if (Progressor != null)
                {
                    Progressor.HideWaiting();
                }
            }
        }

        /// <summary>
        /// Kept apart so that UIElement is touched only when a progressor is set.
        /// </summary>
        private static void ShowProgressorWaiting(object parentElement, string text, bool overlayParentElement, string title)
        {
            Progressor.ShowWaiting(parentElement as UIElement, text, overlayParentElement, title, true);
        }

        #endregion

        #region Static

        /// <summary>
        /// The text of a response, read as UTF-8.
        /// </summary>
        public static string GetResponseStr(HttpWebResponse response)
        {
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Shows an error of a call that has no failure handler, through the progressor.
        /// </summary>
        public static void HandleError(Exception ex)
        {
            if (Progressor != null)
            {
                Progressor.HandleException(ex);
            }
            else
            {
                Trace.TraceError(ex.ToString());
            }
        }

        /// <summary>
        /// Marks a request as coming from this client, unless it already is.
        /// </summary>
        public static void InitClientType(WebHeaderCollection headers)
        {
            if (headers[ClientTypeHeader] == null)
            {
                headers[ClientTypeHeader] = ClientType;
            }
        }

        #endregion
    }
}
