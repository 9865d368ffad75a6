using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.Core;
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.FIN.Core.Util;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.HS.PropertyModel.CommonModel;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using Kingdee.BOS.JSON;
using IxbeNo.FIN.HS.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// 物料核算明细表
    /// </summary>
    public class HSDetailFilter : AbstractHSFilter
    {
    }
}
