/*
 * Column contract exposing the data field name it binds to.
 */
namespace Galbenia.Windows.Controls
{
    public interface IColumn
    {
        string DataField { get; set; }
    }
}
