/*
 * Bundles a flow definition with its header data: model id, number, localized name and
 * description, and an object type id. The flow itself is a complex (nested) property rather than a
 * simple value, so it is carried as a whole FlowElement object.
 */
using System;

namespace Kingdee.BOS.Core.BusinessFlow.Extend
{
    [Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute]
    [Serializable]
    public class FlowExtend
    {
        [Kingdee.BOS.Orm.DataEntity.ComplexPropertyAttribute]
        public FlowElement Flow
        {
            get;
            set;
        }

        [Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute]
        public string ModelId
        {
            get;
            set;
        }
        [Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute]
        public string Number
        {
            get;
            set;
        }

        [Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute]
        public LocaleValue Name
        {
            get;
            set;
        }
        [Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute]
        public LocaleValue Description
        {
            get;
            set;
        }
        [Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute]
        public string ObjectTypeId
        {
            get;
            set;
        }
    }
}
