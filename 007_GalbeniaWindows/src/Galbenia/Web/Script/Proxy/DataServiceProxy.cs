/*
 * Client proxy for one server data service, whose path is given to the base WebServiceProxy. Each
 * method packs its arguments into a HashObject, splitting a comma-separated name list and pairing
 * it with an object array. It then calls the inherited Invoke with the server method name. Most
 * methods take success and failure callbacks. Two overloads take none, and the caller gets no
 * outcome from them. GetReportInitData returns the value that Invoke<IHashObject> produces.
 */
using System;
using Galbenia.Collections;
using Galbenia.Net;

namespace Galbenia.Web.Script.Proxy
{
    public class DataServiceProxy : WebServiceProxy
    {
        public DataServiceProxy()
            : base("Galbenia.Web/Galbenia.Web.Script.DataService.ajax")
        {
        }

        #region GetPagerDataEx

        public void GetPagerDataEx(string pagerId, IHashObject queryParams, System.Collections.IList orders, IHashObject filter, int first, int count, bool isFirst, WebServiceSucceedEventHandler<Object> onSuccess, WebServiceFailedEventHandler onFailure)
        {
            string subtaskTypes = "GetPagerDataEx";
            // The seven split names line up one for one with the seven values on the next line, in
            // the same order. A new parameter must be added to both lists in the same place.
            string sssubtaskTypes = "pagerId,queryParams,orders,filter,first,count,isFirst";
            this.Invoke(subtaskTypes, new HashObject(sssubtaskTypes.Split(','), new object[] { pagerId, queryParams, orders, filter, first, count, isFirst }), onSuccess, onFailure);
        }

        #endregion


        #region setQueryState

        /// <summary>
        /// Unlike GetPagerDataEx, the name list here puts filter last. The values array follows
        /// that order, so the two lists must keep matching each other rather than the other method.
        /// </summary>
        public void SetQueryState(string pagerId, object state, IHashObject queryParams, bool getData, int first, int count, IHashObject filter, WebServiceSucceedEventHandler<Object> onSuccess, WebServiceFailedEventHandler onFailure)
        {
            string subtaskTypes = "SetQueryState";
            string sssubtaskTypes = "pagerId,state,queryParams,getData,first,count,filter";
            this.Invoke(subtaskTypes, new HashObject(sssubtaskTypes.Split(','), new object[] { pagerId, state, queryParams, getData, first, count, filter }), onSuccess, onFailure);
        }
        #endregion



        #region getPageSummary
        public void GetPagerSummary(string pagerId, WebServiceSucceedEventHandler<Object> onSuccess, WebServiceFailedEventHandler onFailure)
        {
            string subtaskTypes = "GetPagerSummary";
            // A single name with no comma splits to a one-element array, matching the one-element
            // values array.
            string sssubtaskTypes = "pagerId";
            this.Invoke(subtaskTypes, new HashObject(sssubtaskTypes.Split(','), new object[] { pagerId }), onSuccess, onFailure);
        }
        #endregion

        #region 保存表单配置

        /// <summary>
        /// Takes the non-generic success handler, while the pager methods take
        /// WebServiceSucceedEventHandler&lt;Object&gt;. The Invoke overload used therefore differs
        /// by callback type.
        /// </summary>
        public void SaveFormConfig(string formId, IHashObject data, WebServiceSucceedEventHandler onSuccess, WebServiceFailedEventHandler onFailure)
        {
            string subtaskTypes = "SaveFormConfig";
            string sssubtaskTypes = "formId,data";
            Invoke(subtaskTypes, new HashObject(sssubtaskTypes.Split(','), new object[] { formId, data }), onSuccess, onFailure);
        }
        #endregion


        #region 保存表格配置

        public void SaveGridConfig(string gridId, IHashObject data, WebServiceSucceedEventHandler onSuccess, WebServiceFailedEventHandler onFailure)
        {
            string subtaskTypes = "SaveGridConfig";
            string sssubtaskTypes = "gridId,data";
            // This and the overload below send the same method name and arguments. They differ
            // only in whether callbacks are passed.
            Invoke(subtaskTypes, new HashObject(sssubtaskTypes.Split(','), new object[] { gridId, data }), onSuccess, onFailure);
        }
        #endregion




        #region 保存表格配置

