using System;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.PropertyCheck;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.PropertyCheck
{
    /// <summary>
    /// 属性必须是指定长度
    /// </summary>
    [Serializable]
    public class CheckLenX : AbstractPropCheckRule
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="checkRuleName"></param>
        /// <param name="parameter"></param>
        public CheckLenX(string checkRuleName, string parameter) : base(checkRuleName, parameter) { }


        /// <summary>
        /// 检查
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="obj"></param>
        /// <param name="property"></param>
        /// <param name="propertyvalue"></param>
        /// <param name="isv"></param>
        /// <returns></returns>
        public override PropertyCheckResultRow Check(AbstractBusinessMetadata metadata, AbstractElement obj, ElementProperty property, object propertyvalue, ISV isv)
        {
            PropertyCheckResultRow result = null;

            // Null returns no result. A non-null value also returns no result, so the rule never
            // reports anything.
            if (propertyvalue == null)
            {
                return result;
            }

            return result;
        }


    }
}
