/*
 * An immutable value handed to Calc that carries the requested return type; the default struct
 * value holds the enum's zero member.
 */
namespace Galbenia.Report.Common.Expression
{
    public struct SExpressionParameter
    {
        // Fields
        private EReturnType returnType;

        // Methods
        public SExpressionParameter(EReturnType returnType)
        {
            this.returnType = returnType;
        }

        // Properties
        public EReturnType ReturnType
        {
            get
            {
                return this.returnType;
            }
        }
    }
}
