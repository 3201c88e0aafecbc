namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 公式文本列：单元格的值由公式按行计算；用户输入了值的单元格保留输入的值，
    /// 行中以 "__" + DataField 记录该单元格是否被输入过
    /// </summary>
    public class XWExpressionTextColumn : TextColumn
    {
        public XWExpressionTextColumn()
        {
            this.DecimalScale = -1;
        }

        /// <summary>
        /// 公式
        /// </summary>
        public string Expression { get; set; }

        /// <summary>
        /// 计算结果保留的小数位数：大于 0 时按此格式化，为 0 时取整，小于 0（默认）时不处理
        /// </summary>
        public int DecimalScale { get; set; }

        /// <summary>
        /// 是否总是显示行中保存的值（用户输入的值），不再按公式计算
        /// </summary>
        public bool KeepUserInput { get; set; }

        /// <summary>
        /// 是否只把公式中的变量替换为行中的值，不计算
        /// </summary>
        public bool ReplaceExpressionVariableOnly { get; set; }
    }
}
