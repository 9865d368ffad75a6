using Kingdee.BOS.Resource;
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Core.Validation
{
    /// <summary>
    /// 数据校验失败异常
    /// </summary>
    [Serializable]
    public class ValidationException : ApplicationException
    {
        /// <summary>
        /// Excluded from default serialization; GetObjectData and the serialization constructor
        /// carry it under "Errors".
        /// </summary>
        [NonSerialized]
        private ValidationErrorInfo[] _errors;
        /// <summary>
        /// 初始化该类型的一个实例
        /// </summary>
        public ValidationException()
        {
        }

        /// <summary>
        /// 使用指定的错误消息初始化该类型的一个实例 
        /// </summary>
        /// <param name="message">The message that states the reason for the exception.</param>
        public ValidationException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// 使用一个指定的错误消息和对导致异常的内部异常的引用来初始化该类型的一个实例
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public ValidationException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ValidationException class with a specified error message and an errors list.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="errors"></param>
        public ValidationException(string message, ValidationErrorInfo[] errors)
            : base(message)
        {
            // This constructor requires at least one error; Demand always passes a non-empty list.
            if (errors == null)
                throw new ArgumentNullException("errors");
            if (errors.Length == 0)
                throw new ArgumentOutOfRangeException(ResManager.LoadKDString("errors至少包含一条错误", "002022030011872", SubSystemType.BOS));
            // store myself
            this._errors = errors;
        }

        protected ValidationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The cast with as yields null if the stored value has another type; Errors then
            // returns an empty collection.
            this._errors = info.GetValue("Errors", typeof(ValidationErrorInfo[])) as ValidationErrorInfo[];
        }
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // serialize myself, that is, my extra stuff of subClasses
            info.AddValue("Errors", _errors, typeof(ValidationErrorInfo[]));
        }

        /// <summary>
        /// Gets the collection of ValidationErrorInfos for this exception.
        /// </summary>
        public ReadOnlyCollection<ValidationErrorInfo> Errors
        {
            get
            {
                // A fresh read-only wrapper is returned on each call, so callers cannot alter the
                // array through it.
                if (this._errors != null)
                    return new ReadOnlyCollection<ValidationErrorInfo>(this._errors);
                return new ReadOnlyCollection<ValidationErrorInfo>(new ValidationErrorInfo[0]);
            }
        }
    }
}
