/*
 * Validation exception that keeps the validation item next to the message and adds it to the
 * serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS
{
    /// <summary>
    /// 校验不通过：Message为提示内容，ValidateString为校验项（提示框的标题）
    /// </summary>
    [Serializable]
    public class KDExceptionValidate : KDException
    {
        public KDExceptionValidate(string code, string validateString, string message)
            : base(code, message)
        {
            this.ValidateString = validateString;
        }

        protected KDExceptionValidate(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key must match the one used in GetObjectData, or deserialization of the value
            // fails.
            this.ValidateString = info.GetString("ValidateString");
        }

        /// <summary>
        /// 校验项
        /// </summary>
        public string ValidateString { get; private set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Base data is written first, then the extra field, matching what the serialization
            // constructor reads back.
            info.AddValue("ValidateString", this.ValidateString);
        }
    }
}
