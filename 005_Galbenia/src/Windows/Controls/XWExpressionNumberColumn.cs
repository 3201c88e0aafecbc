/*
 * A number column that stores an expression string; every assignment, even of the same value,
 * first calls ClearXwExpressionNumberColumnInfo on the owning grid when that grid is an XWGrid,
 * then stores the value.
 */
using System.Windows.Controls;



namespace Galbenia.Windows.Controls
{
    public class XWExpressionNumberColumn : XWNumberColumn
    {
        string expression;
        public string Expression
        {
            get
            {
                return expression;
            }
            set
            {
                if (this.OwningGrid is XWGrid)
                {
                    XWGrid xwg = this.OwningGrid as XWGrid;
                    xwg.ClearXwExpressionNumberColumnInfo();
                }
                this.expression = value;
            }
        }

    }
}
