// IxbeNo.MFG.PRD.App.Core: the PRD application service that MFGServiceFactory maps IReturnMtrService to (056 MFGServiceFactory.cs).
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
    /// <summary>
    /// Stateless like the feed service: every method works only from its arguments and the
    /// database, and the read queries share one pattern of null-or-empty guard, de-duplicated id
    /// list and udt_inttable join.
    /// </summary>
    public class ReturnMtrService : IReturnMtrService
    {
        public DynamicObjectCollection GetRetEntryIdsByMoEntryIds(Context ctx, List<long> moEntryIdList)
        {
            // Null or empty input returns an empty collection and runs no query.
            if (moEntryIdList == null || moEntryIdList.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            // FMOENTRYID: column chosen without evidence.
            string sql = @"SELECT E.FENTRYID, E.FID, E.FMOENTRYID FROM T_PRD_RETURNMTRLENTRY E INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.FMOENTRYID";
            // Each distinct id is joined to FMOENTRYID, so an order row with several return rows
            // gives several result rows and an order row with none gives nothing; the columns are
            // FENTRYID, FID and FMOENTRYID.
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, moEntryIdList.Distinct().ToArray()));
        }

        /// <summary>
        /// Returns bare ids, not rows; UPPER makes the bill-type match indifferent to case and
        /// ORDER BY gives ascending ids, so move rows [12, 12, 30] are sent as {12, 30}, and return
        /// rows 101 from 30 and 100 from 12 come back as [100, 101].
        /// </summary>
        public List<long> GetReturnEntryIdsBySrcBizEntryID(Context ctx, List<long> moveMtrlEntryIds)
        {
            // Return rows made from the given material-move rows (T_PRD_RETURNMTRLENTRY_A.FSRCBIZENTRYID, source PRD_MOVEMTRL).
            if (moveMtrlEntryIds == null || moveMtrlEntryIds.Count == 0)
            {
                return new List<long>();
            }
            string sql = @"SELECT A.FENTRYID FROM T_PRD_RETURNMTRLENTRY_A A INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = A.FSRCBIZENTRYID WHERE UPPER(A.FSRCBIZBILLTYPE) = 'PRD_MOVEMTRL' ORDER BY A.FENTRYID";
            // Convert.ToInt64 turns each FENTRYID cell into a long; because the input was
            // de-duplicated, a repeated move-row id cannot join a return row twice.
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, moveMtrlEntryIds.Distinct().ToArray()))
                .Select(o => Convert.ToInt64(o["FENTRYID"])).ToList();
        }

        /// <summary>
        /// Returns FENTRYID with FSRCBIZENTRYID so each return row can be traced to its transfer
        /// row; the bill type here is matched exactly, without the UPPER used by the move-row
        /// query.
        /// </summary>
        public DynamicObjectCollection GetRetEntryIdsByPrdEntryIdsForTransfer(Context ctx, List<long> prdEntryList)
        {
            // Rows made by the given month-end transfer rows (source PRD_MonEndTransfer, as 022's CommonService.GetEntryIsForTansfer reads it).
            if (prdEntryList == null || prdEntryList.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT A.FENTRYID, A.FSRCBIZENTRYID FROM T_PRD_RETURNMTRLENTRY_A A INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = A.FSRCBIZENTRYID WHERE A.FSRCBIZBILLTYPE = 'PRD_MonEndTransfer'";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, prdEntryList.Distinct().ToArray()));
        }

        public DynamicObjectCollection GetPPBOMDatasByReturnData(Context ctx, List<DynamicObject> selectMoDatas, DynamicObject dataObject)
        {
            // Hands the collection from PRDBills.PPBomHeadsByOrderRows straight back, whereas the
            // feed service copies the same result into a List.
            return PRDBills.PPBomHeadsByOrderRows(ctx, selectMoDatas, dataObject);
        }

        public DynamicObjectCollection GetReturnMtrlSerialInfo(Context ctx, List<long> entryId)
        {
            // Always throws the NotInTree exception with the shared serial reason; the
            // validate-serial member at the end does the same.
            throw PRDAppCoreErrors.NotInTree("IReturnMtrService.GetReturnMtrlSerialInfo", PRDAppCoreErrors.SerialCallersNotInTree);
        }

        /// <summary>
        /// Always throws; it passes its own reason text naming the inspection request's serial
        /// table instead of the shared serial reason.
        /// </summary>
        public IEnumerable<DynamicObject> GetReturnMtrlStkAppSNInfo(Context ctx, List<long> entryId)
        {
            // 080's ReturnMtrlEdit reads the serial numbers of a return-material inspection request row (QM_ReturnMtrAppQc:
            // FENTRYID, FSERIALNO, FINSPECTRESULT, FREENTRYID); the request's serial table stands in no file.
            throw PRDAppCoreErrors.NotInTree("IReturnMtrService.GetReturnMtrlStkAppSNInfo", "the serial table of the return-material inspection request (QM_ReturnMtrAppQc)");
        }

        public DynamicObjectCollection GetReturnMtrlStkAppValidateSnInfo(Context ctx, List<long> entryId)
        {
            throw PRDAppCoreErrors.NotInTree("IReturnMtrService.GetReturnMtrlStkAppValidateSnInfo", PRDAppCoreErrors.SerialCallersNotInTree);
        }
    }
}
