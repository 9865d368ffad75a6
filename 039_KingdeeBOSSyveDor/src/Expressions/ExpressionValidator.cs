/*
 * Parses formula text into a BaseExpression tree with an ANTLR-generated lexer and parser, then
 * checks the tree against configurable rules. There are two rule models. With
 * ExpressionValidateParameter, a null parameter allows everything and a non-empty allow-list
 * overrides the deny-list. ExpressionValidateParameters holds one setting per expression kind plus
 * per-function argument descriptions. Both walk the tree recursively and fail on the first
 * rejected node, and the text overloads report a parse failure as false instead of throwing.
 * Separate checks accept only trees of values, binary operators and Item-style calls whose second
 * and third arguments are numeric.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Antlr.Runtime.Tree;
using Kingdee.BOS.Util;
using Kingdee.BOS.SyveDor.Expressions.ValidateParam;
using Kingdee.BOS.MeldaRo.Parser;
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.MeldaRo.Exceptions;
using ExpressionParser = Kingdee.BOS.MeldaRo.ExpressionParser;
namespace Kingdee.BOS.SyveDor.Expressions
{
    public class ExpressionValidator
    {
        /// <summary>
        /// 基本的表达式校验工具
        /// 校验给定的字符串是否满足指定的条件
        /// 示例：
        /// 1)ExpressionValidator.Validate(expressionText)
        /// 对于给定的公式进行合理性检查
        /// 2)ExpressionValidtor.Validate(expressionText,validateParameter)
        /// 对于给定的公式，校验内部的表达式类型是否满足给定的条件
        /// </summary>
        /// <param name="expressionText">表达式公式</param>
        /// <param name="validateParameter">校验类型</param>
        /// <returns></returns>
        public static bool Validate(string expressionText, ExpressionValidateParameter validateParameter)
        {
            HashSet<string> references;
            List<FunctionExpression> listFuncs;

            // The references and function list filled by Parse are not used here; only the tree
            // matters, and a null tree means parsing failed.
            BaseExpression expression = ExpressionValidator.Parse(expressionText, out references, out listFuncs);
            if (expression == null)
            {
                return false;
            }
            return Validate(expression, validateParameter);
        }
        /// <summary>
        /// 基本的表达式校验工具
        /// 校验给定的表达式是否满足指定的条件
        /// </summary>
        /// <param name="expression">表达式对象</param>
        /// <param name="validateParameter">校验条件</param>
        /// <returns>返回bool类型，用于表达式是否满足指定条件</returns>
        public static bool Validate(BaseExpression expression,ExpressionValidateParameter validateParameter)
        {
            // A null node fails, including a missing operand reached during recursion.
            if (expression == null)
            {
                return false;
            }
           //值表达式
           else if(expression is ValueExpression)
            {
                // Leaves have no children, so the result depends only on the flag, and a null
                // parameter allows every kind.
                return validateParameter == null ||validateParameter.AllowValueExpression;
            }
           //引用表达式
            else if(expression is ReferenceExpression)
            {
                return validateParameter == null || validateParameter.AllowReferenceExpression;
            }
           //引用范围表达式
            else if(expression is ReferenceRangeExpression)
            {
                return validateParameter == null || validateParameter.AllowReferenceRangeExpression;
            }
           //参数表达式
            else if(expression is ParameterExpression)
            {
                return validateParameter == null || validateParameter.AllowParameterExpression;
            }
           //一元表达式
            else if(expression is UnaryExpression)
            {
                return ValidateByParam((UnaryExpression)expression, validateParameter);
            }
           //二元表达式
            else if(expression is BinaryExpression)
            {
                return ValidateByParam((BinaryExpression)expression, validateParameter);
            }
           //函数表达式
            else if(expression is FunctionExpression)
            {
                return ValidateByParam((FunctionExpression)expression, validateParameter);
            }
            // Node kinds not listed above pass without any check.
            return true;
        }

        static bool ValidateByParam(UnaryExpression expression, ExpressionValidateParameter validateParameter)
        {
            // With no parameter the node itself is accepted and only its operand is checked, which
            // ends in true unless a null node is reached.
            if (validateParameter == null)
            {
                return Validate(expression.Expression, validateParameter);
            }
            if (!validateParameter.AllowUnaryExpression)
            {
                return false;
            }
            // A non-empty allow-list is the only type check, and the deny-list is read only when
            // the allow-list is null or empty. For example, if both lists hold the same type, that
            // type is accepted.
            if (validateParameter.AllowUnaryExpressionTypes != null && validateParameter.AllowUnaryExpressionTypes.Count > 0)
            {
                if (!validateParameter.AllowUnaryExpressionTypes.Any(type => type == expression.Type))
                {
                    return false;
                }
            }
            else
            {
                if (validateParameter.UnallowUnaryExpressionTypes.Any(type => type == expression.Type))
                {
                    return false;
                }
            }
            // The operand is checked with the same parameter, so the rules apply at every depth.
            return Validate(expression.Expression, validateParameter);
        }

        static bool ValidateByParam(BinaryExpression expression, ExpressionValidateParameter validateParameter)
        {
            if (validateParameter == null)
            {
                // && short-circuits, so the right side is not visited once the left side fails.
                return Validate(expression.LeftExpression, validateParameter) && Validate(expression.RightExpression, validateParameter);
            }
            if (!validateParameter.AllowBinaryExpression)
            {
                return false;
            }
            if (validateParameter.AllowBinaryExpressionTypes != null && validateParameter.AllowBinaryExpressionTypes.Count > 0)
            {
                if (!validateParameter.AllowBinaryExpressionTypes.Any(type => type == expression.Type))
                {
                    return false;
                }
            }
            else
            {
                if (validateParameter.UnallowBinaryExpressionTypes.Any(type => type == expression.Type))
                {
                    return false;
                }
            }
            return Validate(expression.LeftExpression, validateParameter) && Validate(expression.RightExpression, validateParameter);

        }

        static bool ValidateByParam(FunctionExpression expression, ExpressionValidateParameter validateParameter)
        {
            if (validateParameter == null)
            {
                // A null or empty argument list counts as valid; the null check keeps All from
                // being called on null.
                if (expression.Expressions == null || expression.Expressions.Count == 0)
                {
                    return true;
                }
                return expression.Expressions.All(baseExpression => Validate(baseExpression, validateParameter));
            }
            if (!validateParameter.AllowFunctionExpression)
            {
                return false;
            }
            if (validateParameter.AllowFunctionExpressionNames != null && validateParameter.AllowFunctionExpressionNames.Count > 0)
            {
                // Names compare ordinally ignoring case, e.g. "sum" matches an allowed "SUM".
                if (!validateParameter.AllowFunctionExpressionNames.Any(name => name.Equals(expression.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    return false;
                }
            }
            else
            {
                if (validateParameter.UnallowFunctionExpressionNames.Any(name => name.Equals(expression.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    return false;
                }
            }
            // Arguments are checked only after the function itself passes, each with the same
            // parameter.
            if (expression.Expressions == null || expression.Expressions.Count == 0)
            {
                return true;
            }
            return expression.Expressions.All(baseExpression => Validate(baseExpression, validateParameter));
        }

        public static bool Validate(String expressionText, ExpressionValidateParameters validateParameters)
        {
            HashSet<string> references;
            List<FunctionExpression> listFuncs;

            BaseExpression expression = ExpressionValidator.Parse(expressionText, out references, out listFuncs);
            if (expression == null)
            {
                return false;
            }
            return Validate(expression, validateParameters);
        }

        /// <summary>
        /// validateParameters must not be null, since each listed kind reads its sub-setting
        /// directly. A kind's Forbit flag rejects every node of that kind.
        /// </summary>
        public static bool Validate(BaseExpression expression, ExpressionValidateParameters validateParameters)
        {
            if (expression == null)
            {
                return false;
            }
            //值表达式
            else if (expression is ValueExpression)
            {
                var tempExp = (ValueExpression)expression;
                // Forbit rejects the kind outright, before any type list is consulted.
                if (validateParameters.ValueExpressionValidateParameter.Forbit)
                {
                    return false;
                }
                // While ForbitType is empty, AllowType acts as a whitelist, so an empty AllowType
                // then rejects every value. Once ForbitType has entries, AllowType is ignored and
                // only the listed types are rejected.
                if (validateParameters.ValueExpressionValidateParameter.ForbitType.Count <= 0 && !validateParameters.ValueExpressionValidateParameter.AllowType.Contains(tempExp.ExpressionType))
                {
                    return false;
                }
                if (validateParameters.ValueExpressionValidateParameter.ForbitType.Contains(tempExp.ExpressionType))
                {
                    return false;
                }
            }
            //引用表达式
            else if (expression is ReferenceExpression)
            {
                // References, ranges and parameters are checked only by their Forbit flag.
                if (validateParameters.ReferenceExpressionValidateParameter.Forbit)
                {
                    return false;
                }
            }
            //引用范围表达式
            else if (expression is ReferenceRangeExpression)
            {
                if (validateParameters.ReferenceRangeExpressionValidateParameter.Forbit)
                {
                    return false;
                }
            }
            //参数表达式
            else if(expression is ParameterExpression)
            {
                if (validateParameters.ParameterExpressionValidateParameter.Forbit)
                {
                    return false;
                }
            }
            //一元表达式
            else if (expression is UnaryExpression)
            {
                var tempExp = (UnaryExpression)expression;
                if (validateParameters.UnaryExpressionValidateParameter.Forbit)
                {
                    return false;
                }
                // Same rule as for values: with ForbitType empty and AllowType holding one
                // operator type, every other unary operator fails.
                if (validateParameters.UnaryExpressionValidateParameter.ForbitType.Count <= 0 && !validateParameters.UnaryExpressionValidateParameter.AllowType.Contains(tempExp.Type))
                {
                    return false;
                }
                if (validateParameters.UnaryExpressionValidateParameter.ForbitType.Contains(tempExp.Type))
                {
                    return false;
                }
                // The operand must also pass the full rules.
                return Validate(tempExp.Expression, validateParameters);
            }
            //二元表达式
            else if(expression is BinaryExpression)
            {
                var tempExp = (BinaryExpression)expression;
                if (validateParameters.BinaryExpressionValidateParameter.Forbit)
                {
                    return false;
                }
                if (validateParameters.BinaryExpressionValidateParameter.ForbitType.Count <= 0 && !validateParameters.BinaryExpressionValidateParameter.AllowType.Contains(tempExp.Type))
                {
                    return false;
                }
                if (validateParameters.BinaryExpressionValidateParameter.ForbitType.Contains(tempExp.Type))
                {
                    return false;
                }
                // Both sides must pass, and the right side is skipped once the left fails.
                return Validate(tempExp.LeftExpression, validateParameters) && Validate(tempExp.RightExpression, validateParameters);
            }
            //函数表达式
            else if (expression is FunctionExpression)
            {
                var tempExp = (FunctionExpression)expression;
                if (validateParameters.FunctionExpressionValidateParameter.Forbit)
                {
                    return false;
                }
                // Function names follow the same allow/forbid rule as types, compared with
                // EqualsIgnoreCase. With no forbidden names, only names in AllowFuncNames pass.
                if (validateParameters.FunctionExpressionValidateParameter.ForbidFuncNames.Count <= 0 && !validateParameters.FunctionExpressionValidateParameter.AllowFuncNames.Any(name=>name.EqualsIgnoreCase(tempExp.Name)))
                {
                    return false;
                }
                if (validateParameters.FunctionExpressionValidateParameter.ForbidFuncNames.Any(name => name.EqualsIgnoreCase(tempExp.Name)))
                {
                    return false;
                }
                // A function with no registered description only has each argument validated
                // against the general rules.
                if (!validateParameters.FunctionExpressionValidateParameter.RegistedDescripions.ContainsKey(tempExp.Name))
                {
                    return tempExp.Expressions.All(exp => Validate(exp, validateParameters));
                }
                // The key is the name as written in the formula, so matching a registration that
                // differs in case depends on the dictionary's comparer.
                var fd = validateParameters.FunctionExpressionValidateParameter.RegistedDescripions[tempExp.Name];
                // An ArgsCount above zero fixes the argument count; zero or less accepts any
                // count.
                if (fd.ArgsCount > 0 && fd.ArgsCount != tempExp.Expressions.Count)
                {
                    return false;
                }
                for(int i = 0; i < tempExp.Expressions.Count; i++)
                {
                    var exp = tempExp.Expressions[i];
                    if (exp == null)
                    {
                        // A single null argument fails the whole call.
                        return false;
                    }
                    // With a fixed count, argument i reads description i + 1, so index 0 is
                    // skipped; with a variable count every argument shares description 0. For
                    // example, with ArgsCount 3 the third argument (i = 2) reads
                    // ArgumentDescriptions[3].
                    var fad = fd.ArgumentDescriptions[fd.ArgsCount <= 0 ? 0 : (i + 1)];
                    //值表达式
                    if (exp is ValueExpression)
                    {
                        // A value argument passes only if the description does not forbid values
                        // and lists its ExpressionType in Types; it is not rechecked against the
                        // general value rules.
                        if (!fad.ForbitValueExpression && fad.Types.Any(t=>t == ((ValueExpression)exp).ExpressionType))
                        {
                            continue;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    //引用表达式
                    else if(exp is ReferenceExpression)
                    {
                        // Reference and range arguments are checked only against the description's
                        // flag, not the general Forbit flags.
                        if (fad.ForbitReferenceExpression)
                        {
                            return false;
                        }
                    }
                    //引用范围表达式
                    else if(exp is ReferenceRangeExpression)
                    {
                        if (fad.ForbitReferenceRangeExpression)
                        {
                            return false;
                        }
                    }
                    //参数表达式
                    else if(exp is ParameterExpression)
                    {
                        if (fad.ForbitParameterExpression)
                        {
                            return false;
                        }
                        // Parameter, unary and function arguments must pass the description's flag
                        // and then the general rules through recursion.
                        if (!Validate(exp, validateParameters))
                        {
                            return false;
                        }
                    }
                    //一元表达式
                    else if(exp is UnaryExpression)
                    {
                        if (fad.ForbitUnaryExpression)
                        {
                            return false;
                        }
                        if (!Validate(exp, validateParameters))
                        {
                            return false;
                        }
                    }
                    //二元表达式
                    else if(exp is BinaryExpression)
                    {
                        if (fad.ForbitBinaryExpression)
                        {
                            return false;
                        }
                        var temp = (BinaryExpression)exp;
                        // The description's own operator lists follow the same allow/forbid rule
                        // as the general ones and are applied before the general check.
                        if (fad.ForbitBinaryExpressionType.Count <= 0 && !fad.AllowBinaryExpressionType.Any(t => t == temp.Type))
                        {
                            return false;
                        }
                        if (fad.ForbitBinaryExpressionType.Any(t => t == temp.Type))
                        {
                            return false;
                        }
                        if (!Validate(exp, validateParameters))
                        {
                            return false;
                        }
                    }
                    //函数表达式
                    else if(exp is FunctionExpression)
                    {
                        if (fad.ForbitFunctionExpression)
                        {
                            return false;
                        }
                        if (!Validate(exp, validateParameters))
                        {
                            return false;
                        }
                    }
                }
                // Every argument passed; arguments of unlisted kinds are accepted without checks.
                return true;
            }
            // Value, reference, range and parameter nodes that pass their checks end here, as do
            // unlisted kinds.
            return true;
        }

        /// <summary>
        /// 解析表达式
        /// </summary>
        /// <param name="expressionText"></param>
        /// <param name="references"></param>
        /// <param name="listFunctions"></param>
        /// <returns></returns>
        public static BaseExpression Parse(string expressionText, out HashSet<string> references, out List<FunctionExpression> listFunctions)
        {
            // Both collections are created before parsing, so callers get non-null objects even
            // when null is returned.
            references = new HashSet<string>();
            listFunctions = new List<FunctionExpression>();

            BaseExpression be;
            try
            {
                // A lambda cannot capture an out parameter, so the set is copied to a local. The
                // callback adds the Name of each item BaseExpression.Create hands it to that set.
                var r = references;
                // Parsing and tree building share one try block, so a ParseException or any error
                // from BaseExpression.Create yields null.
                be = BaseExpression.Create(
                    ExpressionValidator.Parse(expressionText),
                    p => r.Add(p.Name),
                    listFunctions);
                references = r;
            }
            catch (Exception)
            {
                return null;
            }

            return be;
        }

        /// <summary>
        /// 把表达式文本转换为BaseExpression
        /// </summary>
        /// <param name="expressionText">表达式文本</param>
        /// <returns>出错时，返回null</returns>
        public static BaseExpression ParseBaseExpression(string expressionText)
        {
            // Same work as the Parse overload with out parameters, but the collected names and
            // functions are discarded.
            HashSet<string> references = new HashSet<string>();
            List<FunctionExpression> listFunctions = new List<FunctionExpression>();

            BaseExpression be;
            try
            {
                var r = references;
                be = BaseExpression.Create(
                    ExpressionValidator.Parse(expressionText),
                    p => r.Add(p.Name),
                    listFunctions);
                references = r;
            }
            catch (Exception)
            {
                return null;
            }

            return be;
        }

        public static bool ValidateItemExpression(string expressionText)
        {
            // A parse failure is reported as false.
            BaseExpression be = ParseBaseExpression(expressionText);
            if (be == null)
                return false;

            return IsValidItemExpression(be);
        }

        private static bool IsValidItemExpression(BaseExpression exp)
        {
            bool valid = true;
            // Matching uses the exact runtime type name, so a subclass has its own name and falls
            // into the default case. Values pass, binary nodes need both sides valid, calls must
            // be valid Item calls, and unary, reference, range and parameter nodes fail.
            switch (exp.GetType().Name)
            {
                case "ValueExpression":
                    break;
                case "BinaryExpression":
                    {
                        var exp1 = exp as BinaryExpression;
                        // The as-cast fails only if a different class carries the name
                        // BinaryExpression; that node is then rejected.
                        if (exp1 != null)
                        {
                            valid = IsValidItemExpression(exp1.LeftExpression) && IsValidItemExpression(exp1.RightExpression);
                        }
                        else
                        {
                            valid = false;
                        }
                    }
                    break;
                case "FunctionExpression":
                    valid = IsValidItemParams(exp);
                    break;
                default:
                    valid = false;
                    break;

            }

            return valid;          
        }

        private static bool IsValidItemParams(BaseExpression exp)
        {
            var funExp = exp as FunctionExpression;

            // The name must equal Item exactly, case included, since != is an ordinal comparison.
            if (funExp == null || funExp.Name != "Item")
            {
                return false;
            }
            // Exactly six arguments are required; those at positions 0, 3, 4 and 5 are not
            // inspected and may be any expression.
            if (funExp.Expressions.Count != 6)
            {
                return false;
            }
            // Positions are zero-based, so these are the second and third arguments.
            if (!IsValidYearPeriod(funExp.Expressions[1]) || !IsValidYearPeriod(funExp.Expressions[2]))
            {
                return false;
            }
            return true;
        }

        private static bool IsValidYearPeriod(BaseExpression exp)
        {
            bool valid = false;
            // A value passes if Tools.IsNumeric accepts its Text, and unary operators around it
            // are unwrapped recursively, so a chain of them over a number also passes. Any other
            // node, such as a binary expression, fails.
            switch (exp.GetType().Name)
            {
                case "ValueExpression":
                    valid = Tools.IsNumeric((exp as ValueExpression).Text);
                    break;
                case "UnaryExpression":
                    valid = IsValidYearPeriod((exp as UnaryExpression).Expression);
                    break;
                default:
                    break;
            }

            return valid;
        }

        public static bool ValidateFixItemExpression(string expressionText)
        {
            BaseExpression be = ParseBaseExpression(expressionText);
            if (be == null)
                return false;

            // Unlike ValidateItemExpression, the top node itself must be the call, so a call
            // nested inside a binary expression fails.
            return IsValidFixItemParams(be);
        }

        private static bool IsValidFixItemParams(BaseExpression exp)
        {
            var funExp = exp as FunctionExpression;

            // Any function whose name ends in Item is accepted; EndsWith(string) compares
            // culture-sensitively and matches case.
            if (funExp == null || !funExp.Name.EndsWith("Item"))
            {
                return false;
            }
            // Four arguments are required here, against six for ValidateItemExpression, with the
            // same numeric check on the second and third.
            if (funExp.Expressions.Count != 4)
            {
                return false;
            }
            if (!IsValidYearPeriod(funExp.Expressions[1]) || !IsValidYearPeriod(funExp.Expressions[2]))
            {
                return false;
            }
            return true;
        }

        #region Private

        /// <summary>
        /// 解析字符串
        /// </summary>
        /// <param name="expressionText"></param>
        /// <returns></returns>
        public static CommonTree Parse(string expressionText)
        {
            // The lexer reads the text through a string stream, and the parser consumes its tokens
            // starting at the Expression rule.
            ExpressionLexer lex = new ExpressionLexer(new Antlr.Runtime.ANTLRStringStream(expressionText));
            ExpressionParser parser = new ExpressionParser(new Antlr.Runtime.CommonTokenStream(lex));

            try
            {
                CommonTree tree = parser.Expression().Tree;
                // The parser reports errors through HasError rather than by throwing. The flag is
                // checked after parsing and turned into a ParseException carrying the message and
                // position.
                if (parser.HasError)
                {
                    throw new ParseException(string.Format("{0} {1}", parser.ErrorMessage, parser.ErrorPosition));
                }

                return tree;
            }
            catch (ParseException)
            {
                // ParseException passes through unchanged, and any other exception is wrapped with
                // the original as its inner exception, so callers only handle ParseException.
                throw;
            }
            catch (Exception ex)
            {
                throw new ParseException(ex.Message, ex);
            }
        }
        #endregion
    }
}
