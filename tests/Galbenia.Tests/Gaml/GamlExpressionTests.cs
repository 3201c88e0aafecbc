using System;
using Galbenia.Collections;
using Galbenia.Windows;
using Galbenia.Windows.Gaml;
using Xunit;

namespace Galbenia.Tests.Gaml
{
    // The Gaml to XAML conversion itself loads the control types of the default tag library,
    // which derive from WPF's and so do not load under Mono: only the ${...} expressions of a view
    // are run here.
    public class GamlExpressionTests
    {
        private static ServerContext CreateContext()
        {
            ServerContext context = new ServerContext();
            context.Data["year"] = 2024;
            context.Data["month"] = 2;
            context.Data["date"] = new DateTime(2024, 2, 29);
            context.Data["user"] = new HashObject("name", "王");
            return context;
        }

        [Fact]
        public void EvaluatesTextAndVariablesOfTheServerContext()
        {
            IExpression expression = CompositeExpression.Parse("${year}年${month}月$$ ${date.DayOfWeek} ${user.name}", new GalbeniaExpressionFactory());

            Assert.Equal("2024年2月$ Thursday 王", expression.EvaluateAsString(CreateContext()));
            // A whole-text expression keeps the value's own type.
            Assert.Equal(2024, CompositeExpression.Parse("${year}", new GalbeniaExpressionFactory()).EvaluateRecurse(CreateContext()));
            Assert.Equal("a}b", CompositeExpression.Parse("${'a}b'}", new GalbeniaExpressionFactory()).EvaluateRecurse(CreateContext()));
            Assert.Equal("a\"}b", CompositeExpression.Parse("${\"a\\\"}b\"}", new GalbeniaExpressionFactory()).EvaluateRecurse(CreateContext()));
            Assert.Null(CompositeExpression.Parse("no expression", new GalbeniaExpressionFactory()));
        }

        [Fact]
        public void ReportsBadOrMissingExpressions()
        {
            Assert.Contains("没有以“}”结束", Assert.Throws<GamlException>(() => CompositeExpression.Parse("${year", new GalbeniaExpressionFactory())).Message);
            Assert.Contains("无法创建表达式", Assert.Throws<GamlException>(() => CompositeExpression.Parse("${a b}", new GalbeniaExpressionFactory())).Message);
            Assert.Equal("服务器变量 week 不存在", Assert.Throws<ArgumentException>(() => CompositeExpression.Parse("${week}", new GalbeniaExpressionFactory()).EvaluateRecurse(CreateContext())).Message);
        }
    }
}
