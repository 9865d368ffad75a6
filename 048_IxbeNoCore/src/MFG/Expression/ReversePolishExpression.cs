// Written for 048 from 078's callers (DynamicReport/DToSExprSvc.cs, SupplyDemandStateRptService.ServiceMethods.cs:248-284):
// the arithmetic formula engine of the supply-demand report. A formula such as "FQtyA+FQtyB*2" names numeric fields;
// the caller takes the names from SyntaxAnalyseUtil, puts each field's value in as text (negatives in parentheses)
// and evaluates the result with ReversePolishExpression.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace IxbeNo.Core.MFG.Expression
{
    /// <summary>An expression engine: evaluates a formula text.</summary>
    public interface IExpression
    {
        object Execute(string expression);
    }

    /// <summary>
    /// Evaluates + - * / and parentheses on decimal numbers by converting the text to reverse Polish notation (the usual
    /// precedence, left to right; a minus at the start or after '(' or an operator is a sign). An empty formula gives 0.
    /// </summary>
    public class ReversePolishExpression : IExpression
    {
        public object Execute(string expression)
        {
            List<string> output = new List<string>();
            Stack<string> operators = new Stack<string>();
            string text = expression ?? string.Empty;
            bool expectOperand = true;
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }
                if (char.IsDigit(c) || c == '.' || (expectOperand && (c == '-' || c == '+')))
                {
                    StringBuilder number = new StringBuilder();
                    if (c == '-' || c == '+')
                    {
                        number.Append(c);
                        i++;
                        if (i < text.Length && text[i] == '(')
                        {
                            // a sign before a parenthesis: 0 - (...)
                            output.Add("0");
                            operators.Push(c.ToString());
                            continue;
                        }
                    }
                    while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.'))
                    {
                        number.Append(text[i]);
                        i++;
                    }
                    output.Add(number.ToString());
                    expectOperand = false;
                    continue;
                }
                if (c == '(')
                {
                    operators.Push("(");
                    expectOperand = true;
                }
                else if (c == ')')
                {
                    while (operators.Count > 0 && operators.Peek() != "(")
                    {
                        output.Add(operators.Pop());
                    }
                    if (operators.Count == 0)
                    {
                        throw new FormatException("Unbalanced ')' in expression: " + text);
                    }
                    operators.Pop();
                    expectOperand = false;
                }
                else if (c == '+' || c == '-' || c == '*' || c == '/')
                {
                    while (operators.Count > 0 && operators.Peek() != "(" && Precedence(operators.Peek()) >= Precedence(c.ToString()))
                    {
                        output.Add(operators.Pop());
                    }
                    operators.Push(c.ToString());
                    expectOperand = true;
                }
                else
                {
                    throw new FormatException(string.Format("Unexpected '{0}' in expression: {1}", c, text));
                }
                i++;
            }
            while (operators.Count > 0)
            {
                string op = operators.Pop();
                if (op == "(")
                {
                    throw new FormatException("Unbalanced '(' in expression: " + text);
                }
                output.Add(op);
            }
            return Evaluate(output);
        }

        private static int Precedence(string op)
        {
            return op == "*" || op == "/" ? 2 : 1;
        }

        private static decimal Evaluate(List<string> rpn)
        {
            Stack<decimal> values = new Stack<decimal>();
            foreach (string token in rpn)
            {
                if (token.Length == 1 && "+-*/".IndexOf(token[0]) >= 0)
                {
                    decimal right = values.Pop();
                    decimal left = values.Pop();
                    switch (token[0])
                    {
                        case '+': values.Push(left + right); break;
                        case '-': values.Push(left - right); break;
                        case '*': values.Push(left * right); break;
                        default: values.Push(left / right); break;
                    }
                }
                else
                {
                    values.Push(decimal.Parse(token, NumberStyles.Number, CultureInfo.InvariantCulture));
                }
            }
            return values.Count == 0 ? 0m : values.Pop();
        }
    }
}

namespace IxbeNo.Core.MFG.Expression.SyntaxAnalyse
{
    /// <summary>The formula as written and the field names it refers to.</summary>
    public class ExpressionWalker
    {
        public string RealExpression { get; set; }

        public List<string> NameNodes { get; set; }
    }

    public static class SyntaxAnalyseUtil
    {
        /// <summary>
        /// Reads the names in a formula: each run of letters, digits and '_' that starts with a letter or '_' (numbers are
        /// not names); each name once, in the order met.
        /// </summary>
        public static ExpressionWalker AnalyseSyntax(string expression)
        {
            ExpressionWalker walker = new ExpressionWalker { RealExpression = (expression ?? string.Empty).Trim(), NameNodes = new List<string>() };
            string text = walker.RealExpression;
            int i = 0;
            while (i < text.Length)
            {
                if (char.IsLetter(text[i]) || text[i] == '_')
                {
                    int start = i;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_'))
                    {
                        i++;
                    }
                    string name = text.Substring(start, i - start);
                    if (!walker.NameNodes.Contains(name))
                    {
                        walker.NameNodes.Add(name);
                    }
                }
                else
                {
                    i++;
                }
            }
            return walker;
        }
    }
}

namespace IxbeNo.Core.MFG.ENG.ProductModel.Expression
{
    /// <summary>A model formula: the text of the expression.</summary>
    public abstract class AbstractModelExpression
    {
        public string Expression { get; set; }
    }

    /// <summary>A plain formula (the supply-demand report's summary formulas).</summary>
    public class Express : AbstractModelExpression
    {
    }
}
