namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 输入字母的大小写转换
    /// </summary>
    public enum LetterConvertMode {
        None
    }
}
