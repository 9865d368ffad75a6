/*
 * Static helpers that classify expression tokens by their first and last characters and strip
 * those delimiters. Double quotes mark string constants, single quotes SQL text, square brackets
 * fields and braces properties. SearchVariableValue reads a named value from the form model at a
 * given row.
 */
using System;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.DynamicForm.Expression
{
    /// <summary>
    /// 表达式处理的方法
    /// </summary>
    public class ExpressionUtil
    {

        /// <summary>
        /// 去掉字符串开始和末尾的宏标识符
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static String RemoveFormatSymbol(String text)
        {
            // Drops exactly one character from each end without checking them. Example: "[FQty]"
            // gives "FQty". Text shorter than two characters throws ArgumentOutOfRangeException.
            return text.Substring(1, text.Length - 2);
        }

        /// <summary>
        /// 判断是否为字符串常量，引号定界"str"
        /// @param str
        /// @return
        /// </summary>
        public static bool IsStringConstant(String str)
        {
            if (str == null)
            {
                return false;
            }
            // Only the outer characters are checked, so inner quotes are allowed, and a lone quote
            // character also matches.
            return str.StartsWith("\"") && str.EndsWith("\"");
        }

        /// <summary>
        /// 判断是否为值为sql语句 '' 定界
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        internal static bool IsSqlText(String name)
        {
            if (name == null)
            {
                return false;
            }
            return name.StartsWith("'") && name.EndsWith("'");
        }


        /// <summary>
        /// 判断是否为字段 [] 定界
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>        
        internal static bool IsFieldName(String name)
        {
            if (name == null)
            {
                return false;
            }
            return name.StartsWith("[") && name.EndsWith("]");
        }

        /// <summary>
        /// 判断是否为属性名 { } 定界
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        
        internal static bool IsPropertyName(String name)
        {
            if (name == null)
            {
                return false;
            }
            return name.StartsWith("{") && name.EndsWith("}");
        }

        internal static object SearchVariableValue(IDynamicFormModel iDynamicFormModel,
            string key, DynamicObject dynamicObject, int row, bool isOperationExpr)
        {
            object ret = null;
            // The lookup goes to the model's GetValue for key at row; a null model throws
            // NullReferenceException.
            ret = iDynamicFormModel.GetValue(key, row);

            return ret;
        }
    }


}
