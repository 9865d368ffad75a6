// IxbeNo.MFG.PRD.App.Core: the PRD application service that MFGServiceFactory maps IMoBatchEditService to (056 MFGServiceFactory.cs).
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

namespace IxbeNo.MFG.PRD.App.Core.MoBatchEdit
{
    public class MoBatchEditService : IMoBatchEditService
    {
        public List<DynamicObject> GetMoOrderInfo(Context ctx, List<long> moEntryIds)
        {
            // 080's MoBatchEdit adds the answer's rows into its own entity; how order rows map onto that form's rows stands in no file.
            throw PRDAppCoreErrors.NotInTree("IMoBatchEditService.GetMoOrderInfo", "the mapping of order rows onto the batch-edit form's rows");
        }

        public Dictionary<long, DynamicObject> GetMoHeadInfo(Context ctx, List<long> moEntryIds)
        {
            // The order head of each order row, keyed by the row (080's MoBatchEditPlugIn reads FID, FBILLNO).
            Dictionary<long, DynamicObject> result = new Dictionary<long, DynamicObject>();
            if (moEntryIds == null || moEntryIds.Count == 0)
            {
                return result;
            }
            string sql = @"SELECT E.FENTRYID, M.FID, M.FBILLNO, M.FBILLTYPE, M.FPRDORGID, M.FDOCUMENTSTATUS FROM T_PRD_MOENTRY E INNER JOIN T_PRD_MO M ON M.FID = E.FID
            INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.FENTRYID";
            foreach (DynamicObject item in DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, moEntryIds.Distinct().ToArray())))
            {
                result[Convert.ToInt64(item["FENTRYID"])] = item;
            }
            return result;
        }

        public IOperationResult UpdateMoInfo(Context ctx, List<DynamicObject> moInfos)
        {
            // Writes the batch-edit rows back onto their orders; which edit fields go to which order columns stands in no file.
            throw PRDAppCoreErrors.NotInTree("IMoBatchEditService.UpdateMoInfo", "which batch-edit fields are written to which order columns");
        }
    }
}
