/*
 * Captures the code, innermost message, stack trace and, for database exceptions, the SQL source
 * of a backend exception so that tip texts can be filled from them. A constructor either wraps a
 * plain Exception or takes a KDException, then calls LoadData with the message args. FillIn later
 * replaces the {ErrorCode}, {DateTime}, {Message} and {StackTrace} placeholders in a text.
 * IsEmpty, IsWriteLog and GetInnerException let the owning tip decide whether to apply these
 * values and whether to log.
 */
using System;

namespace Kingdee.BOS.BizTipsInfo
{
    /// <summary>
    /// 后端异常对象
    /// </summary>
    [Serializable]
    public class ExceptionInfo
    {
        /// <summary>
        /// Parameter names that GetParaPlaceHolder wraps in braces, so C_ErrorCode matches
        /// "{ErrorCode}" in a text.
        /// </summary>
        public const string C_ErrorCode = "ErrorCode";
        public const string C_DateTime = "DateTime";
        public const string C_DateTime_FMT = "yyyy-MM-dd HH:mm:ss";
        public const string C_Message = "Message";
        public const string C_StackTrace = "StackTrace";

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>The code.</value>
        public string Code { get;set;}
        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }
        /// <summary>
        /// Gets or sets the stack trace.
        /// </summary>
        /// <value>The stack trace.</value>
        public string StackTrace { get; set; }
        /// <summary>
        /// Gets or sets the sql source.
        /// </summary>
        /// <value>The sql source.</value>
        public string SqlSource { get; set; }

        private KDException _innerException;
        /// <summary>
        /// True for a plain Exception, copied from the KDException's own flag otherwise, and false
        /// after the parameterless constructor.
        /// </summary>
        private bool _IsWriteLog = false;

        public ExceptionInfo()
        {
        }

        public ExceptionInfo(Exception ex, KDBizTipsMsgArgs arg)
        {
            KDException kde = KDException.GetException(ex);
            this._innerException = kde;
            this._IsWriteLog = true;
            LoadData(arg);
        }

        public ExceptionInfo(KDException ex, KDBizTipsMsgArgs arg)
        {
            this._innerException = ex;
            this._IsWriteLog = ex.IsWriteLog;
            LoadData(arg);
        }

        /// <summary>
        /// arg must be non-null. StackTrace is the operation key followed directly by the base
        /// exception's stack trace and a line break, so it stays blank only when both of those are
        /// blank.
        /// </summary>
        private void LoadData(KDBizTipsMsgArgs arg)
        {
            this.Code = this._innerException.Code;
            this.Message = this._innerException.GetBaseException().Message;
            System.Text.StringBuilder sb = new System.Text.StringBuilder(arg.OperationKey);
            sb.AppendLine(this._innerException.GetBaseException().StackTrace);
            this.StackTrace = sb.ToString();
            if (this._innerException is KDExceptionDatabase)
            {
                this.SqlSource = ((KDExceptionDatabase)this._innerException).SqlSource;
            }
        }

        /// <summary>
        /// True after the parameterless constructor, whose StackTrace stays null; the owning tip
        /// then skips filling exception placeholders.
        /// </summary>
        public bool IsEmpty()
        {
            return string.IsNullOrWhiteSpace(this.StackTrace);
        }

        public string FillIn(LocaleValue input)
        {
            string reVal = string.Empty;
            if (input != null)
            {
                string rawVal = input.ToString();
                reVal = FillIn(rawVal);
            }
            return reVal;
        }

        /// <summary>
        /// input must not be null. {DateTime} takes the local time at the call in C_DateTime_FMT,
        /// and a null Code or StackTrace removes its placeholder because string.Replace treats a
        /// null replacement as empty.
        /// </summary>
        public string FillIn(string input)
        {
            string reVal = input;
            reVal = reVal.Replace(KDBizTipsInfoBase.GetParaPlaceHolder(C_ErrorCode), this.Code);
            reVal = reVal.Replace(KDBizTipsInfoBase.GetParaPlaceHolder(C_DateTime), DateTime.Now.ToString(ExceptionInfo.C_DateTime_FMT));
            string msg;
            // Only the out text is used. For example, "ABS_E1▲※★Disk full" yields "Disk full", and
            // a message without the marker is kept whole.
            KDBizTipsInfoBase.RegularNumber("", this.Message, null, out msg);
            reVal = reVal.Replace(KDBizTipsInfoBase.GetParaPlaceHolder(C_Message), msg);
            reVal = reVal.Replace(KDBizTipsInfoBase.GetParaPlaceHolder(C_StackTrace), this.StackTrace);
            return reVal;
        }

        public bool IsWriteLog()
        {
            return this._IsWriteLog;
        }

        public Exception GetInnerException()
        {
            return this._innerException;
        }
    }
}
