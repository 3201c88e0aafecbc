/*
 * What a chart value label shows: Y value, percentage, or combinations.
 */
namespace Galbenia.Windows.Controls
{
    public enum ValueLabelKind
    {
        YValue,
        Percentage,
        YValueAndPercentage,
        XLabelAndPercentage
    }
}