        public void SaveGridConfig(string gridId, IHashObject data)
        {
            string subtaskTypes = "SaveGridConfig";
            string sssubtaskTypes = "gridId,data";
            Invoke(subtaskTypes, new HashObject(sssubtaskTypes.Split(','), new object[] { gridId, data }));
        }
        #endregion


        #region  报表初始化
        public IHashObject GetReportInitData()
        {
            // An empty HashObject is sent because the server method takes no arguments. The call's
            // result is returned directly instead of through a callback.
            return this.Invoke<IHashObject>("GetReportInitData", new HashObject());
        }
        #endregion

        #region 清空当前session的数据

        public void RemoveSessionData(System.Collections.IList controlIds, WebServiceSucceedEventHandler onSuccess, WebServiceFailedEventHandler onFailure)
        {
            string subtaskTypes = "RemoveSessionData";
            string sssubtaskTypes = "controlIds";
            // The whole list goes in as one value under the key controlIds, not as one entry per
            // id.
            this.Invoke(subtaskTypes, new HashObject(sssubtaskTypes.Split(','), new object[] { controlIds }), onSuccess, onFailure);
        }
        #endregion

        #region 由前端提供的菜单配置数据保存到缓存

        public void SaveMenuConfig(string menuId, object data, WebServiceSucceedEventHandler onSuccess, WebServiceFailedEventHandler onFailure)
        {
            string subtaskTypes = "SaveMenuConfig";
            string sssubtaskTypes = "menuId,data";
            // data is typed object here, so any value can be sent, unlike the IHashObject taken by
            // the form and grid savers.
            this.Invoke(subtaskTypes, new HashObject(sssubtaskTypes.Split(','), new object[] { menuId, data }), onSuccess, onFailure);
        }
        #endregion

        #region 保存 followAction 配置

        public void SaveCorrelativeActionConfig(object data, Galbenia.Net.WebServiceSucceedEventHandler onSuccess, Galbenia.Net.WebServiceFailedEventHandler onFailure)
        {
            string subtaskTypes = "SaveCorrelativeActionConfig";
            string sssubtaskTypes = "data";
            this.Invoke(subtaskTypes, new HashObject(sssubtaskTypes.Split(','), new object[] { data }), onSuccess, onFailure);
        }


        #endregion




        #region 保存网格选择器配置数据
        /// <summary>
        /// 保存网格选择器配置数据
        /// </summary>
        public void SaveSelectorConfig(HashObject data, WebServiceSucceedEventHandler onSuccess, WebServiceFailedEventHandler onFailure)
        {
            string subtaskTypes = "SaveSelectorConfig";
            string sssubtaskTypes = "data";
            // Shares the server method name with the no-callback SaveSelectorConfig(data) below.
            // Both build the same one-key argument table.
            this.Invoke(subtaskTypes, new HashObject(sssubtaskTypes.Split(','), new object[] { data }), onSuccess, onFailure);
        }
        #endregion


        #region 移除网格选择器配置数据
        /// <summary>
        /// 移除网格选择器配置数据
        /// </summary>
        public void RemoveSelectorConfig(string elementId, WebServiceSucceedEventHandler onSuccess, WebServiceFailedEventHandler onFailure)
        {
            string subtaskTypes = "RemoveSelectorConfig";
            string sssubtaskTypes = "elementId";
            // The element id is the only key sent, so the server side must locate the stored
            // configuration by it alone.
            this.Invoke(subtaskTypes, new HashObject(sssubtaskTypes.Split(','), new object[] { elementId }), onSuccess, onFailure);
        }
        #endregion

        #region 选择框配置

        /// <summary>
        /// Like SaveGridConfig(gridId, data): no callbacks, so the caller gets no notice of success
        /// or failure.
        /// </summary>
        public void SaveSelectorConfig(HashObject data)
        {
            string subtaskTypes = "SaveSelectorConfig";
            string sssubtaskTypes = "data";
            Invoke(subtaskTypes, new HashObject(sssubtaskTypes.Split(','), new object[] { data }));
        }

        /// <summary>
        /// Like SaveGridConfig(gridId, data): no callbacks, so the caller gets no notice of success
        /// or failure.
        /// </summary>
        public void RemoveSelectorConfig(string elementId)
        {
            string subtaskTypes = "RemoveSelectorConfig";
            string sssubtaskTypes = "elementId";
            Invoke(subtaskTypes, new HashObject(sssubtaskTypes.Split(','), new object[] { elementId }));
        }

        #endregion

    }



}
