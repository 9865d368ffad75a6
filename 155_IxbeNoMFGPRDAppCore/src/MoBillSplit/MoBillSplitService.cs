// IxbeNo.MFG.PRD.App.Core: the PRD application service that MFGServiceFactory maps IMoBillSplitService to (056 MFGServiceFactory.cs).
// Reads are written over the PRD tables the tree names; members whose work is an engine not in the tree, or that no
// caller in the tree calls, refuse with PRDAppCoreErrors (see PRDAppCoreErrors.cs).
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PRD.BackFlush;
using IxbeNo.Core.MFG.PRD.Line;
using IxbeNo.Core.MFG.PRD.MOScheduling;
using IxbeNo.Core.MFG.PRD.MoDirectSending;
using IxbeNo.Core.MFG.PRD.MoSchedulDetail;
using IxbeNo.Core.MFG.PRD.MoveMtrl;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.PRD.SrcOrderSchedule;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PRD;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;
using Kingdee.BOS;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Transactions;
using System;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using Kingdee.BOS.App.Data;

namespace IxbeNo.MFG.PRD.App.Core.MoBillSplit
{
    public class MoBillSplitService : IMoBillSplitService
    {
        public void CreateBillMoAndSubOrder(Context ctx, MoSplitOption queryOption, IOperationResult result)
        {
            // The MO split engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMoBillSplitService.CreateBillMoAndSubOrder", "MO split");
        }

        public DynamicObjectCollection GetMoConveyDateByEntryId(Context ctx, List<long> moEntryId)
        {
            throw PRDAppCoreErrors.NoCaller("IMoBillSplitService.GetMoConveyDateByEntryId");
        }

        public List<string> GetMoNetworkCtrl(Context ctx, string netCtrlId)
        {
            // The bills held under the network-control object netCtrlId (T_BAS_NETWORKCTRLRECORDS.FINTERID); 080 leaves them out
            // of its order lists so two users do not work on the same order at once.
            string sql = @"SELECT DISTINCT R.FINTERID FROM T_BAS_NETWORKCTRLRECORDS R WHERE R.FNETCTRLID = @FNETCTRLID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@FNETCTRLID", KDDbType.String, netCtrlId))
                .Select(o => Convert.ToString(o["FINTERID"])).ToList();
        }

        public List<DynamicObject> GetMoOrderInfo(Context ctx, List<string> moEntryIds, string fieldKey)
        {
            // 080's MoBillSplit fills the split form's entity (fieldKey) from the answer; how order rows map onto those rows
            // stands in no file.
            throw PRDAppCoreErrors.NotInTree("IMoBillSplitService.GetMoOrderInfo", "the mapping of order rows onto the split form's rows");
        }
    }
}
