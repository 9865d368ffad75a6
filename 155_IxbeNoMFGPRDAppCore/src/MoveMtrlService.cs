// IxbeNo.MFG.PRD.App.Core: the PRD application service that MFGServiceFactory maps IMoveMtrlService to (056 MFGServiceFactory.cs).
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
    public class MoveMtrlService : IMoveMtrlService
    {
        public DynamicObjectCollection GetMaterialAndBomIdByMoEntryIds(Context ctx, List<long> parentRowMoEntryIds)
        {
            // Product and BOM of the parent order rows (080 BulkMoveMtrl filters the order list on FMaterialId / FBomId).
            if (parentRowMoEntryIds == null || parentRowMoEntryIds.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT E.FENTRYID, E.FMATERIALID AS FMaterialId, E.FBOMID AS FBomId FROM T_PRD_MOENTRY E
INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.FENTRYID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, parentRowMoEntryIds.Distinct().ToArray()));
        }

        public DynamicObjectCollection GetSourceAndTargetIdsByReturnEntryIds(Context ctx, List<long> returnEntryIds)
        {
            // Material-list row and material-move row of each return row made from a move (080 ReturnMtrlList pairs them).
            if (returnEntryIds == null || returnEntryIds.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT E.FENTRYID, E.FPPBOMENTRYID AS PPBOMENTRYID, A.FSRCBIZENTRYID AS SRCBIZENTRYID FROM T_PRD_RETURNMTRLENTRY E
INNER JOIN T_PRD_RETURNMTRLENTRY_A A ON A.FENTRYID = E.FENTRYID
INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.FENTRYID
WHERE UPPER(A.FSRCBIZBILLTYPE) = 'PRD_MOVEMTRL' ORDER BY E.FENTRYID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, returnEntryIds.Distinct().ToArray()));
        }

        public List<long> GetPPBOMEntryIdsByMoveMtrlEntryID(Context ctx, List<long> tragetLinkId, bool isSelectAll)
        {
            // Material-list rows behind the selected move rows (080 MoveMtrlList / MoveMtrlEdit put them in as push-down sources).
            // isSelectAll is what GetSelectRowsKeyList returned: true when the ids are entry ids, false when they are bill ids
            // (guess: flag read after 054 AbstractMFGListPlugIn.GetSelectRowsKeyList, the contract's name says the opposite).
            List<long> ppbomEntryIds = new List<long>();
            if (tragetLinkId == null || tragetLinkId.Count == 0)
            {
                return ppbomEntryIds;
            }
            string sql = string.Format(@"SELECT DISTINCT E.FPPBOMENTRYID FROM T_PRD_MOVEMTRLENTRY E
INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.{0} WHERE E.FPPBOMENTRYID > 0", isSelectAll ? "FENTRYID" : "FID");
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, new List<SqlParam> { new SqlParam("@IDS", KDDbType.udt_inttable, tragetLinkId.Distinct().ToArray()) }))
            {
                while (reader.Read())
                {
                    ppbomEntryIds.Add(Convert.ToInt64(reader[0]));
                }
            }
            return ppbomEntryIds;
        }

        public DynamicObjectCollection GetSourceAndTargetIdsByPickMtrl(Context ctx, List<long> ids, bool selectRowsKeyOrBill)
        {
            // Material-list row and material-move row of each pick row made from a move; ids are pick rows
            // (selectRowsKeyOrBill) or pick bills (080 PickMtrlList pairs them).
            if (ids == null || ids.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = string.Format(@"SELECT E.FENTRYID, E.FPPBOMENTRYID AS PPBOMENTRYID, A.FSRCBIZENTRYID AS SRCBIZENTRYID FROM T_PRD_PICKMTRLDATA E
INNER JOIN T_PRD_PICKMTRLDATA_A A ON A.FENTRYID = E.FENTRYID
INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = E.{0}
WHERE UPPER(A.FSRCBIZBILLTYPE) = 'PRD_MOVEMTRL' ORDER BY E.FENTRYID", selectRowsKeyOrBill ? "FENTRYID" : "FID");
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_inttable, ids.Distinct().ToArray()));
        }

        public void RefreshCanMoveQtyAndMoveQty(Context ctx, DynamicObject dataObject)
        {
            // The movable quantity of a move bill's rows follows from the stock at its WIP places; recomputing it is the stock
            // availability engine, in no part.
            throw PRDAppCoreErrors.EngineNotInTree("IMoveMtrlService.RefreshCanMoveQtyAndMoveQty", "stock availability recomputation");
        }

        public IOperationResult DoMoveMtrlWithReturn(Context ctx, DynamicObject dataObject, BulkMoveMtrlParam bulkMoveMtrlParam)
        {
            // The material move engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMoveMtrlService.DoMoveMtrlWithReturn", "material move");
        }

        public void DrawPPBOM(Context ctx, DynamicObject dataObject, List<KeyValuePair<object, object>> list, int insertRowIndex)
        {
            // The material move engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMoveMtrlService.DrawPPBOM", "material move");
        }

        public void DoMoveMtrl(Context ctx, DynamicObject dataObject, List<KeyValuePair<object, object>> list, int insertRowIndex)
        {
            // The material move engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMoveMtrlService.DoMoveMtrl", "material move");
        }
    }
}
