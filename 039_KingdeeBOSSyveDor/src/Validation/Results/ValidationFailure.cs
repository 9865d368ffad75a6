/*
 * Records one validation error as the name it is reported under, the message text and an optional
 * attempted value. These three are set only through the constructors, while the other properties
 * can be set freely. ToString returns just the message.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.Validation.Results
{
    [Serializable]
    public class ValidationFailure
    {
        private ValidationFailure()
        {
        }

        /// <summary>
        /// Every validator here uses this form, so AttemptedValue stays null in their failures.
        /// </summary>
        public ValidationFailure(string propertyName, string error) : this(propertyName, error, null)
        {
        }

        public ValidationFailure(string propertyName, string error, object attemptedValue)
        {
            PropertyName = propertyName;
            ErrorMessage = error;
            AttemptedValue = attemptedValue;
        }

        public string PropertyName { get; private set; }//属性名称

        public string ErrorMessage { get; private set; }//错误信息

        public object AttemptedValue { get; private set; }//尝试校验值

        public object CustomState { get; set; }//校验状态

        public string ErrorCode { get; set; }//错误代码

        public object[] FormattedMessageArguments { get; set; }

        public Dictionary<string, object> FormattedMessagePlaceholderValues { get; set; }

        public override string ToString()
        {
            return this.ErrorMessage;
        }
    }
}
