/*
 * Supplies field values to expression evaluation and collects flags about the run. GetValue turns
 * each named variable into a double. The IsSecret and IsException flags tell the caller afterwards
 * whether a masked value or an error was met.
 */
using System;

namespace Galbenia.Windows.Common.Expression
{
    /// <summary>
    /// 表达式求值的上下文：字段的值从变量持有者取得，业务函数的值从商业数据取得，
    /// 求值中遇到的保密值和异常记在标志上。
    /// </summary>
    public class EvaluateContext
    {
        /// <summary>
        /// 保密字段的值显示为此文本，求值结果同样显示为它。
        /// </summary>
        private const string STR_SecretText = "****";

        private XWBusinessStatData busData;

        private IVariableHolder variableHolder;

        /// <param name="busData">商业数据</param>
        /// <param name="variableHolder">变量持有者</param>
        public EvaluateContext(XWBusinessStatData busData, IVariableHolder variableHolder)
        {
            this.busData = busData;
            this.variableHolder = variableHolder;
        }

        /// <summary>
        /// 商业数据，业务函数(Sum、Count...)从中取值
        /// </summary>
        public XWBusinessStatData BusData
        {
            get { return this.busData; }
        }

        /// <summary>
        /// 是否有参与运算的字段的值是保密的
        /// </summary>
        public bool IsSecret { get; private set; }

        /// <summary>
        /// 求值中是否出现了异常(例如负数开方)
        /// </summary>
        public bool IsException { get; set; }

        /// <summary>
        /// 取字段的值：不存在的字段引发异常；空值和不是数字的值为 0；保密的值记下标志，按 0 计算。
        /// </summary>
        /// <param name="name">字段名</param>
        public double GetValue(string name)
        {
            // A null holder makes every name count as missing.
            if (this.variableHolder == null || !this.variableHolder.Exists(name))
            {
                throw new ExpressionRuntimeException(string.Format("字段“{0}”不存在。", name));
            }

            object value = this.variableHolder.GetVariable(name);
            if (value == null || value == DBNull.Value)
            {
                return 0.0;
            }

            string text = value.ToString();
            // The masked text is compared after ToString, so any value whose text equals it is
            // treated as secret.
            if (text == STR_SecretText)
            {
                // This is the only place the flag is set, and it is only ever set to true, so once
                // a masked field is read the flag stays set for this context.
                this.IsSecret = true;
                return 0.0;
            }

            double result;
            // Parsing uses the current culture. For example, the text 12.5 gives 12.5, while the
            // text abc gives 0 and sets no flag.
            if (double.TryParse(text, out result))
            {
                return result;
            }
            return 0.0;
        }
    }
}
