/*
 * Turns an ANTLR CommonTree into a tree of expression objects by switching on each node's token
 * type and recursing into its children. Create passes two collectors down the recursion. The
 * referenceRegistrator callback receives every cell reference, including each one inside a range.
 * The list receives every function node, added after its arguments, so nested calls come before
 * the enclosing call. Token types not handled yield null. Accept gives each node to an
 * ExpressionVisitor and keeps the visitor's Result on the node.
 */
using System;
using System.Collections.Generic;
using Antlr.Runtime.Tree;

namespace Kingdee.BOS.SyveDor.Expressions
{
    public abstract class BaseExpression
    {
        /// <summary>
        /// ast.Type is compared against these numbers, so they must equal the token type values of
        /// the grammar that produced the tree; a shifted number would send nodes to the wrong case
        /// or to the null default.
        /// </summary>
        private const int AND = 4;
        private const int DIV = 6;
        private const int EQ = 7;
        private const int FLOAT = 9;
        private const int FUNCTION = 10;
        private const int GREATER = 11;
        private const int GREATEREQ = 12;
        private const int INTEGER = 14;
        private const int CONCAT = 15;
        private const int LESSER = 16;
        private const int LESSEREQ = 17;
        private const int MINUS = 18;
        private const int TIMES = 19;
        private const int NEGATE = 20;
        private const int NOT = 21;
        private const int NOTEQ = 22;
        private const int OR = 23;
        private const int PARAMETER = 25;
        private const int PERCENTAGE = 27;
        private const int PLUS = 28;
        private const int POW = 29;
        private const int RANGE = 30;
        private const int REF = 32;
        private const int ABSRANGE = 34;
        private const int ABSREF = 36;
        private const int STRING = 38;

