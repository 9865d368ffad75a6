/*
 * Pairs a LineElement with plain string copies of the source form id, target form id and target
 * flow id. Callers can then read what a line connects without resolving its node ids.
 */
using System;
using System.Xml.Serialization;

namespace Kingdee.BOS.Core.BusinessFlow.Extend
{
    [Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute]
    [Serializable]
    public class LineExtend
    {
        [Kingdee.BOS.Orm.DataEntity.ComplexPropertyAttribute]
        public LineElement Line
        {
            get;
            set;
        }

        [Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute]
        public string SourceFormId
        {
            get;
            set;
        }

        [Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute]
        public string TargetFormId
        {
            get;
            set;
        }

        [Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute]
        public string TargetFlowId
        {
            get;
            set;
        }
    }
}
