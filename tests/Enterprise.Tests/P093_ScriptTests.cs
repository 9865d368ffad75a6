/*
 * Checks that Interpreter.eval evaluates expressions over a variable dictionary with operator
 * precedence, short-circuiting and comparisons, and throws KeyNotFoundException when an unknown
 * name must be read.
 */
using System.Collections.Generic;
using Kingdee.BOS.Script;
using Xunit;

namespace Enterprise.Tests
{
    public class P093_ScriptTests
    {
        [Fact]
        public void ExpressionsOverVariablesFollowOperatorPrecedence()
        {
            var vars = new Dictionary<string, object> { { "FQty", 3 }, { "FName", "x" }, { "__datetime_0", new System.DateTime(2024, 1, 2) } };
            var interpreter = new Interpreter();
            Assert.Equal(7m, interpreter.eval("1 + FQty * 2", vars));
            Assert.Equal("yes", interpreter.eval("FQty * 2 + 1 > 5 && FName == 'x' ? 'yes' : 'no'", vars));
            // The || short-circuits here: !(3 <= 2) is true, so missing is never looked up.
            Assert.Equal(true, interpreter.eval("!(FQty <= 2) || missing", vars));
            Assert.Equal(true, interpreter.eval("__datetime_0 >= __datetime_0", vars));
            Assert.Throws<KeyNotFoundException>(() => interpreter.eval("missing + 1", vars));
        }
    }
}