        /// <summary>
        /// Precondition: ast must not be null. referenceRegistrator must be usable whenever the
        /// tree holds a reference or range, and list whenever it holds a function, because both are
        /// called without null checks.
        /// </summary>
        public static BaseExpression Create(CommonTree ast, Action<ReferenceExpression> referenceRegistrator, List<FunctionExpression> list)
        {
            if (ast == null)
            {
                throw new ArgumentNullException("ast");
            }
            // Child nodes are built with the same two collectors, so references and functions
            // anywhere in the tree reach them in depth-first, left-to-right order.
            switch (ast.Type)
            {
                // Literal nodes pass their raw token text plus a type tag; no number parsing
                // happens here.
                case INTEGER:
                    return new ValueExpression(ast.Text, ValueExpressionType.Integer);

                case FLOAT:
                    return new ValueExpression(ast.Text, ValueExpressionType.Float);

                case STRING:
                    return new ValueExpression(ast.Text, ValueExpressionType.String);
                
                case PERCENTAGE:
                    return new ValueExpression(ast.Text, ValueExpressionType.Percentage);

                // Unary operators use only child 0 as the operand.
                case NOT:
                    return new UnaryExpression(UnaryExpressionType.Not, Create((CommonTree)ast.GetChild(0), referenceRegistrator, list));

                case NEGATE:
                    return new UnaryExpression(UnaryExpressionType.Negate, Create((CommonTree)ast.GetChild(0), referenceRegistrator, list));

                // Binary operators take child 0 as left and child 1 as right, and precedence comes
                // only from the tree's shape. For example, PLUS(1, TIMES(2, 3)) becomes Plus(Value
                // 1, Times(Value 2, Value 3)).
                case TIMES:
                    return new BinaryExpression(
                        BinaryExpressionType.Times,
                        Create((CommonTree)ast.GetChild(0), referenceRegistrator, list),
                        Create((CommonTree)ast.GetChild(1), referenceRegistrator, list));

                case POW:
                    return new BinaryExpression(
                        BinaryExpressionType.Pow,
                        Create((CommonTree)ast.GetChild(0), referenceRegistrator, list),
                        Create((CommonTree)ast.GetChild(1), referenceRegistrator, list));

                case DIV:
                    return new BinaryExpression(
                        BinaryExpressionType.Div,
                        Create((CommonTree)ast.GetChild(0), referenceRegistrator, list),
                        Create((CommonTree)ast.GetChild(1), referenceRegistrator, list));

                case PLUS:
                    return new BinaryExpression(
                        BinaryExpressionType.Plus,
                        Create((CommonTree)ast.GetChild(0), referenceRegistrator, list),
                        Create((CommonTree)ast.GetChild(1), referenceRegistrator, list));

                case MINUS:
                    return new BinaryExpression(
                        BinaryExpressionType.Minus,
                        Create((CommonTree)ast.GetChild(0), referenceRegistrator, list),
                        Create((CommonTree)ast.GetChild(1), referenceRegistrator, list));

                case LESSER:
                    return new BinaryExpression(
                        BinaryExpressionType.Lesser,
                        Create((CommonTree)ast.GetChild(0), referenceRegistrator, list),
                        Create((CommonTree)ast.GetChild(1), referenceRegistrator, list));

                case LESSEREQ:
                    return new BinaryExpression(
                        BinaryExpressionType.LesserOrEqual,
                        Create((CommonTree)ast.GetChild(0), referenceRegistrator, list),
                        Create((CommonTree)ast.GetChild(1), referenceRegistrator, list));

                case GREATER:
                    return new BinaryExpression(
                        BinaryExpressionType.Greater,
                        Create((CommonTree)ast.GetChild(0), referenceRegistrator, list),
                        Create((CommonTree)ast.GetChild(1), referenceRegistrator, list));

                case GREATEREQ:
                    return new BinaryExpression(
                        BinaryExpressionType.GreaterOrEqual,
                        Create((CommonTree)ast.GetChild(0), referenceRegistrator, list),
                        Create((CommonTree)ast.GetChild(1), referenceRegistrator, list));

                case EQ:
                    return new BinaryExpression(
                        BinaryExpressionType.Equal,
                        Create((CommonTree)ast.GetChild(0), referenceRegistrator, list),
                        Create((CommonTree)ast.GetChild(1), referenceRegistrator, list));

                case NOTEQ:
                    return new BinaryExpression(
                        BinaryExpressionType.NotEqual,
                        Create((CommonTree)ast.GetChild(0), referenceRegistrator, list),
                        Create((CommonTree)ast.GetChild(1), referenceRegistrator, list));

                case AND:
                    return new BinaryExpression(
                        BinaryExpressionType.And,
                        Create((CommonTree)ast.GetChild(0), referenceRegistrator, list),
                        Create((CommonTree)ast.GetChild(1), referenceRegistrator, list));

                case OR:
                    return new BinaryExpression(
                        BinaryExpressionType.Or,
                        Create((CommonTree)ast.GetChild(0), referenceRegistrator, list),
                        Create((CommonTree)ast.GetChild(1), referenceRegistrator, list));

                case CONCAT:
                    return new BinaryExpression(
                        BinaryExpressionType.Concat,
                        Create((CommonTree)ast.GetChild(0), referenceRegistrator, list),
                        Create((CommonTree)ast.GetChild(1), referenceRegistrator, list));

                // Each child is one argument. A range argument is flattened into its individual
                // references, so a range whose References holds three entries adds three
                // arguments, not one.
                case FUNCTION:
                    List<BaseExpression>  vals = new List<BaseExpression>();
                    for (var i = 0; i < ast.ChildCount; i++)
                    {
                        var temp = Create((CommonTree)ast.GetChild(i), referenceRegistrator,list);
                        var temp2 = temp as ReferenceRangeExpression;
                        if (temp2 != null)
                        {
                            vals.AddRange(temp2.References);
                        }
                        else
                        {
                            vals.Add(temp);
                        }
                    }

                    // ast.Text is the function token's text; FunctionExpression strips any
                    // trailing '(' from it to form Name.
                    var function = new FunctionExpression(ast.Text, vals);
                    // The function is added only after all its arguments are built, so functions
                    // nested in the arguments are already in the list ahead of it.
                    list.Add(function);
                    return function;
                // Plain and absolute references are handled alike. The reference text is child 0's
                // text, and the reference is registered as soon as it is created.
                case REF:
                case ABSREF:
                {
                    ReferenceExpression reference = new ReferenceExpression(((CommonTree) ast.GetChild(0)).Text);
                    referenceRegistrator(reference);
                    return reference;
                }
                // Every reference inside the range is registered here, which is why the FUNCTION
                // case can flatten a range without registering its references again.
                case RANGE:
                case ABSRANGE:
                {
                    ReferenceRangeExpression rangeExpression = new ReferenceRangeExpression(((CommonTree) ast.GetChild(0)).Text);
                    rangeExpression.References.ForEach(referenceRegistrator);
                    return rangeExpression;
                }
                // Parameters are not given to either collector; only the name from child 0 is
                // kept.
                case PARAMETER:
                {
                    ParameterExpression parameter = new ParameterExpression(((CommonTree) ast.GetChild(0)).Text);
                    return parameter;
                }
                // Any token type not listed, including unknown numbers, yields null, and the null
                // then becomes an operand or argument of its parent.
                default:
                    return null;
            }
        }
        

        /// <summary>
        /// Double dispatch. In this base class `this` has static type BaseExpression, so
        /// Visit(BaseExpression) is chosen; subclasses override Accept so their own Visit overload
        /// is picked. The visitor's Result is then kept on the node.
        /// </summary>
        public virtual void Accept(ExpressionVisitor visitor)
        {
            visitor.Visit(this);
            ExpressionResult = visitor.Result;
        }

        /// <summary>
        /// Null until Accept runs, then holds the Result of the most recent visitor that visited
        /// this node.
        /// </summary>
        public virtual object ExpressionResult { get; protected set; }

    }
}
