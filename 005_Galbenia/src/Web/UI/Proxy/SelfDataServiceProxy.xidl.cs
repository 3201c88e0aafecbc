/*
 * Client-side proxy for the self-defined data type service at the fixed .ajax endpoint given to
 * the base constructor. Each server operation (list types, delete, rename, add) appears twice: an
 * asynchronous overload that hands the result to an onSuccess callback, and a synchronous overload
 * that returns it. Both overloads call the inherited Invoke with the operation name and a
 * HashObject whose keys are the server parameter names, so those key strings and operation names
 * must match the server side exactly.
 */
namespace Galbenia.Web.UI.Proxy {
    using Galbenia.Collections;
    using Galbenia.Data;
    using Galbenia.Net;
    using System.Collections;
    using System.Collections.Generic;
    
    
    /// <summary>
    /// 自定义数据服务管理 服务的代理
    /// </summary>
    public class SelfDataServiceProxy : PageServiceProxy {
        
        /// <summary>
        /// SelfDataServiceProxy构造方法.
        /// </summary>
        public SelfDataServiceProxy() :  
                base("Galbenia.XiWa/Galbenia.Web.UI.SelfDataService.ajax") {
        }
        
        /// <summary>
        /// 异步获取类型数据
        /// </summary>
        /// <param name="onSuccess">GetSelfDataTypes成功时执行的事件.</param>
        public void GetSelfDataTypes(WebServiceSucceedEventHandler<System.Collections.IList> onSuccess) {
            // No parameters are sent, so an empty HashObject is passed; the list arrives through
            // onSuccess and null is given as the last Invoke argument.
            this.Invoke<System.Collections.IList>("GetSelfDataTypes", new HashObject(), onSuccess, null);
        }
        
        /// <summary>
        /// <see cref="GetSelfDataTypes"/>的同步方法
        /// </summary>
        public System.Collections.IList GetSelfDataTypes() {
            // Waits for the server reply and returns the list directly instead of through a
            // callback.
            return this.Invoke<System.Collections.IList>("GetSelfDataTypes", new HashObject());
        }
        
        /// <summary>
        /// 异步删除删除的数据类型
        /// </summary>
        /// <param name="typeId"></param>
        /// <param name="onSuccess">DelSelfDataTypeNames成功时执行的事件.</param>
        public void DelSelfDataTypeNames(object typeId, WebServiceSucceedEventHandler<bool> onSuccess) {
            // Keys and values are paired by position: the string array names the parameter and the
            // object array at the same index holds its value.
            this.Invoke<bool>("DelSelfDataTypeNames", new HashObject(new string[] {
                            "typeId"}, new object[] {
                            typeId}), onSuccess, null);
        }
        
        /// <summary>
        /// <see cref="DelSelfDataTypeNames"/>的同步方法
        /// </summary>
        public bool DelSelfDataTypeNames(object typeId) {
            return this.Invoke<bool>("DelSelfDataTypeNames", new HashObject(new string[] {
                            "typeId"}, new object[] {
                            typeId}));
        }
        
        /// <summary>
        /// 异步修改数据类型
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="oldTypeId"></param>
        /// <param name="onSuccess">UpdateSelfDataTypeNames成功时执行的事件.</param>
        public void UpdateSelfDataTypeNames(object typeName, object oldTypeId, WebServiceSucceedEventHandler<bool> onSuccess) {
            // Two parameters are sent in this order; swapping typeName and oldTypeId in either
            // array would send each value under the other's name.
            this.Invoke<bool>("UpdateSelfDataTypeNames", new HashObject(new string[] {
                            "typeName",
                            "oldTypeId"}, new object[] {
                            typeName,
                            oldTypeId}), onSuccess, null);
        }
        
        /// <summary>
        /// <see cref="UpdateSelfDataTypeNames"/>的同步方法
        /// </summary>
        public bool UpdateSelfDataTypeNames(object typeName, object oldTypeId) {
            return this.Invoke<bool>("UpdateSelfDataTypeNames", new HashObject(new string[] {
                            "typeName",
                            "oldTypeId"}, new object[] {
                            typeName,
                            oldTypeId}));
        }
        
        /// <summary>
        /// 异步添加数据类型
        /// </summary>
        /// <param name="name"></param>
        /// <param name="onSuccess">AddSelfDataType成功时执行的事件.</param>
        public void AddSelfDataType(string name, WebServiceSucceedEventHandler<bool> onSuccess) {
            // The add result comes back as a bool through onSuccess, the same way as delete and
            // update.
            this.Invoke<bool>("AddSelfDataType", new HashObject(new string[] {
                            "name"}, new object[] {
                            name}), onSuccess, null);
        }
        
        /// <summary>
        /// <see cref="AddSelfDataType"/>的同步方法
        /// </summary>
        public bool AddSelfDataType(string name) {
            return this.Invoke<bool>("AddSelfDataType", new HashObject(new string[] {
                            "name"}, new object[] {
                            name}));
        }
    }
}
