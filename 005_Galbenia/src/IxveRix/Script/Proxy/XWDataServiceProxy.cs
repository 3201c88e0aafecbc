/*
 * Client-side stubs for a remote data service. The constructor gives the base proxy a fixed
 * service path ending in .ajax. Each method names one remote operation by string and packs its
 * arguments into a HashObject built from a key array and a value array given in matching order.
 * Overloads that take onSuccess pass it into base.Invoke and return nothing, so the caller sees
 * the result only through the handler. The overloads without a handler return whatever
 * base.Invoke<T> produces. The class adds no fields of its own, so its methods can be called in
 * any order.
 */
using Galbenia.Net;
using Galbenia.Collections;
using System.Collections.Generic;
using System.Collections;
namespace Galbenia.IxveRix.Script.Proxy
{
	/// <summary>
	/// XWDataServiceProxy
	/// </summary>
	public class XWDataServiceProxy : WebServiceProxy
	{
        /// <summary>
        /// XWDataServiceProxy
        /// </summary>
        public XWDataServiceProxy()
            : base("Galbenia.XiWa/Galbenia.XiWa.Script.XWDataService.ajax")
        {
        }

        #region GetCache

		/// <summary>
		/// GetCache
        /// <para>服务异步方法调用</para>
        /// <para>方法:[Galbenia.XiWa.Script.XWDataService.GetCache]</para>
		/// </summary>
		/// <param name="typeName"></param>
		/// <param name="keyValues"></param>
		/// <param name="onSuccess"></param>
		public void GetCache(
			string typeName,
			IList  keyValues,
			WebServiceSucceedEventHandler<IHashObject>  onSuccess)
		{
            // The key strings copy the parameter names by hand. Renaming a C# parameter does not
            // change its key, so the string array must be edited as well. Its order must also stay
            // aligned with the value array: typeName first, keyValues second.
            base.Invoke<IHashObject>(
				"GetCache",
				new HashObject(
					new string[]{"typeName","keyValues"},
					new object[]{typeName,keyValues}),onSuccess);
		}

		/// <summary>
		/// GetCache
        /// <para>服务异步方法调用</para>
        /// <para>方法:[Galbenia.XiWa.Script.XWDataService.GetCache]</para>
		/// </summary>
		/// <param name="typeName"></param>
		/// <param name="keyValues"></param>
		public IHashObject  GetCache(
			string typeName,
			IList  keyValues)
		{
            // Uses the same operation name and argument map as the callback overload above, but
            // returns the IHashObject result instead of passing it to a handler. Both overloads
            // must be edited together if the operation's arguments change.
            return base.Invoke<IHashObject>(
				"GetCache",
				new HashObject(
					new string[]{"typeName","keyValues"},
					new object[]{typeName,keyValues}));
		}

        #endregion
        #region GetBaseInfoChildren

		/// <summary>
		/// GetBaseInfoChildren
        /// <para>服务异步方法调用</para>
        /// <para>方法:[Galbenia.XiWa.Script.XWDataService.GetBaseInfoChildren]</para>
		/// </summary>
		/// <param name="typeName"></param>
		/// <param name="parentId"></param>
		/// <param name="onSuccess"></param>
		public void GetBaseInfoChildren(
			string typeName,
			string parentId,
			WebServiceSucceedEventHandler<IList>  onSuccess)
		{
            // This operation has only a callback form. The handler is typed to receive an IList,
            // and parentId is sent as a string under the key parentId.
            base.Invoke<IList>(
				"GetBaseInfoChildren",
				new HashObject(
					new string[]{"typeName","parentId"},
					new object[]{typeName,parentId}),onSuccess);
		}
        #endregion
        #region GetGridFilters

		/// <summary>
		/// GetGridFilters
        /// <para>服务异步方法调用</para>
        /// <para>方法:[Galbenia.XiWa.Script.XWDataService.GetGridFilters]</para>
		/// </summary>
		/// <param name="configGUID"></param>
		/// <param name="onSuccess"></param>
		public void GetGridFilters(
			string configGUID,
			WebServiceSucceedEventHandler<IList>  onSuccess)
		{
            // Sends a one-entry map holding configGUID, and the handler is typed to receive the
            // result as an IList.
            base.Invoke<IList>(
				"GetGridFilters",
				new HashObject(
					new string[]{"configGUID"},
					new object[]{configGUID}),onSuccess);
		}
        #endregion
        #region SaveGridFilters

