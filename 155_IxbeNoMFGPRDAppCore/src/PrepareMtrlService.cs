// IxbeNo.MFG.PRD.App.Core: the PRD application service that MFGServiceFactory maps IPrepareMtrlService to (056 MFGServiceFactory.cs).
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

namespace IxbeNo.MFG.PRD.App.Core
{
    public class PrepareMtrlService : IPrepareMtrlService
    {
        public void MatchAnaylseForPRDManage(Context ctx, DynamicObject pmSchemeObj, IOperationResult result, OperateOption option)
        {
            // The prepare-material matching engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IPrepareMtrlService.MatchAnaylseForPRDManage", "prepare-material matching");
        }

        public DynamicObjectCollection GetPPBOMEntryIdesByPMFID(Context ctx, List<long> targetBill)
        {
            // The material-list rows a prepare-material bill was made from; the prepare-material bill's tables stand in no file.
            throw PRDAppCoreErrors.NotInTree("IPrepareMtrlService.GetPPBOMEntryIdesByPMFID", "the prepare-material bill's tables");
        }

        public List<string> GetBillNoList(Context ctx, List<long> targetBill)
        {
            // The bill numbers of prepare-material bills; the prepare-material bill's tables stand in no file.
            throw PRDAppCoreErrors.NotInTree("IPrepareMtrlService.GetBillNoList", "the prepare-material bill's tables");
        }

        public void AsyncMatchAnalyse(Context ctx, DynamicObject dataObject, OperationResult operateResult, OperateOption threadOption)
        {
            // The prepare-material matching engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IPrepareMtrlService.AsyncMatchAnalyse", "prepare-material matching");
        }

        public void CleanPRDMatchLog(Context ctx, List<long> moEntryIds)
        {
            // Clears the kit-matching results of order rows: the columns 078's PCPlatForm query reads from T_PRD_MOENTRY_D
            // (FCOMPLETECON, FINVMATCHQTY, FMATCHQTY, FMATCHDATE) and 057's PCPlatForm resets on its grid.
            ClearMatchResults(ctx, "T_PRD_MOENTRY_D", moEntryIds);
        }

        public void CleanSUBMatchLog(Context ctx, List<long> subReqEntryIds)
        {
            // As CleanPRDMatchLog, on subcontract order rows (T_SUB_REQORDERENTRY_C, as 078 reads them).
            ClearMatchResults(ctx, "T_SUB_REQORDERENTRY_C", subReqEntryIds);
        }

        private static void ClearMatchResults(Context ctx, string table, List<long> entryIds)
        {
            if (entryIds == null || entryIds.Count == 0)
            {
                return;
            }
            string sql = string.Format(@"UPDATE {0} SET FCOMPLETECON = ' ', FINVMATCHQTY = 0, FMATCHQTY = 0, FMATCHDATE = NULL
WHERE FENTRYID IN (SELECT SP.FID FROM TABLE(fn_StrSplit(@IDS, ',', 1)) SP)", table);
            DBUtils.Execute(ctx, sql, new List<SqlParam> { new SqlParam("@IDS", KDDbType.udt_inttable, entryIds.Distinct().ToArray()) });
        }
    }
}
