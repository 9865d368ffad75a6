/*
 * Plain record of one allocated-data version transfer: id, object type, status text, creator and
 * creation time, a start and end time, the two version type codes PerVerType and VerType, and a
 * description. It holds no logic.
 */
using System;
using Kingdee.BOS;

using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using System.Dynamic;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.BusinessFlow;

namespace Kingdee.BOS.Core.BaseData
{
    public class AllocatedDataVerTransferRecord
    {
        public int Id { get; set; }
        public string ObjectTypeId { get; set; }
        public string Status { get; set; }
        public DateTime CreateTime { get; set; }
        public long CreatorId { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public int PerVerType { get; set; }
        public int VerType { get; set; }
        public string Desc { get; set; }

    }
}
