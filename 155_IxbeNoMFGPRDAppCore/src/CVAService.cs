// IxbeNo.MFG.PRD.App.Core: the PRD application service that MFGServiceFactory maps ICVAService to (056 MFGServiceFactory.cs).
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
    public class CVAService : ICVAService
    {
        public IOperationResult GetStockEntityData(Context ctx, CVAFilterOption filterOption)
        {
            // 080's CVAEdit reads stock, count, variance, available and to-amortise quantities of a backflush variance row;
            // computing them is the variance-analysis engine, in no part.
            throw PRDAppCoreErrors.EngineNotInTree("ICVAService.GetStockEntityData", "backflush variance analysis");
        }

        public IOperationResult GetProMaterialIds(Context ctx, List<string> moEntryIds)
        {
            // The child materials (material-list rows) of the order entries, for the "sub-items with order" filter of
            // 080 CVAEdit.GetProMaterialIds, which reads FuncResult as List<long>.
            IOperationResult result = new OperationResult();
            List<long> materialIds = new List<long>();
            result.FuncResult = materialIds;
            List<long> ids = (moEntryIds ?? new List<string>()).Select(o => { long id; return long.TryParse(o, out id) ? id : 0L; }).Where(o => o > 0).Distinct().ToList();
            if (ids.Count == 0)
            {
                return result;
            }
            string sql = @"SELECT DISTINCT E.FMATERIALID FROM T_PRD_PPBOMENTRY E INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.FMOENTRYID";
            foreach (DynamicObject item in DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, ids.ToArray())))
            {
                materialIds.Add(Convert.ToInt64(item["FMATERIALID"]));
            }
            return result;
        }

        public Dictionary<long, long> GetDesOrgMaterialIds(Context ctx, List<long> matarial, long prdOrgId, long stockOrgId)
        {
            // Each production-org material mapped to the material of the same master in the stock org (080 CVAEdit uses
            // the values as the stock entity's material filter).
            Dictionary<long, long> result = new Dictionary<long, long>();
            if (matarial == null || matarial.Count == 0)
            {
                return result;
            }
            string sql = @"SELECT M.FMATERIALID, D.FMATERIALID AS FDESMATERIALID FROM T_BD_MATERIAL M
INNER JOIN T_BD_MATERIAL D ON D.FMASTERID = M.FMASTERID AND D.FUSEORGID = @STOCKORGID
INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = M.FMATERIALID";
            foreach (DynamicObject item in DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@STOCKORGID", KDDbType.Int64, stockOrgId),
                new SqlParam("@IDS", KDDbType.udt_inttable, matarial.Distinct().ToArray())))
            {
                long id = Convert.ToInt64(item["FMATERIALID"]);
                if (!result.ContainsKey(id))
                {
                    result.Add(id, Convert.ToInt64(item["FDESMATERIALID"]));
                }
            }
            return result;
        }

        public IOperationResult GetMOEntityData(Context ctx, CVAFilterOption filterOption)
        {
            throw PRDAppCoreErrors.EngineNotInTree("ICVAService.GetMOEntityData", "backflush variance analysis");
        }

        public DynamicObjectCollection GetTargetBills(Context ctx, List<long> mtlIds)
        {
            // The feed and return rows already made from the given variance rows (source PRD_CVA, as the pick and return rows
            // name their source business rows); 080's CVAEdit refuses to build again when there are any (FBILLNO).
            if (mtlIds == null || mtlIds.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT F.FBILLNO, A.FENTRYID FROM T_PRD_FEEDMTRLDATA_A A INNER JOIN T_PRD_FEEDMTRLDATA E ON E.FENTRYID = A.FENTRYID
            INNER JOIN T_PRD_FEEDMTRL F ON F.FID = E.FID INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = A.FSRCBIZENTRYID
            WHERE UPPER(A.FSRCBIZBILLTYPE) = 'PRD_CVA'
            UNION ALL
            SELECT R.FBILLNO, A.FENTRYID FROM T_PRD_RETURNMTRLENTRY_A A INNER JOIN T_PRD_RETURNMTRLENTRY E ON E.FENTRYID = A.FENTRYID
            INNER JOIN T_PRD_RETURNMTRL R ON R.FID = E.FID INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = A.FSRCBIZENTRYID
            WHERE UPPER(A.FSRCBIZBILLTYPE) = 'PRD_CVA'";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, mtlIds.Distinct().ToArray()));
        }

        public IOperationResult BuildFeedMtrlBill(Context ctx, CVAConvertOption convertOption)
        {
            // The bill conversion engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("ICVAService.BuildFeedMtrlBill", "bill conversion");
        }

        public IOperationResult BuildReturnMtrlBill(Context ctx, CVAConvertOption convertOption)
        {
            // The bill conversion engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("ICVAService.BuildReturnMtrlBill", "bill conversion");
        }
    }
}
