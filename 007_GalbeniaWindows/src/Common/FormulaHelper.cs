/*
 * Declares the kinds of formula elements (functions grouped by argument count and value type, plus
 * typed variables), an empty helper class, and static helpers that round numbers half away from
 * zero, either to a whole number or to a power of ten.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Galbenia.Collections;

namespace Galbenia.Windows.Common
{
    public enum FormulaParserType
    {
        NoParamFun,    //无参函数
        OneRealFun,    //单参数数学函数
        TwoRealFun,    //双参数数学函数
        NRealFun,      //任意个数学函数
        OneStrFun,     //单参数字符函数
        TwoStrFun,     //双参数字符函数
        NStrFun,       //任意个字符函数
        RealVar,       //数字变量
        IntVar,        //整数变量
        BoolVar,       //布尔变量
        StrVar         //字符变量
    }

    public class FormulaHelper
    {
    }

    public static class FpCalculateFun
    {
        public static long FpRound(double value)
        {
            // Casting to long truncates toward zero, so shifting by 0.5 away from zero rounds
            // halves outward: 2.5 gives 3 and -2.5 gives -3.
            if (value < 0)
                return (long)(value - 0.5);
            else
                return (long)(value + 0.5);
        }

        public static double FpRoundTo(double value, double digital)
        {
            double vInt = Math.Truncate(value);
            double vDec = value - vInt;

            double vT;
            // Exp(Log(10) * digital) is 10 to the power digital; a negative digital scales only
            // the fractional part: 3.14159 with -2 gives 14.159, which rounds to 14, scales back
            // to 0.14 and has 3 added for 3.14.
            if (digital < 0)
                vT = vDec / Math.Exp(Math.Log(10) * digital);
            else
                vT = vInt / Math.Exp(Math.Log(10) * digital);

            double vR;
            // For digital 2, 1234.5 keeps only its integer part 1234, so vT is 12.34, which rounds
            // to 12 and becomes 1200 below.
            if (value < 0)
                vR = Math.Truncate(vT - 0.5);
            else
                vR = Math.Truncate(vT + 0.5);

            vR *= Math.Exp(Math.Log(10) * digital);

            if (digital < 0)
                vR = vInt + vR;

            return vR;
        }
    }
}
