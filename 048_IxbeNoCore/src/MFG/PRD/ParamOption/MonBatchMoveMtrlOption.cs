/*
 * Bundles a bill data object, a bill date, a production org id and workShopIds, which holds a
 * single long. Nothing is initialized, so billData starts null.
 */
using System;

using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    public class MonBatchMoveMtrlOption
    {
        public DynamicObject billData { get; set; }

        public DateTime billDate { get; set; }

        public long workShopIds { get; set; }

        public long prdOrgId { get; set; }
    }
}
