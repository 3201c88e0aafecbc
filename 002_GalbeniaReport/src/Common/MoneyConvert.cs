/*
 * Converts a money amount into Chinese uppercase financial wording, e.g. 1234 to 壹仟贰佰叁拾肆元整. The
 * string and int overloads convert their argument to decimal and delegate to the private decimal
 * overload. That overload drops the sign, rounds to cents with banker's rounding and writes the
 * amount as a digit string in cents. It then walks that string left to right, pairing each digit
 * with a unit character aligned from the right.
 */
using System;

namespace Galbenia.Report.Common
{
    public class MoneyConvert
    {
        public MoneyConvert()
        { }

        /// <summary>
        ///  数字到中文数字的转换
        /// </summary>
        /// <param name="numstr">数字字符串</param>
        /// <returns></returns>
        public static string GetUpper(string numstr)
        {
            // Any failure here, including one thrown by the decimal overload, is rethrown as a
            // plain Exception with the format message, losing the original exception type.
            try
            {
                decimal num = System.Convert.ToDecimal(numstr);
                return GetUpper(num);
            }
            catch
            {
                throw new Exception("金额格式不正确！");
            }
        }

        /// <summary>
        /// 数字到中文数字的转换
        /// </summary>
        /// <param name="numint">int类型的数字</param>
        /// <returns></returns>
        public static string GetUpper(int numint)
        {
            try
            {
                decimal num = System.Convert.ToDecimal(numint);
                return GetUpper(num);
            }
            catch
            {
                throw new Exception("金额格式不正确！");
            }
        }
        /// <summary>
        /// 名    称 :GetUpper
        /// 功    能 :数字到中文数字的转换
        /// 接口参数 :
        /// 参数名称        参数类型        参数描述
        /// num             decimal         数字
        /// 返 回 值 : 
        /// 返回类型        描述
        /// string          翻译成的中文大写
        /// </summary>
        private static string GetUpper(decimal num)
        {
            // strdeci and strun hold the digit text and unit text for the current position and are
            // appended to strgen after each step; nzero counts the zeros since the last nonzero
            // digit.
            string val;
            string strun = "";
            string strdeci = "";
            string strgen = "";
            int nzero = 0;
            //number字符串中对应的数字：零壹贰叁肆伍陆柒捌玖
            string number = "零壹贰叁肆伍陆柒捌玖";
            //unit字符串中对应的单位：万仟佰拾亿仟佰拾万仟佰拾元角分
            string unit = "万仟佰拾亿仟佰拾万仟佰拾元角分";
            string strnum = "";

            //取绝对值
            num = System.Math.Round(System.Math.Abs(num), 2);

            //把num:1234转换为strnum:123400
            strnum = System.Convert.ToInt64(num * 100).ToString();
            //strnum.Length=6
            int nlen = strnum.Length;
            //判断数字是否太大超出了数组范围
            if (nlen > 15)
            {
                // unit has 15 characters, so amounts of 10,000,000,000,000 yuan or more (16 or
                // more digits in cents) return this text instead of a conversion.
                return "溢出";
            }
            else
            {
                //截取unit字符串
                unit = unit.Substring(15 - nlen);
                //strnum="123400"
                //对每一位数字进行循环转换为中文
                int ni;
                // unit now holds its last nlen characters, so counting from the right, index
                // nlen-1 is 分, nlen-2 角, nlen-3 元, nlen-7 万 and nlen-11 亿; for 1234, strnum is
                // 123400 and unit is 仟佰拾元角分.
                for (ni = 0; ni < nlen; ni++)
                {
                    val = strnum.Substring(ni, 1);
                    int vl = System.Convert.ToInt32(val);
                    if (ni != (nlen - 3) && ni != (nlen - 7) && ni != (nlen - 11) && ni != (nlen - 15))
                    {
                        if (val == "0")
                        {
                            strdeci = "";
                            strun = "";
                            nzero = nzero + 1;
                        }
                        else
                        {
                            // A nonzero digit after zeros gets a 零 prefix: 10.05 (strnum 1005)
                            // gives 壹拾元零伍分.
                            if (val != "0" && nzero != 0)
                            {
                                strdeci = "零" + number.Substring(vl, 1);
                                strun = unit.Substring(ni, 1);
                                nzero = 0;
                            }
                            else
                            {
                                strdeci = number.Substring(vl, 1);
                                strun = unit.Substring(ni, 1);
                                nzero = 0;
                            }
                        }
                    }
                    else
                    {
                        if (val != "0" && nzero != 0)
                        {
                            strdeci = "零" + number.Substring(vl, 1);
                            strun = unit.Substring(ni, 1);
                            nzero = 0;
                        }
                        else
                        {
                            if (val != "0" && nzero == 0)
                            {
                                strdeci = number.Substring(vl, 1);
                                strun = unit.Substring(ni, 1);
                                nzero = 0;
                            }
                            else
                            {
                                // Three or more zeros before a zero group digit mean the whole
                                // group is empty and its unit is dropped, so 100000000 gives 壹亿元整,
                                // not 壹亿万元整.
                                if (val == "0" && nzero >= 3)
                                {
                                    strdeci = "";
                                    strun = "";
                                    nzero = nzero + 1;
                                }
                                else
                                {
                                    // Otherwise a zero group digit still writes its unit: 100000
                                    // gives 壹拾万元整.
                                    if (nlen >= 11)
                                    {
                                        strdeci = "";
                                        strun = unit.Substring(ni, 1);
                                        nzero = nzero + 1;
                                    }
                                    else
                                    {
                                        strdeci = "";
                                        strun = unit.Substring(ni, 1);
                                        nzero = nzero + 1;
                                    }
                                }
                            }
                        }
                    }
                    // At the 元 and 亿 positions the unit is written regardless of zeros, replacing
                    // any empty unit chosen above.
                    if (ni == (nlen - 11) || ni == (nlen - 3))
                    {
                        strun = unit.Substring(ni, 1);
                    }
                    strgen = strgen + strdeci + strun;
                    // A zero in the 分 place ends the text with 整, as in 10.50 giving 壹拾元零伍角整.
                    if (ni == (nlen - 1) && val == "0")
                    {
                        strgen = strgen + '整';
                    }
                }
                // A zero amount, or one like 0.004 that rounds to zero, would otherwise leave only
                // 整, since strnum is just 0.
                if (num == 0)
                {
                    strgen = "零元整";
                }
                return strgen;
            }

        }
    }
}
