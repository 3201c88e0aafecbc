/*
 * Value kinds a column can hold; Unknown is the zero default.
 */
namespace Galbenia.Windows.Controls
{
    public enum DataType
    {
        Unknown,
        String,
        Number,
        DateTime,
        Date
    }
}
