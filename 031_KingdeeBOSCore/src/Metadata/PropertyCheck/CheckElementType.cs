using System;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.PropertyCheck;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.PropertyCheck
{
    /// <summary>
    /// 属性必须是指定对象类型
    /// </summary>
    [Serializable]
    public class CheckElementType:AbstractPropCheckRule
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="checkRuleName"></param>
        /// <param name="parameter"></param>
        public CheckElementType(string checkRuleName, string parameter) : base(checkRuleName, parameter) { }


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
            // This adds no check of its own, so the outcome is whatever the base rule returns.
            return base.Check(metadata, obj, property, propertyvalue, isv);
        }

       
    }
}