		/// <summary>
		/// SaveGridFilters
        /// <para>服务异步方法调用</para>
        /// <para>方法:[Galbenia.XiWa.Script.XWDataService.SaveGridFilters]</para>
		/// </summary>
		/// <param name="configGUID"></param>
		/// <param name="hol"></param>
		/// <param name="onSuccess"></param>
		public void SaveGridFilters(
			string configGUID,
			IList hol,
			WebServiceSucceedEventHandler onSuccess)
		{
            // Calls the non-generic Invoke with a plain WebServiceSucceedEventHandler, so the
            // handler gets no typed result. The filter list goes into the map under the short key
            // hol, and that exact spelling is what gets sent.
            base.Invoke(
				"SaveGridFilters",
				new HashObject(
					new string[]{"configGUID","hol"},
					new object[]{configGUID,hol}),onSuccess);
		}
        #endregion
        #region GetBusinessData

		/// <summary>
		/// GetBusinessData
        /// <para>服务异步方法调用</para>
        /// <para>方法:[Galbenia.XiWa.Script.XWDataService.GetBusinessData]</para>
		/// </summary>
		/// <param name="displayName"></param>
		/// <param name="param"></param>
		/// <param name="onSuccess"></param>
		public void GetBusinessData(
			string displayName,
			object param,
			WebServiceSucceedEventHandler<string>  onSuccess)
		{
            // param is typed object, so whatever the caller passes goes into the map as is. The
            // handler's type argument fixes the result type to string.
            base.Invoke<string>(
				"GetBusinessData",
				new HashObject(
					new string[]{"displayName","param"},
					new object[]{displayName,param}),onSuccess);
		}

		/// <summary>
		/// GetBusinessData
        /// <para>服务异步方法调用</para>
        /// <para>方法:[Galbenia.XiWa.Script.XWDataService.GetBusinessData]</para>
		/// </summary>
		/// <param name="displayName"></param>
		/// <param name="param"></param>
		public string  GetBusinessData(
			string displayName,
			object param)
		{
            // Builds the same map as the callback overload and returns the string produced by
            // base.Invoke<string>.
            return base.Invoke<string>(
				"GetBusinessData",
				new HashObject(
					new string[]{"displayName","param"},
					new object[]{displayName,param}));
		}

        #endregion
        #region GetBusinessParams

		/// <summary>
		/// GetBusinessParams
        /// <para>服务异步方法调用</para>
        /// <para>方法:[Galbenia.XiWa.Script.XWDataService.GetBusinessParams]</para>
		/// </summary>
		/// <param name="displayName"></param>
		/// <param name="onSuccess"></param>
		public void GetBusinessParams(
			string displayName,
			WebServiceSucceedEventHandler<object>  onSuccess)
		{
            // The result is declared only as object, so callers must cast or inspect it
            // themselves, and no narrower type is enforced here.
            base.Invoke<object>(
				"GetBusinessParams",
				new HashObject(
					new string[]{"displayName"},
					new object[]{displayName}),onSuccess);
		}

		/// <summary>
		/// GetBusinessParams
        /// <para>服务异步方法调用</para>
        /// <para>方法:[Galbenia.XiWa.Script.XWDataService.GetBusinessParams]</para>
		/// </summary>
		/// <param name="displayName"></param>
		public object  GetBusinessParams(
			string displayName)
		{
            // Same map as the callback overload, but the object result is returned directly to the
            // caller.
            return base.Invoke<object>(
				"GetBusinessParams",
				new HashObject(
					new string[]{"displayName"},
					new object[]{displayName}));
		}

        #endregion
        #region SaveReportRecord

		/// <summary>
		/// SaveReportRecord
        /// <para>服务异步方法调用</para>
        /// <para>方法:[Galbenia.XiWa.Script.XWDataService.SaveReportRecord]</para>
		/// </summary>
		/// <param name="billNo"></param>
		/// <param name="count"></param>
		/// <param name="onSuccess"></param>
		public void SaveReportRecord(
			string billNo,
			int count,
			WebServiceSucceedEventHandler onSuccess)
		{
            // count is an int boxed into the object array, so for count 5 the map holds billNo and
            // a boxed 5. No typed result comes back through the non-generic handler.
            base.Invoke(
				"SaveReportRecord",
				new HashObject(
					new string[]{"billNo","count"},
					new object[]{billNo,count}),onSuccess);
		}
        #endregion
        #region SaveReportRecordByUserId

		/// <summary>
		/// SaveReportRecordByUserId
        /// <para>服务异步方法调用</para>
        /// <para>方法:[Galbenia.XiWa.Script.XWDataService.SaveReportRecordByUserId]</para>
		/// </summary>
		/// <param name="billNo"></param>
		/// <param name="count"></param>
		/// <param name="onSuccess"></param>
		public void SaveReportRecordByUserId(
			string billNo,
			int count,
			WebServiceSucceedEventHandler onSuccess)
		{
            // Builds exactly the same billNo/count map as SaveReportRecord. The two methods differ
            // only in the operation name string passed to Invoke, so that string alone selects
            // which remote operation runs.
            base.Invoke(
				"SaveReportRecordByUserId",
				new HashObject(
					new string[]{"billNo","count"},
					new object[]{billNo,count}),onSuccess);
		}
        #endregion
        #region GetReportRecordCountByUserId

