/*
 * A DynamicObject subtype built from a given DynamicObjectType, adding auto-properties for a
 * warning execution reminder. These properties live in their own backing fields rather than being
 * reached through the dynamic indexer.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.BusinessEntity.Warn
{
    public class WarnExecRemind : DynamicObject
    {
        public WarnExecRemind(DynamicObjectType dt)
            : base(dt)
        {
        }

        public string FWarnBillNo { get; set; }

        public string FWarnName { get; set; }
        public DateTime FExecuteTime { get; set; }

        public string FNote { get; set; }

        public string FIsRead { get; set; }

        public long FUserId { get; set; }
    }
}
