/*
 * Tests StrongExpression, the grid's column formula, by parsing formulas and evaluating them
 * against one row. Eval builds that row from the values given for Price, Qty and Adjust. It passes
 * XWBusinessStatData a list holding that row and a second row with Qty 8, with Qty as the
 * statistics field, so Sum(Qty) and Count(Qty) cover both rows. It then evaluates through the Row
 * adapter. Parse supplies empty statistics and is used where only the parse itself, or its error,
 * matters.
 */
using System;
using System.Collections.Generic;
using Galbenia.Collections;
using Galbenia.Windows.Common;
using Galbenia.Windows.Common.Expression;
using Xunit;

namespace Galbenia.Tests.Expression
{
    public class ColumnExpressionTests
    {
        // A grid row as the formula reads it: field name -> cell value.
        private class Row : IVariableHolder
        {
            private readonly IHashObject data;
            public Row(IHashObject data) { this.data = data; }
            public bool Exists(string name) { return data.ContainsKey(name); }
            public object GetVariable(string name) { return data[name]; }
        }

        /// <summary>
        /// The order of these keys matches the order of the values passed to Eval: Price, Qty,
        /// Adjust.
        /// </summary>
        private static readonly string[] Keys = { "Price", "Qty", "Adjust" };

        static ColumnExpressionTests()
        {
            // Mono decodes all of XWBusinessStatData's constructors on the first lookup of one, and
            // the grid overload's WPF base type is missing here: that first lookup throws, once.
            try { Parse("0"); } catch (System.IO.FileNotFoundException) { } catch (TypeLoadException) { }
        }

        private static object Eval(string text, params object[] values)
        {
            HashObject row = new HashObject(Keys, values);
            XWBusinessStatData stat = new XWBusinessStatData(new HashObjectList { row, new HashObject("Qty", 8) }, new List<string> { "Qty" });
            return new StrongExpression(text, stat).Evaluate(new Row(row));
        }

        // Parsing only: the one-argument constructor gathers its statistics from a grid, a WPF type Mono cannot load.
        private static StrongExpression Parse(string text)
        {
            return new StrongExpression(text, new XWBusinessStatData(new HashObjectList(), new List<string>()));
        }

        [Fact]
        public void EvaluatesAColumnFormulaOverARowAndTheGridTotals()
        {
            string text = "If(Qty > 10 and not(Price = 0), Price * Qty * 0.9, Price * Qty) + Abs(Adjust) - Sum(Qty) / Count(Qty) + Frac(Price)";
            // Fields lists each field once, in the order it first appears: Qty, Price, Adjust.
            Assert.Equal(new[] { "Qty", "Price", "Adjust" }, Parse(text).Fields);
            // With Price 2.5, Qty 12 and Adjust -1.5, the If branch gives 2.5*12*0.9 = 27, and Abs
            // adds 1.5 for 28.5. Sum/Count over Qty 12 and 8 gives 20/2 = 10, leaving 18.5.
            // Frac(2.5) adds 0.5, for 19.
            Assert.Equal(19.0, (double)Eval(text, 2.5, 12, -1.5m), 9);
            // Qty given as the text "5" is used as the number 5: 5-3-5 = -3, and 6/(1+5) adds 1,
            // giving -2. Adjust is null but unused.
            Assert.Equal(-2.0, (double)Eval("Qty - 3 - 2 * Price + 6 / (1 + Qty)", 2.5, "5", null), 9);
        }

        [Fact]
        public void MaskedOperandMasksTheResultAndDivisionByZeroGivesNull()
        {
            // A masked Price of "****" makes the whole product "****".
            Assert.Equal("****", Eval("Price * Qty", "****", 3, 0));
            // A divisor of 0 (Adjust) gives null instead of throwing.
            Assert.Null(Eval("Price / Adjust", 1, 3, 0));
        }

        [Fact]
        public void RejectsAnOperandOfTheWrongKindAtItsPosition()
        {
            ExpressionParserException ex = Assert.Throws<ExpressionParserException>(() => Parse("Qty > 0 and 2"));
            Assert.Equal(new[] { 1, 13 }, new[] { ex.Line, ex.Col });
            ex = Assert.Throws<ExpressionParserException>(() => Parse("If(Qty, 1, 2)"));
            Assert.Equal("IF函数的第一个参数必须为条件或条件表达式。", ex.Message);
            // A bracketed condition used in arithmetic is refused with InvalidOperationException,
            // not with the parser's own exception.
            Assert.Throws<InvalidOperationException>(() => Parse("(Qty > 1) + 2"));
        }

        [Fact]
        public void RejectsUnknownFunctionsAndABusinessFunctionOverANumber()
        {
            Assert.Equal("没有找到函数名为“Foo”的函数", Assert.Throws<ExpressionParserException>(() => Parse("Foo(Qty)")).Message);
            // A business function such as Sum must be given a field. A number is refused with
            // InvalidOperationException.
            Assert.Equal("业务函数Sum要求参数为一个字段，请确认。", Assert.Throws<InvalidOperationException>(() => Parse("Sum(2)")).Message);
        }
    }
}
