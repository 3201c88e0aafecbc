/*
 * Supplies the parts of a formula evaluator: numeric constants, message texts, a parse-state
 * snapshot, user variable records and the built-in function library. Booleans are carried as
 * doubles, with exactly 1 meaning true and exactly 0 meaning false, so the logic functions reject
 * every other value. Each BuildInFuncs method receives the FormulaParser by reference and reports
 * a problem by calling SetErrNo with a numeric code, then returns FP_FALSE or 0, so the caller
 * must read ErrNo to tell a failure from a real zero. Functions that take several arguments
 * receive them already evaluated in a List<double>.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Browser;

namespace Galbenia.Windows.Common
{
    /// <summary>
    /// 公式解释器常数
    /// </summary>
    public static class FormulaParserConstData
    {
        /// <summary>
        /// 布尔数当作浮点数中的真
        /// </summary>
        public static double FP_TRUE = 1;

        /// <summary>
        /// 布尔数当作浮点数中的假
        /// </summary>
        public static double FP_FALSE = 0;

        /// <summary>
        /// 浮点数的最大值1.0e38
        /// </summary>
        public static double FP_MAXFLOAT = 9.99999999e+37;

        /// <summary>
        /// 长整数的最大值2147483646
        /// </summary>
        public static long FP_MAXLONG = 2147483646;

        /// <summary>
        /// 用户自定义异常从这里开始
        /// </summary>
        public static int FP_USERMSG = 100;

        /// <summary>
        /// 无异常
        /// </summary>
        public static int FP_OK = 0;
    }


    /// <summary>
    /// 公式解释器错误代码
    /// </summary>
    internal static class FormulaParserErrorMsg
    {
        /// <summary>
        /// 未发现对象
        /// </summary>
        public static string ObjectNotFound = "未发现对象";

        /// <summary>
        /// 函数名不存在
        /// </summary>
        public static string FunctionNotFound = "函数名不存在";

        /// <summary>
        /// iff条件表达式值应为'True'或'False'
        /// </summary>
        public static string IffConditionsNeedsToBeBoolean = "iff条件表达式值应为'True'或'False'";

        /// <summary>
        /// iff需要3个参数
        /// </summary>
        public static string IffNeedsExact3Parameters = "iff需要3个参数";

        /// <summary>
        /// RoundTo第二个参数必须为整数
        /// </summary>
        public static string RoundToNeedSecondParamToBeInt = "RoundTo第二个参数必须为整数";

        /// <summary>
        /// 计算标准偏差至少需要2个参数
        /// </summary>
        public static string StandardDeviationNotDefinedForLe = "计算标准偏差至少需要2个参数";

        /// <summary>
        /// 随机数的范围太大
        /// </summary>
        public static string RNDRangeToLarge = "随机数的范围太大";

        /// <summary>
        /// 计算平均值至少需要1个参数
        /// </summary>
        public static string AverageNotDefinedForZeroItems = "计算平均值至少需要1个参数";

        /// <summary>
        /// “Arccoth(x)中x的绝对值不能小于等于1
        /// </summary>
        public static string ArccothXNotDefinedForAbsX1 = "Arccoth(x)中x的绝对值不能小于等于1";

        /// <summary>
        /// "Arcsech(x)中x不能小于等于0或大于1
        /// </summary>
        public static string ArcsechXNotDefinedForX0OrX1 = "Arcsech(x)中x不能小于等于0或大于1";

        /// <summary>
        /// Arccsch(0)未定义
        /// </summary>
        public static string Arccsch0NotDefined = "Arccsch(0)未定义";

        /// <summary>
        /// ArcTanh(x)中x的绝对值不能大于等于1
        /// </summary>
        public static string ArcTanhXNotDefinedForAbsX1 = "ArcTanh(x)中x的绝对值不能大于等于1";

        /// <summary>
        /// ArcCosh(x)中x不能小于1
        /// </summary>
        public static string ArcCoshXNotDefinedForX1 = "ArcCosh(x)中x不能小于1";

        /// <summary>
        /// Coth(0)未定义
        /// </summary>
        public static string Coth0NotDefined = "Coth(0)未定义";

        /// <summary>
        /// Csch(0)未定义
        /// </summary>
        public static string Csch0NotDefined = "Csch(0)未定义";

        /// <summary>
        /// 函数的参数值太大
        /// </summary>
        public static string ParameterToLarge = "函数的参数值太大";

        /// <summary>
        /// Cot(n*PI)未定义
        /// </summary>
        public static string CotNPINotDefined = "Cot(n*PI)未定义";

        /// <summary>
        /// Sec((2n+1)*PI/2)未定义
        /// </summary>
        public static string Sec2n1PI2NotDefined = "Sec((2n+1)*PI/2)未定义";

        /// <summary>
        /// Csc(n*PI)未定义
        /// </summary>
        public static string CscNPINotDefined = "Csc(n*PI)未定义";

        /// <summary>
        /// Sqrt(x)中x小于0，使得计算结果为复数
        /// </summary>
        public static string SQRTXForX0ComplexNumber = "Sqrt(x)中x小于0，使得计算结果为复数";

        /// <summary>
        /// LN(x)或LOG(x)中x小于0，使得计算结果为复数
        /// </summary>
        public static string LNXOrLOGXForX0ComplexNumber = "LN(x)或LOG(x)中x小于0，使得计算结果为复数";

        /// <summary>
        /// 非布尔表达式
        /// </summary>
        public static string NotABooleanExpression = "非布尔表达式";

        /// <summary>
        /// TAN((2n+1)*PI/2)未定义
        /// </summary>
        public static string TAN2n1PI2NotDefined = "TAN((2n+1)*PI/2)未定义";

        /// <summary>
        /// 字符串引用结束符不匹配!
        /// </summary>
        public static string MatchingEndStringQuoteNotFound = "字符串引用结束符不匹配!";

        /// <summary>
        /// 遗失字符串引用
        /// </summary>
        public static string MissingStringQuote = "遗失字符串引用";

        /// <summary>
        /// 未实现的函数
        /// </summary>
        public static string FunctionNotFullyImplementedYet = "函数未实现";

        /// <summary>
        /// 函数已存在
        /// </summary>
        public static string FunctionAlreadyAdded = "函数已存在";

        /// <summary>
        /// 函数或常量不足
        /// </summary>
        public static string NotEnoughObjectsOrConstants = "函数或常量不足";

        /// <summary>
        /// 内存错误
        /// </summary>
        public static string MemoryProblems = "内存错误";

        /// <summary>
        /// 参数数目不正确
        /// </summary>
        public static string WrongNumberOfParameters = "参数数目不正确";

        /// <summary>
        /// 参数无效
        /// </summary>
        public static string WrongTypeOfParameters = "参数无效";

        /// <summary>
        /// 函数名称中有无效的字符
        /// </summary>
        public static string IllegalCharactersInFunctionname = "函数名称中有无效的字符";

        /// <summary>
        /// 计算中间结果超过范围
        /// </summary>
        public static string IntermediateResultOutOfRange = "计算中间结果超过范围";

        /// <summary>
        /// 函数或常量太多
        /// </summary>
        public static string ToManyFunctionOrConstants = "函数或常量太多";

        /// <summary>
        /// 被0除
        /// </summary>
        public static string DivideByZero = "被0除";

        /// <summary>
        /// 空字符串
        /// </summary>
        public static string EmptyString = "空字符串";

        /// <summary>
        /// 指数为复数
        /// </summary>
        public static string RealExponentComplexNumber = "指数为复数";

        ///<summary>
        ///"( ) 不匹配
        ///</summary>
        public static string Mismatch = "( ) 不匹配";//"( ) mismatch"

        /// <summary>
        /// 未知的函数
        /// </summary>
        public static string UnkownFunction = "未知的函数";

        /// <summary>
        /// 无效的数字
        /// </summary>
        public static string InvalidFormatOfANumber = "无效的数字";
 
        ///<summary>
        ///结果正确
        ///</summary>
        public static string ResultOk = "结果正确";
    }


    /// <summary>
    /// 公式解释器状态
    /// restoreState从这里获取状态
    /// </summary>
    internal class FormulaParserState
    {
        /// <summary>
        /// These three fields form one snapshot of parse state: the text, the integer lp and the
        /// character held in nextChar. They are plain public fields, so a snapshot only holds
        /// together when all three are set at the same moment.
        /// </summary>
        public string line;

        public int lp;

        public char nextChar;
    }


    /// <summary>
    /// 公式解释器中用户添加的浮点变量
    /// </summary>
    internal class FormulaParserUserReal
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string name;

        /// <summary>
        /// 值
        /// </summary>
        public double value;
    }


    /// <summary>
    /// 公式解释器中用户添加的布尔变量
    /// </summary>
    internal class FormulaParserUserBool
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string name;

        /// <summary>
        /// 值
        /// </summary>
        public bool value;
    }


    /// <summary>
    /// 内置函数库
    /// </summary>
    internal class BuildInFuncs
    {
        /// <summary>
        /// NOT
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="value">参数</param>
        /// <returns>取反值</returns>
        public double mNOT(ref FormulaParser context, ref double value)
        {
            // Only exact 1 or 0 count as booleans. NOT(0) gives 1 and NOT(1) gives 0, while NOT(2)
            // or NOT(0.5) sets error 13 and returns FP_FALSE.
            if ((value != FormulaParserConstData.FP_TRUE) && (value != FormulaParserConstData.FP_FALSE))
            {
                context.SetErrNo(13);
                return FormulaParserConstData.FP_FALSE;
            }
            return ((value == FormulaParserConstData.FP_FALSE) ? FormulaParserConstData.FP_TRUE : FormulaParserConstData.FP_FALSE);
        }

        /// <summary>
        /// 真
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>真值</returns>
        public double mTRUE(ref FormulaParser context)
        {
            return FormulaParserConstData.FP_TRUE;
        }

        /// <summary>
        /// 假
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>假</returns>
        public double mFALSE(ref FormulaParser context)
        {
            return FormulaParserConstData.FP_FALSE;
        }

        /// <summary>
        /// 逻辑&
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="reals">参数</param>
        /// <returns>逻辑值</returns>
        public double mAND(ref FormulaParser context, ref List<double> reals)
        {
            // Starts from true, the identity of AND, so an empty list keeps it true and returns
            // FP_TRUE when no error is pending.
            bool retVal = true;

            double real;
            // Every item is visited even after a false one, so a later non-boolean still raises an
            // error; AND(1,1,0) runs true, true, false and returns FP_FALSE.
            foreach (double item in reals)
            {
                real = (double)item;
                if ((real != FormulaParserConstData.FP_TRUE) && (real != FormulaParserConstData.FP_FALSE))
                {
                    context.SetErrNo(13);
                }

                // Once ErrNo is no longer FP_OK, whether set by this call or before it, each
                // remaining item calls SetErrNo(14) instead of folding its value in.
                if (context.ErrNo == FormulaParserConstData.FP_OK && reals.Count > 0)
                {
                    retVal = (retVal && ((real == FormulaParserConstData.FP_TRUE) ? true : false));
                }
                else
                    context.SetErrNo(14);
            }

            // A pending error forces FP_FALSE even when every value was true.
            if (context.ErrNo == FormulaParserConstData.FP_OK && retVal == true)
                return FormulaParserConstData.FP_TRUE;
            else
                return FormulaParserConstData.FP_FALSE;
        }

        /// <summary>
        /// OR
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="reals">参数</param>
        /// <returns>逻辑或值</returns>
        public double mOR(ref FormulaParser context, ref List<double> reals)
        {
            // Starts from false, the identity of OR, so an empty list returns FP_FALSE; OR(0,0,1)
            // runs false, false, true and returns FP_TRUE.
            bool retVal = false;

            double real;
            foreach (double item in reals)
            {
                real = (double)item;
                if ((real != FormulaParserConstData.FP_TRUE) && (real != FormulaParserConstData.FP_FALSE))
                {
                    context.SetErrNo(13);
                }

                // Error handling matches mAND: after the first non-boolean, or when ErrNo was
                // already set on entry, every later item calls SetErrNo(14).
                if (context.ErrNo == FormulaParserConstData.FP_OK && reals.Count > 0)
                {
                    retVal = (retVal || ((real == FormulaParserConstData.FP_TRUE) ? true : false));
                }
                else
                    context.SetErrNo(14);
            }

            if (context.ErrNo == FormulaParserConstData.FP_OK && retVal == true)
                return FormulaParserConstData.FP_TRUE;
            else
                return FormulaParserConstData.FP_FALSE;
        }

        /// <summary>
        /// 逻辑异或
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="real1">第一个参数值</param>
        /// <param name="real2">第二个参数值</param>
        ///<returns>异或值</returns>
        public double mXOR(ref FormulaParser context, ref double real1, ref double real2)
        {
            // Both operands are checked before they are combined. XOR(1,0) gives FP_TRUE, XOR(1,1)
            // and XOR(0,0) give FP_FALSE, and XOR(1,2) sets error 13.
            if (((real1 != FormulaParserConstData.FP_TRUE) && (real1 != FormulaParserConstData.FP_FALSE)) || ((real2 != FormulaParserConstData.FP_TRUE) && (real2 != FormulaParserConstData.FP_FALSE)))
            {
                context.SetErrNo(13);
                return FormulaParserConstData.FP_FALSE;
            }
            return (((real1 == FormulaParserConstData.FP_TRUE) ^ (real2 == FormulaParserConstData.FP_TRUE)) ? FormulaParserConstData.FP_TRUE : FormulaParserConstData.FP_FALSE);
        }

        /// <summary>
        /// string与string比较
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="str1">第一个字符串 </param>
        /// <param name="str2">第二个字符串</param>
        /// <returns>真值或者假值</returns>
        public double mSTRCOMP(ref FormulaParser context, ref string str1, ref string str2)
        {
            // String.Equals compares ordinally and case-sensitively, so "abc" against "ABC" yields
            // FP_FALSE.
            return ((str1.Equals(str2)) ? FormulaParserConstData.FP_TRUE : FormulaParserConstData.FP_FALSE);
        }

        /// <summary>
        /// IIF条件分支
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="reals">参数列表</param>
        ///<returns>返回参数2或参数3</returns>
        public double mIFF(ref FormulaParser context, ref List<double> reals)
        {
            // Exactly three values are required: the condition, the value for true and the value
            // for false. Any other count sets error 35 and falls through to return FP_FALSE.
            if (reals.Count != 3)
            {
                context.SetErrNo(35);
            }
            else
            {
                // Both branch values arrive already computed in the list, so this only picks one.
                // IIF(1,5,7) returns 5, IIF(0,5,7) returns 7, and IIF(3,5,7) sets error 36.
                if ((reals[0] != FormulaParserConstData.FP_TRUE) && (reals[0] != FormulaParserConstData.FP_FALSE))
                    context.SetErrNo(36);
                else
                    return ((reals[0] == FormulaParserConstData.FP_TRUE) ? reals[1] : reals[2]);
            }

            // Reached only on an error, so callers must check ErrNo to tell this 0 from a real
            // result.
            return FormulaParserConstData.FP_FALSE;
        }

        /// <summary>
        /// 返回0到1之间随机数
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>返回0到1之间随机数</returns>
        public double mRAND(ref FormulaParser context)
        {
            // A new Random is created on each call, and NextDouble returns a value in [0, 1).
            Random r = new Random();
            return r.NextDouble();
        }

        /// <summary>
        /// 返回0到某个数之间取整随机数
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="real">某个正整数</param>
        /// <returns>返回0到某个数之间取整随机数</returns>
        public double mRND(ref FormulaParser context, ref double real)
        {
            int i;
            // The value is checked by formatting it as text and parsing that text as an int. 10
            // becomes "10" and parses to 10, but 2.5 becomes "2.5", which int.TryParse rejects. So
            // fractional input sets error 37 here, as do negatives and values too large for int.
            if (!int.TryParse(real.ToString(), out i) || i < 0)
                context.SetErrNo(37);
            else
                if (i != real)
                    context.SetErrNo(41);
                else
                {
                    Random r = new Random();
                    // The upper bound is exclusive, so RND(10) gives 0..9; a negative value has
                    // already set error 37 above.
                    return r.Next(0, (int)real);
                }

            // Every error path above ends here with FP_FALSE.
            return FormulaParserConstData.FP_FALSE;
        }

        /// <summary>
        /// 圆周率
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>返回圆周率</returns>
        public double mPI(ref FormulaParser context)
        {
            return Math.PI;
        }

        /// <summary>
        /// E
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>返回E</returns>
        public double mE(ref FormulaParser context)
        {
            // Math.Exp(1.0) yields e, about 2.71828.
            return Math.Exp(1.0);
        }

        /// <summary>
        /// 取绝对值
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="real">参数</param>
        ///<returns>参数的绝对值</returns>
        public double mABS(ref FormulaParser context, ref double real)
        {
            return Math.Abs(real);
        }

        /// <summary>
        /// 四舍五入取整
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="real">参数</param>
        /// <returns>返回四舍五入的整数</returns>
        public double mROUND(ref FormulaParser context, ref double real)
        {
            // Values at or above FP_MAXLONG (2147483646) set error 11 and return FP_FALSE; every
            // smaller value goes to FpRound.
            if (real < FormulaParserConstData.FP_MAXLONG)
                return FpCalculateFun.FpRound(real);

            context.SetErrNo(11);
            return FormulaParserConstData.FP_FALSE;
        }

        /// <summary>
        /// 按指定位数小数取整
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="real1">要取整的较大浮点数</param>
        /// <param name="real2">指定位数的大于0的整数</param>
        /// <returns>返回指定位数的浮点数</returns>
        public double mROUNDTO(ref FormulaParser context, ref double real1, ref double real2)
        {
            // The value's magnitude must stay under FP_MAXLONG, otherwise error 11 is set. The
            // digit count must equal FpRound of itself, otherwise error 41 is set. Only when both
            // checks pass does FpRoundTo compute the result.
            if (Math.Abs(real1) < FormulaParserConstData.FP_MAXLONG)
            {
                if (FpCalculateFun.FpRound(real2) != real2)
                    context.SetErrNo(41);
                else
                    return FpCalculateFun.FpRoundTo(real1, real2);
            }
            else
                context.SetErrNo(11);

            // Shared return for both error branches.
            return FormulaParserConstData.FP_FALSE;
        }

        /// <summary>
        /// 返回最大值
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="reals">参数列表</param>
        /// <returns>返回最大值</returns>
        public double mMAX(ref FormulaParser context, ref List<double> reals)
        {
			// Starting from the first element rather than a fixed low value keeps all-negative
			// lists right: MAX(-5,-2) starts at -5 and ends at -2. An empty list returns 0.0
			// without setting an error.
			double max = reals.Count > 0 ? reals[0] : 0.0;

            double real;
            foreach (double item in reals)
            {
                real = (double)item;
                max = Math.Max(max, real);
            }
            return max;
        }

        /// <summary>
        /// 返回最小值
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="reals">参数列表</param>
        /// <returns>返回最小值</returns>
        public double mMIN(ref FormulaParser context, ref List<double> reals)
        {
            // MIN(3,1,2) steps through 3, 1, 1. An empty list returns 0.0 with no error.
            double min = reals.Count > 0 ? reals[0] : 0.0;
            double real;
            foreach (double item in reals)
            {
                real = (double)item;
                min = Math.Min(min, real);
            }
            return min;
        }

        /// <summary>
        /// 数列求和
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="reals">参数列表</param>
        /// <returns>数列求和</returns>
        public double mSUM(ref FormulaParser context, ref List<double> reals)
        {
            // An empty list sums to 0 with no error.
            double sum = 0.0;

            double real;
            foreach (double item in reals)
            {
                real = (double)item;
                // Both terms are divided by 10 before adding, so the guard itself cannot overflow.
                // A step is accepted only while |sum + real| stays under FP_MAXFLOAT, about 1e38.
                // With sum 9e37 and real 2e37, the test compares 1.1e37 against about 1e37, sets
                // error 11 and stops.
                if (Math.Abs((sum / 10.0 + real / 10.0)) < FormulaParserConstData.FP_MAXFLOAT / 10)
                    sum = sum + real;
                else
                {
                    context.SetErrNo(11);
                    // Returns 0 rather than the partial sum, so an overflow reads as zero unless
                    // ErrNo is checked.
                    return 0;
                }
            }
            return sum;
        }

        /// <summary>
        /// 求平均值
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="reals">参数列表</param>
        ///<returns>返回求平均值</returns>
        public double mAVG(ref FormulaParser context, ref List<double> reals)
        {
            // An empty list would divide by zero, so it sets error 28 and returns 0 instead.
            if (reals.Count <= 0)
            {
                context.SetErrNo(28);
                return 0;
            }
            double Evg = 0.0;
            double real;
            foreach (double item in reals)
            {
                real = (double)item;
                Evg = Evg + real;
            }
            // AVG(2,4,9) accumulates 15 and divides by the count 3 to give 5.
            Evg = (Evg / (double)(reals.Count));
            return Evg;
        }

        /// <summary>
        /// 实数的整数部分
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="real">参数</param>
        /// <returns>实数的整数部分</returns>
        public double mINT(ref FormulaParser context, ref double real)
        {
            // Math.Truncate rounds toward zero, so INT(2.7) is 2 and INT(-2.7) is -2. Magnitudes
            // beyond int.MaxValue set error 40 and return 0.
            if (Math.Abs(real) <= int.MaxValue)
                return Math.Truncate(real);
            else
            {
                context.SetErrNo(40);
                return 0;
            }
        }

        /// <summary>
        /// 实数的小数部分
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="real">参数</param>
        /// <returns>实数的小数部分</returns>
        public double mFRAC(ref FormulaParser context, ref double real)
        {
            // Subtracting the truncated part keeps the input's sign: FRAC(2.75) is 0.75 and
            // FRAC(-2.75) is -0.75. The same int.MaxValue bound and error 40 apply as in mINT.
            if (Math.Abs(real) <= int.MaxValue)
                return (real - Math.Truncate(real));
            else
            {
                context.SetErrNo(40);
                return 0;
            }
        }

        /// <summary>
        /// 字符串长度
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="str">字符串参数</param>
        ///<returns>返回字符串长度</returns>
        public double mLEN(ref FormulaParser context, ref string str)
        {
            // Length counts UTF-16 code units, so a character outside the basic plane counts as 2.
            return str.Length;
        }

        ///<summary>
        /// 求平方
        ///</summary>
        ///<param name="context">上下文</param>
        ///<param name="real">参数</param>
        ///<returns>返回参数求平方</returns>
        public double mSQR(ref FormulaParser context, ref double real)
        {
            // Zero skips the logarithm, since Log(0) is negative infinity, and returns 0 with no
            // error.
            if (Math.Abs(real) > 0)
            {
                // Comparing 2·ln|x| with ln(FP_MAXFLOAT), about 87.5, keeps x² below FP_MAXFLOAT
                // without computing it first. Because the absolute value is taken, very small
                // inputs are also rejected: roughly any |x| outside 1e-19 to 1e19 sets error 11.
                // For x = 3, 2·ln 3 ≈ 2.2 passes and the result is 9.
                if (Math.Abs(2.0 * Math.Log(Math.Abs(real))) < Math.Log(FormulaParserConstData.FP_MAXFLOAT))
                    return Math.Pow(real, 2.0);
                context.SetErrNo(11);
            }
            // Reached for x = 0 and after the range error above.
            return 0;
        }

        /// <summary>
        /// 开平方
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="real">参数</param>
        ///<returns>返回参数开平方</returns>
        public double mSQRT(ref FormulaParser context, ref double real)
        {
            // Negative input sets error 8 and returns 0; zero is allowed and gives 0.
            if (real >= 0)
                return Math.Sqrt(real);

            context.SetErrNo(8);
            return 0;
        }

        /// <summary>
        /// 求符号
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="real">参数</param>
        /// <returns>返回参数符号</returns>
        public double mSGN(ref FormulaParser context, ref double real)
        {
            // A NaN argument fails both comparisons and falls through to -1.
            if (real == 0) return 0;
            if (real > 0) return 1;
            return (-1);
        }

        /// <summary>
        /// 求现年
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>返回现年</returns>
        public double mYEAR(ref FormulaParser context)
        {
            // Each date function reads the local clock on its own call.
            return (DateTime.Now.Year);
        }

        /// <summary>
        /// 求月份
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>返回现月份</returns>
        public double mMONTH(ref FormulaParser context)
        {
            return (DateTime.Now.Month);
        }

        /// <summary>
        /// 求日
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>返回现今日</returns>
        public double mDAY(ref FormulaParser context)
        {
            return (DateTime.Now.Day);
        }

        /// <summary>
        /// 数值转换
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="str">字符串  </param>
        /// <returns>返回数值</returns>
        public double mVAL(ref FormulaParser context, ref string str)
        {
            try
            {
                return Convert.ToDouble(str);
            }
            catch
            {
                // Any parse failure, such as bad format or overflow, becomes error 40 with result
                // 0.
                context.SetErrNo(40);
                return 0;
            }
        }

        /// <summary>
        /// 求e的x次方
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="real">某一实数</param>
        ///<returns>返回e的x次方</returns>
        public double mEXP(ref FormulaParser context, ref double real)
        {
            // The same ln(FP_MAXFLOAT) ≈ 87.5 bound applies in both directions. EXP(88) sets error
            // 11 and returns 0, and so does EXP(-88), even though its true value is tiny.
            if (Math.Abs(real) < Math.Log(FormulaParserConstData.FP_MAXFLOAT))
                return Math.Exp(real);

            context.SetErrNo(11);
            return 0;
        }

        /// <summary>
        /// 求自然对数
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="real">某一实数</param>
        ///<returns>返回自然对数</returns>
        public double mLN(ref FormulaParser context, ref double real)
        {
            // Zero and negatives both set error 7; LN(1) gives 0.
            if (real > 0)
                return Math.Log(real);
            context.SetErrNo(7);
            return 0;
        }

        /// <summary>
        /// 求对数
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="real">某一实数</param>
        /// <returns>返回对数</returns>
        public double mLOG(ref FormulaParser context, ref double real)
        {
            // Base-10 logarithm with the same domain rule as mLN: LOG(100) gives 2, and LOG(0)
            // sets error 7.
            if (real > 0)
                return Math.Log10(real);

            context.SetErrNo(7);
            return 0;
        }

        /// <summary>
        /// 求标准偏差
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="reals">参数列表</param>
        /// <returns>样本标准偏差</returns>
        public double mSTD(ref FormulaParser context, ref List<double> reals)
        {
            // At least two values are needed because the divisor is n - 1; fewer set error 29 and
            // return 0.
            if (reals.Count < 2)
            {
                context.SetErrNo(29);
                return 0;
            }

            // mAVG cannot fail here because the count is already at least 2, so it only supplies
            // the mean.
            double evg = mAVG(ref context, ref reals);

            double diff2total = 0.0; double real;
            foreach (double item in reals)
            {
                real = (double)item;
                diff2total += Math.Pow((real - evg), 2);
            }
            // This is the sample standard deviation. For 2 and 4 the mean is 3, the squared
            // deviations sum to 2, dividing by n - 1 = 1 gives 2, and the square root is about
            // 1.414.
            return Math.Sqrt(diff2total / (reals.Count - 1));
        }
    }
}
