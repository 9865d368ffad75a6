// IxbeNo.MFG.PRD.App.Core: the PRD application service that MFGServiceFactory maps IFeedMtrlService to (056 MFGServiceFactory.cs).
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
    /// Holds no fields, so each call depends only on its arguments and the database; the two
    /// queries return raw rows and leave grouping to the caller.
    /// </summary>
    public class FeedMtrlService : IFeedMtrlService
    {
        public DynamicObjectCollection GetFeedEntryIdsByMoEntryIds(Context ctx, List<long> moEntryIdList)
        {
            // A null or empty list returns an empty collection without touching the database.
            if (moEntryIdList == null || moEntryIdList.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            // FMOENTRYID: column chosen without evidence.
            string sql = @"SELECT E.FENTRYID, E.FID, E.FMOENTRYID FROM T_PRD_FEEDMTRLDATA E INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.FMOENTRYID";
            // The ids are de-duplicated and sent as one udt_inttable parameter, and the split
            // table's FID is joined to FMOENTRYID, giving one row per matching feed entry with its
            // FENTRYID, FID and FMOENTRYID; for example [5, 5, 7] is sent as {5, 7}, an order row
            // with two feed rows yields two rows, and an id with none yields nothing.
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, moEntryIdList.Distinct().ToArray()));
        }

        /// <summary>
        /// Same guard and parameter handling as the query above; FSRCBIZENTRYID comes back with
        /// each FENTRYID so the caller can map every feed row to the transfer row that made it, and
        /// rows of any other source bill type are left out by the exact type match.
        /// </summary>
        public DynamicObjectCollection GetFeedEntryIdsByPrdEntryIdsForTransfer(Context ctx, List<long> prdEntryList)
        {
            // Feed rows made by the given month-end transfer rows (source PRD_MonEndTransfer), as the pick and return services read theirs.
            if (prdEntryList == null || prdEntryList.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT A.FENTRYID, A.FSRCBIZENTRYID FROM T_PRD_FEEDMTRLDATA_A A INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = A.FSRCBIZENTRYID WHERE A.FSRCBIZBILLTYPE = 'PRD_MonEndTransfer'";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, prdEntryList.Distinct().ToArray()));
        }

        public List<DynamicObject> GetPPBOMDatasByFeedData(Context ctx, List<DynamicObject> listBaseDatas, DynamicObject dataObject)
        {
            // All the work is PRDBills.PPBomHeadsByOrderRows; ToList only copies its result into
            // the List the interface asks for.
            return PRDBills.PPBomHeadsByOrderRows(ctx, listBaseDatas, dataObject).ToList();
        }

        public DynamicObjectCollection GetFeedMtrlSerialInfo(Context ctx, List<long> entryId)
        {
            // Always throws the exception PRDAppCoreErrors.NotInTree builds from the member name
            // and reason, so any caller reaching it fails; the unapplied-serial member below does
            // the same.
            throw PRDAppCoreErrors.NotInTree("IFeedMtrlService.GetFeedMtrlSerialInfo", PRDAppCoreErrors.SerialCallersNotInTree);
        }

        public DynamicObjectCollection GetFeedMtrlUnAppSerialInfo(Context ctx, List<long> srcEntryId)
        {
            throw PRDAppCoreErrors.NotInTree("IFeedMtrlService.GetFeedMtrlUnAppSerialInfo", PRDAppCoreErrors.SerialCallersNotInTree);
        }
    }
}
