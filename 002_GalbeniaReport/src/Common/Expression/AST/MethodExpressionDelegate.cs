using System.Collections.Generic;

namespace Galbenia.Report.Common.Expression.AST
{
    /// <summary>
    /// 函数的实现：参数为已计算的参数表达式，返回结果表达式
    /// </summary>
    public delegate Expression MethodExpressionDelegate(IList<Expression> args);
}
