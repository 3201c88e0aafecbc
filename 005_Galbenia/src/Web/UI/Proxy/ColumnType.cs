/*
 * Enumerates two column kinds, Text and Number, whose underlying values are zero and one.
 */
namespace Galbenia.Web.UI.Proxy
{
    public enum ColumnType
    {
        Text,
        Number
    }
}
