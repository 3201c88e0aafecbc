/*
 * Validates a numeric string, then inserts a comma before every third integer digit counted from
 * the right, keeping any leading minus sign and the fractional part as they are; GetAccountant
 * checks the text parses before passing it to the grouping routine.
 */
namespace Galbenia.Report.Common {

    using Galbenia.Report.Devices;
    using System;


    /// <summary>
    /// 会计形式转换器，对数字进行转换处理，三位加一个，显示正负样式，负数的“负数”前置等
    /// </summary>
    public class AccountantConvert {
	/// <summary>
	/// 实例化
	/// </summary>
	public AccountantConvert() {

	}

	/// <summary>
	/// 获得会计格式化
	/// </summary>
	/// <param name="numstr"></param>
	/// <returns></returns>
	public static string GetAccountant(string numstr) {
	    try {
		// The parsed value is discarded; this call only rejects non-numeric text, and any failure
		// here or in formatting surfaces as the same generic exception.
		System.Convert.ToDouble(numstr);
		return ToAccountantFormat(numstr);
	    } catch {
		throw new Exception("字段格式不正确！");
	    }
	}

	/// <summary>
	/// 转换成会计格式化
	/// </summary>
	/// <param name="numstr"></param>
	/// <returns></returns>
	static string ToAccountantFormat(string numstr) {
	    if (string.IsNullOrEmpty(numstr))
		return numstr;

	    else if (numstr.Contains(","))
		return numstr;
	    else {
		string fh = numstr.Substring(0, 1);
		string dsz = "";        //小数点后的字符
		string zsz = "";        //整数
		if (fh.Equals("-")) {
		    fh = "-";
		    numstr = numstr.Split('-')[1].Trim();
		} else
		    fh = "";
		if (numstr.Contains(".")) {
		    dsz = "." + numstr.Split('.')[1].Trim();
		    zsz = numstr.Split('.')[0].Trim();
		} else
		    zsz = numstr;
		string _DisNum = "";        //最后生成的字符串
		int temp = zsz.Length;
		int j = 0;
		for (; temp > 0; temp--, j++) {
		    _DisNum = _DisNum.Insert(0, zsz.Substring(temp - 1, 1));
		    // A comma goes before each third digit unless that digit is the leftmost: "-1234.5"
		    // builds 4, 34, ,234, 1,234 and returns "-1,234.5", while "123" gets none.
		    if (j % 3 == 2 && j != zsz.Length - 1) {
			_DisNum = _DisNum.Insert(0, ",");
		    }
		}
		return fh + _DisNum + dsz;
	    }
	}
    }
}
