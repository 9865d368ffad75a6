/*
 * Pairs a NodeElement with a list of localized display names and a flag marking the entry node.
 * Node is typed as the base class, so a bill node or a nested-flow node instance can sit here.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow.Extend
{
    [Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute]
    [Serializable]
    public class NodeExtend
    {
        [Kingdee.BOS.Orm.DataEntity.ComplexPropertyAttribute]
        public NodeElement Node
        {
            get;
            set;
        }

        [Kingdee.BOS.Orm.DataEntity.CollectionPropertyAttribute]
        public List<LocaleValue> DisplayNameList
        {
            get;
            set;
        }

        [Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute]
        public bool IsEntryNode
        {
            get;
            set;
        }
    }
}
