namespace Galbenia.Common
{
    /// <summary>
    ///     显示进度的对象。
    /// </summary>
    public interface IProgressor
    {
        double Minimum { get; set; }

        double Maximum { get; set; }

        double Value { get; set; }
    }
}
