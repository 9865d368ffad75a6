/*
 * Base for property check rules. It stores the rule name and its parameter, and Check returns null
 * unless a subclass overrides it; the shown checks also return null for a value that passes.
 */
using System;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.PropertyCheck
{
    [Serializable]
    public class AbstractPropCheckRule
    {
        public string CheckRuleName { get; set; }

        public string Parameter { get; set; }

        public AbstractPropCheckRule(string checkRuleName, string parameter)
        {
            CheckRuleName = checkRuleName;
            Parameter = parameter;
        }

        public virtual PropertyCheckResultRow Check(AbstractBusinessMetadata metadata, AbstractElement obj, ElementProperty property, Object propertyvalue, ISV isv)
        {
            return null;
        }

    }
}
