/*
 * Converts an amount into Chinese uppercase currency wording such as 柒千肆百陆十叁元整. The public string
 * and int overloads turn their input into a decimal and hand it to the private decimal overload.
 * That overload rounds to fen and walks the digits from left to right against a unit string
 * aligned to the right. It counts runs of zeros so that each run is written as at most one 零, and
 * it returns 溢出 when more than 15 digits are needed.
 */
using System;

namespace Galbenia.Report.Common
{
    /// <summary>
    /// 金额转为大写
    /// </summary>
    public class AmountConvert
    {
        public AmountConvert()
        {
        }

        /// <summary>
        /// 将数量转换为大写，字符串
        /// </summary>
        /// <param name="numstr">数字字符串格式,带两位小数</param>
        /// <returns></returns>
        public static string GetUpper(string numstr)
        {
            // Convert.ToDecimal parses with the current culture. A parse failure, or any exception
            // from GetUpper(decimal), is replaced by a plain Exception with a fixed message and
            // without the original as inner exception.
            try
            {
                var num = Convert.ToDecimal(numstr);
                return GetUpper(num);
            }
            catch
            {
                throw new Exception("数量格式不正确！");
            }
        }

        /// <summary>
        /// 将整数转换为大写，字符串
        /// </summary>
        /// <param name="numint">整型数</param>
        /// <returns></returns>
        public static string GetUpper(int numint)
        {
            try
            {
                var num = Convert.ToDecimal(numint);
                return GetUpper(num);
            }
            catch
            {
                throw new Exception("数量格式不正确！");
            }
        }


        /// <summary>
        /// 从参数: 7463, 返回为: 柒千肆百陆十叁元整
        /// </summary>
        private static string GetUpper(decimal num)
        {
            // Digit glyphs indexed by digit value, so Substring(d, 1) gives the glyph for digit d.
            const string cnvst = "零壹贰叁肆伍陆柒捌玖";
            string vunit = "万千百十亿千百十万千百十元角分";
            string strc = "";
            string strnum = "";
            string strcnum = "";
            int len, i;
            string strcn = "";
            string vunits = "";
            // Counts the zero digits seen since the last nonzero digit; it decides whether 零 is
            // inserted and whether an all-zero section drops its unit.
            int y = 0;

            // The sign is dropped, and Math.Round(decimal, int) rounds midpoints to even, so 0.125
            // becomes 0.12 while 0.135 becomes 0.14.
            num = Math.Round(Math.Abs(num), 2);
            // Whole fen as a digit string, e.g. 7463 gives 746300 with length 6.
            strnum = ((Int64)(num * 100)).ToString();
            len = strnum.Length;
            if (len > 15)
            {
                return "溢出";
            }
            else
            {
                // Keeps the last len units so that the final digit lines up with 分; for length 6
                // this is 千百十元角分.
                vunit = vunit.Substring(15 - len);
                for (i = 0; i < len; i++)
                {
                    strc = strnum.Substring(i, 1);
                    int confc = Convert.ToInt32(strc);
                    // Positions len-3, len-7, len-11 and len-15 hold the 元, 万, 亿 and top 万 digits,
                    // which close a four-digit section and need their own zero handling.
                    if ((i != len - 3) && (i != len - 7) && (i != len - 11) && (i != len - 15))
                    {
                        if (strc == "0")
                        {
                            strcn = "";
                            vunits = "";
                            y = y + 1;
                        }
                        else
                        {
                            // A nonzero digit after zeros gets one 零 in front, so 10050 gives
                            // 壹万零伍十元整.
                            if ((strc != "0") && (y != 0))
                            {
                                strcn = "零" + cnvst.Substring(confc, 1);
                                vunits = vunit.Substring(i, 1);
                                y = 0;
                            }
                            else
                            {
                                strcn = cnvst.Substring(confc, 1);
                                vunits = vunit.Substring(i, 1);
                                y = 0;
                            }
                        }
                    }
                    else
                    {
                        //银行确认时，末尾不要零
                        if ((strc != "0") && (y != 0))
                        {
                            strcn = "零" + cnvst.Substring(confc, 1);
                            vunits = vunit.Substring(i, 1);
                            y = 0;
                        }
                        else
                        {
                            if ((strc != "0") && (y == 0))
                            {
                                strcn = cnvst.Substring(confc, 1);
                                vunits = vunit.Substring(i, 1);
                                y = 0;
                            }
                            else
                            {
                                // A zero closing a section after three or more zeros means the
                                // whole section is empty and its unit is left out; otherwise the
                                // zero is silent but the section unit is still written.
                                if ((strc == "0") && (y >= 3))
                                {
                                    strcn = "";
                                    vunits = "";
                                    y = y + 1;
                                }
                                else if (len >= 11)
                                {
                                    strcn = "";
                                    vunits = vunit.Substring(i, 1);
                                    y = y + 1;
                                }
                                else
                                {
                                    strcn = "";
                                    vunits = vunit.Substring(i, 1);
                                    y = y + 1;
                                }
                            }
                        }
                    }
                    // 亿 and 元 are written even when their section is all zero; 100000 yields 壹十,
                    // then 万, then silent zeros, 元 forced here, and 整, giving 壹十万元整.
                    if ((i == len - 11) || (i == len - 3))  //如果该位是亿位或元位，则必须写上
                    {
                        vunits = vunit.Substring(i, 1);
                    }
                    strcnum = strcnum + strcn + vunits;
                    // Added whenever 分 is zero, even when 角 is not, e.g. 0.5 gives 伍角整.
                    if ((i == len - 1) && (strc == "0"))   //最后一位（分）为0时，加上“整”
                    {
                        strcnum = strcnum + '整';
                    }
                }
                // For zero the loop yields only 整, so the full wording replaces it.
                if (num == 0)
                {
                    strcnum = "零元整";
                }
                return strcnum;
            }
        }
    }
}
