/*
 * Column contract exposing the field shown in place of the value.
 */
namespace Galbenia.Windows.Controls
{
    public interface ISelectorColumn
    {
        string DisplayField { get; set; }
    }
}
