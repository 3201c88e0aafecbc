/*
 * Builds the JavaScript source text of a function named CaculateExpression, which evaluates an
 * expression string and returns the result, or 0 when evaluation throws.
 */
using System.Text;
using System.Windows.Controls;
using System.Windows;

namespace Galbenia.Windows.Editors
{
    public class ExpressionUtils
    {

        public static string GetFunctionContent_CaculateExpression()
        {
            // Each line ends with a line break from AppendLine, so the returned text is multi-line
            // source.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" function CaculateExpression(expression){ ");
            sb.AppendLine("  try");
            sb.AppendLine("  {");
            sb.AppendLine("     return (eval(expression));");
            sb.AppendLine("  }");
            sb.AppendLine("  catch (error)");
            sb.AppendLine("  {");
            sb.AppendLine("     return 0;");
            sb.AppendLine("  } }");

            return sb.ToString();
        }


    
    }
}
