/*
 * Turns a filter expression written against form field keys into a SQL condition string.
 * ParseExpression first rewrites the raw text: it replaces nan and null tokens with 0, swaps each
 * field key known to the BusinessInfo for its database field name, and turns double quotes into
 * single quotes. The text is then parsed into a SqlExpr tree and walked through a type-keyed table
 * of handlers. The handlers recurse through RegexCheckBoxFieldValue and turn integer literals
 * compared with checkbox fields into character literals, changing the tree in place before it is
 * rendered back to text.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.SQL.Parser;
using Kingdee.BOS.SQL.Dom.Expr;
using Kingdee.BOS.SQL.Dom;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.Util;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 表达式解析
    /// </summary>
    public class ExpressionParser
    {
        /// <summary>
        /// Keyed by exact runtime type, since lookups use GetType(); a subclass of a registered
        /// node type finds no handler.
        /// </summary>
        private Dictionary<Type, Action<BusinessInfo, SqlExpr>> _dictSQLTransActions;

        public ExpressionParser()
        {
            // The handler table must exist before ParseExpression runs, because
            // RegexCheckBoxFieldValue reads it on every node.
            IntiTransActions();
        }

        /// <summary>
        /// 初始化转换行为
        /// </summary>
        private void IntiTransActions()
        {
            _dictSQLTransActions = new Dictionary<Type, Action<BusinessInfo, SqlExpr>>();
            _dictSQLTransActions.Add(typeof(SqlBinaryOpExpr), TransBinaryOpExpr);
            _dictSQLTransActions.Add(typeof(SqlBetweenExpr), TransBetweenExpr);
            _dictSQLTransActions.Add(typeof(SqlMethodInvokeExpr), TransMethodInvokeExpr);
            _dictSQLTransActions.Add(typeof(SqlInListExpr), TransInListExpr);
            _dictSQLTransActions.Add(typeof(SqlInSubQueryExpr), TransInSubQueryExpr);
            _dictSQLTransActions.Add(typeof(SqlExistsExpr), TransExistsExpr);
            _dictSQLTransActions.Add(typeof(SqlIdentifierExpr), TransIdentifierExpr);
        }

        /// <summary>
        /// 表达式解析，返回表达式的实际SQL语法全写表达式
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="expression"></param>
        /// <returns></returns>
        public string ParseExpression(Context ctx, BusinessInfo info, string expression)
        {
            //[C]20140102.nan和@null=0经过解析等于0.0,然后从sql中过滤获取账套的时候，会异常导致传递了错误的参数去创建单据体
            string strExpress = Regex.Replace(expression, @"\bnan\b", "0");
            // The patterns are case-sensitive, so each casing is listed separately and a mixed
            // casing such as nULL stays untouched. The @ form must run before the bare form of the
            // same casing; otherwise \bnull\b would match inside @null and leave @0.
            strExpress = Regex.Replace(strExpress, @"@null\b", "0");
            strExpress = Regex.Replace(strExpress, @"\bnull\b", "0");
            strExpress = Regex.Replace(strExpress, @"@NULL\b", "0");
            strExpress = Regex.Replace(strExpress, @"\bNULL\b", "0");
            strExpress = Regex.Replace(strExpress, @"@Null\b", "0");
            strExpress = Regex.Replace(strExpress, @"\bNull\b", "0");
            //[C]20140102.替换
            List<string> lstKeys = ConditionParser.GetExpFieldKeys(expression);
            Field field = null;
            foreach (var item in lstKeys)
            {
                field = info.GetField(item);
                // Keys with no matching field stay as written in the expression.
                if (field != null)
                {
                    // The lookarounds match only whole tokens, so key F1 does not touch F10. The $
                    // is doubled because $ starts a group reference in a Regex replacement string;
                    // for example, a field name A$1 becomes A$$1 and is written out as A$1.
                    strExpress = Regex.Replace(strExpress, @"(?<!\w)" + Regex.Escape(item) + @"(?!\w)", field.FieldName.Replace("$", "$$"));
                }
            }
            // This runs after field substitution, so a quote inside a replaced field name would
            // also be converted.
            strExpress = strExpress.Replace("\"", "'");
            
            SqlExprParser parser = new SqlExprParser(strExpress);
            SqlExpr ast = parser.expr();            
            // Changes the tree in place; nodes with no registered handler are left as they are.
            RegexCheckBoxFieldValue(info, ast);
            return FormatExpress(ast);
        }


        /// <summary>
        /// 按表达式类型转换，将与复选框字段比较的数字替换为字符
        /// </summary>
        /// <param name="expr"></param>
        private void RegexCheckBoxFieldValue(Kingdee.BOS.Core.Metadata.BusinessInfo info, SqlExpr expr)
        {
            Action<BusinessInfo, SqlExpr> act = null;
            // A node type with no entry, such as a plain literal, is skipped silently.
            if (_dictSQLTransActions.TryGetValue(expr.GetType(), out act))
            {
                act(info, expr);
            }
        }

        /// <summary>
        /// 格式化表达式
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        private string FormatExpress(SqlExpr exp)
        {       
            // The returned text comes from the library's own rendering of the changed tree.
            return exp.ToStringNotTabFuncFormat();
        }



        #region Implement
        /// <summary>
        /// 二元表达式
        /// </summary>
        /// <param name="info"></param>
        /// <param name="expr"></param>
        private void TransBinaryOpExpr(BusinessInfo info, SqlExpr expr)
        {
            SqlBinaryOpExpr binaryExpr = (SqlBinaryOpExpr)expr;
            //若操作符是=或者!=
            if (binaryExpr.Operator == SqlOperator.Equal || binaryExpr.Operator == SqlOperator.NotEqual)
            {
                //若左边是字段，且右边是数字
                if (binaryExpr.left is SqlIdentifierExpr && (binaryExpr.right is SqlLongExpr || binaryExpr.right is SqlIntExpr))
                {
                    // If no field matches, GetField gives null here and the is test below fails,
                    // so nothing changes. For example, FChk = 1 becomes FChk = '1' when FChk is a
                    // checkbox field.
                    Field field = info.GetField(binaryExpr.left.toString());
                    //若左边是复选框类型
                    if (field is CheckBoxField)
                    {
                        string value = binaryExpr.right.toString();
                        SqlCharExpr charExpr = new SqlCharExpr(value);
                        binaryExpr.right = charExpr;
                        // Returning here skips the recursion below, because both sides of a
                        // rewritten comparison are leaves.
                        return;
                    }
                }

                //若右边是字段，且左边是数字
                if (binaryExpr.right is SqlIdentifierExpr && (binaryExpr.left is SqlLongExpr || binaryExpr.left is SqlIntExpr))
                {
                    // Same check as above for the mirrored form, for example 0 <> FChk becoming
                    // '0' <> FChk.
                    Field field = info.GetField(binaryExpr.right.toString());
                    if (field != null && field is CheckBoxField)
                    {
                        string value = binaryExpr.left.toString();
                        SqlCharExpr charExpr = new SqlCharExpr(value);
                        binaryExpr.left = charExpr;
                        return;
                    }
                }
            }

            // Other operators such as AND and OR, and comparisons that were not rewritten, reach
            // here. Both operands are visited, so in A = 1 AND FChk = 0 the nested FChk comparison
            // is still found.
            SqlExpr left = binaryExpr.left;
            SqlExpr right = binaryExpr.right;
            RegexCheckBoxFieldValue(info, left);
            RegexCheckBoxFieldValue(info, right);
        }

        /// <summary>
        /// 标识符表达式
        /// </summary>
        /// <param name="info"></param>
        /// <param name="expr"></param>
        private void TransIdentifierExpr(BusinessInfo info, SqlExpr expr)
        {
            SqlIdentifierExpr identifier = (SqlIdentifierExpr)expr;
            identifier.setValue(identifier.value);
        }

        /// <summary>
        /// Between表达式
        /// </summary>
        /// <param name="info"></param>
        /// <param name="expr"></param>
        private void TransBetweenExpr(BusinessInfo info, SqlExpr expr)
        {
            SqlBetweenExpr between = (SqlBetweenExpr)expr;
            // Only the tested expression is visited; the lower and upper bounds are not changed.
            RegexCheckBoxFieldValue(info, between.testExpr);
        }

        /// <summary>
        /// 方法调用表达式
        /// </summary>
        /// <param name="info"></param>
        /// <param name="expr"></param>
        private void TransMethodInvokeExpr(BusinessInfo info, SqlExpr expr)
        {
            SqlMethodInvokeExpr funcExpr = (SqlMethodInvokeExpr)expr;
            // Each argument is visited, so a checkbox comparison nested inside a function call is
            // still rewritten.
            foreach (SqlExpr p in funcExpr.parameters)
            {
                RegexCheckBoxFieldValue(info, p);
            }
        }

        /// <summary>
        /// Exists表达式
        /// </summary>
        /// <param name="info"></param>
        /// <param name="expr"></param>
        private void TransExistsExpr(BusinessInfo info, SqlExpr expr)
        {
            SqlExistsExpr existsExpr = (SqlExistsExpr)expr;
            // Only a SqlSelect subquery is handled, and only its condition is visited.
            SqlSelect subSelect = existsExpr.subQuery as SqlSelect;
            if (subSelect != null)
            {
                RegexCheckBoxFieldValue(info, subSelect.condition);
            }
        }

        /// <summary>
        /// In子查询表达式
        /// </summary>
        /// <param name="info"></param>
        /// <param name="expr"></param>
        private void TransInSubQueryExpr(BusinessInfo info, SqlExpr expr)
        {
            SqlInSubQueryExpr inExpr = (SqlInSubQueryExpr)expr;
            SqlExpr left = inExpr.expr;
            // Only the expression before IN is visited; the subquery itself is left unchanged.
            RegexCheckBoxFieldValue(info, left);
        }

        /// <summary>
        /// In表达式
        /// </summary>
        /// <param name="info"></param>
        /// <param name="expr"></param>
        private void TransInListExpr(BusinessInfo info, SqlExpr expr)
        {
            SqlInListExpr inExpr = (SqlInListExpr)expr;
            SqlExpr left = inExpr.expr;
            // Only the expression before IN is visited; the list items keep their literal types.
            RegexCheckBoxFieldValue(info, left);
        }
        #endregion

    }
}
