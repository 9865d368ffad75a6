/*
 * Parses rule scripts with IronPython, rejects any that call a name on a fixed blocked list, and
 * rewrites older rule syntax into Python. AnalyseSyntax first runs PreCheck. PreCheck rejects an
 * assembly-load-and-create pattern in expressions and turns name.__call__ into a plain call.
 * AnalyseSyntax then parses the text as a file or a single expression and walks the tree with
 * RuleExpressionWalker, checking the collected call names against the list. DealCompatibleSyntax
 * is separate: it turns single equals signs, && and || into ==, and, and or.
 */
using System;
using System.Linq;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IronPython.Compiler.Ast;
using IronPython.Compiler;
using IronPython.Runtime;
using IronPython;
using Microsoft.Scripting;
using Microsoft.Scripting.Runtime;
using Microsoft.Scripting.Utils;

namespace Kingdee.BOS.Scripting.PythonDetection
{
    public class PythonSyntaxAdaptUtil
    {
        /*
         * 描述：白名单注入，规避安全漏洞问题
         * ackage：2022年冷补丁2阶段6
         */
        private static string[] forbidCallableFunctions = new string[] { "eval", "__import__", "reload", "reload", "open", "file", "exec", "execfile", "globals" };

        /// <summary>
        /// 解析Python脚本语法
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="codeType"></param>
        /// <returns></returns>
        public static RuleExpressionWalker AnalyseSyntax(string expression, SourceCodeKind codeType)
        {
            // PreCheck must run before parsing so that rewritten __call__ forms reach the walker
            // as direct calls.
            expression = PreCheck(expression, codeType);

            var walker = new RuleExpressionWalker();

            // Blank text is not parsed; the walker comes back with no call names and holds the
            // trimmed text, or null.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(expression))
            {
                var sourceUnit = DefaultContext.Default.LanguageContext.CreateSnippet(expression, codeType);
                var compilerContext = new CompilerContext(sourceUnit, new PythonCompilerOptions(ModuleOptions.None), ErrorSink.Default);
                var options = new PythonOptions();
                var parser = Parser.CreateParser(compilerContext, options);

                PythonAst ast = null;
                // File mode parses statements, and any other kind parses one top-level expression.
                if (codeType == SourceCodeKind.File)
                {
                    ast = parser.ParseFile(true);
                }
                else
                {
                    ast = parser.ParseTopExpression();
                }

                // Walking fills CallableNodes with the names of the called functions.
                ast.Walk(walker);
                walker.RealExpression = expression;
            }
            else
            {
                walker.RealExpression = expression == null ? null : expression.Trim();
            }

            // This check runs after the walk. A blocked name throws a KDException with a localized
            // message naming it, and no walker is returned.
            foreach (string func in forbidCallableFunctions)
            {
                if (walker.CallableNodes.Contains(func))
                {
                    throw new KDException("", string.Format(ResManager.LoadKDString("由于安全原因，不支持'{0}'调用", "00215190000005891", SubSystemType.SCM), func));
                }
            }

            return walker;
        }

        /// <summary>
        /// 表达式分析前的预检查，包括屏蔽下面的情况：
        /// 1、Expression为System.Reflection.Assembly.Load(xxx).CreateInstance(xxx)的方式调用
        /// 2、禁用函数以xxx.__call__方式调用时，还原为直接调用，以便后续检查
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="codeType"></param>
        /// <returns></returns>
        public static string PreCheck(string expression, SourceCodeKind codeType)
        {
            if (string.IsNullOrWhiteSpace(expression))
            {
                return expression;
            }
            else if (codeType == SourceCodeKind.Expression)
            {
                // Only expression mode checks this pattern, and it fires only when both substrings
                // appear.
                if (expression.Contains(".Assembly.Load") && expression.Contains(".CreateInstance("))
                {
                    throw new KDException("", string.Format(ResManager.LoadKDString("由于安全原因，不支持'{0}'调用", "00215190000005891", SubSystemType.SCM), "CreateInstance"));
                }
            }

            /*
             * 描述：白名单注入，规避安全漏洞问题
             * ackage：2022年冷补丁2阶段6
             */
            forbidCallableFunctions.ToList().ForEach(func =>
            {
                // Example: 'eval.__call__(x)' becomes 'eval(x)', which the walker then records as
                // a call to eval.
                expression = expression.Replace(func + ".__call__", func);
            });
            
            return expression;
        }

        /// <summary>
        /// 当前版本 ERP6.1，为兼容旧方案，处理往下兼容，比如：
        /// a = ***，a && () || ()
        /// </summary>
        /// <param name="expr"></param>
        /// <returns></returns>
        public static string DealCompatibleSyntax(string expr)
        {
            // Equals signs are doubled first, then || becomes or and && becomes and. The trim
            // removes any padding spaces those rewrites leave at the ends.
            string resolveExpr = ReplaceAndSymbol(ReplaceOrSymbol(ReplaceEqualSymbol(expr)));
            resolveExpr = resolveExpr.Trim();
            return resolveExpr;
        }

        private static string ReplaceEqualSymbol(string sourceExpr)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sourceExpr))
            {
                return sourceExpr;
            }

            string resultExpr = sourceExpr;
            // Matches a single = whose neighbours on both sides are not =, <, > or !, so ==, <=,
            // >= and != stay as they are. An = at the very start or end is not matched.
            var equalReg = new System.Text.RegularExpressions.Regex("([^=><!]=[^=><!])");
            var equalMatches = equalReg.Matches(sourceExpr);
            foreach (System.Text.RegularExpressions.Match match in equalMatches)
            {
                // Each matched three-character text is replaced wherever it occurs, so 'a=b'
                // becomes 'a==b'.
                resultExpr = resultExpr.Replace(match.Value, match.Value.Replace("=", "=="));    // 也会将前后的字符跟带进来一起替换，这里仅替换等于号
            }
            return resultExpr;
        }

        private static string ReplaceAndSymbol(string sourceExpr)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sourceExpr))
            {
                return sourceExpr;
            }

            string resultExpr = sourceExpr;
            // Matches each pair of ampersands. The replacement pads with spaces, so 'a&&b' becomes
            // 'a and b'.
            var andReg = new System.Text.RegularExpressions.Regex("([&]{2})");
            var andMatches = andReg.Matches(sourceExpr);
            foreach (System.Text.RegularExpressions.Match match in andMatches)
            {
                resultExpr = resultExpr.Replace(match.Value, match.Value.Replace("&&", " and "));
            }
            return resultExpr;
        }

        private static string ReplaceOrSymbol(string sourceExpr)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sourceExpr))
            {
                return sourceExpr;
            }

            string resultExpr = sourceExpr;
            // Works like the and rewrite, but for pipes: 'a||b' becomes 'a or b'.
            var orReg = new System.Text.RegularExpressions.Regex("([|]{2})");
            var orMatches = orReg.Matches(sourceExpr);
            foreach (System.Text.RegularExpressions.Match match in orMatches)
            {
                resultExpr = resultExpr.Replace(match.Value, match.Value.Replace("||", " or "));
            }
            return resultExpr;
        }
    }
}