		/// <summary>
		/// GetReportRecordCountByUserId
        /// <para>服务异步方法调用</para>
        /// <para>方法:[Galbenia.XiWa.Script.XWDataService.GetReportRecordCountByUserId]</para>
		/// </summary>
		/// <param name="billNo"></param>
		/// <param name="onSuccess"></param>
		public void GetReportRecordCountByUserId(
			string billNo,
			WebServiceSucceedEventHandler<int>  onSuccess)
		{
            // The handler is typed to int, so the reply is taken as a whole number.
            base.Invoke<int>(
				"GetReportRecordCountByUserId",
				new HashObject(
					new string[]{"billNo"},
					new object[]{billNo}),onSuccess);
		}
        #endregion
        #region GetReportRecordCount

		/// <summary>
		/// GetReportRecordCount
        /// <para>服务异步方法调用</para>
        /// <para>方法:[Galbenia.XiWa.Script.XWDataService.GetReportRecordCount]</para>
		/// </summary>
		/// <param name="billNo"></param>
		/// <param name="onSuccess"></param>
		public void GetReportRecordCount(
			string billNo,
			WebServiceSucceedEventHandler<int>  onSuccess)
		{
            // Has the same argument shape and result type as GetReportRecordCountByUserId, and
            // only the operation name differs.
            base.Invoke<int>(
				"GetReportRecordCount",
				new HashObject(
					new string[]{"billNo"},
					new object[]{billNo}),onSuccess);
		}
        #endregion
        #region GetQueryConfig

		/// <summary>
		/// GetQueryConfig
        /// <para>服务异步方法调用</para>
        /// <para>方法:[Galbenia.XiWa.Script.XWDataService.GetQueryConfig]</para>
		/// </summary>
		/// <param name="configGUID"></param>
		/// <param name="onSuccess"></param>
		public void GetQueryConfig(
			string configGUID,
			WebServiceSucceedEventHandler<IList>  onSuccess)
		{
            // Sends configGUID alone and receives the configuration as an IList through the
            // handler.
            base.Invoke<IList>(
				"GetQueryConfig",
				new HashObject(
					new string[]{"configGUID"},
					new object[]{configGUID}),onSuccess);
		}
        #endregion
        #region SaveQueryConfig

		/// <summary>
		/// SaveQueryConfig
        /// <para>服务异步方法调用</para>
        /// <para>方法:[Galbenia.XiWa.Script.XWDataService.SaveQueryConfig]</para>
		/// </summary>
		/// <param name="configGUID"></param>
		/// <param name="list"></param>
		/// <param name="onSuccess"></param>
		public void SaveQueryConfig(
			string configGUID,
			IList list,
			WebServiceSucceedEventHandler onSuccess)
		{
            // Counterpart of GetQueryConfig: it sends the list under the key list together with
            // the same configGUID. It uses the non-generic Invoke, so the handler gets no typed
            // result.
            base.Invoke(
				"SaveQueryConfig",
				new HashObject(
					new string[]{"configGUID","list"},
					new object[]{configGUID,list}),onSuccess);
		}
        #endregion
        #region QueryImportData

		/// <summary>
		/// QueryImportData
        /// <para>服务异步方法调用</para>
        /// <para>方法:[Galbenia.XiWa.Script.XWDataService.QueryImportData]</para>
		/// </summary>
		/// <param name="sql"></param>
		/// <param name="onSuccess"></param>
		public void QueryImportData(
			string sql,
			WebServiceSucceedEventHandler<object>  onSuccess)
		{
            // The sql string is forwarded unchanged as the only map entry, and the handler
            // receives the result typed as object.
            base.Invoke<object>(
				"QueryImportData",
				new HashObject(
					new string[]{"sql"},
					new object[]{sql}),onSuccess);
		}
        #endregion
        #region RunImportData

		/// <summary>
		/// RunImportData
        /// <para>服务异步方法调用</para>
        /// <para>方法:[Galbenia.XiWa.Script.XWDataService.RunImportData]</para>
		/// </summary>
		/// <param name="sql"></param>
		/// <param name="onSuccess"></param>
		public void RunImportData(
			string sql,
			WebServiceSucceedEventHandler<int>  onSuccess)
		{
            // Sends the same single sql entry as QueryImportData, but the handler is typed to int,
            // so this operation's result is a number rather than an arbitrary object.
            base.Invoke<int>(
				"RunImportData",
				new HashObject(
					new string[]{"sql"},
					new object[]{sql}),onSuccess);
		}

        #endregion

	}
}
