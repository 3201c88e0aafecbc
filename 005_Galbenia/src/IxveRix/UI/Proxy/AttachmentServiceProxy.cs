/*
 * Client-side proxy for the attachment service. Each public method names one remote operation,
 * packs its arguments into a HashObject keyed by parameter name, and hands both to the inherited
 * Invoke along with the caller's success callback. Results come back only through onSuccess.
 * Methods that return data use the generic Invoke with a typed callback; the delete and
 * owner-update calls use the untyped one. Every method passes null as the last Invoke argument.
 */
using System.Collections.Generic;
using Galbenia.Net;
using Galbenia.Collections;

namespace Galbenia.IxveRix.UI.Proxy
{
    /// <summary>
    /// 附件服务代理
    /// </summary>
	public class AttachmentServiceProxy : PageServiceProxy
	{
        /// <summary>
        /// Every method on this instance shares the service path given to the base constructor;
        /// only the operation name changes from call to call.
        /// </summary>
        public AttachmentServiceProxy() : base("Galbenia.XiWa/Galbenia.XiWa.UI.AttachmentService.ajax") {}

        #region 附件

        /// <summary>
        /// 添加附件
        /// </summary>
        /// <param name="hash">附件信息</param>
        /// <param name="onSuccess">成功的回调函数</param>
        public void AddAttachment(Galbenia.Collections.IHashObject hash, Galbenia.Net.WebServiceSucceedEventHandler<Galbenia.Collections.IHashObject> onSuccess)
        {
            // The whole hash goes as a single value under the key "hash" rather than being spread
            // into separate parameters, and the callback receives an IHashObject.
            this.Invoke<Galbenia.Collections.IHashObject>("AddAttachment", new HashObject(new string[] { "hash" }, new object[] { hash }), onSuccess, null);
        }

        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="guid">附件guid</param>
        /// <param name="onSuccess">成功的回调函数</param>
        public void DeleteAttachment(string guid, Galbenia.Net.WebServiceSucceedEventHandler onSuccess)
        {
            this.Invoke("DeleteAttachment", new HashObject(new string[] { "guid" }, new object[] { guid }), onSuccess, null);
        }

        /// <summary>
        /// 删除附件from temp guid
        /// </summary>
        /// <param name="tempGuid">临时guid</param>
        /// <param name="onSuccess">成功的回调函数</param>
        public void DeleteAttachmentByTempGuid(string tempGuid, Galbenia.Net.WebServiceSucceedEventHandler onSuccess)
        {
            // Same shape as DeleteAttachment, but keyed by "tempGuid", for attachments known only
            // by their temporary guid.
            this.Invoke("DeleteAttachmentByTempGuid", new HashObject(new string[] { "tempGuid" }, new object[] { tempGuid }), onSuccess, null);
        }

        /// <summary>
        /// 修改附件
        /// </summary>
        /// <param name="hash">附件信息</param>
        /// <param name="onSuccess">成功的回调函数</param>
        public void UpdateAttachment(Galbenia.Collections.IHashObject hash, Galbenia.Net.WebServiceSucceedEventHandler<Galbenia.Collections.IHashObject> onSuccess)
        {
            this.Invoke<Galbenia.Collections.IHashObject>("UpdateAttachment", new HashObject(new string[] { "hash" }, new object[] { hash }), onSuccess, null);
        }

        /// <summary>
        /// 修改附件归属ID
        /// </summary>
        /// <param name="tempGuid">临时guid</param>
        /// <param name="ownerId">新的表ID</param>
        /// <param name="onSuccess">成功的回调函数</param>
        public void UpdateAttachmentOwnerId(string tempGuid, object ownerId, Galbenia.Net.WebServiceSucceedEventHandler onSuccess)
        {
            // The key array and the value array pair up by position, so "tempGuid" carries
            // tempGuid and "ownerId" carries ownerId. Reordering one array without the other swaps
            // the values.
            this.Invoke("UpdateAttachmentOwnerId", new HashObject(new string[] { "tempGuid", "ownerId" }, new object[] { tempGuid, ownerId }), onSuccess, null); 
        }

        /// <summary>
        /// 通过所有者Id和Guid读取附件列表
        /// </summary>
        /// <param name="ownerid">所有者ID</param>
        /// <param name="ownerguid">所有者Guid</param>
        /// <param name="onSuccess">成功的回调函数</param>
        public void ReadAttachmentByOwner(object ownerid, string ownerguid, Galbenia.Net.WebServiceSucceedEventHandler<System.Collections.IList> onSuccess)
        {
            // The keys here are lowercase "ownerid" and "ownerguid", unlike "ownerId" in
            // UpdateAttachmentOwnerId, and each key is used exactly as written. The callback is
            // typed as a non-generic IList.
            this.Invoke<System.Collections.IList>("ReadAttachmentByOwner", new HashObject(new string[] { "ownerid", "ownerguid" }, new object[] { ownerid, ownerguid }), onSuccess, null);
        }

        /// <summary>
        /// 通过 guid 读取附件
        /// </summary>
        /// <param name="guid">附件表主键id</param>
        /// <param name="onSuccess">成功的回调函数</param>
        public void ReadAttachmentByGuid(string guid, Galbenia.Net.WebServiceSucceedEventHandler<Galbenia.Collections.IHashObject> onSuccess)
        {
            // Same single-key shape as DeleteAttachment, but through the generic Invoke, so the
            // callback receives the attachment as an IHashObject.
            this.Invoke<Galbenia.Collections.IHashObject>("ReadAttachmentByGuid", new HashObject(new string[] { "guid" }, new object[] { guid }), onSuccess, null);
        }

        #endregion
    }
}
