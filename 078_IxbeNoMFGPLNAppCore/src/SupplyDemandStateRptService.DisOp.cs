using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core.DynamicReport;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS;
using IxbeNo.Core.MFG.ENG.ParamOption;


namespace IxbeNo.MFG.PLN.App.Core
{
}
