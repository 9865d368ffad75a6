/*
 * Wraps one shared expression evaluator to pull variable names out of formula text and to evaluate
 * formulas against a data row. The GetExprVariables overloads pass a BOSExpression to the
 * evaluator's name extraction, and log any failure before rethrowing it. GetExprValPosition uses
 * the SQL lexer instead, and lists the offsets of the tokens. The GetExpressionValue overloads
 * wrap the row in a BOSDynamicRow, or reuse a supplied row model, and bind its member getter and
 * setter into a BOSExpressionContext. They then run the formula through the same evaluator.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.SQL.Parser;
using Kingdee.BOS.Util;

using Kingdee.BOS.Scripting;


namespace Kingdee.BOS.Core.Util
{


    /// <summary>
    /// 公式处理工具类
    /// </summary>
    public static class CalcExprParser
    {


        /// <summary>
        /// 表达式执行核心类，执行表达式的动作在该类型上实现
        /// </summary>
        static IExpressionEvaluator _defaultEvaluator;

        static CalcExprParser()
        {
            // Created once, on first use of the class, and every method below reuses this single
            // instance rather than building an evaluator per call.
            _defaultEvaluator = ExpressionFactory.Create();
        }


        public static IExpressionEvaluator DefaultEvaluator
        {
            get
            {
                return _defaultEvaluator;
            }
        }


        /// <summary>
        /// Same as the three-argument overload with ExpressionKind.AutoDetect; a non-blank errorTip
        /// turns a parse failure into a KDException carrying the formula and the tip.
        /// </summary>
        public static string[] GetExprVariables(string express, string errorTip)
        {
            return CalcExprParser.GetExprVariables(express, ExpressionKind.AutoDetect, errorTip);
        }

        public static string[] GetExprVariables(String express, ExpressionKind expressionKind, String errorTip)
        {
            try
            {
                return DefaultEvaluator.GetNameExpression(new BOSExpression(express, expressionKind, null));
            }
            catch (Exception ex)
            {
                // The failure is logged with the formula text before it is wrapped or rethrown, so
                // the log keeps the original text even when the caller only sees the wrapped
                // message.
                Logger.Error(String.Empty, express, ex);
                // 支持返回一个错误原因
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(errorTip))
                {
                    StringBuilder errorMsg = new StringBuilder();
                    errorMsg.AppendLine(ex.Message);
                    string exp = string.Format(ResManager.LoadKDString("表达式为：{0}", "00215199000008783", SubSystemType.BOS), express);
                    errorMsg.AppendLine(exp);
                    string tip = string.Format(ResManager.LoadKDString("错误来源：{0}", "002022000007561", SubSystemType.BOS), errorTip);
                    errorMsg.AppendLine(tip);
                    throw new KDException("????", errorMsg.ToString(), ex);
                }
                throw;
            }
        }

        public static string[] GetExprVariables(String express)
        {
            return GetExprVariables(express, ExpressionKind.AutoDetect);
        }

        public static string[] GetExprVariables(String express, ExpressionKind expressionKind)
        {
            try
            {
                return DefaultEvaluator.GetNameExpression(new BOSExpression(express, expressionKind, null));
            }
            catch (Exception ex)
            {
                Logger.Error(String.Empty, express, ex);
                throw;
            }
        }

        public static string[] GetExprVariables(String express, Boolean allowStringAdditive)
        {
            return DefaultEvaluator.GetNameExpression(new BOSExpression(express, ExpressionKind.AutoDetect, null));
        }

        public static int[] GetExprValPosition(String express)
        {
            List<int> list = new List<int>();
            // The positions come from the SQL lexer rather than the expression evaluator, so they
            // are offsets of SQL-style tokens.
            Lexer lex = new Lexer(new SQL.Parser.StringReader(express));
            TokenList tokens = new TokenList(lex);

            Token token = tokens.next();
            // Collection stops at the end of the tokens or at the first token whose value is null
            // or whitespace. For example, "a + b" yields three offsets: one each for a, + and b.
            while (token != null && (!string.IsNullOrWhiteSpace(token.value)))
            {
                list.Add(token.position);
                token = tokens.next();
            }
            return list.ToArray();
        }

        /// <summary>
        /// 单据插件公式求值
        /// </summary>
        public static object GetExpressionValue(DynamicObject activeRow,
            BusinessInfo businessInfo,
            string currentEntityKey,
            Context context, string expression)
        {
            // A blank formula counts as satisfied, so the method returns boolean true without
            // building a row.
            if (String.IsNullOrWhiteSpace(expression))
            {
                return true;
            }

            // With no entity key given, the key of the first entry in Entrys is used as the row's
            // entity.
            if (string.IsNullOrEmpty(currentEntityKey))
            {
                currentEntityKey = businessInfo.Entrys[0].Key;
            }

            // The raw row is wrapped so the formula can reach fields by name. The call then defers
            // to the BOSDynamicRow overload, whose blank and key checks now pass through.
            BOSDynamicRow dynamicRow = new BOSDynamicRow(activeRow, currentEntityKey, businessInfo);

            return GetExpressionValue(dynamicRow, businessInfo, currentEntityKey, context, expression);
        }

        /// <summary>
        /// 单据插件公式求值
        /// </summary>
        public static object GetExpressionValue(BOSDynamicRow dynamicRow,
            BusinessInfo businessInfo,
            string currentEntityKey,
            Context context, string expression)
        {
            if (String.IsNullOrWhiteSpace(expression))
            {
                return true;
            }

            if (string.IsNullOrEmpty(currentEntityKey))
            {
                currentEntityKey = businessInfo.Entrys[0].Key;
            }


            try
            {
                BOSExpression expr = new BOSExpression(expression);


                // Field reads in the formula go to the row's TryGetMember, and field writes go to
                // its TrySetMember.
                ExpressionContext beContext = new BOSExpressionContext(context)
                    .BindGetField(dynamicRow.TryGetMember)
                    .BindSetField(dynamicRow.TrySetMember);


                return DefaultEvaluator.Run(expr, beContext);


            }
            catch (Exception ex)
            {
                Logger.Error(String.Empty, expression, ex);
                throw;
            }
        }
        /// <summary>
        /// 校验计算公式取值
        /// </summary>
        public static object GetExpressionValue(VerifyExpressionParameter calcParameter)
        {
            // A null condition counts as satisfied and returns true, matching the blank-formula
            // rule of the other overloads.
            if (calcParameter.Condition == null)
            {
                return true;
            }

            try
            {
                IBOSDynamicRow dynamicRow = null;
                // 如果单据插件有RowModel，则使用该RowModel
                if (calcParameter.RowModel != null)
                {
                    // A supplied row model takes priority. It is first given the active row
                    // through SetRowContext, so member access resolves against that row.
                    calcParameter.RowModel.SetRowContext(calcParameter.ActiveRow);
                    dynamicRow = calcParameter.RowModel;
                }
                else if (calcParameter.Model == null)
                {
                    // With neither a row model nor a form model, the row is resolved from the
                    // BusinessInfo metadata. The next branch uses the form model instead.
                    dynamicRow = new BOSDynamicRow(calcParameter.ActiveRow,
        calcParameter.ActiveEntityKey,
        calcParameter.BusinessInfo);
                }
                else
                {
                    dynamicRow = new BOSDynamicRow(calcParameter.ActiveRow,
       calcParameter.ActiveEntityKey,
       calcParameter.Model);
                }

                ExpressionContext beContext = new BOSExpressionContext(calcParameter.Context)
                    .BindGetField(dynamicRow.TryGetMember)
                    .BindSetField(dynamicRow.TrySetMember);

                beContext.ErrorTip = calcParameter.ErrorTip;

                return DefaultEvaluator.Run(calcParameter.Condition, beContext);
            }
            catch (Exception ex)
            {
                // Condition is non-null here because of the early return above.
                Logger.Error(String.Empty, calcParameter.Condition.ExpressionText, ex);
                throw;
            }
        }
    }

}
