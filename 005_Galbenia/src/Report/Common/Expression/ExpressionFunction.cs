/*
 * Defines a callable shape that takes an object array of arguments and returns one object.
 */
namespace Galbenia.Report.Common.Expression
{
    public delegate object ExpressionFunction(object[] args);
}
