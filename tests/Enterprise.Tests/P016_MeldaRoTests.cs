/*
 * Checks the formula lexer and parser and the cell-address helpers in Tools. Parser chains a
 * string stream, a lexer, a token stream and a parser. Expression() builds a tree, and
 * ToStringTree prints operator binding as nesting. A syntax error is recorded on the parser and
 * the parse goes on, while a character the lexer does not know throws.
 */
using Antlr.Runtime;
using Kingdee.BOS.MeldaRo;
using Kingdee.BOS.MeldaRo.Util;
using Xunit;

namespace Enterprise.Tests
{
    public class P016_MeldaRoTests
    {
        /// <summary>
        /// Builds a new parser for each formula, so HasError and the error fields always belong to
        /// that one input.
        /// </summary>
        private static ExpressionParser Parser(string formula)
        {
            return new ExpressionParser(new CommonTokenStream(new ExpressionLexer(new ANTLRStringStream(formula))));
        }

        [Fact]
        public void AFormulaIsParsedIntoATreeThatKeepsPrecedenceFunctionsAndReferences()
        {
            var parser = Parser("-A1+SUM($A$1:B2,'Sheet 1'!C3)*2^3>=50% and \"x\"&Y");
            string tree = parser.Expression().Tree.ToStringTree();

            Assert.False(parser.HasError);
            // The outer nesting shows the binding order, loosest first: & then and, >=, +, * and
            // ^. The leading minus becomes NEGATE, and Y with no row number becomes PARAM.
            Assert.Equal("(& (and (>= (+ (NEGATE (REFERENCE A1)) (* (SUM( (RANGEREFERENCE $A$1:B2) (SHEETREFERENCE 'Sheet 1'!C3)) (^ 2 3))) 50%) \"x\") (PARAM Y))", tree);
        }

        [Fact]
        public void ASyntaxErrorIsRecordedWithItsPlaceWhileAnUnknownCharacterStopsTheLexer()
        {
            var parser = Parser("1+(2*");
            parser.Expression();
            Assert.True(parser.HasError);
            Assert.Equal("line 1:6", parser.ErrorPosition);
            Assert.Contains("<EOF>", parser.ErrorMessage);

            // '#' is not a token of the grammar, so the lexer throws RecognitionException and the
            // parse stops.
            var ex = Assert.Throws<RecognitionException>(() => Parser("1 # 2").Expression());
            Assert.Contains("'#'", ex.Message);
        }

        [Fact]
        public void RelativeR1C1ReferencesBecomeA1ReferencesFromTheCellTheyAreIn()
        {
            // Cell at column index 2 (C), row index 4 (row 5): RC is C5, R[-1]C[-2] is A4, R[1]C is C6, R[1]C[1] is D6.
            Assert.Equal("C5+A4*C6+D6", Tools.RCToA1Format(2, 4, "RC+R[-1]C[-2]*R[1]C+R[1]C[1]"));
        }

        [Fact]
        public void ARangeIsReadAsOrderedRowAndColumnNumbers()
        {
            // The reversed range is put in order, smaller first, as row 1, column 1, row 5, column
            // 27 (AA). A whole column "C*" gives row 0 and column 3. ConvertFrom26 maps index 26
            // to "AA".
            Assert.Equal(new[] { 1, 1, 5, 27 }, Tools.ConvertA1ToNumber("$AA$5:A1"));
            Assert.Equal(new[] { 0, 3, 0, 3 }, Tools.ConvertA1ToNumber("C*"));
            Assert.Equal("AA", Tools.ConvertFrom26(26));
        }
    }
}
