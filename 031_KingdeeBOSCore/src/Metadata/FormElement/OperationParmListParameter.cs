/*
 * Operation parameter carrying a list of ParmValue entries, each mapping a parameter field key to
 * a bill field key.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FormElement
{
    [Serializable]
    [DataEntityType]
    public class OperationParmListParameter : OperationParameter
    {
        [CollectionProperty]
        public List<ParmValue> InParamFieldList
        {
            set;
            get;
        }
    }
}
