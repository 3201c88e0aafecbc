/*
 * Wraps a remote message service at a fixed ajax endpoint path in four asynchronous calls: sending
 * a message, fetching the history for one receiver, receiving messages and listing users. Each
 * method hands the inherited Invoke a method name, a HashObject of named arguments, the caller's
 * success callback and null as the last argument.
 */
using Galbenia.Collections;
using Galbenia.Net;

using System;
using System.Collections;
using System.Collections.Generic;

namespace Galbenia.IxveRix.UI.Proxy
{
    public class SendReceiveMessageServiceProxy : PageServiceProxy
    {
        public SendReceiveMessageServiceProxy()
            : base("Galbenia.XiWa/Galbenia.XiWa.UI.SendReceiveMessageService.ajax")
        {
        }
        public void SendMessage(IHashObject data, WebServiceSucceedEventHandler<IHashObject> onSuccess)
        {
            // The whole payload travels as one argument named data.
            Invoke<IHashObject>("SendMessage",
                new HashObject(new String[] { "data" }, new Object[] { data }),
                onSuccess,
                null);
        }
        public void GetHistoryMessage(String receiverId, WebServiceSucceedEventHandler<IList> onSuccess)
        {
            Invoke<IList>("GetHistoryMessage",
                new HashObject(new String[] { "receiverId" }, new Object[] { receiverId }),
                onSuccess,
                null);
        }
        public void ReceiveMessage(WebServiceSucceedEventHandler<IList> onSuccess)
        {
            Invoke<IList>("ReceiveMessage",
                new HashObject(),
                onSuccess,
                null);
        }
        public void GetUserList(WebServiceSucceedEventHandler<IList> onSuccess)
        {
            Invoke<IList>("GetUserList",
                new HashObject(),
                onSuccess,
                null);
        }
    }
}
