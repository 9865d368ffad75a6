/*
 * Wraps a script syntax error as a KDException, copying position, source snippet and error code
 * from an inner Microsoft.Scripting SyntaxErrorException, and builds a localized message that
 * includes the line number.
 */
using Kingdee.BOS.Resource;
using Microsoft.Scripting;
using System;

namespace Kingdee.BOS
{
    /// <summary>
    /// 解释执行时，脚本有语法错误时，会以当前异常报告错误信息
    /// </summary>
    public class KDSyntaxErrorException : KDException
    {
        /// <summary>
        /// 表示发生错误的列
        /// </summary>
        public int Column { get; private set; }
        /// <summary>
        /// 表示发生错误的行
        /// </summary>
        public int Line { get; private set; }

        /// <summary>
        /// 发生错误的代码片段
        /// </summary>
        public string SourceCode { get; private set; }

        /// <summary>
        /// 表示当前错误代码枚举结果
        /// </summary>
        public int SyntaxErrorCode { get; private set; }

        /// <summary>
        /// KDSyntaxErrorException构造函数
        /// </summary>
        /// <param name="Code">错误代码</param>
        /// <param name="Message">错误消息</param>
        /// <param name="innerException">内部异常对象</param>
        public KDSyntaxErrorException(string Code, string Message, Exception innerException)
            : base(Code, Message)
        {
            SyntaxErrorException ex = innerException as SyntaxErrorException;
            if (ex != null)
            {
                Column = ex.Column;
                Line = ex.Line;
                SourceCode = ex.SourceCode;
                SyntaxErrorCode = ex.ErrorCode;
            }
        }

        /// <summary>
        /// 获取提示信息
        /// </summary>
        /// <returns></returns>
        public string GetMessage()
        {
            string error = "";
            // The template is fetched from resources by key for the SM subsystem; {0} takes Line
            // and {1} takes the base Message.
            error += string.Format(ResManager.LoadKDString("第{0}行存在语法错误。\r\n（{1}）", "002016030001045", SubSystemType.SM, new object[0]), this.Line, this.Message);
            return error;
        }
    }
}
