/*
 * Client proxy for the ColumnExpressionService path that wraps two remote checks. Each check packs
 * its arguments into a HashObject and calls the base Invoke. The methods return void, so the
 * Boolean result reaches the caller through onSuccess.
 */
namespace Galbenia.Web.UI.Proxy
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Ink;
	using System.Windows.Media.Animation;
	using Galbenia.Collections;
	using Galbenia.Net;

    public class ColumnExpressionServiceProxy : PageServiceProxy
    {
		public ColumnExpressionServiceProxy():base(@"Galbenia.IxveRix/Galbenia.Web.UI.ColumnExpressionService.ajax")
		{
		}

		public void CheckExprValid(string pagerId,  string exprText,  string exprChinese, WebServiceSucceedEventHandler<Boolean> onSuccess)
		{
			// Keys and values are matched by position, so both arrays must keep the same order
			// when a parameter is added or removed.
			this.Invoke<Boolean>("CheckExprValid",new HashObject(new string[]
	{
		"pagerId", "exprText", "exprChinese"
	}, new object[]
	{
		pagerId, exprText, exprChinese
	}), onSuccess, null);
		}

		public void CheckSpExprValid(string pagerId,  string exprText,  string exprChinese,  IHashObject record, WebServiceSucceedEventHandler<Boolean> onSuccess)
		{
			this.Invoke<Boolean>("CheckSpExprValid",new HashObject(new string[]
	{
		"pagerId", "exprText", "exprChinese", "record"
	}, new object[]
	{
		pagerId, exprText, exprChinese, record
	}), onSuccess, null);
		}
	}
}
