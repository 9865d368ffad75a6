/*
 * Carries a CommonTree result beside the token range inherited from ParserRuleReturnScope, and
 * exposes that same tree through both the generic and the untyped ANTLR AST return-scope
 * interfaces.
 */
using Antlr.Runtime;
using Antlr.Runtime.Tree;

namespace Kingdee.BOS.MeldaRo.Parser
{
    public class expression_return : ParserRuleReturnScope<IToken>, IAstRuleReturnScope<CommonTree>, IAstRuleReturnScope
    {
        private CommonTree tree;

        public CommonTree Tree
        {
            get
            {
                return this.tree;
            }
            set
            {
                this.tree = value;
            }
        }

        object IAstRuleReturnScope.Tree
        {
            get
            {
                return this.Tree;
            }
        }
    }
}
