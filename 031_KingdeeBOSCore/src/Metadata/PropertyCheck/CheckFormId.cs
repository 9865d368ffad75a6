/*
 * Check rule for form id properties that hands the value to CheckIdOrKey.CheckPropertyValue and
 * ignores the metadata, element and property arguments.
 */
using System;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.PropertyCheck
{
    [Serializable]
    public class CheckFormId : AbstractPropCheckRule
    {
        public CheckFormId(string checkRuleName, string parameter)
            : base(checkRuleName, parameter)
        { 
        
        }

        public override PropertyCheckResultRow Check(AbstractBusinessMetadata metadata, AbstractElement obj, ElementProperty property, object propertyvalue, ISV isv)
        {

            // The result is returned as is on both paths: an error row for an empty or malformed
            // id, or null when the id is accepted.
            PropertyCheckResultRow result = CheckIdOrKey.CheckPropertyValue(propertyvalue, isv);
            if (result != null)
            {
                //如果检查到异常，直接返回
                return result;
            }
            return result;
        }
    }
}
